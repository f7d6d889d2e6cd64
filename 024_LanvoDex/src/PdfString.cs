/*
 * Models a PDF string object that keeps its value as text plus an optional byte cache. It writes
 * the value either as a literal in parentheses or as hex in angle brackets, and the isInitialized
 * flag picks the form. The string constructor leaves that flag false, so the string is a literal.
 * The raw/hex constructor, the byte-array constructor and Normalize set it, so the string is hex.
 * Bytes are built lazily from the text, either one byte per char or as UTF-16BE, chosen by
 * non-ASCII content, the sealed flag and the ForceEncoding mode. SerializeFor and Attach turn
 * these bytes into escaped, optionally secured output, while Decrypt reverses the security step
 * once per instance and then decodes text that starts with a byte-order mark.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

internal class PdfString : IStatusHolder, IReencodable
{
    public const string ParenthesesPair = "()";

    public const string AngleBrackets = "<>";

    /// <summary>
    /// Two uppercase hex digits per byte, so 0x0A becomes "0A" and 255 becomes "FF".
    /// </summary>
    private const string HexFormat = "{0:X2}";

    /// <summary>
    /// Ten-character prefix: SerializeFor cuts it off unsecured output instead of escaping, and
    /// Decrypt processes only the bytes after it.
    /// </summary>
    private const string MarkerPrefix = "[PREFIX00]";

    /// <summary>
    /// True selects the hex form with angle brackets; once set, SetSealed no longer changes
    /// isSealed.
    /// </summary>
    private bool isInitialized;

    private string text;

    /// <summary>
    /// Byte form of the value; cleared by WriteText when the text changes and rebuilt lazily by
    /// GetCachedBytes.
    /// </summary>
    private byte[] cachedBytes;

    /// <summary>
    /// When true, non-ASCII text is not switched to UTF-16 automatically, and UTF-16 output omits
    /// the FE FF mark.
    /// </summary>
    private bool isSealed;

    private ForceEncoding encodingMode;

    /// <summary>
    /// Set by Decrypt so its work runs at most once per instance.
    /// </summary>
    private bool isReencoded;

    private LanvoDex.IO.PrimitiveStatus status;

    private bool isModified;

    private int priority;

    public string ReadText()
    {
        return text;
    }

    public void WriteText(string value)
    {
        // Assigning the same text keeps the cache and mode. A different value drops the cached
        // bytes and resets the mode to None, so a caller that wants to keep a mode must set it
        // again afterwards, as Decrypt does.
        if (value != text)
        {
            text = value;
            cachedBytes = null;
            this.SetEncodingMode(ForceEncoding.None);
        }
    }

    internal bool IsInitialized()
    {
        return isInitialized;
    }

    internal bool IsSealed()
    {
        return isSealed;
    }

    internal void SetSealed(bool value)
    {
        // Takes effect only before the string is in hex form; after the byte or raw/hex
        // constructor, or after Normalize, the call is ignored.
        if (!isInitialized)
        {
            isSealed = value;
        }
    }

    internal ForceEncoding GetEncodingMode()
    {
        return encodingMode;
    }

    internal void SetEncodingMode(ForceEncoding value)
    {
        encodingMode = value;
    }

    public bool IsReencoded()
    {
        return isReencoded;
    }

    bool IReencodable.IsReencoded()
    {
        return this.IsReencoded();
    }

    internal byte[] GetCachedBytes()
    {
        if (cachedBytes == null)
        {
            // Built from the current text using the automatic or forced encoding choice of
            // ToRawBytes.
            cachedBytes = this.ToRawBytes();
        }
        return cachedBytes;
    }

    internal byte[] GetBytes()
    {
        // Not cached, unlike GetCachedBytes; for single-byte text it also decodes literal
        // backslash escapes, so the chars \( yield the single byte 40.
        return this.ToUnescapedBytes();
    }

    public string DecodeText()
    {
        string result;
        // Unicode text is stored with the FE FF mark as its first two chars, each char holding one
        // byte. The chars after the mark are packed back into bytes and decoded as UTF-16BE, so
        // chars FE FF 00 41 give "A".
        if (ReadText().Length >= 2 && ReadText()[0] == 254 && ReadText()[1] == 255 && GetEncodingMode() == ForceEncoding.Unicode)
        {
            byte[] array = new byte[ReadText().Length - 2];
            int num = 0;
            while (num < ReadText().Length - 2)
            {
                array[num] = (byte)ReadText()[num + 2];
                num++;
            }
            result = Encoding.BigEndianUnicode.GetString(array);
        }
        else if (GetEncodingMode() == ForceEncoding.ASCII)
        {
            // In ASCII mode the result comes from the WinAnsiEncoding helper, given the stored
            // text and the hex-form flag.
            result = NamedActionBase.ᜀ(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).ᜀ(ReadText(), this.IsInitialized());
        }
        else
        {
            result = ReadText();
        }
        return result;
    }

    /// <summary>
    /// Status, the modified flag and priority are plain stored values exposed through
    /// IStatusHolder; nothing else in this class reads them.
    /// </summary>
    public LanvoDex.IO.PrimitiveStatus GetStatus()
    {
        return status;
    }

    LanvoDex.IO.PrimitiveStatus IStatusHolder.IntValue()
    {
        return this.GetStatus();
    }

    public void Status(LanvoDex.IO.PrimitiveStatus value)
    {
        status = value;
    }

    public bool IsModified()
    {
        return isModified;
    }

    bool IStatusHolder.IsFlagged()
    {
        return this.IsModified();
    }

    public void SetModified(bool value)
    {
        isModified = value;
    }

    void IStatusHolder.IsFlagged(bool value)
    {
        this.SetModified(value);
    }

    public int GetLevel()
    {
        return priority;
    }

    int IStatusHolder.Priority()
    {
        return this.GetLevel();
    }

    public void Priority(int value)
    {
        priority = value;
    }

    public PdfString()
    {
    }

    public PdfString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // A leading U+FEFF is dropped and the cache left empty, so bytes are later built from the
        // remaining text. Otherwise the cache holds the low byte of each char.
        if (value.Length > 0 && value[0] == '\ufeff')
        {
            text = value.Substring(1);
        }
        else
        {
            text = value;
            cachedBytes = StringToBytes(value);
        }
    }

    public PdfString(string value, bool isRaw)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // With isRaw the value becomes the text as given, and an empty value is also kept as is.
        // Any other value is read as hex digits.
        if (isRaw)
        {
            text = value;
        }
        else if (value == string.Empty)
        {
            text = value;
        }
        else
        {
            // EncodeText packs hex digits into bytes and ignores spaces, so "FE FF 00 41" gives FE
            // FF 00 41, which then decodes as UTF-16BE to "A".
            cachedBytes = EncodeText(value);
            if (cachedBytes.Length != 0)
            {
                if (cachedBytes.Length >= 2 && cachedBytes[0] == 254 && cachedBytes[1] == 255)
                {
                    text = Encoding.BigEndianUnicode.GetString(cachedBytes, 2, cachedBytes.Length - 2);
                }
                else
                {
                    // Non-Unicode hex becomes one char per byte. The ASCII mode keeps later byte
                    // builds single-byte, even for chars above 0x7F.
                    text = BytesToString(cachedBytes);
                    this.SetEncodingMode(ForceEncoding.ASCII);
                }
            }
            else
            {
                // No letter or digit was found, so the value is kept as text.
                text = value;
            }
        }
        // Every path of this constructor, the raw one included, puts the string in hex form.
        isInitialized = true;
    }

    public PdfString(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        cachedBytes = value;
        // The mark is honoured only when at least one byte follows it, so a lone FE FF pair stays
        // as two chars instead of decoding to an empty string.
        if (cachedBytes != null && cachedBytes.Length > 2 && cachedBytes[0] == 254 && cachedBytes[1] == 255)
        {
            text = Encoding.BigEndianUnicode.GetString(cachedBytes, 2, cachedBytes.Length - 2);
        }
        else
        {
            text = BytesToString(cachedBytes);
        }
        isInitialized = true;
    }

    public static string BytesToString(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // Maps each of the first length bytes to the char with the same code, so 0xE9 becomes
        // U+00E9; StringToBytes reverses this for chars up to 0xFF.
        return DecodeBytes(value, value.Length);
    }

    internal static string DecodeBytes(byte[] buffer, int length)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("buffer");
        }
        if (length > buffer.Length)
        {
            throw new ArgumentOutOfRangeException("length", "The length exceeds the buffer size.");
        }
        char[] array = new char[length];
        int num = 0;
        int num2 = length;
        while (num < num2)
        {
            array[num] = (char)buffer[num];
            num++;
        }
        return new string(array);
    }

    public static bool NeedsUnicode(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // Any char outside ASCII takes more than one UTF-8 byte, so the counts differ. For
        // example, "é" gives 2 bytes for 1 char and returns true.
        return !(Encoding.UTF8.GetByteCount(value) == value.Length);
    }

    public static byte[] EncodeBytes(string value, bool addPreamble)
    {
        if (value == null)
        {
            throw new ArgumentNullException("x");
        }
        // UTF-16BE uses two bytes per char. With the preamble the FE FF mark comes first, so "A"
        // becomes FE FF 00 41.
        int num = Encoding.BigEndianUnicode.GetByteCount(value);
        byte[] preamble = null;
        int num2 = 0;
        if (addPreamble)
        {
            preamble = Encoding.BigEndianUnicode.GetPreamble();
            num2 = preamble.Length;
            num += num2;
        }
        byte[] result = new byte[num];
        if (addPreamble)
        {
            preamble.CopyTo(result, 0);
        }
        Encoding.BigEndianUnicode.GetBytes(value, 0, value.Length, result, num2);
        return result;
    }

    public static string FormatDate(DateTime value)
    {
        // The value is converted to UTC first, so the fixed +00'00' offset in the pattern matches
        // the time written.
        DateTime dateTime = value.ToUniversalTime();
        return dateTime.ToString("D:yyyyMMddHHmmss+00'00'", CultureInfo.InvariantCulture);
    }

    internal static int Compare(PdfString first, PdfString second)
    {
        // Both strings fill their byte caches as a side effect. The order is unsigned and
        // byte-wise: the first differing byte decides, otherwise the shorter string comes first.
        // So 41 42 against 41 43 gives -1, and 41 against 41 42 also gives -1.
        byte[] array = first.GetCachedBytes();
        byte[] array2 = second.GetCachedBytes();
        int num = Math.Min(array.Length, array2.Length);
        int result = 0;
        int num2 = 0;
        while (true)
        {
            if (num2 < num)
            {
                byte b = array[num2];
                byte b2 = array2[num2];
                result = b - b2;
                if (result != 0)
                {
                    break;
                }
                num2++;
                continue;
            }
            result = array.Length - array2.Length;
            break;
        }
        return result;
    }

    public static PdfString FromString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return new PdfString(value);
    }

    internal byte[] SerializeFor(LanvoDex.PdfDocumentBase document)
    {
        byte[] array = null;
        if (this.IsInitialized())
        {
            // In hex form the cached bytes are written as hex digits; with no cache, the text's
            // chars are written as they stand.
            if (cachedBytes != null)
            {
                array = StringToBytes(BytesToHex(cachedBytes));
            }
            else
            {
                array = StringToBytes(ReadText());
            }
        }
        else
        {
            array = this.ToRawBytes();
            LanvoDex.Security.PdfSecurity pdfSecurity;
            if (document != null)
            {
                pdfSecurity = document.Security;
            }
            else
            {
                pdfSecurity = null;
            }
            if (pdfSecurity != null && pdfSecurity.Enabled)
            {
                // With security on, text starting with '<' has every '<' removed from the stored
                // text, and the bytes are rebuilt from it.
                if (text.StartsWith("<"))
                {
                    text = text.Replace("<", "");
                    array = this.ToRawBytes();
                }
            }
            else
            {
                StringBuilder prefix = new StringBuilder();
                // Without security, bytes longer than ten that begin with MarkerPrefix are written
                // with the prefix cut off and no escaping; all other bytes get literal escapes.
                if (array.Length > 10)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        prefix.Append(Convert.ToChar(array[i]));
                    }
                }
                if (prefix.ToString() == MarkerPrefix)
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
                    array = EscapeLiteral(array);
                }
            }
        }
        using (MemoryStream memoryStream = new MemoryStream(array.Length + 2))
        {
            string delimiters;
            if (this.IsInitialized())
            {
                delimiters = AngleBrackets;
            }
            else
            {
                delimiters = ParenthesesPair;
            }
            bool flag = false;
            // With security enabled this returns processed and escaped bytes; otherwise the bytes
            // pass through unchanged.
            array = this.EncryptAndEscape(array, document);
            // Each pass overwrites flag, so after the loop it tells only whether the last byte is
            // an ASCII hex digit, and it stays false for an empty array.
            for (int k = 0; k < array.Length; k++)
            {
                byte b = array[k];
                flag = (b >= 48 && b <= 57) || (b >= 65 && b <= 70) || (b >= 97 && b <= 102);
            }
            // In hex form, output whose last byte is not a hex digit is converted to hex text.
            // Otherwise, when its length equals the text length, the delimiters switch to
            // parentheses.
            if (this.IsInitialized())
            {
                if (!flag)
                {
                    array = StringToBytes(BytesToHex(array));
                }
                else if (array.Length == ReadText().Length)
                {
                    delimiters = ParenthesesPair;
                }
            }
            memoryStream.WriteByte((byte)delimiters[0]);
            memoryStream.Write(array, 0, array.Length);
            memoryStream.WriteByte((byte)delimiters[1]);
            return memoryStream.ToArray();
        }
    }

    private static byte[] StringToBytes(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // Keeps only the low eight bits of each char, so U+0141 becomes 0x41.
        byte[] result = new byte[value.Length];
        int num = 0;
        int num2 = value.Length;
        while (num < num2)
        {
            result[num] = (byte)value[num];
            num++;
        }
        return result;
    }

    /// <summary>
    /// Decodes PDF literal escapes into bytes; chars that are not escapes are kept as their low
    /// byte.
    /// </summary>
    private static byte[] UnescapeLiteral(string value)
    {
        List<byte> list = new List<byte>();
        int num = 0;
        while (num < value.Length)
        {
            char c = value[num];
            if (c != '\\')
            {
                list.Add((byte)c);
            }
            else if (num + 1 >= value.Length)
            {
                // A trailing lone backslash is kept as byte 92.
                list.Add(92);
            }
            else
            {
                char next = value[num + 1];
                switch (next)
                {
                    case 'f':
                        list.Add(12);
                        num++;
                        break;
                    case 'r':
                        list.Add(13);
                        num++;
                        break;
                    case 'n':
                        list.Add(10);
                        num++;
                        break;
                    case 't':
                        list.Add(9);
                        num++;
                        break;
                    case 'b':
                        list.Add(8);
                        num++;
                        break;
                    case '\\':
                        list.Add(92);
                        num++;
                        break;
                    case '(':
                        list.Add(40);
                        num++;
                        break;
                    case ')':
                        list.Add(41);
                        num++;
                        break;
                    // A backslash before a line break marks a continuation, and both are dropped.
                    // Only one char after the backslash is skipped, so with CR LF the LF stays as
                    // byte 10.
                    case '\r':
                    case '\n':
                        num++;
                        break;
                    default:
                        // An octal escape needs exactly three digits, so the chars \101 give
                        // 1*64+0*8+1 = 65. Values above 255, such as \777 = 511, keep their low
                        // byte, 255. With fewer digits the backslash is kept as byte 92, and the
                        // next char is read on the following pass.
                        if (next >= '0' && next <= '7' && num + 3 < value.Length
                            && value[num + 2] >= '0' && value[num + 2] <= '7'
                            && value[num + 3] >= '0' && value[num + 3] <= '7')
                        {
                            int code = (next - '0') * 64;
                            code += (value[num + 2] - '0') * 8;
                            code += value[num + 3] - '0';
                            list.Add((byte)code);
                            num += 3;
                        }
                        else
                        {
                            list.Add(92);
                        }
                        break;
                }
            }
            num++;
        }
        return list.ToArray();
    }

    internal static string BytesToHex(byte[] value)
    {
        if (value == null)
        {
            // Null gives an empty string rather than an exception.
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        int num = 0;
        int num2 = value.Length;
        while (num < num2)
        {
            builder.AppendFormat(HexFormat, value[num]);
            num++;
        }
        return builder.ToString();
    }

    private byte[] EncryptAndEscape(byte[] data, LanvoDex.PdfDocumentBase document)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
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
        if (pdfSecurity == null || !pdfSecurity.Enabled)
        {
            return data;
        }
        // The object number comes from the document's current saving object and is passed with the
        // data to the security object. The returned bytes are then literal-escaped.
        long objectNumber = document.CurrentSavingObj.suo;
        data = pdfSecurity.ᜀ(objectNumber, data, true);
        return EscapeLiteral(data);
    }

    internal static byte[] EscapeLiteral(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            int num = 0;
            int num2 = data.Length;
            while (num < num2)
            {
                byte b = data[num];
                // CR becomes a backslash plus 'r', while '(', ')', '>' and backslash get a
                // backslash prefix, so "a(b" becomes a\(b. Other bytes pass unchanged, LF
                // included.
                switch (b)
                {
                    case 13:
                        memoryStream.WriteByte(92);
                        memoryStream.WriteByte(114);
                        break;
                    case 40:
                    case 41:
                    case 62:
                    case 92:
                        memoryStream.WriteByte(92);
                        memoryStream.WriteByte(b);
                        break;
                    default:
                        memoryStream.WriteByte(b);
                        break;
                }
                num++;
            }
            // The written bytes are read back from the stream through ContentStream.
            result = ContentStream.ReadStreamBytes(memoryStream);
        }
        return result;
    }

    public byte[] EncodeText(string value)
    {
        // Only letters and digits are kept, so spaces and line breaks between hex pairs are
        // ignored.
        List<byte> list = new List<byte>(value.Length);
        string source = value;
        int num = 0;
        while (num < source.Length)
        {
            char c = source[num];
            if (char.IsLetterOrDigit(c))
            {
                byte digit = this.HexDigitValue(c);
                list.Add(digit);
            }
            num++;
        }
        byte[] result = this.CombineNibbles(list);
        return result;
    }

    private byte HexDigitValue(char c)
    {
        // Non-hex input gives 0, for example 'g' or a non-ASCII digit that char.IsLetterOrDigit
        // accepts.
        byte result = 0;
        if (c >= '0' && c <= '9')
        {
            result = (byte)(c - 48);
        }
        else if (c >= 'a' && c <= 'f')
        {
            result = (byte)(c - 97 + 10);
        }
        else if (c >= 'A' && c <= 'F')
        {
            result = (byte)(c - 65 + 10);
        }
        return result;
    }

    private byte[] CombineNibbles(List<byte> digits)
    {
        // flag true means the next digit starts a new byte as its high nibble. An odd count leaves
        // the last digit as a high nibble padded with zero, so digits A, B, C give AB then C0.
        bool flag = true;
        byte b = 0;
        List<byte> list = new List<byte>(digits.Count / 2 + 1);
        using (IEnumerator<byte> enumerator = digits.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                byte current = enumerator.Current;
                if (!flag)
                {
                    list.Add((byte)(b + current));
                    flag = true;
                }
                else
                {
                    b = (byte)(current << 4);
                    flag = false;
                }
            }
        }
        if (!flag)
        {
            list.Add(b);
        }
        return list.ToArray();
    }

    private byte[] ToRawBytes()
    {
        bool flag;
        // By default UTF-16 is chosen only for non-ASCII text of an unsealed string; an ASCII or
        // Unicode mode overrides that choice.
        if (!IsSealed())
        {
            flag = NeedsUnicode(text);
        }
        else
        {
            flag = false;
        }
        if (GetEncodingMode() == ForceEncoding.ASCII)
        {
            flag = false;
        }
        else if (GetEncodingMode() == ForceEncoding.Unicode)
        {
            flag = true;
        }
        return this.ToRawBytes(flag);
    }

    private byte[] ToUnescapedBytes()
    {
        bool flag;
        if (!IsSealed())
        {
            flag = NeedsUnicode(text);
        }
        else
        {
            flag = false;
        }
        if (GetEncodingMode() == ForceEncoding.ASCII)
        {
            flag = false;
        }
        else if (GetEncodingMode() == ForceEncoding.Unicode)
        {
            flag = true;
        }
        return this.ToUnescapedBytes(flag);
    }

    private byte[] ToRawBytes(bool unicode)
    {
        byte[] result;
        if (unicode)
        {
            // Sealed strings get UTF-16BE without the FE FF mark.
            result = EncodeBytes(text, !IsSealed());
        }
        else
        {
            result = StringToBytes(text);
        }
        return result;
    }

    private byte[] ToUnescapedBytes(bool unicode)
    {
        byte[] result;
        if (unicode)
        {
            result = EncodeBytes(text, !IsSealed());
        }
        else
        {
            // Single-byte text has its literal escapes decoded here, unlike ToRawBytes.
            result = UnescapeLiteral(text);
        }
        return result;
    }

    public void Attach(IPdfStream writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("str");
        }
        // The writer's document supplies the security settings that SerializeFor reads.
        writer.WriteBytes(this.SerializeFor(writer.Document()));
    }

    internal void Normalize()
    {
        // Turns a literal into hex form, so "AB" becomes the text "4142". WriteText drops the
        // cache and resets the mode, and after this SetSealed calls are ignored.
        if (!this.IsInitialized())
        {
            byte[] array = this.ToRawBytes();
            WriteText(BytesToHex(array));
            isInitialized = true;
        }
    }

    internal static byte[] ToLatin1Bytes(string value)
    {
        return StringToBytes(value);
    }

    private void UnescapeWithEncoding(ref string value, Encoding encoding)
    {
        // The first two chars, the byte-order mark, are skipped, and the rest is taken one byte
        // per char.
        byte[] array = ToLatin1Bytes(value.Substring(2));
        int num = 0;
        while (num < array.Length - 1)
        {
            // A backslash before '(', ')', CR, '>' or another backslash is removed by shifting the
            // rest left and shrinking the array by one. num is stepped back, so the same position
            // is checked again.
            if (array[num] == 92)
            {
                switch (array[num + 1])
                {
                    case 40:
                    case 41:
                    case 13:
                    case 62:
                    case 92:
                        {
                            int num2 = num;
                            while (num2 < array.Length - 1)
                            {
                                array[num2] = array[num2 + 1];
                                num2++;
                            }
                            byte[] array2 = new byte[array.Length - 1];
                            Buffer.BlockCopy(array, 0, array2, 0, array.Length - 1);
                            array = array2;
                            num--;
                            break;
                        }
                }
            }
            num++;
        }
        // The result is written straight into the referenced field, so the text changes without
        // WriteText clearing the cache or mode.
        value = encoding.GetString(array, 0, array.Length);
    }

    bool IReencodable.CanReencode()
    {
        throw new Exception("The operation is not supported.");
    }

    public void Decrypt(IPdfEncryptor encryptor, long objectNumber)
    {
        if (encryptor == null)
        {
            return;
        }
        if (isReencoded)
        {
            return;
        }
        // Set before any work, so a later call returns at once even if this one throws.
        isReencoded = true;
        // The text is first rebuilt as one char per cached byte, so the marker check and the mark
        // tests below see raw bytes.
        WriteText(BytesToString(GetCachedBytes()));
        if (ReadText().StartsWith(MarkerPrefix))
        {
            // Only bytes after the ten-char prefix are processed. The new text's low bytes become
            // the cache, and the mode saved before WriteText reset it is restored.
            int length = ReadText().Length - 10;
            byte[] array = new byte[length];
            int j = 0;
            while (j < length)
            {
                array[j] = GetCachedBytes()[10 + j];
                j++;
            }
            ForceEncoding forceEncoding = GetEncodingMode();
            WriteText(BytesToString(encryptor.ComputeObjectKey(objectNumber, array, false)));
            cachedBytes = ToLatin1Bytes(ReadText());
            this.SetEncodingMode(forceEncoding);
        }
        else
        {
            string decrypted = BytesToString(encryptor.ComputeObjectKey(objectNumber, GetCachedBytes(), false));
            // The result replaces the text only when both it and the current text are non-empty.
            if (decrypted != string.Empty && ReadText() != string.Empty)
            {
                ForceEncoding forceEncoding = GetEncodingMode();
                WriteText(decrypted);
                this.SetEncodingMode(forceEncoding);
            }
        }
        // The marks FF FE and FE FF taken as chars; text starting with one has the rest unescaped
        // and decoded with the matching UTF-16 byte order.
        string littleEndianMark = BytesToString(Encoding.Unicode.GetPreamble());
        string bigEndianMark = BytesToString(Encoding.BigEndianUnicode.GetPreamble());
        if (ReadText().Length > 1)
        {
            if (ReadText().Substring(0, 2).Equals(littleEndianMark))
            {
                this.UnescapeWithEncoding(ref text, Encoding.Unicode);
            }
            else if (ReadText().Substring(0, 2).Equals(bigEndianMark))
            {
                this.UnescapeWithEncoding(ref text, Encoding.BigEndianUnicode);
            }
        }
    }

    /// <summary>
    /// None leaves the byte form to NeedsUnicode and the sealed flag. ASCII forces one byte per
    /// char. Unicode forces UTF-16BE and lets DecodeText decode mark-prefixed text.
    /// </summary>
    internal enum ForceEncoding
    {
        None = 0,
        ASCII = 1,
        Unicode = 2,
    }

    private enum SourceType
    {
        StringValue = 0,
        ByteBuffer = 1,
    }
}
