/*
 * Gives a read-only, seekable view of a SourceStream from offset start up to the absolute end
 * offset limit. A limit of long.MaxValue means no end, and Length then follows the source's
 * current size. Read maps the window's own position to source offset start + position and calls
 * the source's positional read. Construction calls zm on the source; Close calls zn once and drops
 * the reference. Clone builds a second window on the same source at the same position, which calls
 * zm again.
 */
using System;
using System.IO;

internal class WindowStream : StreamBase, ICloneable
{
	private SourceStream source;

	private bool disposed;

	private long limit;

	private long position;

	private long start;

	public WindowStream(SourceStream stream, long offset, long length)
	{
		if (stream != null)
		{
			stream.zm();
			this.source = stream;
		}
		this.start = offset;
		this.limit = length;
	}

	private WindowStream(SourceStream stream, long offset, long length, long position)
	{
		if (stream != null)
		{
			stream.zm();
			this.source = stream;
		}
		this.start = offset;
		this.limit = length;
		this.position = position;
	}

	public object Clone()
	{
		this.CheckDisposed();
		return new WindowStream(this.source, this.start, this.limit, this.position);
	}

	/// <summary>
	/// Only the first call runs zn and clears source; later calls just set disposed again.
	/// </summary>
	public override void Close()
	{
		if (this.source != null)
		{
			this.source.zn();
			this.source = null;
		}
		this.disposed = true;
		base.Close();
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	public override void Flush()
	{
		throw new NotSupportedException();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		this.CheckDisposed();
		int total = 0;
		// Nothing is read once position reaches the window length limit - start. For example, with
		// start 100 and limit 150, a read at position 50 returns 0.
		if (this.limit != long.MaxValue && this.position >= this.limit - this.start)
		{
			return total;
		}
		if (count == 0)
		{
			return total;
		}
		// Clamps count to the bytes left. With start 100, limit 150 and position 40, a request for
		// 32 becomes 10.
		if (this.limit != long.MaxValue && count > this.limit - this.start - this.position)
		{
			count = (int)(this.limit - this.start - this.position);
		}
		int read;
		// Loops because the source may return fewer bytes than asked. A 0 return ends the loop, so
		// a short source yields a short total.
		do
		{
			read = this.source.__n5feceb66ffc86f38d952786c(this.start + this.position, buffer, offset, count);
			count -= read;
			offset += read;
			this.position += read;
			total += read;
		}
		while (count != 0 && read != 0);
		return total;
	}

	/// <summary>
	/// Turns offset into an absolute window position. Only negative results throw; positions past
	/// the end are accepted.
	/// </summary>
	public override long Seek(long offset, SeekOrigin origin)
	{
		this.CheckDisposed();
		switch (origin)
		{
		case SeekOrigin.Begin:
			break;
		case SeekOrigin.Current:
			offset += this.position;
			break;
		case SeekOrigin.End:
			offset += this.Length;
			break;
		default:
			throw new ArgumentException("Invalid enumeration value", "origin");
		}
		if (offset < 0L)
		{
			throw new ArgumentOutOfRangeException("offset");
		}
		this.position = offset;
		return this.position;
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	private void CheckDisposed()
	{
		if (this.disposed)
		{
			throw new ObjectDisposedException(base.GetType().FullName);
		}
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	public override bool CanRead
	{
		get
		{
			return !this.disposed;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return !this.disposed;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the raw limit, which is long.MaxValue for an unbounded window, not the length.
	/// </summary>
	internal override long GetLimit()
	{
		this.CheckDisposed();
		return this.limit;
	}

	public override long Length
	{
		get
		{
			this.CheckDisposed();
			if (this.limit != long.MaxValue)
			{
				return this.limit - this.start;
			}
			return this.source.__n5feceb66ffc86f38d952786c() - this.start;
		}
	}

	public override long Position
	{
		get
		{
			this.CheckDisposed();
			return this.position;
		}
		set
		{
			this.CheckDisposed();
			// There is no upper bound check; a position beyond the window only makes later reads
			// return 0 when limit is finite.
			if (value < 0L)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			this.position = value;
		}
	}

	/// <summary>
	/// Returns the window's start offset within the source.
	/// </summary>
	internal override long __n5feceb66ffc86f38d952786c()
	{
		this.CheckDisposed();
		return this.start;
	}

	internal override SinkWriter GetSource()
	{
		this.CheckDisposed();
		return this.source;
	}
}
