using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Render.Font;

/// <summary>
/// The font resource under the names 062's copy gives its members (062 FontTool.cs, FontTextDecoder.cs,
/// FontResolver.3.cs, LanvoDex.Asp.3.cs PdfRenderFont, LanvoDex.General.Render.Font.PDFFontViewer.cs
/// PdfFontHelper: parts of the same class under other names, not compiled), which the 062 callers use
/// (StyledText, PdfPageBase text extraction). Each forwards to the 024 member in the same place of the copy.
/// </summary>
internal partial class TextOperandParser
{
    internal PDFFontViewer fontViewer
    {
        get { return FontViewer; }
        set { FontViewer = value; }
    }

    internal bool IsReady
    {
        get { return IsLoaded; }
        set { IsLoaded = value; }
    }

    internal PDFFontDescriptor Descriptor
    {
        get { return FontDescriptor; }
        set { FontDescriptor = value; }
    }

    internal float[] Widths
    {
        get { return GlyphWidths; }
        set { GlyphWidths = value; }
    }

    public bool NeedsRefresh
    {
        get { return IsCompleted; }
        set { IsCompleted = value; }
    }

    internal List<char> UsedCharacters
    {
        get { return SourceChars; }
        set { SourceChars = value; }
    }

    // 062 IsResolved/SetResolved = 024 GetIsLoaded/SetIsLoaded (062 ResolveFontName tests IsResolved() where 024 DecodeOperand tests GetIsLoaded()).
    internal bool IsResolved() { return GetIsLoaded(); }

    // 062 HasMatchingFontName: the font's encoding name ends in the vertical suffix (the renderer then advances along y).
    internal bool IsVertical() { return HasFontFileSuffix(); }

    public void InitializeFontData() { LoadFontData(); }

    public Font GetFontWithRefresh(float emSize, bool resolved) { return LoadFont(emSize, resolved); }

    public Font ResolveFont(float emSize) { return FindFont(emSize); }

    public Font ResolveFontWithFallback(float emSize) { return GetOrCreateFont(emSize); }

    internal string ResolveFontName(string text, string bytes, bool convertChars) { return DecodeOperand(text, bytes, convertChars); }

    internal string ResolveFontString(string text, string bytes, bool convertChars) { return NormalizeOperand(text, bytes, convertChars); }

    internal string NormalizeWhitespace(string text) { return ReplaceSpecialSequence(text); }

    public double MeasureStringLength(string text, float fontSize, float scaling) { return MeasureStringWidth(text, fontSize, scaling); }

    // 062 DecodeTextOperand (one offset out); 024's copy also gives the vertical offset.
    public string DecodeText(string fontName, string operand, out float horizontalOffset)
    {
        float verticalOffset;
        return ParseOperandWithOffsets(fontName, operand, out horizontalOffset, out verticalOffset);
    }

    public string ᜀ(string fontName, string operand, out float horizontalOffset)
    {
        return DecodeText(fontName, operand, out horizontalOffset);
    }

    public string ᜀ(string fontName, string operand, out float offset, out List<string> positions, out List<float> separatedPositions)
    {
        return ParseTextOperand(fontName, operand, out offset, out positions, out separatedPositions);
    }

    // 062 StyledText's calls (RenderFont/PdfRenderFont/PdfFontHelper names) -> the 024 methods taking the run.
    internal void ApplyTextState(GraphicsRenderer renderer, StyledText text, Graphics graphics) { ApplyType3Font(renderer, text, graphics); }
    internal void DrawText(GraphicsRenderer renderer, StyledText text, Graphics graphics, PointF origin) { DrawGlyphs(renderer, text, graphics, origin); }
    internal float MeasureCharAdvances(GraphicsRenderer renderer, StyledText text, string value, int offset) { return (float)MeasureGlyphsWidth(renderer, text, value, offset); }
    // 024 TextOperandParser.DrawGlyphs asks the run's font leq() where 062 PdfRenderFont.DrawText asks text.Font.IsReady().
    internal bool leq() { return IsReady; }
    internal void BuildEncoding(string codes, string text, PdfFontCache fontCache) { MapCharacters(codes, text, fontCache); }
}
