// An option of a loaded list box or combo box (/Opt entry: the text shown and the export value, or one text for
// both). Held by no folder; written from its callers (PdfChoiceWidgetFieldWidget.LoadItems: new
// PdfListWidgetItem(text, value or null, field, crossTable); Value, Text; PdfListWidgetItemCollection).
namespace LanvoDex.Widget
{
    public class PdfListWidgetItem
    {
        private string text;
        private string value;
        private readonly PdfChoiceWidgetFieldWidget field;
        private readonly PdfCrossTable crossTable;

        internal PdfListWidgetItem(string text, string value, PdfChoiceWidgetFieldWidget field, PdfCrossTable crossTable)
        {
            this.text = text ?? string.Empty;
            this.value = value ?? this.text;
            this.field = field;
            this.crossTable = crossTable;
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value ?? string.Empty; }
        }

        public string Value
        {
            get { return this.value; }
            set { this.value = value ?? string.Empty; }
        }
    }
}
