/*
 * Shows a fixed, always-on-top dialog with two full-size panels stacked in the same area: a
 * products panel of five clickable pictures and an activation panel with a key box. The button on
 * the products panel hides it to reveal the activation panel. Hovering a picture swaps its image
 * according to its Tag, and clicking opens a target chosen by that Tag. Activation passes the
 * entered key to BarcodeSettings and stores it in the current user's registry only once
 * HasValidKey reports true.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using GaldeVik;

internal class ActivationForm : System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components = (System.ComponentModel.IContainer)null;
    private System.Windows.Forms.Label copyrightLabel;
    private System.Windows.Forms.Button showActivationButton;
    private System.Windows.Forms.Panel productsPanel;
    private System.Windows.Forms.TableLayoutPanel productsTable;
    private System.Windows.Forms.PictureBox productPicture2;
    private System.Windows.Forms.PictureBox productPicture3;
    private System.Windows.Forms.PictureBox productPicture4;
    private System.Windows.Forms.PictureBox productPicture1;
    private System.Windows.Forms.Panel activationPanel;
    private System.Windows.Forms.LinkLabel infoLinkLabel;
    private System.Windows.Forms.Button activateButton;
    private System.Windows.Forms.TextBox keyTextBox;
    private System.Windows.Forms.Label keyLabel;
    private System.Windows.Forms.PictureBox productPicture5;

    protected override void Dispose(bool A_0)
    {
        // Designer components are disposed only on an explicit Dispose call, never from the
        // finalizer path.
        if (A_0 && this.components != null)
            this.components.Dispose();
        base.Dispose(A_0);
    }

    private void InitializeComponent()
    {
        this.productsPanel = new System.Windows.Forms.Panel();
        this.productsTable = new System.Windows.Forms.TableLayoutPanel();
        this.productPicture2 = new System.Windows.Forms.PictureBox();
        this.productPicture3 = new System.Windows.Forms.PictureBox();
        this.productPicture4 = new System.Windows.Forms.PictureBox();
        this.productPicture1 = new System.Windows.Forms.PictureBox();
        this.productPicture5 = new System.Windows.Forms.PictureBox();
        this.copyrightLabel = new System.Windows.Forms.Label();
        this.showActivationButton = new System.Windows.Forms.Button();
        this.activationPanel = new System.Windows.Forms.Panel();
        this.activateButton = new System.Windows.Forms.Button();
        this.keyTextBox = new System.Windows.Forms.TextBox();
        this.keyLabel = new System.Windows.Forms.Label();
        this.infoLinkLabel = new System.Windows.Forms.LinkLabel();
        this.productsPanel.SuspendLayout();
        this.productsTable.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.productPicture2).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture3).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture4).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture1).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture5).BeginInit();
        this.activationPanel.SuspendLayout();
        this.SuspendLayout();
        this.productsPanel.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap11Alternate();
        this.productsPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.productsPanel.Controls.Add((System.Windows.Forms.Control)this.productsTable);
        this.productsPanel.Controls.Add((System.Windows.Forms.Control)this.copyrightLabel);
        this.productsPanel.Controls.Add((System.Windows.Forms.Control)this.showActivationButton);
        this.productsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.productsPanel.Location = new System.Drawing.Point(0, 0);
        this.productsPanel.Name = "";
        this.productsPanel.Size = new System.Drawing.Size(554, 234);
        this.productsPanel.TabIndex = 15;
        this.productsTable.BackColor = System.Drawing.Color.Transparent;
        this.productsTable.ColumnCount = 5;
        this.productsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20f));
        this.productsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20f));
        this.productsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20f));
        this.productsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20f));
        this.productsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20f));
        this.productsTable.Controls.Add((System.Windows.Forms.Control)this.productPicture2, 1, 0);
        this.productsTable.Controls.Add((System.Windows.Forms.Control)this.productPicture3, 2, 0);
        this.productsTable.Controls.Add((System.Windows.Forms.Control)this.productPicture4, 3, 0);
        this.productsTable.Controls.Add((System.Windows.Forms.Control)this.productPicture1, 0, 0);
        this.productsTable.Controls.Add((System.Windows.Forms.Control)this.productPicture5, 4, 0);
        this.productsTable.Location = new System.Drawing.Point(101, 15);
        this.productsTable.Name = "";
        this.productsTable.RowCount = 1;
        this.productsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
        this.productsTable.Size = new System.Drawing.Size(425, 85);
        this.productsTable.TabIndex = 15;
        this.productPicture2.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap1Alternate();
        this.productPicture2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.productPicture2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.productPicture2.Location = new System.Drawing.Point(85, 0);
        this.productPicture2.Margin = new System.Windows.Forms.Padding(0);
        this.productPicture2.Name = "";
        this.productPicture2.Size = new System.Drawing.Size(85, 85);
        this.productPicture2.TabIndex = 1;
        this.productPicture2.TabStop = false;
        this.productPicture2.Tag = (object)"";
        this.productPicture2.Click += new System.EventHandler(this.Picture_Click);
        this.productPicture2.MouseEnter += new System.EventHandler(this.Picture_MouseEnter);
        this.productPicture2.MouseLeave += new System.EventHandler(this.Picture_MouseLeave);
        this.productPicture3.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap7();
        this.productPicture3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.productPicture3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.productPicture3.Location = new System.Drawing.Point(170, 0);
        this.productPicture3.Margin = new System.Windows.Forms.Padding(0);
        this.productPicture3.Name = "";
        this.productPicture3.Size = new System.Drawing.Size(85, 85);
        this.productPicture3.TabIndex = 2;
        this.productPicture3.TabStop = false;
        this.productPicture3.Tag = (object)"";
        this.productPicture3.Click += new System.EventHandler(this.Picture_Click);
        this.productPicture3.MouseEnter += new System.EventHandler(this.Picture_MouseEnter);
        this.productPicture3.MouseLeave += new System.EventHandler(this.Picture_MouseLeave);
        this.productPicture4.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap11();
        this.productPicture4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.productPicture4.Dock = System.Windows.Forms.DockStyle.Fill;
        this.productPicture4.Location = new System.Drawing.Point(255, 0);
        this.productPicture4.Margin = new System.Windows.Forms.Padding(0);
        this.productPicture4.Name = "";
        this.productPicture4.Size = new System.Drawing.Size(85, 85);
        this.productPicture4.TabIndex = 3;
        this.productPicture4.TabStop = false;
        this.productPicture4.Tag = (object)"";
        this.productPicture4.Click += new System.EventHandler(this.Picture_Click);
        this.productPicture4.MouseEnter += new System.EventHandler(this.Picture_MouseEnter);
        this.productPicture4.MouseLeave += new System.EventHandler(this.Picture_MouseLeave);
        this.productPicture1.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap3();
        this.productPicture1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.productPicture1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.productPicture1.Location = new System.Drawing.Point(0, 0);
        this.productPicture1.Margin = new System.Windows.Forms.Padding(0);
        this.productPicture1.Name = "";
        this.productPicture1.Size = new System.Drawing.Size(85, 85);
        this.productPicture1.TabIndex = 2;
        this.productPicture1.TabStop = false;
        this.productPicture1.Tag = (object)"";
        this.productPicture1.Click += new System.EventHandler(this.Picture_Click);
        this.productPicture1.MouseEnter += new System.EventHandler(this.Picture_MouseEnter);
        this.productPicture1.MouseLeave += new System.EventHandler(this.Picture_MouseLeave);
        this.productPicture5.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap1();
        this.productPicture5.Dock = System.Windows.Forms.DockStyle.Fill;
        this.productPicture5.Location = new System.Drawing.Point(340, 0);
        this.productPicture5.Margin = new System.Windows.Forms.Padding(0);
        this.productPicture5.Name = "";
        this.productPicture5.Size = new System.Drawing.Size(85, 85);
        this.productPicture5.TabIndex = 4;
        this.productPicture5.TabStop = false;
        this.productPicture5.Tag = (object)"";
        this.productPicture5.Click += new System.EventHandler(this.Picture_Click);
        this.productPicture5.MouseEnter += new System.EventHandler(this.Picture_MouseEnter);
        this.productPicture5.MouseLeave += new System.EventHandler(this.Picture_MouseLeave);
        this.copyrightLabel.AutoSize = true;
        this.copyrightLabel.BackColor = System.Drawing.Color.Transparent;
        this.copyrightLabel.Font = new System.Drawing.Font("", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        this.copyrightLabel.Location = new System.Drawing.Point(17, 205);
        this.copyrightLabel.Margin = new System.Windows.Forms.Padding(10, 10, 3, 0);
        this.copyrightLabel.Name = "";
        this.copyrightLabel.Size = new System.Drawing.Size(243, 14);
        this.copyrightLabel.TabIndex = 13;
        this.copyrightLabel.Text = "";
        this.showActivationButton.AutoSize = true;
        this.showActivationButton.Font = new System.Drawing.Font("", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        this.showActivationButton.Location = new System.Drawing.Point(332, 193);
        this.showActivationButton.Name = "";
        this.showActivationButton.Size = new System.Drawing.Size(196, 26);
        this.showActivationButton.TabIndex = 14;
        this.showActivationButton.Text = "";
        this.showActivationButton.UseVisualStyleBackColor = true;
        this.showActivationButton.Click += new System.EventHandler(this.ShowActivationButton_Click);
        this.activationPanel.BackgroundImage = (System.Drawing.Image)ImageResources.Bitmap17();
        this.activationPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.activationPanel.Controls.Add((System.Windows.Forms.Control)this.activateButton);
        this.activationPanel.Controls.Add((System.Windows.Forms.Control)this.keyTextBox);
        this.activationPanel.Controls.Add((System.Windows.Forms.Control)this.keyLabel);
        this.activationPanel.Controls.Add((System.Windows.Forms.Control)this.infoLinkLabel);
        this.activationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.activationPanel.Location = new System.Drawing.Point(0, 0);
        this.activationPanel.Name = "";
        this.activationPanel.Size = new System.Drawing.Size(554, 234);
        this.activationPanel.TabIndex = 16;
        this.activateButton.Location = new System.Drawing.Point(453, 145);
        this.activateButton.Name = "";
        this.activateButton.Size = new System.Drawing.Size(75, 23);
        this.activateButton.TabIndex = 3;
        this.activateButton.Text = "";
        this.activateButton.UseVisualStyleBackColor = true;
        this.activateButton.Click += new System.EventHandler(this.ActivateButton_Click);
        this.keyTextBox.Font = new System.Drawing.Font("", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        this.keyTextBox.Location = new System.Drawing.Point(186, 146);
        this.keyTextBox.Name = "";
        this.keyTextBox.Size = new System.Drawing.Size(261, 22);
        this.keyTextBox.TabIndex = 2;
        this.keyLabel.AutoSize = true;
        this.keyLabel.BackColor = System.Drawing.Color.Transparent;
        this.keyLabel.Font = new System.Drawing.Font("", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        this.keyLabel.Location = new System.Drawing.Point(184, 127);
        this.keyLabel.Name = "";
        this.keyLabel.Size = new System.Drawing.Size(97, 14);
        this.keyLabel.TabIndex = 1;
        this.keyLabel.Text = "";
        this.infoLinkLabel.AutoSize = true;
        this.infoLinkLabel.BackColor = System.Drawing.Color.Transparent;
        this.infoLinkLabel.Font = new System.Drawing.Font("", 9f);
        this.infoLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 10);
        this.infoLinkLabel.Location = new System.Drawing.Point(184, 67);
        this.infoLinkLabel.Name = "";
        this.infoLinkLabel.Size = new System.Drawing.Size(314, 20);
        this.infoLinkLabel.TabIndex = 0;
        this.infoLinkLabel.TabStop = true;
        this.infoLinkLabel.Text = "";
        this.infoLinkLabel.UseCompatibleTextRendering = true;
        this.infoLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.InfoLinkLabel_LinkClicked);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(554, 234);
        this.Controls.Add((System.Windows.Forms.Control)this.productsPanel);
        this.Controls.Add((System.Windows.Forms.Control)this.activationPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "";
        this.Text = "";
        this.TopMost = true;
        this.productsPanel.ResumeLayout(false);
        this.productsPanel.PerformLayout();
        this.productsTable.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)this.productPicture2).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture3).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture4).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture1).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.productPicture5).EndInit();
        this.activationPanel.ResumeLayout(false);
        this.activationPanel.PerformLayout();
        this.ResumeLayout(false);
    }

    public ActivationForm()
    {
        this.InitializeComponent();
        this.infoLinkLabel.Text = "";
        // The designer-set label text serves as a format string whose placeholder receives the
        // current year, so InitializeComponent must run before this line.
        this.copyrightLabel.Text = string.Format(this.copyrightLabel.Text, (object)DateTime.Now.Year);
    }

    private void ShowActivationButton_Click(object A_0, EventArgs A_1)
    {
        // Both panels are docked Fill over the same client area, so hiding this one is what makes
        // the activation panel visible.
        this.productsPanel.Hide();
        this.activationPanel.Show();
    }

    private void Picture_MouseEnter(object A_0, EventArgs A_1) => this.SetHighlight(A_0 as PictureBox, true);

    private void Picture_MouseLeave(object A_0, EventArgs A_1) => this.SetHighlight(A_0 as PictureBox, false);

    /// <summary>
    /// Shows a hand cursor while hovered, then picks the hovered or resting image from a pair
    /// selected by the box's Tag. A Tag matching no branch keeps the current image. Each resting
    /// image equals the one set in InitializeComponent, so MouseLeave restores the starting look.
    /// </summary>
    private void SetHighlight(PictureBox A_0, bool A_1)
    {
        A_0.Cursor = A_1 ? Cursors.Hand : Cursors.Default;
        string tag = A_0.Tag as string;
        if (tag == "")
        {
            if (A_1)
                A_0.BackgroundImage = (Image)ImageResources.Bitmap9();
            else
                A_0.BackgroundImage = (Image)ImageResources.Bitmap11();
        }
        else if (tag == "")
        {
            if (A_1)
                A_0.BackgroundImage = (Image)ImageResources.Bitmap19();
            else
                A_0.BackgroundImage = (Image)ImageResources.Bitmap7();
        }
        else if (tag == "")
        {
            if (A_1)
                A_0.BackgroundImage = (Image)ImageResources.Bitmap2();
            else
                A_0.BackgroundImage = (Image)ImageResources.Bitmap1Alternate();
        }
        else if (tag == "")
        {
            if (A_1)
                A_0.BackgroundImage = (Image)ImageResources.Bitmap8();
            else
                A_0.BackgroundImage = (Image)ImageResources.Bitmap3();
        }
        else if (tag == "")
        {
            if (A_1)
                A_0.BackgroundImage = (Image)ImageResources.Bitmap12();
            else
                A_0.BackgroundImage = (Image)ImageResources.Bitmap1();
        }
    }

    private void Picture_Click(object A_0, EventArgs A_1)
    {
        string str = (A_0 as Control).Tag as string;
        string target = (string)null;
        if (str == "")
            target = "";
        else if (str == "")
            target = "";
        else if (str == "")
            target = "";
        else if (str == "")
            target = "";
        else if (str == "")
            target = "";
        // A null target means no Tag matched, so nothing is started; an empty target is skipped as
        // well.
        if (target == null)
            return;
        if (!string.IsNullOrEmpty(target))
            Process.Start(target);
    }

    private void InfoLinkLabel_LinkClicked(object A_0, LinkLabelLinkClickedEventArgs A_1) => Process.Start("");

    private void ActivateButton_Click(object A_0, EventArgs A_1)
    {
        // ApplyKey runs before HasValidKey is read, so the check reflects the key just entered.
        BarcodeSettings.ApplyKey(this.keyTextBox.Text);
        if (BarcodeSettings.HasValidKey)
        {
            RegistryKey currentUser = Registry.CurrentUser;
            RegistryKey subKey = currentUser.OpenSubKey("", true);
            // The key is saved only after it validates, with the nested subkeys created as needed,
            // and then the form closes. An invalid key leaves the form open for another attempt.
            subKey.CreateSubKey("").CreateSubKey("").SetValue("", (object)this.keyTextBox.Text);
            MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.Close();
        }
        else
            MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
    }
}
