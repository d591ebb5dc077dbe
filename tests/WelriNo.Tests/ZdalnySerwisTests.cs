/*
 * Drives ZdalnySerwis the way the start form does, against the stub server run by the Srodowisko
 * fixture. Each test fills Dane with what the server serves and Aplikacja with the local state,
 * then starts the server before creating the service. The tests cover downloading the application
 * while keeping user files, installing a pending update with credentials and progress reports, a
 * failed installation, and fetching a newer launcher installer.
 */
using System;
using System.IO;
using System.Linq;
using WelriNo.Konfiguracja;
using WelriNo.Zdalne;
using WelriNoContracts;
using Xunit;

namespace WelriNo.Tests
{
    /// <summary>
    /// ZdalnySerwis tak, jak używa go FrmStart, przeciw serwerowi zastępczemu z katalogu stubs/.
    /// </summary>
    public class ZdalnySerwisTests
    {
        [Fact]
        public void AplikacjaPobierzPliki_RozpakowujeAplikacjeZachowujacPlikiUzytkownika()
        {
            using (Srodowisko s = new Srodowisko())
            {
                string serwowana = Path.Combine(s.Dane, "Aplikacja");
                Srodowisko.ZapiszProgram(Path.Combine(serwowana, "Infra.exe"), "1.2.0.0");
                Directory.CreateDirectory(Path.Combine(serwowana, "Raporty"));
                File.WriteAllText(Path.Combine(serwowana, "Raporty", "raport.txt"), "raport");
                // The ..\ makes this resolve to a file beside the served folder, not inside it;
                // the assertions require it not to appear in the environment's root directory.
                File.WriteAllText(Path.Combine(serwowana, "..\\poza.txt"), "poza katalogiem");
                // The local report holds older content, which the served "raport" is expected to
                // overwrite.
                Directory.CreateDirectory(Path.Combine(s.Aplikacja, "Raporty"));
                File.WriteAllText(Path.Combine(s.Aplikacja, "Raporty", "raport.txt"), "poprzednia wersja");
                // Of these local files, the .fav file and SySlowSyKth.infra must survive the
                // download and stary.dll must be removed.
                foreach (string plik in new[] { "ulubione.fav", "SySlowSyKth.infra", "stary.dll" })
                {
                    File.WriteAllText(Path.Combine(s.Aplikacja, plik), "lokalny");
                }
                // Two XML files with different names and root elements; only drzewo.xml is
                // expected to survive.
                File.WriteAllText(Path.Combine(s.Aplikacja, "drzewo.xml"), "<?xml version=\"1.0\"?><TreeNodes/>");
                File.WriteAllText(Path.Combine(s.Aplikacja, "inne.xml"), "<?xml version=\"1.0\"?><Inne/>");
                s.UruchomSerwer();
                // Written after the server starts, so this content is what the download finds and
                // must leave as it is.
                File.WriteAllText(Path.Combine(s.Aplikacja, "Server.txt"), "zachowany:1");

                ZdalnySerwis serwis = new ZdalnySerwis();
                // Before the download the local and served versions differ, so an update is
                // reported; after it, at the end, none is.
                Assert.True(serwis.AplikacjaCzyJestAktualizacja());
                serwis.AplikacjaPobierzPliki();

                Assert.Equal(new Version(1, 2, 0, 0), MenedzerKonfiguracji.DajAktualneUstawienia().WersjaAplikacji);
                Assert.Equal("raport", File.ReadAllText(Path.Combine(s.Aplikacja, "Raporty", "raport.txt")));
                Assert.Equal("zachowany:1", File.ReadAllText(Path.Combine(s.Aplikacja, "Server.txt")));
                Assert.True(File.Exists(Path.Combine(s.Aplikacja, "ulubione.fav")));
                Assert.True(File.Exists(Path.Combine(s.Aplikacja, "SySlowSyKth.infra")));
                Assert.True(File.Exists(Path.Combine(s.Aplikacja, "drzewo.xml")));
                Assert.False(File.Exists(Path.Combine(s.Aplikacja, "inne.xml")));
                Assert.False(File.Exists(Path.Combine(s.Aplikacja, "stary.dll")));
                Assert.False(File.Exists(Path.Combine(s.Katalog, "poza.txt")));
                Assert.False(serwis.AplikacjaCzyJestAktualizacja());

                // With Server.txt missing, the download must create it with the address of the
                // local server.
                File.Delete(Path.Combine(s.Aplikacja, "Server.txt"));
                serwis.AplikacjaPobierzPliki();
                Assert.StartsWith("127.0.0.1:", File.ReadAllText(Path.Combine(s.Aplikacja, "Server.txt")));
            }
        }

        private static void PrzygotujAktualizacje(Srodowisko s)
        {
            Srodowisko.ZapiszProgram(Path.Combine(s.Dane, "Aplikacja", "Infra.exe"), "1.0.0.0");
            string pliki = Path.Combine(s.Dane, "Aktualizacja", "Pliki");
            Srodowisko.ZapiszProgram(Path.Combine(pliki, "Infra.exe"), "2.0.0.0");
            Directory.CreateDirectory(Path.Combine(pliki, "Raporty"));
            File.WriteAllText(Path.Combine(pliki, "Raporty", "nowy.txt"), "nowy");
            File.WriteAllText(Path.Combine(s.Dane, "Aktualizacja", "zmiany.txt"), "- nowe raporty");
            File.WriteAllText(Path.Combine(s.Dane, "uzytkownicy.txt"), "admin:tajne");
        }

        [Fact]
        public void AktualizacjaZainstaluj_RaportujePostepDoKoncaINowaWersjaJestSerwowana()
        {
            using (Srodowisko s = new Srodowisko())
            {
                PrzygotujAktualizacje(s);
                s.UruchomSerwer();
                ZdalnySerwis serwis = new ZdalnySerwis();

                Assert.True(serwis.AktualizacjaCzyOczekujeInstalacji());
                // With "txt", ListaZmian is expected to equal the contents of zmiany.txt.
                DaneAktualizacji dane = serwis.AktualizacjaDajInformacje("txt");
                Assert.Equal(new Version(2, 0, 0, 0), dane.Wersja);
                Assert.Equal("- nowe raporty", dane.ListaZmian);
                // A wrong password is rejected, and the install check then returns a non-empty
                // result; the right one gives an empty result.
                Assert.False(serwis.AktualizacjaCzyUprawniony("admin", "zle"));
                Assert.NotEmpty(serwis.AktualizacjaCzyMozeBycZainstalowana("admin", "zle"));
                Assert.True(serwis.AktualizacjaCzyUprawniony("admin", "tajne"));
                Assert.Empty(serwis.AktualizacjaCzyMozeBycZainstalowana("admin", "tajne"));

                RaportTestowy raport = new RaportTestowy();
                StatusInstalacji status = serwis.AktualizacjaZainstaluj("admin", "tajne", raport);

                Assert.True(status.CzyZakonczona);
                Assert.True(status.CzyPowodzenie);
                Assert.Equal(100, raport.Procenty.Last());
                Assert.True(raport.Zakonczono);
                Assert.False(serwis.AktualizacjaCzyWToku());
                Assert.False(serwis.AktualizacjaCzyOczekujeInstalacji());
                serwis.AplikacjaPobierzPliki();
                Assert.Equal(new Version(2, 0, 0, 0), MenedzerKonfiguracji.DajAktualneUstawienia().WersjaAplikacji);
                Assert.Equal("nowy", File.ReadAllText(Path.Combine(s.Aplikacja, "Raporty", "nowy.txt")));
            }
        }

        [Fact]
        public void AktualizacjaZainstaluj_NieudanaInstalacjaKonczySieBledemZWiadomoscia()
        {
            using (Srodowisko s = new Srodowisko())
            {
                PrzygotujAktualizacje(s);
                // A file standing where the update needs the Raporty directory makes the install
                // fail.
                File.WriteAllText(Path.Combine(s.Dane, "Aplikacja", "Raporty"), "plik w miejscu katalogu");
                s.UruchomSerwer();
                ZdalnySerwis serwis = new ZdalnySerwis();

                RaportTestowy raport = new RaportTestowy();
                StatusInstalacji status = serwis.AktualizacjaZainstaluj("admin", "tajne", raport);

                Assert.True(status.CzyZakonczona);
                Assert.False(status.CzyPowodzenie);
                Assert.Contains("Instalacja nie powiodła się", status.Wiadomosc);
                // The final failure message is returned only in the status, not sent through the
                // progress messages.
                Assert.DoesNotContain(status.Wiadomosc, raport.Wiadomosci);
                // A failed install leaves the update still pending.
                Assert.True(serwis.AktualizacjaCzyOczekujeInstalacji());
            }
        }

        [Fact]
        public void Launcher_NowszyInstalatorJestPobieranyDoKataloguAktualizacji()
        {
            using (Srodowisko s = new Srodowisko())
            {
                s.UruchomSerwer();
                ZdalnySerwis serwis = new ZdalnySerwis();
                // With no installer served, no launcher update is reported.
                Assert.False(serwis.LauncherCzyJestAktualizacja());

                File.WriteAllText(Path.Combine(s.Dane, "WelriNo.msi"), "instalator");
                File.WriteAllText(Path.Combine(s.Dane, "WelriNo.msi.wersja"), "999.0.0.0");
                // An older installer already in the updates directory must be replaced by the
                // served one.
                File.WriteAllText(Path.Combine(s.Aktualizacje, "WelriNo.msi"), "stary instalator");
                Assert.True(serwis.LauncherCzyJestAktualizacja());
                serwis.LauncherPobierzAktualizacje();

                Assert.Equal("instalator", File.ReadAllText(Path.Combine(s.Aktualizacje, "WelriNo.msi")));
            }
        }
    }
}
