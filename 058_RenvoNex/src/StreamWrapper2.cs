/*
 * Forwards every Stream operation to a wrapped stream and adds cloning for read-only streams.
 * Closing drops the wrapped reference, after which CanRead, CanSeek and CanWrite report false.
 * Clone returns a new wrapper around a clone of the inner stream.
 */
using System;
using System.IO;

internal sealed class StreamWrapper2 : StreamCopier2, ICloneable
{
	private Stream stream;

	public StreamWrapper2(Stream stream)
		: base()
	{
		this.stream = stream;
	}

	/// <summary>
	/// A repeat Close finds the reference already null and returns without calling base.Close
	/// again.
	/// </summary>
	public override void Close()
	{
		if (this.stream == null)
		{
			return;
		}

		this.stream = null;
		base.Close();
	}

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	public override void Flush()
	{
		this.CheckState();
		this.stream.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		this.CheckState();
		return this.stream.Read(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		this.CheckState();
		return this.stream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		this.CheckState();
		this.stream.SetLength(value);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		this.CheckState();
		this.stream.Write(buffer, offset, count);
	}

	public override bool CanRead
	{
		get
		{
			if (this.stream == null)
			{
				return false;
			}
			return this.stream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			if (this.stream != null)
			{
				return this.stream.CanSeek;
			}
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			if (this.stream != null)
			{
				return this.stream.CanWrite;
			}
			return false;
		}
	}

	public override long Length
	{
		get
		{
			this.CheckState();
			return this.stream.Length;
		}
	}

	public override long Position
	{
		get
		{
			this.CheckState();
			return this.stream.Position;
		}
		set
		{
			this.CheckState();
			this.stream.Position = value;
		}
	}

	private void CheckState()
	{
	}

	/// <summary>
	/// Only non-writable streams can be cloned. If the inner stream is not ICloneable, it must be
	/// seekable, or NotSupportedException is thrown. A seekable stream is first replaced, for the
	/// rest of this wrapper's life, by a NonDisposingStream around it, and that wrapper is cloned
	/// instead.
	/// </summary>
	public object Clone()
	{
		this.CheckState();

		if (this.CanWrite)
		{
			throw new NotSupportedException();
		}

		ICloneable cloneable = this.stream as ICloneable;

		if (cloneable == null)
		{
			if (!this.stream.CanSeek)
			{
				throw new NotSupportedException();
			}

			this.stream = new NonDisposingStream(this.stream, false);
			cloneable = this.stream as ICloneable;
		}

		return new StreamWrapper2((Stream)cloneable.Clone());
	}
}
