/// <summary>
/// Mutable value bundling a glyph's index, names, bounds, advance, codes and scaling. IsCondensed
/// tests bit 1 of Flags and IsWide tests bit 2.
/// </summary>
internal struct GlyphMetrics2
{
	public int Index;

	public bool IsDefault;

	public bool IsCompact;

	public IntRectangle Origin;

	public bool IsFixed;

	public float Advance;

	public string Name;

	public string Label;

	internal string Tag;

	public float Left;

	public float Top;

	public float Right;

	public float Bottom;

	public float Width;

	public float Height;

	public float Depth;

	public ushort Weight;

	public short Offset;

	public int[] Codes;

	public int Flags;

	public float Scale;

	public float Skew;

	public bool IsWide()
	{
		// Flags 3 is both wide and condensed.
		return (Flags & 2) != 0;
	}

	public bool IsCondensed()
	{
		return (Flags & 1) != 0;
	}
}
