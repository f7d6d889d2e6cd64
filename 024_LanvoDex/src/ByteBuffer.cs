/// <summary>
/// Fixed-capacity byte sink; Write appends at the current length and throws
/// IndexOutOfRangeException once capacity is full.
/// </summary>
internal class ByteBuffer
{
	private byte[] _buffer;

	private int _length;

	public ByteBuffer(int capacity)
	{
		_buffer = new byte[capacity];
	}

	public void Write(byte value)
	{
		_buffer[_length++] = value;
	}

	public byte[] Buffer
	{
		get
		{
			return _buffer;
		}
	}

	public int Length
	{
		get
		{
			return _length;
		}
	}
}
