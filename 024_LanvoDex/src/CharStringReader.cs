/// <summary>
/// Decodes operands and operator names from a charstring byte stream, following the CFF and Type
/// 1/Type 2 charstring byte encodings, over a SegmentedByteBuffer read through ukk.aipv at position
/// ukl. GetObjectType classifies the byte at ukl, and the caller then picks ReadNumber, ReadFixed
/// or ReadName to decode it. The charStringType passed to the constructor only changes how byte 255
/// is classified. The read methods leave ukl on the last byte they consumed rather than past it, so
/// the caller must advance ukl itself before the next token.
/// </summary>
class CharStringReader : CharStringReaderBase {
    /// <summary>
    /// Only the value 2 matters: it makes byte 255 a Real (16.16 fixed); any other value makes it a
    /// 32-bit Int.
    /// </summary>
    int charStringType;
    public CharStringReader(SegmentedByteBuffer buffer, int charStringType) : base(buffer) {
        this.charStringType = charStringType;
    }
    /// <summary>
    /// Maps 28 and 32..254 to Int and 0..27 and 29..31 to Name. For 255, the result depends on
    /// charStringType.
    /// </summary>
    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum GetObjectType() {
        byte b;
        b = ukk.aipv(ukl);
        if (b == 28)
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        if (b >= 32 && b < 255)
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        if (b != 255)
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name;
        if (charStringType != 2)
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int;
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Real;
    }
    /// <summary>
    /// Returns the byte at ukl without moving ukl.
    /// </summary>
    public int PeekByte() {
        return ukk.aipv(ukl);
    }
    /// <summary>
    /// Decodes one integer starting at ukl. When a value is returned, ukl ends on its last byte;
    /// single-byte values leave ukl unchanged. When too few bytes remain, it returns 0 without
    /// moving ukl.
    /// </summary>
    public int ReadNumber() {
        byte b;
        int i, k, m, o, q, s, u, x;
        b = ukk.aipv(ukl);
        // Two-byte signed big-endian value; bytes FF 38 cast to short give -200.
        if (b == 28) {
            if (ukl + 2 >= ukk.CurrentLength())
                return 0;
            ukl = ukl + 1;
            m = ukk.aipv(ukl);
            ukl = ukl + 1;
            o = ukk.aipv(ukl);
            return (short)(m << 8 | o);
        }
        // Single-byte range centred on 139: 139 gives 0, 32 gives -107 and 246 gives 107.
        if (b <= 246)
            return b - 139;
        // Positive two-byte form: 247 with 0 gives 108, and 250 with 255 gives 3*256+255+108 =
        // 1131.
        if (b <= 250) {
            if (ukl + 1 >= ukk.CurrentLength())
                return 0;
            ukl = ukl + 1;
            i = ukk.aipv(ukl);
            return (b - 247) * 256 + i + 108;
        }
        // Negative mirror of the previous form: 251 with 0 gives -108, and 254 with 255 gives
        // -1131.
        if (b <= 254) {
            if (ukl + 1 >= ukk.CurrentLength())
                return 0;
            ukl = ukl + 1;
            k = ukk.aipv(ukl);
            return -((b - 251) * 256) - k - 108;
        }
        // Four-byte big-endian int. Shifting q by 24 overflows into the sign bit, so a first byte
        // of 0x80 or more yields a negative number.
        if (b == 255) {
            if (ukl + 4 >= ukk.CurrentLength())
                return 0;
            ukl = ukl + 1;
            q = ukk.aipv(ukl);
            ukl = ukl + 1;
            s = ukk.aipv(ukl);
            ukl = ukl + 1;
            u = ukk.aipv(ukl);
            ukl = ukl + 1;
            x = ukk.aipv(ukl);
            return q << 24 | s << 16 | u << 8 | x;
        }
        return 0;
    }
    /// <summary>
    /// Reads a 16.16 fixed value after a 255 prefix. It returns 0.0 without moving ukl when the
    /// prefix differs or fewer than four bytes follow.
    /// </summary>
    public double ReadFixed() {
        byte a;
        int c;
        int e;
        short x;
        int y;
        int g;
        int h;
        a = ukk.aipv(ukl);
        if (a != 255)
            return 0.0;
        if (ukl + 4 >= ukk.CurrentLength())
            return 0.0;
        ukl = ukl + 1;
        c = ukk.aipv(ukl);
        ukl = ukl + 1;
        e = ukk.aipv(ukl);
        ukl = ukl + 1;
        g = ukk.aipv(ukl);
        ukl = ukl + 1;
        h = ukk.aipv(ukl);
        // The integer half is signed and the fraction unsigned: FF FF 80 00 gives -1 + 32768/65536
        // = -0.5.
        x = (short)(c << 8 | e);
        y = g << 8 | h;
        return x + y / 65536.0;
    }
    /// <summary>
    /// Selects a name string by operator byte. Bytes above 31 raise ParseException, and values with
    /// no case fall through to the final return.
    /// </summary>
    public string ReadName() {
        byte a;
        int d;
        a = ukk.aipv(ukl);
        if (a > 31)
            throw new ParseException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        switch (a) {
            case 1:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 3:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 4:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 5:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 6:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 7:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 8:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            // Byte 12 is an escape: the name is chosen by the byte that follows it.
            case 12:
                return ReadEscapedName();
            case 14:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 18:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 19:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 22:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 23:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 24:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 25:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 26:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 27:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 29:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 30:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 31:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
        }
        return LanvoDex.Actions.PdfNamedAction.b("", 19);
    }
    /// <summary>
    /// Moves ukl onto the second byte of an escaped operator and selects the name from it. If no
    /// byte follows, it returns a string without moving ukl.
    /// </summary>
    string ReadEscapedName() {
        int d;
        if (ukl + 1 >= ukk.CurrentLength())
            return LanvoDex.Actions.PdfNamedAction.b("", 19);
        ukl++;
        d = ukk.aipv(ukl);
        switch (d) {
            case 3:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 4:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 5:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 9:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 10:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 11:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 12:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 14:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 15:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 18:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 20:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 21:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 22:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 23:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 24:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 26:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 27:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 28:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 29:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 30:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 34:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 35:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 36:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
            case 37:
                return LanvoDex.Actions.PdfNamedAction.b("", 19);
        }
        return LanvoDex.Actions.PdfNamedAction.b("", 19);
    }
}
