/*
 * Decodes the operand and operator bytes of a CFF DICT-style byte stream, working from the shared
 * reader and the position cursor inherited from the base class. GetOperandType classifies the byte
 * at the cursor; the caller then uses ReadInteger, ReadReal or GetOperatorName to decode it. Each
 * read method moves the cursor to the last byte it consumed and does not step past it.
 * EncodeInteger writes the five-byte integer form that ReadInteger decodes.
 */
using System.Globalization;
using System.Text;

internal class CffDictOperandParser : CffParserBase {
    public CffDictOperandParser(CffDataSource source) : base(source) {
    }
    /// <summary>
    /// Byte 28 or 29 starts a multi-byte integer and 30 starts a real. 32 to 254 are integers in
    /// one or two bytes. Every other byte (0 to 27, 31 and 255) is reported as Name, which the
    /// caller treats as an operator.
    /// </summary>
    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum GetOperandType() {
        byte c = reader.GetByte(position);
        switch (c) {
        case 28:
        case 29:
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        case 30:
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
        default:
            if (c >= 32 && c <= 254)
                return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
        }
    }
    public int ReadInteger() {
        byte c = reader.GetByte(position);
        if (c == 28) {
            // If too few bytes remain, this returns 0 without moving the cursor.
            if (position + 2 >= reader.GetLength())
                return 0;
            int first = reader.GetByte(++position);
            int second = reader.GetByte(++position);
            // The cast to short sign-extends the big-endian pair: 28, 0xFF, 0x9C gives 0xFF9C,
            // which is -100.
            return (short)(first << 8 | second);
        } else if (c == 29) {
            if (position + 4 >= reader.GetLength())
                return 0;
            int first = reader.GetByte(++position);
            int second = reader.GetByte(++position);
            int third = reader.GetByte(++position);
            int fourth = reader.GetByte(++position);
            return first << 24 | second << 16 | third << 8 | fourth;
        } else if (c <= 246) {
            return c - 139;
        } else if (c >= 247 && c <= 250) {
            if (position + 1 >= reader.GetLength())
                return 0;
            int first = reader.GetByte(++position);
            // 247, 0 gives 108 and 250, 255 gives 1131.
            return (c - 247) * 256 + first + 108;
        } else if (c >= 251 && c <= 254) {
            if (position + 1 >= reader.GetLength())
                return 0;
            int first = reader.GetByte(++position);
            // Mirror of the positive case: 251, 0 gives -108 and 254, 255 gives -1131.
            return -((c - 251) * 256) - first - 108;
        }
        return 0;
    }
    public double ReadReal() {
        byte current;
        byte nibble;
        StringBuilder text = new StringBuilder();
        bool highNibble;
        highNibble = true;
        bool done = false;
        // Skips the prefix byte 30 so that the cursor rests on the first nibble byte.
        current = reader.GetByte(++position);
        // Each byte holds two nibbles, high first. A new byte is fetched only after its low nibble
        // is used. For example, 30, 0x1A, 0x2F builds "1", ".", "2" and then stops on nibble 15,
        // returning 1.2.
        for (; ; ) {
            if (highNibble)
                nibble = (byte)(current >> 4);
            else
                nibble = (byte)(current & 15);
            // Nibble 13 has no case below, so it adds nothing to the text.
            if (nibble < 10)
                text.Append(nibble);
            else {
                switch (nibble) {
                case 10:
                    text.Append(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                    break;
                case 11:
                    text.Append("E");
                    break;
                case 12:
                    text.Append("E-");
                    break;
                case 14:
                    text.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
                    break;
                case 15:
                    done = true;
                    break;
                }
            }
            // On stop, the cursor stays on the byte holding the terminator nibble.
            if (done)
                break;
            highNibble = !highNibble;
            if (highNibble)
                current = reader.GetByte(++position);
        }
        // The invariant culture makes the parse match the "." separator appended above.
        return double.Parse(text.ToString(), CultureInfo.InvariantCulture);
    }
    public string GetOperatorName() {
        byte escaped;
        byte c = reader.GetByte(position);
        // Only bytes 0 to 31 are operators. Larger bytes are operands, so they throw.
        if (c > 31)
            throw new CffFormatException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
        switch (c) {
        case 0:
            return ".notdef";
        case 1:
            return "hstem";
        case 2:
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
        case 3:
            return "vstem";
        case 4:
            return "vmoveto";
        case 5:
            return "rlineto";
        case 12:
            // Escape byte 12 needs a second byte. If the data ends here, "undefined" is returned
            // without moving the cursor.
            if (position + 1 >= reader.GetLength())
                return "undefined";
            // The cursor ends on the second byte of the two-byte operator.
            position++;
            escaped = reader.GetByte(position);
            switch (escaped) {
            case 0:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 1:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 2:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 3:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 4:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 5:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 6:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 22:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 23:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 30:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 31:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 32:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 33:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 34:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 35:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 36:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 37:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            case 38:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            default:
                return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
            }
        case 13:
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
        case 14:
            return "endchar";
        case 15:
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
        case 16:
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
        case 17:
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
        case 18:
            return LanvoDex.Actions.PdfNamedAction.DecodeString("", 1);
        default:
            return "undefined";
        }
    }
    /// <summary>
    /// This always uses the five-byte form with prefix 29 and big-endian order, even for small
    /// values. For example, 1000 becomes 29, 0, 0, 3, 232.
    /// </summary>
    public static byte[] EncodeInteger(int value) {
        return new byte[]{29, (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value};
    }
}
