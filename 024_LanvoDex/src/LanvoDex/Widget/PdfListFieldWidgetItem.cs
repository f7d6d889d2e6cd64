/*
 * Wraps one list-field widget entry, passing widget, index and dictionary unchanged to the base
 * item.
 */
namespace LanvoDex.Widget
{
    public class PdfListFieldWidgetItem : PdfFieldWidgetItem
    {
        internal PdfListFieldWidgetItem(PdfStyledFieldWidget widget, int index, PdfDictionary dictionary)
            : base(widget, index, dictionary)
        {
        }
    }
}
