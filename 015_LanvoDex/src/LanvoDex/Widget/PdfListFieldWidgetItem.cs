/*
 * A list-field widget item with no members of its own; its internal constructor only forwards to
 * the base.
 */
namespace LanvoDex.Widget
{
    public class PdfListFieldWidgetItem : PdfFieldWidgetItem
    {
        # region internal内部构造函数
        internal PdfListFieldWidgetItem(PdfStyledFieldWidget A_0, int A_1, PdfResourceMap A_2)
            : base(A_0, A_1, A_2)
        {

        }
        # endregion
    }
}
