// PdfPageBase.Annotations, called by the link programs on pages of loaded and new documents:
// the annotations of the page (the section page's own collection for a new page).
using LanvoDex.Annotations;

namespace LanvoDex
{
    public abstract partial class PdfPageBase
    {
        /// <summary>
        /// Gets the annotations of the page.
        /// </summary>
        public PdfAnnotationCollection Annotations
        {
            get
            {
                PdfNewPage newPage = this as PdfNewPage;
                return newPage != null ? newPage.Annotations : AnnotationsWidget;
            }
        }
    }
}
