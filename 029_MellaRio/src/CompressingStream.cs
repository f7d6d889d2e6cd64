/*
 * A write-only stream that hands every byte to a DeflateWriter wrapping the output stream. Read,
 * Seek, SetLength, Length and Position all throw, and Flush does nothing. Write always passes its
 * data as non-final. WriteChunk lets the caller mark the last chunk itself. Close calls the
 * writer's awaq before closing the base stream.
 */
using System;
using System.IO;

internal class CompressingStream : Stream
{
	private DeflateWriter writer;

	public CompressingStream(Spire.Compression.CompressionLevel level, Stream output)
	{
		this.writer = new DeflateWriter(output, true, level, false);
	}

	public void WriteChunk(byte[] buffer, int count, bool isFinal)
	{
		// Data is always taken from offset zero, and isFinal is passed through unchanged.
		this.writer.awap(buffer, 0, count, isFinal);
	}

	public override bool CanRead
	{
		get
		{
			return false;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return true;
		}
	}

	public override void Flush()
	{
	}

	public override long Length
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	public override long Position
	{
		get
		{
			throw new NotImplementedException();
		}
		set
		{
			throw new NotImplementedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotImplementedException();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotImplementedException();
	}

	public override void SetLength(long value)
	{
		throw new NotImplementedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		this.writer.awap(buffer, offset, count, false);
	}

	public override void Close()
	{
		// awaq must run before base.Close so the writer acts while the stream is still open.
		this.writer.awaq();
		base.Close();
	}
}
