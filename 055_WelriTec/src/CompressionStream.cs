/*
 * Wraps a deflate compressor as a write-only Stream. Bytes passed to Write or WriteChunk are
 * compressed into the output stream given at construction, and Close finishes the compressed data
 * before closing the base stream.
 */
using Spire.Compression;
using System;
using System.IO;

internal class CompressionStream : Stream
{
	private DeflateCompressor compressor;

	public CompressionStream(CompressionLevel level, Stream output)
	{
		compressor = new DeflateCompressor(output, true, level, false);
	}

	/// <summary>
	/// WriteChunk always reads from offset 0 of the buffer and lets the caller ask for a flush,
	/// while Write never asks for one.
	/// </summary>
	public void WriteChunk(byte[] buffer, int count, bool flush)
	{
		compressor.WriteData(buffer, 0, count, flush);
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

	/// <summary>
	/// Flush is a no-op, so pending compressed data reaches the output only through WriteChunk with
	/// flush set or through Close.
	/// </summary>
	public override void Flush()
	{
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	public override long Position
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		compressor.WriteData(buffer, offset, count, false);
	}

	public override void Close()
	{
		// Finish runs before base.Close so the compressor can emit its final data while the stream
		// is still open.
		compressor.Finish();
		base.Close();
	}
}
