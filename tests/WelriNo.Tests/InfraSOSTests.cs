/*
 * Checks that InfraSOS.Uruchom downloads the program into the application directory when it is
 * missing, launches it with the login and password, and leaves no partial file when a download
 * breaks off. Both tests point WebRequest.DefaultWebProxy at a local server, so every request from
 * the code under test goes there. Launches run on their own, so CzekajNaUruchomienia polls the
 * launch log before the tests read it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace WelriNo.Tests
{
    public class InfraSOSTests
    {
        /// <summary>
        /// Polls up to 300 times at 100 ms (about 30 s) until uruchomienia.txt has at least liczba
        /// lines, then reads it anyway; if the file never appeared, the final ReadAllLines throws
        /// and the test fails.
        /// </summary>
        private static string[] CzekajNaUruchomienia(string katalog, int liczba)
        {
            string plik = Path.Combine(katalog, "uruchomienia.txt");
            // File.Exists is checked first, so ReadAllLines is never called on a missing file
            // inside the loop.
            for (int i = 0; i < 300 && (!File.Exists(plik) || File.ReadAllLines(plik).Length < liczba); i++)
            {
                Thread.Sleep(100);
            }
            return File.ReadAllLines(plik);
        }

        [Fact]
        public void Uruchom_PobieraProgramGdyGoBrakIUruchamiaZLoginemIHaslem()
        {
            using (Srodowisko s = new Srodowisko())
            {
                string serwowany = Path.Combine(s.Dane, "InfraSOS.exe");
                // The assertions expect each launch to add to uruchomienia.txt a line made of the
                // program name and its arguments.
                File.Copy(Path.Combine(Srodowisko.KatalogTestow, "ProgramZastepczy.exe"), serwowany);
                s.UruchomSerwer();
                // Tak jak http_proxy w poleceniu startowym: stały adres InfraSOS trafia do serwera zastępczego.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + s.PortHttp);

                RaportTestowy raport = new RaportTestowy();
                new InfraSOS().Uruchom("jan", "haslo1", raport);

                Assert.Equal(100, raport.Procenty.Last());
                Assert.Equal(File.ReadAllBytes(serwowany), File.ReadAllBytes(Path.Combine(s.Aplikacja, "InfraSOS.exe")));
                Assert.Equal(new[] { "InfraSOS.exe jan haslo1" }, CzekajNaUruchomienia(s.Aplikacja, 1));

                // With the served copy gone, the second call must launch the copy already
                // downloaded, without downloading again.
                File.Delete(serwowany);
                new InfraSOS().Uruchom(null, null, new RaportTestowy());
                // Trim lets the line end with whitespace where the null login and password would
                // go.
                Assert.Equal("InfraSOS.exe", CzekajNaUruchomienia(s.Aplikacja, 2)[1].Trim());
            }
        }

        [Fact]
        public void Uruchom_PrzerwanePobieranieNieZostawiaNiepelnegoProgramu()
        {
            using (Srodowisko s = new Srodowisko())
            {
                // Zapis ustawień odświeża ustawienia w pamięci, tak że wskazują katalogi tego środowiska (w innych testach robi to UruchomSerwer).
                s.Zapisz("127.0.0.1", 4000);
                // Serwer zapowiada 100000 bajtów, wysyła 5000 i zrywa połączenie.
                TcpListener serwer = new TcpListener(IPAddress.Loopback, 0);
                serwer.Start();
                // Reads one request chunk of up to 64 KiB without parsing it, then answers with a
                // header promising 100000 bytes but sends only 5000; disposing the client closes
                // the connection, so the download ends early.
                Task.Run(() =>
                {
                    using (TcpClient klient = serwer.AcceptTcpClient())
                    {
                        NetworkStream strumien = klient.GetStream();
                        strumien.Read(new byte[65536], 0, 65536);
                        byte[] odpowiedz = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100000\r\n\r\n" + new string('M', 5000));
                        strumien.Write(odpowiedz, 0, odpowiedz.Length);
                    }
                });
                // Port 0 made the system pick a free port, which is read back from LocalEndpoint
                // here.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)serwer.LocalEndpoint).Port);

                Assert.ThrowsAny<Exception>(() => new InfraSOS().Uruchom("jan", "haslo1", new RaportTestowy()));
                serwer.Stop();
                // The half-received program must not remain where a later call would launch it.
                Assert.False(File.Exists(Path.Combine(s.Aplikacja, "InfraSOS.exe")));
            }
        }
    }
}
