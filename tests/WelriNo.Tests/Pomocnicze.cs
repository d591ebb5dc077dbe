/*
 * Shared fixtures for the tests. Srodowisko builds a uniquely named temporary folder, copies the
 * launcher assembly there as WelriNo.exe and points the static MenedzerKonfiguracji at that copy
 * and its folders. Zapisz, UruchomSerwer and Dispose then all work inside that one folder. Because
 * every instance reconfigures the same static manager, the assembly attribute turns off parallel
 * test runs. RaportTestowy records the percent and message reports it receives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using Infra.Standardy;
using WelriNo.Konfiguracja;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelriNo.Tests
{
    /// <summary>
    /// Katalog tymczasowy z folderami launchera (Aplikacja/, Aktualizacje/) i danymi serwera zastępczego (Dane/).
    /// </summary>
    public class Srodowisko : IDisposable
    {
        /// <summary>
        /// Katalog z zestawem testów i zbudowanymi obok niego programami (WelriNoSetupHelper, serwer i programy zastępcze).
        /// </summary>
        public static readonly string KatalogTestow = Path.GetDirectoryName(typeof(Srodowisko).Assembly.Location);
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives every instance its own folder.
        /// </summary>
        public readonly string Katalog = Path.Combine(Path.GetTempPath(), "welrino-test-" + Guid.NewGuid().ToString("N"));
        public string Aplikacja => Path.Combine(Katalog, "Aplikacja");
        public string Aktualizacje => Path.Combine(Katalog, "Aktualizacje");
        public string Dane => Path.Combine(Katalog, "Dane");
        /// <summary>
        /// Stays 0 until UruchomSerwer runs.
        /// </summary>
        public int PortHttp { get; private set; }
        /// <summary>
        /// Null until UruchomSerwer runs, which Dispose checks before killing.
        /// </summary>
        private Process serwer;

        public Srodowisko()
        {
            Directory.CreateDirectory(Aplikacja);
            Directory.CreateDirectory(Aktualizacje);
            // CreateDirectory also creates the missing Dane parent.
            Directory.CreateDirectory(Path.Combine(Dane, "Aplikacja"));
            string exe = Path.Combine(Katalog, "WelriNo.exe");
            // The copy is of the assembly defining FrmStart, so the configuration read and written
            // belongs to this copy and not to the test assembly.
            File.Copy(typeof(FrmStart).Assembly.Location, exe);
            MenedzerKonfiguracji.Konfiguruj(exe, Aktualizacje, Aplikacja, "Infra.exe", "Server.txt", "WelriNo.msi", "InfraSOS.exe", "SySlowSyKth.infra");
        }

        public void Zapisz(string komputer, int port)
        {
            Konfiguracja.Konfiguracja ustawienia = MenedzerKonfiguracji.DajAktualneUstawienia();
            ustawienia.ZdalnySerwisKomputer = komputer;
            ustawienia.ZdalnySerwisPort = port;
            MenedzerKonfiguracji.ZapiszUstawienia(ustawienia);
        }

        /// <summary>
        /// Uruchamia serwer zastępczy na wolnych portach i kieruje do niego konfigurację launchera.
        /// </summary>
        public void UruchomSerwer()
        {
            // Two separate calls give the TCP port and the HTTP port.
            int port = WolnyPort();
            PortHttp = WolnyPort();
            // Standard output is redirected so the readiness line can be awaited below; the server
            // gets the data folder, both ports and a tempo of 0.
            serwer = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" --port {2} --http {3} --tempo 0",
                Path.Combine(Srodowisko.KatalogTestow, "WelriNoSerwer.exe"), Dane, port, PortHttp))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until a line contains "nasłuchuje"; at end of stream ReadLine returns null,
            // so a server that exits first ends the wait with an exception instead of looping.
            while (!serwer.StandardOutput.ReadLine().Contains("nasłuchuje"))
            {
            }
            // Drains the remaining output in the background so the child never blocks on a full
            // pipe.
            System.Threading.Tasks.Task.Run(() => serwer.StandardOutput.ReadToEnd());
            // Only the TCP port goes into the configuration, with the loopback host.
            Zapisz("127.0.0.1", port);
        }

        private static int WolnyPort()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped at once so the caller
            // can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Zapisuje zestaw .exe (bez kodu) o podanej wersji - wersja pliku Infra.exe jest wersją aplikacji.
        /// </summary>
        public static void ZapiszProgram(string sciezka, string wersja)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sciezka));
            // new Version throws on a malformed string, e.g. "1.2" parses but "abc" does not; the
            // assembly is always named "Infra", whatever the file name.
            AssemblyBuilder zestaw = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Infra") { Version = new Version(wersja) },
                AssemblyBuilderAccess.Save, Path.GetDirectoryName(sciezka));
            // Giving the module the target file name makes Save write a single file at sciezka.
            zestaw.DefineDynamicModule("Infra", Path.GetFileName(sciezka));
            zestaw.Save(Path.GetFileName(sciezka));
        }

        public void Dispose()
        {
            // The process is killed only if it was started and is still running, and the wait
            // ensures it has ended before the folder is deleted.
            if (serwer != null && !serwer.HasExited)
            {
                serwer.Kill();
                serwer.WaitForExit();
            }
            // Recursive delete removes the copied exe, its config and all data.
            Directory.Delete(Katalog, true);
        }
    }

    /// <summary>
    /// Zapamiętuje raporty postępu tak, jak FrmStart je pokazuje.
    /// </summary>
    public class RaportTestowy : IRaportPostepu
    {
        /// <summary>
        /// Percents and messages are kept in call order.
        /// </summary>
        public readonly List<int> Procenty = new List<int>();
        public readonly List<string> Wiadomosci = new List<string>();
        public bool Zakonczono;

        /// <summary>
        /// Step counts are ignored, and CzyAnulowano always returns false, so work is never
        /// cancelled.
        /// </summary>
        public void RaportPoczatekPracy(int liczbaKrokow) { }
        public void RaportPostep(int kroki) { }
        public void RaportPostepProcent(int procent) { Procenty.Add(procent); }
        public void RaportWiadomosc(string wiadomosc) { Wiadomosci.Add(wiadomosc); }
        public void RaportKoniecPracy() { Zakonczono = true; }
        public bool CzyAnulowano() { return false; }
        public bool AnulowaniePrzetworzone { get; set; }
    }
}
