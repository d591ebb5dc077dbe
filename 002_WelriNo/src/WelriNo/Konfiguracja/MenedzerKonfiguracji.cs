using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace WelriNo.Konfiguracja
{
    /// <summary>
    /// Klasa pomagająca w obsłudze plików konfiguracyjnych aplikacji oraz zestawów Jednorodnych.
    /// </summary>
    public static class MenedzerKonfiguracji
    {
        /// <summary>
        /// Przekazuje informacje o plikach i katalogach - wykorzystywane przez inne metody w klasie.
        /// </summary>
        /// <param name="plikExe">Przekazuje nazwę pliku wykonywalnego (dowolnego z .net).</param>
        /// <param name="katalogAktualizacjiLaunchera">Katalog wykorzystywany przez funkcje aktualizacji - aktualny InfraLaucher.</param>
        /// <param name="katalogAplikacji">Katalog docelowy dla aplikacji SOS. Tak, aby SOS korzystał z tej samej konfiguracji.</param>
        /// <param name="plikStartowyAplikacji">Parametry startowe dla SOS.</param>
        /// <param name="plikKonfiguracjiPolaczeniaAplikacji">Plik konfiguracji połączenia aplikacji SOS.</param>
        /// <param name="plikInstalatorLaunchera">Instalator wykorzystywany do aktualizacji WelriNo.</param>
        /// <param name="plikInfraSOS">Plik InfraSOS tej wersji aplikacji.</param>
        /// <param name="plikSySlowSyKth">Plik SySłówŚyKth tej wersji aplikacji.</param>
        public static void Konfiguruj(string plikExe, string katalogAktualizacjiLaunchera, string katalogAplikacji, string plikStartowyAplikacji, string plikKonfiguracjiPolaczeniaAplikacji, string plikInstalatorLaunchera, string plikInfraSOS, string plikSySlowSyKth)
        {
            // Must run before the first DajAktualneUstawienia call; values copied into the cached
            // settings are not refreshed if Konfiguruj is called again later.
            PlikExe = plikExe;
            KatalogAktualizacjiLaunchera = katalogAktualizacjiLaunchera;
            KatalogAplikacji = katalogAplikacji;
            PlikStartowyAplikacji = plikStartowyAplikacji;
            PlikInstalatorLaunchera = plikInstalatorLaunchera;
            PlikKonfiguracjiPolaczeniaAplikacji = plikKonfiguracjiPolaczeniaAplikacji;
            PlikAplikacjiInfraSOS = plikInfraSOS;
            PlikSySlowSyKth = plikSySlowSyKth;
        }
        /// <summary>
        /// Nazwa głównego pliku exe, podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string PlikExe = String.Empty;
        /// <summary>
        /// Nazwa katalogu aktualizacji, podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string KatalogAktualizacjiLaunchera = String.Empty;
        /// <summary>
        /// Nazwa katalogu aplikacji, podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string KatalogAplikacji = String.Empty;
        /// <summary>
        /// Nazwa pliku startowego aplikacji, podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string PlikStartowyAplikacji = String.Empty;
        /// <summary>
        /// Nazwa pliku instalatora launchera, podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string PlikInstalatorLaunchera = String.Empty;
        /// <summary>
        /// Nazwa pliku z binariami aplikcji InfraSOS podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string PlikAplikacjiInfraSOS = String.Empty;
        /// <summary>
        /// Nazwa pliku SySoweSłowaSyKth podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        private static string PlikSySlowSyKth = String.Empty;
        /// <summary>
        /// Nazwa pliku konfiguracyjnego, podawana przy konfiguracji za pomocą <see cref="MenedzerKonfiguracji.Konfiguruj"/>.
        /// </summary>
        public static string PlikKonfiguracjiPolaczeniaAplikacji = String.Empty;

        /// <summary>
        /// Nazwa opcji (dla aplikacji SOS) określającej nazwę komputera, na którym uruchmaiany jest zdalny serwis SOS.
        /// </summary>
        private const string AppConfigZdalnySerwisKomputer = "zdalnySerwisKomputer";

        /// <summary>
        /// Nazwa opcji (dla aplikacji SOS) określającej port, na którym zdalny serwis SOS nasłuchuje.
        /// </summary>
        private const string AppConfigZdalnySerwisPort = "zdalnySerwisPort";

        /// <summary>
        /// Sprawdza, czy jest plik konfiguracyjny.
        /// </summary>
        /// <returns>True, jeżeli jest plik konfiguracyjny, false - w przeciwnym wypadku.</returns>
        public static bool CzyJestKonfiguracja()
        {
            // The configuration counts as present only when a non-blank host is stored; a port
            // alone is not enough.
            return !String.IsNullOrWhiteSpace(DajAktualneUstawienia().ZdalnySerwisKomputer);
        }

        /// <summary>
        /// Odczytuje aktualne ustawienia z pliku "mojego" *.exe. 
        /// </summary>
        /// <returns>Sklonowaną na żądanie kopię aktualnego ustawienia.</returns>
        public static Konfiguracja DajAktualneUstawienia()
        {
            // Settings are read from the file once and cached until ZapiszUstawienia resets the
            // cache, so later edits to the file outside this class are not seen.
            if (aktualneUstawienia == null)
            {
                FileInfo plikWykonywalny = new FileInfo(PlikExe);

                // PlikExe must be set through Konfiguruj first; with the initial empty string
                // OpenExeConfiguration does not open this launcher's file.
                KeyValueConfigurationCollection appSettings = ConfigurationManager.OpenExeConfiguration(PlikExe).AppSettings.Settings;

                string nrKomputeraZdalnegoSOSa = null;
                // Port used when the configuration has no port key at all.
                int nrPortuZdalnegoSOSa = 4000;

                // The version comes from the entry assembly, so it describes the running process,
                // not necessarily the assembly named by PlikExe.
                Version wersjaLaunchera = Assembly.GetEntryAssembly().GetName().Version;

                KeyValueConfigurationElement appSettingsElement;

                appSettingsElement = appSettings[AppConfigZdalnySerwisKomputer];
                if (appSettingsElement != null)
                {
                    nrKomputeraZdalnegoSOSa = appSettingsElement.Value;
                }
                appSettingsElement = appSettings[AppConfigZdalnySerwisPort];
                if (appSettingsElement != null)
                {
                    // If the value does not parse, TryParse sets the port to 0, not to the default
                    // 4000; the default survives only when the key is absent.
                    Int32.TryParse(appSettingsElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out nrPortuZdalnegoSOSa);
                }

                aktualneUstawienia = new Konfiguracja() {
                    ZdalnySerwisKomputer = nrKomputeraZdalnegoSOSa, 
                    ZdalnySerwisPort = nrPortuZdalnegoSOSa, 
                    WersjaLaunchera = wersjaLaunchera, 
                    KatalogAktualizacjiLaunchera = KatalogAktualizacjiLaunchera, 
                    PlikInstalatorLaunchera = PlikInstalatorLaunchera,
                    KatalogAplikacji = KatalogAplikacji, 
                    PlikStartowyAplikacji = PlikStartowyAplikacji, 
                    PlikAplikacjiInfraSOS = PlikAplikacjiInfraSOS, 
                    PlikSySlowSyKth = PlikSySlowSyKth
                };
            }
            // Callers always get a clone, so editing the returned object never touches the cache;
            // changes reach the cache only through ZapiszUstawienia, which clears it so the next
            // read goes back to the file.
            return ((Konfiguracja)aktualneUstawienia.Clone());
        }

        /// <summary>
        /// Zapisuje aktualne ustawienia do pliku .config "mojej aplikacji" (domyślnej) jak też pliku konfiguracyjnego aplikacji.
        /// </summary>
        /// <param name="ustawienia">Parametry, które chcemy zapisać.</param>
        public static void ZapiszUstawienia(Konfiguracja ustawienia)
        {
            // Host names are compared ignoring case, so changing only the letter case of the host
            // does not count as a change and does not trigger the application file write.
            bool czyZmienialoSieZdalneDane = !String.Equals(DajAktualneUstawienia().ZdalnySerwisKomputer, ustawienia.ZdalnySerwisKomputer, StringComparison.InvariantCultureIgnoreCase) 
                || (DajAktualneUstawienia().ZdalnySerwisPort != ustawienia.ZdalnySerwisPort);

            // Opened fresh rather than from the cache, so the save edits the file's current
            // contents.
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(PlikExe);

            KeyValueConfigurationCollection appSettings = configuration.AppSettings.Settings;

            // Remove before Add, because Add on an existing key appends a second value instead of
            // replacing it.
            appSettings.Remove(AppConfigZdalnySerwisKomputer);
            appSettings.Add(AppConfigZdalnySerwisKomputer, ustawienia.ZdalnySerwisKomputer);
            appSettings.Remove(AppConfigZdalnySerwisPort);
            // Invariant culture keeps the stored port readable by the invariant parse in
            // DajAktualneUstawienia.
            appSettings.Add(AppConfigZdalnySerwisPort, ustawienia.ZdalnySerwisPort.ToString(CultureInfo.InvariantCulture));

            configuration.Save();

            // reset, tak żeby wymusić sięgnięcie do nowo zapisanych wartości
            aktualneUstawienia = null;

            // Computed before the check because the second branch of the condition needs it even
            // when nothing changed.
            string plikKonfiguracjiAplikacji = Path.Combine(KatalogAplikacji, PlikKonfiguracjiPolaczeniaAplikacji);

            // jakby zmieniało się ustawenie zdalnego komputera i portu, to odświeżę je w aplikacji SOS
            try
            {
                // Either branch writes the file: when host or port changed and the application
                // folder exists (an existing file is then overwritten), or when the folder exists
                // but the connection file is missing.
                if ((czyZmienialoSieZdalneDane
                        && !String.IsNullOrWhiteSpace(PlikKonfiguracjiPolaczeniaAplikacji) 
                        && (!String.IsNullOrWhiteSpace(KatalogAplikacji) 
                            && Directory.Exists(KatalogAplikacji))) 
                    || (Directory.Exists(KatalogAplikacji) && !File.Exists(plikKonfiguracjiAplikacji)))
                {
                    // Any exception from this write is swallowed below, so a failure here never
                    // stops the launcher's own settings from having been saved.
                    ZapiszKonfiguracjePolaczeniaAplikacji(ustawienia, czyZmienialoSieZdalneDane);
                }
            }
            catch
            {
                // błędy zapisu konfiguracji aplikacji SOS są ignorowane
            }
        }

        /// <summary>
        /// Zapisuje wskazaną konfigurację połączenia aplikacji SOS do pliku.
        /// </summary>
        /// <param name="konfiguracja">Konfiguracja, która chcemy zapisać dla aplikacji SOS</param>
        /// <param name="nadpiszJezelIstnieje">Czy nadpisać plik, jeżeli już istnieje.</param>
        public static void ZapiszKonfiguracjePolaczeniaAplikacji(Konfiguracja konfiguracja, bool nadpiszJezelIstnieje)
        {
            // Does nothing when the file name or the application folder is blank or the folder
            // does not exist.
            if (!String.IsNullOrWhiteSpace(PlikKonfiguracjiPolaczeniaAplikacji) 
                && (!String.IsNullOrWhiteSpace(KatalogAplikacji) && Directory.Exists(KatalogAplikacji)))
            {
                string plikKonfiguracjiAplikacji = Path.Combine(KatalogAplikacji, PlikKonfiguracjiPolaczeniaAplikacji);

                bool plikIstnieje = File.Exists(plikKonfiguracjiAplikacji);

                // With overwrite false an existing file is left as it is.
                if (!plikIstnieje || nadpiszJezelIstnieje)
                {
                    if (plikIstnieje && nadpiszJezelIstnieje)
                    {
                        File.Delete(plikKonfiguracjiAplikacji);
                    }
                    // Format is host:port, for example "serwer:4000". A null host gives ":4000".
                    // The port uses the current culture here, while the launcher's config uses
                    // invariant culture.
                    File.WriteAllText(plikKonfiguracjiAplikacji, konfiguracja.ZdalnySerwisKomputer + ":" + konfiguracja.ZdalnySerwisPort.ToString());
                }
            }
        }

        /// <summary>
        /// Zestaw aktualnych ustawień.
        /// </summary>
        private static Konfiguracja aktualneUstawienia = null;
    }
}
