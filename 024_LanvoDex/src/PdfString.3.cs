/*
 * Represents a PDF string object that holds a text value plus a lazily cached byte form, and
 * writes itself either as a literal in parentheses or as hex digits in angle brackets. The
 * constructors fill the value, and sometimes the cached bytes, from plain text, hex text or raw
 * bytes, and they detect a leading UTF-16 big-endian byte order mark. ObtainBytes picks the byte
 * form from IsUnicode, OmitByteOrderMark and Encode. Save calls PdfEncode, which escapes or
 * hex-encodes those bytes and passes them through EncryptIfNeeded. Enable runs the stored bytes
 * through a security handler once, guarded by the decrypted flag. Setting Value clears both the
 * cached bytes and Encode.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using LanvoDex;
using LanvoDex.IO;

internal class PdfString : PdfObject2, IToggleSink
{
    public const string EmptyParentheses = "()";

    public const string EmptyAngleBrackets = "<>";

    private const string HexFormat = "{0:X2}";

    private bool isHex;

    private string value;

    /// <summary>
    /// Cache for the Bytes property. It is filled on first read and set to null by the Value
    /// setter, so it never outlives the text it was built from.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// When true, ObtainBytes skips Unicode detection and writes no FE FF preamble even if Encode
    /// forces Unicode. The property setter ignores changes once the string is hex.
    /// </summary>
    private bool omitByteOrderMark;

    private PdfString.ForceEncoding encoding;

    private bool decrypted;

    private LanvoDex.IO.PrimitiveStatus status;

    private bool isCompressed;

    private int position;

    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            // Assigning a new text invalidates the cached bytes and resets Encode to None. Code
            // that must keep a forced encoding, such as Enable, saves Encode before the assignment
            // and restores it afterwards.
            this.value = value;
            this.data = null;
            this.Encode = PdfString.ForceEncoding.None;
        }
    }

    internal bool IsHex
    {
        get
        {
            return this.isHex;
        }
    }

    internal bool OmitByteOrderMark
    {
        get
        {
            return this.omitByteOrderMark;
        }
        set
        {
            // Hex strings keep their current flag, because their bytes come from hex digits rather
            // than from encoding the text.
            if (!this.isHex)
            {
                this.omitByteOrderMark = value;
            }
        }
    }

    internal PdfString.ForceEncoding Encode
    {
        get
        {
            return this.encoding;
        }
        set
        {
            this.encoding = value;
        }
    }

    public bool IsDecrypted
    {
        get
        {
            return this.decrypted;
        }
    }

    internal byte[] Bytes
    {
        get
        {
            // The bytes are computed once per value. A later Value assignment sets data to null,
            // which forces a rebuild on the next read.
            if (this.data == null)
            {
                this.data = this.ObtainBytes();
            }
            return this.data;
        }
    }

    internal byte[] EncodedBytes
    {
        get
        {
            // Unlike Bytes, this is rebuilt on every read and never cached. In the non-Unicode
            // case it goes through Unescape rather than the raw character-to-byte copy.
            return this.ObtainEncodedBytes();
        }
    }

    public string DecodedValue
    {
        get
        {
            // This branch applies only when the text begins with the characters U+00FE U+00FF (the
            // UTF-16BE byte order mark held one byte per char) and Encode is Unicode. For example,
            // chars FE FF 00 41 decode to "A".
            if (this.Value.Length >= 2 && this.Value[0] == 254 && this.Value[1] == 255 && this.Encode == PdfString.ForceEncoding.Unicode)
            {
                byte[] bytes = new byte[this.Value.Length - 2];
                for (int i = 0; i < this.Value.Length - 2; i++)
                {
                    // Each char is assumed to hold a single byte, so casting to byte keeps only
                    // its low eight bits.
                    bytes[i] = (byte)this.Value[i + 2];
                }
                return Encoding.BigEndianUnicode.GetString(bytes);
            }
            if (this.Encode == PdfString.ForceEncoding.ASCII)
            {
                GlyphEncodingTables.GetEncodingMap(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).toa(this.Value, this.IsHex);
                return string.Empty;
            }
            // With Encode set to None or Unicode but no leading mark, the stored text is returned
            // unchanged.
            return this.Value;
        }
    }

    public LanvoDex.IO.PrimitiveStatus Status
    {
        get
        {
            return this.status;
        }
        set
        {
            this.status = value;
        }
    }

    public bool IsCompressed
    {
        get
        {
            return this.isCompressed;
        }
        set
        {
            this.isCompressed = value;
        }
    }

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public PdfString()
    {
    }

    public PdfString(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        // A leading U+FEFF character is dropped and data is left null, so Bytes later derives the
        // byte form from the remaining text through ObtainBytes.
        if (value.Length > 0 && value[0] == '\uFEFF')
        {
            this.value = value.Substring(1);
            return;
        }
        this.value = value;
        // Otherwise the cache is filled at once with the low byte of each char, for example "Ab"
        // gives 0x41 0x62.
        this.data = PdfString.GetAsciiBytes(value);
    }

    public PdfString(string value, bool hex)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        // When hex is true the text is kept as given. When hex is false and the text is non-empty,
        // it is parsed as hex digits below. Either way isHex ends up true.
        if (hex)
        {
            this.value = value;
        }
        else if (value == string.Empty)
        {
            this.value = value;
        }
        else
        {
            this.data = this.HexToBytes(value);
            // A non-empty input with no letters or digits, such as "  ", yields no bytes, so the
            // original text is kept.
            if (this.data.Length == 0)
            {
                this.value = value;
            }
            else if (this.data.Length > 1 && this.data[0] == 254 && this.data[1] == 255)
            {
                // Bytes FE FF open a UTF-16BE payload, so the two mark bytes are skipped and the
                // rest is decoded. For example "FEFF0041" becomes "A".
                this.value = Encoding.BigEndianUnicode.GetString(this.data, 2, this.data.Length - 2);
            }
            else
            {
                this.value = PdfString.ByteToString(this.data);
                // Any other bytes become one char per byte, and Encode is forced to ASCII so
                // ObtainBytes later writes them back one byte each.
                this.Encode = PdfString.ForceEncoding.ASCII;
            }
        }
        this.isHex = true;
    }

    public PdfString(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        this.data = data;
        // The mark test needs more than two bytes, so an input of exactly FE FF is kept as the two
        // chars U+00FE U+00FF rather than decoded to an empty string.
        if (this.data == null || this.data.Length <= 2 || this.data[0] != 254 || this.data[1] != 255)
        {
            this.value = PdfString.ByteToString(this.data);
        }
        else
        {
            this.value = Encoding.BigEndianUnicode.GetString(this.data, 2, this.data.Length - 2);
        }
        this.isHex = true;
    }

    public static string ByteToString(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        // Converts every byte of the buffer, mapping each byte value to the char with the same
        // code.
        return PdfString.ByteToString(data, data.Length);
    }

    internal static string ByteToString(byte[] data, int length)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        if (length > data.Length)
        {
            // Because length is checked only against the buffer size, a prefix of the buffer can
            // be turned into text without copying it first.
            throw new System.ArgumentOutOfRangeException("length", "The length exceeds the buffer size.");
        }
        char[] array = new char[length];
        for (int i = 0; i < length; i++)
        {
            array[i] = (char)data[i];
        }
        return new string(array);
    }

    public static bool IsUnicode(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        // UTF-8 uses one byte per char only for chars below U+0080, so the counts differ exactly
        // when some char is outside that range. For example "é" takes 2 bytes for 1 char, which
        // makes the result true.
        return Encoding.UTF8.GetByteCount(value) != value.Length;
    }

    public static byte[] ToUnicodeArray(string value, bool addPreamble)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        int num = Encoding.BigEndianUnicode.GetByteCount(value);
        byte[] array = null;
        int num2 = 0;
        if (addPreamble)
        {
            // The preamble of Encoding.BigEndianUnicode is FE FF. It is copied to the front of the
            // buffer, and the text is encoded after it, starting at offset num2.
            array = Encoding.BigEndianUnicode.GetPreamble();
            num2 = array.Length;
            num += num2;
        }
        byte[] result = new byte[num];
        if (addPreamble)
        {
            array.CopyTo(result, 0);
        }
        // For example "A" with addPreamble gives FE FF 00 41, and without it gives 00 41.
        System.Text.Encoding.BigEndianUnicode.GetBytes(value, 0, value.Length, result, num2);
        return result;
    }

    public static string FromDate(System.DateTime dateTime)
    {
        // The time is converted to UTC first. In a .NET custom format string the "/" and ":"
        // symbols become the current culture's date and time separators, so the output depends on
        // culture.
        return dateTime.ToUniversalTime().ToString("dd/MM/yyyy HH:mm:ss.fff");
    }

    internal static int ByteCompare(PdfString first, PdfString second)
    {
        // Both sides use the cached Bytes, so comparing strings may fill their data caches.
        byte[] array = first.Bytes;
        byte[] array2 = second.Bytes;
        int num = System.Math.Min(array.Length, array2.Length);
        int num2 = 0;
        for (int i = 0; i < num; i++)
        {
            byte b = array[i];
            byte b2 = array2[i];
            // The bytes are compared as unsigned values, and the first difference decides the
            // result. For example 0x41 0x42 against 0x41 0x43 gives -1.
            num2 = (int)(b - b2);
            if (num2 != 0)
            {
                break;
            }
        }
        if (num2 == 0)
        {
            // When one array is a prefix of the other, the shorter one sorts first. For example
            // "AB" against "ABC" gives -1, and equal arrays give 0.
            num2 = array.Length - array2.Length;
        }
        return num2;
    }

    public static implicit operator PdfString(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        // Goes through the single-argument constructor, so a leading U+FEFF is stripped in the
        // same way.
        PdfString result = new PdfString(value);
        return result;
    }

    internal byte[] PdfEncode(LanvoDex.PdfDocumentBase document)
    {
        byte[] array;
        if (this.IsHex)
        {
            // For a hex string with cached bytes, each byte becomes two uppercase hex digits, so
            // 0x12 0xAB becomes "12AB". Without cached bytes, the stored text is written as is.
            if (this.data != null)
            {
                array = PdfString.GetAsciiBytes(PdfString.BytesToHex(this.data));
            }
            else
            {
                array = PdfString.GetAsciiBytes(this.Value);
            }
        }
        else
        {
            array = this.ObtainBytes();
            // The document may be null, and in that case the security branch is skipped.
            LanvoDex.Security.PdfSecurity security = document != null ? document.Security : null;
            if (security != null && security.Enabled)
            {
                if (this.value.StartsWith("()"))
                {
                    // Replace removes every "()" in the text, not only the leading one. The bytes
                    // are then rebuilt from the shortened value.
                    this.value = this.value.Replace("()", "");
                    array = this.ObtainBytes();
                }
            }
            else
            {
                StringBuilder prefix = new StringBuilder();
                if (array.Length > 10)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        prefix.Append(System.Convert.ToChar(array[i]));
                    }
                }
                if (prefix.ToString() == "()")
                {
                    byte[] stripped = new byte[array.Length - 10];
                    for (int j = 0; j < array.Length - 10; j++)
                    {
                        stripped[j] = array[j + 10];
                    }
                    array = stripped;
                }
                else
                {
                    // Without security, literal bytes get backslash escapes here. With security
                    // enabled, the escaping happens inside EncryptIfNeeded after dpz instead.
                    array = PdfString.EscapeSymbols(array);
                }
            }
        }
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream(array.Length + 2))
        {
            string delimiters = this.IsHex ? PdfString.EmptyAngleBrackets : PdfString.EmptyParentheses;
            bool hexDigits = false;
            // Runs after escaping and before the hex check, so the check below sees the bytes as
            // they will be written.
            array = this.EncryptIfNeeded(array, document);
            for (int k = 0; k < array.Length; k++)
            {
                byte b = array[k];
                // Tests for ASCII 0-9, A-F and a-f. The loop stops at the first byte outside that
                // set, so hexDigits is true only if every byte is a hex digit. An empty array
                // leaves it false.
                hexDigits = (b >= 48 && b <= 57) || (b >= 65 && b <= 70) || (b >= 97 && b <= 102);
                if (!hexDigits)
                {
                    break;
                }
            }
            if (this.IsHex)
            {
                if (hexDigits)
                {
                    if (array.Length == this.Value.Length)
                    {
                        delimiters = PdfString.EmptyAngleBrackets;
                    }
                }
                else
                {
                    // A hex string whose bytes are not all hex digits is written as the hex text
                    // of those bytes, so the angle-bracket form holds only digits.
                    array = PdfString.GetAsciiBytes(PdfString.BytesToHex(array));
                }
            }
            // The output is the opening delimiter, the bytes, then the closing delimiter. For
            // example a literal a(b becomes (a\(b).
            memoryStream.WriteByte((byte)delimiters[0]);
            memoryStream.Write(array, 0, array.Length);
            memoryStream.WriteByte((byte)delimiters[1]);
            result = memoryStream.ToArray();
        }
        return result;
    }

    private static byte[] GetAsciiBytes(string value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        byte[] array = new byte[value.Length];
        for (int i = 0; i < value.Length; i++)
        {
            // Chars above U+00FF lose their high bits in the cast. For example U+0100 becomes
            // 0x00.
            array[i] = (byte)value[i];
        }
        return array;
    }

    private static byte[] Unescape(string text)
    {
        List<byte> list = new List<byte>();
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            if (c != '\\')
            {
                list.Add((byte)c);
            }
            else if (i + 1 >= text.Length)
            {
                // A backslash at the very end of the text is kept as a literal backslash.
                list.Add(92);
            }
            else
            {
                char c2 = text[i + 1];
                switch (c2)
                {
                    case 'f':
                        list.Add(12);
                        i++;
                        break;
                    case 'r':
                        list.Add(13);
                        i++;
                        break;
                    case 'n':
                        list.Add(10);
                        i++;
                        break;
                    case 't':
                        list.Add(9);
                        i++;
                        break;
                    case 'b':
                        list.Add(8);
                        i++;
                        break;
                    case '\\':
                        list.Add(92);
                        i++;
                        break;
                    case '(':
                        list.Add(40);
                        i++;
                        break;
                    case ')':
                        list.Add(41);
                        i++;
                        break;
                    case '\r':
                    case '\n':
                        // A backslash followed by CR or LF drops both characters, which joins a
                        // line continued across a break.
                        i++;
                        break;
                    default:
                        // An octal escape is taken only when three octal digits follow the
                        // backslash. Otherwise the backslash is kept, and the next character is
                        // read normally on the following pass.
                        if (c2 < '0' || c2 > '7' || i + 3 >= text.Length)
                        {
                            list.Add(92);
                            break;
                        }
                        char c3 = text[i + 2];
                        char c4 = text[i + 3];
                        if (c3 < '0' || c3 > '7' || c4 < '0' || c4 > '7')
                        {
                            list.Add(92);
                            break;
                        }
                        // The three digits are combined in base 8. For example \101 gives 1*64 +
                        // 0*8 + 1 = 65, which is 'A'. The value \777 is 511, which wraps to 255 in
                        // the byte cast.
                        int num = (int)(int.Parse(c2.ToString()) * System.Math.Pow(8.0, 2.0));
                        num += (int)(int.Parse(c3.ToString()) * System.Math.Pow(8.0, 1.0));
                        num += int.Parse(c4.ToString());
                        list.Add((byte)num);
                        // This skips the three digits. Together with the i++ at the end of the
                        // loop, the whole four-character escape is consumed.
                        i += 3;
                        break;
                }
            }
            i++;
        }
        return list.ToArray();
    }

    internal static string BytesToHex(byte[] data)
    {
        if (data == null)
        {
            // A null buffer gives an empty string rather than an exception.
            return string.Empty;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            stringBuilder.AppendFormat("{0:X2}", data[i]);
        }
        return stringBuilder.ToString();
    }

    private byte[] EncryptIfNeeded(byte[] data, LanvoDex.PdfDocumentBase document)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("security");
        }
        LanvoDex.Security.PdfSecurity pdfSecurity;
        if (document != null)
        {
            pdfSecurity = document.Security;
        }
        else
        {
            pdfSecurity = null;
        }
        LanvoDex.Security.PdfSecurity pdfSecurity2 = pdfSecurity;
        // Without a document or with security disabled, the bytes are returned unchanged, so
        // PdfEncode's earlier escaping stands alone.
        if (pdfSecurity2 == null || !pdfSecurity2.Enabled)
        {
            return data;
        }
        long alzz = document.CurrentSavingObj.alzz;
        data = pdfSecurity2.dpz(alzz, data, true);
        // The output of dpz can contain any byte value, so it is escaped again to keep delimiters
        // and backslashes from ending the literal early.
        return PdfString.EscapeSymbols(data);
    }

    internal static byte[] EscapeSymbols(byte[] data)
    {
        if (data == null)
        {
            throw new System.ArgumentNullException("buffer");
        }
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            int num = 0;
            while (num < data.Length)
            {
                byte b = data[num];
                // Backslash, both parentheses and '>' are prefixed with a backslash. A carriage
                // return is written as the two characters \r, so it is not lost to line-ending
                // changes.
                if (b == 92 || b == 40 || b == 41 || b == 62)
                {
                    memoryStream.WriteByte(92);
                    memoryStream.WriteByte(b);
                }
                else if (b == 13)
                {
                    memoryStream.WriteByte(92);
                    memoryStream.WriteByte(114);
                }
                else
                {
                    memoryStream.WriteByte(b);
                }
                num++;
            }
            result = PdfStream.ReadAllBytes(memoryStream);
        }
        return result;
    }

    public byte[] HexToBytes(string value)
    {
        List<byte> list = new List<byte>(value.Length);
        char[] array = value.ToCharArray();
        int i = 0;
        while (i < array.Length)
        {
            char c = array[i];
            byte item;
            // Every letter or digit is passed to ParseHexDigit, not only hex digits. Letters such
            // as 'G' become a 0 nibble, while spaces and punctuation are skipped.
            if (char.IsLetterOrDigit(c))
            {
                item = this.ParseHexDigit(c);
                list.Add(item);
            }
            i++;
        }
        return this.CombineNibbles(list);
    }

    private byte ParseHexDigit(char digit)
    {
        byte result;
        if (digit >= '0' && digit <= '9')
        {
            result = (byte)(digit - '0');
        }
        else if (digit >= 'A' && digit <= 'F')
        {
            // Letters map to 10 through 15, with '\n' serving as the value 10. For example 'C'
            // gives 2 + 10 = 12.
            result = (byte)(digit - 'A' + '\n');
        }
        else if (digit >= 'a' && digit <= 'f')
        {
            result = (byte)(digit - 'a' + '\n');
        }
        else
        {
            // Any other character becomes 0. HexToBytes only passes letters and digits here.
            result = 0;
        }
        return result;
    }

    private byte[] CombineNibbles(System.Collections.Generic.List<byte> nibbles)
    {
        byte b = 0;
        bool flag = true;
        List<byte> list = new List<byte>(nibbles.Count / 2 + 1);
        using (List<byte>.Enumerator enumerator = nibbles.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                byte value = enumerator.Current;
                if (flag)
                {
                    // The first nibble of each pair goes into the high four bits, and the second
                    // nibble is added as the low four bits.
                    b = (byte)(value << 4);
                    flag = false;
                }
                else
                {
                    b += value;
                    list.Add(b);
                    flag = true;
                }
            }
        }
        if (!flag)
        {
            // An odd count leaves a final nibble in the high half. For example the nibbles of
            // "ABC" give 0xAB, 0xC0.
            list.Add(b);
        }
        return list.ToArray();
    }

    private byte[] ObtainBytes()
    {
        bool flag;
        // The Unicode choice is made in this order: automatic detection unless OmitByteOrderMark
        // is set, then Encode overrides it, with ASCII forcing single bytes and Unicode forcing
        // UTF-16BE.
        if (!this.OmitByteOrderMark)
        {
            flag = PdfString.IsUnicode(this.value);
        }
        else
        {
            flag = false;
        }
        if (this.Encode == PdfString.ForceEncoding.ASCII)
        {
            flag = false;
        }
        else if (this.Encode == PdfString.ForceEncoding.Unicode)
        {
            flag = true;
        }
        return this.ObtainBytes(flag);
    }

    private byte[] ObtainEncodedBytes()
    {
        bool flag;
        if (!this.OmitByteOrderMark)
        {
            flag = PdfString.IsUnicode(this.value);
        }
        else
        {
            flag = false;
        }
        if (this.Encode == PdfString.ForceEncoding.ASCII)
        {
            flag = false;
        }
        else if (this.Encode == PdfString.ForceEncoding.Unicode)
        {
            flag = true;
        }
        return this.ObtainEncodedBytes(flag);
    }

    private byte[] ObtainBytes(bool unicode)
    {
        byte[] result;
        if (unicode)
        {
            // The FE FF preamble is written only when OmitByteOrderMark is false.
            result = PdfString.ToUnicodeArray(this.value, !this.OmitByteOrderMark);
        }
        else
        {
            result = PdfString.GetAsciiBytes(this.value);
        }
        return result;
    }

    private byte[] ObtainEncodedBytes(bool unicode)
    {
        byte[] result;
        if (unicode)
        {
            result = PdfString.ToUnicodeArray(this.value, !this.OmitByteOrderMark);
        }
        else
        {
            // The non-Unicode form reads backslash escapes in the stored text, so "\\(" yields the
            // single byte '('.
            result = PdfString.Unescape(this.value);
        }
        return result;
    }

    public void Save(IPdfWriter writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("data");
        }
        // The writer supplies the document that PdfEncode uses for its security checks, and
        // receives the finished delimited bytes.
        writer.__n4e07408562bedb8b60ce05c1(this.PdfEncode(writer.__nef2d127de37b942baad06145()));
    }

    internal void ToHex()
    {
        if (!this.IsHex)
        {
            byte[] buffer = this.ObtainBytes();
            // Assigning Value clears data and Encode, so the string from then on holds the
            // uppercase hex text. For example "AB" becomes "4142". isHex is set last so that
            // PdfEncode writes it in angle brackets.
            this.Value = PdfString.BytesToHex(buffer);
            this.isHex = true;
        }
    }

    internal static byte[] ToByteArray(string value)
    {
        return PdfString.GetAsciiBytes(value);
    }

    private void RemoveEscapes(ref string text, System.Text.Encoding textEncoding)
    {
        // The first two characters are skipped; they hold the byte order mark that Enable matched
        // before calling this.
        string value = text.Substring(2);
        byte[] array = PdfString.ToByteArray(value);
        int num = 0;
        while (num < array.Length - 1)
        {
            if (array[num] == 92)
            {
                byte next = array[num + 1];
                // A backslash is removed when it precedes '(', ')', CR, '>' or another backslash,
                // which are the bytes that EscapeSymbols escapes.
                if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92)
                {
                    for (int i = num; i < array.Length - 1; i++)
                    {
                        array[i] = array[i + 1];
                    }
                    byte[] shorter = new byte[array.Length - 1];
                    System.Buffer.BlockCopy(array, 0, shorter, 0, array.Length - 1);
                    array = shorter;
                    // Together with the num++ below, this makes the loop examine the same index
                    // again, which now holds the formerly escaped byte.
                    num--;
                }
            }
            num++;
        }
        text = textEncoding.GetString(array, 0, array.Length);
    }

    bool IToggleSink.IsEnabled
    {
        get
        {
            // Every read of this member throws.
            throw new System.Exception("PdfString does not manage document's memory");
        }
    }

    public void Enable(PdfSecurityHandler securityHandler, long objectNumber)
    {
        // The method runs at most once per instance, because decrypted is set before any work. A
        // null handler leaves the flag false, so a later call with a handler still runs.
        if (securityHandler == null || this.decrypted)
        {
            return;
        }
        this.decrypted = true;
        // Bytes is read before the setter runs, and the setter then clears data. Later reads of
        // Bytes are therefore rebuilt from this new value, with Encode reset to None.
        this.Value = PdfString.ByteToString(this.Bytes);
        if (this.Value.StartsWith("()"))
        {
            int num = this.Value.Length - 10;
            byte[] array2 = new byte[num];
            for (int i = 0; i < num; i++)
            {
                array2[i] = this.Bytes[10 + i];
            }
            // Encode is saved because the Value assignment below resets it, and it is put back
            // right after.
            PdfString.ForceEncoding forceEncoding = this.Encode;
            this.Value = PdfString.ByteToString(securityHandler.ComputeObjectKey(objectNumber, array2, false));
            this.data = PdfString.ToByteArray(this.Value);
            this.Encode = forceEncoding;
        }
        else
        {
            string text = PdfString.ByteToString(securityHandler.ComputeObjectKey(objectNumber, this.Bytes, false));
            // The value is replaced only when both the handler's result and the current value are
            // non-empty. Otherwise the value from the bytes stays.
            if (text != string.Empty && this.Value != string.Empty)
            {
                PdfString.ForceEncoding forceEncoding = this.Encode;
                this.Value = text;
                this.Encode = forceEncoding;
            }
        }
        // Preambles from Encoding.Unicode (FF FE) and Encoding.BigEndianUnicode (FE FF) are turned
        // into two-char strings, so they can be compared with the start of the value.
        byte[] preamble = Encoding.Unicode.GetPreamble();
        string value = PdfString.ByteToString(preamble);
        byte[] preamble2 = Encoding.BigEndianUnicode.GetPreamble();
        string value2 = PdfString.ByteToString(preamble2);
        if (this.Value.Length > 1)
        {
            if (this.Value.Substring(0, 2).Equals(value))
            {
                // A little-endian mark means the text is decoded as UTF-16LE, and the return skips
                // the big-endian test.
                this.RemoveEscapes(ref this.value, Encoding.Unicode);
                return;
            }
            if (this.Value.Substring(0, 2).Equals(value2))
            {
                this.RemoveEscapes(ref this.value, Encoding.BigEndianUnicode);
            }
        }
    }

    /// <summary>
    /// None lets ObtainBytes detect Unicode from the text. ASCII forces one byte per char. Unicode
    /// forces UTF-16BE, and DecodedValue also requires it to decode a marked value.
    /// </summary>
    internal enum ForceEncoding
    {
        None,
        ASCII,
        Unicode
    }

    private enum SourceType
    {
        StringValue,
        ByteBuffer
    }
}
