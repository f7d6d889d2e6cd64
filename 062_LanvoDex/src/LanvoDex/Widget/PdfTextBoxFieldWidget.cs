// A text box field of a loaded form: its text is the field value (/V, inherited through /Parent). Held by no
// folder; written from its callers: the loaded form's field collection builds it for text fields
// (new PdfTextBoxFieldWidget(dictionary, crossTable)) and reads Text (PdfFormFieldWidgetCollection.TryGetText).
// Flattened, the text is drawn into the field's bounds on its page with the field's font, colour and quadding.
using System;

namespace LanvoDex.Widget
{
    public class PdfTextBoxFieldWidget : PdfStyledFieldWidget
    {
        internal PdfTextBoxFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable)
        {
        }

        public string Text
        {
            get
            {
                PdfString text = GetValue(this.Dictionary, this.CrossTable, "V", true) as PdfString;
                return text == null ? string.Empty : text.Value;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (this.ReadOnly)
                {
                    return;
                }
                this.Dictionary.SetString("V", value);
                this.Changed = true;
            }
        }

        internal override void Draw()
        {
            base.Draw();
            string text = this.Text;
            if (text.Length > 0 && this.Page != null)
            {
                this.Page.Canvas.DrawString(text, this.Font, this.ForeBrush, this.Bounds, this.StringFormat);
            }
        }
    }
}
