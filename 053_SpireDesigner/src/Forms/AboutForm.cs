/*
 * Shows a license information dialog and the serial entry dialog it can open. ShowLicenseDialog
 * creates the info form, records whether the serial button may appear, and shows it modally. On
 * load, the form reads the stored key and shows either the evaluation status text or the expired
 * text. Entering a serial saves the registration and, on OK, reruns the load step so the status
 * refreshes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Spire.Designer.License;

namespace Spire.Designer.Forms
{
	internal class LicenseInfoForm : System.Windows.Forms.Form
	{
		[DllImport("shell32")] 
		private static extern int ShellExecute( 
			IntPtr hwnd, 
			string	lpOperation, 
			string	lpFile, 
			string	lpParameters, 
			string	lpDirectory, 
			int		nShowCmd); 

		private const int SW_SHOWNORMAL = 1;
		private DialogButton btnConfirm;
		private System.Windows.Forms.Label lbInfo1;
		private System.Windows.Forms.Label lbInfo2;
		private System.Windows.Forms.LinkLabel lnkCom;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.LinkLabel lbMail;
		private System.Windows.Forms.Panel pnlLine1;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Label lbWarranty2;
		private System.Windows.Forms.Label lbUnl;
		private DialogButton btnSerial;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by ShowLicenseDialog before the form is shown. The load handler reads it only when
		/// the stored key fails validation, to decide whether btnSerial stays visible.
		/// </summary>
		private bool showBuyNow = false;

		public LicenseInfoForm()			
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnConfirm = new DialogButton();
			this.lbInfo1 = new System.Windows.Forms.Label();
			this.lbInfo2 = new System.Windows.Forms.Label();
			this.lnkCom = new System.Windows.Forms.LinkLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnSerial = new DialogButton();
			this.lbWarranty2 = new System.Windows.Forms.Label();
			this.lbMail = new System.Windows.Forms.LinkLabel();
			this.pnlLine1 = new System.Windows.Forms.Panel();
			this.lbUnl = new System.Windows.Forms.Label();
			this.lbName = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnConfirm
			// 
			this.btnConfirm.SetOffset(new System.Drawing.Point(0, 0));
			this.btnConfirm.BackColor = System.Drawing.SystemColors.Control;
			this.btnConfirm.SetImage(Theme.Images.Default);
			this.btnConfirm.SetFont(Theme.Fonts.Default);
			this.btnConfirm.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnConfirm.Location = new System.Drawing.Point(344, 184);
			this.btnConfirm.Name = "btnConfirm";
			this.btnConfirm.Size = new System.Drawing.Size(90, 25);
			this.btnConfirm.TabIndex = 1;
			this.btnConfirm.Text = "&Confirm";
			// 
			// lbInfo1
			// 
			this.lbInfo1.AutoSize = true;
			this.lbInfo1.Location = new System.Drawing.Point(8, 8);
			this.lbInfo1.Name = "lbInfo1";
			this.lbInfo1.Size = new System.Drawing.Size(209, 17);
			this.lbInfo1.TabIndex = 2;
			this.lbInfo1.Text = "Spire.Diagram Designer (License Agent)";
			// 
			// lbInfo2
			// 
			this.lbInfo2.AutoSize = true;
			this.lbInfo2.Location = new System.Drawing.Point(8, 24);
			this.lbInfo2.Name = "lbInfo2";
			this.lbInfo2.Size = new System.Drawing.Size(345, 17);
			this.lbInfo2.TabIndex = 4;
			this.lbInfo2.Text = "Copyright (C) 2005-2019 E-norsavex Co.,Ltd. All rights reserved.";
			// 
			// lnkCom
			// 
			this.lnkCom.Location = new System.Drawing.Point(80, 56);
			this.lnkCom.Name = "lnkCom";
			this.lnkCom.Size = new System.Drawing.Size(200, 17);
			this.lnkCom.TabIndex = 7;
			this.lnkCom.TabStop = true;
			this.lnkCom.Text = "http://www.e-norsavex.com/";
			this.lnkCom.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lbWarranty2);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox1.Location = new System.Drawing.Point(8, 104);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(392, 64);
			this.groupBox1.TabIndex = 10;
			this.groupBox1.TabStop = false;
			// 
			// btnSerial
			// 
			this.btnSerial.SetOffset(new System.Drawing.Point(0, 0));
			this.btnSerial.SetImage(Theme.Images.Default);
			this.btnSerial.SetFont(Theme.Fonts.Default);
			this.btnSerial.Location = new System.Drawing.Point(248, 184);
			this.btnSerial.Name = "btnSerial";
			this.btnSerial.Size = new System.Drawing.Size(90, 25);
			this.btnSerial.TabIndex = 16;
			this.btnSerial.Text = "&Enter Serial Number";
			this.btnSerial.Click += new System.EventHandler(this.OnBuyLinkClicked);
			// 
			// lbWarranty2
			// 
			this.lbWarranty2.ForeColor = System.Drawing.Color.Red;
			this.lbWarranty2.Location = new System.Drawing.Point(16, 24);
			this.lbWarranty2.Name = "lbWarranty2";
			this.lbWarranty2.Size = new System.Drawing.Size(224, 32);
			this.lbWarranty2.TabIndex = 0;
			this.lbWarranty2.Text = " ";
			// 
			// lbMail
			// 
			this.lbMail.AutoSize = true;
			this.lbMail.Location = new System.Drawing.Point(16, 176);
			this.lbMail.Name = "lbMail";
			this.lbMail.Size = new System.Drawing.Size(48, 17);
			this.lbMail.TabIndex = 1;
			this.lbMail.TabStop = true;
			this.lbMail.Text = " ";
			this.lbMail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnContactSupportClicked);
			// 
			// pnlLine1
			// 
			this.pnlLine1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlLine1.Location = new System.Drawing.Point(8, 216);
			this.pnlLine1.Name = "pnlLine1";
			this.pnlLine1.Size = new System.Drawing.Size(593, 4);
			this.pnlLine1.TabIndex = 12;
			// 
			// lbUnl
			// 
			this.lbUnl.Location = new System.Drawing.Point(11, 56);
			this.lbUnl.Name = "lbUnl";
			this.lbUnl.Size = new System.Drawing.Size(64, 16);
			this.lbUnl.TabIndex = 14;
			this.lbUnl.Text = "Web:";
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(8, 80);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(280, 16);
			this.lbName.TabIndex = 15;
			this.lbName.Text = "";
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(8, 232);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(424, 72);
			this.lblCopyright.TabIndex = 13;
			this.lblCopyright.Text = @"Copyright (C) 2005-2019 E-norsavex Co.,Ltd. All rights reserved.
This computer program is protected by copyright law and international treaties. Unauthorized reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties, and will be prosecuted to the maximum extent possible under the law.";
			// 
			// LicenseInfoForm
			// 
			this.AcceptButton = this.btnConfirm;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(442, 328);
			this.Controls.Add(this.btnSerial);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.lbUnl);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lbInfo2);
			this.Controls.Add(this.lbInfo1);
			this.Controls.Add(this.lbMail);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lnkCom);
			this.Controls.Add(this.btnConfirm);
			this.Controls.Add(this.pnlLine1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Spire.Diagram Control";
			this.Load += new System.EventHandler(this.AboutForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Returns true only when the dialog closes with OK, which btnConfirm supplies as the
		/// accept button. showBuyNow must be assigned before ShowDialog because the load handler
		/// reads it.
		/// </summary>
		public static bool ShowLicenseDialog(bool showSerial)
		{
			LicenseInfoForm frm = new LicenseInfoForm();
			frm.showBuyNow = showSerial;
			return frm.ShowDialog() == DialogResult.OK;
		}
		#endregion

		private void AboutForm_Load(object sender, System.EventArgs e)
		{
			lbInfo2.Text = lbInfo2.Text.Replace("2019", DateTime.Now.Year.ToString());
			string serNumber = LicenseUtil.ReadStoredKey(LicenseConstants.CurrentUserKey, "rtxreport");
			// A valid key hides the support link and the serial button. Otherwise the text turns
			// red, and the serial button is shown only if showBuyNow is true.
			if (LicenseUtil.ValidateLicenseKey(serNumber))
			{
				lbWarranty2.ForeColor = Color.Black;
				lbWarranty2.Text = string.Format("This evaluation version will expire in {0:D} days.", LicenseUtil.ExtractRegName(serNumber));
				lbMail.Visible = false;
				btnSerial.Visible = false;
			}
			else
			{
				lbWarranty2.ForeColor = Color.Red;
				lbWarranty2.Text = string.Format("This evaluation version has expired.");
				btnSerial.Visible = showBuyNow;
			}
		}
		private void OnLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Passes the label's own text to the shell "open" verb, so the displayed text must be
			// the address to open. OnLicenseLinkClicked uses the same pattern.
			ShellExecute( this.Handle, "open", (sender as LinkLabel).Text, null, null, SW_SHOWNORMAL);
		}

		private void OnLicenseLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShellExecute( this.Handle, "open", (sender as LinkLabel).Text, null, null, SW_SHOWNORMAL);
		}

		private void OnEmailLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShellExecute( this.Handle, "edit", (sender as LinkLabel).Text, null, null, SW_SHOWNORMAL);
		}

		private void OnContactSupportClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Uses a fixed mailto address instead of the label text, because lbMail's text is only
			// a blank.
			ShellExecute( this.Handle, "edit", "mailto:license@jalrimex.com", null, null, SW_SHOWNORMAL);
		}

		private void OnBuyLinkClicked(object sender, System.EventArgs e)
		{
			LicenseEntryForm frm = new LicenseEntryForm();
			if (frm.ShowDialog() == DialogResult.OK)
			{
				// Reruns the load handler with null arguments to re-read the stored key and
				// refresh the status. The handler ignores both arguments.
				AboutForm_Load(null, null);
			}
		}
	}

	/// <summary>
	/// Collects a serial and a key. btnEnter stays disabled until both boxes hold text, and its OK
	/// dialog result closes the form after its click handler has saved them.
	/// </summary>
	internal class LicenseEntryForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbRegTitle;
		private System.Windows.Forms.Label lbMessage;
		private System.Windows.Forms.TextBox txtSerial;
		private DialogButton btnEnter;
		private DialogButton btnCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lbKey;
		private System.Windows.Forms.TextBox txtKey;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LicenseEntryForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbRegTitle = new System.Windows.Forms.Label();
			this.lbMessage = new System.Windows.Forms.Label();
			this.txtSerial = new System.Windows.Forms.TextBox();
			this.btnCancel = new DialogButton();
			this.btnEnter = new DialogButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lbKey = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbRegTitle
			// 
			this.lbRegTitle.Location = new System.Drawing.Point(8, 8);
			this.lbRegTitle.Name = "lbRegTitle";
			this.lbRegTitle.Size = new System.Drawing.Size(384, 48);
			this.lbRegTitle.TabIndex = 0;
			this.lbRegTitle.Text = "To remove the message at startup, please enter the serial number you received whe" +
	"n you purchased the control or KEY distributed to your Java Runtime for a Java a" +
	"pplication";
			// 
			// lbMessage
			// 
			this.lbMessage.Location = new System.Drawing.Point(32, 68);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(61, 16);
			this.lbMessage.TabIndex = 1;
			this.lbMessage.Text = "Serial:";
			// 
			// txtSerial
			// 
			this.txtSerial.Location = new System.Drawing.Point(104, 64);
			this.txtSerial.MaxLength = 255;
			this.txtSerial.Name = "txtSerial";
			this.txtSerial.Size = new System.Drawing.Size(192, 21);
			this.txtSerial.TabIndex = 2;
			this.txtSerial.Text = "";
			this.txtSerial.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.SetOffset(new System.Drawing.Point(0, 0));
			this.btnCancel.SetImage(Theme.Images.Default);
			this.btnCancel.SetFont(Theme.Fonts.Default);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(280, 144);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnEnter
			// 
			this.btnEnter.SetOffset(new System.Drawing.Point(0, 0));
			this.btnEnter.SetImage(Theme.Images.Default);
			this.btnEnter.SetFont(Theme.Fonts.Default);
			this.btnEnter.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnEnter.Enabled = false;
			this.btnEnter.Location = new System.Drawing.Point(200, 144);
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.TabIndex = 4;
			this.btnEnter.Text = "&Enter Serial";
			this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(0, 120);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(432, 8);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// lbKey
			// 
			this.lbKey.Location = new System.Drawing.Point(16, 96);
			this.lbKey.Name = "lbKey";
			this.lbKey.Size = new System.Drawing.Size(88, 23);
			this.lbKey.TabIndex = 3;
			this.lbKey.Text = "";
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(104, 88);
			this.txtKey.MaxLength = 255;
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(192, 21);
			this.txtKey.TabIndex = 2;
			this.txtKey.Text = "";
			this.txtKey.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// LicenseEntryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(392, 182);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnEnter);
			this.Controls.Add(this.lbKey);
			this.Controls.Add(this.txtSerial);
			this.Controls.Add(this.lbMessage);
			this.Controls.Add(this.lbRegTitle);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SerialForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Registration";
			this.ResumeLayout(false);

		}
		#endregion

		private void OnTextChanged(object sender, System.EventArgs e)
		{
			// Both text boxes share this handler. Whitespace-only input counts as empty: a serial
			// of three spaces keeps the button disabled.
			btnEnter.Enabled = (txtSerial.Text.Trim().Length > 0) && (txtKey.Text.Trim().Length > 0);
		}

		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			// Saves the text exactly as typed, without trimming. The form then closes with OK
			// because btnEnter's DialogResult is set.
			LicenseUtil.SaveRegistration(txtSerial.Text, txtKey.Text);
		}
	}
}
