/*
 * Wraps one widget dictionary of a combo box field and adds nothing to the base item beyond its
 * constructor.
 */
using LanvoDex;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the PdfComboBoxWidgetWidgetItem class.
    /// </summary>
    public class PdfComboBoxWidgetWidgetItem : PdfFieldWidgetItem
    {
        internal PdfComboBoxWidgetWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionary itemDictionary)
            : base(parent, index, itemDictionary)
        { }
    }
}
