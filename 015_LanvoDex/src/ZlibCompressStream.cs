/*
 * Wraps a ZlibCodec configured for raw DEFLATE and exposes it as a forward-only Stream. Reads,
 * writes, flushes and settings are forwarded to the codec once a shared disposed flag has been
 * checked. Close and the explicit IDisposable.Dispose both route through Dispose(bool), which
 * closes the codec a single time. The static helpers hand whole-buffer and string conversions to
 * ZlibCodec, passing this type along.
 */
using System;
using System.IO;

internal class ZlibCompressStream : Stream, IDisposable
{
	internal ZlibCodec codec;

	private bool disposed;

	public virtual LanvoDex.General.Paper.Base.Zip.FlushType FlushMode
	{
		get
		{
			return codec.FlushMode;
		}
		set
		{
			if (disposed)
			{
				throw new ObjectDisposedException("");
			}
			codec.FlushMode = value;
		}
	}

	/// <summary>
	/// The buffer size can only change before the codec has allocated its working buffer, and it
	/// must be at least 128.
	/// </summary>
	public int BufferSize
	{
		get
		{
			return codec.BufferSize;
		}
		set
		{
			if (disposed)
			{
				throw new ObjectDisposedException("");
			}
			if (codec.WorkingBuffer != null)
			{
				throw new CompressionException("");
			}
			if (value < 128)
			{
				throw new CompressionException(string.Format("", value));
			}
			codec.BufferSize = value;
		}
	}

	public LanvoDex.General.Paper.Base.Zip.CompressionStrategy Strategy
	{
		get
		{
			return codec.Strategy;
		}
		set
		{
			if (disposed)
			{
				throw new ObjectDisposedException("");
			}
			codec.Strategy = value;
		}
	}

	public virtual long TotalBytesIn
	{
		get
		{
			return codec.ZStream.TotalBytesIn;
		}
	}

	public virtual long TotalBytesOut
	{
		get
		{
			return codec.ZStream.TotalBytesOut;
		}
	}

	public override bool CanRead
	{
		get
		{
			if (disposed)
			{
				throw new ObjectDisposedException("");
			}
			return codec.BaseStream.CanRead;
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
			if (disposed)
			{
				throw new ObjectDisposedException("");
			}
			return codec.BaseStream.CanWrite;
		}
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// In writer mode the position is the count of compressed bytes produced; in reader mode it is
	/// the count of compressed bytes consumed. In any other mode it is 0. Setting it is not
	/// supported.
	/// </summary>
	public override long Position
	{
		get
		{
			if (codec.Mode == ZlibCodec.StreamMode.Writer)
			{
				return codec.ZStream.TotalBytesOut;
			}
			if (codec.Mode == ZlibCodec.StreamMode.Reader)
			{
				return codec.ZStream.TotalBytesIn;
			}
			return 0L;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// This overload uses the Default compression level and closes the underlying stream on
	/// dispose.
	/// </summary>
	public ZlibCompressStream(Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode)
		: this(stream, mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel.Default, leaveOpen: false)
	{
	}

	public ZlibCompressStream(Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel level)
		: this(stream, mode, level, leaveOpen: false)
	{
	}

	public ZlibCompressStream(Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode, bool leaveOpen)
		: this(stream, mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel.Default, leaveOpen)
	{
	}

	/// <summary>
	/// Every constructor ends here, so the codec always uses the DEFLATE flavor, with no zlib or
	/// gzip framing.
	/// </summary>
	public ZlibCompressStream(Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel level, bool leaveOpen)
	{
		codec = new ZlibCodec(stream, mode, level, LanvoDex.General.Paper.Base.Zip.ZlibStreamFlavor.DEFLATE, leaveOpen);
	}

	public override void Close()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeated calls harmless. The codec is closed only when disposing is
	/// true, and the flag is set in either case.
	/// </summary>
	protected new virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing && codec != null)
		{
			codec.Close();
		}
		disposed = true;
	}

	public override void Flush()
	{
		if (disposed)
		{
			throw new ObjectDisposedException("");
		}
		codec.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (disposed)
		{
			throw new ObjectDisposedException("");
		}
		return codec.Read(buffer, offset, count);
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
		if (disposed)
		{
			throw new ObjectDisposedException("");
		}
		codec.Write(buffer, offset, count);
	}

	/// <summary>
	/// Gives a using block the same behavior as calling Close.
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	public static byte[] DecompressString(string text)
	{
		return ZlibCodec.Decompress(text, typeof(ZlibCompressStream));
	}

	public static byte[] CompressBytes(byte[] data)
	{
		return ZlibCodec.Compress(data, typeof(ZlibCompressStream));
	}

	public static string CompressToString(byte[] data)
	{
		return ZlibCodec.CompressToString(data, typeof(ZlibCompressStream));
	}

	public static byte[] DecompressBytes(byte[] data)
	{
		return ZlibCodec.Decompress(data, typeof(ZlibCompressStream));
	}
}
