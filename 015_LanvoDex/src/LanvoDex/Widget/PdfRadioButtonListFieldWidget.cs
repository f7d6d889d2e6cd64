using LanvoDex.Fields;

namespace LanvoDex.Widget {
    /// <summary>
    /// Represents a widget for a radio button group form field.
    /// </summary>
    public class PdfRadioButtonListFieldWidget : PdfStateFieldWidget {
        /// <summary>
        /// Initializes a new instance of the PdfRadioButtonListFieldWidget
        /// class.
        /// </summary>
        /// <param name="dictionary">The widget dictionary the widget 
        /// consist of.</param>
        /// <param name="crossTable">The cross table the widget belongs to.</param>
        internal PdfRadioButtonListFieldWidget(PdfObjectDictionary dictionary,
            PdfFileWriter crossTable)
            : base(dictionary, crossTable, new PdfRadioButtonWidgetWidgetItemCollection()) {
        }

        /// <summary>
        /// Gets the collection of the RadioButtonsWidget's widget items.
        /// </summary>
        public PdfRadioButtonWidgetWidgetItemCollection WidgetWidgetItems {
            get {
                return this.WidgetItems as
                    PdfRadioButtonWidgetWidgetItemCollection;
            }
        }

        /// <summary>
        /// Gets or sets selected radio button index.
        /// </summary>
        public int SelectedIndex {
            get {
                return GetSelectedIndex();
            }
            set {
                this.SetSelectedIndex(value);
            }
        }

        /// <summary>
        /// Gets or sets the Value associated with selected item.
        /// </summary>
        public string SelectedValue {
            get {
                int index = this.SelectedIndex;
                return (index > -1)
                    ? this.WidgetWidgetItems[index].Value
                        : null;
            }
            set {
                this.SetSelectedIndex(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected item of the group.
        /// </summary>
        public PdfRadioButtonWidgetItem SelectedItem {
            get {
                PdfRadioButtonWidgetItem result = null;
                int index = this.SelectedIndex;
                if (index > -1) {
                    result = this.WidgetWidgetItems[index];
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets default index.
        /// </summary>
        public string Value {
            get {
                return WidgetWidgetItems[DefaultIndex].Value;
            }
            set {
                this.WidgetWidgetItems[DefaultIndex].Value = value;
            }
        }

        internal override PdfStateWidgetItem GetItem(int index, PdfObjectDictionary itemDictionary) {
            PdfRadioButtonWidgetItem result = new PdfRadioButtonWidgetItem(this, index, itemDictionary);
            return result;
        }

        /// <summary>
        /// This method determines selected radio button index.
        /// </summary>
        private int GetSelectedIndex() {
            PdfRadioButtonWidgetWidgetItemCollection items = WidgetWidgetItems;
            int result = -1;
            for (int i = 0, count = items.Count; i < count; i++) {
                PdfRadioButtonWidgetItem item = items[i];
                PdfObjectDictionary widgetDictionary = item.Dictionary;
                PdfName aSValue = PdfFieldWidget.GetDictionaryProperty(
                    widgetDictionary,
                    this.CrossTable,
                    "AS") as PdfName;
                if (widgetDictionary.ContainsName("AS") && PdfName.NotEqual(aSValue, null)) {
                    PdfName aSValueKey = this.CrossTable.WriteObject(widgetDictionary.GetValue("AS")) as PdfName;
                    if (aSValueKey.Encoded() == aSValue.Encoded()) {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This method is used to set a selected radio button index.
        /// </summary>
        private void SetSelectedIndex(int indexArg) {
            int index = -1;
            index = SelectedIndex;
            if (index != indexArg) {
                PdfRadioButtonWidgetWidgetItemCollection items = this.WidgetWidgetItems;
                PdfRadioButtonWidgetItem item = items[indexArg];
                this.SetItemCheckedState(item, PdfStateFieldWidget.ResolveStateName(item.Dictionary, CrossTable), true);
                item.Checked = true;
                string valueName = "V";
                Dictionary.SetNameValue(valueName, item.Value);
                // Change field value.
                this.Dictionary.SetNameValue(valueName, item.Value);
            }
        }

        /// <summary>
        /// This method sets value based on actual value.
        /// </summary>
        private void SetSelectedIndex(string valueArg) {
            PdfFormWidget form = null;
            if (valueArg == null) {
                throw new System.ArgumentNullException();
            } else {
                this.SetItemCheckedState(null, valueArg, true);
                string valueName = "V";
                this.Dictionary.SetNameValue(valueName, valueArg);
                this.Dictionary.SetNameValue(valueName, valueArg);
                System.Collections.Generic.List<string> selectedValues = new System.Collections.Generic.List<string>();
                selectedValues.Add(valueArg);
                form = Form as PdfFormWidget;
                XfaChoiceListField xfaField = null;
                if (form.IsXFAForm) {
                    xfaField = form.XFAForm.getField(Name) as XfaChoiceListField;
						if (xfaField != null) {
							xfaField.SelectedItems = selectedValues;
						}
                }
            }
        }

        internal override void Draw() {
            base.Draw();
            PdfArray2 kids = this.Kids;
            if (kids != null) {
                for (int i = 0; i < kids.ItemCount(); i ++) {
                    PdfRadioButtonWidgetItem host = this.WidgetWidgetItems[i];
                    this.DrawStateAppearance(host.Page.Canvas, (host.Selected) ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked, host);
                }
            } else {
                PdfCheckFieldState state = (this.SelectedIndex != this.DefaultIndex) ? PdfCheckFieldState.Unchecked : PdfCheckFieldState.Checked;
                this.DrawStateAppearance(Page.Canvas, state, null);
            }
        }
    }
}
