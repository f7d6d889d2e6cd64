// The window FormMain shows when LicenseManager.CheckLicense() fails (missing from the part): it says the program is not
// registered and closes; it takes no key (none is made, the check stays in force).
using System.Drawing;
using System.Windows.Forms;

namespace ZalviTraer
{
    public class FormVerification : Form
    {
        public FormVerification()
        {
            Label label = new Label();
            label.Text = "This copy is not registered: no valid licence was found.";
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.Dock = DockStyle.Bottom;
            buttonOK.DialogResult = DialogResult.OK;
            Controls.Add(label);
            Controls.Add(buttonOK);
            AcceptButton = buttonOK;
            ClientSize = new Size(360, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FormVerification";
        }
    }
}
