/// <summary>
/// Plain integer metrics (ascent, descent, line gap, heights, weight, stretch, slant, a
/// left-top-right extent) followed by seven flag bytes and two reserved bytes.
/// </summary>
internal struct FontMetrics3
{
	public int Ascent;

	public int Descent;

	public int LineGap;

	public int XHeight;

	public int CapHeight;

	public int Weight;

	public int Stretch;

	public int Slant;

	public int Left;

	public int Top;

	public int Right;

	public byte Flag0;

	public byte Flag1;

	public byte Flag2;

	public byte Flag3;

	public byte Flag4;

	public byte Flag5;

	public byte Flag6;

	public byte Reserved0;

	public byte Reserved1;
}
