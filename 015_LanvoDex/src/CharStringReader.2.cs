/*
 * Decodes a glyph charstring byte stream one token at a time over the cursor's buffer. A caller
 * first asks ReadObjectType what the byte at the cursor starts. It then calls ReadInteger,
 * ReadFixedReal or ReadName to decode that token. None of these steps past the token, so the
 * caller must advance the cursor itself. The charStringType given at construction decides only
 * whether a leading 255 is a 16.16 fixed real (type 2) or a 32-bit integer. Number operands that
 * run past the buffer yield 0 and leave the cursor where it was.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;
using LanvoDex.Actions;

internal class CharStringReader : ByteCursor {
    /// <summary>
    /// Only the value 2 matters: it makes ReadObjectType report a 255 byte as Real, and any other
    /// value reports it as Int.
    /// </summary>
    private int charStringType;

    public CharStringReader(SegmentedBuffer buffer, int charStringType) : base(buffer) {
        this.charStringType = charStringType;
    }

    /// <summary>
    /// Looks at the current byte without moving the cursor. Bytes 28 and 32 to 254 start integers,
    /// and 255 depends on charStringType. Bytes 0 to 27 and 29 to 31 are operator bytes and are
    /// reported as Name.
    /// </summary>
    public PSObjectTypeEnum ReadObjectType() {
        byte num = this.source[this.position];
        if (num == 28) {
            return PSObjectTypeEnum.Int;
        }
        if (num >= 32 && num < 255) {
            return PSObjectTypeEnum.Int;
        }
        if (num == 255) {
            return this.charStringType == 2 ? PSObjectTypeEnum.Real : PSObjectTypeEnum.Int;
        }
        return PSObjectTypeEnum.Name;
    }

    public int PeekByte() {
        return this.source[this.position];
    }

    /// <summary>
    /// Decodes the integer starting at the cursor and leaves the cursor on its last byte. If the
    /// operand bytes run past the buffer's current length, it returns 0 with the cursor unmoved.
    /// </summary>
    public int ReadInteger() {
        byte num1 = this.source[this.position];
        if (num1 == 28) {
            if (this.position + 2 >= this.source.CurrentLength()) {
                return 0;
            }
            int high = this.source[++this.position];
            int low = this.source[++this.position];
            // The cast turns the two bytes into a signed 16-bit value, so 28 FF FE gives -2.
            return (short)((high << 8) | low);
        }
        // Single-byte form for 32 to 246, shifted so that 139 is 0, 32 is -107 and 246 is 107.
        if (num1 <= 246) {
            return num1 - 139;
        }
        if (num1 <= 250) {
            if (this.position + 1 >= this.source.CurrentLength()) {
                return 0;
            }
            int next = this.source[++this.position];
            // Covers 108 to 1131: 247 00 gives 108, and 250 FF gives 3*256+255+108 = 1131.
            return (num1 - 247) * 256 + next + 108;
        }
        if (num1 <= 254) {
            if (this.position + 1 >= this.source.CurrentLength()) {
                return 0;
            }
            int next = this.source[++this.position];
            // Mirror of the positive form: 251 00 gives -108, and 254 FF gives -1131.
            return -((num1 - 251) * 256) - next - 108;
        }
        // Only 255 reaches here. Its four following bytes form a big-endian 32-bit integer whose
        // top bit becomes the sign, so 255 00 00 01 00 gives 256.
        if (this.position + 4 >= this.source.CurrentLength()) {
            return 0;
        }
        int num6 = this.source[++this.position];
        int num7 = this.source[++this.position];
        int num8 = this.source[++this.position];
        int num9 = this.source[++this.position];
        return num6 << 24 | num7 << 16 | num8 << 8 | num9;
    }

    /// <summary>
    /// Reads a 255 token as 16.16 fixed point and leaves the cursor on its last byte. Any other
    /// lead byte, or too few bytes after it, gives 0.0 with the cursor left where it was.
    /// </summary>
    public double ReadFixedReal() {
        if (this.source[this.position] != 255) {
            return 0.0;
        }
        if (this.position + 4 >= this.source.CurrentLength()) {
            return 0.0;
        }
        int b1 = this.source[++this.position];
        int b2 = this.source[++this.position];
        int b3 = this.source[++this.position];
        int b4 = this.source[++this.position];
        short integerPart = (short)((b1 << 8) | b2);
        int fraction = (b3 << 8) | b4;
        // Adds an always-positive fraction to the signed high half. FF 00 01 80 00 gives 1 +
        // 32768/65536 = 1.5, and FF FF FF 80 00 gives -1 + 0.5 = -0.5.
        return integerPart + fraction / 65536.0;
    }

    /// <summary>
    /// Maps the operator byte at the cursor to a name string from PdfNamedAction.b without moving
    /// the cursor. Byte 12 is an escape that leads to a two-byte operator.
    /// </summary>
    public string ReadName() {
        byte num = this.source[this.position];
        // Bytes above 31 start numbers rather than operators, so asking for a name there throws.
        if (num > 31) {
            throw new ParsingFailureException(PdfNamedAction.b("", 19));
        }
        switch (num) {
            case 1:
                return PdfNamedAction.b("", 19);
            case 3:
                return PdfNamedAction.b("", 19);
            case 4:
                return PdfNamedAction.b("", 19);
            case 5:
                return PdfNamedAction.b("", 19);
            case 6:
                return PdfNamedAction.b("", 19);
            case 7:
                return PdfNamedAction.b("", 19);
            case 8:
                return PdfNamedAction.b("", 19);
            case 10:
                return PdfNamedAction.b("", 19);
            case 11:
                return PdfNamedAction.b("", 19);
            case 12:
                return this.ReadEscapedName();
            case 14:
                return PdfNamedAction.b("", 19);
            case 18:
                return PdfNamedAction.b("", 19);
            case 19:
                return PdfNamedAction.b("", 19);
            case 20:
                return PdfNamedAction.b("", 19);
            case 21:
                return PdfNamedAction.b("", 19);
            case 22:
                return PdfNamedAction.b("", 19);
            case 23:
                return PdfNamedAction.b("", 19);
            case 24:
                return PdfNamedAction.b("", 19);
            case 25:
                return PdfNamedAction.b("", 19);
            case 26:
                return PdfNamedAction.b("", 19);
            case 27:
                return PdfNamedAction.b("", 19);
            case 29:
                return PdfNamedAction.b("", 19);
            case 30:
                return PdfNamedAction.b("", 19);
            case 31:
                return PdfNamedAction.b("", 19);
            case 2:
            case 9:
            case 13:
            case 15:
            case 16:
            case 17:
            case 28:
            default:
                return PdfNamedAction.b("", 19);
        }
    }

    /// <summary>
    /// Steps onto the byte after the 12 escape, maps it to a name and leaves the cursor there. If
    /// no byte follows the escape, it returns a name without moving.
    /// </summary>
    private string ReadEscapedName() {
        if (this.position + 1 >= this.source.CurrentLength()) {
            return PdfNamedAction.b("", 19);
        }
        this.position++;
        int b = this.source[this.position];
        switch (b) {
            case 3:
                return PdfNamedAction.b("", 19);
            case 4:
                return PdfNamedAction.b("", 19);
            case 5:
                return PdfNamedAction.b("", 19);
            case 9:
                return PdfNamedAction.b("", 19);
            case 10:
                return PdfNamedAction.b("", 19);
            case 11:
                return PdfNamedAction.b("", 19);
            case 12:
                return PdfNamedAction.b("", 19);
            case 14:
                return PdfNamedAction.b("", 19);
            case 15:
                return PdfNamedAction.b("", 19);
            case 18:
                return PdfNamedAction.b("", 19);
            case 20:
                return PdfNamedAction.b("", 19);
            case 21:
                return PdfNamedAction.b("", 19);
            case 22:
                return PdfNamedAction.b("", 19);
            case 23:
                return PdfNamedAction.b("", 19);
            case 24:
                return PdfNamedAction.b("", 19);
            case 26:
                return PdfNamedAction.b("", 19);
            case 27:
                return PdfNamedAction.b("", 19);
            case 28:
                return PdfNamedAction.b("", 19);
            case 29:
                return PdfNamedAction.b("", 19);
            case 30:
                return PdfNamedAction.b("", 19);
            case 34:
                return PdfNamedAction.b("", 19);
            case 35:
                return PdfNamedAction.b("", 19);
            case 36:
                return PdfNamedAction.b("", 19);
            case 37:
                return PdfNamedAction.b("", 19);
            case 6:
            case 7:
            case 8:
            case 13:
            case 16:
            case 17:
            case 19:
            case 25:
            case 31:
            case 32:
            case 33:
            default:
                return PdfNamedAction.b("", 19);
        }
    }
}
