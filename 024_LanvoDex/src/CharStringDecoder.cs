/// <summary>
/// Decodes operands and operators from a byte buffer at the cursor ukl, which comes from the base
/// reader. ReadObjectType looks at the current byte without moving the cursor, so the caller can
/// pick ReadNumber, ReadRealNumber or ReadEscapedName. Each reader leaves ukl on the last byte it
/// used, not past it, so the next token starts at ukl + 1.
/// </summary>
internal class CharStringDecoder : CharStringReaderBase
{
    public CharStringDecoder(SegmentedByteBuffer buffer)
        : base(buffer)
    {
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
    {
        byte num = ukk.aipv(ukl);
        // 28 and 29 start fixed-width integers, 30 starts a packed real, and 32–254 are compact
        // integers. Every other byte, 255 included, is treated as a name.
        if (num == 28 || num == 29 || (num >= 32 && num <= 254))
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (num == 30)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
    }

    public int ReadNumber()
    {
        byte num = ukk.aipv(ukl);
        if (num == 28)
        {
            // Two bytes must follow the prefix. If the buffer ends too soon, 0 is returned and ukl
            // stays on the prefix.
            if (ukl + 2 >= ukk.CurrentLength())
            {
                return 0;
            }
            ukl++;
            int high = ukk.aipv(ukl);
            ukl++;
            int low = ukk.aipv(ukl);
            // The two bytes form a big-endian value, and the cast sign-extends it: bytes 0xFF 0x38
            // give -200.
            return (short)((high << 8) | low);
        }
        if (num == 29)
        {
            if (ukl + 4 >= ukk.CurrentLength())
            {
                return 0;
            }
            ukl++;
            int b0 = ukk.aipv(ukl);
            ukl++;
            int b1 = ukk.aipv(ukl);
            ukl++;
            int b2 = ukk.aipv(ukl);
            ukl++;
            int b3 = ukk.aipv(ukl);
            // Four big-endian bytes form a signed 32-bit value, so a first byte of 0x80 or more
            // gives a negative int.
            return (b0 << 24) | (b1 << 16) | (b2 << 8) | b3;
        }
        if (num <= 246)
        {
            // The one-byte form: 139 gives 0, 32 gives -107 and 246 gives 107.
            return num - 139;
        }
        if (num <= 250)
        {
            if (ukl + 1 >= ukk.CurrentLength())
            {
                return 0;
            }
            ukl++;
            int next = ukk.aipv(ukl);
            // This form covers 108 to 1131: bytes 247 and 0 give 108, and bytes 250 and 255 give
            // 3*256+255+108 = 1131.
            return (num - 247) * 256 + next + 108;
        }
        if (num > 254)
        {
            return 0;
        }
        if (ukl + 1 >= ukk.CurrentLength())
        {
            return 0;
        }
        ukl++;
        int following = ukk.aipv(ukl);
        // This mirrors the positive form for 251–254 and covers -108 to -1131: bytes 251 and 10
        // give -118.
        return -((num - 251) * 256) - following - 108;
    }

    public double ReadRealNumber()
    {
        // Steps past the 30 prefix. Each byte after it holds two 4-bit codes, high nibble first.
        ukl++;
        byte b = ukk.aipv(ukl);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        bool flag = true;
        while (true)
        {
            byte nibble = flag ? (byte)(b >> 4) : (byte)(b & 0xF);
            // Codes 0–9 are digits, 10 is the invariant decimal separator and 15 ends the number;
            // code 13 adds nothing. Bytes 0x1E 0x2A 0x5F read as 2, separator, 5, end, and parse
            // to 2.5.
            if (nibble <= 9)
            {
                stringBuilder.Append(nibble);
            }
            else
            {
                switch (nibble)
                {
                    case 10:
                        stringBuilder.Append(System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 18));
                        break;
                    case 12:
                        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 18));
                        break;
                    case 14:
                        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 18));
                        break;
                    case 15:
                        return double.Parse(stringBuilder.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            flag = !flag;
            // The next byte is loaded only after both nibbles of the current one are used.
            if (flag)
            {
                ukl++;
                b = ukk.aipv(ukl);
            }
        }
    }

    public string ReadEscapedName()
    {
        byte num = ukk.aipv(ukl);
        // Only bytes 0–31 are accepted here; any higher value raises ParseException.
        if (num > 31)
        {
            throw new ParseException("start");
        }
        switch (num)
        {
            case 6:
                return "start";
            case 7:
                return "start";
            case 8:
                return "start";
            case 9:
                return "start";
            case 10:
                return "start";
            case 11:
                return "start";
            case 12:
                // 12 is a two-byte escape, and the byte after it picks the result. If no byte
                // follows, the result is returned without that lookup and ukl stays on the 12.
                if (ukl + 1 >= ukk.CurrentLength())
                {
                    return "start";
                }
                ukl++;
                int escaped = ukk.aipv(ukl);
                switch (escaped)
                {
                    case 9:
                        return "start";
                    case 10:
                        return "start";
                    case 11:
                        return "start";
                    case 12:
                        return "start";
                    case 13:
                        return "start";
                    case 14:
                        return "start";
                    case 17:
                        return "start";
                    case 18:
                        return "start";
                    case 19:
                        return "start";
                    case 15:
                    case 16:
                    default:
                        return "start";
                }
            case 19:
                return "start";
            case 20:
                return "start";
            case 21:
                return "start";
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            default:
                return "start";
        }
    }
}
