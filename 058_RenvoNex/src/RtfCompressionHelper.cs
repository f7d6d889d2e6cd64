/*
 * Static byte and string helpers with no shared mutable state. The only shared data is the prefix
 * set once in the static constructor. TryDecompress reads a 16-byte little-endian header, then
 * either copies the payload as-is or expands a back-reference stream. It preloads that stream's
 * output with the RTF prefix so references can point into it. WrapWithHeader builds the stored
 * form of that header. The remaining members search byte arrays for ASCII text, check GUID and
 * e-mail string shapes, build a UTF-16 address blob, and guess an image MIME type from leading
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class RtfCompressionHelper
{
	/// <summary>
	/// Seeds the back-reference window; TryDecompress strips it from the result, so changing even
	/// one byte shifts every reference that points into it.
	/// </summary>
	private static readonly byte[] RtfPrefix;

	static RtfCompressionHelper()
	{
		RtfPrefix = System.Text.Encoding.ASCII.GetBytes("{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx");
	}

	internal static uint ComputeChecksum(byte[] data)
	{
		return Crc32.rqb(uint.MaxValue, uint.MaxValue).rqb(data);
	}

	internal static byte[] WrapWithHeader(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			// Header is four 4-byte fields: two size fields, each set to payload length plus 12;
			// the stored-type marker TryDecompress copies through; a zero field TryDecompress
			// skips.
			stream.Write(ToLittleEndianBytes((long)(data.Length + 12)), 0, 4);
			stream.Write(ToLittleEndianBytes((long)(data.Length + 12)), 0, 4);
			stream.Write(ToLittleEndianBytes(1095517517L), 0, 4);
			stream.Write(ToLittleEndianBytes(0L), 0, 4);
			stream.Write(data, 0, data.Length);
			return stream.ToArray();
		}
	}

	internal static bool TryDecompress(byte[] data, out byte[] result)
	{
		result = null;
		int position = 0;
		int outPosition = 0;
		bool success;
		try
		{
			// Skips the first size field, reads the raw size at byte 4 and the type at byte 8, and
			// skips the field at byte 12, so the payload starts at byte 16.
			position += 4;
			int rawSize = (int)ReadUInt32(data, position);
			position += 4;
			int compressionType = (int)ReadUInt32(data, position);
			position += 4;
			position += 4;
			if (compressionType == 1095517517)
			{
				result = new byte[data.Length - position];
				System.Buffer.BlockCopy(data, position, result, outPosition, result.Length);
				success = true;
			}
			else if (compressionType == 1967544908)
			{
				// Caps the allocation at 17 output bytes per remaining input byte, the most one
				// two-byte reference can yield.
				if (rawSize < 0 || (long)rawSize > (long)(data.Length - position) * 17L)
				{
					return false;
				}
				result = new byte[RtfPrefix.Length + rawSize];
				System.Buffer.BlockCopy(RtfPrefix, 0, result, 0, RtfPrefix.Length);
				outPosition = RtfPrefix.Length;
				uint tokenCount = 0u;
				uint flags = 0u;
				while (outPosition < result.Length)
				{
					// One flag byte precedes each group of eight tokens; its low bit is shifted
					// out per token, and a clear bit means one literal byte.
					if (tokenCount++ % 8u == 0u)
					{
						flags = ReadByte(data, position++);
					}
					else
					{
						flags >>= 1;
					}
					if ((flags & 1u) != 1u)
					{
						result[outPosition++] = data[position++];
						continue;
					}
					uint offset = ReadByte(data, position++);
					uint length = ReadByte(data, position++);
					// A reference packs a 12-bit offset and a 4-bit length, giving runs of 2 to 17
					// bytes.
					offset = (offset << 4) | (length >> 4);
					length = (length & 0xFu) + 2u;
					// The offset is absolute within the current 4096-byte block, or the previous
					// block if it lies ahead. At outPosition 5000, field 100 gives 4196; field
					// 1000 gives 5096 > 5000, so 1000.
					offset = (uint)(outPosition / 4096 * 4096) + offset;
					if ((long)offset > outPosition)
					{
						offset -= 4096u;
					}
					uint end = offset + length;
					// Copies byte by byte so a reference that overlaps the bytes it is writing
					// repeats them.
					while (offset < end)
					{
						result[outPosition++] = result[offset++];
					}
				}
				byte[] buffer = result;
				result = new byte[rawSize];
				System.Buffer.BlockCopy(buffer, RtfPrefix.Length, result, 0, rawSize);
				success = true;
			}
			else
			{
				success = false;
			}
		}
		catch (ArgumentOutOfRangeException)
		{
			success = false;
		}
		catch (IndexOutOfRangeException)
		{
			success = false;
		}
		return success;
	}

	internal static bool IsBracedGuid(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		value = value.Trim();
		bool valid;
		// A braced value must be 38 characters ending in '}', a bare one 36, and dashes must sit
		// at 8, 13, 18 and 23 after any brace.
		if (value.Length > 0 && value[0] == '{')
		{
			valid = value.Length == 38 && value[37] == '}';
		}
		else
		{
			valid = value.Length == 36;
		}
		if (!valid)
		{
			return false;
		}
		int start = (value[0] == '{') ? 1 : 0;
		valid = value[start + 8] == '-' && value[start + 13] == '-' && value[start + 18] == '-' && value[start + 23] == '-';
		if (!valid)
		{
			return false;
		}
		// end drops the closing brace, so only the inner characters are checked for hex digits or
		// dashes.
		int end = value.Length - start;
		for (int i = start; i < end; i++)
		{
			char ch = value[i];
			bool isHex = (ch >= 'A' && ch <= 'F') || (ch >= 'a' && ch <= 'f') || (ch >= '0' && ch <= '9');
			if (!isHex && ch != '-')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Keeps only the low 32 bits: 0x12345678 gives 78 56 34 12.
	/// </summary>
	internal static byte[] ToLittleEndianBytes(long value)
	{
		byte[] bytes = new byte[4];
		bytes[0] = (byte)(value & 0xFFL);
		bytes[1] = (byte)((value & 0xFF00L) >> 8);
		bytes[2] = (byte)((value & 0xFF0000L) >> 16);
		bytes[3] = (byte)((value & 0xFF000000L) >> 24);
		return bytes;
	}

	private static uint ReadByte(byte[] data, int index)
	{
		return data[index];
	}

	private static uint ReadUInt32(byte[] data, int index)
	{
		if (index + 4 <= data.Length)
		{
			// Little-endian: bytes 01 00 00 00 read as 1.
			return (uint)data[3 + index] << 24 | (uint)data[2 + index] << 16 | (uint)data[1 + index] << 8 | data[index];
		}
		throw new ArgumentOutOfRangeException("index");
	}

	internal static int FindAsciiIndex(byte[] data, string text)
	{
		return FindAsciiIndexFrom(data, text, 0);
	}

	/// <summary>
	/// text must be non-empty because pattern[0] is read; matches may overlap, since scanning
	/// resumes one byte after each candidate.
	/// </summary>
	internal static int[] FindAllAsciiIndices(byte[] data, string text)
	{
		List<int> indices = new List<int>();
		byte[] pattern = System.Text.Encoding.ASCII.GetBytes(text);
		if (data.Length < pattern.Length)
		{
			return indices.ToArray();
		}
		int index = Array.IndexOf<byte>(data, pattern[0]);
		while (index != -1)
		{
			if (data.Length - index < pattern.Length)
			{
				return indices.ToArray();
			}
			bool matched = true;
			for (int i = 0; i < text.Length; i++)
			{
				if (data[index + i] != pattern[i])
				{
					matched = false;
					break;
				}
			}
			if (matched)
			{
				indices.Add(index);
			}
			index = Array.IndexOf<byte>(data, pattern[0], index + 1);
		}
		return indices.ToArray();
	}

	/// <summary>
	/// Finds the first byte with Array.IndexOf, then compares the rest; returns -1 when no full
	/// match fits before the end.
	/// </summary>
	internal static int FindAsciiIndexFrom(byte[] data, string text, int startIndex)
	{
		byte[] pattern = System.Text.Encoding.ASCII.GetBytes(text);
		if (data.Length < pattern.Length)
		{
			return -1;
		}
		int index = Array.IndexOf<byte>(data, pattern[0], startIndex);
		while (index != -1)
		{
			if (data.Length - index < pattern.Length)
			{
				return -1;
			}
			bool matched = true;
			for (int i = 0; i < text.Length; i++)
			{
				if (data[index + i] != pattern[i])
				{
					matched = false;
					break;
				}
			}
			if (matched)
			{
				return index;
			}
			index = Array.IndexOf<byte>(data, pattern[0], index + 1);
		}
		return index;
	}

	internal static string GetAsciiString(byte[] data, int offset, int count)
	{
		byte[] array = new byte[count];
		System.Buffer.BlockCopy(data, offset, array, 0, count);
		return System.Text.Encoding.ASCII.GetString(array);
	}

	internal static string ReplaceFirst(string text, string oldValue, string newValue)
	{
		// Null or empty text gives an empty string, an empty oldValue leaves text unchanged, and a
		// null newValue just removes the first match.
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		if (string.IsNullOrEmpty(oldValue))
		{
			return text;
		}
		if (string.IsNullOrEmpty(newValue))
		{
			newValue = string.Empty;
		}
		int index = text.IndexOf(oldValue);
		if (index == -1)
		{
			return text;
		}
		return text.Remove(index, oldValue.Length).Insert(index, newValue);
	}

	internal static bool IsEmailAddress(string value)
	{
		// The pattern is unanchored, so any string containing an address-like substring passes.
		return Regex.IsMatch(value, "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
	}

	internal static byte[] GetEncodedBytes(string text, AttachmentKind kind)
	{
		if (kind != AttachmentKind.Unicode)
		{
			// Every kind except Unicode is encoded as ASCII, where non-ASCII characters become
			// '?'.
			return System.Text.Encoding.ASCII.GetBytes(text);
		}
		return System.Text.Encoding.Unicode.GetBytes(text);
	}

	internal static byte[] BuildUnicodeBlob(string address, string addressType)
	{
		address = address.Trim();
		byte[] header = new byte[24]
		{
			0,
			0,
			0,
			0,
			129,
			43,
			31,
			164,
			190,
			163,
			16,
			25,
			157,
			110,
			0,
			221,
			1,
			15,
			84,
			2,
			0,
			0,
			1,
			128
		};
		// Each UTF-16 string is followed by two zero bytes: address, then type, then address
		// again; only address is trimmed.
		byte[] terminator = new byte[2];
		using (MemoryStream memoryStream = new MemoryStream())
		{
			memoryStream.Write(header, 0, header.Length);
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(address);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Write(terminator, 0, terminator.Length);
			bytes = System.Text.Encoding.Unicode.GetBytes(addressType);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Write(terminator, 0, terminator.Length);
			bytes = System.Text.Encoding.Unicode.GetBytes(address);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Write(terminator, 0, terminator.Length);
			return memoryStream.ToArray();
		}
	}

	internal static bool StartsWithBytes(byte[] data, byte[] prefix, int count)
	{
		// The same reference, including two nulls, counts as a match before any length check; a
		// count of zero matches any non-null arrays.
		if (data == prefix)
		{
			return true;
		}
		if (data == null || prefix == null || data.Length < count || prefix.Length < count)
		{
			return false;
		}
		for (int i = 0; i < count; i++)
		{
			if (data[i] != prefix[i])
			{
				return false;
			}
		}
		return true;
	}

	internal static string DetectMimeType(byte[] data)
	{
		if (data == null || data.Length < 4)
		{
			return null;
		}
		byte[] bmp = System.Text.Encoding.ASCII.GetBytes("BM");
		byte[] gif = System.Text.Encoding.ASCII.GetBytes("GIF");
		byte[] tiffLittleEndian = new byte[3] { 73, 73, 42 };
		byte[] tiffBigEndian = new byte[3] { 77, 77, 42 };
		byte[] png = new byte[4] { 137, 80, 78, 71 };
		byte[] jpegJfif = new byte[4] { 255, 216, 255, 224 };
		byte[] jpegExif = new byte[4] { 255, 216, 255, 225 };
		byte[] storage = new byte[8] { 108, 0, 0, 0, 1, 0, 0, 0 };
		// Round-trips through the same machine's byte order, so header is just the first four
		// bytes of data.
		byte[] header = BitConverter.GetBytes(BitConverter.ToUInt32(data, 0));
		if (StartsWithBytes(header, bmp, bmp.Length))
		{
			return "image/bmp";
		}
		if (StartsWithBytes(header, gif, gif.Length))
		{
			return "image/gif";
		}
		if (StartsWithBytes(header, tiffLittleEndian, tiffLittleEndian.Length))
		{
			return "image/tiff";
		}
		if (StartsWithBytes(header, tiffBigEndian, tiffBigEndian.Length))
		{
			return "image/tiff";
		}
		if (StartsWithBytes(header, png, png.Length))
		{
			return "image/png";
		}
		if (StartsWithBytes(header, jpegJfif, jpegJfif.Length))
		{
			return "image/jpeg";
		}
		if (StartsWithBytes(header, jpegExif, jpegExif.Length))
		{
			return "image/jpeg";
		}
		// Returns null for null or short input, but an empty string when no signature matches.
		if (data.Length < 8)
		{
			return string.Empty;
		}
		header = BitConverter.GetBytes(BitConverter.ToUInt64(data, 0));
		if (StartsWithBytes(header, storage, storage.Length))
		{
			return "application/x-ole-storage";
		}
		return string.Empty;
	}
}
