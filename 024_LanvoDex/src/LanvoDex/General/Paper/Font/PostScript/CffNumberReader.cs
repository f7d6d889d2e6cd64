/*
 * Decodes CFF DICT operands from the byte buffer ukk, starting at the shared cursor ukl that comes
 * from CffReaderBase. ReadObjectType classifies the current byte without moving the cursor, so a
 * caller can then pick ReadNumber, ReadReal or ReadName. Each of those readers leaves ukl on the
 * last byte it consumed rather than past it. EncodeNumber produces the five-byte integer form that
 * ReadNumber accepts back.
 */
using System.Globalization;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

namespace LanvoDex.General.Paper.Font.PostScript
{ 
	internal class CffNumberReader : CffReaderBase
	{
		public CffNumberReader(SegmentedByteBuffer buffer) : base(buffer)
		{
		}
		
		/// <summary>
		/// Bytes 28, 29 and 32–254 are integers, 30 is a real, and the rest (0–27, 31, 255) are
		/// treated as names. ukl is not moved.
		/// </summary>
		public PSObjectTypeEnum ReadObjectType()
		{
			byte map_point = ukk.aipk(ukl);
			if (map_point == 28 || map_point == 29)
			{
				return PSObjectTypeEnum.Int;
			}
			if (map_point == 30)
			{
				return PSObjectTypeEnum.Real;
			}
			if (map_point >= 32 && map_point <= 254)
			{
				return PSObjectTypeEnum.Int;
			}
			return PSObjectTypeEnum.Name;
		}
		
		public int ReadNumber()
		{
			byte map_point = ukk.aipk(ukl);
			if (map_point == 28)
			{
				// The two payload bytes must exist; if they do not, 0 is returned and the cursor
				// stays put.
				if (ukl + 2 >= ukk.Length())
				{
					return 0;
				}
				ukl++;
				int high = ukk.aipk(ukl);
				ukl++;
				int low = ukk.aipk(ukl);
				// The cast to short sign-extends the value: FF 38 gives -200.
				return (short)(high << 8 | low);
			}
			if (map_point == 29)
			{
				if (ukl + 4 >= ukk.Length())
				{
					return 0;
				}
				ukl++;
				int b1 = ukk.aipk(ukl);
				ukl++;
				int b2 = ukk.aipk(ukl);
				ukl++;
				int b3 = ukk.aipk(ukl);
				ukl++;
				int b4 = ukk.aipk(ukl);
				// Big-endian 32-bit value: 00 00 03 E8 gives 1000.
				return b1 << 24 | b2 << 16 | b3 << 8 | b4;
			}
			if (map_point <= 246)
			{
				// Single-byte form: 139 gives 0, 32 gives -107, 246 gives 107.
				return map_point - 139;
			}
			if (map_point <= 250)
			{
				if (ukl + 1 >= ukk.Length())
				{
					return 0;
				}
				ukl++;
				int next = ukk.aipk(ukl);
				// 247 followed by 0 gives 108, and 250 followed by 255 gives 3*256+255+108 = 1131.
				return (map_point - 247) * 256 + next + 108;
			}
			if (map_point <= 254)
			{
				if (ukl + 1 >= ukk.Length())
				{
					return 0;
				}
				ukl++;
				int next = ukk.aipk(ukl);
				// This mirrors the positive range: 251 followed by 0 gives -108, and 254 followed
				// by 255 gives -1131.
				return -((map_point - 251) * 256) - next - 108;
			}
			return 0;
		}
		
		public double ReadReal()
		{ 
			// Skips the byte 30 prefix so that nibble decoding starts on the first payload byte.
			ukl++;
			byte map_point = ukk.aipk(ukl);
			StringBuilder result = new StringBuilder();
			bool highNibble = true;
			bool finished = false;
			while (true)
			{
				// The high nibble is read before the low nibble. For 2A 5F the string is built as
				// "2", ".", "5" and then stopped, which gives 2.5.
				byte column = highNibble ? (byte)(map_point >> 4) : (byte)(map_point & 0xF);
				if (column <= 9)
				{
					result.Append(column);
				}
				else
				{
					switch (column)
					{
						case 10:
							result.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
							break;
						case 11:
							result.Append(PdfNamedAction.b("\0", 1));
							break;
						case 12:
							result.Append(PdfNamedAction.b("\0", 1));
							break;
						case 14:
							result.Append(PdfNamedAction.b("\0", 1));
							break;
						case 15:
							finished = true;
							break;
					}
				}
				if (finished)
				{
					break;
				}
				highNibble = !highNibble;
				// The cursor moves only after both nibbles of a byte have been used.
				if (highNibble)
				{
					ukl++;
					map_point = ukk.aipk(ukl);
				}
			}
			return double.Parse(result.ToString(), CultureInfo.InvariantCulture);
		}
		
		public string ReadName()
		{
			int v = 12;
			byte map_point = ukk.aipk(ukl);
			// Bytes above 31 cannot be names here and cause CffFormatException.
			if (map_point > 31)
			{
				throw new CffFormatException(PdfNamedAction.b("\0", v));
			}
			switch (map_point)
			{
				case 0: return PdfNamedAction.b("\0", v);
				case 1: return PdfNamedAction.b("\0", v);
				case 2: return PdfNamedAction.b("\0", v);
				case 3: return PdfNamedAction.b("\0", v);
				case 4: return PdfNamedAction.b("\0", v);
				case 5: return PdfNamedAction.b("\0", v);
				// Byte 12 is a two-byte form, and the byte after it chooses the result.
				case 12:
					break;
				case 13: return PdfNamedAction.b("\0", v);
				case 14: return PdfNamedAction.b("\0", v);
				case 15: return PdfNamedAction.b("\0", v);
				case 16: return PdfNamedAction.b("\0", v);
				case 17: return PdfNamedAction.b("\0", v);
				case 18: return PdfNamedAction.b("\0", v);
				default: return PdfNamedAction.b("\0", v);
			}
			// If no second byte is present, a fixed string is returned and ukl is left unchanged.
			if (ukl + 1 >= ukk.Length())
			{
				return PdfNamedAction.b("\0", v);
			}
			ukl++;
			int num = ukk.aipk(ukl);
			switch (num)
			{
				case 0: return PdfNamedAction.b("\0", v);
				case 1: return PdfNamedAction.b("\0", v);
				case 2: return PdfNamedAction.b("\0", v);
				case 3: return PdfNamedAction.b("\0", v);
				case 4: return PdfNamedAction.b("\0", v);
				case 5: return PdfNamedAction.b("\0", v);
				case 6: return PdfNamedAction.b("\0", v);
				case 7: return PdfNamedAction.b("\0", v);
				case 8: return PdfNamedAction.b("\0", v);
				case 20: return PdfNamedAction.b("\0", v);
				case 21: return PdfNamedAction.b("\0", v);
				case 22: return PdfNamedAction.b("\0", v);
				case 23: return PdfNamedAction.b("\0", v);
				case 30: return PdfNamedAction.b("\0", v);
				case 31: return PdfNamedAction.b("\0", v);
				case 32: return PdfNamedAction.b("\0", v);
				case 33: return PdfNamedAction.b("\0", v);
				case 34: return PdfNamedAction.b("\0", v);
				case 35: return PdfNamedAction.b("\0", v);
				case 36: return PdfNamedAction.b("\0", v);
				case 37: return PdfNamedAction.b("\0", v);
				case 38: return PdfNamedAction.b("\0", v);
				default: return PdfNamedAction.b("\0", v);
			}
		}
		
		/// <summary>
		/// Always uses the five-byte 29 form in big-endian order, so every int reads back through
		/// ReadNumber. For example, 1000 becomes 29, 0, 0, 3, 232.
		/// </summary>
		public static byte[] EncodeNumber(int value)
		{
			return new byte[]
			{
				29,
				(byte)(value >> 24),
				(byte)(value >> 16),
				(byte)(value >> 8),
				(byte)value
			};
		}
	}
}
