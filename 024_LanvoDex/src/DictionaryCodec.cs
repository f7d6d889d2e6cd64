/// <summary>
/// Encodes and decodes a byte-coded dictionary in which operand numbers come first and a one- or
/// two-byte operator code closes each entry. Decode walks the bytes token by token, passing each
/// number to the ByteSequenceReader through AppendInt or AppendDouble and each operator to
/// StoreGroup, then wraps reader.Table() in a DictData. WriteDict goes the other way: it orders the
/// dictionary's operator keys by the static OperatorOrder ranking, then writes each key's operands
/// followed by the operator. Integers use the most compact form that fits, and doubles are written
/// as packed decimal nibbles. Escaped operators are held as 1200 plus the byte that follows the
/// escape byte 12.
/// </summary>
internal class DictionaryCodec
{
	private const int MinOperator = 0;

	private const int MaxOperator = 21;

	private const int EscapeOperator = 12;

	private const int MinSmallInt = 32;

	private const int MaxSmallInt = 246;

	private const int MinPositiveTwoByte = 247;

	private const int MaxPositiveTwoByte = 250;

	private const int MinNegativeTwoByte = 251;

	private const int MaxNegativeTwoByte = 254;

	private const int ShortIntPrefix = 28;

	private const int LongIntPrefix = 29;

	private const int RealPrefix = 30;

	private const int EscapedOperatorBase = 1200;

	private const int NibbleDecimalPoint = 10;

	private const int NibbleExponent = 11;

	private const int NibbleNegativeExponent = 12;

	private const int NibbleMinus = 14;

	private const int NibbleEnd = 15;

	/// <summary>
	/// Rank of each known operator for writing, with escaped operators keyed as 1200 plus their
	/// second byte. Operators missing from this table are written after all listed ones.
	/// </summary>
	private static readonly System.Collections.Hashtable OperatorOrder;

	/// <summary>
	/// Operators whose operands are always written in the five-byte prefix-29 form, so each such
	/// operand takes the same space whatever its value.
	/// </summary>
	private static readonly int[] OffsetOperators;

	static DictionaryCodec()
	{
		OffsetOperators = new int[7]
		{
			15,
			16,
			17,
			18,
			19,
			1236,
			1237
		};
		OperatorOrder = new System.Collections.Hashtable();
		// Ranks follow insertion order from 0 upward; the final Add reuses the last rank without
		// incrementing it.
		int position = 0;
		OperatorOrder.Add(1220, position++);
		OperatorOrder.Add(1230, position++);
		OperatorOrder.Add(0, position++);
		OperatorOrder.Add(1, position++);
		OperatorOrder.Add(1200, position++);
		OperatorOrder.Add(2, position++);
		OperatorOrder.Add(3, position++);
		OperatorOrder.Add(4, position++);
		OperatorOrder.Add(1201, position++);
		OperatorOrder.Add(1202, position++);
		OperatorOrder.Add(1203, position++);
		OperatorOrder.Add(1204, position++);
		OperatorOrder.Add(1205, position++);
		OperatorOrder.Add(1206, position++);
		OperatorOrder.Add(1207, position++);
		OperatorOrder.Add(13, position++);
		OperatorOrder.Add(5, position++);
		OperatorOrder.Add(1208, position++);
		OperatorOrder.Add(14, position++);
		OperatorOrder.Add(15, position++);
		OperatorOrder.Add(16, position++);
		OperatorOrder.Add(17, position++);
		OperatorOrder.Add(1221, position++);
		OperatorOrder.Add(1222, position++);
		OperatorOrder.Add(1223, position++);
		OperatorOrder.Add(1231, position++);
		OperatorOrder.Add(1232, position++);
		OperatorOrder.Add(1233, position++);
		OperatorOrder.Add(1234, position++);
		OperatorOrder.Add(1235, position++);
		OperatorOrder.Add(1237, position++);
		OperatorOrder.Add(1236, position++);
		OperatorOrder.Add(1238, position++);
		OperatorOrder.Add(18, position++);
		OperatorOrder.Add(6, position++);
		OperatorOrder.Add(7, position++);
		OperatorOrder.Add(8, position++);
		OperatorOrder.Add(9, position++);
		OperatorOrder.Add(1209, position++);
		OperatorOrder.Add(1210, position++);
		OperatorOrder.Add(1211, position++);
		OperatorOrder.Add(10, position++);
		OperatorOrder.Add(11, position++);
		OperatorOrder.Add(1212, position++);
		OperatorOrder.Add(1213, position++);
		OperatorOrder.Add(1214, position++);
		OperatorOrder.Add(1217, position++);
		OperatorOrder.Add(1218, position++);
		OperatorOrder.Add(1219, position++);
		OperatorOrder.Add(20, position++);
		OperatorOrder.Add(21, position++);
		OperatorOrder.Add(19, position);
	}

	/// <summary>
	/// Reads tokens until the input is used up, with numbers accumulating in the reader until an
	/// operator byte calls StoreGroup. A trailing run of numbers is only appended, with no
	/// StoreGroup call after it.
	/// </summary>
	public static DictData Decode(byte[] data)
	{
		ByteSequenceReader reader = new ByteSequenceReader(data);
		while (!reader.AtEnd())
		{
			ReadToken(reader);
		}
		return new DictData(reader.Table());
	}

	public static void WriteDict(ByteWriter writer, DictData dict)
	{
		// Keys are written in ranked order rather than hash order, so the output byte order is
		// fixed for a given set of keys.
		System.Collections.IEnumerator enumerator = SortOperators(dict).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int op = (int)enumerator.Current;
				WriteEntry(writer, op, (System.Collections.ArrayList)dict.ajjo()[op]);
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Bubble sort that swaps neighbours only when IsInOrder reports them out of order, so unranked
	/// keys keep their relative order from Keys. It repeats until a full pass makes no swap.
	/// </summary>
	private static System.Collections.ArrayList SortOperators(DictData dict)
	{
		System.Collections.ArrayList operators = new System.Collections.ArrayList(dict.ajjo().Keys);
		bool swapped;
		do
		{
			swapped = false;
			for (int i = 0; i < operators.Count - 1; i++)
			{
				if (!IsInOrder((int)operators[i], (int)operators[i + 1]))
				{
					int temp = (int)operators[i];
					operators[i] = operators[i + 1];
					operators[i + 1] = temp;
					swapped = true;
				}
			}
		}
		while (swapped);
		return operators;
	}

	/// <summary>
	/// Known operators compare by rank. An unknown operator counts as coming after every known one,
	/// and two unknowns count as in order. Example: first=1220 (rank 0) and second=0 (rank 2) give
	/// true, while an unknown first and second=0 give false, so the unknown moves right.
	/// </summary>
	private static bool IsInOrder(int first, int second)
	{
		if (!OperatorOrder.ContainsKey(first))
		{
			return !OperatorOrder.ContainsKey(second);
		}
		if (!OperatorOrder.ContainsKey(second))
		{
			return true;
		}
		int firstPosition = (int)OperatorOrder[first];
		int secondPosition = (int)OperatorOrder[second];
		return firstPosition <= secondPosition;
	}

	/// <summary>
	/// Dispatches on the first byte. Bytes 22–27, 31 and 255 match no branch and are consumed
	/// without effect.
	/// </summary>
	private static void ReadToken(ByteSequenceReader reader)
	{
		byte b = reader.ReadByte();
		// Covers 0–21; for the escape byte 12, ReadOperator reads one more byte.
		if (b <= MaxOperator)
		{
			ReadOperator(b, reader);
		}
		else if (b >= MinSmallInt && b <= MaxSmallInt)
		{
			ReadSmallInt(b, reader);
		}
		else if (b >= MinPositiveTwoByte && b <= MaxPositiveTwoByte)
		{
			ReadPositiveInt(b, reader);
		}
		else if (b >= MinNegativeTwoByte && b <= MaxNegativeTwoByte)
		{
			ReadNegativeInt(b, reader);
		}
		else if (b == ShortIntPrefix)
		{
			ReadShortInt(reader);
		}
		else if (b == LongIntPrefix)
		{
			ReadLongInt(reader);
		}
		else if (b == RealPrefix)
		{
			ReadReal(reader);
		}
	}

	/// <summary>
	/// Writes operands first and the operator last. An invalid code throws before anything is
	/// written. A non-int operand of an offset operator throws InvalidOperationException after
	/// earlier operands may already have been written, and the operator byte is then never written.
	/// </summary>
	private static void WriteEntry(ByteWriter writer, int op, System.Collections.ArrayList operands)
	{
		int messageKey = 19;
		if (!IsValidOperator(op))
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		bool isOffset = IsOffsetOperator(op);
		System.Collections.IEnumerator enumerator = operands.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object operand = enumerator.Current;
				if (isOffset)
				{
					if (!(operand is int))
					{
						throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
					}
					WriteLongInt(writer, (int)operand);
				}
				else
				{
					WriteOperand(writer, operand);
				}
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		WriteOperator(writer, op);
	}

	/// <summary>
	/// Accepts 0–21 except the escape byte 12, plus 1200–1455, which is 1200 plus any second byte
	/// 0–255 that WriteOperator can emit.
	/// </summary>
	private static bool IsValidOperator(int op)
	{
		if (op < 0)
		{
			return false;
		}
		if (op == 12)
		{
			return false;
		}
		if (op >= 0 && op <= 21)
		{
			return true;
		}
		if (op >= 1200)
		{
			if (op <= 1455)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	private static bool IsOffsetOperator(int op)
	{
		int[] array = OffsetOperators;
		foreach (int offsetOp in array)
		{
			if (op == offsetOp)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Escaped operator: 12 followed by 5 is stored as 1205.
	/// </summary>
	private static void ReadOperator(byte b, ByteSequenceReader reader)
	{
		if (b == 12)
		{
			reader.StoreGroup(1200 + reader.ReadByte());
		}
		else
		{
			reader.StoreGroup(b);
		}
	}

	private static void WriteOperator(ByteWriter writer, int op)
	{
		// Example: 1236 becomes bytes 12 and 36, while 17 stays the single byte 17.
		if (op < 1200)
		{
			writer.abrh((byte)op);
			return;
		}
		writer.abrh(12);
		writer.abrh((byte)(op - 1200));
	}

	/// <summary>
	/// Only boxed int and double operands are accepted; any other type throws
	/// InvalidOperationException.
	/// </summary>
	private static void WriteOperand(ByteWriter writer, object operand)
	{
		if (operand is int intValue)
		{
			WriteInt(writer, intValue);
			return;
		}
		if (operand is double doubleValue)
		{
			WriteReal(writer, doubleValue);
			return;
		}
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	/// <summary>
	/// Picks the shortest form by range: one byte for −107..107, two bytes for ±108..1131, three
	/// bytes with prefix 28 up to the 16-bit range, and five bytes with prefix 29 otherwise.
	/// </summary>
	private static void WriteInt(ByteWriter writer, int value)
	{
		if (value >= -107 && value <= 107)
		{
			WriteSmallInt(writer, value);
		}
		else if (value >= 108 && value <= 1131)
		{
			WritePositiveInt(writer, value);
		}
		else if (value >= -1131 && value <= -108)
		{
			WriteNegativeInt(writer, value);
		}
		else if (value >= -32768 && value <= 32767)
		{
			WriteShortInt(writer, value);
		}
		else
		{
			WriteLongInt(writer, value);
		}
	}

	private static void ReadSmallInt(byte b, ByteSequenceReader reader)
	{
		reader.AppendInt(DecodeSmallInt(b));
	}

	private static void WriteSmallInt(ByteWriter writer, int value)
	{
		// Adding 139 maps −107..107 onto bytes 32..246; for example, 0 becomes 139 and −107
		// becomes 32.
		short encoded = (short)(value + 139);
		writer.abrh((byte)encoded);
	}

	private static int DecodeSmallInt(int b)
	{
		return b - 139;
	}

	private static void ReadPositiveInt(byte b, ByteSequenceReader reader)
	{
		byte next = reader.ReadByte();
		reader.AppendInt(DecodePositiveInt(b, next));
	}

	private static void WritePositiveInt(ByteWriter writer, int value)
	{
		// Example: 1000 gives 1000−108 = 892, so first = 892/256 + 247 = 250 and second = 892 %
		// 256 = 124. DecodePositiveInt then gives (250−247)*256 + 124 + 108 = 1000.
		short first = (short)((value - 108) / 256 + 247);
		short second = (short)((value - 108) % 256);
		writer.abrh((byte)first);
		writer.abrh((byte)second);
	}

	private static int DecodePositiveInt(int first, int second)
	{
		return (first - 247) * 256 + second + 108;
	}

	private static void ReadNegativeInt(byte b, ByteSequenceReader reader)
	{
		byte next = reader.ReadByte();
		reader.AppendInt(DecodeNegativeInt(b, next));
	}

	private static void WriteNegativeInt(ByteWriter writer, int value)
	{
		// Example: −500 gives 500−108 = 392, so first = 1 + 251 = 252 and second = 136.
		// DecodeNegativeInt then gives −256 − 136 − 108 = −500.
		short first = (short)((-value - 108) / 256 + 251);
		short second = (short)((-value - 108) % 256);
		writer.abrh((byte)first);
		writer.abrh((byte)second);
	}

	private static int DecodeNegativeInt(int first, int second)
	{
		return -(first - 251) * 256 - second - 108;
	}

	private static void ReadShortInt(ByteSequenceReader reader)
	{
		byte b = reader.ReadByte();
		byte b2 = reader.ReadByte();
		// Big-endian; the short cast restores the sign, so bytes 0xFF and 0x38 give −200.
		reader.AppendInt((short)(b << 8 | b2));
	}

	private static void WriteShortInt(ByteWriter writer, int value)
	{
		writer.abrh(28);
		writer.abrj((short)value);
	}

	private static void ReadLongInt(ByteSequenceReader reader)
	{
		byte b = reader.ReadByte();
		byte b2 = reader.ReadByte();
		byte b3 = reader.ReadByte();
		byte b4 = reader.ReadByte();
		// Big-endian 32-bit. A first byte of 128 or more shifts into the sign bit, so the result
		// comes out negative with no further handling.
		reader.AppendInt(b << 24 | b2 << 16 | b3 << 8 | b4);
	}

	private static void WriteLongInt(ByteWriter writer, int value)
	{
		writer.abrh(29);
		writer.abri(value);
	}

	private static void ReadReal(ByteSequenceReader reader)
	{
		System.Collections.ArrayList nibbles = ReadNibbles(reader);
		reader.AppendDouble(NibblesToDouble(nibbles));
	}

	/// <summary>
	/// Splits each byte into its high then low nibble and stops at the first nibble 15 in either
	/// half. When the high nibble is 15, the low half of that byte is dropped. Example: bytes 0xA5,
	/// 0xC3, 0xFF yield 10, 5, 12, 3.
	/// </summary>
	private static System.Collections.ArrayList ReadNibbles(ByteSequenceReader reader)
	{
		System.Collections.ArrayList nibbles = new System.Collections.ArrayList();
		while (true)
		{
			byte b = reader.ReadByte();
			int high = (b & 0xF0) >> 4;
			int low = b & 0xF;
			if (high == 15)
			{
				break;
			}
			nibbles.Add(high);
			if (low == 15)
			{
				break;
			}
			nibbles.Add(low);
		}
		return nibbles;
	}

	/// <summary>
	/// Builds a text form from the nibbles and parses it with NumberFormatter2.atfy, mapping digits
	/// 0–9 through atga. Nibble 13, or any value above 14, throws ArgumentException.
	/// </summary>
	private static double NibblesToDouble(System.Collections.ArrayList nibbles)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Collections.IEnumerator enumerator = nibbles.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int nibble = (int)enumerator.Current;
				switch (nibble)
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
					stringBuilder.Append(NumberFormatter2.atga(nibble));
					break;
				case 10:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
					break;
				case 11:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
					break;
				case 12:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
					break;
				case 14:
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
					break;
				default:
					throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
				}
			}
		}
		finally
		{
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		return NumberFormatter2.atfy(stringBuilder.ToString());
	}

	/// <summary>
	/// Formats the value to text with atfp, maps each listed character to a nibble and drops any
	/// other character. Example: text -2.5E-3 gives 14, 2, 10, 5, 12, 3, then an end 15 and a pad
	/// 15. These are written as 30, 0xE2, 0xA5, 0xC3, 0xFF.
	/// </summary>
	private static void WriteReal(ByteWriter writer, double value)
	{
		string text = NumberFormatter2.atfp(value);
		System.Collections.ArrayList nibbles = new System.Collections.ArrayList();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			switch (c)
			{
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
				nibbles.Add(NumberFormatter2.atgg(text.Substring(i, 1)));
				break;
			case '.':
				nibbles.Add(NibbleDecimalPoint);
				break;
			// E- folds into nibble 12 and E+ into 11, skipping the sign character; a bare E also
			// gives 11.
			case 'E':
				if (text[i + 1] == '-')
				{
					nibbles.Add(NibbleNegativeExponent);
					i++;
				}
				else if (text[i + 1] == '+')
				{
					nibbles.Add(NibbleExponent);
					i++;
				}
				else
				{
					nibbles.Add(NibbleExponent);
				}
				break;
			case '-':
				nibbles.Add(NibbleMinus);
				break;
			}
		}
		nibbles.Add(NibbleEnd);
		// Pads to an even count so the last byte is complete; ReadNibbles stops at the first 15
		// either way.
		if (nibbles.Count % 2 == 1)
		{
			nibbles.Add(NibbleEnd);
		}
		writer.abrh(RealPrefix);
		for (int j = 0; j < nibbles.Count / 2; j++)
		{
			int high = (int)nibbles[2 * j];
			int low = (int)nibbles[2 * j + 1];
			// The first nibble of each pair goes in the high half of the byte.
			short packed = (short)((high << 4) | low);
			writer.abrh((byte)packed);
		}
	}
}
