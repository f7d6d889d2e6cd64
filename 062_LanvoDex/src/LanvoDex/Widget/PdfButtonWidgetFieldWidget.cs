// A push button of a loaded form: a button field without a value (field flag Pushbutton), kept with its own
// appearance. Held by no folder; written from its caller, the loaded form's field collection
// (new PdfButtonWidgetFieldWidget(dictionary, crossTable) for push buttons).
namespace LanvoDex.Widget
{
    public class PdfButtonWidgetFieldWidget : PdfStyledFieldWidget
    {
        internal PdfButtonWidgetFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable)
        {
        }
    }
}
