/// <summary>
/// Keeps an offset; Read passes A_0 plus that offset to A_1, stores two results, and Depth returns
/// the second.
/// </summary>
internal class DepthRecord
{
	private ushort offset;

	private ushort format;

	private short depth;

	public DepthRecord(ushort A_0)
	{
		offset = A_0;
	}

	public void Read(int A_0, spr⃖ A_1)
	{
		A_1.ᜁ(A_0 + offset);
		format = A_1.ᜊ();
		depth = A_1.ᜄ();
	}

	public short Depth()
	{
		return depth;
	}
}
