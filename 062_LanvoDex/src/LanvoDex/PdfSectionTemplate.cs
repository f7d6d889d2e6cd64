// Slice B: the templates of one section (PdfSection.Template), held by no folder; written from PdfSection, which
// reads them like the document's (PdfDocumentTemplate) and asks whether the document's templates and stamps are
// drawn on the section's pages as well.
namespace LanvoDex
{
    /// <summary>
    /// The templates drawn on the pages of a section.
    /// </summary>
    public class PdfSectionTemplate : PdfDocumentTemplate
    {
        public PdfSectionTemplate()
        {
            ApplyDocumentTopTemplate = true;
            ApplyDocumentBottomTemplate = true;
            ApplyDocumentLeftTemplate = true;
            ApplyDocumentRightTemplate = true;
            ApplyDocumentStamps = true;
        }

        public bool ApplyDocumentTopTemplate { get; set; }

        public bool ApplyDocumentBottomTemplate { get; set; }

        public bool ApplyDocumentLeftTemplate { get; set; }

        public bool ApplyDocumentRightTemplate { get; set; }

        public bool ApplyDocumentStamps { get; set; }
    }
}
