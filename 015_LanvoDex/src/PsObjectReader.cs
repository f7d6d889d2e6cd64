/*
 * Decodes operands from a ByteSource3 byte stream in which the first byte selects the form.
 * ReadObjectType classifies the byte at the current position, and the caller then calls ReadInt,
 * ReadReal or ReadName. Each of these reads from the current byte and normally leaves the position
 * on the last byte it consumed, so the caller's next MoveNext lands on the following token.
 * Integers come in one-, two-, three- and five-byte forms, reals as packed nibbles, and names as
 * one byte or a 12-prefixed pair. EncodeInt writes the five-byte integer form that ReadInt
 * decodes.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;
using System.Globalization;
using System.Text;

internal class PsObjectReader : ByteReader
{
    public PsObjectReader(ByteSource3 A_0) : base(A_0)
    {
    }

    /// <summary>
    /// Looks only at the current byte and never moves the position; bytes 28, 29 and 32–254 start
    /// integers, 30 starts a real, and every other byte (0–27, 31, 255) is treated as a name.
    /// </summary>
    public PSObjectTypeEnum ReadObjectType()
    {
        byte b = this.source.vui(this.position);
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
    /// Decodes the integer starting at the current byte; when the source lacks the bytes a
    /// multi-byte form needs, it returns 0 without moving the position.
    /// </summary>
    public int ReadInt()
    {
        byte b = this.source.vui(this.position);
        // Three-byte form: two big-endian bytes cast to short so the sign extends, e.g. 28 FF 38
        // gives 0xFF38 = -200.
        if (b == 28)
        {
            if (this.position + 2 >= this.source.vuk())
            {
                return 0;
            }
            int b1 = this.source.vui(++this.position);
            int b2 = this.source.vui(++this.position);
            return (short)(b1 << 8 | b2);
        }
        // Five-byte form: four big-endian bytes form a signed int directly, e.g. 29 00 00 03 E8
        // gives 1000.
        if (b == 29)
        {
            if (this.position + 4 >= this.source.vuk())
            {
                return 0;
            }
            int b1 = this.source.vui(++this.position);
            int b2 = this.source.vui(++this.position);
            int b3 = this.source.vui(++this.position);
            int b4 = this.source.vui(++this.position);
            return b1 << 24 | b2 << 16 | b3 << 8 | b4;
        }
        // Single-byte form centred on 139: 139 gives 0, 32 gives -107, 246 gives 107.
        if (b <= 246)
        {
            return b - 139;
        }
        // Two-byte positive form covering 108 to 1131: 247 00 gives 108, and 250 FF gives
        // 3*256+255+108 = 1131.
        if (b <= 250)
        {
            if (this.position + 1 >= this.source.vuk())
            {
                return 0;
            }
            int num = this.source.vui(++this.position);
            return (b - 247) * 256 + num + 108;
        }
        if (b > 254)
        {
            return 0;
        }
        // The remaining bytes 251–254 are the two-byte negative mirror: 251 00 gives -108, and 254
        // FF gives -1131.
        if (this.position + 1 >= this.source.vuk())
        {
            return 0;
        }
        int num2 = this.source.vui(++this.position);
        return -((b - 251) * 256) - num2 - 108;
    }

    /// <summary>
    /// Steps past the current byte (the real marker), then reads each following byte as a high
    /// nibble and then a low nibble, building text for double.Parse with the invariant culture.
    /// Example: 1E 2A 5F yields "2", "." and "5", then the end nibble, so 2.5, with the position
    /// left on the 5F byte.
    /// </summary>
    public double ReadReal()
    {
        byte current = this.source.vui(++this.position);
        StringBuilder stringBuilder = new StringBuilder();
        bool high = true;
        bool done = false;
        while (!done)
        {
            byte nibble = high ? (byte)(current >> 4) : (byte)(current & 15);
            if (nibble <= 9)
            {
                // Digits 0–9 are appended as their decimal text.
                stringBuilder.Append(nibble);
            }
            else
            {
                switch (nibble)
                {
                    case 10:
                        stringBuilder.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        stringBuilder.Append(PdfNamedAction.b("", 1));
                        break;
                    case 12:
                        stringBuilder.Append(PdfNamedAction.b("", 1));
                        break;
                    case 13:
                        // Nibble 13 adds nothing to the text.
                        break;
                    case 14:
                        stringBuilder.Append(PdfNamedAction.b("", 1));
                        break;
                    case 15:
                        // Nibble 15 ends the number even when it is the high nibble, so the low
                        // nibble of that byte is ignored.
                        done = true;
                        break;
                }
            }
            if (done)
            {
                break;
            }
            high = !high;
            // A new byte is fetched only after both nibbles of the current one are used.
            if (high)
            {
                current = this.source.vui(++this.position);
            }
        }
        // If the first nibble is 15, the text is empty and double.Parse throws a FormatException.
        return double.Parse(stringBuilder.ToString(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Maps the current byte to a string through PdfNamedAction.b; bytes above 31 raise a
    /// ParseException instead.
    /// </summary>
    public string ReadName()
    {
        byte b = this.source.vui(this.position);
        if (b > 31)
        {
            throw new ParseException(PdfNamedAction.b("", 1));
        }
        switch (b)
        {
            case 0:
                return PdfNamedAction.b("", 1);
            case 1:
                return PdfNamedAction.b("", 1);
            case 2:
                return PdfNamedAction.b("", 1);
            case 3:
                return PdfNamedAction.b("", 1);
            case 4:
                return PdfNamedAction.b("", 1);
            case 5:
                return PdfNamedAction.b("", 1);
            // Byte 12 is a two-byte form: the following byte picks the result, and the position
            // moves onto it so both bytes count as consumed; at the end of the source the position
            // stays put.
            case 12:
                if (this.position + 1 >= this.source.vuk())
                {
                    return PdfNamedAction.b("", 1);
                }
                this.position++;
                int escaped = this.source.vui(this.position);
                switch (escaped)
                {
                    case 0:
                        return PdfNamedAction.b("", 1);
                    case 1:
                        return PdfNamedAction.b("", 1);
                    case 2:
                        return PdfNamedAction.b("", 1);
                    case 3:
                        return PdfNamedAction.b("", 1);
                    case 4:
                        return PdfNamedAction.b("", 1);
                    case 5:
                        return PdfNamedAction.b("", 1);
                    case 6:
                        return PdfNamedAction.b("", 1);
                    case 7:
                        return PdfNamedAction.b("", 1);
                    case 8:
                        return PdfNamedAction.b("", 1);
                    case 20:
                        return PdfNamedAction.b("", 1);
                    case 21:
                        return PdfNamedAction.b("", 1);
                    case 22:
                        return PdfNamedAction.b("", 1);
                    case 23:
                        return PdfNamedAction.b("", 1);
                    case 30:
                        return PdfNamedAction.b("", 1);
                    case 31:
                        return PdfNamedAction.b("", 1);
                    case 32:
                        return PdfNamedAction.b("", 1);
                    case 33:
                        return PdfNamedAction.b("", 1);
                    case 34:
                        return PdfNamedAction.b("", 1);
                    case 35:
                        return PdfNamedAction.b("", 1);
                    case 36:
                        return PdfNamedAction.b("", 1);
                    case 37:
                        return PdfNamedAction.b("", 1);
                    case 38:
                        return PdfNamedAction.b("", 1);
                    default:
                        return PdfNamedAction.b("", 1);
                }
            case 13:
                return PdfNamedAction.b("", 1);
            case 14:
                return PdfNamedAction.b("", 1);
            case 15:
                return PdfNamedAction.b("", 1);
            case 16:
                return PdfNamedAction.b("", 1);
            case 17:
                return PdfNamedAction.b("", 1);
            case 18:
                return PdfNamedAction.b("", 1);
            default:
                return PdfNamedAction.b("", 1);
        }
    }

    /// <summary>
    /// Always emits the five-byte integer form, marker 29 and then the value big-endian, so any int
    /// round-trips through ReadInt, e.g. -200 becomes 29 FF FF FF 38.
    /// </summary>
    public static byte[] EncodeInt(int A_0)
    {
        return new byte[] { 29, (byte)(A_0 >> 24), (byte)(A_0 >> 16), (byte)(A_0 >> 8), (byte)A_0 };
    }
}
