/*
 * Tests the configuration manager end to end. Each test gets a fresh Srodowisko and writes a host
 * and port through its Zapisz helper. It then checks the values read back, the text of Server.txt
 * in the Aplikacja folder, and the appSettings of the copied WelriNo.exe. Disposing the Srodowisko
 * deletes the whole temporary folder.
 */
using System.Configuration;
using System.IO;
using WelriNo.Konfiguracja;
using Xunit;

namespace WelriNo.Tests
{
    public class MenedzerKonfiguracjiTests
    {
        [Fact]
        public void ZapisaneUstawieniaWracajaIZapisujaSieDoServerTxt()
        {
            using (Srodowisko s = new Srodowisko())
            {
                // Zapisz reads the current settings, overwrites only host and port and saves them,
                // so this one call produces everything asserted below.
                s.Zapisz("serwer-infra", 4100);

                Konfiguracja.Konfiguracja ustawienia = MenedzerKonfiguracji.DajAktualneUstawienia();
                Assert.Equal("serwer-infra", ustawienia.ZdalnySerwisKomputer);
                Assert.Equal(4100, ustawienia.ZdalnySerwisPort);
                Assert.True(MenedzerKonfiguracji.CzyJestKonfiguracja());
                // The whole file text is compared, so Server.txt must hold exactly "host:port",
                // e.g. "serwer-infra:4100", with no trailing newline.
                Assert.Equal("serwer-infra:4100", File.ReadAllText(Path.Combine(s.Aplikacja, "Server.txt")));
                // OpenExeConfiguration on the copied exe opens the WelriNo.exe.config beside it;
                // appSettings keep the port as the string "4100".
                var appSettings = ConfigurationManager.OpenExeConfiguration(Path.Combine(s.Katalog, "WelriNo.exe")).AppSettings.Settings;
                Assert.Equal("serwer-infra", appSettings["zdalnySerwisKomputer"].Value);
                Assert.Equal("4100", appSettings["zdalnySerwisPort"].Value);
            }
        }

        [Fact]
        public void ZmianaKomputeraLubPortuNadpisujeServerTxt()
        {
            using (Srodowisko s = new Srodowisko())
            {
                s.Zapisz("stary", 4000);
                // Only the host changes here, and Server.txt must still be rewritten.
                s.Zapisz("nowy", 4000);
                Assert.Equal("nowy:4000", File.ReadAllText(Path.Combine(s.Aplikacja, "Server.txt")));

                s.Zapisz("nowy", 4001);
                Assert.Equal("nowy:4001", File.ReadAllText(Path.Combine(s.Aplikacja, "Server.txt")));
            }
        }

        [Fact]
        public void PustyKomputerToBrakKonfiguracji()
        {
            using (Srodowisko s = new Srodowisko())
            {
                // A host of only spaces must count as no configuration, not just an empty string.
                s.Zapisz("   ", 4000);
                Assert.False(MenedzerKonfiguracji.CzyJestKonfiguracja());
            }
        }
    }
}
