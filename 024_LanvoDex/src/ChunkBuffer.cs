/// <summary>
/// Holds a byte tag, a stored length and a zero-filled array of the given size; the length is not
/// checked against that size.
/// </summary>
internal class ChunkBuffer
{
	private byte tag;

	private int length;

	private byte[] data;

	internal ChunkBuffer(byte tag, int length, int size)
	{
		this.tag = tag;
		this.length = length;
		data = new byte[size];
	}

	public byte GetTag()
	{
		return tag;
	}

	public int GetLength()
	{
		return length;
	}

	public byte[] GetData()
	{
		return data;
	}
}
