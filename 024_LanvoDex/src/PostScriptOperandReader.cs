/*
 * Decodes operands and operators from a byte buffer in the compact font DICT and charstring style,
 * where the first byte at Position selects the encoding. ReadObjectType only inspects that byte,
 * so callers use it to choose between ReadIntOperand, ReadRealOperand and ReadStringOperand. The
 * read methods share Position with the base reader and leave it on the last byte they consumed,
 * not past it. EncodeInt32 writes the five-byte integer form that the 29 branch of ReadIntOperand
 * reads back.
 */
using System;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class PostScriptOperandReader : CharStringReaderBase
{
    public PostScriptOperandReader(SegmentedByteBuffer data)
        : base(data)
    {
    }

    /// <summary>
    /// Does not move Position. Bytes 28, 29 and 32 to 254 count as integers and 30 as a real.
    /// Everything else, including 0 to 27, 31 and 255, is reported as Name.
    /// </summary>
    public PSObjectTypeEnum ReadObjectType()
    {
        byte value = Buffer.GetByte(Position);
        if (value == 28 || value == 29)
            return PSObjectTypeEnum.Int;
        if (value == 30)
            return PSObjectTypeEnum.Real;
        if (value >= 32 && value <= 254)
            return PSObjectTypeEnum.Int;
        return PSObjectTypeEnum.Name;
    }

    public int ReadIntOperand()
    {
        byte value = Buffer.GetByte(Position);
        if (value == 28)
        {
            // If the two payload bytes are not available, the method returns 0 and Position stays
            // on the prefix byte.
            if (Position + 2 >= Buffer.CurrentLength())
                return 0;
            Position++;
            int high = Buffer.GetByte(Position);
            Position++;
            int low = Buffer.GetByte(Position);
            // The cast to short sign-extends the 16-bit value, so 28 FF FF gives -1 and 28 01 00
            // gives 256.
            return (short)(high << 8 | low);
        }
        if (value == 29)
        {
            if (Position + 4 >= Buffer.CurrentLength())
                return 0;
            Position++;
            int b1 = Buffer.GetByte(Position);
            Position++;
            int b2 = Buffer.GetByte(Position);
            Position++;
            int b3 = Buffer.GetByte(Position);
            Position++;
            int b4 = Buffer.GetByte(Position);
            // The four bytes are read big-endian, the inverse of EncodeInt32.
            return b1 << 24 | b2 << 16 | b3 << 8 | b4;
        }
        // This single-byte form maps 139 to 0, 32 to -107 and 246 to 107. Bytes below 32 other
        // than 28 and 29 also reach this line.
        if (value <= 246)
            return value - 139;
        if (value <= 250)
        {
            if (Position + 1 >= Buffer.CurrentLength())
                return 0;
            Position++;
            int next = Buffer.GetByte(Position);
            // Covers 108 to 1131. For example, bytes 247 00 give 108 and 250 FF give 3*256+255+108
            // = 1131.
            return (value - 247) * 256 + next + 108;
        }
        // Only 255 reaches this check, and it returns 0 without advancing.
        if (value > 254)
            return 0;
        if (Position + 1 >= Buffer.CurrentLength())
            return 0;
        Position++;
        int following = Buffer.GetByte(Position);
        // This mirrors the positive two-byte form, covering -108 down to -1131. For example, bytes
        // 251 00 give -108.
        return -((value - 251) * 256) - following - 108;
    }

    /// <summary>
    /// Steps past the 30 prefix byte, then reads packed nibbles high half first until nibble 15.
    /// For example, bytes 30 1A 5F build "1.5" and return 1.5. Position ends on the byte that holds
    /// the terminator.
    /// </summary>
    public double ReadRealOperand()
    {
        int key = 19;
        Position++;
        byte current = Buffer.GetByte(Position);
        StringBuilder stringBuilder = new StringBuilder();
        bool highNibble = true;
        bool hasEnd = false;
        while (true)
        {
            // Nibbles are appended as text and parsed once at the end, so the decimal separator
            // must match the invariant culture used in double.Parse.
            byte nibble = highNibble ? (byte)(current >> 4) : (byte)(current & 15);
            if (nibble <= 9)
            {
                stringBuilder.Append(nibble);
            }
            else
            {
                switch (nibble)
                {
                    case 10:
                        // Using the invariant separator keeps parsing independent of the current
                        // culture.
                        stringBuilder.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        stringBuilder.Append(PdfNamedAction.b("", key));
                        break;
                    case 12:
                        stringBuilder.Append(PdfNamedAction.b("", key));
                        break;
                    case 14:
                        stringBuilder.Append(PdfNamedAction.b("", key));
                        break;
                    case 15:
                        hasEnd = true;
                        break;
                }
            }
            if (hasEnd)
                break;
            // A new byte is fetched only after both halves of the current byte are used.
            highNibble = !highNibble;
            if (highNibble)
            {
                Position++;
                current = Buffer.GetByte(Position);
            }
        }
        return double.Parse(stringBuilder.ToString(), (IFormatProvider)CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Maps an operator byte, and for 12 a second escape byte, to the text returned by
    /// PdfNamedAction.b with key 15. Bytes above 31 are operands rather than operators, so they
    /// raise ParseException.
    /// </summary>
    public string ReadStringOperand()
    {
        int key = 15;
        byte op = Buffer.GetByte(Position);
        if (op > 31)
            throw new ParseException(PdfNamedAction.b("", key));
        switch (op)
        {
            case 0:
                return PdfNamedAction.b("", key);
            case 1:
                return PdfNamedAction.b("", key);
            case 2:
                return PdfNamedAction.b("", key);
            case 3:
                return PdfNamedAction.b("", key);
            case 4:
                return PdfNamedAction.b("", key);
            case 5:
                return PdfNamedAction.b("", key);
            case 12:
                // When 12 is the last byte, a string is returned without consuming an escape byte.
                if (Position + 1 >= Buffer.CurrentLength())
                    return PdfNamedAction.b("", key);
                // Position is left on the escape byte, so the whole two-byte operator has been
                // consumed.
                Position++;
                int escaped = Buffer.GetByte(Position);
                switch (escaped)
                {
                    case 0:
                        return PdfNamedAction.b("", key);
                    case 1:
                        return PdfNamedAction.b("", key);
                    case 2:
                        return PdfNamedAction.b("", key);
                    case 3:
                        return PdfNamedAction.b("", key);
                    case 4:
                        return PdfNamedAction.b("", key);
                    case 5:
                        return PdfNamedAction.b("", key);
                    case 6:
                        return PdfNamedAction.b("", key);
                    case 7:
                        return PdfNamedAction.b("", key);
                    case 8:
                        return PdfNamedAction.b("", key);
                    case 20:
                        return PdfNamedAction.b("", key);
                    case 21:
                        return PdfNamedAction.b("", key);
                    case 22:
                        return PdfNamedAction.b("", key);
                    case 23:
                        return PdfNamedAction.b("", key);
                    case 30:
                        return PdfNamedAction.b("", key);
                    case 31:
                        return PdfNamedAction.b("", key);
                    case 32:
                        return PdfNamedAction.b("", key);
                    case 33:
                        return PdfNamedAction.b("", key);
                    case 34:
                        return PdfNamedAction.b("", key);
                    case 35:
                        return PdfNamedAction.b("", key);
                    case 36:
                        return PdfNamedAction.b("", key);
                    case 37:
                        return PdfNamedAction.b("", key);
                    case 38:
                        return PdfNamedAction.b("", key);
                    default:
                        return PdfNamedAction.b("", key);
                }
            case 13:
                return PdfNamedAction.b("", key);
            case 14:
                return PdfNamedAction.b("", key);
            case 15:
                return PdfNamedAction.b("", key);
            case 16:
                return PdfNamedAction.b("", key);
            case 17:
                return PdfNamedAction.b("", key);
            case 18:
                return PdfNamedAction.b("", key);
            default:
                return PdfNamedAction.b("", key);
        }
    }

    /// <summary>
    /// The value is always written in the five-byte form, even when a shorter form could hold it.
    /// Each shift is truncated to one byte, most significant first.
    /// </summary>
    public static byte[] EncodeInt32(int value)
    {
        return new byte[5]
        {
            (byte) 29,
            (byte) (value >> 24),
            (byte) (value >> 16),
            (byte) (value >> 8),
            (byte) value
        };
    }
}
