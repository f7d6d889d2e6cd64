/// <summary>
/// Holds eight unsigned 16-bit values and has no behavior of its own.
/// </summary>
internal struct GlyphMetrics
{
	public ushort Value1;

	public ushort Value2;

	public ushort Value3;

	public ushort Value4;

	public ushort Value5;

	public ushort Value6;

	public ushort Value7;

	public ushort Value8;
}
