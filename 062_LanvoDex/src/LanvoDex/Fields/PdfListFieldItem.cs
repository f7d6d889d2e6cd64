// An option of a list box or combo box field (ISO 32000-1 12.7.4.4, /Opt): the text shown and the export value,
// written as the two-element array [export value, text] (the text when no export value is given). Held by no folder; written from its callers:
// PdfListFieldItemCollection (Add/Insert put the item's /Opt entry, IProvider2.Content(), into the field's array),
// PdfListBoxWidgetFieldWidget (new PdfListFieldItem(text, value)), FormFieldPainter.DrawListItems (Text, Value).
namespace LanvoDex.Fields
{
    public class PdfListFieldItem : IProvider2
    {
        private readonly PdfArray option = new PdfArray();
        private string text;
        private string value;

        public PdfListFieldItem(string text, string value)
        {
            this.option.Add(new PdfString(string.Empty));
            this.option.Add(new PdfString(string.Empty));
            this.Text = text;
            this.Value = value;
        }

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                this.option.RemoveAt(1);
                this.option.Insert(1, new PdfString(value ?? string.Empty));
                if (this.value == null)
                {
                    this.option.RemoveAt(0);
                    this.option.Insert(0, new PdfString(value ?? string.Empty));
                }
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                this.option.RemoveAt(0);
                this.option.Insert(0, new PdfString(value ?? this.text ?? string.Empty));
            }
        }

        PdfObject IProvider2.Content()
        {
            return this.option;
        }
    }
}
