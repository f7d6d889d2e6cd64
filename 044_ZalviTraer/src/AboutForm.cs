// The about box FormMain's link opens (missing from the part): the program's name and version.
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalviTraer
{
    public class AboutForm : Form
    {
        public AboutForm()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            Label label = new Label();
            label.Text = name.Name + " " + name.Version;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.Dock = DockStyle.Bottom;
            buttonOK.DialogResult = DialogResult.OK;
            Controls.Add(label);
            Controls.Add(buttonOK);
            AcceptButton = buttonOK;
            ClientSize = new Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = name.Name;
        }
    }
}
