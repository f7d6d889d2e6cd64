/*
 * Reads fixed-width integers and four-character tags from a stream one byte at a time, and wraps
 * deflate compression. Integers are assembled most significant byte first, except in
 * ReadUInt16LittleEndian. Decompress calls InflateData at most twice: first a buffered pass, then
 * a one-byte pass that keeps partial output when inflation fails.
 */
using System.IO;
using System.Text;

internal class StreamHelper
{
	public static int ReadUInt16(Stream stream)
	{
		// Bytes 0x12 then 0x34 give 0x1234 (4660); at end of stream ReadByte returns -1, which
		// enters the sum unchanged.
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static int ReadUInt16LittleEndian(Stream stream)
	{
		// The first byte is the low one, so 0x12 then 0x34 give 0x3412.
		return (stream.ReadByte() + (stream.ReadByte() << 8));
	}

	public static int ReadInt32(Stream stream)
	{
		return (((stream.ReadByte() << 24) + (stream.ReadByte() << 16)) + (stream.ReadByte() << 8)) + stream.ReadByte();
	}

	public static long ReadUInt32(Stream stream)
	{
		// The mask turns the signed int sum into its unsigned value: bytes FF FF FF FF sum to -1
		// and become 4294967295.
		return (long)((((stream.ReadByte() << 24) + (stream.ReadByte() << 16)) + (stream.ReadByte() << 8)) + stream.ReadByte()) & (long)(0xffffffff);
	}

	public static int ReadInt16(Stream stream)
	{
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static int ReadUInt16BigEndian(Stream stream)
	{
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static string ReadTag(Stream stream)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < 4; i++)
		{
			// Each byte maps straight to one char, with no text encoding applied.
			result.Append((char)stream.ReadByte());
		}
		return result.ToString();
	}

	public static void Skip(Stream stream, int count)
	{
		// This needs a seekable stream, and a negative count moves backwards.
		stream.Position = (stream.Position + count);
	}

	public static int UnsignedRightShift(int value, int shift)
	{
		// A shift of zero or less returns the value unchanged; otherwise the shift is logical, so
		// -8 shifted by 1 gives 2147483644.
		if (shift < 1)
		{
			return value;
		}
		return (int)((uint)value >> shift);
	}

	public static byte[] Compress(byte[] data)
	{
		{
			using (MemoryStream bos = new MemoryStream())
			{
				DeflateOutputStream deflater;
				deflater = new DeflateOutputStream(bos, 9);
				deflater.Write(data, 0, data.Length);
				// Finish writes out the remaining compressed data before the buffer is copied.
				deflater.Finish();
				return bos.ToArray();
			}
		}
	}

	public static byte[] Decompress(byte[] data)
	{
		byte[] result = InflateData(data, true);
		// A null result means the buffered pass failed, so the data is inflated again one byte at
		// a time.
		return ((result) == (null)) ? InflateData(data, false) : result;
	}

	public static byte[] InflateData(byte[] data, bool useLargeBuffer)
	{
		byte[] buf;
		MemoryStream bin = new MemoryStream(data);
		InflateInputStream InflaterStream = new InflateInputStream(bin);
		MemoryStream bos = new MemoryStream();
		int v;
		try
		{
			int d;
			d = useLargeBuffer ? 4092 : 1;
			buf = new byte[d];
			for (; (v = InflaterStream.Read(buf, 0, buf.Length)) > 0; )
			{
				bos.Write(buf, 0, v);
			}
			InflaterStream.Close();
			bos.Close();
			return bos.ToArray();
		}
		catch
		{
			// The buffered pass reports failure with null, while the one-byte pass returns
			// whatever was inflated before the error.
			return useLargeBuffer ? null : bos.ToArray();
		}
		finally
		{
			InflaterStream.Close();
			bos.Close();
		}
	}
}
