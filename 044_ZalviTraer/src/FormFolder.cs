/*
 * Shows a shell file browser with checkable items and, on OK, adds the chosen files' paths to the
 * owning FormMain's FileNames list. buttonOK_Click expands each checked directory into its files
 * and sends every path through processItem, which filters by name ending and the hidden flag. The
 * other buttons only change check marks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FileBrowser;
using ZalviTraer.Properties;
using ShellDll;

namespace ZalviTraer
{
	public class FormFolder : Form
	{
		private IContainer components;

		private Button buttonCancel;

		private Button buttonSelectAll;

		private Button buttonUnselectAll;

		private Button buttonOK;

		private global::FileBrowser.BrowserPluginWrapper browserPluginWrapper1;

		public ShellBrowser shellBrowser1;

		public global::FileBrowser.Browser browser1;

		public FormFolder()
		{
			InitializeComponent();
			// Painting everything in WM_PAINT with double buffering reduces flicker while the
			// browser redraws.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in browser1.FileView.Items)
			{
				if (item.Checked)
				{
					string path = ((ShellItem)item.Tag).Path;
					// A checked directory adds its files, and its own path still goes through
					// processItem and the same filter.
					if (Directory.Exists(path))
					{
						processDirectory(path);
					}
					processItem(path);
				}
			}
			base.DialogResult = DialogResult.OK;
		}

		private void processDirectory(string directory)
		{
			// GetFiles lists only the immediate files, so subfolders are not searched.
			string[] files = Directory.GetFiles(directory);
			string[] array = files;
			foreach (string item in array)
			{
				processItem(item);
			}
		}

		private void processItem(string file)
		{
			// The cast fails unless the form was shown with a FormMain as Owner.
			FormMain formMain = (FormMain)base.Owner;
			FileInfo fileInfo = new FileInfo(file);
			bool isSupported = file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase)
				|| file.EndsWith(Module.a("", 12), StringComparison.OrdinalIgnoreCase);
			// OR-ing in Hidden leaves Attributes unchanged only if the Hidden bit is already set,
			// so this matches hidden files with the given name prefix.
			bool isHiddenMarked = fileInfo.Name.StartsWith(Module.a("", 12)) && (fileInfo.Attributes | FileAttributes.Hidden) == fileInfo.Attributes;
			if (!isSupported || isHiddenMarked)
			{
				return;
			}
			if (browser1.NavAddressBox.Text.StartsWith(browser1.NavAddressBox.CurrentItem.ShellItem.Browser.MyDocumentsName))
			{
				// While the address box shows the My Documents name, the file name is placed under
				// the Personal special folder instead.
				formMain.FileNames.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.GetFileName(file)));
			}
			else
			{
				// Path.Combine returns a rooted second argument unchanged, so a full path passes
				// through as is.
				formMain.FileNames.Add(Path.Combine(browser1.NavAddressBox.Text, file));
			}
		}

		private void buttonSelectAll_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in browser1.FileView.Items)
			{
				item.Checked = true;
			}
		}

		private void buttonUnselectAll_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in browser1.FileView.Items)
			{
				// Inverts each check mark rather than clearing it.
				item.Checked = !item.Checked;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Clears every check mark but sets no DialogResult.
			foreach (ListViewItem item in browser1.FileView.Items)
			{
				item.Checked = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			TreeNode treeNode = new TreeNode("");
			TreeNode treeNode2 = new TreeNode(Module.a("", 12), 23, 24, new TreeNode[1]
			{
				treeNode
			});
			TreeNode treeNode3 = new TreeNode("");
			TreeNode treeNode4 = new TreeNode(Module.a("", 12), 23, 24, new TreeNode[1]
			{
				treeNode3
			});
			TreeNode treeNode5 = new TreeNode("");
			TreeNode treeNode6 = new TreeNode(Module.a("", 12), 23, 24, new TreeNode[1]
			{
				treeNode5
			});
			TreeNode treeNode7 = new TreeNode("");
			TreeNode treeNode8 = new TreeNode(Module.a("", 12), 23, 24, new TreeNode[1]
			{
				treeNode7
			});
			TreeNode treeNode9 = new TreeNode("");
			TreeNode treeNode10 = new TreeNode(Module.a("", 12), 25, 26, new TreeNode[1]
			{
				treeNode9
			});
			TreeNode treeNode11 = new TreeNode("");
			TreeNode treeNode12 = new TreeNode(Module.a("", 12), 21, 22, new TreeNode[1]
			{
				treeNode11
			});
			TreeNode treeNode13 = new TreeNode("");
			TreeNode treeNode14 = new TreeNode(Module.a("", 12), 18, 20, new TreeNode[1]
			{
				treeNode13
			});
			TreeNode treeNode15 = new TreeNode("");
			TreeNode treeNode16 = new TreeNode(Module.a("", 12), 18, 20, new TreeNode[1]
			{
				treeNode15
			});
			TreeNode treeNode17 = new TreeNode(Module.a("", 12), 10, 11, new TreeNode[8]
			{
				treeNode2,
				treeNode4,
				treeNode6,
				treeNode8,
				treeNode10,
				treeNode12,
				treeNode14,
				treeNode16
			});
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormFolder));
			browser1 = new global::FileBrowser.Browser();
			browserPluginWrapper1 = new global::FileBrowser.BrowserPluginWrapper();
			shellBrowser1 = new global::ShellDll.ShellBrowser();
			buttonCancel = new Button();
			buttonUnselectAll = new Button();
			buttonSelectAll = new Button();
			buttonOK = new Button();
			SuspendLayout();
			browser1.BackgroundImageLayout = ImageLayout.Stretch;
			browser1.ListViewMode = View.SmallIcon;
			browser1.Location = new Point(0, 0);
			browser1.Name = Module.a("", 12);
			browser1.PluginWrapper = browserPluginWrapper1;
			treeNode.Name = "";
			treeNode.Text = "";
			treeNode2.ImageIndex = 23;
			treeNode2.Name = Module.a("", 12);
			treeNode2.SelectedImageIndex = 24;
			treeNode2.Text = Module.a("", 12);
			treeNode3.Name = "";
			treeNode3.Text = "";
			treeNode4.ImageIndex = 23;
			treeNode4.Name = Module.a("", 12);
			treeNode4.SelectedImageIndex = 24;
			treeNode4.Text = Module.a("", 12);
			treeNode5.Name = "";
			treeNode5.Text = "";
			treeNode6.ImageIndex = 23;
			treeNode6.Name = Module.a("", 12);
			treeNode6.SelectedImageIndex = 24;
			treeNode6.Text = Module.a("", 12);
			treeNode7.Name = "";
			treeNode7.Text = "";
			treeNode8.ImageIndex = 23;
			treeNode8.Name = Module.a("", 12);
			treeNode8.SelectedImageIndex = 24;
			treeNode8.Text = Module.a("", 12);
			treeNode9.Name = "";
			treeNode9.Text = "";
			treeNode10.ImageIndex = 25;
			treeNode10.Name = Module.a("", 12);
			treeNode10.SelectedImageIndex = 26;
			treeNode10.Text = Module.a("", 12);
			treeNode11.Name = "";
			treeNode11.Text = "";
			treeNode12.ImageIndex = 21;
			treeNode12.Name = Module.a("", 12);
			treeNode12.SelectedImageIndex = 22;
			treeNode12.Text = Module.a("", 12);
			treeNode13.Name = "";
			treeNode13.Text = "";
			treeNode14.ImageIndex = 18;
			treeNode14.Name = Module.a("", 12);
			treeNode14.SelectedImageIndex = 20;
			treeNode14.Text = Module.a("", 12);
			treeNode15.Name = "";
			treeNode15.Text = "";
			treeNode16.ImageIndex = 18;
			treeNode16.Name = Module.a("", 12);
			treeNode16.SelectedImageIndex = 20;
			treeNode16.Text = Module.a("", 12);
			treeNode17.ImageIndex = 10;
			treeNode17.Name = Module.a("", 12);
			treeNode17.SelectedImageIndex = 11;
			treeNode17.Text = Module.a("", 12);
			browser1.SelectedNode = treeNode17;
			browser1.ShellBrowser = shellBrowser1;
			browser1.Size = new Size(602, 405);
			browser1.SplitterDistance = 162;
			browser1.TabIndex = 0;
			buttonCancel.Image = Resources.button_bg3;
			buttonCancel.Location = new Point(409, 410);
			buttonCancel.Name = Module.a("", 12);
			buttonCancel.Size = new Size(84, 26);
			buttonCancel.TabIndex = 3;
			buttonCancel.Text = Module.a("", 12);
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += buttonCancel_Click;
			buttonUnselectAll.Image = Resources.button_bg3;
			buttonUnselectAll.Location = new Point(319, 410);
			buttonUnselectAll.Name = Module.a("", 12);
			buttonUnselectAll.Size = new Size(84, 26);
			buttonUnselectAll.TabIndex = 2;
			buttonUnselectAll.Text = Module.a("", 12);
			buttonUnselectAll.UseVisualStyleBackColor = true;
			buttonUnselectAll.Click += buttonUnselectAll_Click;
			buttonSelectAll.Image = Resources.button_bg3;
			buttonSelectAll.Location = new Point(229, 410);
			buttonSelectAll.Name = Module.a("", 12);
			buttonSelectAll.Size = new Size(84, 26);
			buttonSelectAll.TabIndex = 1;
			buttonSelectAll.Text = Module.a("", 12);
			buttonSelectAll.UseVisualStyleBackColor = true;
			buttonSelectAll.Click += buttonSelectAll_Click;
			buttonOK.BackgroundImageLayout = ImageLayout.Stretch;
			buttonOK.Image = Resources.button_bg3;
			buttonOK.Location = new Point(499, 410);
			buttonOK.Name = Module.a("", 12);
			buttonOK.Size = new Size(84, 26);
			buttonOK.TabIndex = 4;
			buttonOK.Text = Module.a("", 12);
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += buttonOK_Click;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackgroundImageLayout = ImageLayout.Stretch;
			base.ClientSize = new Size(602, 440);
			base.Controls.Add(buttonCancel);
			base.Controls.Add(buttonUnselectAll);
			base.Controls.Add(buttonSelectAll);
			base.Controls.Add(browser1);
			base.Controls.Add(buttonOK);
			DoubleBuffered = true;
			base.FormBorderStyle = FormBorderStyle.Fixed3D;
			base.Icon = (Icon)componentResourceManager.GetObject(Module.a("", 12));
			base.MaximizeBox = false;
			base.Name = Module.a("", 12);
			base.StartPosition = FormStartPosition.CenterScreen;
			Text = Module.a("", 12);
			ResumeLayout(false);
		}
	}
}
