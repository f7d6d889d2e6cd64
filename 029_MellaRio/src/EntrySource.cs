/*
 * Buffers the output of a write-only stream in memory, tracking a running checksum and a count of
 * the bytes passed to Write. Each Write goes to the inner stream, which either wraps memoryStream
 * in spr4966 at CompressionLevel.Best or comes from a caller's StreamTransform, while the checksum
 * and count cover the bytes given to Write, not what reaches memoryStream. TakeBuffer closes the
 * inner stream before returning the buffer, so it belongs after the last Write.
 */
using System;
using System.IO;

using Spire.Compression;

using MellaRio.Core.Spreadsheet.Collections;

internal class EntrySource : Stream
{
	private Stream innerStream;

	/// <summary>
	/// Starts at zero and is fed back into Crc32.ZipChecksum on each Write.
	/// </summary>
	private uint checksum;

	private long bytesWritten;

	public override bool CanRead
	{
		get
		{
			return innerStream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return innerStream.CanSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return innerStream.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			return innerStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return innerStream.Position;
		}
		set
		{
			// Repositioning throws; Read, Seek and SetLength throw as well.
			throw new Exception(RecordTableEnumerator.b("", 14));
		}
	}

	public Stream TakeBuffer()
	{
		innerStream.Close();
		return memoryStream;
	}

	public uint Checksum()
	{
		return checksum;
	}

	public long BytesWritten()
	{
		return bytesWritten;
	}

	/// <summary>
	/// Field initializers run before constructor bodies, so memoryStream already exists when either
	/// constructor wraps it.
	/// </summary>
	private MemoryStream memoryStream = new MemoryStream();

	private EntrySource()
	{
		innerStream = CreateCompressor(memoryStream);
	}

	public EntrySource(ZipArchive.StreamTransform streamFactory)
	{
		innerStream = streamFactory(memoryStream);
	}

	private static Stream CreateCompressor(Stream stream)
	{
		return new spr4966(CompressionLevel.Best, stream);
	}

	public override void Flush()
	{
		innerStream.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new Exception(RecordTableEnumerator.b("", 18));
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new Exception(RecordTableEnumerator.b("", 17));
	}

	public override void SetLength(long value)
	{
		throw new Exception(RecordTableEnumerator.b("", 18));
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		innerStream.Write(buffer, offset, count);
		// The previous checksum is passed in, so each block extends the running value.
		checksum = Crc32.ZipChecksum(buffer, offset, count, checksum);
		bytesWritten += count;
	}
}
