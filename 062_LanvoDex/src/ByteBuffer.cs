/// <summary>
/// Writes bytes into an attached array from a start offset while counting down the free space. At
/// zero, the subclass's HasSpace decides whether writing continues. Attach must run before any
/// write.
/// </summary>
internal abstract class ByteBuffer
{
	private byte[] buffer;

	private int position;

	private int remaining;

	public abstract void Flush();

	public abstract bool HasSpace();

	public abstract void Close();

	public virtual bool TryWriteByte(int value)
	{
		buffer[position] = (byte)value;
		position++;
		remaining--;
		if (remaining != 0)
		{
			return true;
		}
		return HasSpace();
	}

	protected void Attach(byte[] data, int offset)
	{
		buffer = data;
		remaining = data.Length - offset;
		position = offset;
	}

	protected int Remaining()
	{
		return remaining;
	}
}
