// Stand-in for the INFRA server's WelriNo service and for the download host of InfraSOS.exe (not part
// of this code). Usage: WelriNoSerwer.exe <dataFolder> [--port 4000] [--http 4080] [--tempo ms] [--instaluj]
// Serves IWelriNo over .NET Remoting at tcp://127.0.0.1:<port>/WelriNo and the data folder's files over
// HTTP on 127.0.0.1:<http>; --instaluj starts the pending installation at once (as an administrator
// at the server would), --tempo is the pause before each file the installation copies.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

namespace WelriNoSerwer
{
    static class Program
    {
        static void Main(string[] args)
        {
            string katalogDanych = args[0];
            int port = 4000, portHttp = 4080, tempo = 500;
            bool instaluj = false;
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--http": portHttp = int.Parse(args[++i]); break;
                    case "--tempo": tempo = int.Parse(args[++i]); break;
                    case "--instaluj": instaluj = true; break;
                    default: throw new ArgumentException("Nieznana opcja: " + args[i]);
                }
            }

            Hashtable ustawienia = new Hashtable { ["port"] = port, ["bindTo"] = "127.0.0.1", ["machineName"] = "127.0.0.1" };
            ChannelServices.RegisterChannel(new TcpChannel(ustawienia, null, null), false);
            SerwisWelriNo serwis = new SerwisWelriNo(katalogDanych, tempo);
            RemotingServices.Marshal(serwis, "WelriNo");

            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + portHttp + "/");
            http.Start();
            new Thread(() => SerwujPliki(http, katalogDanych)) { IsBackground = true }.Start();

            if (instaluj)
            {
                serwis.RozpocznijInstalacje(null);
            }
            Console.WriteLine("WelriNoSerwer nasłuchuje: tcp://127.0.0.1:{0}/WelriNo, http://127.0.0.1:{1}/", port, portHttp);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void SerwujPliki(HttpListener http, string katalogDanych)
        {
            while (true)
            {
                HttpListenerContext kontekst = http.GetContext();
                string plik = Path.Combine(katalogDanych, Path.GetFileName(kontekst.Request.Url.AbsolutePath));
                Console.WriteLine("HTTP {0} -> {1}", kontekst.Request.Url, plik);
                using (HttpListenerResponse odpowiedz = kontekst.Response)
                {
                    if (!File.Exists(plik))
                    {
                        odpowiedz.StatusCode = 404;
                        continue;
                    }
                    byte[] dane = File.ReadAllBytes(plik);
                    odpowiedz.ContentLength64 = dane.Length;
                    odpowiedz.OutputStream.Write(dane, 0, dane.Length);
                }
            }
        }
    }
}
