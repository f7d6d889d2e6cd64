// A loaded annotation of a page: a pop-up annotation (/Subtype /Popup; PdfPageBase.RemoveAnnotation also drops the
// pop-ups that name the removed annotation as /Parent). Held by no folder; the page's annotation collection (024
// PdfAnnotationWidgetCollection) builds it from the annotation dictionary as it builds the other loaded kinds
// (PdfRubberStampAnnotationWidget, PdfTextAnnotationWidget); its text, bounds, colour and border are read from the
// dictionary by PdfStyledAnnotationWidget.
using System;
using System.Drawing;

namespace LanvoDex.Annotations
{
    public class PdfPopupAnnotationWidget : PdfStyledAnnotationWidget
    {
        internal PdfPopupAnnotationWidget(PdfDictionary dictionary, PdfCrossTable crossTable, RectangleF bounds, string text)
            : base(dictionary, crossTable)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
        }
    }
}
