// Written from its callers (the PDF link programs) over PdfPageBase.FindText: finds text on a
// page and returns each match as a PdfTextFragment.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using LanvoDex.General.Find;

namespace LanvoDex.Texts
{
    /// <summary>
    /// Finds text on a page.
    /// </summary>
    public class PdfTextFinder
    {
        private readonly PdfPageBase page;

        public PdfTextFinder(PdfPageBase page)
        {
            if (page == null)
                throw new ArgumentNullException("page");
            this.page = page;
        }

        /// <summary>
        /// Finds every occurrence of the text (case is ignored) on the page.
        /// </summary>
        public List<PdfTextFragment> Find(string text)
        {
            List<PdfTextFragment> fragments = new List<PdfTextFragment>();
            if (string.IsNullOrEmpty(text))
                return fragments;
            // FindText takes a pattern: the text is escaped so it is matched as written.
            PdfTextFindCollection finds = page.FindText(Regex.Escape(text));
            if (finds == null)
                return fragments;
            foreach (PdfTextFind find in finds.Finds)
                fragments.Add(new PdfTextFragment(page, find.MatchText, new RectangleF[] { find.Bounds }));
            return fragments;
        }
    }
}
