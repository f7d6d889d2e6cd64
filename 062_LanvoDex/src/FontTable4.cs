/// <summary>
/// Holds a version, a glyph count, a flags word and an array of StringRecord tables.
/// </summary>
internal struct FontTable4
{
	public ushort Version;

	public ushort GlyphCount;

	public ushort Flags;

	public StringRecord[] Tables;
}
