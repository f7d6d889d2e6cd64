/// <summary>
/// Represents a PDF string object that keeps a text value alongside a lazily built byte form. It
/// converts between the two either at one byte per char or as big-endian UTF-16 with an FE FF
/// marker. Constructors take plain text, literal or hex text, or raw bytes; all but the plain-text
/// one set the parsed flag that later steers serialization. WriteTo hands the stream's document to
/// GetSecuredBytes, which builds the bytes, escapes or encrypts them according to the document's
/// security settings, and wraps them in delimiters. IsUnsupported runs the raw bytes through a
/// security handler once per instance and decodes the result when it starts with a UTF-16
/// byte-order mark.
/// </summary>
internal class PdfString : PdfObject, IPdfElement {
    public const string OpenCloseParens = "()";

    public const string AngleBrackets = "<>";

    private const string HexFormat = "{0:X2}";

    /// <summary>
    /// Set by the literal/hex, byte-array and Reparse paths; while true, the IsDirty setter ignores
    /// writes and GetSecuredBytes takes its parsed branch.
    /// </summary>
    private bool parsed;

    private string stringValue;

    /// <summary>
    /// Cached byte form; null means BuildBytes rebuilds it on the next GetRawBytes call.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// When true, BuildBytes skips the Unicode check and ToUnicodeBytes leaves out the FE FF
    /// preamble.
    /// </summary>
    private bool dirty;

    /// <summary>
    /// Overrides the automatic choice between single-byte and UTF-16 output made in BuildBytes and
    /// BuildUnescapedBytes.
    /// </summary>
    private PdfString.ForceEncoding forcedEncoding;

    /// <summary>
    /// Makes IsUnsupported run its transformation at most once per instance.
    /// </summary>
    private bool encrypted;

    private LanvoDex.IO.PrimitiveStatus status;

    private bool modified;

    private int generation;

    public string Value {
        get {
            return stringValue;
        }
        set {
            // Only a real change clears the cache and the forced encoding, so callers that must
            // keep the encoding, as IsUnsupported does, save and restore it around the assignment.
            if (value != stringValue) {
                stringValue = value;
                data = null;
                ForcedEncoding = PdfString.ForceEncoding.None;
            }
        }
    }

    internal bool IsParsed {
        get {
            return parsed;
        }
    }

    internal bool IsDirty {
        get {
            return dirty;
        }
        set {
            // Once parsed, the dirty flag is frozen and writes are silently dropped.
            if (!parsed) {
                dirty = value;
            }
        }
    }

    internal PdfString.ForceEncoding ForcedEncoding {
        get {
            return forcedEncoding;
        }
        set {
            forcedEncoding = value;
        }
    }

    public bool IsEncrypted {
        get {
            return encrypted;
        }
    }

    /// <summary>
    /// The returned array is the cached instance, so changing its contents changes later results
    /// until Value is reassigned.
    /// </summary>
    internal byte[] GetRawBytes() {
        if (data == null) {
            data = this.BuildBytes();
        }
        return data;
    }

    /// <summary>
    /// Rebuilt on every call and never cached; for single-byte text it resolves backslash escapes
    /// instead of copying chars directly.
    /// </summary>
    internal byte[] GetEncodedBytes() {
        return this.BuildUnescapedBytes();
    }

    public string DecodeValue() {
        string result = string.Empty;
        if (Value.Length >= 2 && Value[0] == 254 && Value[1] == 255 && ForcedEncoding == PdfString.ForceEncoding.Unicode) {
            byte[] bytes = new byte[Value.Length - 2];
            for (int i = 0; i < Value.Length - 2; i++) {
                bytes[i] = (byte)Value[i + 2];
            }
            result = System.Text.Encoding.BigEndianUnicode.GetString(bytes);
            return result;
        }
        // With no forced encoding, or with Unicode forced but no marker, the stored text is
        // returned unchanged.
        if (ForcedEncoding != PdfString.ForceEncoding.Ascii) {
            return Value;
        }
        StandardEncodings.GetEncoding(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).Decode(Value, IsParsed);
        return result;
    }

    public LanvoDex.IO.PrimitiveStatus Status {
        get {
            return status;
        }
        set {
            status = value;
        }
    }

    public bool IsModified {
        get {
            return modified;
        }
        set {
            modified = value;
        }
    }

    public int Generation {
        get {
            return generation;
        }
        set {
            generation = value;
        }
    }

    public PdfString() {
    }

    public PdfString(string value) {
        if (value == null) {
            throw new System.ArgumentNullException("value");
        }
        // A leading U+FEFF is dropped and data stays null, so BuildBytes later picks single-byte
        // or UTF-16 output via IsUnicode; otherwise the chars are cached at one byte each.
        if (value.Length > 0 && value[0] == '\uFEFF') {
            stringValue = value.Substring(1);
            return;
        }
        stringValue = value;
        data = StringToBytes(value);
    }

    public PdfString(string value, bool isLiteral) {
        if (value == null) {
            throw new System.ArgumentNullException("value");
        }
        // Literal text is stored as given, escapes included; only GetEncodedBytes resolves them.
        if (isLiteral) {
            stringValue = value;
        } else if (value == string.Empty) {
            stringValue = value;
        } else {
            // "48 69" gives bytes 48 69, stored as "Hi" with Ascii forced; "FEFF0041" gives "A"
            // with the marker dropped. If no nibbles are found, the hex text itself becomes the
            // value.
            data = ParseHexBytes(value);
            if (data.Length == 0) {
                stringValue = value;
            } else if (data.Length > 1 && data[0] == 254 && data[1] == 255) {
                stringValue = System.Text.Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2);
            } else {
                stringValue = BytesToString(data);
                this.ForcedEncoding = PdfString.ForceEncoding.Ascii;
            }
        }
        parsed = true;
    }

    public PdfString(byte[] bytes) {
        if (bytes == null) {
            throw new System.ArgumentNullException("bytes");
        }
        data = bytes;
        // UTF-16 needs more than two bytes, so a bare FE FF pair stays as two single-byte chars;
        // the caller's array is cached as data without a copy.
        if (data != null && data.Length > 2 && data[0] == 254 && data[1] == 255) {
            stringValue = System.Text.Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2);
        } else {
            stringValue = BytesToString(data);
        }
        parsed = true;
    }

    public static string BytesToString(byte[] bytes) {
        if (bytes == null) {
            throw new System.ArgumentNullException("bytes");
        }
        return DecodeBytes(bytes, bytes.Length);
    }

    /// <summary>
    /// Each byte becomes the char with the same code (0 to 255), which round-trips with
    /// StringToBytes for chars up to U+00FF. A length of zero gives an empty string, and a negative
    /// length throws when the array is allocated.
    /// </summary>
    internal static string DecodeBytes(byte[] bytes, int length) {
        if (bytes == null) {
            throw new System.ArgumentNullException("bytes");
        }
        if (length > bytes.Length) {
            throw new System.ArgumentOutOfRangeException("length", "length");
        }
        char[] array = new char[length];
        for (int i = 0; i < length; i++) {
            array[i] = (char)bytes[i];
        }
        return new string(array);
    }

    public static bool IsUnicode(string text) {
        if (text == null) {
            throw new System.ArgumentNullException("text");
        }
        // The UTF-8 byte count equals the char count only when every char is below U+0080, so even
        // "é" (2 bytes, 1 char) counts as Unicode.
        return System.Text.Encoding.UTF8.GetByteCount(text) != text.Length;
    }

    public static byte[] ToUnicodeBytes(string text, bool addPreamble) {
        if (text == null) {
            throw new System.ArgumentNullException("text");
        }
        // The preamble adds two bytes and the text starts at offset 2, so "A" becomes FE FF 00 41.
        int num = System.Text.Encoding.BigEndianUnicode.GetByteCount(text);
        byte[] preamble = null;
        int num2 = 0;
        if (addPreamble) {
            preamble = System.Text.Encoding.BigEndianUnicode.GetPreamble();
            num2 = preamble.Length;
            num += num2;
        }
        byte[] array = new byte[num];
        if (addPreamble) {
            preamble.CopyTo(array, 0);
        }
        System.Text.Encoding.BigEndianUnicode.GetBytes(text, 0, text.Length, array, num2);
        return array;
    }

    public static string FormatDate(System.DateTime date) {
        // The value is converted to UTC before formatting, and the letters D and Z are not format
        // specifiers, so they are copied literally.
        return date.ToUniversalTime().ToString("D:yyyyMMddHHmmssZ");
    }

    /// <summary>
    /// Compares raw bytes as unsigned values and returns their first difference, not just its sign.
    /// With an equal prefix the length difference decides, so 41 42 against 41 42 43 returns -1.
    /// </summary>
    internal static int Compare(PdfString first, PdfString second) {
        int result = 0;
        // GetRawBytes may build and cache the byte form of either argument as a side effect.
        byte[] array = first.GetRawBytes();
        byte[] array2 = second.GetRawBytes();
        int num = System.Math.Min(array.Length, array2.Length);
        for (int i = 0; i < num; i++) {
            result = (int)(array[i] - array2[i]);
            if (result != 0) {
                return result;
            }
        }
        result = array.Length - array2.Length;
        return result;
    }

    public static PdfString Create(string value) {
        if (value == null) {
            throw new System.ArgumentNullException("value");
        }
        return new PdfString(value);
    }

    internal byte[] GetSecuredBytes(LanvoDex.PdfDocumentBase document) {
        byte[] array = null;
        // Parsed strings are written as hex digits of their cached bytes when there are any,
        // otherwise as the chars of Value at one byte each.
        if (IsParsed) {
            if (data != null) {
                array = StringToBytes(ToHexString(data));
            } else {
                array = StringToBytes(Value);
            }
        } else {
            // Unparsed strings start from the same bytes GetRawBytes would build, but freshly,
            // without touching the cache.
            array = this.BuildBytes();
            LanvoDex.Security.PdfSecurity pdfSecurity = document != null ? document.Security : null;
            if (pdfSecurity != null && pdfSecurity.Enabled) {
                if (stringValue.StartsWith("")) {
                    stringValue = stringValue.Replace("", "");
                    array = this.BuildBytes();
                }
            } else {
                System.Text.StringBuilder prefix = new System.Text.StringBuilder();
                // The first ten bytes are collected only when more than ten exist, so shorter
                // arrays always take the escaping branch.
                if (array.Length > 10) {
                    for (int i = 0; i < 10; i++) {
                        prefix.Append(System.Convert.ToChar(array[i]));
                    }
                }
                if (prefix.ToString() == "") {
                    byte[] trimmed = new byte[array.Length - 10];
                    for (int i = 0; i < array.Length - 10; i++) {
                        trimmed[i] = array[i + 10];
                    }
                    array = trimmed;
                } else {
                    // Without active security, bytes are escaped so that parentheses, backslashes,
                    // '>' and CR cannot end or break a literal string.
                    array = EscapeLiteral(array);
                }
            }
        }
        byte[] result;
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(array.Length + 2)) {
            string delimiters;
            if (IsParsed) {
                delimiters = "";
            } else {
                delimiters = "";
            }
            bool isHex = false;
            // Returns the bytes unchanged unless the document's security is enabled, in which case
            // they come back encrypted and escaped.
            array = this.EncryptBytes(array, document);
            for (int i = 0; i < array.Length; i++) {
                byte b = array[i];
                isHex = (b >= 48 && b <= 57) || (b >= 65 && b <= 70) || (b >= 97 && b <= 102);
            }
            if (IsParsed) {
                if (!isHex) {
                    array = StringToBytes(ToHexString(array));
                } else if (array.Length == Value.Length) {
                    delimiters = "";
                }
            }
            memoryStream.WriteByte((byte)delimiters[0]);
            memoryStream.Write(array, 0, array.Length);
            memoryStream.WriteByte((byte)delimiters[1]);
            result = memoryStream.ToArray();
        }
        return result;
    }

    /// <summary>
    /// Each char keeps only its low 8 bits, so U+0141 becomes 0x41; no escaping is done.
    /// </summary>
    private static byte[] StringToBytes(string text) {
        if (text == null) {
            throw new System.ArgumentNullException("text");
        }
        byte[] array = new byte[text.Length];
        for (int i = 0; i < text.Length; i++) {
            array[i] = (byte)text[i];
        }
        return array;
    }

    /// <summary>
    /// Resolves literal-string escapes: \( \) and \\ give the char, \r \n \t \b \f give control
    /// bytes, and three octal digits give one byte. Any other sequence keeps the backslash, and the
    /// next char is then read as an ordinary char.
    /// </summary>
    private static byte[] UnescapeLiteral(string text) {
        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            if (c != '\\') {
                list.Add((byte)c);
            } else {
                // A lone trailing backslash is kept as byte 0x5C.
                if (i + 1 >= text.Length) {
                    list.Add(92);
                } else {
                    char c2 = text[i + 1];
                    if (c2 == '(' || c2 == ')' || c2 == '\\') {
                        list.Add((byte)c2);
                        i++;
                    } else if (c2 == '\r' || c2 == '\n') {
                        // Only the one char after the backslash is skipped, so in a CR LF pair the
                        // LF is still added.
                        i++;
                    } else if (c2 == 'r') {
                        list.Add(13);
                        i++;
                    } else if (c2 == 'n') {
                        list.Add(10);
                        i++;
                    } else if (c2 == 't') {
                        list.Add(9);
                        i++;
                    } else if (c2 == 'b') {
                        list.Add(8);
                        i++;
                    } else if (c2 == 'f') {
                        list.Add(12);
                        i++;
                    } else if (c2 >= '0' && c2 <= '7') {
                        // Exactly three octal digits, all within the text, are required; "\7x"
                        // keeps the backslash, then adds '7' and 'x' as plain bytes.
                        if (i + 3 < text.Length) {
                            char c3 = text[i + 2];
                            char c4 = text[i + 3];
                            if (c3 >= '0' && c3 <= '7' && c4 >= '0' && c4 <= '7') {
                                // Digits are weighted 64, 8 and 1, so "\101" is 65 ('A') and
                                // "\377" is 255; the byte cast wraps, turning "\777" (511) into
                                // 0xFF.
                                int num = (int)(int.Parse(c2.ToString()) * System.Math.Pow(8.0, 2.0));
                                num += (int)(int.Parse(c3.ToString()) * System.Math.Pow(8.0, 1.0));
                                num += int.Parse(c4.ToString());
                                list.Add((byte)num);
                                i += 3;
                            } else {
                                list.Add(92);
                            }
                        } else {
                            list.Add(92);
                        }
                    } else {
                        list.Add(92);
                    }
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Null gives an empty string; each byte becomes two uppercase hex digits with no separator, so
    /// 0A FF gives "0AFF".
    /// </summary>
    internal static string ToHexString(byte[] bytes) {
        if (bytes == null) {
            return string.Empty;
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < bytes.Length; i++) {
            stringBuilder.AppendFormat("{0:X2}", bytes[i]);
        }
        return stringBuilder.ToString();
    }

    private byte[] EncryptBytes(byte[] bytes, LanvoDex.PdfDocumentBase document) {
        if (bytes == null) {
            throw new System.ArgumentNullException("text");
        }
        if (document != null) {
            LanvoDex.Security.PdfSecurity pdfSecurity = document.Security;
            if (pdfSecurity != null && pdfSecurity.Enabled) {
                // The object number of the document's current saving object is passed to Encrypt
                // with the bytes, so a current saving object has to exist while security is
                // enabled.
                long objectNumber = document.CurrentSavingObj.ObjectNumber;
                bytes = pdfSecurity.Encrypt(objectNumber, bytes, true);
                return EscapeLiteral(bytes);
            }
        }
        return bytes;
    }

    /// <summary>
    /// '(' ')' '&gt;' and '\' get a backslash prefix, and CR becomes "\r"; every other byte, LF
    /// included, passes unchanged, so 28 41 29 becomes 5C 28 41 5C 29.
    /// </summary>
    internal static byte[] EscapeLiteral(byte[] bytes) {
        if (bytes == null) {
            throw new System.ArgumentNullException("text");
        }
        byte[] result;
        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream()) {
            for (int i = 0; i < bytes.Length; i++) {
                byte b = bytes[i];
                if (b == 40 || b == 41 || b == 62 || b == 92) {
                    memoryStream.WriteByte(92);
                    memoryStream.WriteByte(b);
                } else if (b == 13) {
                    memoryStream.WriteByte(92);
                    memoryStream.WriteByte(114);
                } else {
                    memoryStream.WriteByte(b);
                }
            }
            byte[] array = PdfStream.ReadAllBytes(memoryStream);
            result = array;
        }
        return result;
    }

    public byte[] ParseHexBytes(string hex) {
        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>(hex.Length);
        string text = hex;
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            // Letters and digits become nibbles and everything else is skipped; letters past F
            // count as 0, so "4G" yields 0x40.
            if (char.IsLetterOrDigit(c)) {
                byte value = this.HexDigitValue(c);
                list.Add(value);
            }
        }
        return this.CombineNibbles(list);
    }

    private byte HexDigitValue(char digit) {
        byte result;
        if (digit >= '0' && digit <= '9') {
            result = (byte)(digit - '0');
        } else if (digit >= 'A' && digit <= 'F') {
            // '\n' is 10 here, so 'A' maps to 10 and 'F' to 15.
            result = (byte)(digit - 'A' + '\n');
        } else if (digit >= 'a' && digit <= 'f') {
            result = (byte)(digit - 'a' + '\n');
        } else {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Pairs nibbles high then low; an odd last nibble is kept as a high half with a zero low half,
    /// so "ABC" gives AB C0.
    /// </summary>
    private byte[] CombineNibbles(System.Collections.Generic.List<byte> nibbles) {
        System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>(nibbles.Count / 2 + 1);
        byte b = 0;
        bool flag = true;
        foreach (byte current in nibbles) {
            if (flag) {
                b = (byte)(current << 4);
                flag = false;
            } else {
                b += current;
                list.Add(b);
                flag = true;
            }
        }
        if (!flag) {
            list.Add(b);
        }
        return list.ToArray();
    }

    private byte[] BuildBytes() {
        // Text that is not dirty and has any char at or above 0x80 is written as UTF-16; a forced
        // encoding overrides this choice either way.
        bool flag = !this.IsDirty && IsUnicode(stringValue);
        if (ForcedEncoding == PdfString.ForceEncoding.Ascii) {
            flag = false;
        } else if (ForcedEncoding == PdfString.ForceEncoding.Unicode) {
            flag = true;
        }
        return this.ToBytes(flag);
    }

    private byte[] BuildUnescapedBytes() {
        bool flag = !this.IsDirty && IsUnicode(stringValue);
        if (ForcedEncoding == PdfString.ForceEncoding.Ascii) {
            flag = false;
        } else if (ForcedEncoding == PdfString.ForceEncoding.Unicode) {
            flag = true;
        }
        return this.ToUnescapedBytes(flag);
    }

    private byte[] ToBytes(bool unicode) {
        byte[] array;
        if (unicode) {
            // The preamble depends only on the dirty flag, so forcing Unicode on a dirty string
            // gives UTF-16 without FE FF.
            array = ToUnicodeBytes(stringValue, !this.IsDirty);
        } else {
            array = StringToBytes(stringValue);
        }
        return array;
    }

    private byte[] ToUnescapedBytes(bool unicode) {
        byte[] array;
        if (unicode) {
            array = ToUnicodeBytes(stringValue, !this.IsDirty);
        } else {
            array = UnescapeLiteral(stringValue);
        }
        return array;
    }

    public void WriteTo(IDocumentStream stream) {
        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }
        // The stream's document supplies the security settings that decide whether the bytes are
        // encrypted.
        stream.Write(this.GetSecuredBytes(stream.Document));
    }

    /// <summary>
    /// Turns an unparsed string into a parsed one whose Value is the hex text of its built bytes,
    /// so "Hi" becomes "4869"; the Value setter clears the cache and the forced encoding first.
    /// </summary>
    internal void Reparse() {
        if (!IsParsed) {
            byte[] array = this.BuildBytes();
            Value = ToHexString(array);
            parsed = true;
        }
    }

    internal static byte[] ToLatin1Bytes(string text) {
        return StringToBytes(text);
    }

    /// <summary>
    /// Drops the first two chars, then deletes each backslash that comes before '(' ')' CR '&gt;'
    /// or '\'. The bytes are then decoded with the given encoding and written back through ref,
    /// which bypasses the Value setter, so data and the forced encoding stay as they were.
    /// </summary>
    private void UnescapeAndDecode(ref string text, System.Text.Encoding encoding) {
        byte[] array = ToLatin1Bytes(text.Substring(2));
        for (int i = 0; i < array.Length - 1; i++) {
            if (array[i] == 92) {
                byte next = array[i + 1];
                if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92) {
                    for (int j = i; j < array.Length - 1; j++) {
                        array[j] = array[j + 1];
                    }
                    byte[] array2 = new byte[array.Length - 1];
                    System.Buffer.BlockCopy(array, 0, array2, 0, array.Length - 1);
                    array = array2;
                    i--;
                }
            }
        }
        text = encoding.GetString(array, 0, array.Length);
    }

    bool IPdfElement.IsDirect {
        get {
            throw new System.Exception("");
        }
    }

    public void IsUnsupported(StandardSecurityHandler securityHandler, long objectNumber) {
        if (securityHandler == null) {
            return;
        }
        // Later calls return at once, even with a different handler or object number.
        if (encrypted) {
            return;
        }
        encrypted = true;
        Value = BytesToString(this.GetRawBytes());
        if (Value.StartsWith("ï»¿")) {
            int length = Value.Length - 10;
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++) {
                bytes[i] = this.GetRawBytes()[10 + i];
            }
            // The forced encoding is saved because assigning Value resets it when the text
            // changes.
            ForceEncoding forceEncoding = this.ForcedEncoding;
            Value = BytesToString(securityHandler.ComputeObjectKey(objectNumber, bytes, false));
            // data is rebuilt from the new text, one byte per char, so GetRawBytes returns the
            // transformed bytes rather than the old cache.
            data = ToLatin1Bytes(this.Value);
            this.ForcedEncoding = forceEncoding;
        } else {
            string a = BytesToString(securityHandler.ComputeObjectKey(objectNumber, this.GetRawBytes(), false));
            // The handler's result replaces Value only when both it and the current Value are
            // non-empty.
            if (a != string.Empty && Value != string.Empty) {
                ForceEncoding forceEncoding = this.ForcedEncoding;
                Value = a;
                this.ForcedEncoding = forceEncoding;
            }
        }
        // The two preambles, FF FE for little-endian and FE FF for big-endian UTF-16, are turned
        // into two-char strings so they can be compared with the start of Value.
        byte[] bytes1 = System.Text.Encoding.Unicode.GetPreamble();
        string b = BytesToString(bytes1);
        byte[] bytes2 = System.Text.Encoding.BigEndianUnicode.GetPreamble();
        string b2 = BytesToString(bytes2);
        // A value shorter than two chars cannot start with either mark and is left as it is.
        if (Value.Length <= 1) {
            return;
        }
        if (Value.Substring(0, 2).Equals(b)) {
            // stringValue is passed by ref, so the decoded text replaces Value directly.
            this.UnescapeAndDecode(ref stringValue, System.Text.Encoding.Unicode);
        } else if (Value.Substring(0, 2).Equals(b2)) {
            this.UnescapeAndDecode(ref stringValue, System.Text.Encoding.BigEndianUnicode);
        }
    }

    /// <summary>
    /// None lets IsUnicode decide in BuildBytes; Ascii forces one byte per char; Unicode forces
    /// UTF-16 output and lets DecodeValue honour an FE FF marker.
    /// </summary>
    internal enum ForceEncoding : int {
        None,
        Ascii,
        Unicode
    }

    private enum SourceType : int {
        StringValue,
        ByteBuffer
    }
}
