/*
 * Stores a header or footer field's type, its named style and its label through paired getter and
 * setter methods. It adds these to the empty FieldBase.
 */
using MellaRio.Conversion.Element.HeaderFooter;

class HeaderFooterField : FieldBase
{
    private HFFieldType fieldType;
    private NamedStyle style;
    private string label;
    internal HFFieldType FieldType() { return fieldType; }
    internal void FieldType(HFFieldType value) { fieldType = value; }
    internal NamedStyle Style() { return style; }
    internal void Style(NamedStyle value) { style = value; }
    internal string Label() { return label; }
    internal void Label(string value) { label = value; }
}
