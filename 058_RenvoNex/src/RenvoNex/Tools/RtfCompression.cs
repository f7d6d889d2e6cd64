/*
 * Byte-level helpers for messages, built mainly around the compressed RTF container. CompressRtf
 * wraps raw RTF in a 16-byte header marked as uncompressed. DecompressRtf reads that header and
 * either copies the stored bytes or expands a compressed stream against the rtfPrefix dictionary.
 * ReadUInt32 and EncodeInt32 read and write the little-endian header fields. The remaining methods
 * are independent byte searches, string checks, MAPI entry building and image signature detection.
 * No state is shared except the read-only rtfPrefix.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

namespace RenvoNex.Tools
{
	internal class RtfCompression
	{
		/// <summary>
		/// Seed content placed ahead of the decompressed output so that back-references near the
		/// start of a compressed stream can point into it; DecompressRtf strips it again before
		/// returning.
		/// </summary>
		private static readonly byte[] rtfPrefix = Encoding.ASCII.GetBytes("{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx");

		internal static uint ComputeChecksum(byte[] data)
		{
			return Crc32.Create(uint.MaxValue, uint.MaxValue).Compute(data);
		}

		internal static byte[] CompressRtf(byte[] data)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// The header holds two size fields, each set to the data length plus 12, then the
				// uncompressed marker, then a zero field. For 100 data bytes both size fields are
				// 112 and the result is 116 bytes.
				memoryStream.Write(EncodeInt32(data.Length + 12), 0, 4);
				memoryStream.Write(EncodeInt32(data.Length + 12), 0, 4);
				memoryStream.Write(EncodeInt32(1095517517L), 0, 4);
				memoryStream.Write(EncodeInt32(0L), 0, 4);
				memoryStream.Write(data, 0, data.Length);
				return memoryStream.ToArray();
			}
		}

		internal static bool DecompressRtf(byte[] input, out byte[] output)
		{
			uint flagCount = 0u;
			uint flags = 0u;
			bool result = false;
			output = null;
			int inPos = 0;
			int outPos = 0;
			try
			{
				// Skips the first size field. ReadUInt32 throws ArgumentOutOfRangeException,
				// caught below, when fewer than four bytes remain for a field it reads.
				inPos += 4;
				int rawSize = (int)ReadUInt32(input, inPos);
				inPos += 4;
				int magic = (int)ReadUInt32(input, inPos);
				inPos += 4;
				// The fourth header field is skipped without being checked.
				inPos += 4;
				// For the uncompressed marker the result is every byte after the 16-byte header,
				// and rawSize is not applied.
				if (magic == 1095517517)
				{
					output = new byte[input.Length - inPos];
					Buffer.BlockCopy(input, inPos, output, outPos, output.Length);
					result = true;
					return result;
				}
				if (magic != 1967544908)
				{
					result = false;
					return result;
				}
				// Rejects a negative declared size, or one larger than eight times the remaining
				// input bytes, before the buffer is allocated.
				if (rawSize < 0 || (long)rawSize > (long)(input.Length - inPos) * 8L)
				{
					result = false;
					return result;
				}
				// The buffer holds the prefix followed by rawSize output bytes. Output positions
				// and back-reference offsets are counted from the start of this combined buffer.
				output = new byte[rtfPrefix.Length + rawSize];
				Buffer.BlockCopy(rtfPrefix, 0, output, 0, rtfPrefix.Length);
				outPos = rtfPrefix.Length;
				flagCount = 0u;
				flags = 0u;
				while (outPos < output.Length)
				{
					// A control byte is read before each group of eight tokens, and its bits are
					// consumed lowest first by shifting.
					if (flagCount++ % 8u == 0u)
					{
						flags = ReadByte(input, inPos++);
					}
					else
					{
						flags >>= 1;
					}
					// A clear bit means one literal byte is copied from the input.
					if ((flags & 1u) != 1u)
					{
						output[outPos++] = input[inPos++];
						continue;
					}
					// A set bit means a two-byte reference. The first byte and the high nibble of
					// the second form a 12-bit offset, and the low nibble plus 2 gives a length
					// from 2 to 17.
					uint offset = ReadByte(input, inPos++);
					uint length = ReadByte(input, inPos++);
					offset = offset << 4 | length >> 4;
					length = (length & 15u) + 2u;
					// The offset is placed in the current 4096-byte window and moved one window
					// back if it lies ahead of outPos. For example, offset 1000 at outPos 4196
					// first gives 5096 and then 1000, while offset 100 at outPos 5000 gives 4196.
					offset = (uint)(outPos / 4096 * 4096) + offset;
					if (offset > outPos)
					{
						offset -= 4096u;
					}
					uint end = offset + length;
					// Copies one byte at a time, so a reference that overlaps the bytes being
					// written repeats them. A copy that runs past the buffer end throws
					// IndexOutOfRangeException, and the method returns false.
					while (offset < end)
					{
						output[outPos++] = output[offset++];
					}
				}
				byte[] buffer = output;
				// Drops the prefix so that only the rawSize decoded bytes are returned.
				output = new byte[rawSize];
				Buffer.BlockCopy(buffer, rtfPrefix.Length, output, 0, rawSize);
				result = true;
			}
			catch (ArgumentOutOfRangeException)
			{
				result = false;
			}
			catch (IndexOutOfRangeException)
			{
				// Raised when the input ends before the declared size has been produced, or when a
				// reference runs past the buffer.
				result = false;
			}
			return result;
		}

		/// <summary>
		/// After trimming, accepts 36 characters, or 38 with surrounding braces. Hyphens must sit
		/// at offsets 8, 13, 18 and 23 past any opening brace, with only hex digits or hyphens
		/// elsewhere. Null, empty or whitespace input gives false.
		/// </summary>
		internal static bool IsGuidString(string value)
		{
			bool result;
			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}
			value = value.Trim();
			if ('{' == value[0])
			{
				result = 38 == value.Length && '}' == value[37];
			}
			else
			{
				result = 36 == value.Length;
			}
			if (!result)
			{
				return false;
			}
			int start = '{' == value[0] ? 1 : 0;
			result = '-' == value[start + 8] && '-' == value[start + 13] && '-' == value[start + 18] && '-' == value[start + 23];
			if (!result)
			{
				return false;
			}
			// The end index leaves out the closing brace. For a braced value start is 1 and end is
			// 37, so indices 1 to 36 are checked.
			int end = value.Length - start;
			for (int i = start; i < end; i++)
			{
				char c = value[i];
				result = ('A' <= c && c <= 'F') || ('a' <= c && c <= 'f') || ('0' <= c && c <= '9') || c == '-';
				if (!result)
				{
					return false;
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the low 32 bits in little-endian order and drops any higher bits; 0x12345678
		/// becomes 78 56 34 12.
		/// </summary>
		internal static byte[] EncodeInt32(long value)
		{
			return new byte[]
			{
				(byte)(value & 255L),
				(byte)((value & 65280L) >> 8),
				(byte)((value & 16711680L) >> 16),
				(byte)((value & 4278190080L) >> 24)
			};
		}

		private static uint ReadByte(byte[] data, int index)
		{
			return data[index];
		}

		/// <summary>
		/// Reads four bytes at index in little-endian order, and throws ArgumentOutOfRangeException
		/// when fewer than four remain.
		/// </summary>
		private static uint ReadUInt32(byte[] data, int index)
		{
			if (index + 4 > data.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return (uint)data[3 + index] << 24 | (uint)data[2 + index] << 16 | (uint)data[1 + index] << 8 | data[index];
		}

		internal static int IndexOfBytes(byte[] data, string text)
		{
			return RtfCompression.FindOffset(data, text, 0);
		}

		/// <summary>
		/// Candidate positions come from searching for the pattern's first byte and advance one at
		/// a time, so overlapping matches are all listed: "aa" in "aaa" yields 0 and 1. The text
		/// goes through ASCII encoding, so a non-ASCII character only matches a '?' byte.
		/// </summary>
		internal static int[] FindAllOffsets(byte[] data, string text)
		{
			int position = -1;
			List<int> list = new List<int>();
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			if (data.Length < bytes.Length)
			{
				return list.ToArray();
			}
			position = Array.IndexOf<byte>(data, bytes[0]);
			while (position != -1)
			{
				// Any later candidate lies even closer to the end, so the scan stops here.
				if (data.Length - position < bytes.Length)
				{
					break;
				}
				bool found = true;
				int i = 0;
				while (i < bytes.Length)
				{
					if (data[position + i] != bytes[i])
					{
						found = false;
						break;
					}
					i++;
				}
				if (found)
				{
					list.Add(position);
				}
				position = Array.IndexOf<byte>(data, bytes[0], position + 1);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns the first match at or after startIndex, or -1 if there is none.
		/// </summary>
		internal static int FindOffset(byte[] data, string text, int startIndex)
		{
			int position = -1;
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			if (data.Length < bytes.Length)
			{
				return -1;
			}
			position = Array.IndexOf<byte>(data, bytes[0], startIndex);
			while (position != -1)
			{
				if (data.Length - position < bytes.Length)
				{
					return -1;
				}
				bool found = true;
				int i = 0;
				while (i < text.Length)
				{
					if (data[position + i] != bytes[i])
					{
						found = false;
						break;
					}
					i++;
				}
				if (found)
				{
					break;
				}
				position = Array.IndexOf<byte>(data, bytes[0], position + 1);
			}
			return position;
		}

		internal static string ReadAsciiString(byte[] data, int offset, int count)
		{
			// Bytes above 127 come back as '?' from ASCII decoding.
			byte[] buffer = new byte[count];
			Buffer.BlockCopy(data, offset, buffer, 0, count);
			return Encoding.ASCII.GetString(buffer);
		}

		/// <summary>
		/// Replaces only the first occurrence: ("a-b-c", "-", "+") gives "a+b-c". Null or empty
		/// text yields an empty string, an empty oldValue leaves the text unchanged, and a null
		/// newValue deletes the match.
		/// </summary>
		internal static string ReplaceText(string text, string oldValue, string newValue)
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

		internal static bool IsEmailAddress(string value)
		{
			return Regex.IsMatch(value, "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
		}

		/// <summary>
		/// Uses UTF-16 little-endian for the Unicode format and ASCII for any other value.
		/// </summary>
		internal static byte[] GetMessageBytes(string text, OutlookMessageFormat format)
		{
			if (format == OutlookMessageFormat.Unicode)
			{
				return Encoding.Unicode.GetBytes(text);
			}
			return Encoding.ASCII.GetBytes(text);
		}

		/// <summary>
		/// Writes a fixed 24-byte header, then the trimmed display name, the address type, and the
		/// display name again, each as UTF-16LE followed by a two-byte zero terminator. "Ann" with
		/// "SMTP" gives 24 + 8 + 10 + 8 = 50 bytes. The address type is not trimmed.
		/// </summary>
		internal static byte[] BuildMapiEntry(string displayName, string addressType)
		{
			displayName = displayName.Trim();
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
			byte[] emptyBytes = new byte[2];
			byte[] terminator = emptyBytes;
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				memoryStream.Write(header, 0, header.Length);
				byte[] bytes = Encoding.Unicode.GetBytes(displayName);
				memoryStream.Write(bytes, 0, bytes.Length);
				memoryStream.Write(terminator, 0, terminator.Length);
				bytes = Encoding.Unicode.GetBytes(addressType);
				memoryStream.Write(bytes, 0, bytes.Length);
				memoryStream.Write(terminator, 0, terminator.Length);
				bytes = Encoding.Unicode.GetBytes(displayName);
				memoryStream.Write(bytes, 0, bytes.Length);
				memoryStream.Write(terminator, 0, terminator.Length);
				bytes = memoryStream.ToArray();
				result = bytes;
			}
			return result;
		}

		/// <summary>
		/// True when both arguments are the same reference, including both null, or when the first
		/// count bytes agree. An array shorter than count gives false, and a count of zero gives
		/// true for two non-null arrays.
		/// </summary>
		internal static bool StartsWithBytes(byte[] first, byte[] second, int count)
		{
			if (first == second)
			{
				return true;
			}
			if (first == null)
			{
				return false;
			}
			if (second == null)
			{
				return false;
			}
			if (first.Length < count)
			{
				return false;
			}
			if (second.Length < count)
			{
				return false;
			}
			int i = 0;
			while (i < count)
			{
				if (first[i] != second[i])
				{
					return false;
				}
				i++;
			}
			return true;
		}

		/// <summary>
		/// Returns null for null input or fewer than 4 bytes, a MIME type when a leading signature
		/// matches, and an empty string otherwise. The 8-byte storage signature is tested only
		/// after every image check fails, and only when at least 8 bytes exist.
		/// </summary>
		internal static string DetectMimeType(byte[] data)
		{
			if (data == null || data.Length < 4)
			{
				return null;
			}
			byte[] bmpSignature = Encoding.ASCII.GetBytes("BM");
			byte[] gifSignature = Encoding.ASCII.GetBytes("GIF");
			byte[] tiffLittleEndian = new byte[]
			{
				73,
				73,
				42
			};
			byte[] tiffBigEndian = new byte[]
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
			byte[] jpegJfif = new byte[]
			{
				255,
				216,
				255,
				224
			};
			byte[] jpegExif = new byte[]
			{
				255,
				216,
				255,
				225
			};
			byte[] storage = new byte[8];
			storage[0] = 108;
			storage[4] = 1;
			byte[] storageSignature = storage;
			// BitConverter uses the machine byte order both when reading and when writing, so head
			// holds exactly the first four input bytes.
			byte[] head = BitConverter.GetBytes(BitConverter.ToUInt32(data, 0));
			if (RtfCompression.StartsWithBytes(head, bmpSignature, bmpSignature.Length))
			{
				return "image/bmp";
			}
			if (RtfCompression.StartsWithBytes(head, gifSignature, gifSignature.Length))
			{
				return "image/gif";
			}
			if (RtfCompression.StartsWithBytes(head, tiffLittleEndian, tiffLittleEndian.Length))
			{
				return "image/tiff";
			}
			if (RtfCompression.StartsWithBytes(head, tiffBigEndian, tiffBigEndian.Length))
			{
				return "image/tiff";
			}
			if (RtfCompression.StartsWithBytes(head, pngSignature, pngSignature.Length))
			{
				return "image/png";
			}
			if (RtfCompression.StartsWithBytes(head, jpegJfif, jpegJfif.Length))
			{
				return "image/jpeg";
			}
			if (RtfCompression.StartsWithBytes(head, jpegExif, jpegExif.Length))
			{
				return "image/jpeg";
			}
			if (data.Length < 8)
			{
				return string.Empty;
			}
			head = BitConverter.GetBytes(BitConverter.ToUInt64(data, 0));
			if (RtfCompression.StartsWithBytes(head, storageSignature, storageSignature.Length))
			{
				return "application/x-ole-storage";
			}
			return string.Empty;
		}
	}
}
