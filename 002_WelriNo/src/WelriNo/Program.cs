/*
 * Entry point: builds paths beside the launcher executable, makes sure the application and update
 * folders exist, and passes them with fixed file names to MenedzerKonfiguracji.Konfiguruj before
 * any form opens. With no arguments it shows FrmStart only if the named mutex is free; the single
 * argument "/sos" skips the mutex and sets TrybUruchomWelriNo to false.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace WelriNo
{
    static class Program
    {
        /// <summary>
        /// Główny punkt wejścia.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string sciezkaLaunchera = Application.ExecutablePath;
            // For example, C:\X\WelriNo.exe gives C:\X\Aktualizacje and C:\X\Aplikacja.
            string katalogAktualizacji = Path.Combine(Path.GetDirectoryName(sciezkaLaunchera), "Aktualizacje");
            string katalogAplikacji = Path.Combine(Path.GetDirectoryName(sciezkaLaunchera), "Aplikacja");
            string plikStartowyAplikacji = "Infra.exe";
            string plikKomputerJakoSerwera = "Server.txt";
            string plikInstalacyjnyLauncher = "WelriNo.msi";
            string plikAplikacjiInfraSOS = "InfraSOS.exe";
            string plikSySlowSyKth = "SySlowSyKth.infra";

            // Any error while creating the folders is swallowed, so startup continues regardless.
            try
            {
                if(!Directory.Exists(katalogAplikacji))
                {
                    Directory.CreateDirectory(katalogAplikacji);
                }

                if(!Directory.Exists(katalogAktualizacji))
                {
                    Directory.CreateDirectory(katalogAktualizacji);
                }
            }
            catch { }

            Konfiguracja.MenedzerKonfiguracji.Konfiguruj(sciezkaLaunchera, katalogAktualizacji, katalogAplikacji,
                plikStartowyAplikacji, plikKomputerJakoSerwera, plikInstalacyjnyLauncher, plikAplikacjiInfraSOS, plikSySlowSyKth);

            bool trybWelriNo = true;
            // Only one argument, equal to "/sos" in any letter case, selects SOS mode; anything
            // else keeps normal mode.
            if(args.Length == 1 && string.Equals(args[0], "/sos", StringComparison.CurrentCultureIgnoreCase))
            {
                trybWelriNo = false;
            }

            if (trybWelriNo) {
                Mutex mutex = new Mutex(false, "WelriNoMutex");
                try {
                    // With a zero timeout, if another process holds the mutex, Main returns
                    // without showing a form.
                    if (mutex.WaitOne(0, false)) {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new FrmStart());
                    }
                } finally {
                    if (mutex != null) {
                        mutex.Close();
                        mutex = null;
                    }
                }
            } else {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // This path takes no mutex, so it can run alongside a normal instance.
                Application.Run(new FrmStart() { TrybUruchomWelriNo = false });
            }
        }        
    }

}
