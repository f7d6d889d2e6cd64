/*
 * Encodes and decodes compact font format dictionary data, where each entry is a run of operand
 * tokens followed by an operator byte or an escape pair. Parse walks the bytes with a ByteReader,
 * and ReadToken dispatches on each token's first byte to a decoder that pushes an operand or an
 * operator back onto that reader. The reader's GetEntries result becomes the table. WriteTable
 * reverses this: it orders the table's operator keys by the priority list built in the static
 * constructor, then writes each entry's operands followed by its operator. Operands of the listed
 * offset operators are always written as five-byte integers.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Reads and writes the operator and operand entries of a compact font format dictionary.
/// </summary>
internal class CharStringCodec
{
    #region Constants

    private const int OperatorMin = 0;
    private const int OperatorMax = 21;
    private const int EscapeOperator = 12;
    private const int SingleByteMin = 32;
    private const int SingleByteMax = 246;
    private const int PositiveTwoByteMin = 247;
    private const int PositiveTwoByteMax = 250;
    private const int NegativeTwoByteMin = 251;
    private const int NegativeTwoByteMax = 254;
    private const int ShortInt = 28;
    private const int LongInt = 29;
    private const int Real = 30;
    private const int EscapedOperatorBase = 1200;
    private const int DecimalPointNibble = 10;
    private const int PositiveExponentNibble = 11;
    private const int NegativeExponentNibble = 12;
    private const int MinusNibble = 14;
    private const int EndNibble = 15;

    #endregion

    #region Fields

    /// <summary>
    /// Maps an operator code, with escaped operators stored as 1200 plus the second byte, to its
    /// rank in the output order. Lower ranks are written first.
    /// </summary>
    private static readonly Hashtable operatorPriority;
    /// <summary>
    /// Operators whose operands WriteEntry always writes in the five-byte form, so the encoded
    /// length of those operands does not depend on their values.
    /// </summary>
    private static readonly int[] offsetOperators;

    #endregion

    #region Constructor
    /// <summary>
    /// Initializes the <see cref="CharStringCodec"/> class.
    /// </summary>
    static CharStringCodec()
    {
        offsetOperators = new int[] { 15, 16, 17, 18, 19, 1236, 1237 };
        operatorPriority = new Hashtable();
        // Ranks are handed out in insertion order, so the order of the Add calls below is the
        // write order. For example, 1220 gets rank 0 and 19 gets the last rank. 1237 is
        // deliberately ranked before 1236.
        int code = 0;
        operatorPriority.Add(1220, code++);
        operatorPriority.Add(1230, code++);
        operatorPriority.Add(0, code++);
        operatorPriority.Add(1, code++);
        operatorPriority.Add(1200, code++);
        operatorPriority.Add(2, code++);
        operatorPriority.Add(3, code++);
        operatorPriority.Add(4, code++);
        operatorPriority.Add(1201, code++);
        operatorPriority.Add(1202, code++);
        operatorPriority.Add(1203, code++);
        operatorPriority.Add(1204, code++);
        operatorPriority.Add(1205, code++);
        operatorPriority.Add(1206, code++);
        operatorPriority.Add(1207, code++);
        operatorPriority.Add(13, code++);
        operatorPriority.Add(5, code++);
        operatorPriority.Add(1208, code++);
        operatorPriority.Add(14, code++);
        operatorPriority.Add(15, code++);
        operatorPriority.Add(16, code++);
        operatorPriority.Add(17, code++);
        operatorPriority.Add(1221, code++);
        operatorPriority.Add(1222, code++);
        operatorPriority.Add(1223, code++);
        operatorPriority.Add(1231, code++);
        operatorPriority.Add(1232, code++);
        operatorPriority.Add(1233, code++);
        operatorPriority.Add(1234, code++);
        operatorPriority.Add(1235, code++);
        operatorPriority.Add(1237, code++);
        operatorPriority.Add(1236, code++);
        operatorPriority.Add(1238, code++);
        operatorPriority.Add(18, code++);
        operatorPriority.Add(6, code++);
        operatorPriority.Add(7, code++);
        operatorPriority.Add(8, code++);
        operatorPriority.Add(9, code++);
        operatorPriority.Add(1209, code++);
        operatorPriority.Add(1210, code++);
        operatorPriority.Add(1211, code++);
        operatorPriority.Add(10, code++);
        operatorPriority.Add(11, code++);
        operatorPriority.Add(1212, code++);
        operatorPriority.Add(1213, code++);
        operatorPriority.Add(1214, code++);
        operatorPriority.Add(1217, code++);
        operatorPriority.Add(1218, code++);
        operatorPriority.Add(1219, code++);
        operatorPriority.Add(20, code++);
        operatorPriority.Add(21, code++);
        operatorPriority.Add(19, code);
    }

    /// <summary>
    /// Every member is static, so an instance carries no state.
    /// </summary>
    public CharStringCodec()
    {
    }
    #endregion

    #region Public Method
    /// <summary>
    /// Parses the dictionary data.
    /// </summary>
    /// <param name="data">The encoded dictionary.</param>
    /// <returns>The parsed entries.</returns>
    public static CharStringTable Parse(byte[] data)
    {
        // Tokens are consumed one at a time until the reader is exhausted. Operands pushed before
        // an operator are grouped by the reader, not by this class.
        ByteReader reader = new ByteReader(data);
        while (!reader.IsAtEnd())
            ReadToken(reader);
        return new CharStringTable(reader.GetEntries());
    }

    /// <summary>
    /// Writes the entries of the table in standard operator order.
    /// </summary>
    /// <param name="writer">The target writer.</param>
    /// <param name="table">The entries to write.</param>
    public static void WriteTable(ByteWriter writer, CharStringTable table)
    {
        // The value stored under each operator key must be an ArrayList of int or double operands,
        // or the cast or WriteOperand fails.
        foreach (int op in SortOperators(table))
            WriteEntry(writer, op, (ArrayList)table.GetEntries()[op]);
    }
    #endregion

    #region Private Method

    /// <summary>
    /// Performs a bubble sort with IsInOrder as the comparison and repeats passes until one makes
    /// no swap. Ranked operators end up in rank order, and unranked operators follow them in their
    /// original relative order. The loop ends because pairs that compare as in order are never
    /// swapped.
    /// </summary>
    private static ArrayList SortOperators(CharStringTable table)
    {
        ArrayList operators = new ArrayList(table.GetEntries().Keys);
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
    /// Returns true when first may stay ahead of second. A ranked key precedes any unranked one.
    /// Two ranked keys compare by rank, with equal ranks counted as in order. Two unranked keys
    /// also count as in order, and that is what keeps the sort stable for them.
    /// </summary>
    private static bool IsInOrder(int first, int second)
    {
        if (operatorPriority.ContainsKey(first))
        {
            if (!operatorPriority.ContainsKey(second))
                return true;
            int firstPriority = (int)operatorPriority[first];
            int secondPriority = (int)operatorPriority[second];
            return firstPriority <= secondPriority;
        }
        return !operatorPriority.ContainsKey(second);
    }

    /// <summary>
    /// Bytes 0 to 21 are operators. The remaining checks follow the integer and real encodings used
    /// by the writers below. A first byte matching none of them, such as 22 to 27, 31 or 255, is
    /// consumed and skipped without pushing anything.
    /// </summary>
    private static void ReadToken(ByteReader reader)
    {
        byte first = reader.ReadByte();
        if (first <= OperatorMax)
            ReadOperator(first, reader);
        else if (first >= SingleByteMin && first <= SingleByteMax)
            ReadSingleByteInteger(first, reader);
        else if (first >= PositiveTwoByteMin && first <= PositiveTwoByteMax)
            ReadPositiveTwoByteInteger(first, reader);
        else if (first >= NegativeTwoByteMin && first <= NegativeTwoByteMax)
            ReadNegativeTwoByteInteger(first, reader);
        else if (first == ShortInt)
            ReadShortInteger(reader);
        else if (first == LongInt)
            ReadLongInteger(reader);
        else if (first == Real)
            ReadReal(reader);
    }

    /// <summary>
    /// Rejects codes outside the valid operator range before writing anything for the entry.
    /// Operands are written in list order, and the operator comes last, as the reader expects.
    /// </summary>
    private static void WriteEntry(ByteWriter writer, int op, ArrayList operands)
    {
        if (!IsValidOperator(op))
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        bool isOffset = IsOffsetOperator(op);
        foreach (object operand in operands)
        {
            if (isOffset)
            {
                if (!(operand is int))
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
                WriteLongInteger(writer, (int)operand);
            }
            else
            {
                WriteOperand(writer, operand);
            }
        }
        WriteOperator(writer, op);
    }

    /// <summary>
    /// Accepts one-byte operators 0 to 21 except the escape byte 12, and escaped codes 1200 to
    /// 1455. 1455 is 1200 plus 255, the largest value the escape's second byte can hold.
    /// </summary>
    private static bool IsValidOperator(int op)
    {
        if (op >= OperatorMin && op <= OperatorMax && op != EscapeOperator)
            return true;
        return op >= EscapedOperatorBase && op <= 1455;
    }

    private static bool IsOffsetOperator(int op)
    {
        foreach (int value in offsetOperators)
        {
            if (op == value)
                return true;
        }
        return false;
    }

    /// <summary>
    /// An escape byte combines with the next byte, so bytes 12 then 7 become operator 1207.
    /// </summary>
    private static void ReadOperator(byte first, ByteReader reader)
    {
        if (first == EscapeOperator)
            reader.PushOperator(EscapedOperatorBase + reader.ReadByte());
        else
            reader.PushOperator(first);
    }

    private static void WriteOperator(ByteWriter writer, int op)
    {
        // Reverses ReadOperator: 1207 is written as bytes 12 then 7.
        if (op >= EscapedOperatorBase)
        {
            writer.WriteByte((byte)EscapeOperator);
            writer.WriteByte((byte)(op - EscapedOperatorBase));
        }
        else
        {
            writer.WriteByte((byte)op);
        }
    }

    private static void WriteOperand(ByteWriter writer, object operand)
    {
        if (operand is int)
            WriteInteger(writer, (int)operand);
        else if (operand is double)
            WriteReal(writer, (double)operand);
        else
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// Chooses the shortest form that can hold the value. For example, 100 takes one byte, 1000
    /// takes two, 5000 takes the three-byte short form, and 40000 takes the five-byte long form.
    /// </summary>
    private static void WriteInteger(ByteWriter writer, int value)
    {
        if (value >= -107 && value <= 107)
            WriteSingleByteInteger(writer, value);
        else if (value >= 108 && value <= 1131)
            WritePositiveTwoByteInteger(writer, value);
        else if (value >= -1131 && value <= -108)
            WriteNegativeTwoByteInteger(writer, value);
        else if (value >= -32768 && value <= 32767)
            WriteShortInteger(writer, value);
        else
            WriteLongInteger(writer, value);
    }

    //  b0 = v + 139
    private static void ReadSingleByteInteger(byte first, ByteReader reader)
    {
        reader.PushOperand(DecodeSingleByteInteger(first));
    }

    private static void WriteSingleByteInteger(ByteWriter writer, int value)
    {
        // Maps -107 to 107 onto bytes 32 to 246. For example, 0 becomes 139 and -107 becomes 32.
        short encoded = (short)(value + 139);
        writer.WriteByte((byte)encoded);
    }

    private static int DecodeSingleByteInteger(int first)
    {
        return first - 139;
    }

    //  v = (b0 - 247) * 256 + b1 + 108
    private static void ReadPositiveTwoByteInteger(byte first, ByteReader reader)
    {
        byte second = reader.ReadByte();
        reader.PushOperand(DecodePositiveTwoByteInteger(first, second));
    }

    private static void WritePositiveTwoByteInteger(ByteWriter writer, int value)
    {
        // For 1000: (892 / 256) + 247 = 250 and 892 % 256 = 124. Decoding gives (250 - 247) * 256
        // + 124 + 108 = 1000.
        short first = (short)((value - 108) / 256 + 247);
        short second = (short)((value - 108) % 256);
        writer.WriteByte((byte)first);
        writer.WriteByte((byte)second);
    }

    private static int DecodePositiveTwoByteInteger(int first, int second)
    {
        return (first - 247) * 256 + second + 108;
    }

    //  v = -(b0 - 251) * 256 - b1 - 108
    private static void ReadNegativeTwoByteInteger(byte first, ByteReader reader)
    {
        byte second = reader.ReadByte();
        reader.PushOperand(DecodeNegativeTwoByteInteger(first, second));
    }

    private static void WriteNegativeTwoByteInteger(ByteWriter writer, int value)
    {
        // Mirrors the positive form using the magnitude. For -1000 this gives bytes 254 and 124,
        // which decode to -3 * 256 - 124 - 108 = -1000.
        short first = (short)((-value - 108) / 256 + 251);
        short second = (short)((-value - 108) % 256);
        writer.WriteByte((byte)first);
        writer.WriteByte((byte)second);
    }

    private static int DecodeNegativeTwoByteInteger(int first, int second)
    {
        return -(first - 251) * 256 - second - 108;
    }

    private static void ReadShortInteger(ByteReader reader)
    {
        byte high = reader.ReadByte();
        byte low = reader.ReadByte();
        // The bytes are read high byte first, and the cast to short restores the sign. For
        // example, 0xFF then 0x38 gives -200.
        reader.PushOperand((int)(short)(high << 8 | low));
    }

    private static void WriteShortInteger(ByteWriter writer, int value)
    {
        writer.WriteByte((byte)ShortInt);
        writer.WriteInt16((int)(short)value);
    }

    private static void ReadLongInteger(ByteReader reader)
    {
        byte b1 = reader.ReadByte();
        byte b2 = reader.ReadByte();
        byte b3 = reader.ReadByte();
        byte b4 = reader.ReadByte();
        // Combines four bytes, high byte first. A set top bit in b1 yields a negative int.
        reader.PushOperand(b1 << 24 | b2 << 16 | b3 << 8 | b4);
    }

    private static void WriteLongInteger(ByteWriter writer, int value)
    {
        writer.WriteByte((byte)LongInt);
        writer.WriteInt32(value);
    }

    private static void ReadReal(ByteReader reader)
    {
        ArrayList nibbles = ReadNibbles(reader);
        reader.PushOperand(NibblesToDouble(nibbles));
    }

    /// <summary>
    /// Splits each byte into a high nibble and then a low nibble, stopping at the first end nibble
    /// 15. An end marker in the high half ends the list without looking at the low half. The end
    /// nibble itself is never added.
    /// </summary>
    private static ArrayList ReadNibbles(ByteReader reader)
    {
        ArrayList nibbles = new ArrayList();
        while (true)
        {
            byte value = reader.ReadByte();
            int high = (value & 0xF0) >> 4;
            int low = value & 0x0F;
            if (high == EndNibble)
                return nibbles;
            nibbles.Add(high);
            if (low == EndNibble)
                return nibbles;
            nibbles.Add(low);
        }
    }

    /// <summary>
    /// Rebuilds the number as text, one piece per nibble, then parses it. Digits 0 to 9 append
    /// themselves. Nibble 13 has no case and raises an ArgumentException.
    /// </summary>
    private static double NibblesToDouble(ArrayList nibbles)
    {
        StringBuilder text = new StringBuilder();
        foreach (int nibble in nibbles)
        {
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
                    text.Append(FormatHelper.IntToString(nibble));
                    break;
                case DecimalPointNibble:
                    text.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
                    break;
                case PositiveExponentNibble:
                    text.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
                    break;
                case NegativeExponentNibble:
                    text.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
                    break;
                case MinusNibble:
                    text.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
                    break;
                default:
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
        }
        return FormatHelper.ParseDouble(text.ToString());
    }

    private static void WriteReal(ByteWriter writer, double value)
    {
        // Converts the formatted text to nibbles. A minus sign becomes 14 and a point becomes 10.
        // An exponent marker becomes 12 if followed by '-' or 11 otherwise, and an explicit sign
        // after it is skipped. Characters other than these and digits are dropped.
        string text = FormatHelper.DoubleToString(value);
        ArrayList nibbles = new ArrayList();
        for (int i = 0; i < text.Length; i++)
        {
            char current = text[i];
            switch (current)
            {
                case '-':
                    nibbles.Add(MinusNibble);
                    break;
                case '.':
                    nibbles.Add(DecimalPointNibble);
                    break;
                case 'E':
                    if (text[i + 1] == '-')
                    {
                        nibbles.Add(NegativeExponentNibble);
                        i++;
                    }
                    else if (text[i + 1] == '+')
                    {
                        nibbles.Add(PositiveExponentNibble);
                        i++;
                    }
                    else
                    {
                        nibbles.Add(PositiveExponentNibble);
                    }
                    break;
                default:
                    if (current >= '0' && current <= '9')
                        nibbles.Add(FormatHelper.ParseInt(text.Substring(i, 1)));
                    break;
            }
        }
        // The end marker is always added, and a second one pads the list to a whole number of
        // bytes. For example, text "-2.5" gives nibbles 14, 2, 10, 5, 15, padded to six, and is
        // written as byte 30 followed by 0xE2, 0xA5 and 0xFF.
        nibbles.Add(EndNibble);
        if (nibbles.Count % 2 == 1)
            nibbles.Add(EndNibble);
        writer.WriteByte((byte)Real);
        for (int i = 0; i < nibbles.Count / 2; i++)
        {
            int high = (int)nibbles[2 * i];
            int low = (int)nibbles[2 * i + 1];
            // The even-index nibble goes in the high half of each byte, matching the order
            // ReadNibbles reads them back.
            short packed = (short)(high << 4 | low);
            writer.WriteByte((byte)packed);
        }
    }
    #endregion
}
