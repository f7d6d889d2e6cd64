// The watermark settings window FormMain's button opens (missing from the part): edits the two app.config keys
// BaseConverter.WaterMark reads, the watermark text (/PDFToolkit/Global/WaterMark/Content) and image file
// (/PDFToolkit/Global/WaterMark/File, SettingKey.WaterMarkFileName), and saves them as FormEncryption saves its settings.
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace ZalviTraer
{
    public class FormWaterMark : Form
    {
        private const string Key_Content = "/PDFToolkit/Global/WaterMark/Content";

        private readonly TextBox textBoxContent = new TextBox();
        private readonly TextBox textBoxFile = new TextBox();

        public FormWaterMark()
        {
            Label labelContent = new Label { Text = "Text", Location = new Point(12, 15), AutoSize = true };
            Label labelFile = new Label { Text = "Image", Location = new Point(12, 45), AutoSize = true };
            textBoxContent.SetBounds(70, 12, 260, 20);
            textBoxFile.SetBounds(70, 42, 230, 20);
            Button buttonBrowse = new Button { Text = "...", Bounds = new Rectangle(305, 41, 25, 22) };
            buttonBrowse.Click += buttonBrowse_Click;
            Button buttonOK = new Button { Text = "OK", Bounds = new Rectangle(255, 75, 75, 25) };
            buttonOK.Click += buttonOK_Click;
            Controls.AddRange(new Control[] { labelContent, labelFile, textBoxContent, textBoxFile, buttonBrowse, buttonOK });
            AcceptButton = buttonOK;
            ClientSize = new Size(345, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "FormWaterMark";
            Load += FormWaterMark_Load;
        }

        private void FormWaterMark_Load(object sender, EventArgs e)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            textBoxContent.Text = config.AppSettings.Settings[Key_Content].Value;
            textBoxFile.Text = config.AppSettings.Settings[SettingKey.WaterMarkFileName].Value;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxFile.Text = dialog.FileName;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings[Key_Content].Value = textBoxContent.Text;
            config.AppSettings.Settings[SettingKey.WaterMarkFileName].Value = textBoxFile.Text.Trim();
            config.Save(ConfigurationSaveMode.Modified);
            DialogResult = DialogResult.OK;
        }
    }
}
