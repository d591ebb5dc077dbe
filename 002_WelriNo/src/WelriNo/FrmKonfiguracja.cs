/*
 * Connection settings dialog for the server host and port; OK and Anuluj close it through the
 * designer's DialogResult, and the caller pre-fills and reads the values through the two
 * properties.
 */
using System;
using System.Windows.Forms;

namespace WelriNo
{
    /// <summary>
    /// Okno ustawień połączenia ze zdalnym serwisem WelriNo.
    /// </summary>
    public partial class FrmKonfiguracja : Form
    {
        public FrmKonfiguracja()
        {
            InitializeComponent();
        }

        public string DaneWprowadzoneKomputer
        {
            // Surrounding spaces are dropped on read, so " host " gives "host".
            get { return txtKomputer.Text.Trim(); }
            set { txtKomputer.Text = value; }
        }

        public int DaneWprowadzonePort
        {
            get { return (int)nudPort.Value; }
            // Clamped to the control's 1..65535 range, because NumericUpDown throws on an
            // out-of-range Value; 70000 becomes 65535 and 0 becomes 1.
            set { nudPort.Value = Math.Max(nudPort.Minimum, Math.Min(nudPort.Maximum, value)); }
        }
    }
}
