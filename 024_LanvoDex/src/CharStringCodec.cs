/*
 * Encodes and decodes a byte-coded dictionary of operands and operators. Single bytes 0–21 are
 * operators, with 12 escaping to a second byte, while other byte ranges and prefixes carry
 * integers and nibble-packed reals. Parse hands each decoded value to a ByteCodeReader through
 * AddInt, AddDouble or EndBlock, then wraps the reader's blocks in a ValueTable2. WriteDictionary
 * goes the other way: it sorts the table's operator keys by the fixed order built in the static
 * constructor, then writes each key's operand list followed by the operator byte or bytes.
 */
using System;
using System.Text;
using System.Collections;
using LanvoDex.Actions;

internal class CharStringCodec
{
  private const int OperatorMin = 0;
  private const int OperatorMax = 21;
  private const int EscapeOperator = 12;
  private const int SmallIntMin = 32;
  private const int SmallIntMax = 246;
  private const int PositiveIntMin = 247;
  private const int PositiveIntMax = 250;
  private const int NegativeIntMin = 251;
  private const int NegativeIntMax = 254;
  private const int ShortIntPrefix = 28;
  private const int IntPrefix = 29;
  private const int RealPrefix = 30;
  private const int EscapedOperatorBase = 1200;
  private const int NibbleDecimalPoint = 10;
  private const int NibbleExponent = 11;
  private const int NibbleNegativeExponent = 12;
  private const int NibbleMinus = 14;
  private const int NibbleEnd = 15;
  /// <summary>
  /// Maps an operator code to its position in the write order; SortOperators relies on it through
  /// ComesBefore.
  /// </summary>
  private static readonly Hashtable OperatorOrder;
  /// <summary>
  /// Operators whose operands are always written in the five-byte int32 form, so each value takes
  /// five bytes whatever its size.
  /// </summary>
  private static readonly int[] OffsetOperators;

  static CharStringCodec()
  {
    OffsetOperators = new int[] { 15, 16, 17, 18, 19, 1236, 1237 };
    int[] order = new int[]
    {
      1220, 1230, 0, 1, 1200, 2, 3, 4, 1201, 1202, 1203, 1204, 1205, 1206, 1207,
      13, 5, 1208, 14, 15, 16, 17, 1221, 1222, 1223, 1231, 1232, 1233, 1234, 1235,
      1237, 1236, 1238, 18, 6, 7, 8, 9, 1209, 1210, 1211, 10, 11, 1212, 1213, 1214,
      1217, 1218, 1219, 20, 21, 19
    };
    // Hashtable.Add throws on a duplicate key, so a code repeated in the order array would make
    // the static constructor fail.
    OperatorOrder = new Hashtable();
    for (int index = 0; index < order.Length; ++index)
      OperatorOrder.Add((object) order[index], (object) index);
  }

  public static ValueTable2 Parse(byte[] data)
  {
    ByteCodeReader reader = new ByteCodeReader(data);
    // Each call consumes exactly one token, either an operand or an operator with its escape byte,
    // so the loop ends only when every byte has been read.
    while (!reader.AtEnd())
      CharStringCodec.ParseToken(reader);
    return new ValueTable2(reader.Blocks());
  }

  public static void WriteDictionary(FontDataWriter writer, ValueTable2 table)
  {
    // Keys are written in sorted order, and each key's table value must be an ArrayList of
    // operands.
    foreach (int key in CharStringCodec.SortOperators(table))
      CharStringCodec.WriteEntry(writer, key, (ArrayList) table.Table()[(object) key]);
  }

  private static ArrayList SortOperators(ValueTable2 table)
  {
    ArrayList arrayList = new ArrayList((ICollection) table.Table().Keys);
    bool flag;
    // Bubble sort that repeats full passes until a pass makes no swap. ComesBefore is true for
    // equal positions and for two unlisted codes, so those keep their relative order; listed codes
    // move ahead of unlisted ones.
    do
    {
      flag = false;
      int index = 0;
      while (index < arrayList.Count - 1)
      {
        if (!CharStringCodec.ComesBefore((int) arrayList[index], (int) arrayList[index + 1]))
        {
          int num = (int) arrayList[index];
          arrayList[index] = arrayList[index + 1];
          arrayList[index + 1] = (object) num;
          flag = true;
        }
        ++index;
      }
    }
    while (flag);
    return arrayList;
  }

  /// <summary>比较操作符的顺序</summary>
  private static bool ComesBefore(int first, int second)
  {
    // An unlisted first code comes before only another unlisted code, which sends unlisted codes
    // to the end.
    if (!CharStringCodec.OperatorOrder.ContainsKey((object) first))
      return !CharStringCodec.OperatorOrder.ContainsKey((object) second);
    if (!CharStringCodec.OperatorOrder.ContainsKey((object) second))
      return true;
    int num1 = (int) CharStringCodec.OperatorOrder[(object) first];
    int num2 = (int) CharStringCodec.OperatorOrder[(object) second];
    return num1 <= num2;
  }

  private static void ParseToken(ByteCodeReader reader)
  {
    byte value = reader.ReadByte();
    // Bytes 22–27, 31 and 255 match no branch, so they are consumed and ignored.
    if (value <= OperatorMax)
      CharStringCodec.ReadOperator(value, reader);
    else if (value >= SmallIntMin && value <= SmallIntMax)
      CharStringCodec.ReadSmallInt(value, reader);
    else if (value >= PositiveIntMin && value <= PositiveIntMax)
      CharStringCodec.ReadPositiveInt(value, reader);
    else if (value >= NegativeIntMin && value <= NegativeIntMax)
      CharStringCodec.ReadNegativeInt(value, reader);
    else if (value == ShortIntPrefix)
      CharStringCodec.ReadShortInt(reader);
    else if (value == IntPrefix)
      CharStringCodec.ReadInt32(reader);
    else if (value == RealPrefix)
      CharStringCodec.ReadReal(reader);
  }

  private static void WriteEntry(FontDataWriter writer, int op, ArrayList values)
  {
    if (!CharStringCodec.IsKnownOperator(op))
      throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
    // Offset operators accept only int operands; any other operand type throws before anything is
    // written for that value.
    bool isOffset = CharStringCodec.IsOffsetOperator(op);
    foreach (object value in values)
    {
      if (isOffset)
      {
        if (!(value is int))
          throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
        CharStringCodec.WriteInt32(writer, (int) value);
      }
      else
        CharStringCodec.WriteOperand(writer, value);
    }
    CharStringCodec.WriteOperator(writer, op);
  }

  private static bool IsKnownOperator(int op)
  {
    // Escaped codes are 1200 plus one byte, which gives the range 1200–1455; bare 12 is excluded
    // because it is the escape byte itself.
    return op >= 0 && op <= 21 && op != 12 || op >= 1200 && op <= 1455;
  }

  private static bool IsOffsetOperator(int op)
  {
    foreach (int num in CharStringCodec.OffsetOperators)
    {
      if (op == num)
        return true;
    }
    return false;
  }

  private static void ReadOperator(byte value, ByteCodeReader reader)
  {
    // For an escaped operator the second byte is added to 1200, so bytes 12 then 7 give code 1207.
    if ((int) value == 12)
      reader.EndBlock(1200 + reader.ReadByte());
    else
      reader.EndBlock((int) value);
  }

  private static void WriteOperator(FontDataWriter writer, int op)
  {
    // Reverses the escape: code 1207 is written as byte 12 followed by byte 7.
    if (op >= 1200)
    {
      writer.WriteByte((byte) 12);
      writer.WriteByte((byte) (op - 1200));
    }
    else
      writer.WriteByte((byte) op);
  }

  private static void WriteOperand(FontDataWriter writer, object value)
  {
    if ( value is int )
    {
      CharStringCodec.WriteInteger( writer, ( int ) value );
    }
    else
    {
      if ( !( value is double ) )
        throw new InvalidOperationException( PdfNamedAction.DecodeString( "", 7 ) );
      CharStringCodec.WriteReal( writer, ( double ) value );
    }
  }

  private static void WriteInteger(FontDataWriter writer, int value)
  {
    // Ranges are checked from shortest encoding to longest. For example, 500 fails the negative
    // range and falls in 108–1131, so it takes two bytes instead of three for the short form.
    if (value >= -1131 && value < -107)
      CharStringCodec.WriteNegativeInt(writer, value);
    else if (value >= 108 && value <= 1131)
      CharStringCodec.WritePositiveInt(writer, value);
    else if (value >= -107 && value <= 107)
      CharStringCodec.WriteSmallInt(writer, value);
    else if (value >= -32768 && value <= 32767)
      CharStringCodec.WriteShortInt(writer, value);
    else
      CharStringCodec.WriteInt32(writer, value);
  }

  private static void ReadSmallInt(byte value, ByteCodeReader reader)
  {
    reader.AddInt(CharStringCodec.DecodeSmallInt((int) value));
  }

  private static void WriteSmallInt(FontDataWriter writer, int value)
  {
    // Bias of 139 maps -107..107 onto bytes 32..246; for example, 0 becomes 139.
    short num = (short) (value + 139);
    writer.WriteByte((byte) num);
  }

  private static int DecodeSmallInt(int value)
  {
    return value - 139;
  }

  private static void ReadPositiveInt(byte value, ByteCodeReader reader)
  {
    byte next = reader.ReadByte();
    reader.AddInt(CharStringCodec.DecodePositiveInt((int) value, (int) next));
  }

  private static void WritePositiveInt(FontDataWriter writer, int value)
  {
    // For 500, 500-108=392, so the first byte is 392/256+247=248 and the second is 392%256=136;
    // decoding gives (248-247)*256+136+108=500.
    short num1 = (short) ((value - 108) / 256 + 247);
    short num2 = (short) ((value - 108) % 256);
    writer.WriteByte((byte) num1);
    writer.WriteByte((byte) num2);
  }

  private static int DecodePositiveInt(int first, int second)
  {
    return (first - 247) * 256 + second + 108;
  }

  private static void ReadNegativeInt(byte value, ByteCodeReader reader)
  {
    byte next = reader.ReadByte();
    reader.AddInt(CharStringCodec.DecodeNegativeInt((int) value, (int) next));
  }

  private static void WriteNegativeInt(FontDataWriter writer, int value)
  {
    // Mirror of the positive form: -500 gives 392, so the bytes are 252 and 136, and decoding
    // gives -(1)*256-136-108=-500.
    short num1 = (short) ((-value - 108) / 256 + 251);
    short num2 = (short) ((-value - 108) % 256);
    writer.WriteByte((byte) num1);
    writer.WriteByte((byte) num2);
  }

  private static int DecodeNegativeInt(int first, int second)
  {
    return -(first - 251) * 256 - second - 108;
  }

  private static void ReadShortInt(ByteCodeReader reader)
  {
    byte high = reader.ReadByte();
    byte low = reader.ReadByte();
    // Big-endian; the cast to short sign-extends, so 0xFF 0x38 reads as -200.
    reader.AddInt((short) (high << 8 | low));
  }

  private static void WriteShortInt(FontDataWriter writer, int value)
  {
    writer.WriteByte((byte) 28);
    writer.WriteShort((short) value);
  }

  private static void ReadInt32(ByteCodeReader reader)
  {
    byte byte1 = reader.ReadByte();
    byte byte2 = reader.ReadByte();
    byte byte3 = reader.ReadByte();
    byte byte4 = reader.ReadByte();
    // Four bytes, big-endian; a high bit in byte1 yields a negative int.
    reader.AddInt(byte1 << 24 | byte2 << 16 | byte3 << 8 | byte4);
  }

  private static void WriteInt32(FontDataWriter writer, int value)
  {
    writer.WriteByte((byte) 29);
    writer.WriteInt(value);
  }

  private static void ReadReal(ByteCodeReader reader)
  {
    ArrayList nibbles = CharStringCodec.ReadNibbles(reader);
    reader.AddDouble(CharStringCodec.ParseNibbles(nibbles));
  }

  private static ArrayList ReadNibbles(ByteCodeReader reader)
  {
    ArrayList arrayList = new ArrayList();
    // Reads bytes until a nibble equals 15. A terminator in the high half stops before the low
    // half is added, so bytes 0x1A 0x5F yield the nibbles 1, 10, 5.
    while (true)
    {
      byte num = reader.ReadByte();
      int high = ((int) num & 240) >> 4;
      int low = (int) num & 15;
      if (high == 15)
        return arrayList;
      arrayList.Add((object) high);
      if (low == 15)
        return arrayList;
      arrayList.Add((object) low);
    }
  }

  private static double ParseNibbles(ArrayList nibbles)
  {
    StringBuilder stringBuilder = new StringBuilder();
    // Digit nibbles append their decimal digit, and other nibbles map to marker text; nibble 13 or
    // any value above 14 throws.
    foreach (int num in nibbles)
    {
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
          stringBuilder.Append(NumberFormatter.FormatIntInvariant(num));
          break;
        case 10:
          stringBuilder.Append(PdfNamedAction.DecodeString("", 15));
          break;
        case 11:
          stringBuilder.Append(PdfNamedAction.DecodeString("", 15));
          break;
        case 12:
          stringBuilder.Append(PdfNamedAction.DecodeString("", 15));
          break;
        case 14:
          stringBuilder.Append(PdfNamedAction.DecodeString("", 15));
          break;
        default:
          throw new ArgumentException(PdfNamedAction.DecodeString("", 15));
      }
    }
    return NumberFormatter.ParseDoubleOrZero(stringBuilder.ToString());
  }

  private static void WriteReal(FontDataWriter writer, double value)
  {
    // Characters other than a sign, a point, digits or 'E' match no case and are skipped.
    string text = NumberFormatter.FormatDoubleInvariant(value);
    ArrayList nibbles = new ArrayList();
    int index = 0;

    while ( index < text.Length )
    {
      char ch = text[index];
      switch ( ch )
      {
        case '-':
            nibbles.Add(( object )14);
            break;
        case '.':
            nibbles.Add(( object )10);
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
            nibbles.Add(( object )NumberFormatter.ParseInt(text.Substring(index, 1)));
            break;
        // After 'E', a following '-' becomes nibble 12 and a following '+' becomes nibble 11; in
        // both cases the sign character is consumed so it is not encoded again.
        case 'E':
            if ( text[index + 1] == '-' )
            {
              nibbles.Add(( object )12);
              ++index;
            }
            else if ( text[index + 1] == '+' )
            {
              nibbles.Add(( object )11);
              ++index;
            }
            else
              nibbles.Add(( object )11);
            break;
      }
      ++index;
    }
    // The terminator 15 is added, then a second 15 if the count is odd, so the nibbles pair into
    // whole bytes. For example, "-2.5" gives 14,2,10,5,15,15, which is written as 30 followed by
    // 0xE2, 0xA5, 0xFF.
    nibbles.Add(( object )15);
    if ( nibbles.Count % 2 == 1 )
        nibbles.Add(( object )15);
    writer.WriteByte(( byte )30);
    int pair = 0;

    // Packs each pair with the first nibble in the high half, the order ReadNibbles expects.
    while ( pair < nibbles.Count / 2 )
    {
      int high = ( int ) nibbles[2 * pair];
      int low = ( int ) nibbles[2 * pair + 1];
      short packed = ( short ) ( high << 4 | low );
      writer.WriteByte(( byte ) packed);
      ++pair;
    }
  }

  public CharStringCodec()
  {
  }
}
