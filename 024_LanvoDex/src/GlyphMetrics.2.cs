/// <summary>
/// Holds a glyph's four edges and two advances as ushort values, plus a string label.
/// </summary>
internal struct GlyphMetrics
{
    public ushort Left;

    public ushort Top;

    public ushort Right;

    public ushort Bottom;

    public ushort AdvanceWidth;

    public ushort AdvanceHeight;

    public string Label;
}
