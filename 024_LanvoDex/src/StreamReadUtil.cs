/*
 * Holds static helpers that assemble integers byte by byte from a stream, read four-character
 * tags, skip by seeking, and shift without sign extension. It also wraps deflate-style compression
 * over byte arrays. Decompress tries a chunked pass first. If that pass fails, it falls back to a
 * byte-at-a-time pass that keeps partial output.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class StreamReadUtil
{
	public static int ReadBigEndianUInt16(Stream instream)
	{
		// The first byte is the high byte, so 0x12 followed by 0x34 gives 0x1234 (4660).
		return (instream.ReadByte() << 8) + instream.ReadByte();
	}

	public static int ReadLittleEndianUInt16(Stream instream)
	{
		// The first byte is the low byte, so 0x12 followed by 0x34 gives 0x3412.
		return (instream.ReadByte() + (instream.ReadByte() << 8));
	}

	public static int ReadBigEndianInt32(Stream instream)
	{
		return (instream.ReadByte() << 24) + (instream.ReadByte() << 16) + (instream.ReadByte() << 8) + instream.ReadByte();
	}

	public static long ReadBigEndianUInt32(Stream instream)
	{
		// The long cast keeps a leading byte of 0x80 or more positive. For example, FF 00 00 00
		// gives 4278190080, where ReadBigEndianInt32 yields -16777216.
		return ((long)instream.ReadByte() << 24) + (instream.ReadByte() << 16) + (instream.ReadByte() << 8) + instream.ReadByte();
	}

	public static int ReadInt16(Stream instream)
	{
		return (instream.ReadByte() << 8) + instream.ReadByte();
	}

	public static int ReadUInt16(Stream instream)
	{
		return (instream.ReadByte() << 8) + instream.ReadByte();
	}

	public static string ReadString(Stream instream)
	{
		StringBuilder buf = new StringBuilder();
		// Reads exactly four bytes, and each byte becomes one char unchanged.
		for (int i = 0; i < 4; i++)
		{
			buf.Append((char)instream.ReadByte());
		}
		return buf.ToString();
	}

	public static void SkipBytes(Stream instream, int printlen)
	{
		// Moves the position without reading, so the stream must be seekable.
		instream.Position += printlen;
	}

	private static void ReadFully(Stream instream, byte[] b, int off, int len)
	{
		int n = 0;
		while (n < len)
		{
			int count = instream.Read(b, off + n, len - n);
			if (count <= 0)
			{
				throw new IOException(SR.GetString(subStr267));
			}
			n += count;
		}
	}

	public static int UnsignedShiftRight(int number, int bits)
	{
		if (bits < 1)
			return number;
		else
			return (int)((uint)number >> bits);
	}

	/// <summary>
	/// Compresses a byte array.
	/// </summary>
	/// <param name="data">Input array of bytes.</param>
	public static byte[] CompressBytes(byte[] data)
	{
		MemoryStream l_ms = new MemoryStream();

		try
		{
			CompressionStream2 l_compressedStream = new CompressionStream2(l_ms, 9);
			l_compressedStream.Write(data, 0, data.Length);
			l_compressedStream.aejj();

			// The bytes are copied out only after the final call on l_compressedStream, and before
			// l_ms is closed.
			return l_ms.ToArray();
		}
		finally
		{
			l_ms.Close();
		}
	}

	public static byte[] Decompress(byte[] in_)
	{
		// Null from the strict pass signals a decode failure, which triggers the lenient retry.
		byte[] b = DecompressCore(in_, true);
		if (b == null)
			b = DecompressCore(in_, false);
		return b;
	}

	public static byte[] DecompressCore(byte[] in_, bool strict)
	{
		MemoryStream instream = new MemoryStream(in_);
		DecompressionStream inFlate = new DecompressionStream(instream);
		MemoryStream outstream = new MemoryStream();
		byte[] buf;

		// The lenient pass reads one byte at a time, so after a failure outstream holds every byte
		// decoded before it.
		if (strict)
			buf = new byte[4092];
		else
			buf = new byte[1];
		try
		{
			int n;
			while ((n = inFlate.Read(buf, 0, buf.Length)) > 0)
				outstream.Write(buf, 0, n);
			inFlate.Close();
			outstream.Close();
			// MemoryStream.ToArray still works after Close.
			return outstream.ToArray();
		}
		catch
		{
			// Strict failures return null. Lenient failures return whatever was decoded so far.
			if (strict)
			{
				return null;
			}
			else
				return outstream.ToArray();
		}
		finally
		{
			inFlate.Close();
			outstream.Close();
		}
	}
}
