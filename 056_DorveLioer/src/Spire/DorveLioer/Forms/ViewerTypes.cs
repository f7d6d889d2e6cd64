// Small viewer types of 056 held by no folder, written from their callers (VirtualizingPagePanel, Page; the search bars:
// FoundCharEventHandler and the find result, shaped as their twins in 057 ViewerTypes.cs and 061 PageRange.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.DorveLioer.Forms
{
    /// <summary>
    /// A link inside the document to a bookmark: where it stands (page, bounds in points) and where it leads.
    /// VirtualizingPagePanel.AddBookmark places a BookMarkLabel over SourceBounds and scrolls to TargetBounds.
    /// </summary>
    internal class BookmarkHyperlink
    {
        public int SourcePageNumber;
        public RectangleF SourceBounds;
        public int TargetPageNumber;
        public RectangleF TargetBounds;
    }

    /// <summary>
    /// VirtualizingPagePanel.GotoPagePosition: asks the viewer to scroll to a point of the page panel.
    /// </summary>
    internal delegate void GotoPageHandler(object sender, GotoPageEventArgs args);

    internal delegate void FoundCharEventHandler(object sender, EventArgs args);

    /// <summary>
    /// The result of DocDocumentViewer.FindChar: the searched text, its case option and every match (1-based page, bounds
    /// in points).
    /// </summary>
    public struct SearchStringStruct
    {
        public string FindChar;
        public bool IgnoreCase;
        public List<StringPosition> StringPosition;
    }

    public struct StringPosition
    {
        public int PageNum;
        public RectangleF Bounds;
    }

    /// <summary>
    /// The transparent label VirtualizingPagePanel.AddHyperLinks lays over a hyperlink; LinkData is the link's address,
    /// GoToLinks opens it.
    /// </summary>
    internal class HyperlinksLabel : Label
    {
        private string m_linkData;

        internal string LinkData
        {
            get { return m_linkData; }
            set { m_linkData = value; }
        }

        internal void GoToLinks()
        {
            if (!string.IsNullOrEmpty(m_linkData))
            {
                Process.Start(m_linkData);
            }
        }
    }
}
