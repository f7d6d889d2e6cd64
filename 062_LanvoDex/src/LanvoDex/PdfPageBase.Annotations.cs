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

        // 024 PdfAnnotationWidgetCollection's name (DoRemove/DoRemoveAt/Clear) for 062 PdfPageBase.Resources's AddAnnotation, which is
        // the same method as 015/024 PdfPageBase.SyncAnnotationDictionary step for step: the annotation (and its popup) taken out
        // of the page's /Annots.
        internal void SyncAnnotationDictionary(PdfAnnotation annotation)
        {
            AddAnnotation(annotation);
        }
    }
}
