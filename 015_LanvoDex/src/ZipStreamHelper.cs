/*
 * Compresses and decompresses bytes with one of two stream types, picked by PsZipMethod in
 * CreateStream, which throws InvalidOperationException for any other value. Array overloads wrap
 * their data in a MemoryStream and defer to the stream overloads. Data moves through
 * DataUtilities.CopyStream or a single Write, and the compressing stream is disposed before output
 * is read.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Ps;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipStreamHelper
{
	private ZipStreamHelper() { }

	public static byte[] Inflate(byte[] data, int size, PsZipMethod method)
	{
		using (var input = new MemoryStream(data))
		{
			return InflateStream(input, size, method);
		}
	}

	public static byte[] InflateStream(Stream input, int size, PsZipMethod method)
	{
		// A size of 0 falls back to the input length as the output buffer's starting capacity,
		// which only sizes the MemoryStream and still grows as needed.
		if (size == 0)
		{
			size = (int)input.Length;
		}
		var output = new MemoryStream(size);
		using (var zip = CreateStream(method, input, CompressionMode.Decompress))
		{
			DataUtilities.CopyStream(zip, output);
		}
		return output.ToArray();
	}

	public static byte[] Deflate(byte[] data, PsZipMethod method)
	{
		using (var input = new MemoryStream(data))
		{
			return DeflateStream(input, method);
		}
	}

	public static byte[] DeflateStream(Stream input, PsZipMethod method)
	{
		using (var output = new MemoryStream())
		{
			DeflateTo(input, output, method);
			return output.ToArray();
		}
	}

	/// <summary>
	/// Returns the byte count added, measured from output's starting Position after the compressing
	/// stream is disposed; output at 100 and later at 340 returns 240.
	/// </summary>
	public static int DeflateTo(Stream input, MemoryStream output, PsZipMethod method)
	{
		var start = (int)output.Position;
		using (var zip = CreateStream(method, output, CompressionMode.Compress))
		{
			DataUtilities.CopyStream(input, zip);
		}
		return (int)output.Position - start;
	}

	public static int DeflateWrite(byte[] data, int offset, int count, Stream output, PsZipMethod method)
	{
		var start = (int)output.Position;
		using (var zip = CreateStream(method, output, CompressionMode.Compress))
		{
			zip.Write(data, offset, count);
		}
		return (int)output.Position - start;
	}

	private static Stream CreateStream(PsZipMethod method, Stream stream, CompressionMode mode)
	{
		switch (method)
		{
			case PsZipMethod.Zlib:
				return new ZlibCompressStream(stream, mode, true);
			case PsZipMethod.Deflate:
				return new DeflateCompressStream(stream, mode, true);
		}
		throw new InvalidOperationException("spr5190");
	}
}
