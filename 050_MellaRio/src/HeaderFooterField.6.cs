/*
 * Holds one header or footer field as a plain data record: its field type, the run that supplies
 * its style, and its text, each exposed through an unvalidated property.
 */
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterField : FieldBase
{
    internal HFFieldType FieldType
    {
        get
        {
            return this.fieldType;
        }
        set
        {
            this.fieldType = value;
        }
    }

    internal RichTextRun Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    internal string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    private HFFieldType fieldType;

    private RichTextRun style;

    /// <summary>
    /// Stays null until set, because no setter checks its input.
    /// </summary>
    private string text;
}
