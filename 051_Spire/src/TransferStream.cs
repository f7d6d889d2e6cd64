/*
 * Abstract stream that adds chunked write and read methods and copies another stream into itself
 * in blocks.
 */
using System.IO;

internal abstract class TransferStream : Stream
{
	public abstract int WriteChunk(byte[] buffer, int count);

	public abstract int ReadChunk(byte[] buffer, int offset);

	public TransferStream()
	{
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return 0;
	}

	/// <summary>
	/// An n of 0 copies the whole source from its start. Blocks are capped at 61440 bytes, so
	/// 100000 bytes go as 61440 then 38560.
	/// </summary>
	public long CopyFrom(Stream s, long n)
	{
		long length = 0;
		int bufferSize = 0;
		int byteCount = 0;
		byte[] buffer = null;

		if (n == 0)
		{
			s.Position = 0;
			n = s.Length;
		}

		length = n;

		if (n <= 61440)
		{
			bufferSize = (int)n;
		}
		else
		{
			bufferSize = 61440;
		}

		buffer = new byte[bufferSize];

		while (n != 0)
		{
			if (n <= bufferSize)
			{
				byteCount = (int)n;
			}
			else
			{
				byteCount = bufferSize;
			}

			s.Read(buffer, 0, byteCount);
			Write(buffer, 0, byteCount);
			n -= byteCount;
		}

		return length;
	}
}
