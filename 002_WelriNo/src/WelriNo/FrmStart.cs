/*
 * Drives a borderless startup window that prepares and then launches a separately installed
 * application, or runs InfraSOS instead when TrybUruchomWelriNo is false. FrmStart_Shown starts
 * the sequence: configuration, connection check, server-side update installation, launcher update
 * and copying application files, then starting the application process. Every remote call runs on
 * a BackgroundWorker while the UI thread pumps messages, and exceptions are carried back to the UI
 * thread. Clicking the close panel sets a shared flag; the next cancellation check on either
 * thread throws AnulujException, and FrmStart_Shown turns that into closing the form. During
 * progress-reported installs it exits the process at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using Infra.Standardy;
using WelriNo.Konfiguracja;
using WelriNo.Zdalne;
using WelriNoContracts;
using System.Diagnostics;

namespace WelriNo
{
    public partial class FrmStart : Form
    {
        /// <summary>
        /// Set only while a progress-reported update or install is running; pnlZamknij_Click then
        /// calls Environment.Exit instead of waiting for the next cancellation check.
        /// </summary>
        private bool mozliweNatychmiastoweAnulowanieStartu = false;
        /// <summary>
        /// Written on the UI thread by pnlZamknij_Click and read by SprawdzAnulujPrzezWyjatek on
        /// worker threads as well as the UI thread.
        /// </summary>
        private bool uzytkownikAnulowalStart = false;

        /// <summary>
        /// Credentials taken from FrmInstalacjaAktualizacji and passed on every call in
        /// AktualizujSystemNaSerwerze, including its retries.
        /// </summary>
        private string login;
        private string haslo;

        /// <summary>
        /// Passed to remote operations as their IRaportPostepu. It forwards their progress and
        /// messages to the form, marshalled through WyswietlPostep and WyswietlStatus. Before each
        /// forward it runs the cancellation check, so a user cancel surfaces as AnulujException
        /// thrown from inside the remote operation's own reporting call.
        /// </summary>
        private class ReporterPostepu : IRaportPostepu
        {
            FrmStart frm;

            bool anulowaniePrzetworzone = false;

            public ReporterPostepu(FrmStart frm)
            {
                this.frm = frm;
            }
            #region IRaportPostepu Members

            /// <summary>
            /// The step count is not used; progress 0 puts the bar back into marquee mode until
            /// percentages arrive.
            /// </summary>
            public void RaportPoczatekPracy(int liczbaKrokow)
            {
                frm.SprawdzAnulujPrzezWyjatek();
                frm.WyswietlPostep(0);
            }

            public void RaportPostep(int kroki)
            {
            }

            /// <summary>
            /// For example, 40 switches the bar to continuous and shows 40 percent.
            /// </summary>
            public void RaportPostepProcent(int procent)
            {
                frm.SprawdzAnulujPrzezWyjatek();
                frm.WyswietlPostep(procent);
            }

            public void RaportWiadomosc(string wiadomosc)
            {
                frm.SprawdzAnulujPrzezWyjatek();
                frm.WyswietlStatus(wiadomosc);
            }

            public void RaportKoniecPracy()
            {
                frm.SprawdzAnulujPrzezWyjatek();
                frm.WyswietlPostep(100);
            }

            /// <summary>
            /// Returns false, because a cancellation is reported by SprawdzAnulujPrzezWyjatek
            /// throwing AnulujException rather than by a true result.
            /// </summary>
            public bool CzyAnulowano()
            {
                frm.SprawdzAnulujPrzezWyjatek();
                return false;
            }

            /// <summary>
            /// Only stores the value; nothing in the form reads it.
            /// </summary>
            public bool AnulowaniePrzetworzone
            {
                get
                {
                    return anulowaniePrzetworzone;
                }
                set
                {
                    anulowaniePrzetworzone = value;
                }
            }
            #endregion
        }

        public FrmStart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ustawia wartość określającą co program ma zrobić po uruchomieniu.
        /// True - uruchomić program WelriNo.
        /// False - uruchomić oknoInfraSOS
        /// </summary>
        public bool TrybUruchomWelriNo { get; set; } = true;

        #region Inicjalizacje Aplikacji
        /// <summary>
        /// Wraps InicjalizacjaAplikacji for the case where the server reports an update already
        /// being installed. In that case it shows the installation label and follows the install's
        /// progress, then calls itself again to restart the whole initialisation. It returns false,
        /// ending startup, only when the install failed and the user answers No. If the re-check
        /// finds no update in progress any more, it retries straight away.
        /// </summary>
        private bool InicjalizacjaAplikacjiPetlaAktualizacji()
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacjiPetlaAktualizacji - wywoluje InicjalizacjaAplikacji");
                bool wynik = InicjalizacjaAplikacji();
                System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacjiPetlaAktualizacji - po wywołaniu, wynik: " + wynik.ToString());
                return wynik;
            }
            catch (AktualizacjaWTokuException)
            {
                System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacjiPetlaAktualizacji - AktualizacjaWTokuException");
                bool uruchomPonowniePetleInicjalizacji = true;
                ZdalnySerwis serwis = new ZdalnySerwis();

                // A non-null object marks "update in progress"; it is set inside the worker
                // delegate and read after the worker finishes.
                object czyAktualizacjaWToku = null;
                
                WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
                {
                    if (serwis.AktualizacjaCzyWToku())
                    {
                        czyAktualizacjaWToku = new object();
                    }
                });

                if (czyAktualizacjaWToku != null)
                {
                    StatusInstalacji status = null;
                    
                    lblInstalacjaAktualizacji.Visible = true;

                    WykonajWNowymWatkuZPrzeniesieniemWyjatkowPostep(delegate(IRaportPostepu reporter)
                    {
                        // Allows the close panel to end the process immediately while this long
                        // server-side operation reports progress; finally clears it even when the
                        // operation throws.
                        mozliweNatychmiastoweAnulowanieStartu = true;
                        try
                        {
                            status = serwis.AktualizacjaRaportujPostep(reporter);
                        }
                        finally
                        {
                            mozliweNatychmiastoweAnulowanieStartu = false;
                        }
                    });

                    lblInstalacjaAktualizacji.Visible = false;

                    if (!status.CzyPowodzenie)
                    {
                        DialogResult result = MessageBox.Show("Wystąpił błąd podczas instalacji nowej wersji. Czy kontynuować uruchamianie systemu?",
                            "Instalacja nie powiodła się", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            uruchomPonowniePetleInicjalizacji = false;
                        }
                    }
                }

                if (uruchomPonowniePetleInicjalizacji)
                {
                    // Recursion restarts from configuration and connection checks; each round that
                    // meets another in-progress update adds one level.
                    return InicjalizacjaAplikacjiPetlaAktualizacji();
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the startup checks in order and returns true only when the application's start file
        /// exists. Each remote query runs through WykonajWNowymWatkuZPrzeniesieniemWyjatkow, so
        /// network waits keep the window responsive and any exception, including AnulujException,
        /// is rethrown here. A return of false means the caller should close without launching.
        /// </summary>
        private bool InicjalizacjaAplikacji()
        {
            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - poczatek");
            WyswietlStatus("Uruchamianie systemu INFRA");

            if(!CzyJestKonfiguracja())
            {
                // With no saved configuration, the dialog must be confirmed and then the whole
                // method runs again; cancelling the dialog returns false.
                return OtworzOknoKonfiguracji() && InicjalizacjaAplikacji();
            }

            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - sprawdzam polaczenie");
            if(!SprawdzPolaczenie())
            {
                System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - brak polaczenia");
                return false;
            }
            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - jest polaczenie");

            ZdalnySerwis serwis = new ZdalnySerwis();
            WyswietlStatus("Sprawdzanie aktualizacji systemu INFRA");

            object czyAktualizacjaWToku = null;
            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - sprawdzam czy aktualizacja w toku");
            WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
            {
                if (serwis.AktualizacjaCzyWToku())
                {
                    czyAktualizacjaWToku = new object();
                }
            });
                
            if (czyAktualizacjaWToku != null)
            {
                // Handled by InicjalizacjaAplikacjiPetlaAktualizacji, which waits for that
                // installation and then restarts this method.
                throw new AktualizacjaWTokuException();
            }

            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - sprawdzam czy istnieje aktualizajca");
            DaneAktualizacji daneAktualizacji = null;
            WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
            {
                if (serwis.AktualizacjaCzyOczekujeInstalacji())
                {
                    // Details are fetched only when an update is waiting, so daneAktualizacji
                    // stays null otherwise and the dialog is skipped.
                    daneAktualizacji = serwis.AktualizacjaDajInformacje("txt");
                }
            });

            if (daneAktualizacji != null)
            {
                // Only a dialog result of OK supplies login and password and starts the
                // server-side install; any other result continues startup with the current
                // version.
                using (FrmInstalacjaAktualizacji frmAktualizacja = new FrmInstalacjaAktualizacji(daneAktualizacji, serwis))
                {
                    if (frmAktualizacja.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        this.login = frmAktualizacja.DaneWprowadzoneLogin;
                        this.haslo = frmAktualizacja.DaneWprowadzoneHaslo;
                        AktualizujSystemNaSerwerze(serwis);
                    }
                }
            }

            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - sprawdzam czy istnieje aktualizajca launchera");
            object jestAktualizacjaLaunchera = null;
            WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
            {
                if (serwis.LauncherCzyJestAktualizacja())
                {
                    jestAktualizacjaLaunchera = new object();
                }
            });
            // The launcher update is offered only when the server has one; MessageBox.Show is
            // evaluated only when the flag is set, because of the short-circuit &&.
            if (jestAktualizacjaLaunchera != null && MessageBox.Show("Aktualizacja programu startowego dla systemu INFRA jest gotowa do instalacji. Czy chcesz ją teraz zainstalować?",
                "Aktualizacja programu",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                WyswietlStatus("Przygotowywanie aktualizacji programu startowego");
                WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
                {
                    serwis.LauncherPobierzAktualizacje();
                });
                WyswietlStatus("Uruchamianie aktualizacji programu startowego");
                UruchomAktualizacjeLaunchera();
                // False closes the start form so the launcher installer started above can run; the
                // application itself is not started in this path.
                return false;
            }

            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - sprawdzam czy istnieje pobrana aktualizajca aplikacji");
            object jestAktualizacjaAplikacji = null;
            WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
            {
                if (serwis.AplikacjaCzyJestAktualizacja())
                {
                    jestAktualizacjaAplikacji = new object();
                }
            });
            // Files are copied both when the local installation is missing or has no version and
            // when the server reports a newer application version.
            if (
                !WeryfikujIstnienieAplikacji()
                || jestAktualizacjaAplikacji != null
               )
            {
                System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - kopiuje nową wersję aplikacji");
                WyswietlStatus("Kopiowanie nowej wersji systemu INFRA");
                WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
                {
                    serwis.AplikacjaPobierzPliki();
                });
            }

            System.Diagnostics.Trace.WriteLine("InicjalizacjaAplikacji - weryfikuje instalacje");
            // Checked again after any copy, because AplikacjaPobierzPliki is expected to leave a
            // version and start file that WeryfikujIstnienieAplikacji can find.
            if (!WeryfikujIstnienieAplikacji())
            {
                MessageBox.Show("System INFRA nie może być uruchomiony, ponieważ nie został zainstalowany w serwisie LoginManager. Skontaktuj się z administratorem.",
                    "Brak systemu", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }

            return true;
        }
        #endregion

        #region Wykonanie zadań z anulowaniem i informowaniem o postępie
        /// <summary>
        /// Called from worker threads and the UI thread; it turns the flag set by the close panel
        /// into an AnulujException that unwinds to FrmStart_Shown.
        /// </summary>
        private void SprawdzAnulujPrzezWyjatek()
        {
            if (uzytkownikAnulowalStart)
            {
                throw new AnulujException("Użytkownik anulował operację");
            }
        }

        /// <summary>
        /// Installs the pending update on the server using the stored login and password. It first
        /// asks the server whether installation is possible. While problems are returned, it shows
        /// them and repeats the check until the server reports none or the user cancels. It returns
        /// true only after a successful install. A failed install can be retried by recursion when
        /// the user answers OK.
        /// </summary>
        private bool AktualizujSystemNaSerwerze(ZdalnySerwis serwis)
        {
            bool wynik = false;
            WyswietlStatus("Sprawdzanie możliwości instalacji aktualizacji systemu INFRA");
            string problemyWInstalacji = null;
            bool petlaAktualizacji = true;
            while (petlaAktualizacji)
            {
                WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
                {
                    problemyWInstalacji = serwis.AktualizacjaCzyMozeBycZainstalowana(login, haslo);
                });
                // A null or whitespace-only answer means no obstacles; any other text is shown to
                // the user and the check is repeated after the dialog closes.
                if (!string.IsNullOrWhiteSpace(problemyWInstalacji))
                {
                    using (FrmNieMoznaZaktualizowac frmBledAktualizacji = new FrmNieMoznaZaktualizowac())
                    {
                        frmBledAktualizacji.DaneWprowadzoneProblemyAktulizacji = problemyWInstalacji;
                        if (frmBledAktualizacji.ShowDialog(this) == System.Windows.Forms.DialogResult.Cancel)
                        {
                            petlaAktualizacji = false;
                        }
                    }
                }
                else
                {
                    petlaAktualizacji = false;
                }
            }
            // Still holding problem text here means the user cancelled the problem dialog, so
            // nothing is installed and the method returns false.
            if (string.IsNullOrWhiteSpace(problemyWInstalacji))
            {
                StatusInstalacji status = null;

                lblInstalacjaAktualizacji.Visible = true;

                WykonajWNowymWatkuZPrzeniesieniemWyjatkowPostep(delegate(IRaportPostepu reporter)
                {
                    mozliweNatychmiastoweAnulowanieStartu = true;
                    try
                    {
                        status = serwis.AktualizacjaZainstaluj(login, haslo, reporter);
                    }
                    finally
                    {
                        mozliweNatychmiastoweAnulowanieStartu = false;
                    }
                });

                lblInstalacjaAktualizacji.Visible = false;

                if (!status.CzyPowodzenie)
                {
                    using (FrmNieMoznaZaktualizowac frmBledAktualizacji = new FrmNieMoznaZaktualizowac())
                    {
                        frmBledAktualizacji.DaneWprowadzoneProblemyAktulizacji = status.Wiadomosc;
                        if (frmBledAktualizacji.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            // The retry starts again from the server-side possibility check, not
                            // directly from the install.
                            wynik = AktualizujSystemNaSerwerze(serwis);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("System INFRA został pomyślnie zaktualizowany", "Aktualizacja",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    wynik = true;
                }
            }
            return wynik;
        }

        #endregion

        #region Konfiguracja
        /// <summary>
        /// Delegates to MenedzerKonfiguracji; InicjalizacjaAplikacji opens the configuration dialog
        /// when this is false.
        /// </summary>
        private bool CzyJestKonfiguracja()
        {
            return MenedzerKonfiguracji.CzyJestKonfiguracja();
        }

        /// <summary>
        /// Tests the connection to the configured host and port on a worker thread. It returns true
        /// on success. On failure FrmBladPolaczenia lets the user retry, edit the configuration and
        /// retry, or give up, which returns false. Retries recurse, so each failed attempt adds a
        /// call level.
        /// </summary>
        private bool SprawdzPolaczenie()
        {
            bool wynik = false;
            Konfiguracja.Konfiguracja konfiguracja = MenedzerKonfiguracji.DajAktualneUstawienia();
            try
            {
                WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
                {
                    ZdalnySerwis.SprawdzPolaczenie(konfiguracja.ZdalnySerwisKomputer, konfiguracja.ZdalnySerwisPort);
                });
                wynik = true;
            }
            catch (Exception e)
            {
                // Cancellation must not be shown as a connection error; it is rethrown so
                // FrmStart_Shown can close the form.
                if (e is AnulujException)
                {
                    throw e;
                }

                using (FrmBladPolaczenia frmBledPolaczenia = new FrmBladPolaczenia())
                {
                    frmBledPolaczenia.DaneWprowadzoneBlad = e;
                    frmBledPolaczenia.ShowDialog();
                    switch (frmBledPolaczenia.DaneWprowadzoneAkcja)
                    {
                        case FrmBladPolaczenia.Akcja.SprobujPonownie:
                            return SprawdzPolaczenie();
                        case FrmBladPolaczenia.Akcja.Konfiguracja:
                            if (OtworzOknoKonfiguracji())
                            {
                                return SprawdzPolaczenie();
                            }
                            break;
                        case FrmBladPolaczenia.Akcja.Zamknij:
                        default:
                            break;
                    }
                }
            }
            return wynik;
        }

        /// <summary>
        /// Shows FrmKonfiguracja pre-filled with the current host and port and saves them only on
        /// OK. It returns true only when the settings were saved. Errors other than cancellation
        /// are shown in a message box and give false.
        /// </summary>
        private bool OtworzOknoKonfiguracji()
        {
            bool wynik = false;
            try
            {
                Konfiguracja.Konfiguracja konfiguracja = MenedzerKonfiguracji.DajAktualneUstawienia();
                using (FrmKonfiguracja frmKonfiguracja = new FrmKonfiguracja())
                {
                    frmKonfiguracja.DaneWprowadzoneKomputer = konfiguracja.ZdalnySerwisKomputer;
                    frmKonfiguracja.DaneWprowadzonePort = konfiguracja.ZdalnySerwisPort;
                    if (frmKonfiguracja.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        konfiguracja.ZdalnySerwisKomputer = frmKonfiguracja.DaneWprowadzoneKomputer;
                        konfiguracja.ZdalnySerwisPort = frmKonfiguracja.DaneWprowadzonePort;
                        MenedzerKonfiguracji.ZapiszUstawienia(konfiguracja);
                        wynik = true;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is AnulujException)
                {
                    throw e;
                }

                MessageBox.Show("Wystąpił błąd przy konfiguracji programu:" + Environment.NewLine + e.ToString(), "Błąd",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            

            return wynik;
        }

        private bool WeryfikujIstnienieAplikacji()
        {
            Konfiguracja.Konfiguracja konfiguracja = MenedzerKonfiguracji.DajAktualneUstawienia();
            if (konfiguracja.WersjaAplikacji == new Version(0, 0, 0, 0))
            {
                return false;
            }

            return File.Exists(Path.Combine(konfiguracja.KatalogAplikacji, konfiguracja.PlikStartowyAplikacji));
        }

        #endregion

        #region uruchomienia aplikacji

        /// <summary>
        /// Starts msiexec with /i and the quoted installer path from the launcher update directory.
        /// It does not wait for the installer to finish.
        /// </summary>
        private void UruchomAktualizacjeLaunchera()
        {
            SprawdzAnulujPrzezWyjatek();

            Konfiguracja.Konfiguracja konfiguracja = MenedzerKonfiguracji.DajAktualneUstawienia();
            string nazwaInstalatora = Path.Combine(konfiguracja.KatalogAktualizacjiLaunchera, konfiguracja.PlikInstalatorLaunchera);

            ProcessStartInfo procesInstalacji = new ProcessStartInfo();
            procesInstalacji.FileName = Path.Combine(Environment.SystemDirectory, "msiexec.exe");
            procesInstalacji.Arguments = "/i \"" + nazwaInstalatora + "\"";
            // UseShellExecute must be true for the runas verb to take effect.
            procesInstalacji.UseShellExecute = true;

            // A non-administrator gets an elevation request through runas; an administrator starts
            // msiexec directly.
            if (!(new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator)))
            {
                procesInstalacji.Verb = "runas";
            }

            System.Diagnostics.Process.Start(procesInstalacji);
        }

        /// <summary>
        /// Starts the application's start file with the argument sprawdzWersje from its own
        /// directory. It then waits on a worker thread for the new process to reach input idle, so
        /// the start form stays up until the application can take input.
        /// </summary>
        private void UruchomAplikacje()
        {
            SprawdzAnulujPrzezWyjatek();
            Konfiguracja.Konfiguracja konfiguracja = MenedzerKonfiguracji.DajAktualneUstawienia();
            ProcessStartInfo procesAplikacji = new ProcessStartInfo(Path.Combine(konfiguracja.KatalogAplikacji, konfiguracja.PlikStartowyAplikacji), 
                "sprawdzWersje");
            procesAplikacji.WorkingDirectory = konfiguracja.KatalogAplikacji;
            System.Diagnostics.Trace.WriteLine("Wywołuje Process.Start");
            var process = System.Diagnostics.Process.Start(procesAplikacji);
            WykonajWNowymWatkuZPrzeniesieniemWyjatkow(delegate
            {
                process.WaitForInputIdle();
            });
        }

        /// <summary>
        /// Reads login and a second value from the first two lines of the configured file and
        /// passes them to InfraSOS.Uruchom together with a progress reporter. Both stay null when
        /// the file is missing, has fewer than two lines or cannot be read, because read errors are
        /// swallowed.
        /// </summary>
        private void UruchomInfraSOS()
        {
            WykonajWNowymWatkuZPrzeniesieniemWyjatkowPostep(delegate (IRaportPostepu reporter)
            {
                string login = null;
                string hasloWyslane = null;

                var konfiguracja = MenedzerKonfiguracji.DajAktualneUstawienia();
                string nazwaPliku = Path.Combine(konfiguracja.KatalogAplikacji, konfiguracja.PlikSySlowSyKth);

                try
                {
                    if (File.Exists(nazwaPliku))
                    {
                        string[] dane = File.ReadAllLines(nazwaPliku);
                        if (dane.Length >= 2)
                        {
                            login = dane[0];
                            hasloWyslane = dane[1];
                        }
                    }
                }
                catch { }

                InfraSOS infraSos = new InfraSOS();
                infraSos.Uruchom(login, hasloWyslane, reporter);
            });
        }
        #endregion

        #region interfejs użytkownika - wyświetlanie stanów

        /// <summary>
        /// Safe to call from worker threads: it re-enters itself on the UI thread through Invoke,
        /// which blocks the caller until the label is updated.
        /// </summary>
        private void WyswietlStatus(string status)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new Action<string>(WyswietlStatus), status);
                return;
            }
            lblStatus.Text = status;
        }

        /// <summary>
        /// Progress 0 switches the bar to marquee, as at the start of work, and any other value
        /// switches it to continuous. For example, 0 then 40 then 100 moves from animation to a bar
        /// 40 percent full and then a full bar. Values outside the bar's 0 to 100 range are not
        /// clamped here.
        /// </summary>
        private void WyswietlPostep(int procent)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<int>(WyswietlPostep), procent);
                return;
            }
            this.pbPostep.Value = procent;
            if (procent == 0)
            {
                pbPostep.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                pbPostep.Style = ProgressBarStyle.Continuous;
            }
        }

        /// <summary>
        /// Runs the action on a BackgroundWorker and blocks the caller until it finishes. Meanwhile
        /// Application.DoEvents pumps UI messages, so painting, the close panel and Invoke calls
        /// from the worker keep working. Cancellation is checked before and after the action. Any
        /// exception from the worker is stored and rethrown on the calling thread.
        /// </summary>
        private void WykonajWNowymWatkuZPrzeniesieniemWyjatkow(Action akcja)
        {
            Exception wyjatek = null;
            BackgroundWorker w = new BackgroundWorker();
            w.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                try
                {
                    SprawdzAnulujPrzezWyjatek();
                    akcja();
                    SprawdzAnulujPrzezWyjatek();
                }
                catch(Exception ex)
                {
                    wyjatek = ex;
                }
            };
            w.RunWorkerAsync();
            while (w.IsBusy)
            {
                // Without this pumping the worker's Invoke calls in WyswietlStatus and
                // WyswietlPostep would wait on a UI thread that is not processing messages.
                Application.DoEvents();
            }

            // Puts the bar back into marquee after each step, so a continuous bar left by progress
            // reporting does not stay on screen.
            pbPostep.Style = ProgressBarStyle.Marquee;

            if (wyjatek != null)
            {
                throw wyjatek;
            }
        }

        /// <summary>
        /// Same as WykonajWNowymWatkuZPrzeniesieniemWyjatkow, but hands the action a
        /// ReporterPostepu bound to this form. It also leaves the progress bar style as the last
        /// report set it.
        /// </summary>
        private void WykonajWNowymWatkuZPrzeniesieniemWyjatkowPostep(Action<IRaportPostepu> akcja)
        {
            var reporter = new ReporterPostepu(this);
            Exception wyjatek = null;
            BackgroundWorker w = new BackgroundWorker();
            w.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                try
                {
                    SprawdzAnulujPrzezWyjatek();
                    akcja(reporter);
                    SprawdzAnulujPrzezWyjatek();
                }
                catch (Exception ex)
                {
                    wyjatek = ex;
                }
            };
            w.RunWorkerAsync();
            while (w.IsBusy)
            {
                Application.DoEvents();
            }
            if (wyjatek != null)
            {
                throw wyjatek;
            }
        }

        #endregion

        #region zdarzenia okna
        /// <summary>
        /// Work starts on Shown rather than Load, so the window is already visible while the long
        /// startup runs. Every path ends by closing the form: after launching the application,
        /// after InfraSOS, on failure, on cancellation and on unexpected errors, which are first
        /// shown in a message box.
        /// </summary>
        private void FrmStart_Shown(object sender, EventArgs e)
        {
            try
            {
                Trace.WriteLine("FrmStart_Shown - początek");
                if (TrybUruchomWelriNo)
                {
                    Trace.WriteLine("FrmStart_Shown - TrybUruchomWelriNo");
                    if (!InicjalizacjaAplikacjiPetlaAktualizacji())
                    {
                        Trace.WriteLine("FrmStart_Shown - Zamykam");
                        this.Close();
                    }
                    else
                    {
                        Trace.WriteLine("FrmStart_Shown - Uruchamiam program infra");
                        this.WyswietlStatus("Uruchamianie systemu INFRA");
                        UruchomAplikacje();
                        this.Close();
                    }
                }
                else
                {
                    Trace.WriteLine("FrmStart_Shown - Uruchamiam Infra SOS");
                    UruchomInfraSOS();
                    this.Close();
                }
            }
            catch (AnulujException)
            {
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił nieoczekiwany błąd: " + Environment.NewLine + ex.ToString(), "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
            }
        }

        #endregion

        #region Metody zdarzeń - modyfikacja wyglądu formy i kontrolek

        /// <summary>
        /// Runs only while messages are pumped, which happens during DoEvents in the worker
        /// helpers. Without immediate exit allowed, the cancel takes effect at the next
        /// SprawdzAnulujPrzezWyjatek call.
        /// </summary>
        private void pnlZamknij_Click(object sender, EventArgs e)
        {
            this.WyswietlStatus("Przerywanie uruchomienia systemu INFRA");
            uzytkownikAnulowalStart = true;
            if (mozliweNatychmiastoweAnulowanieStartu)
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Draws an X inside the panel with a 2-pixel pen and a 2-pixel inset. For the 15 by 15
        /// panel, the lines run from (2,2) to (11,11) and from (11,2) to (2,11). The colour depends
        /// on whether the cursor is currently over the panel.
        /// </summary>
        private void pnlZamknij_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int d = 2;
            float width = 2.0f;
            Panel panel = (Panel)sender;
            Rectangle obszar = panel.ClientRectangle;
            Point p1 = obszar.Location;
            p1.Offset(d, d);
            Point p2 = obszar.Location;
            p2.Offset(d, obszar.Height - 2*d);
            Point p3 = obszar.Location;
            p3.Offset(obszar.Width - 2*d, d);
            Point p4 = obszar.Location;
            p4.Offset(obszar.Width - 2*d, obszar.Height - 2*d);

            Color color;
            if (panel.ClientRectangle.Contains(panel.PointToClient(Control.MousePosition)))
            {
                color = Color.CadetBlue;
            }
            else
            {
                color = Color.White;
            }
            
            using (Pen p = new Pen(color, width))
            {
                g.DrawLine(p, p1, p4);
                g.DrawLine(p, p3, p2);
            }
        }

        /// <summary>
        /// Repaints immediately so pnlZamknij_Paint picks the hover colour.
        /// </summary>
        private void pnlZamknij_MouseEnter(object sender, EventArgs e)
        {
            ((Panel)sender).Refresh();
        }

        /// <summary>
        /// Repaints so the X returns to white once the cursor has left.
        /// </summary>
        private void pnlZamknij_MouseLeave(object sender, EventArgs e)
        {
            ((Panel)sender).Refresh();
        }
        #endregion

        
    }
}
