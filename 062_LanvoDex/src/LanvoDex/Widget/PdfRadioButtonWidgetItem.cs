// A button of a loaded radio button list: its value is its "on" appearance state name (what the field's /V names
// when it is selected). Held by no folder; written from its callers (PdfRadioButtonListFieldWidget: constructor
// (field, index, widget dictionary), Value get/set, Selected, Checked; PdfRadioButtonWidgetWidgetItemCollection).
namespace LanvoDex.Widget
{
    public class PdfRadioButtonWidgetItem : PdfStateWidgetItem
    {
        internal PdfRadioButtonWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionary dictionary)
            : base(parent, index, dictionary)
        {
        }

        public string Value
        {
            get { return PdfStateFieldWidget.ReadStateName(this.Dictionary, this.CrossTable); }
            set
            {
                PdfDictionary appearance = this.CrossTable.ResolveObject(this.Dictionary["AP"]) as PdfDictionary;
                string old = this.Value;
                if (appearance != null && old.Length > 0)
                {
                    foreach (string key in new string[] { "N", "D" })
                    {
                        PdfDictionary states = this.CrossTable.ResolveObject(appearance[key]) as PdfDictionary;
                        if (states != null && states.ContainsKey(old))
                        {
                            PdfObject state = states[old];
                            states.Remove(old);
                            states.SetProperty(value, state);
                        }
                    }
                }
                if (this.Checked)
                {
                    this.Dictionary.SetName("AS", value);
                }
                this.Parent.Changed = true;
            }
        }

        /// <summary>Whether this button is the one the field's value (/V) selects.</summary>
        public bool Selected
        {
            get
            {
                PdfName fieldValue = PdfFieldWidget.GetValue(this.Parent.Dictionary, this.CrossTable, "V", true) as PdfName;
                return fieldValue != null && fieldValue.Value == this.Value;
            }
        }
    }
}
