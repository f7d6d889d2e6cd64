/*
 * Compresses written bytes into an in-memory buffer while keeping a running checksum and a count
 * of the bytes written. Each Write passes the data to the compressor first and then updates the
 * checksum and the count. Reading, seeking, setting the length and setting the position all throw.
 * The capability, length and position properties report the compressor's values, not the buffer's.
 * CloseAndGetBuffer closes the compressor before returning the buffer, so it is the last call to
 * make.
 */
using Spire.Compression;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class CompressedBufferStream : Stream
{
	/// <summary>
	/// Holds the compressed output; the compressor writes into it, and CloseAndGetBuffer returns
	/// it.
	/// </summary>
	private MemoryStream buffer = new MemoryStream();

	private Stream compressor;

	private uint checksum;

	private long bytesWritten;

	public override bool CanRead
	{
		get
		{
			return compressor.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return compressor.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return compressor.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			return compressor.Length;
		}
	}

	public override long Position
	{
		get
		{
			return compressor.Position;
		}
		set
		{
			int num = 14;
			throw new Exception(RecordTableEnumerator.b("", num));
		}
	}

	private CompressedBufferStream()
	{
		compressor = CreateCompressor(buffer);
	}

	/// <summary>
	/// The factory receives the buffer and returns the stream that writes into it, so the caller
	/// chooses the compressor.
	/// </summary>
	public CompressedBufferStream(StreamFactory.StreamFactory factory)
	{
		compressor = factory(buffer);
	}

	private Stream CreateCompressor(Stream target)
	{
		return new CompressingStream(CompressionLevel.Best, target);
	}

	public override void Flush()
	{
		compressor.Flush();
	}

	public override int Read(byte[] data, int offset, int count)
	{
		int num = 10;
		throw new Exception(RecordTableEnumerator.b("", num));
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		int num = 19;
		throw new Exception(RecordTableEnumerator.b("", num));
	}

	public override void SetLength(long length)
	{
		int num = 5;
		throw new Exception(RecordTableEnumerator.b("", num));
	}

	public override void Write(byte[] data, int offset, int count)
	{
		compressor.Write(data, offset, count);
		// The previous checksum is passed in as the seed, so the value covers every byte written
		// so far, in order, and is computed on the uncompressed input.
		checksum = ChecksumCalculator.Compute(data, offset, count, checksum);
		// Counts uncompressed input bytes, not the compressed size.
		bytesWritten += count;
	}

	[SpecialName]
	public Stream CloseAndGetBuffer()
	{
		compressor.Close();
		return buffer;
	}

	[SpecialName]
	public uint GetChecksum()
	{
		return checksum;
	}

	[SpecialName]
	public long GetBytesWritten()
	{
		return bytesWritten;
	}
}
