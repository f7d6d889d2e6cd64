// Slice B: the page import the document classes call on their page collection (LoadedDocument.ClonePage and its
// copies: Pages.Add(sourceDocument, page, destinations)), held by no folder. Written like the new document's
// ClonePage (062 PdfNewDocument): a page of the source page's size is added to this document and the source
// page is drawn on it as a template; its annotations are not copied, so no destinations are collected.
using System.Collections.Generic;
using System.Drawing;

namespace LanvoDex.Widget
{
    public partial class PdfPageCollection
    {
        internal PdfPageBase Add(PdfDocumentBase source, PdfPageBase page, List<PdfArray> destinations)
        {
            if (source == null)
                throw new System.ArgumentNullException("source");
            if (page == null)
                throw new System.ArgumentNullException("page");
            PdfPageSettings settings = (PdfPageSettings)document.PageSettings.Clone();
            settings.Size = page.Size;
            PdfNewPage newPage = document.Sections.Add(settings).Pages.Add();
            newPage.Canvas.DrawTemplate(page.CreateTemplate(), PointF.Empty);
            return newPage;
        }
    }
}
