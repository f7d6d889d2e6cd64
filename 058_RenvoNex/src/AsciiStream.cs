/*
 * Checks write arguments and rejects any byte above 127 before passing data to the wrapped stream,
 * so only 7-bit ASCII reaches it through Write or BeginWrite; reads and all other members fall
 * through to StreamWrapper unchanged.
 */
using System;
using System.IO;

/// <summary>
/// A wrapper stream that only accepts 7-bit ASCII data when writing.
/// </summary>
internal class AsciiStream : StreamWrapper
{
	internal AsciiStream(Stream source) : base(source)
	{
	}

	public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
	{
		if(buffer == null)
			throw new ArgumentNullException("buffer");
		if(offset < 0)
			throw new ArgumentOutOfRangeException("offset");
		// Offset must be strictly below the buffer length, so an empty buffer or an offset at the
		// end throws even when count is zero.
		if(offset < buffer.Length)
		{
			if(offset + count <= buffer.Length)
			{
				// Scanning the whole range first means nothing is written when any byte fails.
				CheckValidData(buffer, offset, count);
				return base.BeginWrite(buffer, offset, count, callback, state);
			}
			throw new ArgumentOutOfRangeException("count");
		}
		throw new ArgumentOutOfRangeException("offset");
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if(buffer == null)
			throw new ArgumentNullException("buffer");
		if(offset < 0)
			throw new ArgumentOutOfRangeException("offset");
		if(offset < buffer.Length)
		{
			if(offset + count <= buffer.Length)
			{
				CheckValidData(buffer, offset, count);
				base.Write(buffer, offset, count);
				return;
			}
			throw new ArgumentOutOfRangeException("count");
		}
		throw new ArgumentOutOfRangeException("offset");
	}

	private static void CheckValidData(byte[] buffer, int offset, int count)
	{
		for(int i = offset; i < offset + count; i++)
		{
			// Any byte from 128 up, such as 0x80, fails.
			if(buffer[i] > sbyte.MaxValue)
				throw new FormatException("Invalid character.");
		}
	}
}
