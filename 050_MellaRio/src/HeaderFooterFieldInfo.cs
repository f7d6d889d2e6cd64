/*
 * Holds three independently set values, a field type, a LabelItem format and a text string,
 * through plain getters and setters that do no checking or copying.
 */
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterFieldInfo : FieldBase
{
    private HFFieldType fieldType;
    private LabelItem format;
    private string text;

    internal HFFieldType GetFieldType()
    {
        return fieldType;
    }

    internal void SetFieldType(HFFieldType value)
    {
        fieldType = value;
    }

    internal LabelItem GetFormat()
    {
        return format;
    }

    internal void SetFormat(LabelItem value)
    {
        format = value;
    }

    internal string GetText()
    {
        return text;
    }

    internal void SetText(string value)
    {
        text = value;
    }
}
