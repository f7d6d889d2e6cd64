/// <summary>
/// A write-only stream that passes data to an inner compressing stream whose output lands in an
/// in-memory buffer, while keeping a running checksum and byte count of the uncompressed input. The
/// public constructor lets the caller's wrapper choose the stream laid over that buffer; the
/// private one uses a best-level deflate stream. After all writes, Finish closes the inner stream
/// and hands back the buffer holding the compressed bytes. Reading, seeking, setting the length and
/// setting Position all throw.
/// </summary>
internal class ChecksumDeflateStream : System.IO.Stream
{
	private System.IO.Stream innerStream;

	/// <summary>
	/// Receives the compressed output of the inner stream and is returned by Finish.
	/// </summary>
	private System.IO.MemoryStream buffer = new System.IO.MemoryStream();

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

	public override bool CanWrite => innerStream.CanWrite;

	public override long Length => innerStream.Length;

	public override long Position
	{
		get
		{
			return innerStream.Position;
		}
		set
		{
			throw new System.Exception(WelriTec.BookmarkStart.b("", 11));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.IO.Stream Finish()
	{
		// The inner stream is closed before the buffer is returned, so the compressor's remaining
		// output reaches the buffer first.
		innerStream.Close();
		return buffer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint Checksum()
	{
		return checksum;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long BytesWritten()
	{
		return bytesWritten;
	}

	private ChecksumDeflateStream()
	{
		innerStream = CreateCompressor(buffer);
	}

	public ChecksumDeflateStream(OutputStreams.Wrapper wrapper)
	{
		innerStream = wrapper.Invoke(buffer);
	}

	private System.IO.Stream CreateCompressor(System.IO.Stream output)
	{
		return new DeflateOutputStream(Spire.Compression.CompressionLevel.Best, output);
	}

	public override void Flush()
	{
		innerStream.Flush();
	}

	public override int Read(byte[] data, int offset, int count)
	{
		throw new System.Exception(WelriTec.BookmarkStart.b("", 15));
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		throw new System.Exception(WelriTec.BookmarkStart.b("", 2));
	}

	public override void SetLength(long value)
	{
		throw new System.Exception(WelriTec.BookmarkStart.b("", 12));
	}

	public override void Write(byte[] data, int offset, int count)
	{
		innerStream.Write(data, offset, count);
		// Each call feeds the previous checksum back in, so the value covers every byte written so
		// far, taken before compression.
		checksum = Checksums.Update(data, offset, count, checksum);
		bytesWritten += count;
	}
}
