/*
 * Classifies and decodes single tokens from a charstring byte buffer, where bytes 0–31 are
 * operators and 32–255 start numeric operands. ReadObjectType looks at the byte at lxp so the
 * caller can choose ReadNumber or ReadKeyword next. Each of those two throws a ParseException when
 * given the other kind of byte. Multi-byte forms move lxp onto the last byte they consume, and
 * return a fallback value when lxo.wbk() shows too few bytes remain.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class CharStringReader : CharStringBase
{

    public CharStringReader(ByteBuffer scanner)
        : base(scanner)
    {

    }

    /// <summary>
    /// Reads the byte at lxp without moving lxp. Values 0–31 count as an operator (Name) and 32 and
    /// up as a number (Int), the same ranges ReadKeyword and ReadNumber accept, so checking here
    /// first avoids their exceptions.
    /// </summary>
    public PSObjectTypeEnum ReadObjectType()
    {
        int b0 = lxo.wbi(lxp);

        if (b0 <= 31)
        {
            return PSObjectTypeEnum.Name;
        }
        else
        {
            return PSObjectTypeEnum.Int;
        }
    }

    public int ReadNumber()
    {

        int b0 = lxo.wbi(lxp);

        // Bytes 0–31 are operators, so reading one as a number is an error.
        if (b0 <= 31)
        {
            throw new ParseException(@"Invalid PSTokenizer operand encountered");
        }
        else if (b0 <= 246)
        {
            // One-byte form covering −107 to 107: 32 gives −107, 139 gives 0 and 246 gives 107;
            // lxp is not moved.
            return b0 - 139;
        }
        else if (b0 <= 250)
        {
            // No second byte is available, so 0 is returned and lxp stays unchanged.
            if (lxp + 1 >= lxo.wbk())
            {
                return 0;
            }
            int bi1 = lxo.wbi(++lxp);
            // Positive two-byte form covering 108 to 1131: 247 followed by 0 gives 108, and 250
            // followed by 255 gives 3*256+255+108 = 1131.
            return (b0 - 247) * 256 + bi1 + 108;
        }
        else if (b0 <= 254)
        {
            if (lxp + 1 >= lxo.wbk())
            {
                return 0;
            }
            int bi1 = lxo.wbi(++lxp);
            // Negative mirror of the previous form, −108 to −1131: 251,0 gives −108 and 254,255
            // gives −3*256−255−108 = −1131.
            return -((b0 - 251) * 256) - bi1 - 108;
        }
        else
        {
            // Byte 255 needs four more bytes, so index lxp+4 must be below lxo.wbk().
            if (lxp + 4 >= lxo.wbk())
            {
                return 0;
            }
            int bi1 = lxo.wbi(++lxp);
            int bi2 = lxo.wbi(++lxp);
            int bi3 = lxo.wbi(++lxp);
            int bi4 = lxo.wbi(++lxp);
            // Big-endian 32-bit value; a first byte of 128 or more makes the shifted result a
            // negative int.
            return (((bi1 << 24) | (bi2 << 16) | (bi3 << 8) | bi4));
        }
    }

    public double ReadReal()
    {

        return 0;
    }

    /// <summary>
    /// Maps an operator byte to a name. Code 12 is an escape whose following byte selects the name,
    /// and lxp is advanced onto that byte.
    /// </summary>
    public String ReadKeyword()
    {
        byte b0 = lxo.wbi(lxp);
        if (b0 <= 31)
        {
            switch (b0)
            {
                case 1:
                    return PdfNamedAction.b("", 5);
                case 3:
                    return PdfNamedAction.b("", 5);
                case 4:
                    return PdfNamedAction.b("", 5);
                case 5:
                    return PdfNamedAction.b("", 5);
                case 6:
                    return PdfNamedAction.b("", 5);
                case 7:
                    return PdfNamedAction.b("", 5);
                case 8:
                    return PdfNamedAction.b("", 5);
                case 9:
                    return PdfNamedAction.b("", 5);
                case 10:
                    return PdfNamedAction.b("", 5);
                case 11:
                    return PdfNamedAction.b("", 5);
                case 12:
                    {
                        // An escape byte with nothing after it gets a fixed fallback name, and lxp
                        // stays put.
                        if (lxp + 1 >= lxo.wbk())
                        {
                            return PdfNamedAction.b("", 5);
                        }
                        int b1 = lxo.wbi(++lxp);
                        switch (b1)
                        {
                            case 0:
                                return (@"error");
                            case 1:
                                return (@"hstem");
                            case 2:
                                return (@"undefined");
                            case 6:
                                return (@"hlineto");
                            case 7:
                                return (@"vlineto");
                            case 12:
                                return (@"undefined");
                            case 16:
                                return PdfNamedAction.b("", 5);
                            case 17:
                                return PdfNamedAction.b("", 5);
                            case 33:
                                return PdfNamedAction.b("", 5);
                            default:
                                return (@"undefined");
                        }
                    }
                case 13:
                    return (@"undefined");
                case 14:
                    return (@"endchar");
                case 21:
                    return (@"rmoveto");
                case 22:
                    return (@"hmoveto");
                case 30:
                    return (@"vhcurveto");
                case 31:
                    return (@"hvcurveto");

            }
            // Operator codes with no case, such as 0, 2 or 15 to 20, end up here as "undefined".
            return (@"undefined");
        }
        else
        {
            throw new ParseException(@"Invalid PSTokenizer operator encountered");
        }
    }
}
