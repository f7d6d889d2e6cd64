// Two fields of TextOperandParser.cs under the names the parts TextOperandParser.4-.14 and _10 use: the font dictionary
// (fontSource; TextOperandParser.cs holds it as fontDictionary, set by the constructor; BindFontContext "sets the font
// dictionary" through fontSource) and the simple font's encoding (currentEncoding; TextOperandParser.cs declares it as
// charEncoding, ActionBase, the type CreateEncoding returns, and uses it nowhere else).
internal partial class TextOperandParser
{
    private PdfDictionary fontSource
    {
        get { return fontDictionary; }
        set { fontDictionary = value; }
    }

    private ActionBase currentEncoding
    {
        get { return charEncoding; }
        set { charEncoding = value; }
    }
}
