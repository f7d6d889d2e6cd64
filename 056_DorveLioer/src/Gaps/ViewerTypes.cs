// Small viewer types of 056 held by no folder, written from their callers (VirtualizingPagePanel, Page).
using System;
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
