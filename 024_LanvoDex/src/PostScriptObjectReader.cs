/*
 * Decodes one operand or operator at a time from a CFF-style charstring or DICT byte stream,
 * reading the buffer ukk at offset ukl, both inherited from CffReaderBase. A caller asks
 * GetNextObjectType how to read the byte at ukl, then calls ReadIntegerOperand, ReadRealOperand or
 * ReadNameOperand to match. PeekByte returns that byte without classifying it. The read methods
 * move ukl only across the extra bytes of multi-byte forms, so ukl ends on the last byte consumed.
 * The charStringType given at construction decides whether byte 255 starts a 32-bit integer or a
 * 16.16 fixed-point real.
 */
using System;
using LanvoDex.Actions;

class PostScriptObjectReader : CffReaderBase
{
    /// <summary>
    /// Only the value 2 changes behaviour: byte 255 then starts a fixed-point real; any other value
    /// treats 255 as a 32-bit integer prefix.
    /// </summary>
    private int charStringType;

    public PostScriptObjectReader(SegmentedByteBuffer buffer, int charStringType) : base(buffer)
    {
        this.charStringType = charStringType;
    }

    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum GetNextObjectType()
    {
        // The byte at ukl is classified without moving ukl.
        byte value = ukk.aipk(ukl);
        if (value == 28)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        // Bytes 32 to 254 start the one- and two-byte integer forms of the CFF operand encoding.
        if (value >= 32 && value < 255)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        // The remaining bytes, 0 to 31 except 28, are operators and are reported as Name.
        if (value != 255)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
        }
        if (charStringType != 2)
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
    }

    public int PeekByte()
    {
        return ukk.aipk(ukl);
    }

    /// <summary>
    /// Decodes the integer that starts at ukl; when input is too short it returns 0 instead of
    /// throwing.
    /// </summary>
    public int ReadIntegerOperand()
    {
        byte value = ukk.aipk(ukl);
        if (value == 28)
        {
            // With fewer than two bytes after the prefix, the method returns 0 and leaves ukl
            // where it was.
            if (ukl + 2 >= ukk.Length())
            {
                return 0;
            }
            byte a_ = ukk.aipk(++ukl);
            byte a_2 = ukk.aipk(++ukl);
            // Big-endian 16-bit value, sign-extended by the short cast: bytes FF FE give -2.
            return (short)(a_ << 8 | a_2);
        }
        // One-byte form: 139 gives 0, 32 gives -107 and 246 gives 107.
        if (value <= 246)
        {
            return value - 139;
        }
        if (value <= 250)
        {
            if (ukl + 1 >= ukk.Length())
            {
                return 0;
            }
            byte a_ = ukk.aipk(++ukl);
            // Positive range 108 to 1131: 247 then 0 gives 108, and 250 then 255 gives
            // 3*256+255+108 = 1131.
            return (value - 247) * 256 + a_ + 108;
        }
        if (value <= 254)
        {
            if (ukl + 1 >= ukk.Length())
            {
                return 0;
            }
            byte a_ = ukk.aipk(++ukl);
            // Negative mirror of the previous form: 251 then 0 gives -108, and 254 then 255 gives
            // -1131.
            return -((value - 251) * 256) - a_ - 108;
        }
        // Byte 255 needs four more bytes; if they are not all present, the method falls through to
        // 0 and ukl does not move.
        if (value == 255 && ukl + 4 < ukk.Length())
        {
            byte a_ = ukk.aipk(++ukl);
            byte a_2 = ukk.aipk(++ukl);
            byte a_3 = ukk.aipk(++ukl);
            byte a_4 = ukk.aipk(++ukl);
            // Big-endian 32-bit integer assembled from the four bytes after the prefix.
            return a_ << 24 | a_2 << 16 | a_3 << 8 | a_4;
        }
        return 0;
    }

    public double ReadRealOperand()
    {
        byte value = ukk.aipk(ukl);
        // Only the 255 prefix is decoded; any other byte, or fewer than four following bytes,
        // yields 0.0 without moving ukl.
        if (value == 255 && ukl + 4 < ukk.Length())
        {
            byte a_ = ukk.aipk(++ukl);
            byte a_2 = ukk.aipk(++ukl);
            byte a_3 = ukk.aipk(++ukl);
            byte a_4 = ukk.aipk(++ukl);
            short num2 = (short)(a_ << 8 | a_2);
            int num3 = a_3 << 8 | a_4;
            // 16.16 fixed point: a signed integer part plus an unsigned fraction over 65536, so
            // bytes FF FF 80 00 give -1 + 0.5 = -0.5.
            return num2 + num3 / 65536.0;
        }
        return 0.0;
    }

    public string ReadNameOperand()
    {
        // Every name returned below comes from PdfNamedAction.b with this same key.
        int key = 19;
        byte value = ukk.aipk(ukl);
        // Bytes above 31 are operands, so asking for a name there raises CffFormatException.
        if (value > 31)
        {
            throw new CffFormatException(PdfNamedAction.b("", key));
        }
        switch (value)
        {
            case 1:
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
            case 10:
                return PdfNamedAction.b("", key);
            case 11:
                return PdfNamedAction.b("", key);
            case 12:
                {
                    // Byte 12 is a two-byte escape; if no second byte exists, a fallback name is
                    // returned and ukl stays on the escape byte.
                    if (ukl + 1 >= ukk.Length())
                    {
                        return PdfNamedAction.b("#", key);
                    }
                    // ukl moves onto the second byte, so after an escaped operator it points at
                    // the last byte consumed, as with the operand readers.
                    ukl++;
                    byte escaped = ukk.aipk(ukl);
                    switch (escaped)
                    {
                        case 3:
                            return PdfNamedAction.b("", key);
                        case 4:
                            return PdfNamedAction.b("'-System.Byte System.Collections.ArrayList.Count-'\u0303˃\u091a", key);
                        case 5:
                            return PdfNamedAction.b("'-System.Byte System.Collections.ArrayList.Count-'\u0303˃\u091a", key);
                        case 9:
                            return PdfNamedAction.b("!", key);
                        case 10:
                            return PdfNamedAction.b("", key);
                        case 11:
                            return PdfNamedAction.b("!", key);
                        case 12:
                            return PdfNamedAction.b("", key);
                        case 14:
                            return PdfNamedAction.b("?_", key);
                        case 15:
                            return PdfNamedAction.b("-", key);
                        case 18:
                            return PdfNamedAction.b("#?_", key);
                        case 20:
                            return PdfNamedAction.b("-", key);
                        case 21:
                            return PdfNamedAction.b("_", key);
                        case 22:
                            return PdfNamedAction.b("!", key);
                        case 23:
                            return PdfNamedAction.b("“", key);
                        case 24:
                            return PdfNamedAction.b("_", key);
                        case 26:
                            return PdfNamedAction.b("_", key);
                        case 27:
                            return PdfNamedAction.b("!", key);
                        case 28:
                            return PdfNamedAction.b("", key);
                        case 29:
                            return PdfNamedAction.b("", key);
                        case 30:
                            return PdfNamedAction.b("_", key);
                        case 34:
                            return PdfNamedAction.b("#?ﬅﬁ", key);
                        case 35:
                            return PdfNamedAction.b("", key);
                        case 36:
                            return PdfNamedAction.b("#", key);
                        case 37:
                            return PdfNamedAction.b("#", key);
                        // Escape codes not listed here all share this default name.
                        default:
                            return PdfNamedAction.b("", key);
                    }
                }
            case 14:
                return PdfNamedAction.b("", key);
            case 18:
                return PdfNamedAction.b("", key);
            case 19:
                return PdfNamedAction.b("", key);
            case 20:
                return PdfNamedAction.b("", key);
            case 21:
                return PdfNamedAction.b("", key);
            case 22:
                return PdfNamedAction.b("", key);
            case 23:
                return PdfNamedAction.b("", key);
            case 24:
                return PdfNamedAction.b("", key);
            case 25:
                return PdfNamedAction.b("", key);
            case 26:
                return PdfNamedAction.b("", key);
            case 27:
                return PdfNamedAction.b("", key);
            case 29:
                return PdfNamedAction.b("", key);
            case 30:
                return PdfNamedAction.b("", key);
            case 31:
                return PdfNamedAction.b("", key);
            // Operator bytes not matched above (0, 2, 9, 13, 15, 16, 17 and 28) fall here.
            default:
                return PdfNamedAction.b("", key);
        }
    }
}
