namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the widget items in a <see cref="T:LanvoDex.Widget.PdfComboBoxWidget"/>.
    /// </summary>
    public class PdfComboBoxWidgetWidgetItem : PdfFieldWidgetItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvoDex.Widget.PdfComboBoxWidgetWidgetItem"/> class.
        /// </summary>
        /// <param name="parent">The parent field.</param>
        /// <param name="itemIndex">The item's index.</param>
        /// <param name="widgetItemDictionary">The item's dictionary.</param>
        internal PdfComboBoxWidgetWidgetItem(PdfStyledFieldWidget parent, int itemIndex, PdfDictionary widgetItemDictionary)
            : base(parent, itemIndex, widgetItemDictionary)
        {
        }

        #endregion
    }
}
