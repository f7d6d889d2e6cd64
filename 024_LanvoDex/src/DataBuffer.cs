/// <summary>
/// Holds a byte array, a block size that starts at 4 and a dirty flag, all exposed as plain
/// settable properties.
/// </summary>
internal class DataBuffer
{
	private byte[] data;

	private int blockSize = 4;

	private bool isDirty;

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public int BlockSize
	{
		get
		{
			return blockSize;
		}
		set
		{
			blockSize = value;
		}
	}

	public bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}
}
