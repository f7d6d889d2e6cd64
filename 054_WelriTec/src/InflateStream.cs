/*
 * Stream wrapper around a ZlibCodec set to the DEFLATE flavor, compressing what is written or
 * decompressing what is read, depending on the mode it was built with. Reads, writes, flushing and
 * settings all pass to Core, and most of them throw once the stream is disposed. The stream can
 * only move forward: seeking, setting a length and reading Length are not supported. Static
 * helpers pack and unpack whole buffers or strings in one call through ZlibCodec.
 */
using System;
using System.IO;
using Spire.Compression;
using Spire.Compression.Zip;
internal class InflateStream : Stream, IDisposable {
	internal ZlibCodec Core;
	private bool disposed;
	public InflateStream(Stream A_0, CompressionMode A_1)
		: this( A_0, A_1, CompressionLevel.Normal, false) { }
	public InflateStream(Stream A_0, CompressionMode A_1, CompressionLevel A_2)
		: this( A_0, A_1, A_2, false) { }
	public InflateStream(Stream A_0, CompressionMode A_1, bool A_2)
		: this( A_0, A_1, CompressionLevel.Normal, A_2) { }
	public InflateStream(Stream A_0, CompressionMode A_1, CompressionLevel A_2, bool A_3) {
		// All settings are passed straight to the codec, and this object keeps no state of its own
		// apart from the disposed flag.
		Core = new ZlibCodec( A_0, A_1, A_2, ZlibStreamFlavor.DEFLATE, A_3);
	}
	public virtual FlushType FlushMode {
		get {
			return Core.FlushMode;
		}
		set {
			if (disposed) {
				throw new ObjectDisposedException("ZlibStream");
			}
			Core.FlushMode = value;
		}
	}
	public int BufferSize {
		get {
			return Core.BufferSize;
		}
		set {
			if (disposed) {
				throw new ObjectDisposedException("ZlibStream");
			}
			// The size can only change before the codec's working buffer has been created.
			if (Core.WorkingBuffer != null) {
				throw new CompressionException("The working bufsize cannot be set when Encoder/Decoder support is used.");
			}
			// Values under 128 bytes are rejected; 128 itself is allowed.
			if (value < 128) {
				throw new CompressionException($"Don't be silly. {value} bytes?? Use a bigger buffer.");
			}
			Core.BufferSize = value;
		}
	}
	public CompressionStrategy Strategy {
		get {
			return Core.Strategy;
		}
		set {
			if (disposed) {
				throw new ObjectDisposedException("ZlibStream");
			}
			Core.Strategy = value;
		}
	}
	public virtual long TotalIn {
		get {
			return Core.Codec.TotalBytesIn;
		}
	}
	public virtual long TotalOut {
		get {
			return Core.Codec.TotalBytesOut;
		}
	}
	public override bool CanRead {
		get {
			if (disposed) {
				throw new ObjectDisposedException("ZlibStream");
			}
			return Core.BaseStream.CanRead;
		}
	}
	public override bool CanSeek {
		get {
			return false;
		}
	}
	public override bool CanWrite {
		get {
			if (disposed) {
				throw new ObjectDisposedException("ZlibStream");
			}
			return Core.BaseStream.CanWrite;
		}
	}
	public override long Length {
		get {
			throw new NotSupportedException();
		}
	}
	public override long Position {
		// Writer mode reports bytes produced and reader mode reports bytes consumed, so this is
		// the compressed-side count in both cases; any other mode gives 0.
		get {
			if (Core.Mode == ZlibCodec.StreamMode.Writer) {
				return Core.Codec.TotalBytesOut;
			}
			if (Core.Mode == ZlibCodec.StreamMode.Reader) {
				return Core.Codec.TotalBytesIn;
			}
			return 0L;
		}
		set {
			throw new NotSupportedException();
		}
	}
	public override void Close() {
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Runs only once, and Core is closed only when called with true; later calls do nothing.
	/// </summary>
	protected virtual void DisposeCore(bool A_0) {
		if (!disposed) {
			if (A_0 && Core != null) {
				Core.Close();
			}
			disposed = true;
		}
	}
	public override void Flush() {
		if (disposed) {
			throw new ObjectDisposedException("ZlibStream");
		}
		Core.Flush();
	}
	public override int Read(byte[] A_0, int A_1, int A_2) {
		if (disposed) {
			throw new ObjectDisposedException("ZlibStream");
		}
		return Core.Read(A_0, A_1, A_2);
	}
	public override long Seek(long A_0, SeekOrigin A_1) {
		throw new NotSupportedException();
	}
	public override void SetLength(long A_0) {
		throw new NotSupportedException();
	}
	public override void Write(byte[] A_0, int A_1, int A_2) {
		if (disposed) {
			throw new ObjectDisposedException("ZlibStream");
		}
		Core.Write(A_0, A_1, A_2);
	}
	/// <summary>
	/// Explicit implementation, so Dispose and Close take the same shutdown path.
	/// </summary>
	void IDisposable.Dispose() {
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
	public static byte[] PackString(string A_0) {
		// Each helper passes this type to ZlibCodec and returns its result unchanged.
		return ZlibCodec.PackString(A_0, typeof(InflateStream));
	}
	public static byte[] Pack(byte[] A_0) {
		return ZlibCodec.Pack(A_0, typeof(InflateStream));
	}
	public static string EncodeToString(byte[] A_0) {
		return ZlibCodec.EncodeToString(A_0, typeof(InflateStream));
	}
	public static byte[] Unpack(byte[] A_0) {
		return ZlibCodec.Unpack(A_0, typeof(InflateStream));
	}
}
