// A loaded annotation of a page: a link annotation whose action is a URI (/Subtype /Link, /A /S /URI). Held by no
// folder; the page's annotation collection (024 PdfAnnotationWidgetCollection) builds it from the annotation
// dictionary as it builds the other loaded kinds (PdfRubberStampAnnotationWidget, PdfTextAnnotationWidget); its text,
// bounds, colour and border are read from the dictionary by PdfStyledAnnotationWidget.
using System;
using System.Drawing;

namespace LanvoDex.Annotations
{
    public class PdfUriAnnotationWidget : PdfStyledAnnotationWidget
    {
        internal PdfUriAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable, RectangleF bounds, string text)
            : base(dictionary, crossTable)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
        }
    }
}
