/// <summary>
/// Bundles a RectangleConverter source, an integer index and a Buffer2 payload.
/// </summary>
internal struct EntryHeader
{
	public RectangleConverter Source;

	public int Index;

	public Buffer2 Payload;
}
