/*
 * Reads and writes a byte-encoded dictionary of operator/operand entries in the Type 2 charstring
 * number format. Parse walks the input one token at a time. Number bytes are decoded and pushed
 * onto the reader as operands, and operator bytes are handed to the reader; byte 12 escapes a
 * second byte into codes 1200 and up. The reader's collected entries become the
 * CharStringDictionary. WriteDictionary goes the other way: it orders the operator keys by the
 * static operatorOrder rank table, then writes each entry's operands in the most compact integer
 * or nibble-packed real form, followed by the operator bytes.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Stateless: all members are static, and the only shared data are the two read-only tables, which
/// the static constructor fills once.
/// </summary>
internal class CharStringDictionaryCodec
{
    /// <summary>
    /// Lead-byte ranges of each token kind; ReadToken picks a decoder by the range the first byte
    /// falls in, and the writers emit the same ranges, so both sides must change together.
    /// </summary>
    private const int MinOperator = 0;
    private const int MaxOperator = 21;
    private const int EscapeByte = 12;
    private const int SingleByteIntFirst = 32;
    private const int SingleByteIntLast = 246;
    private const int PositiveTwoByteFirst = 247;
    private const int PositiveTwoByteLast = 250;
    private const int NegativeTwoByteFirst = 251;
    private const int NegativeTwoByteLast = 254;
    private const int ShortIntPrefix = 28;
    private const int LongIntPrefix = 29;
    private const int RealPrefix = 30;
    private const int EscapedOperatorBase = 1200;
    /// <summary>
    /// Nibble codes inside a real operand; digits 0-9 stand for themselves, 15 ends the number, and
    /// ParseReal rejects 13.
    /// </summary>
    private const int NibbleDecimalPoint = 10;
    private const int NibbleExponent = 11;
    private const int NibbleNegativeExponent = 12;
    private const int NibbleMinus = 14;
    private const int NibbleEnd = 15;

    /// <summary>
    /// Maps an operator code to its rank in the written output; SortOperators puts lower ranks
    /// first and any code missing from this table after all ranked ones.
    /// </summary>
    private static readonly Hashtable operatorOrder = new Hashtable();
    /// <summary>
    /// Operators whose operands are always written as five-byte long ints whatever their size, so
    /// their encoded length does not change with the value.
    /// </summary>
    private static readonly int[] offsetOperators = { 15, 16, 17, 18, 19, 1236, 1237 };

    static CharStringDictionaryCodec()
    {
        // Ranks are assigned in insertion order starting at 0, so moving an Add line reorders the
        // output; note that 1237 ranks before 1236. Hashtable.Add throws if a code is added twice,
        // which would fail type initialization.
        int index = 0;
        operatorOrder.Add(1220, index++);
        operatorOrder.Add(1230, index++);
        operatorOrder.Add(0, index++);

        operatorOrder.Add(1, index++);
        operatorOrder.Add(1200, index++);
        operatorOrder.Add(2, index++);
        operatorOrder.Add(3, index++);
        operatorOrder.Add(4, index++);

        operatorOrder.Add(1201, index++);
        operatorOrder.Add(1202, index++);
        operatorOrder.Add(1203, index++);
        operatorOrder.Add(1204, index++);
        operatorOrder.Add(1205, index++);
        operatorOrder.Add(1206, index++);
        operatorOrder.Add(1207, index++);
        operatorOrder.Add(13, index++);
        operatorOrder.Add(5, index++);
        operatorOrder.Add(1208, index++);
        operatorOrder.Add(14, index++);
        operatorOrder.Add(15, index++);

        operatorOrder.Add(16, index++);
        operatorOrder.Add(17, index++);

        operatorOrder.Add(1221, index++);
        operatorOrder.Add(1222, index++);
        operatorOrder.Add(1223, index++);
        operatorOrder.Add(1231, index++);
        operatorOrder.Add(1232, index++);
        operatorOrder.Add(1233, index++);
        operatorOrder.Add(1234, index++);
        operatorOrder.Add(1235, index++);
        operatorOrder.Add(1237, index++);
        operatorOrder.Add(1236, index++);
        operatorOrder.Add(1238, index++);

        operatorOrder.Add(18, index++);
        operatorOrder.Add(6, index++);
        operatorOrder.Add(7, index++);
        operatorOrder.Add(8, index++);
        operatorOrder.Add(9, index++);
        operatorOrder.Add(1209, index++);
        operatorOrder.Add(1210, index++);
        operatorOrder.Add(1211, index++);
        operatorOrder.Add(10, index++);
        operatorOrder.Add(11, index++);
        operatorOrder.Add(1212, index++);
        operatorOrder.Add(1213, index++);
        operatorOrder.Add(1214, index++);
        operatorOrder.Add(1217, index++);
        operatorOrder.Add(1218, index++);
        operatorOrder.Add(1219, index++);
        operatorOrder.Add(20, index++);
        operatorOrder.Add(21, index++);
        operatorOrder.Add(19, index);

    }

    /// <summary>
    /// Each loop pass consumes exactly one token, so the reader advances until IsAtEnd; the entries
    /// the reader gathered then seed the returned dictionary.
    /// </summary>
    public static CharStringDictionary Parse(byte[] data)
    {
        CharStringDictionaryReader reader = new CharStringDictionaryReader(data);

        while (!reader.IsAtEnd())
            ReadToken(reader);

        return new CharStringDictionary(reader.GetEntries());
    }

    /// <summary>
    /// Each operand list is looked up by its operator key and must be an ArrayList, as the cast
    /// requires.
    /// </summary>
    public static void WriteDictionary(BinaryOutput output, CharStringDictionary dictionary)
    {
        foreach (int op in SortOperators(dictionary))
            WriteEntry(output, op, (ArrayList)dictionary.GetEntries()[op]);
    }

    /// <summary>
    /// Bubble sort over the keys using IsInOrder, repeating passes until one makes no swap. Pairs
    /// that IsInOrder accepts are never swapped, so unranked operators keep their relative key
    /// order while sinking below ranked ones. Example: keys enumerated as 19, 999, 0 end as 0, 19,
    /// 999.
    /// </summary>
    private static ArrayList SortOperators(CharStringDictionary dictionary)
    {
        ArrayList operators = new ArrayList(dictionary.GetEntries().Keys);

        bool changed;
        do
        {
            changed = false;
            int i = 0;
            while (i < operators.Count - 1)
            {
                if (!IsInOrder((int)operators[i], (int)operators[i + 1]))
                {
                    int t = (int)operators[i];
                    operators[i] = operators[i + 1];
                    operators[i + 1] = t;
                    changed = true;
                }

                i++;
            }
        } while (changed);

        return operators;
    }

    /// <summary>
    /// Returns true when first may stay ahead of second. Two unranked codes are in order, and
    /// ranked before unranked is in order. Unranked before ranked is not. Two ranked codes compare
    /// by rank.
    /// </summary>
    private static bool IsInOrder(int first, int second)
    {
        if (!operatorOrder.ContainsKey(first))
            return !operatorOrder.ContainsKey(second);
        if (!operatorOrder.ContainsKey(second))
            return true;

        int firstIndex = (int)operatorOrder[first];
        int secondIndex = (int)operatorOrder[second];

        return firstIndex <= secondIndex;
    }

    #region Operators
    /// <summary>
    /// Lead bytes that match no range (22-27, 31 and 255) fall through every branch and are
    /// consumed without effect.
    /// </summary>
    private static void ReadToken(CharStringDictionaryReader reader) 
    {
        byte b0 = reader.ReadByte();

        if (b0 >= MinOperator && b0 <= MaxOperator)
            ReadOperator(b0, reader);
        else if (b0 >= SingleByteIntFirst && b0 <= SingleByteIntLast)
            ReadSingleByteInt(b0, reader);
        else if (b0 >= PositiveTwoByteFirst && b0 <= PositiveTwoByteLast)
            ReadPositiveTwoByteInt(b0, reader);
        else if (b0 >= NegativeTwoByteFirst && b0 <= NegativeTwoByteLast)
            ReadNegativeTwoByteInt(b0, reader);
        else if (b0 == ShortIntPrefix)
            ReadShortInt(reader);
        else if (b0 == LongIntPrefix)
            ReadLongInt(reader);
        else if (b0 == RealPrefix)
            ReadReal(reader);
    }

    private static void ReadOperator(byte b0, CharStringDictionaryReader reader) 
    {
        // For an escaped operator, the following byte is added to 1200, so 12 then 5 becomes 1205;
        // WriteOperator splits that same code back into two bytes.
        if (b0 == EscapeByte)
            reader.ApplyOperator(EscapedOperatorBase + reader.ReadByte());
        else
            reader.ApplyOperator(b0);
    }

    /// <summary>
    /// Operands are written before the operator, the postfix order ReadToken reads them in. An
    /// invalid operator throws before any byte is written, but an invalid operand throws after the
    /// entry's earlier operands are already written.
    /// </summary>
    private static void WriteEntry(BinaryOutput output, int op, ArrayList operands) 
    {
        if (!IsValidOperator(op))
            throw new InvalidOperationException("Invalid Type 2 charstring command: ");

        bool isOffset = IsOffsetOperator(op);
        foreach (object operand in operands) {
            if (isOffset) {
                if (!(operand is int))
                    throw new InvalidOperationException("Invalid Type 2 charstring command: ");
                WriteLongInt(output, (int)operand);
            }
            else
                WriteOperand(output, operand);
        }

        WriteOperator(output, op);
    }

    /// <summary>
    /// Accepts one-byte codes 0-21 except the escape byte itself, and escaped codes 1200-1455,
    /// which are 1200 plus any value one following byte can carry.
    /// </summary>
    private static bool IsValidOperator(int op)
    {
        if (op >= MinOperator && op <= MaxOperator && op != EscapeByte)
            return true;

        return op >= EscapedOperatorBase && op <= 1455;
    }

    private static bool IsOffsetOperator(int op)
    {
        foreach (int offsetOperator in offsetOperators) {
            if (op == offsetOperator)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Codes from 1200 upward take two bytes: the escape byte, then the code minus 1200.
    /// IsValidOperator has already bounded that difference to 0-255.
    /// </summary>
    private static void WriteOperator(BinaryOutput output, int op)
    {
        if (op >= EscapedOperatorBase) {
            output.WriteByte((byte)EscapeByte);
            output.WriteByte((byte)(op - EscapedOperatorBase));
            return;
        }

        output.WriteByte((byte)op);
    }

    /// <summary>
    /// Only boxed double and int operands can be written; a double always goes out as a real, even
    /// when it holds a whole number.
    /// </summary>
    private static void WriteOperand(BinaryOutput output, object operand) 
    {
        if (operand is double)
            WriteReal(output, (double)operand);
        else if (operand is int)
            WriteInteger(output, (int)operand);
        else
            throw new InvalidOperationException("Invalid Type 2 charstring command: ");
    }
    #endregion Operators

    #region Number encoding

    private static void ReadSingleByteInt(byte b0, CharStringDictionaryReader reader) {
        reader.PushOperand(DecodeSingleByteInt(b0));
    }

    /// <summary>
    /// Inverse of WriteSingleByteInt: bytes 32-246 give -107 to 107, e.g. 139 gives 0.
    /// </summary>
    private static int DecodeSingleByteInt(int b0) 
    {
        return b0 - 139;
    }

    private static void ReadPositiveTwoByteInt(byte b0, CharStringDictionaryReader reader)
    {
        byte b1 = reader.ReadByte();
        reader.PushOperand(DecodePositiveTwoByteInt(b0, b1));
    }

    /// <summary>
    /// Each of the four lead bytes covers 256 values starting at 108: bytes 247,0 give 108, and
    /// 250,255 give 3*256+255+108 = 1131.
    /// </summary>
    private static int DecodePositiveTwoByteInt(int b0, int b1)
    {
        return (b0 - PositiveTwoByteFirst) * 256 + b1 + 108;
    }

    private static void ReadNegativeTwoByteInt(byte b0, CharStringDictionaryReader reader)
    {
        byte b1 = reader.ReadByte();
        reader.PushOperand(DecodeNegativeTwoByteInt(b0, b1));
    }

    /// <summary>
    /// Mirror of the positive form: bytes 251,0 give -108, and 254,255 give -1131.
    /// </summary>
    private static int DecodeNegativeTwoByteInt(int b0, int b1)
    {
        return -(b0 - NegativeTwoByteFirst) * 256 - b1 - 108;
    }

    private static void ReadShortInt(CharStringDictionaryReader reader) 
    {
        byte b1 = reader.ReadByte();
        byte b2 = reader.ReadByte();
        // Big-endian; the cast to short makes the value signed, so bytes 0xFF 0x38 give -200.
        reader.PushOperand((short)(b1 << 8 | b2));
    }

    private static void ReadLongInt(CharStringDictionaryReader reader) 
    {
        byte b1 = reader.ReadByte();
        byte b2 = reader.ReadByte();
        byte b3 = reader.ReadByte();
        byte b4 = reader.ReadByte();
        // Four bytes, most significant first, combined into a signed 32-bit value.
        reader.PushOperand(b1 << 24 | b2 << 16 | b3 << 8 | b4);
    }

    private static void ReadReal(CharStringDictionaryReader reader) 
    {
        ArrayList nibbles = ReadNibbles(reader);
        reader.PushOperand(ParseReal(nibbles));
    }

    /// <summary>
    /// Picks the shortest form whose range holds the value; the bounds match the decoders, so each
    /// value reads back unchanged. For example, 500 takes the positive two-byte form and 40000 the
    /// long form.
    /// </summary>
    private static void WriteInteger(BinaryOutput output, int value) 
    {
        if (-107 <= value && 107 >= value)
            WriteSingleByteInt(output, value);
        else if (108 <= value && 1131 >= value)
            WritePositiveTwoByteInt(output, value);
        else if (-1131 <= value && -108 >= value)
            WriteNegativeTwoByteInt(output, value);
        else if (-32768 <= value && 32767 >= value)
            WriteShortInt(output, value);
        else
            WriteLongInt(output, value);
    }

    private static void WriteSingleByteInt(BinaryOutput output, int value) 
    {
        short b0 = (short)(value + 139);
        output.WriteByte((byte)b0);
    }

    private static void WritePositiveTwoByteInt(BinaryOutput output, int value) 
    {
        // Example: 500 minus 108 is 392, so b0 = 247 + 1 = 248 and b1 = 136;
        // DecodePositiveTwoByteInt restores 256 + 136 + 108 = 500.
        short b0 = (short)((value - 108) / 256 + PositiveTwoByteFirst);
        short b1 = (short)((value - 108) % 256);
        output.WriteByte((byte)b0);
        output.WriteByte((byte)b1);
    }

    private static void WriteNegativeTwoByteInt(BinaryOutput output, int value) 
    {
        // The value is negated first so the division and remainder work on a positive number; -500
        // yields bytes 252 and 136.
        short b0 = (short)((-value - 108) / 256 + NegativeTwoByteFirst);
        short b1 = (short)((-value - 108) % 256);
        output.WriteByte((byte)b0);
        output.WriteByte((byte)b1);
    }

    private static void WriteShortInt(BinaryOutput output, int value) {
        output.WriteByte((byte)ShortIntPrefix);
        output.WriteInt16((short)value);
    }

    private static void WriteLongInt(BinaryOutput output, int value)
    {
        output.WriteByte((byte)LongIntPrefix);
        output.WriteInt32(value);
    }

    /// <summary>
    /// Splits each byte into its high nibble, then its low nibble, and stops at the first 15, which
    /// is not kept; bytes 0x1A 0x5F give 1, 10, 5. If the high nibble ends the number, the low
    /// nibble of that byte is dropped.
    /// </summary>
    private static ArrayList ReadNibbles(CharStringDictionaryReader reader) 
    {
        ArrayList l = new ArrayList();
        while (true) {
            byte b1 = reader.ReadByte();
            int n1 = (b1 & 0xF0) >> 4;
            int n2 = b1 & 0xF;
            if (n1 == NibbleEnd)
                return l;
            l.Add(n1);
            
            if (n2 == NibbleEnd)
                return l;
            l.Add(n2);
        }
    }

    /// <summary>
    /// Rebuilds the number as text and then parses it, e.g. nibbles 14, 2, 10, 5, 11, 3 give
    /// "-2.5E3"; nibble 13 throws.
    /// </summary>
    private static double ParseReal(ArrayList nibbles) 
    {
        StringBuilder s = new StringBuilder();
        foreach (int i in nibbles) {
            switch (i) {
                case 0: case 1: case 2:
                case 3: case 4: case 5:
                case 6: case 7: case 8:
                case 9:
                    s.Append(TextConvert.FormatIntInvariant(i));
                    break;
                case NibbleDecimalPoint:
                    s.Append(".");
                    break;
                case NibbleExponent:
                    s.Append("E");
                    break;
                case NibbleNegativeExponent:
                    s.Append("E-");
                    break;
                case NibbleMinus:
                    s.Append("-");
                    break;
                default:
                    throw new ArgumentException("Invalid Type 2 charstring command: ");
            }
        }

        return TextConvert.ParseDoubleOrZero(s.ToString());
    }

    private static void WriteReal(BinaryOutput output, double value) 
    {
        // The formatted text is mapped character by character to nibbles; characters with no case
        // are skipped.
        string s = TextConvert.FormatDoubleInvariant(value);
        System.Collections.ArrayList l = new ArrayList();
        int i = 0;

        while (i < s.Length) {
            char c = s[i];
            switch (c) {
                case '0': case '1': case '2':
                case '3': case '4': case '5':
                case '6': case '7': case '8':
                case '9':
                    l.Add(TextConvert.ParseIntInvariant(s.Substring(i, 1)));
                    break;
                case '.':
                    l.Add(NibbleDecimalPoint);
                    break;
                case '-':
                    l.Add(NibbleMinus);
                    break;
                case 'E':
                    // An exponent sign is folded into one nibble and the sign character is
                    // skipped: 'E-' becomes 12, while 'E+' and a bare 'E' both become 11.
                    if (s[i + 1] == '-') {
                        l.Add(NibbleNegativeExponent);
                        ++i;
                    }
                    else if (s[i + 1] == '+') {
                        l.Add(NibbleExponent);
                        ++i;
                    }
                    else
                        l.Add(NibbleExponent);
                    break;
            }

            ++i;
        }

        // The end marker is always added; when the count is odd, a second 15 pads it so the
        // nibbles fill whole bytes.
        l.Add(NibbleEnd);

        if (l.Count % 2 == 1)
            l.Add(NibbleEnd);

        output.WriteByte((byte)RealPrefix);

        // Packs pairs high nibble first: if -2.5 formats as "-2.5", the nibbles are 14, 2, 10, 5,
        // 15, 15 and the bytes 0xE2, 0xA5, 0xFF after the prefix 30.
        for (int i2 = 0; i2 < l.Count / 2; ++i2) {
            int w1 = (int)l[2 * i2];
            int w2 = (int)l[2 * i2 + 1];
            short b = (short)(w1 << 4 | w2);
            output.WriteByte((byte)b);
        }
    }
    #endregion Number encoding
}
