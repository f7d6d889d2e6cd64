/*
 * Reads and writes fixed-size numbers and length-prefixed strings on a stream through
 * BitConverter, so byte order follows the machine's native order. Readers fill a caller-supplied
 * buffer that must hold at least the value's size, and a short read throws. Each string carries a
 * four-byte count prefix: the ANSI reader treats it as a byte count, the Unicode reader as a count
 * of two-byte units. Unicode data is padded to a four-byte boundary on both write and read.
 * CheckByteCount vets every string size before its buffer is allocated.
 */
using System;
using System.IO;
using System.Text;

internal static class BinaryStreamCodec
{
	public const int IntSize = 4;

	private const int ShortSize = 2;

	private const int DoubleSize = 8;

	public static short ReadShort(System.IO.Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 2) != 2)
		{
			throw new Exception(WelriTec.BookmarkStart.b("", 11));
		}
		return BitConverter.ToInt16(buffer, 0);
	}

	public static int ReadInt(System.IO.Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 4) != 4)
		{
			throw new Exception(WelriTec.BookmarkStart.b("", 8));
		}
		return BitConverter.ToInt32(buffer, 0);
	}

	public static double ReadDouble(System.IO.Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 8) != 8)
		{
			throw new Exception(WelriTec.BookmarkStart.b("", 7));
		}
		return BitConverter.ToDouble(buffer, 0);
	}

	public static int WriteShort(System.IO.Stream stream, short value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, 2);
		return 2;
	}

	public static int WriteInt(System.IO.Stream stream, int value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, 4);
		return 4;
	}

	public static int WriteDouble(System.IO.Stream stream, double value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, 8);
		return 8;
	}

	/// <summary>
	/// length caps the bytes decoded; a negative or too large value means the whole payload, and
	/// the first zero byte cuts it shorter. Example: payload "AB", zero, "C" with length 10 decodes
	/// 2 bytes.
	/// </summary>
	public static string ReadAnsiString(System.IO.Stream stream, int length)
	{
		byte[] sizeBuffer = new byte[4];
		int byteCount = ReadInt(stream, sizeBuffer);
		CheckByteCount(stream, byteCount);
		byte[] data = new byte[byteCount];
		if (stream.Read(data, 0, byteCount) != byteCount)
		{
			throw new IOException();
		}
		if (length < 0 || length > byteCount)
		{
			length = byteCount;
		}
		for (int i = 0; i < byteCount; i++)
		{
			if (data[i] == 0)
			{
				length = i;
				break;
			}
		}
		Encoding encoding = Encoding.Default;
		string text = encoding.GetString(data, 0, length);
		return TrimTrailingNull(text);
	}

	public static string ReadUnicodeString(System.IO.Stream stream, int length)
	{
		byte[] sizeBuffer = new byte[4];
		// The count is widened to long before doubling, so a prefix near int.MaxValue cannot wrap
		// into a negative size.
		long declaredByteCount = (long)ReadInt(stream, sizeBuffer) * 2;
		CheckByteCount(stream, declaredByteCount);
		int byteCount = (int)declaredByteCount;
		byte[] data = new byte[byteCount];
		if (stream.Read(data, 0, byteCount) != byteCount)
		{
			throw new IOException();
		}
		// Example: 6 bytes gives padding 2; a multiple of four gives 4, which means no padding.
		int padding = 4 - byteCount % 4;
		if (padding != 4)
		{
			stream.Position += padding;
		}
		Encoding unicode = Encoding.Unicode;
		string text = unicode.GetString(data, 0, byteCount);
		text = TrimTrailingNull(text);
		return text;
	}

	public static int WriteAnsiString(System.IO.Stream stream, string value)
	{
		Encoding encoding = Encoding.Default;
		return WriteEncodedString(stream, value, encoding, false);
	}

	public static int WriteUnicodeString(System.IO.Stream stream, string value)
	{
		return WriteEncodedString(stream, value, Encoding.Unicode, true);
	}

	/// <summary>
	/// The prefix is value.Length in characters, so for Unicode it matches the reader's doubling.
	/// The returned size counts the prefix and data but not the alignment padding.
	/// </summary>
	public static int WriteEncodedString(System.IO.Stream stream, string value, Encoding encoding, bool alignToFour = false)
	{
		if (string.IsNullOrEmpty(value))
		{
			value = WelriTec.BookmarkStart.b("", 11);
		}
		else if (value[value.Length - 1] != '\0')
		{
			value += WelriTec.BookmarkStart.b("", 11);
		}
		byte[] bytes = encoding.GetBytes(value);
		int byteCount = bytes.Length;
		int charCount = value.Length;
		byte[] lengthBytes = BitConverter.GetBytes(charCount);
		stream.Write(lengthBytes, 0, lengthBytes.Length);
		stream.Write(bytes, 0, byteCount);
		if (alignToFour)
		{
			int padding = 4 - byteCount % 4;
			if (padding < 4)
			{
				byte[] paddingBytes = new byte[padding];
				stream.Write(paddingBytes, 0, paddingBytes.Length);
			}
		}
		return 4 + byteCount;
	}

	/// <summary>
	/// position advances with each zero byte so the caller's running offset stays in step; 10
	/// writes two bytes and ends at 12.
	/// </summary>
	public static void WriteAlignmentPadding(System.IO.Stream stream, ref int position)
	{
		int remainder = position % 4;
		if (remainder == 0)
		{
			return;
		}
		int count = 4 - remainder;
		for (int i = 0; i < count; i++)
		{
			stream.WriteByte(0);
			position++;
		}
	}

	private static void CheckByteCount(System.IO.Stream stream, long byteCount)
	{
		// On a seekable stream the bytes must also remain before the end; other streams depend on
		// the later read-length check.
		if (byteCount < 0 || byteCount > int.MaxValue || (stream.CanSeek && byteCount > stream.Length - stream.Position))
		{
			throw new IOException();
		}
	}

	private static string TrimTrailingNull(string text)
	{
		// Only one trailing character is removed.
		int length = text != null ? text.Length : 0;
		if (length > 0 && text[length - 1] == '\0')
		{
			text = text.Substring(0, length - 1);
		}
		return text;
	}
}
