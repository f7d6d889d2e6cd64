/// <summary>
/// Bundles a zero offset and length with a new ContextTable.
/// </summary>
internal class DecoderState
{
	public uint Offset;

	public int Length;

	public ContextTable Table;

	public DecoderState()
	{
		Offset = 0u;
		Length = 0;
		Table = new ContextTable();
	}
}
