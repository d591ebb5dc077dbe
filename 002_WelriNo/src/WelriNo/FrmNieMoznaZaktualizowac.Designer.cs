namespace WelriNo
{
    partial class FrmNieMoznaZaktualizowac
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
            this.txtProblemy = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblOpis
            // 
            this.lblOpis.AutoSize = true;
            this.lblOpis.Location = new System.Drawing.Point(12, 12);
            this.lblOpis.Text = "Nie można zainstalować aktualizacji systemu INFRA:";
            // 
            // txtProblemy
            // 
            this.txtProblemy.Location = new System.Drawing.Point(12, 32);
            this.txtProblemy.Multiline = true;
            this.txtProblemy.ReadOnly = true;
            this.txtProblemy.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtProblemy.Size = new System.Drawing.Size(400, 120);
            this.txtProblemy.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Image = global::WelriNo.Properties.Resources.button_OK;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(196, 164);
            this.btnOK.Size = new System.Drawing.Size(125, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Spróbuj ponownie";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnuluj.Image = global::WelriNo.Properties.Resources.button_Anuluj;
            this.btnAnuluj.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAnuluj.Location = new System.Drawing.Point(327, 164);
            this.btnAnuluj.Size = new System.Drawing.Size(85, 25);
            this.btnAnuluj.TabIndex = 1;
            this.btnAnuluj.Text = "Anuluj";
            // 
            // FrmNieMoznaZaktualizowac
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnAnuluj;
            this.ClientSize = new System.Drawing.Size(424, 201);
            this.Controls.Add(this.lblOpis);
            this.Controls.Add(this.txtProblemy);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnuluj);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmNieMoznaZaktualizowac";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Aktualizacja systemu INFRA";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblOpis;
        private System.Windows.Forms.TextBox txtProblemy;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnuluj;
    }
}
