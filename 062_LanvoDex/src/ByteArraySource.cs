/*
 * Serves a byte array as a stream source. Each OpenStream call wraps the same array in a new
 * MemoryStream, and a null array reports length 0 and is unavailable.
 */
using System.IO;

internal class ByteArraySource : StreamSource
{
	private readonly byte[] data;

	public ByteArraySource(byte[] data)
	{
		this.data = data;
	}

	public byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	public override Stream OpenStream()
	{
		return new MemoryStream(Data);
	}

	public override long Length()
	{
		if (!IsAvailable())
		{
			return 0;
		}
		return Data.Length;
	}

	public override bool IsAvailable()
	{
		return Data != null;
	}
}
