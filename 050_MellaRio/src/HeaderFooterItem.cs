/*
 * Stores one header or footer field entry: its field type, a HeaderFooterText object and a string
 * value, each read and written through a Get/Set pair with no checks. It derives from ModelBase,
 * which adds nothing beyond a constructor.
 */
using MellaRio.Conversion.Element.HeaderFooter;

/// <summary>
/// Holds a header/footer field entry.
/// </summary>
internal class HeaderFooterItem : ModelBase
{
    #region  Fileds

    HFFieldType type;
    HeaderFooterText text;
    string value;
    #endregion


    internal HFFieldType GetFieldType()
    {
        return type;
    }

    internal void SetFieldType(HFFieldType fieldType)
    {
        type = fieldType;
    }

    internal HeaderFooterText GetText()
    {
        return text;
    }

    internal void SetText(HeaderFooterText fieldText)
    {
        text = fieldText;
    }

    internal string GetValue()
    {
        return value;
    }

    internal void SetValue(string fieldValue)
    {
        value = fieldValue;
    }

}
