/*
 * Reads and writes the CFF DICT format: a byte stream of postfix entries in which number operands
 * come first and an operator byte, or the escape byte 12 plus a second byte, closes them.
 * ReadDictionary walks the bytes with a ByteCursor. ReadEntry classifies each lead byte and either
 * pushes a decoded number into the cursor or hands it an operator code, which closes the pending
 * operands, and the cursor's map becomes a PropertyTable. WriteDictionary does the reverse: it
 * sorts the table's operator keys by a fixed rank, then emits each entry's operands in their
 * shortest form before its operator. Both directions share the static rank and offset tables,
 * which the static constructor fills before any call.
 */
using System;
using System.Collections;
using System.Text;

internal class CffDictionaryCodec
{
		// Private constants ---------------------------------------
		private const    int OperatorMin = 0;
		private const    int OperatorMax = 21;
		private const    int EscapeByte = 12;
		private const    int IntegerMin = 32;
		private const    int IntegerSingleMax = 246;
		private const    int PositiveTwoByteMin = 247;
		private const    int PositiveTwoByteMax = 250;
		private const    int NegativeTwoByteMin = 251;
		private const    int NegativeTwoByteMax = 254;
		private const    int ShortIntPrefix = 28;
		private const    int LongIntPrefix = 29;
		private const    int RealPrefix = 30;
		private const    int EscapedOperatorBase = 1200;
		private const    int NibbleDecimalPoint = 10;
		private const    int NibbleExponent = 11;
		private const    int NibbleNegativeExponent = 12;
		private const    int NibbleMinus = 14;
		private const    int NibbleEnd = 15;

		// Private variables ---------------------------------------
		private static readonly Hashtable OperatorOrder;
		/// <summary>
		/// Operators whose operands are always written as five-byte long integers, whatever their
		/// value.
		/// </summary>
		private static readonly int[] OffsetOperators;

		// Constructor ---------------------------------------------
		static CffDictionaryCodec()
		{
			// Holds the codes 15, 16, 17, 18, 19, 1236 and 1237; the constant name on the first is
			// used only for its value 15.
			OffsetOperators = new int[] { NibbleEnd, 16, 17, 18, 19, 1236, 1237 };

			// Ranks run 0 to 51 across the 52 entries below; escaped operators appear as 1200 plus
			// their second byte, and 1237 is deliberately ranked before 1236. A duplicate key here
			// would make Hashtable.Add throw in the static constructor.
			OperatorOrder = new Hashtable();
			int i = 0;

			OperatorOrder.Add(1220, i++);
			OperatorOrder.Add(1230, i++);
			OperatorOrder.Add(0, i++);
			OperatorOrder.Add(1, i++);
			OperatorOrder.Add(EscapedOperatorBase, i++);
			OperatorOrder.Add(2, i++);
			OperatorOrder.Add(3, i++);
			OperatorOrder.Add(4, i++);
			OperatorOrder.Add(1201, i++);
			OperatorOrder.Add(1202, i++);
			OperatorOrder.Add(1203, i++);
			OperatorOrder.Add(1204, i++);
			OperatorOrder.Add(1205, i++);
			OperatorOrder.Add(1206, i++);
			OperatorOrder.Add(1207, i++);
			OperatorOrder.Add(13, i++);
			OperatorOrder.Add(5, i++);
			OperatorOrder.Add(1208, i++);
			OperatorOrder.Add(NibbleMinus, i++);
			OperatorOrder.Add(NibbleEnd, i++);
			OperatorOrder.Add(16, i++);
			OperatorOrder.Add(17, i++);
			OperatorOrder.Add(1221, i++);
			OperatorOrder.Add(1222, i++);
			OperatorOrder.Add(1223, i++);
			OperatorOrder.Add(1231, i++);
			OperatorOrder.Add(1232, i++);
			OperatorOrder.Add(1233, i++);
			OperatorOrder.Add(1234, i++);
			OperatorOrder.Add(1235, i++);
			OperatorOrder.Add(1237, i++);
			OperatorOrder.Add(1236, i++);
			OperatorOrder.Add(1238, i++);
			OperatorOrder.Add(18, i++);
			OperatorOrder.Add(6, i++);
			OperatorOrder.Add(7, i++);
			OperatorOrder.Add(8, i++);
			OperatorOrder.Add(9, i++);
			OperatorOrder.Add(1209, i++);
			OperatorOrder.Add(1210, i++);
			OperatorOrder.Add(1211, i++);
			OperatorOrder.Add(NibbleDecimalPoint, i++);
			OperatorOrder.Add(NibbleExponent, i++);
			OperatorOrder.Add(1212, i++);
			OperatorOrder.Add(1213, i++);
			OperatorOrder.Add(1214, i++);
			OperatorOrder.Add(1217, i++);
			OperatorOrder.Add(1218, i++);
			OperatorOrder.Add(1219, i++);
			OperatorOrder.Add(20, i++);
			OperatorOrder.Add(21, i++);
			OperatorOrder.Add(19, i);
		}

		// Public methods ------------------------------------------
		public static PropertyTable ReadDictionary(byte[] data)
		{
			// Each ReadEntry call consumes at least one byte, so the loop ends once every entry,
			// including the last operator, has been read.
			ByteCursor cursor = new ByteCursor(data);

			while (!cursor.IsAtEnd())
			{
				ReadEntry(cursor);
			}
			return new PropertyTable(cursor.Map());
		}

		public static void WriteDictionary(BigEndianWriter writer, PropertyTable table)
		{
			// Entries are written in rank order, not in the table's own key order.
			foreach (int i in (SortKeys(table)))
			{
				WriteEntry(writer, i, (System.Collections.ArrayList)table.Values[i]);
			}
		}

		// Private methods -----------------------------------------
		private static System.Collections.ArrayList SortKeys(PropertyTable table)
		{
			// Bubble sort using IsOrdered as a "may stay before" test; passes repeat until one
			// makes no swap. Pairs of unranked operators are never swapped, so they keep their
			// relative order at the end of the list.
			System.Collections.ArrayList list = new System.Collections.ArrayList(table.Values.Keys);
			bool flag;
			do
			{
				flag = false;
				for (int i = 0; i < (list.Count - 1); i++)
				{
					if (!IsOrdered((int)list[i], (int)list[i + 1]))
					{
						int num3 = (int)list[i];
						list[i] = list[i + 1];
						list[i + 1] = num3;
						flag = true;
					}
				}
			}
			while (flag);
			return list;
		}

		/// <summary>
		/// True when first may precede second: a ranked code precedes any unranked one, two
		/// unranked codes count as ordered, and two ranked codes compare by rank, with equal ranks
		/// counted as ordered so the sort cannot loop.
		/// </summary>
		private static bool IsOrdered(int first, int second)
		{
			if (!OperatorOrder.ContainsKey(first))
			{
				return !OperatorOrder.ContainsKey(second);
			}
			if (!OperatorOrder.ContainsKey(second))
			{
				return true;
			}
			int num = (int)OperatorOrder[first];
			int num2 = (int)OperatorOrder[second];
			return (num <= num2);
		}

		private static void ReadEntry(ByteCursor cursor)
		{
			byte num = cursor.ReadByte();
			// The escape byte 12 falls inside 0..21, so ReadOperator handles two-byte operators
			// too.
			if ((num >= OperatorMin) && (num <= OperatorMax))
			{
				ReadOperator(num, cursor);
			}
			else if ((num >= IntegerMin) && (num <= IntegerSingleMax))
			{
				ReadSingleByteInteger(num, cursor);
			}
			else if ((num >= PositiveTwoByteMin) && (num <= PositiveTwoByteMax))
			{
				ReadPositiveInteger(num, cursor);
			}
			else if ((num >= NegativeTwoByteMin) && (num <= NegativeTwoByteMax))
			{
				ReadNegativeInteger(num, cursor);
			}
			else if (num == ShortIntPrefix)
			{
				ReadShortInteger(cursor);
			}
			else if (num == LongIntPrefix)
			{
				ReadLongInteger(cursor);
			}
			else if (num == RealPrefix)
			{
				// Lead bytes 22–27, 31 and 255 match no branch and are skipped without reading
				// further bytes.
				ReadReal(cursor);
			}
		}

		private static void WriteEntry(BigEndianWriter writer, int op, System.Collections.ArrayList operands)
		{
			// Accepts 0–21 except 12, and 1200–1455, which covers an escape byte followed by any
			// second byte 0–255.
			if (!IsValidOperator(op))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2763\x2079\x2079\x276c\x2762\x2765\x276a\x2760\x276a\x2763\x2767\x2760\x2761\x2762\x2760\x2766\x2764\x2765\x2763\x2766\x2768\x2768", 15));
			}
			bool isOffset = IsOffsetOperator(op);
			foreach (object obj2 in operands)
			{
				if (isOffset)
				{
					// Offset operands must be ints, since they are written with a fixed five-byte
					// width.
					if (!(obj2 is int))
					{
						throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2763\x2079\x2079\x276c\x2762\x2765\x276a\x2760\x276a\x2763\x2767\x2760\x2761\x2762\x2760\x2766\x2764\x2765\x2763\x2766\x2768\x2768", 15));
					}
					WriteLongInteger(writer, (int)obj2);
				}
				else
				{
					WriteOperand(writer, obj2);
				}
			}
			// The operator comes after its operands, matching the postfix layout that ReadEntry
			// expects.
			WriteOperator(writer, op);
		}

		private static bool IsValidOperator(int op)
		{
			if ((op >= OperatorMin) && (op <= OperatorMax) && (op != EscapeByte))
			{
				return true;
			}
			return ((op >= EscapedOperatorBase) && (op <= 1455));
		}

		private static bool IsOffsetOperator(int op)
		{
			int[] numArray = OffsetOperators;
			for (int i = 0; i < numArray.Length; i++)
			{
				int num2 = numArray[i];
				if (op == num2)
				{
					return true;
				}
			}
			return false;
		}

		private static void ReadOperator(byte value, ByteCursor cursor)
		{
			if (value == EscapeByte)
			{
				// An escaped operator becomes 1200 plus its second byte, so bytes 12 30 yield
				// 1230.
				cursor.EndGroup(EscapedOperatorBase + cursor.ReadByte());
			}
			else
			{
				cursor.EndGroup((int)value);
			}
		}

		private static void WriteOperator(BigEndianWriter writer, int op)
		{
			if (op < EscapedOperatorBase)
			{
				writer.WriteByte((byte)op);
			}
			else
			{
				writer.WriteByte((byte)EscapeByte);
				// Reverses the 1200 offset, so 1236 is written as bytes 12 and 36.
				writer.WriteByte((byte)(op - EscapedOperatorBase));
			}
		}

		private static void WriteOperand(BigEndianWriter writer, object operand)
		{
			if (operand is int)
			{
				WriteInteger(writer, (int)operand);
			}
			else
			{
				// Only int and double operands are encodable; any other boxed type, long or float
				// included, throws.
				if (!(operand is double))
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2763\x2079\x2079\x276c\x2762\x2765\x276a\x2760\x276a\x2763\x2767\x2760\x2761\x2762\x2760\x2766\x2764\x2765\x2763\x2766\x2768\x2768", 7));
				}
				WriteReal(writer, (double)operand);
			}
		}

		private static void WriteInteger(BigEndianWriter writer, int value)
		{
			// Chooses the shortest encoding: one byte for -107..107, two bytes for ±108..±1131,
			// three bytes with prefix 28 for the 16-bit range, otherwise five bytes with prefix
			// 29.
			if ((value >= -107) && (value <= 107))
			{
				WriteSingleByteInteger(writer, value);
			}
			else if ((value >= 108) && (value <= 1131))
			{
				WritePositiveInteger(writer, value);
			}
			else if ((value >= -1131) && (value <= -108))
			{
				WriteNegativeInteger(writer, value);
			}
			else if ((value >= -32768) && (value <= 0x7fff))
			{
				WriteShortInteger(writer, value);
			}
			else
			{
				WriteLongInteger(writer, value);
			}
		}

		private static void ReadSingleByteInteger(byte value, ByteCursor cursor)
		{
			// Integers go to the cursor through AddValue, and reals through AddNumber in ReadReal.
			cursor.AddValue(DecodeSingleByteInteger(value));
		}

		private static void WriteSingleByteInteger(BigEndianWriter writer, int value)
		{
			// Shifts by 139 into lead bytes 32..246, so -107 becomes 32, 0 becomes 139 and 107
			// becomes 246.
			short num = (short)(value + 139);
			writer.WriteByte((byte)num);
		}

		private static int DecodeSingleByteInteger(int value)
		{
			return (value - 139);
		}

		private static void ReadPositiveInteger(byte value, ByteCursor cursor)
		{
			byte bit = cursor.ReadByte();
			cursor.AddValue(DecodePositiveInteger(value, bit));
		}

		private static void WritePositiveInteger(BigEndianWriter writer, int value)
		{
			// For 500: 500 − 108 = 392, giving lead 392 / 256 + 247 = 248 and trail 392 % 256 =
			// 136.
			short num = (short)(((value - 108) / 0x100) + 0xf7);
			short num2 = (short)((value - 108) % 0x100);
			writer.WriteByte((byte)num);
			writer.WriteByte((byte)num2);
		}

		private static int DecodePositiveInteger(int first, int second)
		{
			// Inverse of WritePositiveInteger: bytes 248 and 136 give (1 × 256) + 136 + 108 = 500.
			return ((((first - 0xf7) * 0x100) + second) + 0x6c);
		}

		private static void ReadNegativeInteger(byte value, ByteCursor cursor)
		{
			byte bit = cursor.ReadByte();
			cursor.AddValue(DecodeNegativeInteger(value, bit));
		}

		private static void WriteNegativeInteger(BigEndianWriter writer, int value)
		{
			// Mirrors the positive case on the absolute value: -500 gives lead 1 + 251 = 252 and
			// trail 136.
			short num = (short)(((-value - 108) / 0x100) + NegativeTwoByteMin);
			short num2 = (short)((-value - 108) % 0x100);
			writer.WriteByte((byte)num);
			writer.WriteByte((byte)num2);
		}

		private static int DecodeNegativeInteger(int first, int second)
		{
			// Bytes 252 and 136 give −(1 × 256) − 136 − 108 = −500.
			return (((-(first - NegativeTwoByteMin) * 0x100) - second) - 0x6c);
		}

		private static void ReadShortInteger(ByteCursor cursor)
		{
			byte bit = cursor.ReadByte();
			byte bit2 = cursor.ReadByte();
			// The cast to short sign-extends, so bytes 0xFF 0xFF read as −1 rather than 65535.
			cursor.AddValue(((short)((bit << 8) | bit2)));
		}

		private static void WriteShortInteger(BigEndianWriter writer, int value)
		{
			writer.WriteByte((byte)ShortIntPrefix);
			writer.WriteInt16((short)value);
		}

		private static void ReadLongInteger(ByteCursor cursor)
		{
			byte bit = cursor.ReadByte();
			byte bit2 = cursor.ReadByte();
			byte bit3 = cursor.ReadByte();
			byte bit4 = cursor.ReadByte();
			// Assembles four bytes most significant first, so the top bit of the first byte gives
			// the sign.
			cursor.AddValue((int)(((bit << 0x18) | (bit2 << 0x10)) | (bit3 << 8) | bit4));
		}

		private static void WriteLongInteger(BigEndianWriter writer, int value)
		{
			writer.WriteByte((byte)LongIntPrefix);
			writer.WriteInt32(value);
		}

		private static void ReadReal(ByteCursor cursor)
		{
			System.Collections.ArrayList list = ReadNibbles(cursor);
			// ReadNibbles consumes exactly the bytes through the one that holds the terminating
			// nibble.
			cursor.AddNumber(ParseNibbles(list));
		}

		private static System.Collections.ArrayList ReadNibbles(ByteCursor cursor)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			while (true)
			{
				byte bit = cursor.ReadByte();
				// Each byte carries two nibbles, high first; a high nibble of 15 ends the number
				// and its low nibble is discarded.
				int num3 = (bit & 240) >> 4;
				int num4 = bit & NibbleEnd;
				if (num3 == NibbleEnd)
				{
					return list;
				}
				list.Add(num3);
				if (num4 == NibbleEnd)
				{
					return list;
				}
				list.Add(num4);
			}
		}

		private static double ParseNibbles(System.Collections.ArrayList nibbles)
		{
			StringBuilder builder = new StringBuilder();
			foreach (int num in nibbles)
			{
				// Digits 0–9 append themselves, and each of nibbles 10, 11, 12 and 14 appends its
				// own fixed text fragment. Nibble 13 and any nibble outside 0–14 throw
				// ArgumentException.
				switch (num)
				{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
						builder.Append(InvariantConvert.FormatIntInvariant(num));
						continue;

					case 10:
						builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\x276c\x2762", 0));
						continue;

					case 11:
						builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\x276c\x2762\x2767", 0));
						continue;

					case 12:
						builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2760\x2763", 0));
						continue;

					case 14:
						builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2761\x2764", 0));
						continue;

					case 13:
					default:
						throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2763\x2079\x2079\x276c\x2762\x2765\x276a\x2760\x276a\x2763\x2767\x2760\x2761\x2762\x2760\x2766\x2764\x2765\x2763\x2766\x2768\x2768", 0));
				}
			}
			return InvariantConvert.ParseDoubleOrZero(builder.ToString());
		}

		private static void WriteReal(BigEndianWriter writer, double value)
		{
			// The invariant text is mapped character by character to nibbles; a character matched
			// by no case adds no nibble.
			string str = InvariantConvert.FormatDoubleInvariant(value);
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			for (int index = 0; index < str.Length; index++)
			{
				char ch = str[index];
				switch (ch)
				{
					case '-':
						list.Add(NibbleMinus);
						break;

					case '.':
						list.Add(NibbleDecimalPoint);
						break;

					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						list.Add(InvariantConvert.ParseIntStrict(str.Substring(index, 1)));
						break;

					case 'E':
						// An 'E' followed by '-' becomes nibble 12 and consumes the sign. One
						// followed by '+' becomes 11 and also skips the sign, while a bare 'E'
						// becomes 11.
						if (str[index + 1] == '-')
						{
							list.Add(NibbleNegativeExponent);
							index++;
						}
						else if (str[index + 1] == '+')
						{
							list.Add(NibbleExponent);
							index++;
						}
						else
						{
							list.Add(NibbleExponent);
						}
						break;
				}
			}
			// The terminator 15 is always appended, and a second 15 pads an odd count so the
			// nibbles fill whole bytes. For "-2.5" the nibbles 14, 2, 10, 5, 15 are padded to six
			// and written after prefix 30 as 0xE2, 0xA5, 0xFF.
			list.Add(NibbleEnd);
			if ((list.Count % 2) == 1)
			{
				list.Add(NibbleEnd);
			}
			writer.WriteByte((byte)RealPrefix);
			for (int index = 0; index < (list.Count / 2); index++)
			{
				int num2 = (int)list[2 * index];
				int num3 = (int)list[(2 * index) + 1];
				short num4 = (short)((num2 << 4) | num3);
				writer.WriteByte((byte)num4);
			}
		}
}
