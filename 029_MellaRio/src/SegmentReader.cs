/// <summary>
/// Reads bytes one after another from a window of a buffer: Reset sets the buffer, the start offset
/// and the length, and each Read copies bytes at the current offset and then advances that offset.
/// </summary>
internal class SegmentReader
{
	private uint length;

	private uint offset;

	private byte[] data;

	public SegmentReader()
	{
		offset = 0u;
		data = null;
	}

	public void Reset(byte[] buffer, ushort start, uint end)
	{
		data = buffer;
		offset = start;
		length = end - start;
	}

	public uint GetLimit()
	{
		return length + offset;
	}

	public uint Read(byte[] target, int targetIndex, uint count)
	{
		System.Array.Copy(data, (int)offset, target, targetIndex, (int)count);
		offset += count;
		return count;
	}

	public uint Skip(byte[] target, ushort start, ushort count)
	{
		return 0u;
	}
}
