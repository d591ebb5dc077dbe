/*
 * Connection-error dialog: it shows the failure's message read-only and records which of three
 * buttons was clicked in DaneWprowadzoneAkcja before closing, so the caller reads that property
 * once the window is gone.
 */
using System;
using System.Windows.Forms;

namespace WelriNo
{
    /// <summary>
    /// Okno błędu połączenia ze zdalnym serwisem - pozwala spróbować ponownie, zmienić konfigurację albo zamknąć program.
    /// </summary>
    public partial class FrmBladPolaczenia : Form
    {
        public enum Akcja
        {
            SprobujPonownie,
            Konfiguracja,
            Zamknij
        }

        public FrmBladPolaczenia()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; null clears the box, otherwise only Message is shown, without inner
        /// exceptions or stack trace.
        /// </summary>
        public Exception DaneWprowadzoneBlad
        {
            set { txtBlad.Text = value == null ? string.Empty : value.Message; }
        }

        /// <summary>
        /// Starts as Zamknij, so closing the window any other way, such as the title-bar X or
        /// Alt+F4, reads as a request to close the program.
        /// </summary>
        public Akcja DaneWprowadzoneAkcja { get; set; } = Akcja.Zamknij;

        private void btnSprobujPonownie_Click(object sender, EventArgs e)
        {
            DaneWprowadzoneAkcja = Akcja.SprobujPonownie;
            Close();
        }

        private void btnKonfiguracja_Click(object sender, EventArgs e)
        {
            DaneWprowadzoneAkcja = Akcja.Konfiguracja;
            Close();
        }

        private void btnZamknij_Click(object sender, EventArgs e)
        {
            DaneWprowadzoneAkcja = Akcja.Zamknij;
            Close();
        }
    }
}
