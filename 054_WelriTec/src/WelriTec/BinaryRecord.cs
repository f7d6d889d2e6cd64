/*
 * Provides an abstract base for binary records, plus shared static helpers for bit fields,
 * fixed-size integers and UTF-16 strings that read and write through Streams or byte arrays. Each
 * constructor fills the record by calling a virtual method: a byte array goes through WriteBuffer
 * and WriteBufferAt into WriteBufferRange, and a stream goes through ReadFrom into
 * WriteBufferRange. Length and output come from the StreamSource returned by GetSource:
 * WriteContentTo sizes a buffer with GetLength and fills it with CopyContentTo. Integer
 * conversions use BitConverter, so their byte order follows the host's
 * BitConverter.IsLittleEndian.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace WelriTec
{
	[StructLayout(LayoutKind.Sequential)]
	[CLSCompliant(false)]
	internal abstract class BinaryRecord
	{
		private const int BitsInByte = 8;
		private const int BitsInShort = 16;
		private const int BitsInInt = 32;

		/// <summary>
		/// Lookup table of ARGB values that FindColorIndex searches. It holds 17 entries, and each
		/// position is the index that FindColorIndex returns.
		/// </summary>
		internal static readonly int[] NamedColorArgb;

		static BinaryRecord()
		{
			NamedColorArgb = new int[]
			{
				0, -16777216, -16776961, -16711681, -16744448, -65281, -65536, -256, -1,
				-16777077, -16741493, -16751616, -7667573, -7667712, -256, -5658199, -2894893
			};
		}

		internal BinaryRecord()
		{
		}

		/// <summary>
		/// These constructors call virtual methods, which run the most derived override before the
		/// derived constructor body. The base GetSource throws, so a subclass must override it to
		/// return a source that is ready at that point.
		/// </summary>
		internal BinaryRecord(byte[] data)
		{
			this.WriteBuffer(data);
		}

		internal BinaryRecord(byte[] data, int offset)
		{
			this.WriteBufferAt(data, offset);
		}

		internal BinaryRecord(byte[] data, int offset, int count)
		{
			this.WriteBufferRange(data, offset, count);
		}

		internal BinaryRecord(Stream stream, int count)
		{
			this.ReadFrom(stream, count);
		}

		/// <summary>
		/// Returns 0 when no source is present, so WriteContentTo then writes nothing.
		/// </summary>
		internal virtual int GetLength()
		{
			StreamSource source = this.GetSource();
			if (source != null)
			{
				return source.ᜀ();
			}
			return 0;
		}

		protected virtual StreamSource GetSource()
		{
			throw new Exception(BookmarkStart.b("", 1));
		}

		/// <summary>
		/// Compares each table entry, built with Color.FromArgb, against color and returns the
		/// first match. It returns 0 when nothing matches, which looks the same as a match at index
		/// 0.
		/// </summary>
		internal static int FindColorIndex(Color color)
		{
			int result = 0;
			int count = NamedColorArgb.Length;
			for (int index = 0; index < count; index++)
			{
				if (Color.FromArgb(NamedColorArgb[index]) == color)
				{
					result = index;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Bit indexes run from 0 to 7 here. The byte is widened to int, where the same bit
		/// position is tested.
		/// </summary>
		internal static bool TestBit(byte value, int bit)
		{
			if (bit < 0 || bit >= 8)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 9), (object)bit, BookmarkStart.b("", 9));
			}
			return TestBit((int)value, bit);
		}

		internal static bool TestBit(short value, int bit)
		{
			if (bit < 0 || bit >= 16)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 14), (object)bit, BookmarkStart.b("", 14));
			}
			// Bit 15 is the sign bit of a short, so a negative value means the bit is set.
			if (bit == 15)
			{
				return value < 0;
			}
			return TestBit((int)value, bit);
		}

		internal static bool TestBit(int value, int bit)
		{
			if (bit < 0 || bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11), (object)bit, BookmarkStart.b("", 11));
			}
			// Bit 31 is the sign bit, so the test reduces to a sign check.
			if (bit == 31)
			{
				return value < 0;
			}
			return (value & (1 << bit)) != 0;
		}

		/// <summary>
		/// Masks first and then shifts right. For example, value 0x1234 with mask 0x0F00 and shift
		/// 8 gives 0x2.
		/// </summary>
		internal static int ExtractBits(int value, int mask, int shift)
		{
			return (value & mask) >> shift;
		}

		internal static uint ExtractBits(uint value, int mask, int shift)
		{
			return (uint)(((long)value & mask) >> shift);
		}

		internal static int UpdateBit(int value, int bit, bool set)
		{
			if (bit < 0 || bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 18), (object)bit, BookmarkStart.b("", 18));
			}
			// For bit 31 the sign is forced through Math.Abs and optional negation rather than
			// through a mask, so the lower bits change as well as the sign.
			if (bit == 31)
			{
				value = Math.Abs(value);
				if (!set)
				{
					value = -value;
				}
				return value;
			}
			if (set)
			{
				value |= 1 << bit;
			}
			else
			{
				value &= ~(1 << bit);
			}
			return value;
		}

		/// <summary>
		/// The masked bits are cleared first, so adding bits &amp; mask has the same effect as
		/// OR-ing them in.
		/// </summary>
		internal static int SetMaskedBits(int value, int mask, int bits)
		{
			value &= ~mask;
			value += bits & mask;
			return value;
		}

		/// <summary>
		/// Example: value 0xFF, mask 0xF0, shift 4 and bits 3 give 0x0F + 0x30 = 0x3F.
		/// </summary>
		internal static int SetShiftedMaskedBits(int value, int mask, int shift, int bits)
		{
			value &= ~mask;
			value += (bits << shift) & mask;
			return value;
		}

		internal static uint SetMaskedBits(uint value, int mask, int bits)
		{
			value &= (uint)(~mask);
			value += (uint)(bits & mask);
			return value;
		}

		internal static bool TestBit(uint value, int bit)
		{
			if (bit < 0 || bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			}
			// 1 << bit is an int, and for bit 31 it widens to a long with the upper bits set. The
			// AND with a value below 2^32 still isolates bit 31.
			return ((long)value & (1 << bit)) != 0L;
		}

		internal static uint UpdateBit(uint value, int bit, bool set)
		{
			if (bit < 0 || bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
			}
			if (set)
			{
				value |= 1u << bit;
			}
			else
			{
				value &= ~(1u << bit);
			}
			return value;
		}

		/// <summary>
		/// These four readers each make a single Read call, and any short read, including one at
		/// end of stream, throws TruncatedDataException.
		/// </summary>
		internal static ushort ReadUInt16(Stream stream)
		{
			byte[] array = new byte[2];
			int num = stream.Read(array, 0, 2);
			if (num != 2)
			{
				throw new TruncatedDataException();
			}
			return BitConverter.ToUInt16(array, 0);
		}

		internal static uint ReadUInt32(Stream stream)
		{
			byte[] array = new byte[4];
			int num = stream.Read(array, 0, 4);
			if (num != 4)
				throw new TruncatedDataException();
			return BitConverter.ToUInt32(array, 0);
		}

		internal static short ReadInt16(Stream stream)
		{
			byte[] array = new byte[2];
			int num = stream.Read(array, 0, 2);
			if (num != 2)
			{
				throw new TruncatedDataException();
			}
			return BitConverter.ToInt16(array, 0);
		}

		internal static int ReadInt32(Stream stream)
		{
			byte[] array = new byte[4];
			int num = stream.Read(array, 0, 4);
			if (num != 4)
			{
				throw new TruncatedDataException();
			}
			return BitConverter.ToInt32(array, 0);
		}

		internal static ushort ReadUInt16At(byte[] data, int offset)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 17));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
			}
			return BitConverter.ToUInt16(data, offset);
		}

		/// <summary>
		/// Reads at offset and then moves offset past the two bytes, so consecutive calls walk a
		/// buffer.
		/// </summary>
		internal static ushort ReadUInt16Advancing(byte[] data, ref int offset)
		{
			ushort result = ReadUInt16At(data, offset);
			offset += 2;
			return result;
		}

		/// <summary>
		/// The 2-byte prefix counts UTF-16 code units, so a prefix of 3 reads 6 bytes. If fewer
		/// bytes remain than that, it returns an empty string with the prefix already consumed.
		/// </summary>
		internal static string ReadString(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 4));
			}
			ushort charCount = ReadUInt16(stream);
			int num = charCount * 2;
			if (num + stream.Position > stream.Length)
			{
				return string.Empty;
			}
			byte[] value = new byte[num];
			int i = stream.Read(value, 0, num);
			if (i != num)
			{
				throw new Exception(BookmarkStart.b("", 4));
			}
			return Encoding.Unicode.GetString(value);
		}

		internal static void WriteString(Stream stream, string value)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 4));
			}
			// Writes the count in UTF-16 code units, which is the same unit that ReadString
			// expects.
			WriteUInt16(stream, (ushort)(Encoding.Unicode.GetByteCount(value) / 2));
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// The stored 16-bit value is passed to GetString as a byte count, not a character count,
		/// and the text starts right after it.
		/// </summary>
		internal static string ReadStringAt(byte[] data, int offset)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 8));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
			}
			ushort length = ReadUInt16At(data, offset);
			offset += 2;
			return Encoding.Unicode.GetString(data, offset, (int)length);
		}

		/// <summary>
		/// length is a byte count. The offset check only ensures that two bytes remain, and
		/// GetString itself rejects a range that runs past the end.
		/// </summary>
		internal static string ReadStringOfLength(byte[] data, int offset, ushort length)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 4));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
			}
			return Encoding.Unicode.GetString(data, offset, (int)length);
		}

		/// <summary>
		/// Layout: one count byte, one skipped byte, count UTF-16 units, then a zero pair. Example:
		/// count 3 at offset 10 puts text at 12..17 and returns end = 20.
		/// </summary>
		internal static string ReadStringAtOffset(byte[] data, int offset, out int end)
		{
			byte charCount = data[offset];
			offset += 2;
			string result = string.Empty;
			end = offset + charCount * 2;
			if (charCount != 0)
			{
				result = Encoding.Unicode.GetString(data, offset, charCount * 2);
			}
			int position = end;
			while (true)
			{
				// Scans forward from the end of the text for two adjacent zero bytes and throws if
				// it reaches the last byte without finding them.
				if (position >= data.Length - 1)
				{
					throw new Exception(BookmarkStart.b("", 6));
				}
				if (data[position] == 0 && data[position + 1] == 0)
				{
					break;
				}
				position++;
			}
			// The returned end is the text end plus 2 and does not depend on where the scan
			// stopped.
			end = end + 2;
			return result;
		}

		/// <summary>
		/// Builds the layout that ReadStringAtOffset reads. For "ab" it gives 8 bytes: the count 2,
		/// a zero, four text bytes, and two zero bytes that the new array already holds.
		/// </summary>
		internal static byte[] EncodeString(string value)
		{
			byte[] array = new byte[value.Length * 2 + 4];
			array[0] = (byte)value.Length;
			Encoding.Unicode.GetBytes(value.ToCharArray(), 0, value.Length, array, 2);
			return array;
		}

		internal static void WriteUInt16At(byte[] buffer, ushort value, ref int offset)
		{
			offset = CopyBytesAt(buffer, BitConverter.GetBytes(value), offset);
		}

		internal static void WriteUInt32At(byte[] buffer, uint value, ref int offset)
		{
			offset = CopyBytesAt(buffer, BitConverter.GetBytes(value), offset);
		}

		internal static void WriteUInt32(Stream stream, uint value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
		}

		internal static void WriteInt32(Stream stream, int value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
		}

		internal static void WriteInt16(Stream stream, short value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
		}

		internal static void WriteUInt16(Stream stream, ushort value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
		}

		internal static void WriteStringAt(byte[] buffer, string value, ref int offset)
		{
			Encoding unicode = Encoding.Unicode;
			offset = CopyBytesAt(buffer, unicode.GetBytes(value), offset);
		}

		/// <summary>
		/// Returns the offset just past the copied bytes, which the WriteXxxAt helpers store back
		/// into their ref offset. Offset must leave at least two bytes in target, and Array.CopyTo
		/// throws if source does not fit.
		/// </summary>
		internal static int CopyBytesAt(byte[] target, byte[] source, int offset)
		{
			if (target == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 11));
			}
			if (offset < 0 || offset > target.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
			}
			source.CopyTo((Array)target, offset);
			return offset + source.Length;
		}

		/// <summary>
		/// A single Read that returns fewer than count bytes throws TruncatedDataException.
		/// </summary>
		internal byte[] ReadBytes(Stream stream, int count)
		{
			byte[] array = new byte[count];
			int num = stream.Read(array, 0, count);
			if (num != count)
			{
				throw new TruncatedDataException();
			}
			return array;
		}

		internal virtual void WriteBuffer(byte[] data)
		{
			this.WriteBufferAt(data, 0);
		}

		internal virtual void WriteBufferAt(byte[] data, int offset)
		{
			this.WriteBufferRange(data, offset, data.Length - offset);
		}

		/// <summary>
		/// Every byte-array path into the record ends here, and it checks the source, data, offset,
		/// count and range before the checked range and source are passed to ServiceLocator.ᜀ().
		/// </summary>
		internal virtual void WriteBufferRange(byte[] data, int offset, int count)
		{
			StreamSource value = this.GetSource();
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 14));
			}
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 14));
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 14));
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 14));
			}
			if (offset + count > data.Length)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 14));
			}
			ServiceLocator.ᜀ().ᜀ(data, offset, count, (object)value);
		}

		/// <summary>
		/// Reads exactly count bytes with one Read call, throws on a short read, and then stores
		/// them through WriteBufferRange.
		/// </summary>
		internal virtual void ReadFrom(Stream stream, int count)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 11));
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11));
			}
			byte[] value = new byte[count];
			int read = stream.Read(value, 0, count);
			if (read != count)
			{
				throw new Exception(BookmarkStart.b("", 11));
			}
			this.WriteBufferRange(value, 0, count);
		}

		internal virtual int CopyContentTo(byte[] buffer, int offset)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 6));
			}
			if (offset < 0 || offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 6));
			}
			// The copy length is all the space from offset to the end of buffer, not the source
			// length, and that is also the value returned.
			int length = buffer.Length - offset;
			StreamSource source = this.GetSource();
			if (source == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 6));
			}
			ServiceLocator.ᜀ().ᜀ((object)source, buffer, offset, length);
			return length;
		}

		internal virtual int WriteContentTo(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 16));
			}
			// GetLength sizes the temporary buffer, so CopyContentTo fills it from index 0 to its
			// end before it is written to the stream.
			int length = this.GetLength();
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16));
			}
			byte[] array = new byte[length];
			this.CopyContentTo(array, 0);
			stream.Write(array, 0, length);
			return length;
		}

		/// <summary>
		/// Does nothing in the base class.
		/// </summary>
		internal virtual void Finish()
		{
		}
	}
}
