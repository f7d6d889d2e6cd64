// The section (015 copy) under the names the 062 page and section-collection code calls, each at the same place
// as the member forwarded to: PdfNewPage.ImportLayers/Restore (HasTemplate/AddTemplate = HasTemplateElements/
// DrawTemplates, same arguments), page and annotation bounds (GetActualBounds/GetActualLocation = GetContentBounds/
// OffsetPoint), the page transition written on save (Transition = ResolveTransition), and PdfSectionCollection's
// ArrangeSections/FinalizeSections (015 PrepareSections/ForEachSection: AttachPages/DetachPages).
using System.Drawing;

namespace LanvoDex
{
    public partial class PdfSection
    {
        internal bool HasTemplate(PdfNewDocument document, PdfNewPage page, bool foreground)
        {
            return HasTemplateElements(document, page, foreground);
        }

        internal void AddTemplate(PdfNewPage page, PdfPageLayer layer, PdfNewDocument document, bool foreground)
        {
            DrawTemplates(page, layer, document, foreground);
        }

        internal RectangleF GetActualBounds(PdfPageBase page, bool accountMargins)
        {
            return GetContentBounds(page, accountMargins);
        }

        internal RectangleF GetActualBounds(PdfDocumentBase document, PdfPageBase page, bool accountMargins)
        {
            return GetPageBounds(document, page, accountMargins);
        }

        internal PointF GetActualLocation(PdfPageBase page, PointF location)
        {
            return OffsetPoint(page, location);
        }

        internal PdfPageTransition Transition
        {
            get { return ResolveTransition(); }
        }

        internal void Arrange()
        {
            AttachPages();
        }

        internal void Complete()
        {
            DetachPages();
        }
    }
}
