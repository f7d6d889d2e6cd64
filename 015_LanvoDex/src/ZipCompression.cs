/*
 * Compresses and decompresses byte arrays and streams with a codec chosen by PsZipMethod. The
 * byte-array methods wrap their input in a MemoryStream and delegate to the stream methods. Those
 * methods copy data through a codec stream from CreateStream into a MemoryStream. CopyCompressed
 * and WriteCompressed instead write into the caller's stream and return how many compressed bytes
 * were added.
 */
using System;
using System.IO;

using LanvoDex.General.Paper.Drawing.Ps;
using LanvoDex.General.Paper.Base.Zip;

/// <summary>
/// Embedded PostScript stream compression and inflating.
/// </summary>
internal class ZipCompression
{
	#region Constructors and destructor
	private ZipCompression()
	{

	}
	#endregion
	#region Methods
	public static byte[] DecompressBytes(byte[] data, int length, PsZipMethod method)
	{
		MemoryStream source = new MemoryStream(data);
		byte[] result = DecompressStream(source, length, method);
		source.Close();

		return result;
	}

	public static byte[] DecompressStream(Stream source, int length, PsZipMethod method)
	{
		// Length is only the starting capacity of the result buffer; zero falls back to the size
		// of the compressed source, and the buffer grows as needed.
		if (length == 0)
		{
			length = (int)source.Length;
		}

		using (Stream decompressor = CreateStream(method, source, CompressionMode.Decompress))
		using (MemoryStream result = new MemoryStream(length))
		{
			CommonHelpers.CopyStream(decompressor, result);

			return result.ToArray();
		}
	}

	public static byte[] CompressBytes(byte[] data, PsZipMethod method)
	{
		MemoryStream source = new MemoryStream(data);
		byte[] result = CompressStream(source, method);
		source.Close();

		return result;
	}

	public static byte[] CompressStream(Stream source, PsZipMethod method)
	{
		using (MemoryStream result = new MemoryStream())
		{
			CopyCompressed(source, result, method);

			return result.ToArray();
		}
	}

	public static int CopyCompressed(Stream source, MemoryStream target, PsZipMethod method)
	{
		// Disposing the compressor before reading Position lets it flush its last bytes, so the
		// difference counts them all; for example, start 10 and end 130 returns 120. The target
		// must stay open after that disposal.
		int start = (int)target.Position;

		using (Stream compressor = CreateStream(method, target, CompressionMode.Compress))
		{
			CommonHelpers.CopyStream(source, compressor);
		}

		return (int)target.Position - start;
	}

	public static int WriteCompressed(byte[] data, int offset, int count, Stream target, PsZipMethod method)
	{
		// The target must support Position; only count bytes starting at offset are compressed,
		// and the return value is the compressed size.
		int start = (int)target.Position;

		using (Stream compressor = CreateStream(method, target, CompressionMode.Compress))
		{
			compressor.Write(data, offset, count);
		}

		return (int)target.Position - start;
	}
	#endregion

	#region Implementation (helper methods)
	private static Stream CreateStream(PsZipMethod method, Stream stream, CompressionMode mode)
	{
		// Both codecs get the same arguments; any other method value throws, so callers must pass
		// one of these two.
		switch (method)
		{
			case PsZipMethod.Zlib:
				return new DeflateDecompressor(stream, mode, true);

			case PsZipMethod.Deflate:
				return new DeflateStream(stream, mode, true);

			default:
				throw new InvalidOperationException("Unexpected Paper Stream type");
		}
	}
	#endregion
}
