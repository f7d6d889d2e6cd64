/*
 * Lets the user set an owner password, a user password and eight numbered restriction options, all
 * kept in the application's appSettings. On load it reads the stored flags, passwords and one
 * restriction integer back into checkbox and text box states. On OK it sums the checked options
 * into that integer, writes every value back, encrypts the appSettings section if needed, and
 * saves.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;

namespace ZalviTraer
{
	public class FormEncryption : System.Windows.Forms.Form
	{
		//#region 공용 메서드
		public FormEncryption()
		{
			this.InitializeComponent();
		}
		//#endregion

		//#region 비공개 메서드
		private void checkBoxOwnerPassword_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking clears both password boxes before disabling them, so buttonOK_Click
			// writes empty passwords for that pair.
			if ((sender as CheckBox).Checked)
				this.textBoxOwnerPasswordConfirm.Enabled = this.textBoxOwnerPassword.Enabled = true;

			else
			{
				this.textBoxOwnerPasswordConfirm.Text = this.textBoxOwnerPassword.Text = String.Empty;
				this.textBoxOwnerPasswordConfirm.Enabled = this.textBoxOwnerPassword.Enabled = false;
			}
		}

		private void checkBoxUserPassword_CheckedChanged(object sender, System.EventArgs e)
		{
			if ((sender as CheckBox).Checked)
				this.textBoxUserPasswordConfirm.Enabled = this.textBoxUserPassword.Enabled = true;

			else
			{
				this.textBoxUserPasswordConfirm.Text = this.textBoxUserPassword.Text = String.Empty;
				this.textBoxUserPasswordConfirm.Enabled = this.textBoxUserPassword.Enabled = false;
			}
		}

		private void textBoxOwnerPassword_Validating(object sender, CancelEventArgs e)
		{
			// An empty confirmation box is reported first; a mismatch is reported only when the
			// confirmation box has text.
			if (string.IsNullOrEmpty(this.textBoxOwnerPasswordConfirm.Text))
			{
				MessageBox.Show(Module.a(Strings.WARN_PUTIN_OWNPW, 13));
				return;
			}

			else if (this.textBoxOwnerPasswordConfirm.Text != this.textBoxOwnerPassword.Text)
			{
				MessageBox.Show(Module.a(Strings.WARN_NOT_MATCH_OWNPW, 13));
			}
		}

		private void textBoxUserPassword_Validating(object sender, CancelEventArgs e)
		{
			if (string.IsNullOrEmpty(this.textBoxUserPasswordConfirm.Text))
			{
				MessageBox.Show(Module.a(Strings.WARN_PUTIN_UPW, 6));
				return;
			}

			else if (this.textBoxUserPasswordConfirm.Text != this.textBoxUserPassword.Text)
			{
				MessageBox.Show(Module.a(Strings.WARN_NOT_MATCH_UPW, 6));
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Each option adds its own distinct value, so the sum encodes the set; checkBox1 and
			// checkBox3 checked give 4 + 2048 = 2052.
			int restrictions = 0;

			if (this.checkBox1.Checked)
				restrictions += 4;

			if (this.checkBox6.Checked)
				restrictions += 8;

			if (this.checkBox2.Checked)
				restrictions += 16;

			if (this.checkBox5.Checked)
				restrictions += 32;

			if (this.checkBox8.Checked)
				restrictions += 256;

			if (this.checkBox4.Checked)
				restrictions += 512;

			if (this.checkBox7.Checked)
				restrictions += 1024;

			if (this.checkBox3.Checked)
				restrictions += 2048;

			this.ValidateControls(this.Controls);

			// The indexer lookups below return null for keys absent from appSettings, so each key
			// must already exist in the executable's config.
			var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

			config.AppSettings.Settings[Strings.Key_OwnerPassword].Value = this.textBoxOwnerPassword.Text;
			config.AppSettings.Settings[Strings.Key_UserPassword].Value = this.textBoxUserPassword.Text;
			config.AppSettings.Settings[Strings.Key_Restrictions].Value = restrictions.ToString();

			// An unchecked box empties its flag, which FormEncryption_Load reads to decide whether
			// to tick the box; nothing in this form sets the flags non-empty.
			if (!this.checkBoxOwnerPassword.Checked)
				config.AppSettings.Settings[Strings.Key_IsEncrypt].Value = "";

			if (!this.checkBoxUserPassword.Checked)
				config.AppSettings.Settings[Strings.Key_IsPassword].Value = "";

			// The DPAPI-based provider encrypts appSettings in the file; the check skips a section
			// that is already protected.
			if (!config.AppSettings.SectionInformation.IsProtected)
				config.AppSettings.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");

			config.Save(ConfigurationSaveMode.Modified);

			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Recurses into any control with more than one child, so controls on the tab pages are
		/// reached; at the first failed Validate call it sets DialogResult to No, focuses that
		/// control and stops this level of the walk.
		/// </summary>
		private void ValidateControls(Control.ControlCollection controls)
		{
			Control control;

			var enumerator = controls.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					control = (Control)enumerator.Current;

					if (control.Controls.Count > 1)
						this.ValidateControls(control.Controls);

					if (!this.Validate())
					{
						this.DialogResult = DialogResult.No;
						control.Focus();
						break;
					}
				}
			}

			finally
			{
				(enumerator as IDisposable)?.Dispose();
			}
		}

		private void FormEncryption_Load(object sender, System.EventArgs e)
		{
			int restrictions;

			var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

			// Setting Checked raises the CheckedChanged handler, which enables the boxes before
			// they are filled; an empty flag leaves the passwords unloaded.
			if (!string.IsNullOrEmpty(config.AppSettings.Settings[Strings.Key_IsEncrypt].Value))
			{
				this.checkBoxOwnerPassword.Checked = true;
				this.textBoxOwnerPasswordConfirm.Text = this.textBoxOwnerPassword.Text = config.AppSettings.Settings[Strings.Key_OwnerPassword].Value;
			}

			if (!string.IsNullOrEmpty(config.AppSettings.Settings[Strings.Key_IsPassword].Value))
			{
				this.checkBoxUserPassword.Checked = true;
				this.textBoxUserPasswordConfirm.Text = this.textBoxUserPassword.Text = config.AppSettings.Settings[Strings.Key_UserPassword].Value;
			}

			// A missing or non-integer value leaves every restriction checkbox as designed.
			if (!int.TryParse(config.AppSettings.Settings[Strings.Key_Restrictions].Value, out restrictions))
				return;

			// Values are peeled off from the largest down: division tests whether the remainder
			// holds this value and the modulo removes it. For 2052, 2052 / 2048 = 1 ticks
			// checkBox3 and leaves 4, the next six tests give 0, and 4 / 4 = 1 ticks checkBox1.
			if ((restrictions / 0x0800) >= 1)
			{
				checkBox3.Checked = true;
				restrictions %= 0x0800;
			}

			if ((restrictions / 0x0400) >= 1)
			{
				checkBox7.Checked = true;
				restrictions %= 0x0400;
			}

			if ((restrictions / 0x0200) >= 1)
			{
				checkBox4.Checked = true;
				restrictions %= 0x0200;
			}

			if ((restrictions / 0x0100) >= 1)
			{
				checkBox8.Checked = true;
				restrictions %= 0x0100;
			}

			if ((restrictions / 0x0020) >= 1)
			{
				checkBox5.Checked = true;
				restrictions %= 0x0020;
			}

			if ((restrictions / 0x0010) >= 1)
			{
				checkBox2.Checked = true;
				restrictions %= 0x0010;
			}

			if ((restrictions / 0x0008) >= 1)
			{
				checkBox6.Checked = true;
				restrictions %= 0x0008;
			}

			if ((restrictions / 0x0004) >= 1)
			{
				checkBox1.Checked = true;
				restrictions %= 0x0004;
			}
		}

		/// <summary>
		/// Disposes the component container only on an explicit dispose, then lets the base form
		/// release its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}
		//#endregion

		//#region InitUI
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEncryption));

			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.textBoxOwnerPassword = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxOwnerPasswordConfirm = new System.Windows.Forms.TextBox();
			this.checkBoxOwnerPassword = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.textBoxUserPassword = new System.Windows.Forms.TextBox();
			this.textBoxUserPasswordConfirm = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.checkBoxUserPassword = new System.Windows.Forms.CheckBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.checkBox7 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.checkBox8 = new System.Windows.Forms.CheckBox();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			resources.ApplyResources(this.tabControl1, "\u0300");
			this.tabControl1.Name = "\u0300";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.textBoxOwnerPassword);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.textBoxOwnerPasswordConfirm);
			this.tabPage1.Controls.Add(this.checkBoxOwnerPassword);
			resources.ApplyResources(this.tabPage1, "\u0300");
			this.tabPage1.Name = "\u0300";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// textBoxOwnerPassword
			// 
			resources.ApplyResources(this.textBoxOwnerPassword, "\u0300");
			this.textBoxOwnerPassword.Name = "\u0300";
			this.textBoxOwnerPassword.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxOwnerPassword_Validating);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "\u0300");
			this.label1.Name = "\u0300";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "\u0300");
			this.label2.Name = "\u0300";
			// 
			// textBoxOwnerPasswordConfirm
			// 
			resources.ApplyResources(this.textBoxOwnerPasswordConfirm, "\u0300");
			this.textBoxOwnerPasswordConfirm.Name = "\u0300";
			// 
			// checkBoxOwnerPassword
			// 
			resources.ApplyResources(this.checkBoxOwnerPassword, "\u0300");
			this.checkBoxOwnerPassword.Name = "\u0300";
			this.checkBoxOwnerPassword.UseVisualStyleBackColor = true;
			this.checkBoxOwnerPassword.CheckedChanged += new System.EventHandler(this.checkBoxOwnerPassword_CheckedChanged);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.textBoxUserPassword);
			this.tabPage2.Controls.Add(this.textBoxUserPasswordConfirm);
			this.tabPage2.Controls.Add(this.label3);
			this.tabPage2.Controls.Add(this.label4);
			this.tabPage2.Controls.Add(this.checkBoxUserPassword);
			resources.ApplyResources(this.tabPage2, "\u0300");
			this.tabPage2.Name = "\u0300";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// textBoxUserPassword
			// 
			resources.ApplyResources(this.textBoxUserPassword, "\u0300");
			this.textBoxUserPassword.Name = "\u0300";
			this.textBoxUserPassword.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxUserPassword_Validating);
			// 
			// textBoxUserPasswordConfirm
			// 
			resources.ApplyResources(this.textBoxUserPasswordConfirm, "\u0300");
			this.textBoxUserPasswordConfirm.Name = "\u0300";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "\u0300");
			this.label3.Name = "\u0300";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "\u0300");
			this.label4.Name = "\u0300";
			// 
			// checkBoxUserPassword
			// 
			resources.ApplyResources(this.checkBoxUserPassword, "\u0300");
			this.checkBoxUserPassword.Name = "\u0300";
			this.checkBoxUserPassword.UseVisualStyleBackColor = true;
			this.checkBoxUserPassword.CheckedChanged += new System.EventHandler(this.checkBoxUserPassword_CheckedChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.checkBox7);
			this.tabPage3.Controls.Add(this.checkBox2);
			this.tabPage3.Controls.Add(this.checkBox3);
			this.tabPage3.Controls.Add(this.checkBox4);
			this.tabPage3.Controls.Add(this.checkBox5);
			this.tabPage3.Controls.Add(this.checkBox8);
			this.tabPage3.Controls.Add(this.checkBox6);
			this.tabPage3.Controls.Add(this.checkBox1);
			resources.ApplyResources(this.tabPage3, "\u0300");
			this.tabPage3.Name = "\u0300";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// checkBox7
			// 
			resources.ApplyResources(this.checkBox7, "\u0300");
			this.checkBox7.Name = "\u0300";
			this.checkBox7.UseVisualStyleBackColor = true;
			// 
			// checkBox2
			// 
			resources.ApplyResources(this.checkBox2, "\u0300");
			this.checkBox2.Name = "\u0300";
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// checkBox3
			// 
			resources.ApplyResources(this.checkBox3, "\u0300");
			this.checkBox3.Name = "\u0300";
			this.checkBox3.UseVisualStyleBackColor = true;
			// 
			// checkBox4
			// 
			resources.ApplyResources(this.checkBox4, "\u0300");
			this.checkBox4.Name = "\u0300";
			this.checkBox4.UseVisualStyleBackColor = true;
			// 
			// checkBox5
			// 
			resources.ApplyResources(this.checkBox5, "\u0300");
			this.checkBox5.Name = "\u0300";
			this.checkBox5.UseVisualStyleBackColor = true;
			// 
			// checkBox8
			// 
			resources.ApplyResources(this.checkBox8, "\u0300");
			this.checkBox8.Name = "\u0300";
			this.checkBox8.UseVisualStyleBackColor = true;
			// 
			// checkBox6
			// 
			resources.ApplyResources(this.checkBox6, "\u0300");
			this.checkBox6.Name = "\u0300";
			this.checkBox6.UseVisualStyleBackColor = true;
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "\u0300");
			this.checkBox1.Name = "\u0300";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Image = global::ZalviTraer.Properties.Resources.button_bg3;
			resources.ApplyResources(this.buttonOK, "\u0300");
			this.buttonOK.Name = "\u0300";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// FormEncryption
			// 
			resources.ApplyResources(this, "\u0300");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.tabControl1);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.Name = "\u0300";
			this.Load += new System.EventHandler(this.FormEncryption_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.ResumeLayout(false);

		}
		//#endregion 

		//#region 비공개 속성
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TextBox textBoxOwnerPassword;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxOwnerPasswordConfirm;
		private System.Windows.Forms.CheckBox checkBoxOwnerPassword;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.TextBox textBoxUserPassword;
		private System.Windows.Forms.TextBox textBoxUserPasswordConfirm;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBoxUserPassword;
		private System.Windows.Forms.TabPage tabPage3;
		/// <summary>
		/// The eight option checkboxes on tabPage3 match the values summed in buttonOK_Click; their
		/// numbers do not follow the order of those values.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox7;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.CheckBox checkBox8;
		private System.Windows.Forms.CheckBox checkBox6;
		//#endregion
	}
}
