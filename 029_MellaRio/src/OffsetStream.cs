/*
 * Wraps a stream as read-only and reports positions relative to where the wrapped stream stood
 * when it was wrapped. Reads, flushes and capability checks go straight to the wrapped stream.
 */
using System;
using System.IO;


#pragma warning disable 1591
internal class OffsetStream : Stream, IDisposable
{
	private long startOffset;
	private System.IO.Stream baseStream;

	public OffsetStream(System.IO.Stream stream)
	{
		startOffset = stream.Position;
		baseStream = stream;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return baseStream.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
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
			return false;
		}
	}

	public override void Flush()
	{
		baseStream.Flush();
	}

	public override long Length
	{
		get
		{
			// Length is the wrapped stream's full length and is not reduced by the start offset.
			return baseStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return baseStream.Position - startOffset;
		}
		set
		{
			baseStream.Position = startOffset + value;
		}
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		// Only Begin is shifted: with a start of 100, Seek(10, Begin) moves the base stream to 110
		// and returns 10, while Current and End offsets pass through unchanged.
		long target = origin == SeekOrigin.Begin ? startOffset + offset : offset;
		return baseStream.Seek(target, origin) - startOffset;
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	void IDisposable.Dispose()
	{
		this.Close();
	}
	public override void Close()
	{
		base.Close();
	}
}
