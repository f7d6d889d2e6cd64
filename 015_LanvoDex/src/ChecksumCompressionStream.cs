/*
 * Compresses the bytes written to it into an in-memory buffer, keeping a running checksum and a
 * count of the uncompressed bytes. Each Write passes the data to a wrapper stream built around
 * m_stream and folds the same bytes into m_crc and m_length. Finish writing before calling
 * GetOutputStream.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using Spire.Compression;

internal class ChecksumCompressionStream : Stream
{
	private MemoryStream m_stream = new MemoryStream();

	private Stream stream;

	private uint m_crc;

	private long m_length;

	public override bool CanRead
	{
		get { return stream.CanRead; }
	}

	public override bool CanSeek
	{
		get { return stream.CanSeek; }
	}

	public override bool CanWrite
	{
		get { return stream.CanWrite; }
	}

	public override long Length
	{
		get { return stream.Length; }
	}

	public override long Position
	{
		get { return stream.Position; }
		set { throw new Exception(PdfNamedAction.b("HLY_L", 12)); }
	}

	public Stream GetOutputStream()
	{
		// Closes the wrapper before handing back the buffer, so calling this ends the writing.
		stream.Close();
		return m_stream;
	}

	public uint GetChecksum()
	{
		return m_crc;
	}

	public long GetBytesWritten()
	{
		return m_length;
	}

	private ChecksumCompressionStream()
	{
		stream = new DeflateStreamWriter(CompressionLevel.Best, m_stream);
	}

	public ChecksumCompressionStream(ZipArchive.StreamFilter create)
	{
		stream = create(m_stream);
	}

	public override void Flush()
	{
		stream.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new Exception(PdfNamedAction.b("HLY_L", 10));
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new Exception(PdfNamedAction.b("HLY_L", 16));
	}

	public override void SetLength(long value)
	{
		throw new Exception(PdfNamedAction.b("HLY_L", 0));
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		stream.Write(buffer, offset, count);
		// The previous m_crc seeds each call, so the checksum covers every byte written so far, in
		// order. m_length counts bytes before compression.
		m_crc = Checksum.ComputeChecksum(buffer, offset, count, m_crc);
		m_length += count;
	}
}
