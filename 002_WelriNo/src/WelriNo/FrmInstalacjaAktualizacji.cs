/*
 * Update-install dialog: it shows the version and change list passed in and collects a login and
 * password. On Instaluj it asks the remote service whether that user may install; only a positive
 * answer sets DialogResult.OK and closes the window. Otherwise a warning appears and the dialog
 * stays open for another try, while Pomiń closes it with Cancel through the designer's
 * DialogResult.
 */
using System;
using System.Windows.Forms;
using WelriNo.Zdalne;
using WelriNoContracts;

namespace WelriNo
{
    /// <summary>
    /// Okno z informacjami o aktualizacji oczekującej na serwerze; pyta o login i hasło osoby instalującej.
    /// </summary>
    public partial class FrmInstalacjaAktualizacji : Form
    {
        private ZdalnySerwis serwis;

        public FrmInstalacjaAktualizacji(DaneAktualizacji daneAktualizacji, ZdalnySerwis serwis)
        {
            InitializeComponent();
            this.serwis = serwis;
            // A null Wersja concatenates as empty, leaving just the prefix text.
            lblWersja.Text = "Nowa wersja systemu INFRA: " + daneAktualizacji.Wersja;
            txtListaZmian.Text = daneAktualizacji.ListaZmian;
        }

        public string DaneWprowadzoneLogin
        {
            get { return txtLogin.Text; }
        }

        public string DaneWprowadzoneHaslo
        {
            get { return txtHaslo.Text; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The check is a synchronous call made on the UI thread, so the window does not
            // respond until the service answers.
            if (serwis.AktualizacjaCzyUprawniony(DaneWprowadzoneLogin, DaneWprowadzoneHaslo))
                DialogResult = DialogResult.OK;
            else
                MessageBox.Show(this, "Nieprawidłowy login lub hasło albo brak uprawnień do instalacji aktualizacji.", "Aktualizacja",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
