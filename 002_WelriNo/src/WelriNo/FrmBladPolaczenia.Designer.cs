namespace WelriNo
{
    partial class FrmBladPolaczenia
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblOpis = new System.Windows.Forms.Label();
            this.txtBlad = new System.Windows.Forms.TextBox();
            this.btnSprobujPonownie = new System.Windows.Forms.Button();
            this.btnKonfiguracja = new System.Windows.Forms.Button();
            this.btnZamknij = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblOpis
            // 
            this.lblOpis.AutoSize = true;
            this.lblOpis.Location = new System.Drawing.Point(12, 12);
            this.lblOpis.Text = "Nie można połączyć się z serwerem systemu INFRA:";
            // 
            // txtBlad
            // 
            this.txtBlad.Location = new System.Drawing.Point(12, 32);
            this.txtBlad.Multiline = true;
            this.txtBlad.ReadOnly = true;
            this.txtBlad.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtBlad.Size = new System.Drawing.Size(390, 80);
            this.txtBlad.TabStop = false;
            // 
            // btnSprobujPonownie
            // 
            this.btnSprobujPonownie.Location = new System.Drawing.Point(12, 124);
            this.btnSprobujPonownie.Size = new System.Drawing.Size(126, 25);
            this.btnSprobujPonownie.TabIndex = 0;
            this.btnSprobujPonownie.Text = "Spróbuj ponownie";
            this.btnSprobujPonownie.Click += new System.EventHandler(this.btnSprobujPonownie_Click);
            // 
            // btnKonfiguracja
            // 
            this.btnKonfiguracja.Location = new System.Drawing.Point(144, 124);
            this.btnKonfiguracja.Size = new System.Drawing.Size(126, 25);
            this.btnKonfiguracja.TabIndex = 1;
            this.btnKonfiguracja.Text = "Konfiguracja";
            this.btnKonfiguracja.Click += new System.EventHandler(this.btnKonfiguracja_Click);
            // 
            // btnZamknij
            // 
            this.btnZamknij.Location = new System.Drawing.Point(276, 124);
            this.btnZamknij.Size = new System.Drawing.Size(126, 25);
            this.btnZamknij.TabIndex = 2;
            this.btnZamknij.Text = "Zamknij";
            this.btnZamknij.Click += new System.EventHandler(this.btnZamknij_Click);
            // 
            // FrmBladPolaczenia
            // 
            this.AcceptButton = this.btnSprobujPonownie;
            this.ClientSize = new System.Drawing.Size(414, 161);
            this.Controls.Add(this.lblOpis);
            this.Controls.Add(this.txtBlad);
            this.Controls.Add(this.btnSprobujPonownie);
            this.Controls.Add(this.btnKonfiguracja);
            this.Controls.Add(this.btnZamknij);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmBladPolaczenia";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Błąd połączenia";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblOpis;
        private System.Windows.Forms.TextBox txtBlad;
        private System.Windows.Forms.Button btnSprobujPonownie;
        private System.Windows.Forms.Button btnKonfiguracja;
        private System.Windows.Forms.Button btnZamknij;
    }
}
