/// <summary>
/// Groups the objects for one font's tables into public fields, with no behavior of its own.
/// </summary>
internal class FontTables
{
    #region Fields
    public LanvoDex.General.Paper.Font.Rendering.Renderers.Version1.FD_Glyph_Format GlyphFormat;
    public FontHeaderData Header;
    public CharMapTable CharMap;
    public ItemSearch Metrics;
    public ItemVisitor Glyphs;
    public ItemHandler Post;
    public OffsetTable Offsets;
    public GlyphFormatInfo Extra;
    #endregion
}
