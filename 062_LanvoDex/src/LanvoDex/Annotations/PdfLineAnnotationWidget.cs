// A loaded annotation of a page: a line annotation (/Subtype /Line). Held by no folder; the page's annotation
// collection (024 PdfAnnotationWidgetCollection) builds it from the annotation dictionary as it builds the other
// loaded kinds (PdfRubberStampAnnotationWidget, PdfTextAnnotationWidget); its text, bounds, colour and border are
// read from the dictionary by PdfStyledAnnotationWidget.
using System;
using System.Drawing;

namespace LanvoDex.Annotations
{
    public class PdfLineAnnotationWidget : PdfStyledAnnotationWidget
    {
        internal PdfLineAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable, RectangleF bounds, string text)
            : base(dictionary, crossTable)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
        }
    }
}
