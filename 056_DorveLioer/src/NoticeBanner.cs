/*
 * Shows a 330 by 94 notice: a pale yellow bordered panel holding an icon, a bold title, two text
 * lines and a link whose click starts a process. All names, texts and the font family come from
 * ZoomChangedEventHandler.b.
 */
using Spire.DorveLioer;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

[ToolboxItem(false)]
internal class NoticeBanner : System.Windows.Forms.Control
{
	
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.LinkLabel linkLabel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label secondLineLabel;
		private System.Windows.Forms.Label firstLineLabel;
		private System.Windows.Forms.PictureBox iconPictureBox;
		public NoticeBanner()
		{
			InitializeComponent();
		}
		private void OnTimerTick(object sender, EventArgs e)
		{
			BringToFront();
			Invalidate();
		}
		private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Passes the string returned by ZoomChangedEventHandler.b to Process.Start.
			Process.Start(ZoomChangedEventHandler.b("", 12));
		}
		protected override void Dispose(bool disposing)
		{
			// The timer is stopped and dropped whatever disposing is; components are disposed only
			// on an explicit dispose.
			if (timer != null)
			{
				timer.Stop();
				timer = null;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Layout stays suspended while the children are sized and placed, and resumes once all of
		/// them are added.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(NoticeBanner));
			this.panel = new System.Windows.Forms.Panel();
			this.firstLineLabel = new System.Windows.Forms.Label();
			this.secondLineLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.iconPictureBox = new System.Windows.Forms.PictureBox();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			this.panel.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel.Controls.Add(this.linkLabel);
			this.panel.Controls.Add(this.titleLabel);
			this.panel.Controls.Add(this.secondLineLabel);
			this.panel.Controls.Add(this.firstLineLabel);
			this.panel.Controls.Add(this.iconPictureBox);
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = ZoomChangedEventHandler.b("", 11);
			this.panel.Size = new System.Drawing.Size(330, 94);
			this.panel.TabIndex = 0;
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font(ZoomChangedEventHandler.b("", 11), 11.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.titleLabel.Location = new System.Drawing.Point(45, 4);
			this.titleLabel.Name = ZoomChangedEventHandler.b("", 11);
			this.titleLabel.Size = new System.Drawing.Size(163, 18);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = ZoomChangedEventHandler.b("", 11);
			this.firstLineLabel.AutoSize = true;
			this.firstLineLabel.Font = new System.Drawing.Font(ZoomChangedEventHandler.b("", 11), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.firstLineLabel.Location = new System.Drawing.Point(16, 28);
			this.firstLineLabel.Name = ZoomChangedEventHandler.b("", 11);
			this.firstLineLabel.Size = new System.Drawing.Size(303, 15);
			this.firstLineLabel.TabIndex = 0;
			this.firstLineLabel.Text = ZoomChangedEventHandler.b("", 11);
			this.secondLineLabel.AutoSize = true;
			this.secondLineLabel.Font = new System.Drawing.Font(ZoomChangedEventHandler.b("", 11), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.secondLineLabel.Location = new System.Drawing.Point(16, 44);
			this.secondLineLabel.Name = ZoomChangedEventHandler.b("", 11);
			this.secondLineLabel.Size = new System.Drawing.Size(247, 15);
			this.secondLineLabel.TabIndex = 1;
			this.secondLineLabel.Text = ZoomChangedEventHandler.b("", 11);
			this.linkLabel.AutoSize = true;
			this.linkLabel.Font = new System.Drawing.Font(ZoomChangedEventHandler.b("", 11), 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.linkLabel.Location = new System.Drawing.Point(16, 64);
			this.linkLabel.Name = ZoomChangedEventHandler.b("", 11);
			this.linkLabel.Size = new System.Drawing.Size(285, 15);
			this.linkLabel.TabIndex = 3;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = ZoomChangedEventHandler.b("", 11);
			this.linkLabel.LinkClicked += this.OnLinkClicked;
			
			this.iconPictureBox.Image = (System.Drawing.Image)AboutResources.ᜊ().ToBitmap();
			this.iconPictureBox.Location = new System.Drawing.Point(18, 4);
			this.iconPictureBox.Name = ZoomChangedEventHandler.b("", 11);
			this.iconPictureBox.Size = new System.Drawing.Size(24, 24);
			this.iconPictureBox.TabIndex = 2;
			this.iconPictureBox.TabStop = false;
			this.Controls.Add(this.panel);
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.Name = ZoomChangedEventHandler.b("", 11);
			this.Size = new System.Drawing.Size(330, 94);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
}
