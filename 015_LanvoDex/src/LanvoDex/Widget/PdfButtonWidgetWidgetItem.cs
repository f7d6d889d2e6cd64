/*
 * Button widget item with no members of its own; it passes field, index and dictionary straight to
 * PdfFieldWidgetItem.
 */
using LanvoDex;

namespace LanvoDex.Widget
{
    public class PdfButtonWidgetWidgetItem : PdfFieldWidgetItem
    {
        internal PdfButtonWidgetWidgetItem(PdfStyledFieldWidget field, int index, PdfObjectDictionary dictionary)
            : base(field, index, dictionary)
        {
        }
    }
}
