// Stand-in for the INFRA server's WelriNo service and for the download host of InfraSOS.exe (not part
// of this code). Usage: WelriNoSerwer.exe <dataFolder> [--port 4000] [--http 4080] [--tempo ms] [--instaluj]
// Serves IWelriNo over .NET Remoting at tcp://127.0.0.1:<port>/WelriNo and the data folder's files over
// HTTP on 127.0.0.1:<http>; --instaluj starts the pending installation at once (as an administrator
// at the server would), --tempo is the pause before each file the installation copies.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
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

            TcpListener http = new TcpListener(IPAddress.Loopback, portHttp);
            http.Start();
            new Thread(() => SerwujPliki(http, katalogDanych)) { IsBackground = true }.Start();

            if (instaluj)
            {
                serwis.RozpocznijInstalacje(null);
            }
            Console.WriteLine("WelriNoSerwer nasłuchuje: tcp://127.0.0.1:{0}/WelriNo, http://127.0.0.1:{1}/", port, portHttp);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Najprostszy serwer HTTP: na każde żądanie GET (także przez serwer proxy, z pełnym adresem)
        /// odsyła plik o tej samej nazwie z katalogu danych, z jego długością, albo 404.
        /// </summary>
        private static void SerwujPliki(TcpListener http, string katalogDanych)
        {
            while (true)
            {
                using (TcpClient klient = http.AcceptTcpClient())
                using (NetworkStream strumien = klient.GetStream())
                {
                    StreamReader czytnik = new StreamReader(strumien);
                    string[] zadanie = (czytnik.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(czytnik.ReadLine()))
                    {
                    }
                    string adres = zadanie.Length > 1 ? zadanie[1] : "/";
                    string nazwa = Path.GetFileName(new Uri(new Uri("http://127.0.0.1/"), adres).AbsolutePath);
                    string plik = Path.Combine(katalogDanych, nazwa);
                    Console.WriteLine("HTTP {0} -> {1}", adres, plik);
                    bool jestPlik = nazwa.Length > 0 && File.Exists(plik);
                    byte[] dane = jestPlik ? File.ReadAllBytes(plik) : new byte[0];
                    string naglowek = (jestPlik ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                        + "\r\nContent-Type: application/octet-stream\r\nContent-Length: " + dane.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] bajty = Encoding.ASCII.GetBytes(naglowek);
                    strumien.Write(bajty, 0, bajty.Length);
                    strumien.Write(dane, 0, dane.Length);
                }
            }
        }
    }
}
