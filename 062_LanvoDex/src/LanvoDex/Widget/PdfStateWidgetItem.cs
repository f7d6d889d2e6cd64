// A widget of a check box or radio button field: checked when its appearance state (/AS) is its "on" state (the
// state other than Off of its normal appearances). Held by no folder; written from its callers
// (PdfStateFieldWidget.SetItemChecked / DrawState, PdfCheckBoxWidgetFieldWidget.Checked, PdfRadioButtonListFieldWidget).
namespace LanvoDex.Widget
{
    public class PdfStateWidgetItem : PdfFieldWidgetItem
    {
        internal PdfStateWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionary dictionary)
            : base(parent, index, dictionary)
        {
        }

        public virtual bool Checked
        {
            get
            {
                PdfName state = this.CrossTable.ResolveObject(this.Dictionary["AS"]) as PdfName;
                return state != null && state.Value != "Off";
            }
            set
            {
                string onState = PdfStateFieldWidget.ReadStateName(this.Dictionary, this.CrossTable);
                this.Dictionary.SetName("AS", value && onState.Length > 0 ? onState : "Off");
                this.Parent.Changed = true;
            }
        }
    }
}
