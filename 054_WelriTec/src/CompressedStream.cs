/*
 * Wraps a compressing stream that writes into an in-memory buffer, and keeps a running CRC-32 and
 * byte count of the uncompressed data passed to Write. The wrapper is write-only: Read, Seek,
 * SetLength and setting Position all throw. Callers write data, then call CloseAndGetBuffer to
 * close the inner stream and get back the buffer holding its output.
 */
using System;
using System.IO;
using Spire.Compression;

internal class CompressedStream : Stream
{
	#region Class fields
	private Stream innerStream;
	private uint checksum;
	private long bytesWritten;
	/// <summary>
	/// Receives the inner stream's output and is returned by CloseAndGetBuffer.
	/// </summary>
	private MemoryStream memoryBuffer = new MemoryStream();
	#endregion

	#region Class properties
	public override bool CanRead
	{
		get { return innerStream.CanRead; }
	}

	public override bool CanSeek
	{
		get { return innerStream.CanSeek; }
	}

	public override bool CanWrite
	{
		get { return innerStream.CanWrite; }
	}

	public override long Length
	{
		get { return innerStream.Length; }
	}

	public override long Position
	{
		get { return innerStream.Position; }
		set { throw new Exception(""); }
	}
	#endregion

	#region Class methods

	public Stream CloseAndGetBuffer()
	{
		// Closing the inner stream first lets it write any data it still holds into the buffer
		// before the buffer is handed back.
		innerStream.Close();
		return memoryBuffer;
	}

	public uint GetChecksum()
	{
		return checksum;
	}

	public long GetBytesWritten()
	{
		return bytesWritten;
	}
	#endregion

	#region Class constructors

	private CompressedStream()
	{
		innerStream = CreateDeflateStream(memoryBuffer);
	}

	/// <summary>
	/// The factory gets the internal buffer as its output target and returns the stream that Write
	/// forwards to.
	/// </summary>
	public CompressedStream(CompoundStorage.StreamFactory factory)
	{
		innerStream = factory(memoryBuffer);
	} 

	#endregion

	private Stream CreateDeflateStream(Stream output)
	{
		return new DeflateStream2(CompressionLevel.Best, output);
	}

	public override void Flush()
	{
		innerStream.Flush();
	}

	public override int Read(byte[] data, int offset, int count)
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

	public override void Write(byte[] data, int offset, int count)
	{
		innerStream.Write(data, offset, count);
		// The checksum and count cover the bytes as given by the caller, not the bytes the inner
		// stream produces.
		checksum = Crc32.Update(data, offset, count, checksum);
		bytesWritten += count;
	}
}
