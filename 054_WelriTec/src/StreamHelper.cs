/*
 * Reads and writes fixed-size numbers and length-prefixed strings on a stream through
 * BitConverter, so byte order follows the machine. Each string is a 4-byte count followed by its
 * encoded bytes. Readers check the count against the bytes left before allocating, cut ANSI text
 * at the first zero byte and drop one trailing zero character. Unicode strings are padded to a
 * 4-byte boundary on both write and read, so each read must match the method that wrote the data.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

internal static class StreamHelper
{
	public const int IntByteCount = 4;
	private const int ShortSize = 2;
	private const int DoubleSize = 8;

	/// <summary>
	/// The caller's scratch buffer must hold at least the bytes read and is overwritten; a short
	/// read throws instead of returning partial data.
	/// </summary>
	public static short ReadInt16(Stream stream, byte[] buff)
	{
		if (stream.Read(buff, 0, 2) != 2)
		{
			throw new Exception(BookmarkStart.b("", 4));
		}

		return BitConverter.ToInt16(buff, 0);
	}

	public static int ReadInt32(Stream stream, byte[] buff)
	{
		if (stream.Read(buff, 0, 4) != 4)
		{
			throw new Exception(BookmarkStart.b("", 8));
		}

		return BitConverter.ToInt32(buff, 0);
	}

	public static double ReadDouble(Stream stream, byte[] buff)
	{
		if (stream.Read(buff, 0, 8) != 8)
		{
			throw new Exception(BookmarkStart.b("", 5));
		}

		return BitConverter.ToDouble(buff, 0);
	}

	public static int WriteInt16(Stream stream, short value)
	{
		byte[] buffer = BitConverter.GetBytes(value);
		stream.Write(buffer, 0, 2);
		return 2;
	}

	public static int WriteInt32(Stream stream, int value)
	{
		byte[] buffer = BitConverter.GetBytes(value);
		stream.Write(buffer, 0, 4);
		return 4;
	}

	public static int WriteDouble(Stream stream, double value)
	{
		byte[] buffer = BitConverter.GetBytes(value);
		stream.Write(buffer, 0, 8);
		return 8;
	}

	public static string ReadAnsiString(Stream stream, int optToken)
	{
		byte[] buf = new byte[4];
		int length = CheckLength(stream, ReadInt32(stream, buf));
		var buff = new byte[length];
		if (stream.Read(buff, 0, length) != length)
			throw new IOException();

		// A negative or too-large limit means the whole payload, and a zero byte found below
		// replaces it as the cut point.
		if (optToken < 0 || optToken > length)
		{
			optToken = length;
		}

		int index = 0;
		while (index < length)
		{
			if (buff[index] == 0)
			{
				optToken = index;
				break;
			}
			++index;
		}

		string result = Encoding.Default.GetString(buff, 0, optToken);
		return TrimString(result);
	}

	public static string ReadUnicodeString(Stream stream, int optToken)
	{
		byte[] buf = new byte[4];
		int count = ReadInt32(stream, buf);
		// The count is in UTF-16 units, and capping it at int.MaxValue / 2 keeps count * 2 from
		// overflowing.
		if (count < 0 || count > int.MaxValue / 2)
			throw new IOException();
		int length = CheckLength(stream, count * 2);
		var buff = new byte[length];
		if (stream.Read(buff, 0, length) != length)
			throw new IOException();

		// A payload of 6 bytes gives skip 2, while 8 bytes gives 4, which means no padding; moving
		// Position needs a seekable stream.
		int skip = 4 - length % 4;

		// skip empty space
		if (skip != 4)
		{
			stream.Position += skip;
		}

		string result = Encoding.Unicode.GetString(buff, 0, length);
		result = TrimString(result);
		return result;
	}

	public static int WriteAnsiString(Stream stream, string value)
	{
		return WriteString(stream, value, Encoding.Default, false);
	}

	public static int WriteUnicodeString(Stream stream, string value)
	{
		return WriteString(stream, value, Encoding.Unicode, true);
	}

	public static int WriteString(Stream stream, string value, Encoding encoding, bool addPadding = false)
	{
		if (string.IsNullOrEmpty(value))
		{
			value = BookmarkStart.b("", 2);
		}
		else if (value[value.Length - 1] != 0)
		{
			value += BookmarkStart.b("", 2);
		}

		byte[] bytes = encoding.GetBytes(value);
		int length = bytes.Length;

		// The prefix is the character count of value, not the byte count.
		byte[] buff = BitConverter.GetBytes(value.Length);

		stream.Write(buff, 0, buff.Length);
		stream.Write(bytes, 0, length);

		if (addPadding)
		{
			int skip = 4 - length % 4;

			if (skip < 4)
			{
				byte[] buffer = new byte[skip];
				stream.Write(buffer, 0, buffer.Length);
			}
		}

		// The returned size leaves out any padding bytes.
		return 4 + length;
	}

	public static void WritePadding(Stream stream, ref int size)
	{
		// Rounds size up to the next multiple of 4 and writes that many zero bytes, so 10 becomes
		// 12 after two bytes.
		int rest = size % 4;
		if (rest == 0)
		{
			return;
		}
		int skip = 4 - rest;
		for (int i = 0; i < skip; i++)
		{
			stream.WriteByte(0);
			++size;
		}
	}

	private static int CheckLength(Stream stream, int length)
	{
		// The remaining-bytes check runs only on seekable streams.
		if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
		{
			throw new IOException();
		}
		return length;
	}

	private static string TrimString(string s)
	{
		int len = s != null ? s.Length : 0;
		if (len > 0 && s[len - 1] == 0)
		{
			s = s.Substring(0, len - 1);
		}
		return s;
	}
}
