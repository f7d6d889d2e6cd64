/*
 * Reads and writes a byte-coded dictionary in which each entry is a run of numeric operands
 * followed by an operator code. ReadDictionary walks the bytes with a ResourceScanner. It
 * dispatches on each lead byte to decode an integer, a nibble-packed real or an operator, then
 * hands the scanner's table to a MetadataStore. WriteDictionary goes the other way: it orders the
 * store's operator keys by the OperatorOrder table, then emits every operand list followed by its
 * operator. Integers take the shortest of five encodings, and operator codes of 1200 and above are
 * written as the escape byte 12 plus the code minus 1200.
 */
using System;
using System.Collections;
using System.Text;

class DictionaryCodec {
	const int MinOperator = 0;
	const int MaxOperator = 12 + 9;
	const int EscapeByte = 12;
	const int MinSmallIntByte = 32;
	const int MaxSmallIntByte = 246;
	const int MinPositiveIntByte = 247;
	const int MaxPositiveIntByte = 250;
	const int MinNegativeIntByte = 251;
	const int MaxNegativeIntByte = 254;
	const int ShortIntPrefix = 28;
	const int LongIntPrefix = 29;
	const int RealPrefix = 30;
	const int EscapeOffset = 1200;
	const int NibbleDecimalPoint = 10;
	const int NibbleExponent = 11;
	const int NibbleNegativeExponent = 12;
	const int NibbleMinus = 14;
	const int NibbleEnd = 15;
	/// <summary>
	/// Position of each known operator in write order, filled by the static constructor from 0
	/// upward; codes absent from it are placed after all listed ones.
	/// </summary>
	static readonly Hashtable OperatorOrder;
	/// <summary>
	/// Operators whose integer operands are always written in the five-byte form, so the encoded
	/// length of such an operand does not depend on its value.
	/// </summary>
	static readonly int[] OffsetOperators = new int[] { 15, 16, 17, 18, 19, 1236, 1237 };
	static DictionaryCodec(){
		OperatorOrder = new Hashtable();
		int index = 0;
		OperatorOrder.Add(1220, index++);
		OperatorOrder.Add(1230, index++);
		OperatorOrder.Add(0, index++);
		OperatorOrder.Add(1, index++);
		OperatorOrder.Add(1200, index++);
		OperatorOrder.Add(2, index++);
		OperatorOrder.Add(3, index++);
		OperatorOrder.Add(4, index++);
		OperatorOrder.Add(1201, index++);
		OperatorOrder.Add(1202, index++);
		OperatorOrder.Add(1203, index++);
		OperatorOrder.Add(1204, index++);
		OperatorOrder.Add(1205, index++);
		OperatorOrder.Add(1206, index++);
		OperatorOrder.Add(1207, index++);
		OperatorOrder.Add(13, index++);
		OperatorOrder.Add(5, index++);
		OperatorOrder.Add(1208, index++);
		OperatorOrder.Add(14, index++);
		OperatorOrder.Add(15, index++);
		OperatorOrder.Add(16, index++);
		OperatorOrder.Add(17, index++);
		OperatorOrder.Add(1221, index++);
		OperatorOrder.Add(1222, index++);
		OperatorOrder.Add(1223, index++);
		OperatorOrder.Add(1231, index++);
		OperatorOrder.Add(1232, index++);
		OperatorOrder.Add(1233, index++);
		OperatorOrder.Add(1234, index++);
		OperatorOrder.Add(1235, index++);
		OperatorOrder.Add(1237, index++);
		OperatorOrder.Add(1236, index++);
		OperatorOrder.Add(1238, index++);
		OperatorOrder.Add(18, index++);
		OperatorOrder.Add(6, index++);
		OperatorOrder.Add(7, index++);
		OperatorOrder.Add(8, index++);
		OperatorOrder.Add(9, index++);
		OperatorOrder.Add(1209, index++);
		OperatorOrder.Add(1210, index++);
		OperatorOrder.Add(1211, index++);
		OperatorOrder.Add(10, index++);
		OperatorOrder.Add(11, index++);
		OperatorOrder.Add(1212, index++);
		OperatorOrder.Add(1213, index++);
		OperatorOrder.Add(1214, index++);
		OperatorOrder.Add(1217, index++);
		OperatorOrder.Add(1218, index++);
		OperatorOrder.Add(1219, index++);
		OperatorOrder.Add(20, index++);
		OperatorOrder.Add(21, index++);
		OperatorOrder.Add(19, index);
	}
	/// <summary>
	/// Operands appear before their operator in the stream, so the scanner collects values until an
	/// operator byte arrives and its code is passed to StartGroup.
	/// </summary>
	public static MetadataStore ReadDictionary(byte[] data){
		ResourceScanner scanner;
		for (scanner = new ResourceScanner(data); !scanner.IsAtEnd();)
			ReadEntry(scanner);
		return new MetadataStore(scanner.Table());
	}
	/// <summary>
	/// Each key of store.Store() must be an int operator code whose value is an ArrayList of
	/// operands; the casts throw otherwise.
	/// </summary>
	public static void WriteDictionary(BigEndianWriter2 writer, MetadataStore store){
		foreach (int op in SortOperators(store)){
			WriteEntry(writer, op, (ArrayList)store.Store()[op]);
		}
	}
	/// <summary>
	/// Bubble sort driven by IsInOrder, repeating passes until one makes no swap; known codes end
	/// in OperatorOrder sequence and unknown codes keep their relative order after them.
	/// </summary>
	static ArrayList SortOperators(MetadataStore store){
		ArrayList operators = new ArrayList(store.Store().Keys);
		bool sorted;
		for (sorted = false; !sorted; ){
			sorted = true;
			for (int i = 0; i < operators.Count - 1; i++)
				if (!IsInOrder((int)operators[i], (int)operators[i + 1])){
					int temp = (int)operators[i];
					operators[i] = operators[i + 1];
					operators[i + 1] = temp;
					sorted = false;
				}
		}
		return operators;
	}
	/// <summary>
	/// Equal positions count as in order, which keeps the sort from swapping endlessly. Example:
	/// 1220 (position 0) before 0 (position 2) is in order, while a code missing from the table
	/// placed before a listed code is not.
	/// </summary>
	static bool IsInOrder(int first, int second){
		if (!OperatorOrder.ContainsKey(first))
			return !OperatorOrder.ContainsKey(second);
		if (!OperatorOrder.ContainsKey(second))
			return true;
		int firstIndex, secondIndex;
		firstIndex = (int)OperatorOrder[first];
		secondIndex = (int)OperatorOrder[second];
		return firstIndex <= secondIndex;
	}
	/// <summary>
	/// Lead bytes 0 to 21 are operators, and 28 to 30 and 32 to 254 start numbers; any other byte
	/// (22 to 27, 31, 255) is consumed and ignored.
	/// </summary>
	static void ReadEntry(ResourceScanner scanner){
		byte value = scanner.ReadByte();
		if (value <= MaxOperator)
			ReadOperator(value, scanner);
		else if (value >= MinSmallIntByte && value <= MaxSmallIntByte)
			ReadSmallInt(value, scanner);
		else if (value >= MinPositiveIntByte && value <= MaxPositiveIntByte)
			ReadPositiveInt(value, scanner);
		else if (value >= MinNegativeIntByte && value <= MaxNegativeIntByte)
			ReadNegativeInt(value, scanner);
		else if (value == ShortIntPrefix)
			ReadShortInt(scanner);
		else if (value == LongIntPrefix)
			ReadLongInt(scanner);
		else if (value == RealPrefix)
			ReadReal(scanner);
	}
	/// <summary>
	/// Throws for an operator outside IsValidOperator, and for an offset operator with a non-int
	/// operand; operands go out before the operator to match the reading order.
	/// </summary>
	static void WriteEntry(BigEndianWriter2 writer, int op, ArrayList operands){
		if (IsValidOperator(op)){
			bool isOffset = IsOffsetOperator(op);
			foreach (object operand in operands){
				if (!isOffset)
					WriteOperand(writer, operand);
				else if (operand is int)
					WriteLongInt(writer, (int)operand);
				else
					throw new InvalidOperationException("");
			}
			WriteOperator(writer, op);
		} else
			throw new InvalidOperationException("");
	}
	static bool IsValidOperator(int op){
		// 12 is excluded because it is the escape byte; 1200 to 1455 covers every second byte from
		// 0 to 255 after the escape.
		return (0 <= op && op <= 21 && op != 12) || (1200 <= op && op <= 1455);
	}
	static bool IsOffsetOperator(int op){
		int[] operators = OffsetOperators;
		foreach (int candidate in operators)
			if (op == candidate)
				return true;
		return false;
	}
	static void ReadOperator(byte value, ResourceScanner scanner){
		// Escape: the following byte is added to 1200, so the bytes 12, 36 become operator 1236.
		if (value == 12)
			scanner.StartGroup(EscapeOffset + scanner.ReadByte());
		else
			scanner.StartGroup(value);
	}
	static void WriteOperator(BigEndianWriter2 writer, int op){
		if (op < EscapeOffset)
			writer.WriteByte((byte)op);
		else {
			writer.WriteByte(12);
			writer.WriteByte((byte)(op - EscapeOffset));
		}
	}
	static void WriteOperand(BigEndianWriter2 writer, object operand){
		if (operand is int)
			WriteInteger(writer, (int)operand);
		else if (operand is double)
			WriteReal(writer, (double)operand);
		else
			throw new InvalidOperationException("");
	}
	/// <summary>
	/// Picks the shortest form: one byte for -107..107, two bytes up to ±1131, three bytes (prefix
	/// 28) within the 16-bit range, otherwise five bytes (prefix 29).
	/// </summary>
	static void WriteInteger(BigEndianWriter2 writer, int value){
		if (-107 <= value && value <= 107)
			WriteSmallInt(writer, value);
		else if (108 <= value && value <= 1131)
			WritePositiveInt(writer, value);
		else if (-1131 <= value && value <= -108)
			WriteNegativeInt(writer, value);
		else if (-32768 <= value && value <= 32767)
			WriteShortInt(writer, value);
		else
			WriteLongInt(writer, value);
	}
	static void ReadSmallInt(byte value, ResourceScanner scanner){
		scanner.AddInt32(DecodeSmallInt(value));
	}
	static void WriteSmallInt(BigEndianWriter2 writer, int value){
		// Adds 139 so -107..107 lands on bytes 32..246; 0 becomes 139.
		short encoded = (short)(value + 139);
		writer.WriteByte((byte)encoded);
	}
	static int DecodeSmallInt(int value){
		return (value - 139);
	}
	static void ReadPositiveInt(byte first, ResourceScanner scanner){
		byte second = scanner.ReadByte();
		scanner.AddInt32(DecodePositiveInt(first, second));
	}
	static void WritePositiveInt(BigEndianWriter2 writer, int value){
		// Example: 500 gives 392, so the first byte is 247 + 1 = 248 and the second is 392 % 256 =
		// 136; 1131 gives 250, 255, the largest pair.
		short first = (short)((value - 108) / 256 + 247);
		short second = (short)((value - 108) % 256);
		writer.WriteByte((byte)first);
		writer.WriteByte((byte)second);
	}
	static int DecodePositiveInt(int first, int second){
		// Inverse of WritePositiveInt: (248 - 247) * 256 + 136 + 108 = 500.
		return ((first - 247) * 256 + second + 108 );
	}
	static void ReadNegativeInt(byte first, ResourceScanner scanner){
		byte second = scanner.ReadByte();
		scanner.AddInt32(DecodeNegativeInt(first, second));
	}
	static void WriteNegativeInt(BigEndianWriter2 writer, int value){
		// Mirrors the positive form on the magnitude: -500 gives the bytes 252 and 136.
		short first = (short)((-value - 108) / 256 + 251);
		short second = (short)((-value - 108) % 256);
		writer.WriteByte((byte)first);
		writer.WriteByte((byte)second);
	}
	static int DecodeNegativeInt(int first, int second){
		// Example: -(252 - 251) * 256 - 136 - 108 = -500.
		return (-(first - 251) * 256 - second - 108 );
	}
	static void ReadShortInt(ResourceScanner scanner){
		byte high = scanner.ReadByte();
		byte low = scanner.ReadByte();
		// Casting to short sign-extends the big-endian pair, so 0xFF 0xFE reads as -2.
		scanner.AddInt32((short)((high << 8) | low));
	}
	static void WriteShortInt(BigEndianWriter2 writer, int value){
		writer.WriteByte(ShortIntPrefix);
		writer.WriteBigEndianInt16((short)value);
	}
	static void ReadLongInt(ResourceScanner scanner){
		byte b1 = scanner.ReadByte();
		byte b2 = scanner.ReadByte();
		byte b3 = scanner.ReadByte();
		byte b4 = scanner.ReadByte();
		// Big-endian; shifting b1 into the top bits yields a negative value when its high bit is
		// set.
		scanner.AddInt32((b1 << 24) | (b2 << 16) | (b3 << 8) | b4);
	}
	static void WriteLongInt(BigEndianWriter2 writer, int value){
		writer.WriteByte(LongIntPrefix);
		writer.WriteBigEndianInt32(value);
	}
	static void ReadReal(ResourceScanner scanner){
		ArrayList nibbles = ReadNibbles(scanner);
		scanner.AddDouble(NibblesToDouble(nibbles));
	}
	private static ArrayList ReadNibbles(ResourceScanner scanner)
	{
		ArrayList nibbles = new ArrayList();
		// Each byte holds two nibbles, high first. Reading stops at the first 15 nibble, so the
		// low half of a byte whose high nibble is 15 is discarded.
		while (true){
			byte value = scanner.ReadByte();
			int high = (value & 0xF0) >> 4;
			int low = (value & 0x0F);
			if (high == NibbleEnd)
				return nibbles;
			nibbles.Add(high);
			if (low == NibbleEnd)
				return nibbles;
			nibbles.Add(low);
		}
	}
	private static double NibblesToDouble(ArrayList nibbles)
	{
		StringBuilder text = new StringBuilder();
		// Digits are copied; 10 becomes '+', 11 and 14 become '-', 12 becomes '.', and 13 or any
		// larger value throws.
		foreach (int nibble in nibbles){
			switch (nibble){
			case 0 :
			case 1 :
			case 2 :
			case 3 :
			case 4 :
			case 5 :
			case 6 :
			case 7 :
			case 8 :
			case 9 :
				text.Append(InvariantConvert.IntToInvariantString(nibble));
				break;
			case 10 :
				text.Append('+');
				break;
			case 11 :
				text.Append('-');
				break;
			case 12 :
				text.Append('.');
				break;
			case 13 :
				throw new ArgumentException("");
			case 14 :
				text.Append('-');
				break;
			default :
				throw new ArgumentException("");
			}
		}
		return InvariantConvert.ParseDoubleOrZero(text.ToString());
	}
	static void WriteReal(BigEndianWriter2 writer, double value){
		string text = InvariantConvert.DoubleToInvariantString(value);
		ArrayList nibbles = new ArrayList();
		// Digits become nibbles 0 to 9, '-' becomes 14 and '.' becomes 10. 'E' becomes 12 when a
		// '-' follows and 11 otherwise, and the sign character after it is skipped. Any other
		// character is dropped.
		for (int i = 0; i < text.Length; i++){
			char ch = text[i];
			switch (ch){
			case '0' :
			case '1' :
			case '2' :
			case '3' :
			case '4' :
			case '5' :
			case '6' :
			case '7' :
			case '8' :
			case '9' :
				nibbles.Add(InvariantConvert.ParseIntInvariant(text.Substring(i, 1)));
				break;
			case '-' :
				nibbles.Add(NibbleMinus);
				break;
			case '.' :
				nibbles.Add(NibbleDecimalPoint);
				break;
			case 'E' :
				if (text[i + 1] == '-'){
					nibbles.Add(NibbleNegativeExponent);
					i++;
				} else {
					nibbles.Add(NibbleExponent);
					if (text[i + 1] == '+')
						i++;
				}
				break;
			}
		}
		// A terminator is always appended, and a second one pads an odd count. Example: "-2.5"
		// gives 14, 2, 10, 5, 15, 15, written as 0xE2, 0xA5, 0xFF after prefix 30.
		nibbles.Add(NibbleEnd);
		if (nibbles.Count % 2 == 1)
			nibbles.Add(NibbleEnd);
		writer.WriteByte(RealPrefix);
		for (int i = 0; i < nibbles.Count / 2; i++){
			int high = (int)nibbles[2 * i];
			int low = (int)nibbles[2 * i + 1];
			short packed = (short)((high << 4 | low));
			writer.WriteByte((byte)packed);
		}
	}
}
