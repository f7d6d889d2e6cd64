/*
 * Decodes operands from a font byte stream at the current read position, using the compact operand
 * encoding of CFF/Type 2 charstrings. GetObjectType classifies the byte at that position without
 * consuming it, and the caller then uses the matching read method for integers, 16.16 fixed-point
 * reals or operator names. All methods share the source and position held by the base reader. Each
 * read method leaves position on the last byte it consumed rather than past it, and an integer or
 * real that would run off the end yields 0 without moving position.
 */
using System.Data;
using System.Web;
using System.Web.SessionState;

internal class CffOperandReader : CharStringReader {
    /// <summary>
    /// Only compared with 2, in GetObjectType, where it decides whether a leading 255 byte starts a
    /// real or an integer.
    /// </summary>
    private int charStringType;

    /// <summary>
    /// The buffer goes to the base reader, which supplies the source and position used below.
    /// </summary>
    public CffOperandReader(SegmentedByteArray data, int charStringType)
        : base(data) {
        this.charStringType = charStringType;
    }

    /// <summary>
    /// Bytes 28 and 32–254 are integers, and 255 is a real only when charStringType is 2, otherwise
    /// an integer. Every remaining byte (0–27 and 29–31) is treated as an operator name.
    /// </summary>
    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum GetObjectType() {
        byte b = this.source.GetByte(this.position);
        if (b == 28) {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (b >= 32 && b < 255) {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        if (b != 255) {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
        }
        if (this.charStringType != 2) {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
    }

    /// <summary>
    /// Peeks at the byte under the read position; position is not changed.
    /// </summary>
    public int CurrentByte() {
        return this.source.GetByte(this.position);
    }

    /// <summary>
    /// Returns the integer whose encoding starts at position and advances position onto the final
    /// byte of that encoding.
    /// </summary>
    public int ReadIntegerOperand() {
        byte b = this.source.GetByte(this.position);
        // Byte 28 is followed by two bytes forming a big-endian signed 16-bit value; for example
        // 28 FF FE gives -2, because the cast to short restores the sign.
        if (b == 28) {
            // Indices position+1 and position+2 must exist; otherwise 0 is returned and position
            // is left unchanged.
            if (this.position + 2 >= this.source.CurrentLength()) {
                return 0;
            }
            this.position++;
            int high = this.source.GetByte(this.position);
            this.position++;
            int low = this.source.GetByte(this.position);
            return (short)(high << 8 | low);
        }
        // Single-byte form: 32 gives -107, 139 gives 0 and 246 gives 107. Bytes below 32 other
        // than 28 also land here, yielding -139 to -108.
        if (b <= 246) {
            return b - 139;
        }
        // Two-byte positive form covering 108 to 1131: 247 followed by 0 gives 108, and 250
        // followed by 255 gives 3*256+255+108 = 1131.
        if (b <= 250) {
            if (this.position + 1 >= this.source.CurrentLength()) {
                return 0;
            }
            this.position++;
            int next = this.source.GetByte(this.position);
            return (b - 247) * 256 + next + 108;
        }
        // Negative mirror of the previous range: 251 followed by 0 gives -108, and 254 followed by
        // 255 gives -1131.
        if (b <= 254) {
            if (this.position + 1 >= this.source.CurrentLength()) {
                return 0;
            }
            this.position++;
            int next = this.source.GetByte(this.position);
            return -((b - 251) * 256) - next - 108;
        }
        // Only 255 remains here. The four following bytes form a big-endian 32-bit integer, and
        // shifting b1 by 24 sets the sign bit directly, so 255 FF FF FF FF gives -1.
        if (this.position + 4 >= this.source.CurrentLength()) {
            return 0;
        }
        this.position++;
        int b1 = this.source.GetByte(this.position);
        this.position++;
        int b2 = this.source.GetByte(this.position);
        this.position++;
        int b3 = this.source.GetByte(this.position);
        this.position++;
        int b4 = this.source.GetByte(this.position);
        return b1 << 24 | b2 << 16 | b3 << 8 | b4;
    }

    /// <summary>
    /// Only a 255-prefixed value is read. Any other leading byte, or fewer than four following
    /// bytes, yields 0.0 with position unchanged.
    /// </summary>
    public double ReadRealOperand() {
        byte num = this.source.GetByte(this.position);
        if (num != 255) {
            return 0.0;
        }
        if (this.position + 4 >= this.source.CurrentLength()) {
            return 0.0;
        }
        this.position++;
        int v0 = this.source.GetByte(this.position);
        this.position++;
        int v1 = this.source.GetByte(this.position);
        this.position++;
        int v2 = this.source.GetByte(this.position);
        this.position++;
        int v3 = this.source.GetByte(this.position);
        // The high pair is cast to short so the integer part is signed, while the low pair is an
        // unsigned fraction. 00 01 80 00 gives 1 + 32768/65536 = 1.5, and FF FF 80 00 gives -1 +
        // 0.5 = -0.5.
        short num5 = (short)(v0 << 8 | v1);
        int num6 = v2 << 8 | v3;
        return num5 + num6 / 65536.0;
    }

    /// <summary>
    /// Maps an operator byte to its name string; only bytes 0–31 are accepted.
    /// </summary>
    public string ReadNameOperand() {
        byte b = this.source.GetByte(this.position);
        // Bytes from 32 up are operands rather than operators, so they raise FontFormatException
        // instead of returning a name.
        if (b > 31) {
            throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11));
        }
        // One-byte operators leave position unchanged. Unlisted bytes 0, 2, 9, 13, 15–17 and 28
        // fall to the default case.
        switch (b) {
            case 1:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 3:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 4:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 5:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 6:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            // Byte 12 is an escape: the name depends on the byte after it, so position is advanced
            // onto that second byte before the inner switch.
            case 12:
                // When no second byte is available, a name is still returned and position stays on
                // the escape byte.
                if (this.position + 1 >= this.source.CurrentLength()) {
                    return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                }
                this.position++;
                switch (this.source.GetByte(this.position)) {
                    case 3:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 4:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 5:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 9:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 10:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 11:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 12:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 14:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 15:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 18:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 20:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 21:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 22:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 23:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 24:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 26:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 27:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 28:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 29:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 30:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 34:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 35:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 36:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    case 37:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                    // Any second byte not listed above, such as 0 or 13, takes this default.
                    default:
                        return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
                }
            case 14:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 18:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 19:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 22:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 23:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 24:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 25:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 26:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 27:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 29:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 30:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            case 31:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
            default:
                return LanvoDex.Actions.PdfNamedAction.DecryptString("The \x000f", 11);
        }
    }

}
