using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

// Written from its caller (Cell.ParseFormula ComputeHash): the pixel width of a cell's text in the cell's font, the
// statements of MeasureCellText (TextHelpers.SplitRespectingQuotes.cs) read from a FontInfo2 (the cell format's font) instead of a FontFormat.
internal partial class TextHelpers
{
    internal static int SumCharacterWidths(string text, FontInfo2 font)
    {
        FontStyle style = FontStyle.Regular;
        float size = 10f;
        string fontName = RecordTableEnumerator.b("", 10);
        if (font != null)
        {
            if (font.IsBold())
            {
                style |= FontStyle.Bold;
            }
            if (font.IsItalic())
            {
                style |= FontStyle.Italic;
            }
            if (font.IsStrikeout())
            {
                style |= FontStyle.Strikeout;
            }
            if (font.UnderlineKind() != 0)
            {
                style |= FontStyle.Underline;
            }
            fontName = font.FontName();
            size = (float)font.Size();
        }
        TextMetrics metrics = FontRegistry.aoci(fontName, style, false);
        int width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            width += (int)metrics.MeasureChar(text[i], size);
        }
        return width;
    }
}
