/// <summary>
/// Appends bytes into an array of fixed size set by the constructor. Data returns the whole array,
/// so Length gives how many bytes are valid.
/// </summary>
internal class ByteWriter
{
	private byte[] buffer;

	private int length;

	public ByteWriter(int capacity)
	{
		this.buffer = new byte[capacity];
	}

	public void Write(byte value)
	{
		byte[] target = this.buffer;
		int index = this.length;
		this.length = index + 1;
		target[index] = value;
	}

	public byte[] Data()
	{
		return this.buffer;
	}

	public int Length()
	{
		return this.length;
	}
}
