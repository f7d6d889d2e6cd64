// Stand-in for Telerik UI for WinForms' PDF viewer (RadPdfViewer, RadPdfViewerNavigator): a renderer is not
// rebuilt here; the viewer keeps the loaded document and shows its size and page count.
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadPdfViewerContextMenu : ContextMenuStrip
    {
        public RadPdfViewerContextMenu() { Opening += (s, e) => DropDownOpening?.Invoke(this, e); }
        public event CancelEventHandler DropDownOpening;
    }

    public class RadPdfViewer : Panel
    {
        readonly Label info = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        public RadPdfViewer() { Controls.Add(info); ContextMenuStrip = RadContextMenu; }
        public string ThemeName { get; set; }
        public bool EnableThumbnails { get; set; }
        public RadPdfViewerContextMenu RadContextMenu { get; } = new RadPdfViewerContextMenu();
        /// <summary>The bytes of the loaded document; null when none is loaded.</summary>
        public byte[] Document { get; private set; }
        public int PageCount { get; private set; }
        public void LoadDocument(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            Document = ms.ToArray();
            PageCount = Regex.Matches(Encoding.GetEncoding(28591).GetString(Document), @"/Type\s*/Page(?!s)").Count;
            info.Text = "PDF: " + PageCount + " page(s), " + Document.Length + " bytes";
        }
        public void UnloadDocument() { Document = null; PageCount = 0; info.Text = ""; }
    }

    public class CommandBarStrip { public RadElement OverflowButton { get; } = new RadElement(); }
    public class CommandBarRow { public CommandBarStrip[] Strips { get; } = { new CommandBarStrip() }; }

    public class RadPdfViewerNavigator : ToolStrip
    {
        public string ThemeName { get; set; }
        public RadPdfViewer AssociatedViewer { get; set; }
        public RadElement SaveButton { get; } = new RadElement();
        public RadElement OpenButton { get; } = new RadElement();
        public CommandBarRow[] Rows { get; } = { new CommandBarRow() };
    }
}
