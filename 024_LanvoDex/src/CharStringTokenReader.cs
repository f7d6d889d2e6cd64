/// <summary>
/// Decodes charstring tokens one at a time from font data, reading the byte at the inherited
/// Position through Items. A caller first asks ReadObjectType what the current byte starts, then
/// calls ReadInteger, ReadFixed or ReadName to decode it. Those readers move Position over any
/// operand bytes but leave it on the token's last byte, not past it. The charStringType given at
/// construction matters only for lead byte 255, which is a 32-bit integer unless the type is 2,
/// when it is a 16.16 fixed-point real. Truncated tokens yield 0 or a fallback name instead of
/// reading further.
/// </summary>
internal class CharStringTokenReader : ItemCursor
{
    /// <summary>
    /// Charstring format number; ReadObjectType compares it with 2, and no other member reads it.
    /// </summary>
    private int charStringType;

    public CharStringTokenReader(FontData data, int charStringType) : base(data)
    {
        this.charStringType = charStringType;
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType()
    {
        // Classifies by lead byte without moving Position: 28 and 32 to 254 start integers, every
        // other byte below 32 is an operator and so a name, and 255 depends on charStringType.
        byte value = this.Items.aiqx(this.Position);
        if (value == 28)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (value >= 32 && value < 255)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (value != 255)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
        }
        if (this.charStringType != 2)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
    }

    public int PeekByte()
    {
        // Returns the current byte without advancing, so a caller can inspect a token before
        // choosing a reader.
        return this.Items.aiqx(this.Position);
    }

    public int ReadInteger()
    {
        byte value = this.Items.aiqx(this.Position);
        // Lead byte 28 carries a signed 16-bit value in the next two bytes, high byte first; for
        // example FF FF gives -1 through the cast to short.
        if (value == 28)
        {
            // When the two operand bytes are not within the aiqz() bound, 0 is returned and
            // Position is left on the lead byte.
            if (this.Position + 2 >= this.Items.aiqz())
            {
                return 0;
            }
            int high = this.Items.aiqx(++this.Position);
            int low = this.Items.aiqx(++this.Position);
            return (short)(high << 8 | low);
        }
        if (value <= 246)
        {
            // Single-byte form centred on 139: 139 gives 0, 32 gives -107, 246 gives 107.
            return value - 139;
        }
        if (value <= 250)
        {
            if (this.Position + 1 >= this.Items.aiqz())
            {
                return 0;
            }
            int next = this.Items.aiqx(++this.Position);
            // Positive two-byte form: lead 247 with next 0 gives 108, and lead 250 with next 255
            // gives 3*256+255+108 = 1131.
            return (value - 247) * 256 + next + 108;
        }
        if (value <= 254)
        {
            if (this.Position + 1 >= this.Items.aiqz())
            {
                return 0;
            }
            int next = this.Items.aiqx(++this.Position);
            // Negative mirror of the previous range: 251 with next 0 gives -108, and 254 with next
            // 255 gives -1131.
            return -((value - 251) * 256) - next - 108;
        }
        // Only lead byte 255 reaches here; the four following bytes form a big-endian 32-bit
        // integer, and a set top bit in the first byte makes the result negative through the shift
        // into bit 31.
        if (this.Position + 4 >= this.Items.aiqz())
        {
            return 0;
        }
        int byte1 = this.Items.aiqx(++this.Position);
        int byte2 = this.Items.aiqx(++this.Position);
        int byte3 = this.Items.aiqx(++this.Position);
        int byte4 = this.Items.aiqx(++this.Position);
        return byte1 << 24 | byte2 << 16 | byte3 << 8 | byte4;
    }

    public double ReadFixed()
    {
        byte value = this.Items.aiqx(this.Position);
        // Only lead byte 255 holds a fixed value; any other byte returns 0 without moving
        // Position.
        if (value != 255)
        {
            return 0d;
        }
        if (this.Position + 4 >= this.Items.aiqz())
        {
            return 0d;
        }
        int byte1 = this.Items.aiqx(++this.Position);
        int byte2 = this.Items.aiqx(++this.Position);
        int byte3 = this.Items.aiqx(++this.Position);
        int byte4 = this.Items.aiqx(++this.Position);
        // The first two bytes are a signed integer part and the last two an unsigned fraction in
        // 1/65536 units: 00 01 80 00 gives 1 + 32768/65536 = 1.5, and FF FF 00 00 gives -1.0.
        short integerPart = (short)(byte1 << 8 | byte2);
        int fraction = byte3 << 8 | byte4;
        return integerPart + fraction / 65536d;
    }

    public string ReadName()
    {
        // Passed unchanged with every name lookup below.
        int cmdCode = 0;
        byte value = this.Items.aiqx(this.Position);
        // Bytes above 31 are operands rather than operators, so asking for a name there throws
        // instead of returning one.
        if (value > 31)
        {
            throw new DocumentException(LanvoDex.Actions.PdfNamedAction.b("", cmdCode));
        }
        // Each listed one-byte operator code maps to its own name; codes with no case, such as 0,
        // 2, 9, 13 and 28, fall to the default name.
        switch (value)
        {
            case 1:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 3:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 4:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 5:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 6:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            // Code 12 is an escape: the operator is chosen by the byte that follows it.
            case 12:
            {
                // If no second byte lies within the aiqz() bound, a fallback name is returned and
                // Position stays on the 12.
                if (this.Position + 1 >= this.Items.aiqz())
                {
                    return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                }
                // Position is left on the second byte, matching the other readers, which stop on a
                // token's last byte.
                this.Position++;
                int escaped = this.Items.aiqx(this.Position);
                switch (escaped)
                {
                    case 3:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 4:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 5:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 9:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 10:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 11:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 12:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 14:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 15:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 18:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 20:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 21:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 22:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 23:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 24:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 26:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 27:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 28:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 29:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 30:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 34:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 35:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 36:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    case 37:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                    // Escape codes without a case, such as 0, 1, 2 and 6, share the default name.
                    default:
                        return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
                }
            }
            case 14:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 18:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 19:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 22:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 23:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 24:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 25:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 26:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 27:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 29:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 30:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            case 31:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
            default:
                return LanvoDex.Actions.PdfNamedAction.b("", cmdCode);
        }
    }
}
