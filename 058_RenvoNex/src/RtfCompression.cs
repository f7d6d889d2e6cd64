/*
 * Static byte and string helpers that hold no state except the read-only dictionary prefix.
 * TryDecompress unpacks a container that has a 16-byte header. It either copies the stored bytes
 * or expands a back-reference stream over that preloaded prefix. CreateContainer writes the
 * uncompressed form that TryDecompress reads back. Byte pattern search, GUID and address checks, a
 * property block builder and signature-based MIME sniffing sit alongside.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class RtfCompression
{
	/// <summary>
	/// Preloads the decompression output so early back-references can point into this text; its
	/// length is where real output begins and is cut off afterwards.
	/// </summary>
	private static readonly byte[] RtfPrefix = Encoding.ASCII.GetBytes("{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx");

	internal static uint ComputeHash(byte[] data)
	{
		return Hasher.rph(uint.MaxValue, uint.MaxValue).rph(data);
	}

	/// <summary>
	/// Writes a 16-byte header: data.Length + 12 twice, the uncompressed type marker TryDecompress
	/// looks for, and a zero word. For 10 data bytes both size fields are 22 and the result is 26
	/// bytes.
	/// </summary>
	internal static byte[] CreateContainer(byte[] data)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			memoryStream.Write(ToLittleEndianBytes((data.Length + 12)), 0, 4);
			memoryStream.Write(ToLittleEndianBytes((data.Length + 12)), 0, 4);
			memoryStream.Write(ToLittleEndianBytes(1095517517L), 0, 4);
			memoryStream.Write(ToLittleEndianBytes(0L), 0, 4);
			memoryStream.Write(data, 0, data.Length);
			result = memoryStream.ToArray();
		}
		return result;
	}

	/// <summary>
	/// Reads the size at offset 4 and the type at 8, and the payload starts at 16. A read past
	/// either array throws one of the caught exceptions and yields false, possibly after result was
	/// assigned, so read result only on true.
	/// </summary>
	internal static bool TryDecompress(byte[] data, out byte[] result)
	{
		result = null;
		int inPos = 0;
		int outPos = 0;
		try
		{
			inPos += 4;
			int rawSize = (int)ReadUInt32(data, inPos);
			inPos += 4;
			int compressionType = (int)ReadUInt32(data, inPos);
			inPos += 4;
			inPos += 4;
			// The uncompressed marker returns the payload as-is, without checking it against the
			// size field.
			if (compressionType == 1095517517)
			{
				result = new byte[data.Length - inPos];
				Buffer.BlockCopy(data, inPos, result, outPos, result.Length);
				return true;
			}
			if (compressionType != 1967544908)
			{
				return false;
			}
			// Rejects negative sizes and sizes over eight times the remaining input, bounding the
			// allocation below.
			if (rawSize < 0 || (long)rawSize > (long)(data.Length - inPos) * 8L)
			{
				return false;
			}
			result = new byte[RtfPrefix.Length + rawSize];
			Buffer.BlockCopy(RtfPrefix, 0, result, 0, RtfPrefix.Length);
			outPos = RtfPrefix.Length;
			uint flagCount = 0U;
			uint flags = 0U;
			// A control byte gives one flag per token for the next eight tokens, lowest bit first:
			// clear copies a literal byte, set reads a two-byte reference.
			while (outPos < result.Length)
			{
				if (flagCount++ % 8U == 0U)
				{
					flags = ReadByte(data, inPos++);
				}
				else
				{
					flags >>= 1;
				}
				if ((flags & 1U) != 1U)
				{
					result[outPos++] = data[inPos++];
				}
				else
				{
					uint offset = ReadByte(data, inPos++);
					uint length = ReadByte(data, inPos++);
					// A 12-bit offset (first byte plus the high nibble of the second) and a 4-bit
					// length, so runs span 2 to 17 bytes.
					offset = (offset << 4 | length >> 4);
					length = (length & 15U) + 2U;
					// The offset lies within outPos's 4096-byte block, or the block before if it
					// would point ahead. At outPos 5000, offset 100 gives 4196 and is kept; offset
					// 1000 gives 5096 and becomes 1000.
					offset = (uint)(outPos / 4096 * 4096) + offset;
					if (offset > outPos)
					{
						offset -= 4096U;
					}
					uint end = offset + length;
					// Byte-by-byte copying lets a run overlap its own output, repeating short
					// patterns; a run past the end throws and ends in false.
					while (offset < end)
					{
						result[outPos++] = result[offset++];
					}
				}
			}
			byte[] decompressed = result;
			result = new byte[rawSize];
			Buffer.BlockCopy(decompressed, RtfPrefix.Length, result, 0, rawSize);
			return true;
		}
		catch (ArgumentOutOfRangeException)
		{
		}
		catch (IndexOutOfRangeException)
		{
		}
		return false;
	}

	/// <summary>
	/// Accepts 36 characters, or 38 in braces, after trimming; null or empty gives false.
	/// </summary>
	internal static bool IsGuidString(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
		value = value.Trim();
		bool valid;
		if (value[0] == '{')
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
		int start = value[0] == '{' ? 1 : 0;
		if (value[start + 8] != '-' || value[start + 13] != '-' || value[start + 18] != '-' || value[start + 23] != '-')
		{
			return false;
		}
		// The scan skips the closing brace; every other non-hyphen must be a hex digit of either
		// case.
		int end = value.Length - start;
		for (int i = start; i < end; i++)
		{
			char c = value[i];
			if ((c < '0' || c > '9') && (c < 'a' || c > 'f') && (c < 'A' || c > 'F'))
			{
				if (c != '-')
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Keeps only the low 32 bits, least significant first: 0x01020304 becomes 04 03 02 01.
	/// </summary>
	internal static byte[] ToLittleEndianBytes(long value)
	{
		byte[] bytes = new byte[4];
		bytes[0] = (byte)(value & 255L);
		bytes[1] = (byte)((value & 65280L) >> 8);
		bytes[2] = (byte)((value & 16711680L) >> 16);
		bytes[3] = (byte)((value & 4278190080L) >> 24);
		return bytes;
	}

	private static uint ReadByte(byte[] data, int index)
	{
		return data[index];
	}

	private static uint ReadUInt32(byte[] data, int index)
	{
		if (index + 4 > data.Length)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		return (uint)data[3 + index] << 24 | (uint)data[2 + index] << 16 | (uint)data[1 + index] << 8 | data[index];
	}

	internal static int IndexOf(byte[] data, string pattern)
	{
		return IndexOfFrom(data, pattern, 0);
	}

	/// <summary>
	/// Ascending start indexes of pattern's ASCII bytes; searching resumes one byte after each
	/// candidate, so overlaps count: "aa" in "aaa" gives 0 and 1.
	/// </summary>
	internal static int[] FindAllOccurrences(byte[] data, string pattern)
	{
		List<int> list = new List<int>();
		byte[] bytes = Encoding.ASCII.GetBytes(pattern);
		if (data.Length < bytes.Length)
		{
			return list.ToArray();
		}
		int index = Array.IndexOf<byte>(data, bytes[0]);
		while (index != -1)
		{
			if (data.Length - index < bytes.Length)
			{
				return list.ToArray();
			}
			bool match = true;
			for (int i = 0; i < bytes.Length; i++)
			{
				if (data[index + i] != bytes[i])
				{
					match = false;
					break;
				}
			}
			if (match)
			{
				list.Add(index);
			}
			index = Array.IndexOf<byte>(data, bytes[0], index + 1);
		}
		return list.ToArray();
	}

	internal static int IndexOfFrom(byte[] data, string pattern, int startIndex)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(pattern);
		if (data.Length < bytes.Length)
		{
			return -1;
		}
		int index = Array.IndexOf<byte>(data, bytes[0], startIndex);
		while (index != -1)
		{
			if (data.Length - index < bytes.Length)
			{
				return -1;
			}
			bool match = true;
			for (int i = 0; i < bytes.Length; i++)
			{
				if (data[index + i] != bytes[i])
				{
					match = false;
					break;
				}
			}
			if (match)
			{
				return index;
			}
			index = Array.IndexOf<byte>(data, bytes[0], index + 1);
		}
		return index;
	}

	internal static string GetAsciiString(byte[] data, int offset, int count)
	{
		byte[] buffer = new byte[count];
		Buffer.BlockCopy(data, offset, buffer, 0, count);
		return Encoding.ASCII.GetString(buffer);
	}

	/// <summary>
	/// Null or empty text gives an empty string, an empty oldValue returns text unchanged, and a
	/// null newValue deletes the first match.
	/// </summary>
	internal static string ReplaceFirst(string text, string oldValue, string newValue)
	{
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

	/// <summary>
	/// Unanchored, so any address-shaped substring makes the whole value match.
	/// </summary>
	internal static bool IsEmailAddress(string value)
	{
		return Regex.IsMatch(value, "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
	}

	internal static byte[] GetBytes(string value, ResultOrder encoding)
	{
		if (encoding != ResultOrder.Unicode)
		{
			return Encoding.ASCII.GetBytes(value);
		}
		return Encoding.Unicode.GetBytes(value);
	}

	/// <summary>
	/// After the fixed 24-byte header come the trimmed name, the untrimmed addressType, and the
	/// name again, each UTF-16LE plus a two-byte zero. Name "Al" with type "SMTP" gives 24 + 6 + 10
	/// + 6 = 46 bytes.
	/// </summary>
	internal static byte[] BuildPropertyBlock(string name, string addressType)
	{
		name = name.Trim();
		byte[] header = new byte[]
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
		byte[] terminator = new byte[2];
		byte[] bytes;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			memoryStream.Write(header, 0, header.Length);
			bytes = Encoding.Unicode.GetBytes(name);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Write(terminator, 0, terminator.Length);
			bytes = Encoding.Unicode.GetBytes(addressType);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Write(terminator, 0, terminator.Length);
			bytes = Encoding.Unicode.GetBytes(name);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Write(terminator, 0, terminator.Length);
			bytes = memoryStream.ToArray();
		}
		return bytes;
	}

	internal static bool StartsWith(byte[] data, byte[] prefix, int count)
	{
		if (data == prefix)
		{
			return true;
		}
		if (data == null || prefix == null)
		{
			return false;
		}
		if (data.Length < count || prefix.Length < count)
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

	/// <summary>
	/// Null for null or under four bytes, a MIME type on a signature match, else an empty string,
	/// so too-short input differs from unknown content.
	/// </summary>
	internal static string DetectMimeType(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		if (data.Length < 4)
		{
			return null;
		}
		byte[] bmpSignature = Encoding.ASCII.GetBytes("BM");
		byte[] gifSignature = Encoding.ASCII.GetBytes("GIF");
		byte[] tiffIntelSignature = new byte[]
		{
			73,
			73,
			42
		};
		byte[] tiffMotorolaSignature = new byte[]
		{
			77,
			77,
			42
		};
		byte[] pngSignature = new byte[]
		{
			137,
			80,
			78,
			71
		};
		byte[] jfifSignature = new byte[]
		{
			byte.MaxValue,
			216,
			byte.MaxValue,
			224
		};
		byte[] exifSignature = new byte[]
		{
			byte.MaxValue,
			216,
			byte.MaxValue,
			225
		};
		byte[] storageSignature = new byte[8];
		storageSignature[0] = 108;
		storageSignature[4] = 1;
		// BitConverter's round trip on one machine keeps the first four bytes in their original
		// order.
		byte[] bytes = BitConverter.GetBytes(BitConverter.ToUInt32(data, 0));
		if (StartsWith(bytes, bmpSignature, bmpSignature.Length))
		{
			return "image/bmp";
		}
		if (StartsWith(bytes, gifSignature, gifSignature.Length))
		{
			return "image/gif";
		}
		if (StartsWith(bytes, tiffIntelSignature, tiffIntelSignature.Length))
		{
			return "image/tiff";
		}
		if (StartsWith(bytes, tiffMotorolaSignature, tiffMotorolaSignature.Length))
		{
			return "image/tiff";
		}
		if (StartsWith(bytes, pngSignature, pngSignature.Length))
		{
			return "image/png";
		}
		if (StartsWith(bytes, jfifSignature, jfifSignature.Length))
		{
			return "image/jpeg";
		}
		if (StartsWith(bytes, exifSignature, exifSignature.Length))
		{
			return "image/jpeg";
		}
		if (data.Length < 8)
		{
			return string.Empty;
		}
		bytes = BitConverter.GetBytes(BitConverter.ToUInt64(data, 0));
		if (StartsWith(bytes, storageSignature, storageSignature.Length))
		{
			return "application/x-ole-storage";
		}
		return string.Empty;
	}
}
