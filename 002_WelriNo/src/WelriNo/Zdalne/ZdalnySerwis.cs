/*
 * This is the client side of a remote WelriNo service reached over a TCP URL. Each instance gets a
 * proxy from Activator.GetObject for the host and port in the current configuration and forwards
 * update, launcher and application calls to it. Installation progress is polled from the service
 * and passed on to an IRaportPostepu. Version checks compare the server's version with the
 * configured one. AplikacjaPobierzPliki replaces the application directory with a ZIP received
 * from the service, using WyczyscKatalogAplikacji to remove old files while keeping user data and
 * CzyWewnatrzKatalogu to keep extracted paths inside that directory.
 */
using System;
using System.IO;
using WelriNo;
using WelriNo.Konfiguracja;
using Infra.Standardy;
using ICSharpCode.SharpZipLib.Zip;
using WelriNoContracts;
using System.Xml;

namespace WelriNo.Zdalne
{
    public class ZdalnySerwis
    {
        private IWelriNo serwis = null;
        private const string NazwaSerwisu = "WelriNo";

        /// <summary>
        /// Activator.GetObject only builds a proxy and does not contact the server. The
        /// AktualizacjaCzyWToku call forces a real round trip, so an unreachable service shows up
        /// as an exception from that call.
        /// </summary>
        public static void SprawdzPolaczenie(string komputer, int port)
        {
            string url = "tcp://" + komputer + ":" + port + "/" + NazwaSerwisu;
            IWelriNo testowy = Activator.GetObject(typeof(IWelriNo), url) as IWelriNo;
            testowy.AktualizacjaCzyWToku();
        }

        /// <summary>
        /// The proxy is created once, from the configuration read at construction. Later changes to
        /// host or port do not affect this instance.
        /// </summary>
        public ZdalnySerwis()
        {
            Konfiguracja.Konfiguracja konfig = MenedzerKonfiguracji.DajAktualneUstawienia();

            string url = "tcp://" + konfig.ZdalnySerwisKomputer + ":" + konfig.ZdalnySerwisPort + "/" + NazwaSerwisu;
            serwis = Activator.GetObject(typeof(IWelriNo), url) as IWelriNo;
        }

        #region Aktualizacje

        public bool AktualizacjaCzyOczekujeInstalacji()
        {
            return serwis.AktualizacjaCzyOczekujeInstalacji();
        }

        public DaneAktualizacji AktualizacjaDajInformacje(string formatListyZmian)
        {
            return serwis.AktualizacjaDajInformacje(formatListyZmian);
        }

        public bool AktualizacjaCzyUprawniony(string login, string haslo)
        {
            return serwis.AktualizacjaCzyUprawniony(login, haslo);
        }

        public string AktualizacjaCzyMozeBycZainstalowana(string login, string haslo)
        {
            return serwis.AktualizacjaCzyMozeBycZainstalowana(login, haslo);
        }

        /// <summary>
        /// This starts the installation on the service and then blocks in
        /// AktualizacjaRaportujPostep until the service returns a finished status.
        /// </summary>
        public StatusInstalacji AktualizacjaZainstaluj(string login, string haslo, IRaportPostepu reporter)
        {
            serwis.AktualizacjaZainstaluj(login, haslo);
            return AktualizacjaRaportujPostep(reporter);
        }

        public bool AktualizacjaCzyWToku()
        {
            return serwis.AktualizacjaCzyWToku();
        }

        /// <summary>
        /// This fetches the service's progress object and keeps asking it for the next status until
        /// CzyZakonczona is set, then returns that last status. The reporter must not be null.
        /// </summary>
        public StatusInstalacji AktualizacjaRaportujPostep(IRaportPostepu reporter)
        {
            reporter.RaportPoczatekPracy(100);

            IPostepInstalacji postep = serwis.AktualizacjaDajPostep();
            StatusInstalacji status = null;
            do
            {
                status = postep.OczekujZmianyStatusu();
                // A status that is finished but failed is not passed on as progress or as a
                // message. The caller learns about the failure only from the returned status.
                if (!status.CzyZakonczona || status.CzyPowodzenie)
                {
                    reporter.RaportPostepProcent(status.ProcentZakonczenia);
                    if (!string.IsNullOrWhiteSpace(status.Wiadomosc))
                    {
                        reporter.RaportWiadomosc(status.Wiadomosc);
                    }
                }
            } while (!status.CzyZakonczona);

            reporter.RaportKoniecPracy();
            return status;
        }

        #endregion

        #region Procedury Launchera

        /// <summary>
        /// Sprawdza, czy jest aktualizacja Launchera
        /// </summary>
        public bool LauncherCzyJestAktualizacja()
        {
            bool aktualizacja = false;

            Version wersjaSerwer = serwis.LauncherDajNumerWersji();
            // A server version of 0.0 counts as no update. Otherwise there is an update only when
            // the configured launcher version is strictly lower: for example, 1.2 against 1.3
            // gives true, and 1.3 against 1.3 gives false.
            if (wersjaSerwer != new Version(0, 0) && MenedzerKonfiguracji.DajAktualneUstawienia().WersjaLaunchera < wersjaSerwer)
            {
                aktualizacja = true;
            }

            return aktualizacja;
        }

        /// <summary>
        /// Służy do pobrania nowszej wersji Launchera
        /// </summary>
        public void LauncherPobierzAktualizacje()
        {
            // The installer bytes are fetched before the old file is deleted, so a failed transfer
            // leaves the previous installer in place.
            byte[] dane = serwis.LauncherDajInstalator();

            Konfiguracja.Konfiguracja konfig = MenedzerKonfiguracji.DajAktualneUstawienia();
            string sciezkaPlikuInstalacyjnego = Path.Combine(konfig.KatalogAktualizacjiLaunchera, konfig.PlikInstalatorLaunchera);
            if (File.Exists(sciezkaPlikuInstalacyjnego))
            {
                File.Delete(sciezkaPlikuInstalacyjnego);
            }

            File.WriteAllBytes(sciezkaPlikuInstalacyjnego, dane);
        }


        #endregion

        #region Procedury Aplikacji

        /// <summary>
        /// Sprawdza, czy jest aktualizacja Aplikacji
        /// </summary>
        public bool AplikacjaCzyJestAktualizacja()
        {
            bool aktualizacja = false;

            Version wersjaSerwer = serwis.ProgramDajNumerWersji();
            // This uses the same rule as the launcher check, but with the program version and
            // WersjaAplikacji.
            if (wersjaSerwer != new Version(0, 0) && MenedzerKonfiguracji.DajAktualneUstawienia().WersjaAplikacji < wersjaSerwer)
            {
                aktualizacja = true;
            }

            return aktualizacja;
        }

        /// <summary>
        /// Służy do pobrania nowszej wersji Aplikacji
        /// </summary>
        public void AplikacjaPobierzPliki()
        {
            // When the server reports version 0.0, nothing is downloaded and the directory is left
            // untouched.
            if (serwis.ProgramDajNumerWersji() != new Version(0, 0))
            {
                byte[] dane = serwis.ProgramPobierzPlikiProgramu();

                // Cleanup runs only after the archive bytes have arrived, so a failed transfer
                // does not empty the directory.
                WyczyscKatalogAplikacji();

                Konfiguracja.Konfiguracja konfig = MenedzerKonfiguracji.DajAktualneUstawienia();
                try
                {
                    using (MemoryStream mem = new MemoryStream())
                    {
                        mem.Write(dane, 0, dane.Length);
                        mem.Seek(0, SeekOrigin.Begin);

                        // The archive is read entirely from memory, and each file entry is copied
                        // out through a 4096-byte buffer.
                        ZipFile plik = new ZipFile(mem);
                        foreach (ZipEntry ze in plik)
                        {
                            if (ze.IsFile)
                            {
                                string sciezkaZapis = ze.Name;
                                string sciezkaPelna = Path.Combine(konfig.KatalogAplikacji, sciezkaZapis);
                                // Entries whose full path resolves outside KatalogAplikacji, such
                                // as "..\x.dll", are skipped without being written.
                                if (!CzyWewnatrzKatalogu(konfig.KatalogAplikacji, sciezkaPelna))
                                {
                                    continue;
                                }
                                // istniejące pliki w katalogu aplikacji to pliki użytkownika, których czyszczenie nie usunęło;
                                // pliki w podkatalogach czyszczenie pomija, więc są nadpisywane nową wersją
                                if (!File.Exists(sciezkaPelna) || Path.GetDirectoryName(sciezkaZapis).Length > 0)
                                {
                                    byte[] danePliku = new byte[4096];
                                    using (Stream zipStream = plik.GetInputStream(ze))
                                    {
                                        string katalog = Path.GetDirectoryName(sciezkaPelna);
                                        if (katalog.Length > 0)
                                        {
                                            Directory.CreateDirectory(katalog);
                                        }

                                        using (FileStream writer = File.Create(sciezkaPelna))
                                        {
                                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, writer, danePliku);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // If extraction fails at any point, the top-level files are cleared again
                    // before the exception is rethrown. The directory then holds only the files
                    // the cleanup keeps plus whatever was written into subdirectories.
                    WyczyscKatalogAplikacji();
                    throw;
                }

                // This runs only after every entry has been processed without an exception.
                MenedzerKonfiguracji.ZapiszKonfiguracjePolaczeniaAplikacji(konfig, false);
            }
        }


        /// <summary>
        /// For example, a base of "C:\App" becomes "C:\App\", so "C:\App\bin\a.dll" passes while
        /// "C:\AppOld\a.dll" and "C:\x.dll" fail. The added separator stops a sibling directory
        /// from matching on the shared prefix. An empty base means the current directory, and case
        /// is ignored.
        /// </summary>
        private static bool CzyWewnatrzKatalogu(string katalogBazowy, string sciezka)
        {
            string baza = Path.GetFullPath(string.IsNullOrEmpty(katalogBazowy) ? "." : katalogBazowy);
            if (!baza.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baza += Path.DirectorySeparatorChar;
            }
            string pelna = Path.GetFullPath(sciezka);
            return pelna.StartsWith(baza, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This deletes only files directly inside KatalogAplikacji and never touches
        /// subdirectories. It keeps the connection configuration file, .fav and .infra files, and
        /// XML files whose first element is TreeNodes.
        /// </summary>
        private void WyczyscKatalogAplikacji()
        {
            Konfiguracja.Konfiguracja konfig = MenedzerKonfiguracji.DajAktualneUstawienia();
            string[] pliki = Directory.GetFiles(konfig.KatalogAplikacji);

            foreach (string sciezka in pliki)
            {
                FileInfo info = new FileInfo(sciezka);
                if((string.IsNullOrEmpty(MenedzerKonfiguracji.PlikKonfiguracjiPolaczeniaAplikacji) || !string.Equals(info.Name, MenedzerKonfiguracji.PlikKonfiguracjiPolaczeniaAplikacji, StringComparison.CurrentCultureIgnoreCase))
                    && info.Extension.ToLower() != ".fav" && info.Extension.ToLower() != ".infra")
                {
                    if(info.Extension.ToLower() == ".xml")
                    {
                        bool nieUsuwaj = false;

                        // Only the first start element is read. DTDs are ignored and the resolver
                        // is null, so reading the file loads nothing external.
                        using(XmlTextReader reader = new XmlTextReader(info.FullName))
                        {
                            reader.DtdProcessing = DtdProcessing.Ignore;
                            reader.XmlResolver = null;
                            while(reader.Read())
                            {
                                if(reader.IsStartElement())
                                {
                                    if(reader.Name == "TreeNodes")
                                    {
                                        nieUsuwaj = true;
                                    }
                                    break;
                                }
                            }
                        }

                        if(nieUsuwaj)
                        {
                            continue;
                        }
                    }

                    // If deleting the InfraSOS executable fails, the file is kept and the loop
                    // moves on instead of throwing.
                    if(string.Equals(info.Name, konfig.PlikAplikacjiInfraSOS, StringComparison.CurrentCultureIgnoreCase))
                    {
                        try
                        {
                            File.Delete(sciezka);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    

                    // A failure to delete any other file propagates to the caller. During
                    // AplikacjaPobierzPliki that happens before extraction starts.
                    File.Delete(sciezka);
                }
            }
        }

        #endregion
    }
}
