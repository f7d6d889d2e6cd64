/// <summary>
/// Holds bytes in a fixed-capacity array; Add appends at the running count, and Buffer returns the
/// whole backing array, not just the filled part.
/// </summary>
internal class ByteBuffer
{
	private byte[] buffer;

	private int count;

	public ByteBuffer(int capacity)
	{
		buffer = new byte[capacity];
	}

	public void Add(byte value)
	{
		buffer[count++] = value;
	}

	public byte[] Buffer()
	{
		return buffer;
	}

	public int Count()
	{
		return count;
	}
}
