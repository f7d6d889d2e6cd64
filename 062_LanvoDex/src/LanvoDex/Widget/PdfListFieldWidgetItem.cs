/*
 * List-field widget item adding nothing to its base; parent, index and widget dictionary pass
 * straight through.
 */
using System.Xml.XPath;

namespace LanvoDex.Widget
{
    public class PdfListFieldWidgetItem : PdfFieldWidgetItem
    {
        internal PdfListFieldWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionaryObject widget)
            : base(parent, index, widget)
        {

        }
    }
}
