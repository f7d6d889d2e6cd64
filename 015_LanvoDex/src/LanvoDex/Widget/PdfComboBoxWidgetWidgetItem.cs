namespace LanvoDex.Widget {
    /// <summary>
    /// Represents a widget item of the <see cref="PdfComboBoxFieldItem"/>
    /// </summary>
    public class PdfComboBoxWidgetWidgetItem : PdfFieldWidgetItem {
        #region construction
        /// <summary>
        /// Initializes a new instance of the PdfComboBoxWidgetWidgetItem class
        /// </summary>
        /// <param name="parent">The parent field of the widget item</param>
        /// <param name="nIndex">The zero-based index of the widget item</param>
        /// <param name="widgetDictionary">The widget dictionary the widget item 
        /// consist of</param>
        internal PdfComboBoxWidgetWidgetItem(PdfStyledFieldWidget parent, int nIndex, PdfObjectDictionary widgetDictionary)
        : base(parent, nIndex, widgetDictionary) {
        }
        #endregion
    }
}
