/// <summary>
/// Holds a float scale and 16-bit font and glyph measurements; Descender and AdvanceWidth are
/// unsigned, and all the others are signed.
/// </summary>
internal struct GlyphMetrics
{
	public float Scale;

	public short Ascender;

	public ushort Descender;

	public short LineGap;

	public ushort AdvanceWidth;

	public short LeftBearing;

	public short RightBearing;

	public short XMin;

	public short YMin;

	public short XMax;

	public short YMax;

	public short Slant;

	public short Weight;
}
