/// <summary>
/// The text run the page renderer draws under the method names 024 GraphicsRenderer.RenderText gives it
/// (024 calls the class GraphicStringHelper; alias in RenamedTypes.Graphics.cs). The setters pair with 062's copy of the
/// same method (PageContentRenderer.DrawGlyph), which sets the properties Font, FontSize, ScalePercent,
/// CharacterSpacing, HorizontalScale, IsJustified, Color, WordSpacing; Draw; XPosition (062's IsHidden, "a line
/// width was set", has no 024 counterpart: 024 passes the Tr fill/stroke flags instead).
/// </summary>
internal partial class StyledText
{
    // The text render mode (Tr) split into its fill and stroke parts by the renderer (024 fillAdjust / clipPending;
    // 024's other copy of the run, TextRun4, holds them as Enabled / IsOutlined); 062's copy has neither.
    private bool fillText;
    private bool clipPending;
    private int textRenderMode;

    internal void SetTextParser(TextOperandParser parser) { Font = parser; }
    internal void SetFontSize(float value) { FontSize = value; }
    internal void SetLineWidth(float value) { ScalePercent = value; }
    internal void SetDashPhase(float value) { CharacterSpacing = value; }
    internal void SetHorizontalScale(float value) { HorizontalScale = value; }
    // The renderer's renderFlag is 062's isStroked (both set from RenderElements(isImage) / ApplyNameTrees(stroked)),
    // which 062 hands the run as IsJustified.
    internal void SetRenderFlag(bool value) { IsJustified = value; }
    internal void SetFillAdjust(bool value) { fillText = value; }
    internal void SetClipPending(bool value) { clipPending = value; }
    internal void SetTextRenderMode(int value) { textRenderMode = value; }
    internal void SetColor(System.Drawing.Color value) { Color = value; }
    internal void SetColorComponents(float value) { WordSpacing = value; }
    // The run's width once drawn: the renderer moves the text position by it before the next run.
    internal float GetAdvance() { return XPosition; }

    // The run's accessors under the names 024 TextOperandParser.GlyphWidths/.ApplyText/.DrawGlyphs/.ProcessTextOperand give them (parameters typed there as
    // TextState/TextRenderState/TextSegment/sprᾝ); each pairs with the property 062's copy reads in the same place
    // (PdfFontHelper.MeasureCharAdvances, RenderFont.GetGlyphWidths, PdfRenderFont.ApplyTextState/DrawText).
    internal float GetHorizontalScaling() { return ScalePercent; }
    internal float GetFontSize() { return FontSize; }
    internal float GetSize() { return FontSize; }
    internal string GetText() { return Text; }
    internal System.Drawing.Color GetColor() { return Color; }
    internal TextOperandParser GetFontParser() { return Font; }
    internal float MeasureText(System.Drawing.Font font, string text) { return MeasureWidth(font, text); }
    internal float ᜎ() { return ScalePercent; }
    internal float ᜁ() { return FontSize; }
    internal string ᜊ() { return Text; }
    internal void ᜄ(string value) { Text = value; }
    internal System.Drawing.Color ᜃ() { return Color; }
    internal TextOperandParser ᜈ() { return Font; }
    internal float ᜇ() { return WordSpacing; }
    internal float ᜅ() { return XPosition; }
    // Fill / stroke the glyph outlines (TextOperandParser.DrawGlyphs); the outline pen takes the run's one colour,
    // the only colour 024's renderer hands the run.
    internal bool ᜄ() { return fillText; }
    internal bool ᜌ() { return clipPending; }
    internal System.Drawing.Color ᜉ() { return Color; }
    internal void ᜀ(float value) { XPosition = value; }
}
