// A loaded annotation of a page: a link annotation over text whose action is a URI and whose border is drawn
// (GetWidgetType: TextWebLinkAnnotation). Held by no folder; the page's annotation collection (024
// PdfAnnotationWidgetCollection) builds it from the annotation dictionary as it builds the other loaded kinds
// (PdfRubberStampAnnotationWidget, PdfTextAnnotationWidget); its text, bounds, colour and border are read from the
// dictionary by PdfStyledAnnotationWidget.
using System;
using System.Drawing;

namespace LanvoDex.Annotations
{
    public class PdfTextWebLinkAnnotationWidget : PdfStyledAnnotationWidget
    {
        internal PdfTextWebLinkAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable, string text)
            : base(dictionary, crossTable)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
        }
    }
}
