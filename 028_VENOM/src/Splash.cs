using System;
using System.Drawing;
using System.Windows.Forms;
using VENOM.My;
using Microsoft.VisualBasic;

namespace VENOM
{
    public sealed class Splash : Form
    {
        public Splash()
        {
            // The handler is hooked before InitializeComponent, so it is attached before the form
            // can ever load.
            Load += Splash_Load;
            InitializeComponent();
        }

        private void Splash_Load(object sender, EventArgs e)
        {
            // Prompt for sender email if not set
            Globals.SenderEmail = VENOM.My.MySettingsProperty.Settings.SenderEmail;
            if (string.IsNullOrWhiteSpace(Globals.SenderEmail))
            {
                // The loop ends only on a non-blank entry or on No; a cancelled InputBox returns
                // an empty string and counts as blank.
                while (true)
                {
                    string email = Microsoft.VisualBasic.Interaction.InputBox("Please enter your sender email address (for .msg creation and logs):", "Sender Email", "");
                    if (string.IsNullOrWhiteSpace(email))
                    {
                        var result = System.Windows.Forms.MessageBox.Show("A sender email is required for operation. Try again?", "Missing Sender",
                            System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            // Application.Exit does not stop this handler, so the return is needed
                            // to keep the code after it from running.
                            System.Windows.Forms.Application.Exit();
                            return;
                        }
                    }
                    else
                    {
                        Globals.SenderEmail = email;
                        My.MySettingsProperty.Settings.SenderEmail = email;
                        // Saving right away means the prompt never appears again once an address
                        // is stored.
                        My.MySettingsProperty.Settings.Save();
                        break;
                    }
                }
            }
        }

        private System.ComponentModel.IContainer? components = null;

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Black;
            BackgroundImage = My.Resources.Resources.VHC2;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            ClientSize = new System.Drawing.Size(2144, 766);
            ControlBox = false;
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Splash";
            Opacity = 0.8D;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
