// Stand-in for the remote WelriNo service (the INFRA server's side, not part of this code): a small
// working replacement serving IWelriNo from a data folder. Layout of the folder:
//   Aplikacja/               served application files (version = assembly version of Aplikacja/Infra.exe)
//   WelriNo.msi              launcher installer, WelriNo.msi.wersja its version (text, e.g. 1.1.0.0)
//   Aktualizacja/Pliki/      pending update: files copied over Aplikacja/ (version from its Infra.exe)
//   Aktualizacja/zmiany.txt  change list of the update (the file's extension is the asked format)
//   Aktualizacja/problemy.txt  optional: what stops the installation
//   uzytkownicy.txt          users allowed to install updates, one "login:haslo" a line
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using WelriNoContracts;

namespace WelriNoSerwer
{
    public class SerwisWelriNo : MarshalByRefObject, IWelriNo
    {
        private const string PlikProgramu = "Infra.exe";
        private readonly string katalogDanych;
        private readonly int tempoMs;
        internal readonly object blokada = new object();
        internal StatusInstalacji status;
        private bool wToku;

        public SerwisWelriNo(string katalogDanych, int tempoMs)
        {
            this.katalogDanych = Path.GetFullPath(katalogDanych);
            this.tempoMs = tempoMs;
        }

        private string KatalogAplikacji { get { return Path.Combine(katalogDanych, "Aplikacja"); } }
        private string KatalogAktualizacji { get { return Path.Combine(katalogDanych, "Aktualizacja"); } }
        private string KatalogPlikowAktualizacji { get { return Path.Combine(KatalogAktualizacji, "Pliki"); } }
        private string PlikInstalatora { get { return Path.Combine(katalogDanych, "WelriNo.msi"); } }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static Version WersjaProgramu(string katalog)
        {
            string plik = Path.Combine(katalog, PlikProgramu);
            return File.Exists(plik) ? AssemblyName.GetAssemblyName(plik).Version : new Version(0, 0);
        }

        public bool AktualizacjaCzyWToku()
        {
            lock (blokada)
            {
                return wToku;
            }
        }

        public bool AktualizacjaCzyOczekujeInstalacji()
        {
            return Directory.Exists(KatalogPlikowAktualizacji);
        }

        public DaneAktualizacji AktualizacjaDajInformacje(string formatListyZmian)
        {
            string plikZmian = Path.Combine(KatalogAktualizacji, "zmiany." + formatListyZmian);
            return new DaneAktualizacji
            {
                Wersja = WersjaProgramu(KatalogPlikowAktualizacji),
                ListaZmian = File.Exists(plikZmian) ? File.ReadAllText(plikZmian) : string.Empty
            };
        }

        public bool AktualizacjaCzyUprawniony(string login, string haslo)
        {
            string plik = Path.Combine(katalogDanych, "uzytkownicy.txt");
            return File.Exists(plik) && File.ReadAllLines(plik).Contains(login + ":" + haslo);
        }

        public string AktualizacjaCzyMozeBycZainstalowana(string login, string haslo)
        {
            if (!AktualizacjaCzyUprawniony(login, haslo))
            {
                return "Użytkownik " + login + " nie ma uprawnień do instalacji aktualizacji.";
            }
            string plikProblemow = Path.Combine(KatalogAktualizacji, "problemy.txt");
            return File.Exists(plikProblemow) ? File.ReadAllText(plikProblemow) : string.Empty;
        }

        public void AktualizacjaZainstaluj(string login, string haslo)
        {
            RozpocznijInstalacje(AktualizacjaCzyMozeBycZainstalowana(login, haslo));
        }

        /// <summary>
        /// Rozpoczyna instalację w osobnym wątku; niepuste problemy kończą ją niepowodzeniem.
        /// </summary>
        internal void RozpocznijInstalacje(string problemy)
        {
            lock (blokada)
            {
                if (wToku)
                {
                    return;
                }
                wToku = true;
                UstawStatus(false, false, 0, "Rozpoczynanie instalacji aktualizacji");
            }
            new Thread(() => Instaluj(problemy)) { IsBackground = true }.Start();
        }

        private void Instaluj(string problemy)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(problemy))
                {
                    throw new InvalidOperationException(problemy);
                }
                string[] pliki = Directory.GetFiles(KatalogPlikowAktualizacji, "*", SearchOption.AllDirectories);
                for (int i = 0; i < pliki.Length; i++)
                {
                    Thread.Sleep(tempoMs);
                    string nazwa = pliki[i].Substring(KatalogPlikowAktualizacji.Length + 1);
                    string cel = Path.Combine(KatalogAplikacji, nazwa);
                    Directory.CreateDirectory(Path.GetDirectoryName(cel));
                    File.Copy(pliki[i], cel, true);
                    lock (blokada)
                    {
                        UstawStatus(false, false, (i + 1) * 100 / pliki.Length, "Skopiowano plik " + nazwa);
                    }
                }
                Directory.Delete(KatalogAktualizacji, true);
                lock (blokada)
                {
                    wToku = false;
                    UstawStatus(true, true, 100, "Aktualizacja została zainstalowana");
                }
            }
            catch (Exception e)
            {
                lock (blokada)
                {
                    wToku = false;
                    UstawStatus(true, false, 100, "Instalacja nie powiodła się: " + e.Message);
                }
            }
        }

        private void UstawStatus(bool czyZakonczona, bool czyPowodzenie, int procent, string wiadomosc)
        {
            Console.WriteLine("Instalacja: {0}% {1}", procent, wiadomosc);
            status = new StatusInstalacji { CzyZakonczona = czyZakonczona, CzyPowodzenie = czyPowodzenie, ProcentZakonczenia = procent, Wiadomosc = wiadomosc };
            Monitor.PulseAll(blokada);
        }

        public IPostepInstalacji AktualizacjaDajPostep()
        {
            return new PostepInstalacji(this);
        }

        public Version LauncherDajNumerWersji()
        {
            string plik = PlikInstalatora + ".wersja";
            return File.Exists(PlikInstalatora) && File.Exists(plik) ? new Version(File.ReadAllText(plik).Trim()) : new Version(0, 0);
        }

        public byte[] LauncherDajInstalator()
        {
            return File.ReadAllBytes(PlikInstalatora);
        }

        public Version ProgramDajNumerWersji()
        {
            return WersjaProgramu(KatalogAplikacji);
        }

        public byte[] ProgramPobierzPlikiProgramu()
        {
            using (MemoryStream zip = new MemoryStream())
            {
                new FastZip().CreateZip(zip, KatalogAplikacji, true, null, null);
                return zip.ToArray();
            }
        }
    }

    /// <summary>
    /// Postęp instalacji dla jednego klienta: pamięta ostatnio zwrócony status.
    /// </summary>
    public class PostepInstalacji : MarshalByRefObject, IPostepInstalacji
    {
        private readonly SerwisWelriNo serwis;
        private StatusInstalacji ostatni;

        public PostepInstalacji(SerwisWelriNo serwis)
        {
            this.serwis = serwis;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public StatusInstalacji OczekujZmianyStatusu()
        {
            lock (serwis.blokada)
            {
                while (serwis.status == ostatni)
                {
                    Monitor.Wait(serwis.blokada);
                }
                return ostatni = serwis.status;
            }
        }
    }
}
