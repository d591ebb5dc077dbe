/*
 * Runs WelriNoSetupHelper.exe as a child mono process for each command and checks its exit code
 * and log. Each test instance owns a temporary folder whose tmp subfolder is passed as TMPDIR.
 * That routes the helper's WelriNo*.tmp logs into the folder, where Log reads them. The tests
 * cover INSTALL with present and missing paths, UNINSTALL emptying folders, and an unknown
 * command.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace WelriNo.Tests
{
    /// <summary>
    /// WelriNoSetupHelper.exe uruchamiany tak, jak robi to instalator (mono WelriNoSetupHelper.exe KOMENDA ...).
    /// </summary>
    public class SetupHelperTests : IDisposable
    {
        private readonly string katalog = Path.Combine(Path.GetTempPath(), "welrino-setup-" + Guid.NewGuid().ToString("N"));

        public SetupHelperTests()
        {
            Directory.CreateDirectory(Path.Combine(katalog, "tmp"));
        }

        private string Sciezka(string nazwa)
        {
            return Path.Combine(katalog, nazwa);
        }

        private int Uruchom(params string[] argumenty)
        {
            // Each argument is wrapped in quotes so paths containing spaces stay one argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Srodowisko.KatalogTestow, "WelriNoSetupHelper.exe") + "\" "
                + string.Join(" ", argumenty.Select(a => "\"" + a + "\""))) { UseShellExecute = false };
            // On Unix, mono takes the temp path from TMPDIR, so files written there land in this
            // test's folder.
            info.EnvironmentVariables["TMPDIR"] = Sciezka("tmp");
            using (Process proces = Process.Start(info))
            {
                proces.WaitForExit();
                // Unix keeps only the low byte of an exit status, so a child returning -1 is seen
                // as 255; mapping it back lets tests compare with -1.
                return proces.ExitCode == 255 ? -1 : proces.ExitCode;
            }
        }

        private string Log()
        {
            // GetFiles order is unspecified, so callers only use Contains on the joined text.
            return string.Concat(Directory.GetFiles(Sciezka("tmp"), "WelriNo*.tmp").Select(File.ReadAllText));
        }

        [Fact]
        public void Install_NaIstniejacychKatalogachKonczySieZerem()
        {
            foreach (string k in new[] { "launcher", "aktualizacje", "wersja" })
            {
                Directory.CreateDirectory(Sciezka(k));
            }
            // An empty file is enough here.
            File.WriteAllText(Sciezka("plik.config"), "");

            Assert.Equal(0, Uruchom("INSTALL", Sciezka("launcher"), Sciezka("aktualizacje"), Sciezka("wersja"), Sciezka("plik.config")));
            Assert.Contains("Instalacja kontynuowana", Log());
        }

        [Fact]
        public void Install_BrakKataloguLubPlikuKonczySieBledemZapisanymWLogu()
        {
            Directory.CreateDirectory(Sciezka("launcher"));
            Directory.CreateDirectory(Sciezka("aktualizacje"));

            // The third path, the version folder, is missing this time.
            Assert.Equal(-1, Uruchom("INSTALL", Sciezka("launcher"), Sciezka("aktualizacje"), Sciezka("brak"), Sciezka("plik.config")));
            Assert.Contains("Nie można znaleźć katalogu: " + Sciezka("brak"), Log());

            // The tmp folder is reused, so Log now also holds the first run's text; Contains still
            // finds the new message.
            Directory.CreateDirectory(Sciezka("wersja"));
            Assert.Equal(-1, Uruchom("INSTALL", Sciezka("launcher"), Sciezka("aktualizacje"), Sciezka("wersja"), Sciezka("brak.config")));
            Assert.Contains("Nie można znaleźć pliku: " + Sciezka("brak.config"), Log());
        }

        [Fact]
        public void Uninstall_CzysciKatalogiZostawiajacJe()
        {
            // Nested subfolders check that cleaning goes all the way down.
            Directory.CreateDirectory(Sciezka("aktualizacje/stare/glebiej"));
            File.WriteAllText(Sciezka("aktualizacje/WelriNo.msi"), "x");
            File.WriteAllText(Sciezka("aktualizacje/stare/glebiej/a.txt"), "x");
            Directory.CreateDirectory(Sciezka("wersja"));
            File.WriteAllText(Sciezka("wersja/Infra.exe"), "x");

            Assert.Equal(0, Uruchom("UNINSTALL", Sciezka("aktualizacje"), Sciezka("wersja")));
            // Only contents are removed; both folders must still exist for GetFileSystemEntries to
            // succeed.
            Assert.Empty(Directory.GetFileSystemEntries(Sciezka("aktualizacje")));
            Assert.Empty(Directory.GetFileSystemEntries(Sciezka("wersja")));

            File.WriteAllText(Sciezka("wersja/Infra.exe"), "x");
            // A missing updates folder is only logged: the exit code stays 0 and the version
            // folder is still emptied.
            Assert.Equal(0, Uruchom("UNINSTALL", Sciezka("brak"), Sciezka("wersja")));
            Assert.Empty(Directory.GetFileSystemEntries(Sciezka("wersja")));
            Assert.Contains("Nie można znaleźć katalogu aktualizacji: " + Sciezka("brak"), Log());
        }

        [Fact]
        public void NieznanaKomendaKonczySieBledem()
        {
            Assert.Equal(-1, Uruchom("NAPRAW", Sciezka("a")));
            Assert.Contains("Nieznana komenda: NAPRAW", Log());
        }

        public void Dispose()
        {
            // Recursive delete also removes the tmp logs.
            Directory.Delete(katalog, true);
        }
    }
}
