/*
 * Holds one header or footer field: its kind, its text and the named style for its font.
 */
using MellaRio.Conversion.Element.HeaderFooter;

internal class FieldBase
{
}

internal class HeaderFooterField : FieldBase
{
    #region property

    public HFFieldType FieldType
    {
        get;
        set;
    }

    public NamedStyle Font
    {
        get;
        set;
    }

    public string Text
    {
        get;
        set;
    }

    #endregion
}
