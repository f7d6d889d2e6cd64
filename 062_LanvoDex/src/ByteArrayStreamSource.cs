/*
 * Exposes a byte array as a stream source; each Open yields a new MemoryStream over it, and Clone
 * shares the array.
 */
using System.IO;

internal class ByteArrayStreamSource:StreamSource
{
	private byte[] data;

	private ByteArrayStreamSource()
	{
	}

	public ByteArrayStreamSource(byte[] data)
	{
		this.data = data;
	}

	public override Stream Open()
	{
		return new MemoryStream(data);
	}

	public override object Clone()
	{
		return new ByteArrayStreamSource(data);
	}
}
