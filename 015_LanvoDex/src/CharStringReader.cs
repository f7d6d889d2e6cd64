/*
 * Decodes operands and operators from a byte stream. After MoveNext places Position on a token's
 * first byte, ReadObjectType classifies that byte. ReadInt, ReadReal or ReadString then consumes
 * the token and leaves Position on its last byte, so the next MoveNext moves to the following
 * token. Integers come in one-, two-, three- and five-byte forms, reals as packed nibbles, and
 * operators as bytes up to 31, one of which takes a second byte. EncodeInt writes the five-byte
 * integer form.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;
using System.Globalization;
using System.Text;

internal class CffDictOperandReader : ByteReader
{
    public CffDictOperandReader(SegmentedByteBuffer A_0) : base(A_0)
    {
    }

    /// <summary>
    /// Classifies the byte at Position without moving: 28, 29 and 32 through 254 begin integers, 30
    /// begins a real, and every other value (0 to 27, 31, 255) is treated as a name.
    /// </summary>
    public PSObjectTypeEnum ReadObjectType()
    {
        byte b = base.Source.GetByte(this.Position);
        if ((b >= 28 && b <= 29) || (b >= 32 && b <= 254))
        {
            return PSObjectTypeEnum.Int;
        }
        if (b == 30)
        {
            return PSObjectTypeEnum.Real;
        }
        return PSObjectTypeEnum.Name;
    }

    /// <summary>
    /// Expects Position on an integer's first byte, as reported by ReadObjectType; when enough
    /// bytes follow, Position ends on the last byte read, and when they don't the method returns 0
    /// without moving.
    /// </summary>
    public int ReadInt()
    {
        byte b = base.Source.GetByte(this.Position);
        if (b == 28)
        {
            if (this.Position + 2 >= base.Source.CurrentLength)
            {
                return 0;
            }
            int high = base.Source.GetByte(++this.Position);
            int low = base.Source.GetByte(++this.Position);
            // The short cast sign-extends the big-endian pair, so 0xFF 0xFE gives -2 rather than
            // 65534.
            return (short)(high << 8 | low);
        }
        if (b == 29)
        {
            if (this.Position + 4 >= base.Source.CurrentLength)
            {
                return 0;
            }
            int b1 = base.Source.GetByte(++this.Position);
            int b2 = base.Source.GetByte(++this.Position);
            int b3 = base.Source.GetByte(++this.Position);
            int b4 = base.Source.GetByte(++this.Position);
            // Big-endian 32-bit value; shifting b1 into the top byte sets the sign directly.
            return b1 << 24 | b2 << 16 | b3 << 8 | b4;
        }
        if (b <= 246)
        {
            // Single-byte form for 32 through 246: 139 gives 0, 32 gives -107, 246 gives 107.
            return b - 139;
        }
        if (b <= 250)
        {
            if (this.Position + 1 >= base.Source.CurrentLength)
            {
                return 0;
            }
            int next = base.Source.GetByte(++this.Position);
            // 247 with next 0 gives 108; 250 with next 255 gives 3*256+255+108 = 1131.
            return (b - 247) * 256 + next + 108;
        }
        if (b <= 254)
        {
            if (this.Position + 1 >= base.Source.CurrentLength)
            {
                return 0;
            }
            int next = base.Source.GetByte(++this.Position);
            // Mirror of the positive range: 251 with next 0 gives -108, 254 with next 255 gives
            // -1131.
            return -((b - 251) * 256) - next - 108;
        }
        // Only 255 reaches here.
        return 0;
    }

    /// <summary>
    /// Steps past the prefix byte, then reads nibbles high first and low second, fetching a new
    /// byte only after both halves are used. Digits and the invariant decimal separator build the
    /// text, and nibble 15 stops the loop with Position on the byte holding it. For example, bytes
    /// 30, 0x1A, 0x5F yield 1.5.
    /// </summary>
    public double ReadReal()
    {
        byte b2 = base.Source.GetByte(++this.Position);
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = true;
        bool flag2 = false;
        while (!flag2)
        {
            byte b = flag ? (byte)(b2 >> 4) : (byte)(b2 & 15);
            if (b <= 9)
            {
                stringBuilder.Append(b);
            }
            else
            {
                switch (b)
                {
                    case 10:
                        stringBuilder.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        stringBuilder.Append("");
                        break;
                    case 12:
                        stringBuilder.Append("");
                        break;
                    case 14:
                        stringBuilder.Append("");
                        break;
                    case 15:
                        flag2 = true;
                        break;
                }
            }
            if (flag2)
            {
                break;
            }
            flag = !flag;
            if (flag)
            {
                b2 = base.Source.GetByte(++this.Position);
            }
        }
        // Parsing with the invariant culture matches the separator appended for nibble 10,
        // whatever the current culture is.
        return double.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Maps the operator byte at Position to a name; values above 31 are rejected with
    /// ObjectFormatException.
    /// </summary>
    public string ReadString()
    {
        byte b = base.Source.GetByte(this.Position);
        if (b > 31)
        {
            throw new ObjectFormatException("");
        }
        switch (b)
        {
            case 0:
                return "";
            case 1:
                return "";
            case 2:
                return "";
            case 3:
                return "";
            case 4:
                return "";
            case 5:
                return "";
            case 12:
                // Byte 12 is a prefix whose following byte selects the name; with no byte after
                // it, the method returns without moving Position.
                if (this.Position + 1 >= base.Source.CurrentLength)
                {
                    return "";
                }
                this.Position++;
                int escape = base.Source.GetByte(this.Position);
                switch (escape)
                {
                    case 0:
                        return "";
                    case 1:
                        return "";
                    case 2:
                        return "";
                    case 3:
                        return "";
                    case 4:
                        return "";
                    case 5:
                        return "";
                    case 6:
                        return "";
                    case 7:
                        return "";
                    case 8:
                        return "";
                    case 20:
                        return "";
                    case 21:
                        return "";
                    case 22:
                        return "";
                    case 23:
                        return "";
                    case 30:
                        return "";
                    case 31:
                        return "";
                    case 32:
                        return "";
                    case 33:
                        return "";
                    case 34:
                        return "";
                    case 35:
                        return "";
                    case 36:
                        return "";
                    case 37:
                        return "";
                    case 38:
                        return "";
                    default:
                        return "";
                }
            case 13:
                return "";
            case 14:
                return "";
            case 15:
                return "";
            case 16:
                return "";
            case 17:
                return "";
            case 18:
                return "";
            default:
                return "";
        }
    }

    /// <summary>
    /// Always writes the five-byte form, prefix 29 then the value's bytes big-endian, so ReadInt
    /// decodes any int back unchanged; for example, 300 becomes 29, 0, 0, 1, 44.
    /// </summary>
    public static byte[] EncodeInt(int A_0)
    {
        return new byte[]
        {
            29,
            (byte)(A_0 >> 24),
            (byte)(A_0 >> 16),
            (byte)(A_0 >> 8),
            (byte)A_0
        };
    }
}
