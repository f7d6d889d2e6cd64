/*
 * Buffers compressed output in a private MemoryStream: each Write goes to a compressor targeting
 * that buffer and also updates a running checksum and a count of uncompressed bytes. The
 * compressor comes from a ZipArchive.CompressorFactory, or from a best-level DeflateOutputStream
 * in the private constructor. TakeOutput closes the compressor and returns the buffer.
 */
using System;
using System.IO;

internal class CompressingStream : Stream
{
	private MemoryStream output = new MemoryStream();

	private Stream inner;

	private uint checksum;

	private long bytesWritten;

	public override bool CanRead
	{
		get
		{
			return inner.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return inner.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return inner.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			// Length and Position come from the compressor stream, not from the uncompressed total
			// that BytesWritten reports.
			return inner.Length;
		}
	}

	public override long Position
	{
		get
		{
			return inner.Position;
		}
		set
		{
			throw new Exception("");
		}
	}

	private CompressingStream()
	{
		inner = CreateDefaultCompressor(output);
	}

	public CompressingStream(ZipArchive.CompressorFactory factory)
	{
		inner = factory(output);
	}

	private Stream CreateDefaultCompressor(Stream target)
	{
		return new DeflateOutputStream(Spire.Compression.CompressionLevel.Best, target);
	}

	public Stream TakeOutput()
	{
		// Closing the compressor first makes it write whatever it still holds into output before
		// the buffer is handed back.
		inner.Close();
		return output;
	}

	public uint Checksum()
	{
		return checksum;
	}

	public long BytesWritten()
	{
		return bytesWritten;
	}

	public override void Flush()
	{
		inner.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new Exception("");
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new Exception("");
	}

	public override void SetLength(long value)
	{
		throw new Exception("");
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		inner.Write(buffer, offset, count);
		// The checksum is fed the caller's uncompressed bytes, with the previous value passed in
		// so it runs across all writes.
		checksum = Crc32.abxf(buffer, offset, count, checksum);
		bytesWritten += count;
	}
}
