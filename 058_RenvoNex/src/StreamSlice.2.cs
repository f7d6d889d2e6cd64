/*
 * A read-only, seekable window onto a shared source, bounded by start and end offsets, where an
 * end of long.MaxValue means the window runs on to whatever length the source reports. Reads
 * translate the slice's own position into start plus position in the source and clip the request
 * to what is left of the window. Clone makes a second slice with the same bounds and current
 * position. Construction calls ow on a non-null source and Close calls ox and drops it, so each
 * slice pairs one call with the other.
 */
using System;
using System.IO;

internal class StreamSlice :
	StreamBase,
	ICloneable
{
	public StreamSlice(SharedStreamSource source, long start, long end)
	{
		if (source != null)
		{
			source.ow();
			this.source = source;
		}
		this.start = start;
		this.end = end;
	}

	private StreamSlice(SharedStreamSource source, long start, long end, long position)
	{
		if (source != null)
		{
			source.ow();
			this.source = source;
		}
		this.start = start;
		this.end = end;
		this.position = position;
	}

	public object Clone()
	{
		ThrowIfDisposed();
		return new StreamSlice(source, start, end, position);
	}

	public override void Close()
	{
		if (source != null)
		{
			source.ox();
			source = null;
		}
		disposed = true;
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
		ThrowIfDisposed();
		int total = 0;
		// A position at or past the window's end reads nothing: with start 100, end 150 and
		// position 50, Read returns 0 at once.
		if (end != long.MaxValue && position >= end - start)
		{
			return total;
		}
		if (count == 0)
		{
			return total;
		}
		// Clips the request to the bytes left: start 100, end 150, position 40 and count 30 become
		// count 10; the cast cannot overflow because the remainder is smaller than an int count.
		if (end != long.MaxValue && count > end - start - position)
		{
			count = (int)(end - start - position);
		}
		int read;
		// Keeps asking the source until the request is filled or a call returns 0, so a short read
		// from the source does not end Read early.
		do
		{
			read = source.__n5feceb66ffc86f38d952786c(start + position, buffer, offset, count);
			count -= read;
			offset += read;
			position += read;
			total += read;
			if (count == 0)
			{
				return total;
			}
		}
		while (read != 0);
		return total;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		ThrowIfDisposed();
		switch (origin)
		{
		case SeekOrigin.Begin:
			break;
		case SeekOrigin.Current:
			offset += position;
			break;
		case SeekOrigin.End:
			offset += Length;
			break;
		default:
			throw new ArgumentException("Invalid enumeration value", "origin");
		}
		// Only negative targets are rejected; seeking past the end is allowed and later Reads
		// return 0.
		if (offset < 0L)
		{
			throw new ArgumentOutOfRangeException("offset");
		}
		position = offset;
		return position;
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	private void ThrowIfDisposed()
	{
		if (disposed)
		{
			throw new ObjectDisposedException(this.GetType().FullName);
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
			return !disposed;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return !disposed;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	internal override long GetEndPosition()
	{
		ThrowIfDisposed();
		return end;
	}

	public override long Length
	{
		get
		{
			ThrowIfDisposed();
			if (end != long.MaxValue)
			{
				return end - start;
			}
			// An open-ended slice takes its length from the source each time, so it follows the
			// source's current value.
			return source.__n5feceb66ffc86f38d952786c() - start;
		}
	}

	public override long Position
	{
		get
		{
			ThrowIfDisposed();
			return position;
		}
		set
		{
			ThrowIfDisposed();
			if (value < 0L)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			position = value;
		}
	}

	internal override long __n5feceb66ffc86f38d952786c()
	{
		ThrowIfDisposed();
		return start;
	}

	internal override StreamHandle GetBaseStream()
	{
		ThrowIfDisposed();
		return source;
	}

	private SharedStreamSource source;

	private bool disposed;

	private long end;

	private long position;

	private long start;
}
