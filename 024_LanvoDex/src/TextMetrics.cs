/// <summary>
/// Holds a float width plus 16-bit measurements, where only Height and Stride are unsigned.
/// </summary>
internal struct TextMetrics
{
	public float Width;

	public short OffsetX;

	public ushort Height;

	public short OffsetY;

	public ushort Stride;

	public short Left;

	public short Top;

	public short Right;

	public short Bottom;

	public short Padding;

	public short Spacing;

	public short Baseline;

	public short Advance;
}
