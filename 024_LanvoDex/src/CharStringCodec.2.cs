/*
 * Converts between a byte stream of numbers and operators and an OperatorDictionary that maps each
 * operator to its list of operands. Decode passes each lead byte to a reader that either pushes an
 * operand or records an operator on a CharStringStream, and then builds the dictionary from the
 * entries that stream collects. WriteDictionary goes the other way. It orders the operators by the
 * rank table built in the static constructor, then writes each entry as its operands followed by
 * one or two operator bytes. Integers use the shortest form that fits, reals are packed as
 * nibbles, and operands of the operators in OffsetOperators always use the five-byte integer form.
 * The two static tables are filled once in the static constructor and only read afterwards.
 */
using System;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
internal class CharStringCodec
{   private const int MinOperator = 0;
    /// <summary>
    /// Lead bytes 0 through 21 are operators, except 12, which is never an operator on its own and
    /// instead introduces a second operator byte.
    /// </summary>
    private const int MaxOperator = 21;
    private const int EscapeOperator = 12;
    /// <summary>
    /// Lead bytes 32 through 246 each hold one small integer, and 247 through 254 begin two-byte
    /// integers whose sign depends on the range the lead byte falls in.
    /// </summary>
    private const int MinSingleByteOperand = 32;
    private const int MaxSingleByteOperand = 246;
    private const int PositiveTwoByteStart = 247;
    private const int PositiveTwoByteEnd = 250;
    private const int NegativeTwoByteStart = 251;
    private const int NegativeTwoByteEnd = 254;
    private const int ShortIntPrefix = 28;
    private const int LongIntPrefix = 29;
    private const int RealPrefix = 30;
    /// <summary>
    /// An escaped operator is stored as this base plus its second byte, so the bytes 12, 30 become
    /// operator 1230.
    /// </summary>
    private const int EscapedOperatorBase = 1200;
    /// <summary>
    /// Nibble codes used inside a real number; 15 ends the number and 13 has no meaning.
    /// </summary>
    private const int DecimalPointNibble = 10;
    private const int ExponentNibble = 11;
    private const int NegativeExponentNibble = 12;
    private const int MinusNibble = 14;
    private const int EndNibble = 15;
    /// <summary>
    /// Maps an operator to its rank in the write order. Operators missing from the table are
    /// written after every ranked one.
    /// </summary>
    private static readonly Hashtable OperatorOrder;
    /// <summary>
    /// Operands of these operators are always written in the five-byte form, so each takes the same
    /// space whatever its value.
    /// </summary>
    private static readonly int[] OffsetOperators;
    static CharStringCodec()
    {   OffsetOperators =
            new int[]
        {   15,
            16,
            17,
            18,
            19,
            1236,
            1237};
        OperatorOrder =
            new Hashtable();
        // The ranks run from 0 to 51 in insertion order. 1220 ranks first, 1237 comes just before
        // 1236, and 19 ranks last with 51.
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
    public static OperatorDictionary Decode(byte[] data)
    {   CharStringStream stream =
            new CharStringStream(data);
        // Entries are read until the stream reports its end. Each call consumes one lead byte plus
        // whatever trailing bytes its form needs.
        while (!stream.IsAtEnd())
        {   ReadEntry(stream);
        }
        return
            new OperatorDictionary(stream.GetEntries());
    }
    public static void WriteDictionary(BigEndianWriter writer, OperatorDictionary dictionary)
    {   foreach (int op
            in GetSortedOperators(dictionary))
        {   WriteEntry(writer, op, (ArrayList)dictionary.GetEntries()[op]);
        }
    }
    /// <summary>
    /// Bubble sort driven by IsInOrder. Pairs are swapped only when they are out of order, so
    /// unranked operators keep the order in which the Hashtable listed them. For example, keys 19,
    /// 1220 and 99 end as 1220, 19, 99.
    /// </summary>
    private static ArrayList GetSortedOperators(OperatorDictionary dictionary)
    {   ArrayList operators = new ArrayList(dictionary.GetEntries().Keys);
        bool swapped;
        do
        {   swapped = false;
            for (int i = 0; i < operators.Count - 1; i++)
            {   if (!IsInOrder((int)operators[i], (int)operators[i + 1]))
                {   int temp = (int)operators[i];
                    operators[i] =
                        operators[i + 1];
                    operators[i + 1] =
                        temp;
                    swapped =
                        true;
                }
            }
        }
        while (swapped);
        return operators;
    }
    /// <summary>
    /// Treats an unranked operator as larger than any ranked one. Two unranked operators always
    /// count as in order, and this is what keeps the sort from swapping them forever.
    /// </summary>
    private static bool IsInOrder(int first, int second)
    {   if (!OperatorOrder.ContainsKey(first))
            return !OperatorOrder.ContainsKey(second);
        if (!OperatorOrder.ContainsKey(second))
            return true;
        int firstRank = (int)OperatorOrder[first];
        int secondRank = (int)OperatorOrder[second];
        return firstRank <= secondRank;
    }
    private static void ReadEntry(CharStringStream stream)
    {   byte b0 = stream.ReadByte();
        // Branches are tested in turn, and a lead byte that matches no branch (22 to 27, 31 or
        // 255) is consumed without adding anything.
        if (b0 <= MaxOperator)
            ReadOperator(b0, stream);
        else if (b0 >= MinSingleByteOperand && b0 <= MaxSingleByteOperand)
            ReadSingleByteInt(b0, stream);
        else if (b0 >= PositiveTwoByteStart && b0 <= PositiveTwoByteEnd)
            ReadPositiveTwoByteInt(b0, stream);
        else if (b0 >= NegativeTwoByteStart && b0 <= NegativeTwoByteEnd)
            ReadNegativeTwoByteInt(b0, stream);
        else if (b0 == ShortIntPrefix)
            ReadShortInt(stream);
        else if (b0 == LongIntPrefix)
            ReadLongInt(stream);
        else if (b0 == RealPrefix)
            ReadReal(stream);
    }
    /// <summary>
    /// Operands are written first and the operator last. Every operand of an offset operator must
    /// be an int.
    /// </summary>
    private static void WriteEntry(BigEndianWriter writer, int op, ArrayList operands)
    {   if (!IsValidOperator(op))
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("Òκ«Δ£ÆΡΗΣÐ", 19));
        bool isOffset = IsOffsetOperator(op);
        foreach (object operand
            in operands)
        {   if (isOffset)
            {   if (!(operand is int))
                    throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("Òκ«Δ£ÆΡΗΣÐ", 19));
                WriteLongInt(writer, (int)operand);
            }
            else
                WriteOperand(writer, operand);
        }
        WriteOperator(writer, op);
    }
    private static bool IsValidOperator(int op)
    {   if (op >= MinOperator && op <= MaxOperator && op != EscapeOperator)
            return true;
        // 1455 is the base plus 255, the largest value WriteOperator can fit in the byte that
        // follows the escape.
        return op >= EscapedOperatorBase && op <= 1455;
    }
    private static bool IsOffsetOperator(int op)
    {   int[] offsets = OffsetOperators;
        for ( int i = 0; i < offsets.Length; i++)
        {   if (op == offsets[i])
                return true;
        }
        return false;
    }
    private static void ReadOperator(byte b0, CharStringStream stream)
    {   if (b0 == EscapeOperator)
            stream.AddOperator(EscapedOperatorBase + stream.ReadByte());
        else
            stream.AddOperator((int)b0);
    }
    private static void WriteOperator(BigEndianWriter writer, int op)
    {   if (op < EscapedOperatorBase)
        {   writer.WriteByte((byte)op);
            return;
        }
        writer.WriteByte((byte)EscapeOperator);
        writer.WriteByte((byte)(op - EscapedOperatorBase));
    }
    private static void WriteOperand(BigEndianWriter writer, object operand)
    {   if (operand is int)
            WriteInt(writer, (int)operand);
        else if (operand is double)
            WriteReal(writer, (double)operand);
        else
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("Òκ«Δ£ÆΡΗΣÐ", 19));
    }
    /// <summary>
    /// Picks the shortest form. -107..107 takes one byte, ±108..±1131 takes two, anything else
    /// within 16 bits takes three, and the rest take five.
    /// </summary>
    private static void WriteInt(BigEndianWriter writer, int value)
    {   if (value >= -107 && value <= 107)
            WriteSingleByteInt(writer, value);
        else if (value >= 108 && value <= 1131)
            WritePositiveTwoByteInt(writer, value);
        else if (value >= -1131 && value <= -108)
            WriteNegativeTwoByteInt(writer, value);
        else if (value >= -32768 && value <= 32767)
            WriteShortInt(writer, value);
        else
            WriteLongInt(writer, value);
    }
    private static void ReadSingleByteInt(byte b0, CharStringStream stream)
    {   stream.AddOperand(DecodeSingleByteInt((int)b0));
    }
    private static void WriteSingleByteInt(BigEndianWriter writer, int value)
    {   short b0 = (short)(value + 139);
        writer.WriteByte((byte)b0);
    }
    private static int DecodeSingleByteInt(int b0)
    {   return b0 - 139;
    }
    private static void ReadPositiveTwoByteInt(byte b0, CharStringStream stream)
    {   byte b1 = stream.ReadByte();
        stream.AddOperand(DecodePositiveTwoByteInt((int)b0, (int)b1));
    }
    /// <summary>
    /// Splits value minus 108 into a lead-byte step and a remainder. 1000 gives 892, so b0 = 247 +
    /// 3 = 250 and b1 = 124, and decoding gives 3*256 + 124 + 108 = 1000.
    /// </summary>
    private static void WritePositiveTwoByteInt(BigEndianWriter writer, int value)
    {   short b0 =
            (short)((value - 108) / 256 + PositiveTwoByteStart);
        short b1 =
            (short)((value - 108) % 256);
        writer.WriteByte((byte)b0);
        writer.WriteByte((byte)b1);
    }
    private static int DecodePositiveTwoByteInt(int b0, int b1)
    {   return (b0 - PositiveTwoByteStart) * 256 + b1 + 108;
    }
    private static void ReadNegativeTwoByteInt(byte b0, CharStringStream stream)
    {   byte b1 = stream.ReadByte();
        stream.AddOperand(DecodeNegativeTwoByteInt((int)b0, (int)b1));
    }
    /// <summary>
    /// Mirrors the positive form on the magnitude. -1000 gives b0 = 251 + 3 = 254 and b1 = 124, and
    /// DecodeNegativeTwoByteInt returns -(3*256) - 124 - 108 = -1000.
    /// </summary>
    private static void WriteNegativeTwoByteInt(BigEndianWriter writer, int value)
    {   short b0 =
            (short)((-value - 108) / 256 + NegativeTwoByteStart);
        short b1 =
            (short)((-value - 108) % 256);
        writer.WriteByte((byte)b0);
        writer.WriteByte((byte)b1);
    }
    private static int DecodeNegativeTwoByteInt(int b0, int b1)
    {   return -(b0 - NegativeTwoByteStart) * 256 - b1 - 108;
    }
    private static void ReadShortInt(CharStringStream stream)
    {   byte high = stream.ReadByte();
        byte low = stream.ReadByte();
        // The high byte comes first, and the cast to short sign-extends. For example, bytes 0xFF
        // 0x38 give -200.
        stream.AddOperand((short)(high << 8 | low));
    }
    private static void WriteShortInt(BigEndianWriter writer, int value)
    {   writer.WriteByte((byte)ShortIntPrefix);
        writer.WriteInt16((short)value);
    }
    private static void ReadLongInt(CharStringStream stream)
    {   byte b1 = stream.ReadByte();
        byte b2 = stream.ReadByte();
        byte b3 = stream.ReadByte();
        byte b4 = stream.ReadByte();
        // Assembled high byte first. A first byte of 128 or more makes the result negative.
        stream.AddOperand(b1 << 24 | b2 << 16 | b3 << 8 | b4);
    }
    private static void WriteLongInt(BigEndianWriter writer, int value)
    {   writer.WriteByte((byte)LongIntPrefix);
        writer.WriteInt32(value);
    }
    private static void ReadReal(CharStringStream stream)
    {   ArrayList nibbles = ReadNibbles(stream);
        stream.AddOperand(ParseReal(nibbles));
    }
    /// <summary>
    /// Each byte holds two nibbles, high one first. Reading stops at the first 15 in either
    /// position, so a byte 0x1A adds 1 and 10 and reading goes on, while 0x5F adds 5 and then ends.
    /// </summary>
    private static ArrayList ReadNibbles(CharStringStream stream)
    {   ArrayList nibbles = new ArrayList();
        for ( ; ; )
        {   byte b = stream.ReadByte();
            int high = (b & 240) >> 4;
            int low = b & EndNibble;
            if (high == EndNibble)
                return nibbles;
            nibbles.Add(high);
            if (low == EndNibble)
                return nibbles;
            nibbles.Add(low);
        }
    }
    private static double ParseReal(ArrayList nibbles)
    {   StringBuilder text = new StringBuilder();
        foreach (int nibble
            in nibbles)
        {   switch (nibble)
            {   case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    text.Append(NumberFormatter3.FormatInteger(nibble));
                    break;
                case 10:
                    text.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("Ξ", 4));
                    break;
                case 11:
                    text.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("Υ", 4));
                    break;
                case 12:
                    text.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("Ο", 4));
                    break;
                case 14:
                    text.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("-", 4));
                    break;
                default:
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("Μ", 4));
            }
        }
        return NumberFormatter3.ParseDouble(text.ToString());
    }
    private static void WriteReal(BigEndianWriter writer, double value)
    {   string text = NumberFormatter3.FormatDouble(value);
        ArrayList nibbles = new ArrayList();
        for ( int i = 0; i < text.Length; i++)
        {   switch (text[i])
            {   case '-':
                    nibbles.Add(MinusNibble);
                    break;
                case '.':
                    nibbles.Add(DecimalPointNibble);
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
                    nibbles.Add(NumberFormatter3.ParseInteger(text.Substring(i, 1)));
                    break;
                case 'E':
                    if (text[i + 1] == '-')
                    {   nibbles.Add(NegativeExponentNibble);
                        i++;
                    }
                    else if (text[i + 1] == '+')
                    {   nibbles.Add(ExponentNibble);
                        i++;
                    }
                    else
                        nibbles.Add(ExponentNibble);
                    break;
            }
        }
        // The end marker is always added, and a second one pads to whole bytes. For example, text
        // "-2.25" gives 14,2,10,2,5,15, which is written as 0xE2, 0xA2, 0x5F, while "15" gives
        // 1,5,15,15, which is written as 0x15, 0xFF.
        nibbles.Add(EndNibble);
        if (nibbles.Count % 2 == 1)
            nibbles.Add(EndNibble);
        writer.WriteByte((byte)RealPrefix);
        for ( int i = 0; i < nibbles.Count / 2; i++)
        {   int high = (int)nibbles[2 * i];
            int low = (int)nibbles[2 * i + 1];
            short packed =
                (short)(high << 4 | low);
            writer.WriteByte((byte)packed);
        }
    }
}
