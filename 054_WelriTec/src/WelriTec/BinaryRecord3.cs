/*
 * Base class for binary records whose bytes live in a ByteBlock that each subclass supplies
 * through GetDataSource. The constructors, WriteAll, WriteFrom, WriteRange and ReadFrom check
 * their arguments and then hand incoming bytes to that block's Parse. WriteTo and SerializeTo copy
 * the block back out, and SerializeTo sizes its buffer with GetSize. Static helpers test and set
 * bits, read and write integers in BitConverter's machine byte order, encode UTF-16 strings with
 * length prefixes, and map a Color to an index in a fixed ARGB table. No state is held here beyond
 * what GetDataSource returns.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace WelriTec
{
	/// <summary>
	/// The constructors call virtual methods, so a subclass's GetDataSource override runs before
	/// that subclass's constructor body. The ByteBlock it returns must therefore already exist at
	/// that point, for example through a field initializer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[CLSCompliant(false)]
	internal abstract class BinaryRecord3
	{
		private const int BitsPerByte = 8;

		private const int BitsPerShort = 16;

		private const int BitsPerInt = 32;

		/// <summary>
		/// Seventeen ARGB values looked up by FindPaletteIndex. The value -256 appears at both
		/// index 7 and index 14, so the lookup resolves it to 7.
		/// </summary>
		internal static readonly int[] PaletteArgb = new int[17]
		{
			0,
			-16777216,
			-16776961,
			-16711681,
			-16744448,
			-65281,
			-65536,
			-256,
			-1,
			-16777077,
			-16741493,
			-16751616,
			-7667573,
			-7667712,
			-256,
			-5658199,
			-2894893
		};

		internal BinaryRecord3()
		{
		}

		/// <summary>
		/// Each data-taking constructor forwards to the matching virtual loader, so a subclass
		/// override of that loader also controls construction.
		/// </summary>
		internal BinaryRecord3(byte[] data)
		{
			this.WriteAll(data);
		}

		internal BinaryRecord3(byte[] data, int offset)
		{
			this.WriteFrom(data, offset);
		}

		internal BinaryRecord3(byte[] data, int offset, int count)
		{
			this.WriteRange(data, offset, count);
		}

		internal BinaryRecord3(Stream stream, int count)
		{
			this.ReadFrom(stream, count);
		}

		/// <summary>
		/// Reports 0 when the data source is null, so SerializeTo would then allocate an empty
		/// buffer.
		/// </summary>
		internal virtual int GetSize()
		{
			ByteBlock record = this.GetDataSource();
			if (record != null)
			{
				return record.GetSize();
			}
			return 0;
		}

		/// <summary>
		/// Subclasses must override this; the base version always throws, which breaks GetSize,
		/// WriteRange and WriteTo.
		/// </summary>
		protected virtual ByteBlock GetDataSource()
		{
			throw new Exception(BookmarkStart.DecryptString("毪㰬駮㹰㑲嵴", 1));
		}

		/// <summary>
		/// Linear search in which the first match wins. A miss also returns 0, so "not found"
		/// cannot be told apart from a match at index 0. Color equality also compares the
		/// known-colour name, so pass colours built from ARGB values to get a match.
		/// </summary>
		internal static int FindPaletteIndex(Color color)
		{
			int result = 0;
			for (int i = 0; i < PaletteArgb.Length; i++)
			{
				if (Color.FromArgb(PaletteArgb[i]) == color)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Accepts bits 0 to 7 and widens the byte to int for the actual test.
		/// </summary>
		internal static bool IsBitSet(byte value, int bit)
		{
			if (bit < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("毐蚒㐴┶", 1), bit, BookmarkStart.DecryptString("晒᬴㸶ㄸ吺Ἴ敾㕀之栂㑄ၦ⍈䩊儌", 1));
			}
			if (bit >= 8)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("硐ᭀ㔴₶", 1), bit, BookmarkStart.DecryptString("杒⭴⌶♸ᱺ吼ᝊột桐卲⡶㝸ࡺㅼㅊ岎噐慒", 1));
			}
			return BinaryRecord3.IsBitSet((int)value, bit);
		}

		/// <summary>
		/// Bit 15 is the sign bit of a short, so it is tested as value &lt; 0. Lower bits are
		/// unchanged by sign extension, so the int overload answers for them.
		/// </summary>
		internal static bool IsBitSet(short value, int bit)
		{
			if (bit < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 1), bit, BookmarkStart.DecryptString("", 1));
			}
			if (bit >= 16)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("硐ᭀ㔴₶", 1), bit, BookmarkStart.DecryptString("扐ࡲᘴࡶ⍸攺Ἴ概㴀吂⍄❆㵈䉊䙌㹎桐兒㱔㑖㝘߹⡜⽞晠啢㥤", 1));
			}
			if (bit == 15)
			{
				return value < 0;
			}
			return BinaryRecord3.IsBitSet((int)value, bit);
		}

		/// <summary>
		/// Bit 31 is read from the sign. Otherwise a one-bit mask is used, e.g. value 5, bit 2: 5
		/// &amp; 4 = 4, which gives true.
		/// </summary>
		internal static bool IsBitSet(int value, int bit)
		{
			if (bit < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 6), bit, BookmarkStart.DecryptString("", 6));
			}
			if (bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("扐ࡲᘴࡶ⍸攺Ἴ概㴀吂⍄❆", 6), bit, BookmarkStart.DecryptString("扐ࡲᘴࡶ⍸攺Ἴ概㴀吂⍄❆㵈䉊䙌㹎桐兒㱔㑖㝘ূ╜⍞ॠु⥤㍦㝨㭪㱬㭮㕰䱲㩴౶䱸", 6));
			}
			if (bit == 31)
			{
				return value < 0;
			}
			return (value & (1 << bit)) != 0;
		}

		/// <summary>
		/// Masks first, then shifts right arithmetically. Example: value 0x1234, mask 0x0F00, shift
		/// 8 gives 0x200 &gt;&gt; 8 = 2.
		/// </summary>
		internal static int ExtractBits(int value, int mask, int shift)
		{
			return (value & mask) >> shift;
		}

		/// <summary>
		/// The uint value is zero-extended to long, so a negative mask's sign-extended high bits
		/// drop out. Example: 0xF0000000 with mask unchecked((int)0xF0000000), shift 28, gives 0xF.
		/// </summary>
		internal static uint ExtractBits(uint value, int mask, int shift)
		{
			return (uint)(((long)value & (long)mask) >> shift);
		}

		/// <summary>
		/// For bits 0 to 30 this ORs in or ANDs out a single-bit mask. Example: value 0, bit 3, set
		/// true gives 8.
		/// </summary>
		internal static int SetBitValue(int value, int bit, bool set)
		{
			if (bit < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("杒⭴⌶♸ᱺ吼ᝊột桐", 13), bit, BookmarkStart.DecryptString("杒⭴⌶♸ᱺ吼ᝊột桐芲㩴嵶⭸₺丼㡾唀偂炄㉆䑈嵊᥌ⱎ㩐柒慔㉖㝘做⍜ᕞॠॢ塤攦⍨㕪⍬慮楰寲匴慶⹸㵺䵼睾", 13));
			}
			if (bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("扐ࡲᘴࡶ⍸攺Ἴ概㴀吂⍄❆㵈䉊䙌㹎桐兒㱔㑖㝘߹⡜⽞晠啢㥤", 13), bit, BookmarkStart.DecryptString("扐ࡲᘴࡶ⍸攺Ἴ概㴀吂⍄❆㵈䉊䙌㹎桐兒㱔㑖㝘ূ╜⍞ॠु⥤㍦㝨㭪㱬㭮㕰䱲㩴౶䱸", 13));
			}
			if (bit == 31)
			{
				value = Math.Abs(value);
				if (!set)
				{
					value = -value;
				}
			}
			else if (set)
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
		/// Clears the masked field, then adds the masked bits. The two never overlap, so the
		/// addition acts as an OR. Example: value 0xFF, mask 0x0F, bits 0x05 gives 0xF5.
		/// </summary>
		internal static int ReplaceMaskedBits(int value, int mask, int bits)
		{
			value &= ~mask;
			value += (bits & mask);
			return value;
		}

		/// <summary>
		/// Shifts the new bits into place before masking. Example: value 0, mask 0xF0, shift 4,
		/// bits 3 gives 0x30.
		/// </summary>
		internal static int InsertBits(int value, int mask, int shift, int bits)
		{
			value &= ~mask;
			value += (bits << shift & mask);
			return value;
		}

		/// <summary>
		/// Unlike the int overload there is no shift, so bits must already be aligned with the
		/// mask.
		/// </summary>
		internal static uint InsertBits(uint value, int mask, int bits)
		{
			value &= (uint)(~mask);
			value += (uint)(bits & mask);
			return value;
		}

		internal static bool IsBitSet(uint value, int bit)
		{
			if (bit < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 11), BookmarkStart.DecryptString("", 11));
			}
			if (bit > 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 11), BookmarkStart.DecryptString("", 11));
			}
			return (value & (1 << bit)) != 0L;
		}

		/// <summary>
		/// Uses 1u so that bit 31 is handled like any other bit, with no sign special case.
		/// </summary>
		internal static uint SetBitValue(uint value, int bit, bool set)
		{
			if (bit < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2));
			}
			if (bit >= 32)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2));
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
		/// Each stream reader takes its value from a single Read call. Fewer bytes than the value's
		/// width raises InsufficientBytesException.
		/// </summary>
		internal static ushort ReadUInt16(Stream stream)
		{
			byte[] array = new byte[2];
			int num = stream.Read(array, 0, 2);
			if (num != 2)
			{
				throw new InsufficientBytesException();
			}
			return BitConverter.ToUInt16(array, 0);
		}

		internal static uint ReadUInt32(Stream stream)
		{
			byte[] array = new byte[4];
			if (stream.Read(array, 0, 4) != 4)
			{
				throw new InsufficientBytesException();
			}
			return BitConverter.ToUInt32(array, 0);
		}

		internal static short ReadInt16(Stream stream)
		{
			byte[] array = new byte[2];
			int num = stream.Read(array, 0, 2);
			if (num != 2)
			{
				throw new InsufficientBytesException();
			}
			return BitConverter.ToInt16(array, 0);
		}

		internal static int ReadInt32(Stream stream)
		{
			byte[] array = new byte[4];
			int num = stream.Read(array, 0, 4);
			if (num != 4)
			{
				throw new InsufficientBytesException();
			}
			return BitConverter.ToInt32(array, 0);
		}

		/// <summary>
		/// The check offset &lt;= Length - 2 guarantees both bytes exist.
		/// </summary>
		internal static ushort ReadUInt16(byte[] data, int offset)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 9));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 9), BookmarkStart.DecryptString("", 9));
			}
			return BitConverter.ToUInt16(data, offset);
		}

		/// <summary>
		/// Advances offset past the two bytes it read, for sequential parsing.
		/// </summary>
		internal static ushort ReadUInt16(byte[] data, ref int offset)
		{
			ushort result = BinaryRecord3.ReadUInt16(data, offset);
			offset += 2;
			return result;
		}

		/// <summary>
		/// The prefix counts UTF-16 code units, so a prefix of 3 means 6 bytes. If too few bytes
		/// remain, it returns an empty string with the prefix already consumed. The stream must
		/// support Position and Length.
		/// </summary>
		internal static string ReadString(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 16));
			}
			ushort charCount = BinaryRecord3.ReadUInt16(stream);
			int byteCount = charCount * 2;
			if (byteCount + stream.Position > stream.Length)
			{
				return string.Empty;
			}
			byte[] array = new byte[byteCount];
			int bytesRead = stream.Read(array, 0, byteCount);
			if (bytesRead != byteCount)
			{
				throw new Exception(BookmarkStart.DecryptString("", 16));
			}
			return Encoding.Unicode.GetString(array);
		}

		/// <summary>
		/// Writes the code-unit count (bytes / 2), which matches the prefix ReadString(Stream)
		/// expects, followed by the raw UTF-16 bytes.
		/// </summary>
		internal static void WriteString(Stream stream, string value)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 5));
			}
			BinaryRecord3.WriteUInt16(stream, (ushort)(Encoding.Unicode.GetByteCount(value) / 2));
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Here the prefix is used directly as a byte count: a prefix of 6 yields 3 characters.
		/// Only the prefix position is bounds-checked.
		/// </summary>
		internal static string ReadString(byte[] data, int offset)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 12));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 12), BookmarkStart.DecryptString("", 12));
			}
			ushort num = BinaryRecord3.ReadUInt16(data, offset);
			offset += 2;
			return Encoding.Unicode.GetString(data, offset, num);
		}

		/// <summary>
		/// Decodes exactly byteCount bytes. Only offset is range-checked, and GetString rejects a
		/// range that runs past the array.
		/// </summary>
		internal static string ReadString(byte[] data, int offset, ushort byteCount)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 0));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 0), BookmarkStart.DecryptString("", 0));
			}
			return Encoding.Unicode.GetString(data, offset, byteCount);
		}

		/// <summary>
		/// Reads the layout EncodeString builds: a one-byte character count, a second header byte,
		/// the text, then a two-byte zero terminator. Example: offset 0, count 3: text occupies
		/// bytes 2 to 7, a zero pair is required at or after 8, and end becomes 10. Throws if no
		/// zero pair exists before the array ends.
		/// </summary>
		internal static string ReadStringAt(byte[] data, int offset, out int end)
		{
			byte length = data[offset];
			offset += 2;
			string result = string.Empty;
			end = offset + length * 2;
			if (length != 0)
			{
				result = Encoding.Unicode.GetString(data, offset, length * 2);
			}
			int i = end;
			while (i < data.Length - 1 && (data[i] != 0 || data[i + 1] != 0))
			{
				i++;
			}
			if (i >= data.Length - 1)
			{
				throw new Exception(BookmarkStart.DecryptString("", 12));
			}
			end += 2;
			return result;
		}

		internal static byte[] EncodeString(string value)
		{
			// Allocates 2 header bytes plus the text plus 2 trailing zero bytes. The count byte
			// holds value.Length modulo 256 because of the byte cast.
			byte[] array = new byte[value.Length * 2 + 4];
			array[0] = (byte)value.Length;
			Encoding.Unicode.GetBytes(value.ToCharArray(), 0, value.Length, array, 2);
			return array;
		}

		/// <summary>
		/// Returns the position after the written bytes through offset, so calls can be chained.
		/// </summary>
		internal static void WriteUInt16(byte[] data, ushort value, ref int offset)
		{
			offset = BinaryRecord3.WriteBytes(data, BitConverter.GetBytes(value), offset);
		}

		internal static void WriteUInt32(byte[] data, uint value, ref int offset)
		{
			offset = BinaryRecord3.WriteBytes(data, BitConverter.GetBytes(value), offset);
		}

		/// <summary>
		/// The stream writers emit BitConverter bytes in machine order, matching the Read helpers.
		/// </summary>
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

		/// <summary>
		/// Writes raw UTF-16 with no length prefix, so the reader must know the length from
		/// elsewhere.
		/// </summary>
		internal static void WriteString(byte[] data, string value, ref int offset)
		{
			offset = BinaryRecord3.WriteBytes(data, Encoding.Unicode.GetBytes(value), offset);
		}

		/// <summary>
		/// Only offset is checked. Array.CopyTo throws if bytes do not fit from offset onward.
		/// Returns the offset just past the copied bytes.
		/// </summary>
		internal static int WriteBytes(byte[] data, byte[] bytes, int offset)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 12));
			}
			if (offset < 0 || offset > data.Length - 2)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 12), BookmarkStart.DecryptString("", 12));
			}
			bytes.CopyTo(data, offset);
			return offset + bytes.Length;
		}

		internal byte[] ReadBytes(Stream stream, int count)
		{
			byte[] array = new byte[count];
			int num = stream.Read(array, 0, count);
			if (num != count)
			{
				throw new InsufficientBytesException();
			}
			return array;
		}

		/// <summary>
		/// WriteAll, WriteFrom and WriteRange form a chain in which each widens to the next.
		/// Subclasses may override any level.
		/// </summary>
		internal virtual void WriteAll(byte[] data)
		{
			this.WriteFrom(data, 0);
		}

		internal virtual void WriteFrom(byte[] data, int offset)
		{
			this.WriteRange(data, offset, data.Length - offset);
		}

		/// <summary>
		/// count is used only in the bounds check. Parse receives data and offset, and how much it
		/// consumes is up to the ByteBlock.
		/// </summary>
		internal virtual void WriteRange(byte[] data, int offset, int count)
		{
			ByteBlock record = this.GetDataSource();
			if (record == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 19));
			}
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 19));
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 19));
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 19));
			}
			if (offset + count > data.Length)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 19));
			}
			record.Parse(data, offset);
		}

		/// <summary>
		/// Reads exactly count bytes into a fresh buffer, then parses it from position 0.
		/// </summary>
		internal virtual void ReadFrom(Stream stream, int count)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 15));
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 15));
			}
			byte[] array = new byte[count];
			if (stream.Read(array, 0, count) != count)
			{
				throw new Exception(BookmarkStart.DecryptString("", 15));
			}
			this.WriteRange(array, 0, count);
		}

		/// <summary>
		/// The return value is the space left from offset to the array end, not the number of bytes
		/// the block wrote. Example: a 100-byte array at offset 40 returns 60.
		/// </summary>
		internal virtual int WriteTo(byte[] data, int offset)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 5));
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 5));
			}
			if (offset > data.Length)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 5));
			}
			int num = data.Length - offset;
			ByteBlock record = this.GetDataSource();
			if (record == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 5));
			}
			record.WriteTo(data, offset);
			return num;
		}

		/// <summary>
		/// Allocates a buffer of GetSize bytes, fills it through WriteTo, and writes all of it. If
		/// GetDataSource returns null, GetSize gives 0 but WriteTo then throws.
		/// </summary>
		internal virtual int SerializeTo(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(BookmarkStart.DecryptString("", 1));
			}
			int num = this.GetSize();
			if (num < 0)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.DecryptString("", 1));
			}
			byte[] array = new byte[num];
			this.WriteTo(array, 0);
			stream.Write(array, 0, num);
			return num;
		}

		/// <summary>
		/// Hook for subclasses; the base does nothing.
		/// </summary>
		internal virtual void Normalize()
		{
		}
	}
}
