/// <summary>
/// Four 16-bit rectangle edges, plus one extra 16-bit Reserved field.
/// </summary>
internal struct ShortRect
{
	public short Left;

	public short Top;

	public short Right;

	public short Bottom;

	public short Reserved;
}
