/*
 * Wraps one widget dictionary of a text box field. The constructor only forwards the parent, index
 * and dictionary to the base item.
 */
using LanvoDex;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the PdfTexBoxWidgetItem class.
    /// </summary>
    public class PdfTexBoxWidgetItem : PdfFieldWidgetItem
    {
        internal PdfTexBoxWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionary itemDictionary)
            : base(parent, index, itemDictionary)
        { }
    }
}
