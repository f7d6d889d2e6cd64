// Replacement for the FileBrowser control (not served): a folder tree beside a checked list of the selected folder's files
// and subfolders, with an address box above; the members 044_ZalviTraer's FormFolder calls (FileView, NavAddressBox,
// SelectedNode, ShellBrowser, PluginWrapper, ListViewMode, SplitterDistance). Built on the WinForms TreeView/ListView.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ShellDll;

namespace FileBrowser
{
    /// <summary>Holds the browser's plug-ins (none here).</summary>
    public class BrowserPluginWrapper : Component
    {
    }

    /// <summary>The folder shown by the address box.</summary>
    public class BrowserComboItem
    {
        public BrowserComboItem(ShellItem shellItem)
        {
            ShellItem = shellItem;
        }

        public ShellItem ShellItem { get; private set; }
    }

    /// <summary>The address box: its text is the current folder's path.</summary>
    public class BrowserNavAddressBox : TextBox
    {
        public BrowserComboItem CurrentItem { get; internal set; }
    }

    public class Browser : UserControl
    {
        private readonly SplitContainer split = new SplitContainer();
        private readonly TreeView folderView = new TreeView();
        private readonly ListView fileView = new ListView();
        private readonly BrowserNavAddressBox navAddressBox = new BrowserNavAddressBox();
        private ShellBrowser shellBrowser = new ShellBrowser();

        public Browser()
        {
            navAddressBox.Dock = DockStyle.Top;
            navAddressBox.ReadOnly = true;
            split.Dock = DockStyle.Fill;
            folderView.Dock = DockStyle.Fill;
            folderView.HideSelection = false;
            fileView.Dock = DockStyle.Fill;
            fileView.CheckBoxes = true;
            fileView.View = View.List;
            split.Panel1.Controls.Add(folderView);
            split.Panel2.Controls.Add(fileView);
            Controls.Add(split);
            Controls.Add(navAddressBox);
            folderView.BeforeExpand += (s, e) => FillChildren(e.Node);
            folderView.AfterSelect += (s, e) => ShowFolder(e.Node.Tag as string);
            AddRoot(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.DriveType != DriveType.Ram && drive.DriveType != DriveType.Unknown)
                {
                    AddRoot(drive.RootDirectory.FullName);
                }
            }
        }

        public ListView FileView
        {
            get { return fileView; }
        }

        public BrowserNavAddressBox NavAddressBox
        {
            get { return navAddressBox; }
        }

        public ShellBrowser ShellBrowser
        {
            get { return shellBrowser; }
            set { shellBrowser = value ?? new ShellBrowser(); }
        }

        public BrowserPluginWrapper PluginWrapper { get; set; }

        public View ListViewMode
        {
            get { return fileView.View; }
            set { fileView.View = value; }
        }

        public int SplitterDistance
        {
            get { return split.SplitterDistance; }
            set { split.SplitterDistance = value; }
        }

        /// <summary>The selected folder node; a node from outside the tree (a designer template) selects the first folder.</summary>
        public TreeNode SelectedNode
        {
            get { return folderView.SelectedNode; }
            set
            {
                if (value != null && value.TreeView == folderView)
                {
                    folderView.SelectedNode = value;
                }
                else if (folderView.Nodes.Count > 0)
                {
                    folderView.SelectedNode = folderView.Nodes[0];
                }
            }
        }

        /// <summary>Shows a folder: its path in the address box, its subfolders and files in the list.</summary>
        public void ShowFolder(string path)
        {
            if (path == null || !Directory.Exists(path))
            {
                return;
            }
            navAddressBox.Text = path;
            navAddressBox.CurrentItem = new BrowserComboItem(new ShellItem(shellBrowser, path));
            fileView.BeginUpdate();
            fileView.Items.Clear();
            foreach (string entry in Entries(path, true))
            {
                AddItem(entry);
            }
            foreach (string entry in Entries(path, false))
            {
                AddItem(entry);
            }
            fileView.EndUpdate();
        }

        private void AddItem(string path)
        {
            ShellItem item = new ShellItem(shellBrowser, path);
            fileView.Items.Add(new ListViewItem(item.Text) { Tag = item });
        }

        private void AddRoot(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }
            TreeNode node = new TreeNode(path) { Tag = path };
            node.Nodes.Add(new TreeNode());
            folderView.Nodes.Add(node);
        }

        private void FillChildren(TreeNode node)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }
            node.Nodes.Clear();
            foreach (string folder in Entries((string)node.Tag, true))
            {
                TreeNode child = new TreeNode(Path.GetFileName(folder)) { Tag = folder };
                child.Nodes.Add(new TreeNode());
                node.Nodes.Add(child);
            }
        }

        private static string[] Entries(string path, bool folders)
        {
            try
            {
                string[] entries = folders ? Directory.GetDirectories(path) : Directory.GetFiles(path);
                Array.Sort(entries, StringComparer.OrdinalIgnoreCase);
                return entries;
            }
            catch (UnauthorizedAccessException)
            {
                return new string[0];
            }
            catch (IOException)
            {
                return new string[0];
            }
        }
    }
}
