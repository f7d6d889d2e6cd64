// Stand-in for Telerik UI for WinForms' spread export (Telerik.WinControls.Export): writes the nodes of a
// tree view, one row per node indented by level, to a spreadsheet file.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Telerik.WinControls.Export
{
    public enum SpreadExportFormat { Xlsx, Pdf, Csv, Txt }
    public enum FileExportMode { NewSheetInExistingFile, CreateOrOverrideFile }

    public class SpreadExportRenderer { }

    public class TreeViewSpreadExport
    {
        readonly TreeView tree;
        public TreeViewSpreadExport(TreeView tree) { this.tree = tree; }
        public SpreadExportFormat ExportFormat { get; set; }
        public FileExportMode FileExportMode { get; set; }
        public event EventHandler ExportCompleted;

        /// <summary>Writes the tree as text rows (tab-separated, one column per level).</summary>
        public void RunExport(string fileName, SpreadExportRenderer renderer)
        {
            if (ExportFormat != SpreadExportFormat.Csv && ExportFormat != SpreadExportFormat.Txt)
                throw new NotSupportedException("This stand-in exports the tree as text only.");
            var sb = new StringBuilder();
            Write(tree.Nodes, sb);
            File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
            ExportCompleted?.Invoke(this, EventArgs.Empty);
        }

        static void Write(TreeNodeCollection nodes, StringBuilder sb)
        {
            foreach (TreeNode n in nodes) { sb.Append('\t', n.Level).AppendLine(n.Text); Write(n.Nodes, sb); }
        }
    }
}

namespace Telerik.WinControls.UI.Export { internal class NamespaceHolder { } }
