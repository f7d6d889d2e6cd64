/// <summary>
/// Groups a glyph format, metrics, outline and program handlers, a font table and a header on top
/// of BaseEntry.
/// </summary>
class FontTableEntry : BaseEntry
{
    public LanvoDex.General.Paper.Font.Rendering.Renderers.Version1.FD_Glyph_Format GlyphFormat;
    
    public ComparisonHandler Metrics;
    
    public DataReceivedHandler Outline;
    
    public CharReadHandler Program;
    
    public FontTable Table;
    
    public FontHeader Header;
}
