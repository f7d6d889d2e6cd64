/*
 * Decodes operands and operators from a CFF-style byte stream held in ukk, with ukl as the shared
 * read position. A caller peeks with ReadObjectType, then calls ReadInteger, ReadReal or ReadText
 * to match the byte at ukl. Each reader leaves ukl on the last byte it consumed, not past it, so
 * the caller advances.
 */
using System.Globalization;
using System.Text;

internal class Type1CharStringReader : CffReaderBase
{
    public Type1CharStringReader(SegmentedByteBuffer data) : base(data)
    {
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
    {
        // Only peeks: ukl is not moved. Byte 30 marks a real; 28, 29 and 32–254 start integers;
        // anything else is taken as an operator.
        byte b = ukk.aipk(ukl);
        if ((b >= 28 && b <= 29) || (b >= 32 && b <= 254))
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (b == 30)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
    }

    public int ReadInteger()
    {
        // The first byte picks the encoding. Too few bytes left for the encoding gives 0 without
        // moving ukl.
        byte b = ukk.aipk(ukl);
        // Two big-endian bytes read as a signed 16-bit value, e.g. 28 FF 38 gives (short)0xFF38 =
        // -200.
        if (b == 28)
        {
            if (ukl + 2 >= ukk.Length())
            {
                return 0;
            }
            ukl++;
            int b2 = ukk.aipk(ukl);
            ukl++;
            int b3 = ukk.aipk(ukl);
            return (short)(b2 << 8 | b3);
        }
        // Four big-endian bytes form a 32-bit value; the int shifts wrap, so a high first byte
        // gives a negative result.
        if (b == 29)
        {
            if (ukl + 4 >= ukk.Length())
            {
                return 0;
            }
            ukl++;
            int b4 = ukk.aipk(ukl);
            ukl++;
            int b5 = ukk.aipk(ukl);
            ukl++;
            int b6 = ukk.aipk(ukl);
            ukl++;
            int b7 = ukk.aipk(ukl);
            return b4 << 24 | b5 << 16 | b6 << 8 | b7;
        }
        // One-byte form: 139 gives 0, 32 gives -107, 246 gives 107.
        if (b <= 246)
        {
            return b - 139;
        }
        // Two-byte positive form covering 108–1131, e.g. 247 00 gives 108 and 250 FF gives
        // 3*256+255+108 = 1131.
        if (b <= 250)
        {
            if (ukl + 1 >= ukk.Length())
            {
                return 0;
            }
            ukl++;
            int num = ukk.aipk(ukl);
            return (b - 247) * 256 + num + 108;
        }
        // Two-byte negative mirror of the form above, e.g. 251 00 gives -108 and 254 FF gives
        // -1131.
        if (b <= 254)
        {
            if (ukl + 1 >= ukk.Length())
            {
                return 0;
            }
            ukl++;
            int num2 = ukk.aipk(ukl);
            return -((b - 251) * 256) - num2 - 108;
        }
        return 0;
    }

    /// <summary>
    /// Expects ukl on the byte 30 prefix and steps past it before reading nibbles.
    /// </summary>
    public double ReadReal()
    {
        int stringKey = 0;
        ukl++;
        byte b = ukk.aipk(ukl);
        StringBuilder text = new StringBuilder();
        bool highNibble = true;
        while (true)
        {
            // Each byte holds two nibbles, high first; a new byte is fetched only after its low
            // nibble is used.
            byte nibble = highNibble ? (byte)(b >> 4) : (byte)(b & 15);
            bool finished = false;
            if (nibble <= 9)
            {
                text.Append(nibble);
            }
            else
            {
                switch (nibble)
                {
                    // Nibble 10 appends the invariant decimal separator so the double.Parse below
                    // reads it back. Nibble 13 matches no case and appends nothing.
                    case 10:
                        text.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                        break;
                    case 11:
                        text.Append(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
                        break;
                    case 12:
                        text.Append(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
                        break;
                    case 14:
                        text.Append(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
                        break;
                    // Nibble 15 ends the number. For example, bytes 1A 2F give 1, '.', 2 and then
                    // 15, which parses as 1.2.
                    case 15:
                        finished = true;
                        break;
                }
            }
            if (finished)
            {
                // ukl stays on the byte holding the terminator nibble.
                return double.Parse(text.ToString(), CultureInfo.InvariantCulture);
            }
            highNibble = !highNibble;
            if (highNibble)
            {
                ukl++;
                b = ukk.aipk(ukl);
            }
        }
    }

    public string ReadText()
    {
        int stringKey = 6;
        // The byte at ukl is an operator code; values above 31 are rejected as malformed.
        byte b = ukk.aipk(ukl);
        if (b > 31)
        {
            throw new CffFormatException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        switch (b)
        {
            case 6:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 9:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 12:
                // Code 12 is a two-byte escape: the second byte picks the operator. If the stream
                // ends first, a fallback string is returned and ukl does not move.
                if (ukl + 1 >= ukk.Length())
                {
                    return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                }
                ukl++;
                int num2 = ukk.aipk(ukl);
                switch (num2)
                {
                    case 9:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 10:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 11:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 12:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 13:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 14:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 17:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 18:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    case 19:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                    default:
                        return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
                }
            case 19:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            default:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
        }
    }
}
