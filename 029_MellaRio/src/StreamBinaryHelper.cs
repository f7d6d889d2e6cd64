/*
 * Reads and writes little fixed-size numbers and length-prefixed strings on a Stream, using the
 * machine's native byte order from BitConverter. String writers emit a 32-bit character count,
 * then the encoded text, then optional zero padding to a 4-byte boundary. The matching readers
 * turn that count into a byte size, reject counts that overflow or exceed what a seekable stream
 * holds, and drop one trailing '\0'.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal static class StreamBinaryHelper
{
	public const int IntSize = 4;

	private const int ShortSize = 2;

	private const int DoubleSize = 8;

	/// <summary>
	/// Callers supply the scratch buffer, which must hold at least 2 bytes. A single Read returning
	/// fewer bytes throws, even if more data would follow.
	/// </summary>
	public static short ReadInt16(Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 2) != 2)
		{
			throw new InvalidDataException();
		}
		return BitConverter.ToInt16(buffer, 0);
	}

	public static int ReadInt32(Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 4) != 4)
		{
			throw new InvalidDataException();
		}
		return BitConverter.ToInt32(buffer, 0);
	}

	public static double ReadDouble(Stream stream, byte[] buffer)
	{
		if (stream.Read(buffer, 0, 8) != 8)
		{
			throw new InvalidDataException();
		}
		return BitConverter.ToDouble(buffer, 0);
	}

	public static int WriteInt16(Stream stream, short value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, 2);
		return 2;
	}

	public static int WriteInt32(Stream stream, int value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, 4);
		return 4;
	}

	public static int WriteDouble(Stream stream, double value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, 8);
		return 8;
	}

	/// <summary>
	/// The decoded length is the index of the first zero byte. If there is none, the caller's
	/// length is used as given.
	/// </summary>
	public static string ReadAnsiString(Stream stream, int length)
	{
		byte[] array = new byte[4];
		int num = ReadByteCount(stream, array, 1);
		byte[] array2 = new byte[num];
		if (stream.Read(array2, 0, num) != num)
		{
			throw new IOException();
		}
		for (int num2 = 0; num2 < num; num2++)
		{
			if (array2[num2] == 0)
			{
				length = num2;
				break;
			}
		}
		string result = Encoding.Default.GetString(array2, 0, length);
		return TrimTrailingNull(result);
	}

	public static string ReadUnicodeString(Stream stream, int length)
	{
		byte[] array = new byte[4];
		int num = ReadByteCount(stream, array, 2);
		byte[] array2 = new byte[num];
		if (stream.Read(array2, 0, num) != num)
		{
			throw new IOException();
		}
		string result = Encoding.Unicode.GetString(array2, 0, num);
		result = TrimTrailingNull(result);
		// The 4-byte prefix keeps alignment intact, so only the payload is checked: count 3 gives
		// 6 bytes, and 2 more are skipped.
		int num2 = num % 4;
		if (num2 != 0)
		{
			stream.Position += 4 - num2;
		}
		return result;
	}

	public static int WriteString(Stream stream, string value, bool align)
	{
		return WriteString(stream, value, Encoding.Default, align);
	}

	public static int WriteString(Stream stream, string value)
	{
		return WriteString(stream, value, Encoding.Unicode, true);
	}

	/// <summary>
	/// The prefix holds value.Length in characters, not bytes. Readers scale it by 1 or 2. With
	/// padding, 6 payload bytes give 10, padded to 12 and returned.
	/// </summary>
	public static int WriteString(Stream stream, string value, Encoding encoding, bool align)
	{
		int num = 5;
		if (string.IsNullOrEmpty(value))
		{
			// RecordTableEnumerator.b supplies the text written for an empty value, or the suffix
			// added when the last character is not '\0'.
			value = RecordTableEnumerator.b("", num);
		}
		else if (value[value.Length - 1] != 0)
		{
			value += RecordTableEnumerator.b("", num);
		}
		byte[] bytes = encoding.GetBytes(value);
		int num2 = bytes.Length;
		int num3 = value.Length;
		byte[] bytes2 = BitConverter.GetBytes(num3);
		stream.Write(bytes2, 0, bytes2.Length);
		stream.Write(bytes, 0, num2);
		int num4 = 4 + num2;
		if (align)
		{
			int num5 = num4 % 4;
			if (num5 != 0)
			{
				int num6 = 0;
				int num7 = 4 - num5;
				while (true)
				{
					if (num6 >= num7)
					{
						break;
					}
					stream.WriteByte(0);
					num6++;
					num4++;
				}
			}
		}
		return num4;
	}

	/// <summary>
	/// Pads with zero bytes until size is a multiple of 4 and advances size to match: 7 becomes 8.
	/// </summary>
	public static void AlignStream(Stream stream, ref int size)
	{
		int num = size % 4;
		if (num != 0)
		{
			int num2 = 0;
			int num3 = 4 - num;
			while (true)
			{
				if (num2 < num3)
				{
					stream.WriteByte(0);
					num2++;
					size++;
					continue;
				}
				break;
			}
		}
	}

	private static int ReadByteCount(Stream stream, byte[] buffer, int unitSize)
	{
		int count = ReadInt32(stream, buffer);
		// The division bound keeps count * unitSize from overflowing. With unitSize 2, any count
		// above 1073741823 is rejected.
		if (count < 0 || count > int.MaxValue / unitSize)
		{
			throw new IOException();
		}
		int size = count * unitSize;
		if (stream.CanSeek && size > stream.Length - stream.Position)
		{
			throw new IOException();
		}
		return size;
	}

	private static string TrimTrailingNull(string value)
	{
		if (value != null)
		{
			int num3 = value.Length;
			if (num3 > 0 && value[num3 - 1] == '\0')
			{
				value = value.Substring(0, num3 - 1);
			}
		}
		return value;
	}
}
