/*
 * Shows a license-key dialog over an embedded background image. It offers links that open vendor
 * web pages in the default browser and a text box for entering a key. Clicking Apply passes the
 * typed text to BarcodeSettings.ApplyKey. Only when BarcodeSettings.HasValidKey then reports true
 * is the text stored in the current user's registry hive. The constructor runs InitializeComponent
 * first because label5 is created there and its text is filled in afterwards.
 */
namespace GaldeVik.Forms
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// Represents the KeyRequirementForm form.
    /// </summary>
    public class KeyRequirementForm : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private string licenseKey;
        private Label label5;
        private Panel panel1;
        private LinkLabel linkLabel4;
        private Label label3;
        private LinkLabel linkLabel3;
        private Label label4;
        private LinkLabel linkLabel2;
        private LinkLabel linkLabel5;
        private LinkLabel linkLabel6;
        private Button button1;
        private TextBox textBox1;
        private Label label1;
        private Button button2;
        private Button button3;
        private Label label2;
        private float floatValueLongVersion;

        /// <summary>
        /// Instanciates the KeyRequirementForm class.
        /// </summary>
        public KeyRequirementForm()
        {
            this.InitializeComponent();
            Assembly _assembly = Assembly.GetAssembly(this.GetType());
            // GetManifestResourceStream returns null when no embedded resource has exactly this
            // name, and the image load on the next line then fails.
            Stream _imageStream = _assembly.GetManifestResourceStream("GaldeVik.Forms.keyRequirements.png");
            this.BackgroundImage = Image.FromStream(_imageStream);
            // label5's designer text carries a {0} placeholder, which is replaced here with the
            // current year.
            this.label5.Text = string.Format(this.label5.Text, DateTime.Now.Year);
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = null;
            // The clicked control's Tag picks the page; a Tag not listed here leaves url null, so
            // nothing opens.
            switch ((sender as Control).Tag as string)
            {
                case "Buy":
                    url = "http://shop.vendor.example/Barcode/";
                    break;

                case "Review":
                    url = "http://catalog.vendor.example/BarCode/barcode-1/index.html";
                    break;

                case "Support":
                    url = "http://shop.vendor.example/tb/RenewCenter/Default.aspx";
                    break;
                case "Download":
                    url = "http://www.vendor.example";
                    break;

                case "Css":
                    url = "http://www.vendor.example/joomla/index.php";
                    break;
            }
            if (!string.IsNullOrEmpty(url))
            {
                System.Diagnostics.Process.Start(url);
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Only closes the dialog; nothing typed in the text box is saved.
            this.Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Opens the same page as the link tagged "Buy".
            System.Diagnostics.Process.Start("http://shop.vendor.example/Barcode/");
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The key is written to the registry only if HasValidKey reports true after ApplyKey
            // has run on the typed text.
            BarcodeSettings.ApplyKey(this.textBox1.Text);
            if (BarcodeSettings.HasValidKey)
            {
                // CreateSubKey opens a subkey that already exists, so repeated activations
                // overwrite the same value rather than failing.
                RegistryKey _registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE", true);
                _registryKey.CreateSubKey("CYDENOR")
                    .CreateSubKey("KEYBarCode")
                    .SetValue("KEYBarCode", this.textBox1.Text);
                MessageBox.Show("GaldeVik license key is activated successfully!", "Activate Successfully",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("The license key is not available! \r\nPlease check the license key or purchase one.",
                    "Invalid license key ",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and optionally releases the managed 
        /// resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to 
        /// releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 5-column, 8-row grid in which column 2 and row 6 take whatever space remains.
        /// For the 555x234 client area, column 2 gets 555-(125+48+93+120)=169 and row 6 gets
        /// 234-(52+20+20+20+24+33+40)=25.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label3 = new Label();
            this.label5 = new Label();
            this.panel1 = new Panel();
            this.linkLabel5 = new LinkLabel();
            this.linkLabel4 = new LinkLabel();
            this.linkLabel3 = new LinkLabel();
            this.linkLabel6 = new LinkLabel();
            this.label4 = new Label();
            this.label1 = new Label();
            this.linkLabel2 = new LinkLabel();
            this.button1 = new Button();
            this.textBox1 = new TextBox();
            this.label2 = new Label();
            this.button2 = new Button();
            this.button3 = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 125F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 93F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.label3, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.linkLabel2, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.button1, 4, 5);
            this.tableLayoutPanel1.Controls.Add(this.textBox1, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.button2, 3, 7);
            this.tableLayoutPanel1.Controls.Add(this.button3, 4, 7);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Size = new Size(555, 234);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label3, 4);
            this.label3.Dock = DockStyle.Fill;
            this.label3.Font = new Font("Calibri", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.label3.ForeColor = Color.SteelBlue;
            this.label3.Location = new Point(128, 52);
            this.label3.Name = "label3";
            this.label3.Size = new Size(424, 20);
            this.label3.TabIndex = 0;
            this.label3.Text = "GaldeVik for .NET (with LICENSE KEY) provides the following privileges with no limits:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label5, 3);
            this.label5.Dock = DockStyle.Fill;
            this.label5.Font = new Font("Calibri", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            this.label5.ForeColor = Color.SteelBlue;
            this.label5.Location = new Point(10, 204);
            this.label5.Margin = new Padding(10, 10, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new Size(329, 30);
            this.label5.TabIndex = 12;
            this.label5.Text = "Copyright © Vendor Software 2010 - {0}. More information, please refer http://www.vendor.example/.";
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 4);
            this.panel1.Controls.Add(this.linkLabel5);
            this.panel1.Controls.Add(this.linkLabel4);
            this.panel1.Controls.Add(this.linkLabel3);
            this.panel1.Controls.Add(this.linkLabel6);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(125, 72);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(430, 20);
            this.panel1.TabIndex = 4;
            // 
            // linkLabel5
            // 
            this.linkLabel5.AutoSize = true;
            this.linkLabel5.Font = new Font("Calibri", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.linkLabel5.ForeColor = Color.SteelBlue;
            this.linkLabel5.LinkArea = new LinkArea(0, 7);
            this.linkLabel5.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel5.LinkColor = Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (58)))), ((int) (((byte) (132)))));
            this.linkLabel5.Location = new Point(247, 0);
            this.linkLabel5.Name = "linkLabel5";
            this.linkLabel5.Size = new Size(71, 21);
            this.linkLabel5.TabIndex = 1;
            this.linkLabel5.TabStop = true;
            this.linkLabel5.Tag = "Review";
            this.linkLabel5.Text = "Review for Free";
            this.linkLabel5.UseCompatibleTextRendering = true;
            this.linkLabel5.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // linkLabel4
            // 
            this.linkLabel4.AutoSize = true;
            this.linkLabel4.Font = new Font("Calibri", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.linkLabel4.ForeColor = Color.SteelBlue;
            this.linkLabel4.LinkArea = new LinkArea(0, 3);
            this.linkLabel4.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel4.LinkColor = Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (58)))), ((int) (((byte) (132)))));
            this.linkLabel4.Location = new Point(210, 0);
            this.linkLabel4.Name = "linkLabel4";
            this.linkLabel4.Size = new Size(39, 21);
            this.linkLabel4.TabIndex = 1;
            this.linkLabel4.TabStop = true;
            this.linkLabel4.Tag = "Buy";
            this.linkLabel4.Text = "Buy it!";
            this.linkLabel4.UseCompatibleTextRendering = true;
            this.linkLabel4.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // linkLabel3
            // 
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.Font = new Font("Calibri", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.linkLabel3.ForeColor = Color.SteelBlue;
            this.linkLabel3.LinkArea = new LinkArea(0, 5);
            this.linkLabel3.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel3.LinkColor = Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (58)))), ((int) (((byte) (132)))));
            this.linkLabel3.Location = new Point(162, 0);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new Size(49, 21);
            this.linkLabel3.TabIndex = 1;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Tag = "Support";
            this.linkLabel3.Text = "support";
            this.linkLabel3.UseCompatibleTextRendering = true;
            this.linkLabel3.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // linkLabel6
            // 
            this.linkLabel6.AutoSize = true;
            this.linkLabel6.Font = new Font("Calibri", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.linkLabel6.ForeColor = Color.SteelBlue;
            this.linkLabel6.LinkArea = new LinkArea(15, 4);
            this.linkLabel6.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel6.LinkColor = Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (58)))), ((int) (((byte) (132)))));
            this.linkLabel6.Location = new Point(3, 0);
            this.linkLabel6.Margin = new Padding(0);
            this.linkLabel6.Name = "linkLabel6";
            this.linkLabel6.Padding = new Padding(1, 0, 0, 0);
            this.linkLabel6.Size = new Size(166, 21);
            this.linkLabel6.TabIndex = 1;
            this.linkLabel6.TabStop = true;
            this.linkLabel6.Tag = "Download";
            this.linkLabel6.Text = "Download READ.ME file";
            this.linkLabel6.UseCompatibleTextRendering = true;
            this.linkLabel6.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Calibri", 9.75f, FontStyle.Bold);
            this.label4.ForeColor = Color.SteelBlue;
            this.label4.Location = new Point(315, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(94, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "product service!";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 4);
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("Calibri", 9.75f, FontStyle.Bold);
            this.label1.ForeColor = Color.SteelBlue;
            this.label1.Location = new Point(128, 92);
            this.label1.Name = "label1";
            this.label1.Size = new Size(424, 20);
            this.label1.TabIndex = 5;
            this.label1.Text = "To learn more about GaldeVik product, please check with:";
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.linkLabel2, 4);
            this.linkLabel2.Dock = DockStyle.Fill;
            this.linkLabel2.Font = new Font("Calibri", 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.linkLabel2.ForeColor = Color.SteelBlue;
            this.linkLabel2.LinkArea = new LinkArea(0, 10);
            this.linkLabel2.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabel2.LinkColor = Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (58)))), ((int) (((byte) (132)))));
            this.linkLabel2.Location = new Point(125, 114);
            this.linkLabel2.Margin = new Padding(0, 2, 0, 0);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Padding = new Padding(3, 0, 0, 0);
            this.linkLabel2.Size = new Size(430, 22);
            this.linkLabel2.TabIndex = 6;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Tag = "Css";
            this.linkLabel2.Text = "http://www.vendor.example/joomla/index.php";
            this.linkLabel2.UseCompatibleTextRendering = true;
            this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // button1
            // 
            this.button1.Dock = DockStyle.Fill;
            this.button1.Location = new Point(438, 139);
            this.button1.Margin = new Padding(3, 3, 30, 3);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 27);
            this.button1.TabIndex = 7;
            this.button1.Text = "Apply";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.textBox1, 2);
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Location = new Point(176, 142);
            this.textBox1.Margin = new Padding(3, 6, 3, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(256, 21);
            this.textBox1.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Font = new Font("Calibri", 9.75f, FontStyle.Bold);
            this.label2.ForeColor = Color.SteelBlue;
            this.label2.Location = new Point(128, 136);
            this.label2.Name = "label2";
            this.label2.Size = new Size(42, 33);
            this.label2.TabIndex = 9;
            this.label2.Text = "LICENSE KEY:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button2
            // 
            this.button2.Dock = DockStyle.Fill;
            this.button2.Location = new Point(345, 197);
            this.button2.Margin = new Padding(3, 3, 3, 10);
            this.button2.Name = "button2";
            this.button2.Size = new Size(87, 27);
            this.button2.TabIndex = 10;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Dock = DockStyle.Fill;
            this.button3.Location = new Point(438, 197);
            this.button3.Margin = new Padding(3, 3, 30, 10);
            this.button3.Name = "button3";
            this.button3.Size = new Size(87, 27);
            this.button3.TabIndex = 11;
            this.button3.Text = "Buy Now";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // KeyRequirementForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(((int) (((byte) (239)))), ((int) (((byte) (235)))), ((int) (((byte) (222)))));
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(555, 234);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "KeyRequirementForm";
            this.Text = "GaldeVik";
            this.TopMost = true;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
