/*
 * Stream that forwards every capability check, position and length access, read, write, seek and
 * flush to another BaseStream2 it wraps. The base class is built on the wrapped object's inner
 * stream, but all overridden members call the wrapped object itself.
 */
using System;
using System.IO;

internal class BaseStreamWrapper : BaseStream2
{
	public BaseStreamWrapper(BaseStream2 value) : base(value.GetInnerStream())
	{
		this.stream = value;
	}

	public override bool CanRead
	{
		get
		{
			return this.stream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return this.stream.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return this.stream.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			return this.stream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.stream.Position;
		}
		set
		{
			this.stream.Position = value;
		}
	}

	public override void Flush()
	{
		this.stream.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return this.stream.Read(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return this.stream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		this.stream.SetLength(value);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		this.stream.Write(buffer, offset, count);
	}

	/// <summary>
	/// Base disposal runs only while the wrapped reference is still set, and the reference is then
	/// cleared, so a second call does nothing.
	/// </summary>
	protected override void Dispose(bool A_0)
	{
		if (this.stream != null)
		{
			base.Dispose(A_0);
			this.stream = null;
			GC.SuppressFinalize(this);
		}
	}

	private BaseStream2 stream;
}
