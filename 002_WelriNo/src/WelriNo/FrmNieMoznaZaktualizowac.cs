using System.Windows.Forms;

namespace WelriNo
{
    /// <summary>
    /// Okno z problemami, które nie pozwalają zainstalować aktualizacji; OK - ponowna próba, Anuluj - rezygnacja.
    /// </summary>
    public partial class FrmNieMoznaZaktualizowac : Form
    {
        public FrmNieMoznaZaktualizowac()
        {
            InitializeComponent();
        }

        public string DaneWprowadzoneProblemyAktulizacji
        {
            get { return txtProblemy.Text; }
            set { txtProblemy.Text = value; }
        }
    }
}
