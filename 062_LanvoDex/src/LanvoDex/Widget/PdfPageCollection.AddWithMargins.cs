// Written from its caller (PdfBookletCreator: Pages.Add(size, PageSettings.Margins)): a page of the size and margins added at the end.
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    public partial class PdfPageCollection
    {
        /// <summary>
        /// Creates a page of the size with the margins, adds it at the end and returns it.
        /// </summary>
        public PdfPageBase Add(SizeF size, PdfMargins margins)
        {
            PdfPageSettings settings = (PdfPageSettings)document.PageSettings.Clone();
            settings.Size = size;
            settings.Margins = margins;
            return document.Sections.Add(settings).Pages.Add();
        }
    }
}
