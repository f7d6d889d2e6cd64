/*
 * Wraps a ZLIB-flavored ZlibCodec built over another stream and exposes it as a forward-only
 * Stream. It compresses or decompresses depending on the given mode. Reads, writes, flushes and
 * settings are passed to Core, and most of them throw ObjectDisposedException once Close or
 * Dispose has run. Both Close and Dispose go through ReleaseResources, which acts only once.
 * Seeking, SetLength, Length and the Position setter throw NotSupportedException. Static helpers
 * convert between bytes and text through ZlibCodec.
 */
using System;
using System.IO;
using Spire.Compression;
using Spire.Compression.Zip;
using WelriTec;

internal class StoredStream : Stream, IDisposable
{
	internal ZlibCodec Core;

	/// <summary>
	/// Set once by ReleaseResources and checked by the guarded members.
	/// </summary>
	private bool disposed;

	/// <summary>
	/// The shorter constructors pass through to the four-argument one with CompressionLevel.Normal
	/// and leaveOpen false as defaults.
	/// </summary>
	public StoredStream(Stream stream, CompressionMode mode)
		: this(stream, mode, CompressionLevel.Normal, leaveOpen: false)
	{
	}

	public StoredStream(Stream stream, CompressionMode mode, CompressionLevel level)
		: this(stream, mode, level, leaveOpen: false)
	{
	}

	public StoredStream(Stream stream, CompressionMode mode, bool leaveOpen)
		: this(stream, mode, CompressionLevel.Normal, leaveOpen)
	{
	}

	public StoredStream(Stream stream, CompressionMode mode, CompressionLevel level, bool leaveOpen)
	{
		this.Core = new ZlibCodec(stream, mode, level, ZlibStreamFlavor.ZLIB, leaveOpen);
	}

	public virtual FlushType GetFlushType()
	{
		return this.Core.eyz;
	}

	public virtual void SetFlushType(FlushType flushType)
	{
		int key = 10;
		if (this.disposed)
		{
			throw new ObjectDisposedException(BookmarkStart.b("", key));
		}
		this.Core.eyz = flushType;
	}

	public int GetBufferSize()
	{
		return this.Core.ezf;
	}

	/// <summary>
	/// Refused once Core.eze is non-null and for any size below 128: 64 throws, while 128 is
	/// accepted.
	/// </summary>
	public void SetBufferSize(int size)
	{
		int key = 18;
		if (this.disposed)
		{
			throw new ObjectDisposedException(BookmarkStart.b("", key));
		}
		if (this.Core.eze != null)
		{
			throw new CodecException(BookmarkStart.b("", key));
		}
		if (size < 128)
		{
			throw new CodecException(string.Format(BookmarkStart.b("", key), size));
		}
		this.Core.ezf = size;
	}

	public virtual long GetTotalBytesIn()
	{
		return this.Core.eyx.kub;
	}

	public virtual long GetTotalBytesOut()
	{
		return this.Core.eyx.kuf;
	}

	public override bool CanRead
	{
		get
		{
			int key = 12;
			if (this.disposed)
			{
				throw new ObjectDisposedException(BookmarkStart.b("", key));
			}
			return this.Core.ezh.CanRead;
		}
	}

	public override bool CanSeek => false;

	public override bool CanWrite
	{
		get
		{
			int key = 17;
			if (this.disposed)
			{
				throw new ObjectDisposedException(BookmarkStart.b("", key));
			}
			return this.Core.ezh.CanWrite;
		}
	}

	public override long Length => throw new NotSupportedException();

	/// <summary>
	/// In writer mode this reports the same count as GetTotalBytesOut, in reader mode the same as
	/// GetTotalBytesIn, and 0 in any other mode.
	/// </summary>
	public override long Position
	{
		get
		{
			if (this.Core.eyy == ZlibCodec.StreamMode.Writer)
			{
				return this.Core.eyx.kuf;
			}
			if (this.Core.eyy == ZlibCodec.StreamMode.Reader)
			{
				return this.Core.eyx.kub;
			}
			return 0L;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Does the same as the explicit IDisposable.Dispose and suppresses finalization afterwards.
	/// </summary>
	public override void Close()
	{
		this.ReleaseResources(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Later calls do nothing. Core is closed only when disposing is true, but the stream is marked
	/// disposed either way.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (!this.disposed)
		{
			if (disposing && this.Core != null)
			{
				this.Core.Close();
			}
			this.disposed = true;
		}
	}

	public override void Flush()
	{
		int key = 10;
		if (this.disposed)
		{
			throw new ObjectDisposedException(BookmarkStart.b("", key));
		}
		this.Core.Flush();
	}

	public void FinishStream()
	{
		this.Core.ᜃ();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int key = 1;
		if (this.disposed)
		{
			throw new ObjectDisposedException(BookmarkStart.b("", key));
		}
		return this.Core.Read(buffer, offset, count);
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
		int key = 18;
		if (this.disposed)
		{
			throw new ObjectDisposedException(BookmarkStart.b("", key));
		}
		this.Core.Write(buffer, offset, count);
	}

	void IDisposable.Dispose()
	{
		this.ReleaseResources(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Each static helper passes typeof(StoredStream) to the matching ZlibCodec method.
	/// </summary>
	public static byte[] UnpackFromText(string text)
	{
		return ZlibCodec.ᜀ(text, typeof(StoredStream));
	}

	public static byte[] PackBytes(byte[] data)
	{
		return ZlibCodec.ᜁ(data, typeof(StoredStream));
	}

	public static string UnpackToText(byte[] data)
	{
		return ZlibCodec.ᜂ(data, typeof(StoredStream));
	}

	public static byte[] UnpackBytes(byte[] data)
	{
		return ZlibCodec.ᜀ(data, typeof(StoredStream));
	}
}
