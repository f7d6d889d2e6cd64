/*
 * Shows a fixed-size password prompt centred on its parent, with the input masked by '*' and
 * capped at 64 characters. The caller reads the typed text back through getPass once the dialog
 * has closed. Both the OK button and the Return key in the text box run the same empty-input check
 * in btnOK_Click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.PdfViewer.Forms
{
    public class PasswordDlg : Form
    {
        private Label label1;
        private Label label2;
        private TextBox passWord;
        private Label label3;
        private Button btnOK;
        private string[] signLevel;
        private int viewPermisionSub;
        private long permissionFlagsValue;
        private Button btnCancel;
        private int iPasswordType;
        private System.ComponentModel.Container components = null;
        public PasswordDlg()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.passWord = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(287, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "File is encrypted";
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(11, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "Password";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // passWord
            // 
            this.passWord.Location = new System.Drawing.Point(78, 44);
            this.passWord.MaxLength = 64;
            this.passWord.Name = "passWord";
            this.passWord.PasswordChar = '*';
            this.passWord.Size = new System.Drawing.Size(240, 21);
            this.passWord.TabIndex = 3;
            this.passWord.TextChanged += new System.EventHandler(this.passWordChanged);
            this.passWord.KeyUp += new System.Windows.Forms.KeyEventHandler(this.passWord_KeyUp);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 86);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(343, 35);
            this.label3.TabIndex = 6;
            this.label3.Text = "Enter the user password(blank to use owner password).";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(129, 124);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 25);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(228, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 25);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PasswordDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(360, 165);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.passWord);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Password";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Empty input only shows a notice here. Closing with DialogResult.OK is left to the
            // non-empty branch, and the Return-key path reaches it as well.
            if (passWord.TextLength == 0)
            {
                MessageBox.Show(this, "PassWord cann't be empty!", "Type in password", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Returns the text exactly as typed. It is empty if nothing was entered and never longer
        /// than the 64-character MaxLength.
        /// </summary>
        public string getPass()
        {
            return passWord.Text;
        }

        private void passWordChanged(object sender, EventArgs e)
        {
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            //Ensure that all unneeded resources have been released.
            if (disposing)
            {
                // InitializeComponent never assigns components, so it can still be null here and
                // needs this check.
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void passWord_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyUp fires after the key is released, so pressing Return submits through
            // btnOK_Click with the same empty check as a click.
            if (e.KeyCode == Keys.Return)
            {
                btnOK_Click(sender, e);
            }
        }
    }
}
