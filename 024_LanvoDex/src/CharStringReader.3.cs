/*
 * Decodes one token at a time from a charstring byte sequence held in sge, at the position kept in
 * sgf. GetObjectType classifies the byte at that position, and then ReadInteger or ReadOperator
 * decodes the token that starts there. Bytes 0–31 count as operators and every higher byte starts
 * an integer, following the charstring number encoding. Each read leaves sgf on the last byte it
 * consumed rather than past it, so stepping to the next token is the caller's job. When too few
 * bytes remain, neither read method moves sgf.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class CharStringReader : spr6204
{
    public CharStringReader(spr206 data)
        : base(data)
    {
    }

    /// <summary>
    /// Only the current byte is examined and sgf is not moved. Int covers every byte from 32 to
    /// 255, including the multi-byte lead bytes 247–255.
    /// </summary>
    public PSObjectTypeEnum GetObjectType()
    {
        byte b = this.sge.aetx(this.sgf);
        if (b <= 31)
        {
            return PSObjectTypeEnum.Name;
        }
        return PSObjectTypeEnum.Int;
    }

    /// <summary>
    /// Precondition: the byte at sgf is 32 or above, since an operator byte raises spr3529. Ranges
    /// by lead byte: 32–246 give -107..107, 247–250 give 108..1131, 251–254 give -1131..-108, and
    /// 255 reads four more bytes.
    /// </summary>
    public int ReadInteger()
    {
        int result = 1;
        byte b = this.sge.aetx(this.sgf);
        if (b <= 31)
        {
            throw new spr3529(PdfNamedAction.b("", result));
        }
        if (b <= 246)
        {
            // One-byte form, e.g. 139 gives 0 and 32 gives -107.
            return b - 139;
        }
        if (b <= 250)
        {
            // A lead byte at the very end of the data yields 0 with sgf left where it was.
            if (this.sgf + 1 >= this.sge.aetz())
            {
                return 0;
            }
            int num = this.sgf + 1;
            this.sgf = num;
            int next = this.sge.aetx(num);
            // E.g. lead 248 with next byte 10 gives 1*256 + 10 + 108 = 374.
            return (b - 247) * 256 + next + 108;
        }
        if (b <= 254)
        {
            if (this.sgf + 1 >= this.sge.aetz())
            {
                return 0;
            }
            int num2 = this.sgf + 1;
            this.sgf = num2;
            int num3 = this.sge.aetx(num2);
            // Mirror of the positive form: lead 251 with next byte 0 gives -108, and lead 254 with
            // 255 gives -1131.
            return -((b - 251) * 256) - num3 - 108;
        }
        // Four bytes must follow the lead byte, otherwise 0 is returned without moving sgf.
        if (this.sgf + 4 >= this.sge.aetz())
        {
            return 0;
        }
        int num4 = this.sgf + 1;
        this.sgf = num4;
        int num5 = this.sge.aetx(num4);
        int num6 = this.sgf + 1;
        this.sgf = num6;
        int num7 = this.sge.aetx(num6);
        int num8 = this.sgf + 1;
        this.sgf = num8;
        int num9 = this.sge.aetx(num8);
        int num10 = this.sgf + 1;
        this.sgf = num10;
        int num11 = this.sge.aetx(num10);
        // The four bytes combine big-endian into a signed 32-bit value, so 00 00 01 00 gives 256,
        // and a first byte of 128 or more gives a negative number.
        return num5 << 24 | num7 << 16 | num9 << 8 | num11;
    }

    public double ReadReal()
    {
        return 0.0;
    }

    /// <summary>
    /// The precondition is the reverse of ReadInteger's: the byte at sgf must be 31 or below, else
    /// spr3529 is thrown. Byte 12 is an escape whose operator is chosen by the byte that follows
    /// it.
    /// </summary>
    public string ReadOperator()
    {
        int result = 15;
        byte b = this.sge.aetx(this.sgf);
        if (b > 31)
        {
            throw new spr3529(PdfNamedAction.b("", result));
        }
        switch (b)
        {
            case 1:
                return PdfNamedAction.b("", result);
            case 3:
                return PdfNamedAction.b("", result);
            case 4:
                return PdfNamedAction.b("", result);
            case 5:
                return PdfNamedAction.b("", result);
            case 6:
                return PdfNamedAction.b("", result);
            case 7:
                return PdfNamedAction.b("", result);
            case 8:
                return PdfNamedAction.b("", result);
            case 9:
                return PdfNamedAction.b("", result);
            case 10:
                return PdfNamedAction.b("", result);
            case 11:
                return PdfNamedAction.b("", result);
            // Escape byte: instead of returning, it leaves the switch so a second opcode byte can
            // be read.
            case 12:
                break;
            case 13:
                return PdfNamedAction.b("", result);
            case 14:
                return PdfNamedAction.b("", result);
            case 21:
                return PdfNamedAction.b("", result);
            case 22:
                return PdfNamedAction.b("", result);
            case 30:
                return PdfNamedAction.b("", result);
            case 31:
                return PdfNamedAction.b("", result);
            // Codes 0, 2, 15–20 and 23–29 have no case of their own and take this default.
            default:
                return PdfNamedAction.b("", result);
        }
        // An escape byte at the end of the data returns a string without moving sgf.
        if (this.sgf + 1 >= this.sge.aetz())
        {
            return PdfNamedAction.b("", result);
        }
        // sgf now rests on the second byte, so a two-byte operator leaves it one position further
        // on than a one-byte operator does.
        this.sgf++;
        int escaped = this.sge.aetx(this.sgf);
        switch (escaped)
        {
            case 0:
                return PdfNamedAction.b("", result);
            case 1:
                return PdfNamedAction.b("", result);
            case 2:
                return PdfNamedAction.b("", result);
            case 6:
                return PdfNamedAction.b("", result);
            case 7:
                return PdfNamedAction.b("", result);
            case 12:
                return PdfNamedAction.b("", result);
            case 16:
                return PdfNamedAction.b("", result);
            case 17:
                return PdfNamedAction.b("", result);
            case 33:
                return PdfNamedAction.b("", result);
            default:
                return PdfNamedAction.b("", result);
        }
    }
}
