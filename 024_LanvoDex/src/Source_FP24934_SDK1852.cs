#if LANVODEX_024_UNNAMED_INTERFACES // FontTableSet: named by no compiled file, on types held nowhere (FontMaxpTable, FontOffsetTable)
internal class FontTableSet
{
	public LanvoDex.General.Paper.Font.Rendering.Renderers.Version1.FD_Glyph_Format GlyphFormat;

	public RenderingOptions HeaderTable;

	public FontMaxpTable MaxpTable;

	public FontGlyphTable HeadTable;

	public ResolveCallback PostTable;

	public FontOffsetTable OffsetTable;

	public CharBufferHandler CmapTable;

	public GlyphDescriptor NameTable;

	public FontTableSet()
	{
	}
}
#endif
internal class FloatComparer
{
	public static bool AreEqualWithin(double value, double target, double tolerance)
	{
		if (value == target)
		{
			return true;
		}
		if (value < target && value > target - tolerance)
		{
			return true;
		}
		if (value > target)
		{
			return value < target + tolerance;
		}
		return false;
	}
}
