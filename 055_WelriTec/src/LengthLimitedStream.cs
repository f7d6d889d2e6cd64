/*
 * Wraps a stream and caps how many bytes can be read through it. Each read or written chunk is
 * also passed to a ByteBuffer, whose ᜀ() value is reported as Position and checked against the
 * cap. Seeking and setting the length or position throw NotSupportedException. Close closes the
 * wrapped stream only when leaveOpen is false.
 */
using System.IO;

internal class LengthLimitedStream : Stream, System.IDisposable
{
	/// <summary>
	/// Set to -99 by the static constructor. A length equal to it means no cap, and Length then
	/// falls back to the wrapped stream. The public constructors that take a length reject
	/// negatives, so this value only comes from the constructors without one.
	/// </summary>
	private static readonly long unlimitedLength;

	private readonly ByteBuffer buffer;

	private readonly Stream baseStream;

	/// <summary>
	/// Constructors without a leaveOpen argument pass true, so by default Close leaves the wrapped
	/// stream open.
	/// </summary>
	private bool leaveOpen;

	private readonly long length = -99L;

	public LengthLimitedStream(Stream stream)
		: this(true, unlimitedLength, stream)
	{
	}

	public LengthLimitedStream(Stream stream, bool leaveOpen)
		: this(leaveOpen, unlimitedLength, stream)
	{
	}

	public LengthLimitedStream(Stream stream, long length)
		: this(true, length, stream)
	{
		int num = 12;
		if (length < 0)
		{
			throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("", num));
		}
	}

	public LengthLimitedStream(Stream stream, long length, bool leaveOpen)
		: this(leaveOpen, length, stream)
	{
		int num = 13;
		if (length < 0)
		{
			throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("", num));
		}
	}

	/// <summary>
	/// Does no validation. The negative-length checks in the public constructors run after this
	/// body.
	/// </summary>
	private LengthLimitedStream(bool leaveOpen, long length, Stream stream)
	{
		baseStream = stream;
		buffer = new ByteBuffer();
		this.length = length;
		this.leaveOpen = leaveOpen;
	}

	public long GetBufferPosition()
	{
		return buffer.ᜀ();
	}

	public int ReadBufferByte()
	{
		return buffer.ᜁ();
	}

	public bool GetLeaveOpen()
	{
		return leaveOpen;
	}

	public void SetLeaveOpen(bool value)
	{
		leaveOpen = value;
	}

	public override bool CanRead
	{
		get
		{
			return baseStream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return baseStream.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return baseStream.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			if (length == unlimitedLength)
			{
				return baseStream.Length;
			}
			return length;
		}
	}

	public override long Position
	{
		get
		{
			return buffer.ᜀ();
		}
		set
		{
			throw new System.NotSupportedException();
		}
	}

	void System.IDisposable.Dispose()
	{
		Close();
	}

	public override int Read(byte[] data, int offset, int count)
	{
		int toRead = count;
		// Example: with length 10 and buffer.ᜀ() at 7, a request for 8 bytes is cut to 3. Once
		// buffer.ᜀ() reaches 10, every call returns 0. The int cast cannot overflow, because
		// remaining is below count.
		if (length != unlimitedLength)
		{
			if (buffer.ᜀ() >= length)
			{
				return 0;
			}
			long remaining = length - buffer.ᜀ();
			if (remaining < count)
			{
				toRead = (int)remaining;
			}
		}
		int read = baseStream.Read(data, offset, toRead);
		// Only the bytes actually returned reach the buffer. A zero-byte read leaves it untouched.
		if (read > 0)
		{
			buffer.ᜀ(data, offset, read);
		}
		return read;
	}

	public override void Write(byte[] data, int offset, int count)
	{
		if (count > 0)
		{
			buffer.ᜀ(data, offset, count);
		}
		baseStream.Write(data, offset, count);
	}

	public override void Flush()
	{
		baseStream.Flush();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new System.NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new System.NotSupportedException();
	}

	public override void Close()
	{
		// leaveOpen is read at this point, so SetLeaveOpen can still change the outcome until
		// Close runs.
		base.Close();
		if (!leaveOpen)
		{
			baseStream.Close();
		}
	}

	static LengthLimitedStream()
	{
		unlimitedLength = -99L;
	}
}
