/// <summary>
/// Reads fixed-width integers and four-character tags from a stream one byte at a time, skips ahead
/// by moving the stream position, and packs or unpacks byte arrays with bzip2 and deflate.
/// DecompressAuto drives DecompressStream twice: first in a buffered mode that gives null on any
/// error, then in a one-byte mode that keeps whatever was decoded before an error.
/// </summary>
internal class StreamReadHelpers
{
	public static int ReadUInt16BigEndian(System.IO.Stream stream)
	{
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static int ReadInt16LittleEndian(System.IO.Stream stream)
	{
		// The low byte comes first, so the bytes 0x34 then 0x12 give 0x1234 (4660).
		return stream.ReadByte() + (stream.ReadByte() << 8);
	}

	public static int ReadInt32BigEndian(System.IO.Stream stream)
	{
		return (stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static long ReadInt32BigEndianAsLong(System.IO.Stream stream)
	{
		return (stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static int ReadInt16BigEndian(System.IO.Stream stream)
	{
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static int ReadInt16BigEndianSigned(System.IO.Stream stream)
	{
		return (stream.ReadByte() << 8) + stream.ReadByte();
	}

	public static string ReadFourCharString(System.IO.Stream stream)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < 4; i++)
		{
			stringBuilder.Append((char)stream.ReadByte());
		}
		return stringBuilder.ToString();
	}

	public static void SkipBytes(System.IO.Stream stream, int count)
	{
		// This moves the position without reading anything, so the stream must support seeking.
		stream.Position += count;
	}

	public static int UnsignedShiftRight(int value, int places)
	{
		if (places < 1)
		{
			return value;
		}
		// Casting to uint makes the shift fill with zeros, so -8 shifted by 1 gives 2147483644
		// rather than -4.
		return (int)((uint)value >> places);
	}

	public static byte[] CompressBzip2(byte[] content)
	{
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			Bzip2OutputStream obj = new Bzip2OutputStream(memoryStream, 9);
			obj.Write(content, 0, content.Length);
			obj.Finish();
			return memoryStream.ToArray();
		}
	}

	public static byte[] DecompressAuto(byte[] b)
	{
		byte[] array = DecompressStream(b, filter: true);
		if (array != null)
		{
			return array;
		}
		return DecompressStream(b, filter: false);
	}

	public static byte[] DecompressStream(byte[] b, bool filter)
	{
		byte[] array = null;
		// One-byte reads let a failing stream keep every byte decoded before the error.
		byte[] array2 = new byte[filter ? 4092 : 1];
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(b);
		DeflateReader deflateReader = new DeflateReader(memoryStream);
		System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream();
		try
		{
			int num;
			while ((num = deflateReader.Read(array2, 0, array2.Length)) > 0)
			{
				memoryStream2.Write(array2, 0, num);
			}
			deflateReader.Close();
			memoryStream2.Close();
			array = memoryStream2.ToArray();
		}
		catch
		{
			// Buffered mode drops partial output so that DecompressAuto retries in byte mode, and
			// byte mode returns what was written so far.
			if (filter)
			{
				array = null;
			}
			else
			{
				array = memoryStream2.ToArray();
			}
			return array;
		}
		finally
		{
			deflateReader.Close();
			memoryStream2.Close();
		}
		return array;
	}
}
