/*
 * A write-only stream that passes every write to an inner stream, built either by a supplied
 * factory or as a best-level CompressionWriter, whose output goes to a private MemoryStream.
 * Alongside each write it keeps a running CRC-32 and a count of the bytes handed in. Call
 * DetachBuffer once all data is written: it closes the inner stream and returns the memory buffer.
 */
using System;
using System.IO;
using Spire.Compression;

class ChecksumStream : Stream
{
	public Stream DetachBuffer()
	{
		inputStream.Close();
		return targetStream;
	}

	public override void Flush()
	{
		inputStream.Flush();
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
		inputStream.Write(buffer, offset, count);

		// The checksum and count cover the uncompressed input, not the bytes the inner stream
		// emits; writing 10 then 5 bytes gives GetBytesWritten() of 15.
		crc = Crc32.Update(buffer, offset, count, crc);
		length += count;
	}

	public override bool CanRead
	{
		get { return inputStream.CanRead; }
	}

	public override bool CanSeek
	{
		get { return inputStream.CanSeek; }
	}

	public override bool CanWrite
	{
		get { return inputStream.CanWrite; }
	}

	public override long Length
	{
		get
		{
			// This is the inner stream's length, not the input total, which GetBytesWritten
			// reports.
			return inputStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return inputStream.Position;
		}
		set
		{
			throw new Exception("");
		}
	}

	MemoryStream targetStream = new MemoryStream();
	private ChecksumStream()
	{
		inputStream = GetOutputStream(targetStream);
	}
	Stream inputStream;
	public ChecksumStream(ZipArchive.StreamFactory compressor)
	{
		// The factory is given the memory buffer, so whatever it writes lands in the stream
		// DetachBuffer returns.
		inputStream = compressor(targetStream);
	}

	private Stream GetOutputStream(Stream poststream)
	{
		return new CompressionWriter(CompressionLevel.Best, poststream);
	}

	public uint GetChecksum()
	{
		return crc;
	}
	public long GetBytesWritten()
	{
		return length;
	}
	/// <summary>
	/// Starts at zero and is fed back into each Crc32.Update call, so the value depends on the
	/// order of writes.
	/// </summary>
	uint crc;
	long length;
}
