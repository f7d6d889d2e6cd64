/// <summary>
/// Pairs a RectangleConverter header with a uint count and a NativePoint array.
/// </summary>
internal struct PixelBlock
{
	public RectangleConverter Header;

	public uint Count;

	public NativePoint[] Entries;
}
