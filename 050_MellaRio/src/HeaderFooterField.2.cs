/*
 * Plain data for one header or footer field: its kind, a NamedCellStyle held as Section, and its
 * text, with only simple get and set accessors.
 */
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterField : ModelBase
{
    private HFFieldType fieldType;
    private NamedCellStyle section;
    private string text;

    internal HFFieldType FieldType
    {
        get { return this.fieldType; }
        set { this.fieldType = value; }
    }

    internal NamedCellStyle Section
    {
        get { return this.section; }
        set { this.section = value; }
    }

    internal string Text
    {
        get { return this.text; }
        set { this.text = value; }
    }
}
