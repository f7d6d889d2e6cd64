// zlib-format data (RFC 1950: two-byte header, deflate data, Adler-32 of the plain bytes) over System.IO.Compression.DeflateStream, for ZipCompressionHelper (metafile pictures, embedded objects, macro storage).
using System;
using System.IO;
using System.IO.Compression;

internal class ZlibDataStream : Stream
{
	private Stream baseStream;

	private DeflateStream deflateStream;

	private CompressionMode mode;

	private bool leaveOpen;

	private long checksum = 1L;

	private bool closed;

	internal ZlibDataStream(Stream stream, CompressionMode mode)
		: this(stream, mode, false)
	{
	}

	internal ZlibDataStream(Stream stream, CompressionMode mode, bool leaveOpen)
	{
		this.baseStream = stream;
		this.mode = mode;
		this.leaveOpen = leaveOpen;
		if (mode == CompressionMode.Compress)
		{
			// CMF 0x78: deflate with a 32K window; FLG 0x9C: default level, no preset dictionary.
			stream.WriteByte(0x78);
			stream.WriteByte(0x9C);
		}
		else
		{
			stream.ReadByte();
			stream.ReadByte();
		}
		this.deflateStream = new DeflateStream(stream, mode, true);
	}

	public override bool CanRead
	{
		get
		{
			return mode == CompressionMode.Decompress;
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
			return mode == CompressionMode.Compress;
		}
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
		return deflateStream.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		checksum = Adler32.UpdateAdler32(checksum, buffer, offset, count);
		deflateStream.Write(buffer, offset, count);
	}

	public override void Flush()
	{
		deflateStream.Flush();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	// Closing ends the deflate data; a compressing stream then writes the Adler-32 trailer, high byte first.
	protected override void Dispose(bool disposing)
	{
		if (disposing && !closed)
		{
			closed = true;
			deflateStream.Dispose();
			if (mode == CompressionMode.Compress)
			{
				baseStream.WriteByte((byte)(checksum >> 24));
				baseStream.WriteByte((byte)(checksum >> 16));
				baseStream.WriteByte((byte)(checksum >> 8));
				baseStream.WriteByte((byte)checksum);
			}
			if (!leaveOpen)
			{
				baseStream.Dispose();
			}
		}
		base.Dispose(disposing);
	}
}
