/*
 * Base for streams that pass each read, write, flush, seek, length, position and capability call
 * straight to an inner stream, so subclasses override only the members whose behaviour they
 * change.
 */
using System.IO;

internal abstract class WrappedStream : Stream
{
	/// <summary>
	/// Protected and not readonly, so subclasses can reach or replace the stream that all forwarded
	/// members use.
	/// </summary>
	protected Stream InnerStream;

	protected WrappedStream(Stream stream)
	{
		InnerStream = stream;
	}

	public override void Flush()
	{
		InnerStream.Flush();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return InnerStream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		InnerStream.SetLength(value);
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return InnerStream.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		InnerStream.Write(buffer, offset, count);
	}

	public override bool CanRead
	{
		get
		{
			return InnerStream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return InnerStream.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return InnerStream.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			return InnerStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return InnerStream.Position;
		}
		set
		{
			InnerStream.Position = value;
		}
	}
}
