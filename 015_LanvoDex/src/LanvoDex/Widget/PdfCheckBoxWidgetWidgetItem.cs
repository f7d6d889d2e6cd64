namespace LanvoDex.Widget {
    /// <summary>
    /// Represents a widget item of the <see cref="PdfCheckBoxWidgetFieldWidget"/>
    /// </summary>
    public class PdfCheckBoxWidgetWidgetItem : PdfStateWidgetItem {
        #region construction
        /// <summary>
        /// Initializes a new instance of the PdfCheckBoxWidgetWidgetItem class
        /// </summary>
        /// <param name="parent">The parent field of the widget item</param>
        /// <param name="index">The zero-based index of the widget item</param>
        /// <param name="widgetDictionary">The widget dictionary the widget item 
        /// consist of</param>
        internal PdfCheckBoxWidgetWidgetItem(PdfStyledFieldWidget parent, int index, PdfObjectDictionary widgetDictionary)
            : base(parent, index, widgetDictionary) {
        }
        #endregion

        private void SetChecked(bool check) {
            bool checkedArg = check;
            string value = PdfStateFieldWidget.ResolveStateName(Dictionary, CrossTable);
            
            if (checkedArg) {
                ((PdfCheckBoxWidgetFieldWidget)Parent).SetItemCheckedState(this, value, check);
                Parent.Dictionary.SetNameValue("V", value);
                Dictionary.PutEntry("AS", new PdfName(value));
            } else {
                PdfName parentFormFieldValue = PdfFileWriter.ResolveObject(Parent.Dictionary.GetValue("V")) as PdfName;
                if (PdfName.NotEqual(parentFormFieldValue, null) && value == parentFormFieldValue.Encoded()) {
                    // Clear the field value when this checkbox held it.
                    Parent.Dictionary.RemoveName("V");
                }
                Dictionary.PutEntry("AS", new PdfName("Off"));
            }
            Parent.Changed = true;
        }        
    }
}
