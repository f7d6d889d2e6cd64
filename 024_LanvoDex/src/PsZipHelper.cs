/*
 * Compresses and decompresses byte arrays and streams with either zlib or raw deflate framing,
 * selected by a PsZipMethod value. Every public method goes through CreateStream to wrap the
 * target or source stream, then copies data through that wrapper with GeneralUtils.CopyStream or
 * Write. The compressing methods that write into a caller's stream return the number of bytes
 * written, measured as the change in the output position.
 */
using System;
using System.IO;

internal class PsZipHelper
{
	private PsZipHelper() { }

	public static byte[] DecompressBytes(byte[] data, int expectedLength, LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method)
	{
		using (var input = new MemoryStream(data))
		{
			return DecompressStream(input, expectedLength, method);
		}
	}

	public static byte[] DecompressStream(Stream input, int expectedLength, LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method)
	{
		// An expectedLength of 0 falls back to the compressed length, but the value is only the
		// initial buffer capacity and the MemoryStream still grows as needed.
		if (expectedLength == 0)
		{
			expectedLength = (int)input.Length;
		}

		var output = new MemoryStream(expectedLength);
		using (Stream decompressor = CreateStream(method, input, LanvoDex.General.Paper.Base.Zip.CompressionMode.Decompress))
		{
			GeneralUtils.CopyStream(decompressor, output);
		}

		return output.ToArray();
	}

	public static byte[] CompressBytes(byte[] data, LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method)
	{
		using (var input = new MemoryStream(data))
		{
			return CompressStream(input, method);
		}
	}

	public static byte[] CompressStream(Stream input, LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method)
	{
		using (var output = new MemoryStream())
		{
			CompressIntoStream(input, output, method);
			return output.ToArray();
		}
	}

	public static int CompressIntoStream(Stream input, MemoryStream output, LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method)
	{
		// Measuring from the current position lets the caller append to a stream that already
		// holds data.
		var startPosition = (int)output.Position;
		using (Stream compressor = CreateStream(method, output, LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress))
		{
			GeneralUtils.CopyStream(input, compressor);
		}
		// The position is read after the using block, once the compressor has been disposed, so
		// bytes written when it is disposed are counted too.
		return unchecked((int)output.Position - startPosition);
	}

	public static int WriteCompressed(byte[] buffer, int offset, int count, Stream output, LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method)
	{
		var startPosition = (int)output.Position;
		using (Stream compressor = CreateStream(method, output, LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress))
		{
			compressor.Write(buffer, offset, count);
		}
		return unchecked((int)output.Position - startPosition);
	}

	private static Stream CreateStream(LanvoDex.General.Paper.Drawing.Ps.PsZipMethod method, Stream stream,
		LanvoDex.General.Paper.Base.Zip.CompressionMode mode)
	{
		switch (method)
		{
			case LanvoDex.General.Paper.Drawing.Ps.PsZipMethod.Zlib:
				return new ZlibWrapperStream(stream, mode, true);
			case LanvoDex.General.Paper.Drawing.Ps.PsZipMethod.Deflate:
				return new RawDeflateStream(stream, mode, true);
			// Any method other than Zlib or Deflate is rejected before any data is read or
			// written.
			default:
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\u19bd\ueb11\ue5b9", 18));
		}
	}
}
