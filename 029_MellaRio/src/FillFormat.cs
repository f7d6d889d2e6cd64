// Written from its callers (TextBoxXmlParser reads a text box's style references into it; LineShapeWriter,
// TextBoxShapeWriter and ChartTextAreaWriter.WriteFillProperties write them back; XlsLineShape and XlsTextBoxShape keep
// them by element name): one reference of a shape's style (ECMA-376 Part 1, 20.1.4.2 lnRef/fillRef/effectRef/fontRef):
// its element name, its idx (a number or, for fontRef, major/minor) and the colour it names. Members as the twins fix
// them: the out reader ShapeXmlParser (StyleProperty SetValue on the reference's attribute = jjm(string); SetColor of
// a string and of a read Color = jjl; SetExtraValue = jjo(string)) and the out writers LineShapeWriter.2 and
// TextBoxShapeWriter.2 (GetName/oxy = jjk, GetIndex/oxz = jjl, GetSchemeColor/oyb = jjn, GetPresetColor/oya = jjm,
// GetRgbColor/oyc = jjo). Unset colours are empty or transparent, which the writers skip.
using System.Drawing;

internal class FillFormat
{
    private string name;
    private string index = string.Empty;
    private string schemeColor = string.Empty;
    private Color color = PresetColors.Transparent;
    private string extraColor = string.Empty;

    internal FillFormat(string name)
    {
        this.name = name;
    }

    internal string jjk()
    {
        return name;
    }

    internal string jjl()
    {
        return index;
    }

    internal void jjm(string value)
    {
        index = value;
    }

    internal string jjn()
    {
        return schemeColor;
    }

    internal void jjl(string value)
    {
        schemeColor = value;
    }

    internal Color jjm()
    {
        return color;
    }

    internal void jjl(Color value)
    {
        color = value;
    }

    internal string jjo()
    {
        return extraColor;
    }

    internal void jjo(string value)
    {
        extraColor = value;
    }
}
