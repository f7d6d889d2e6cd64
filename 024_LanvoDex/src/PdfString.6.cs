using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.IO;
using LanvoDex.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class PdfString : PdfObject, ISaveable
{
    /// <summary>
    /// Overrides the automatic choice made in ConvertToBytes. None lets NeedsUnicode decide, ASCII
    /// forces one byte per character, and Unicode forces big-endian UTF-16.
    /// </summary>
    internal enum ForceEncoding
    {
        None = 0x0,
        ASCII = 0x1,
        Unicode = 0x2,
    }

    #region Constants

    private enum SourceType
    {
        StringValue = 0x0,
        ByteBuffer
    }

    /// <summary>
    /// Each constant pairs the opening and closing delimiter of one PDF string form, literal or
    /// hexadecimal.
    /// </summary>
    public const string OpenParens = "()";
    public const string AngleBrackets = "<>";
    /// <summary>
    /// Two uppercase hex digits per value, so 10 formats as "0A".
    /// </summary>
    private const string HexFormat = "{0:X2}";

    #endregion

    #region Fields

    // Whether the value was read from a document.
    private bool isLoaded;

    // Value of the string as text.
    private string rawValue;

    // Value of the string as bytes.
    private byte[] buffer;

    // Control converting hexadecimal form string
    private bool isEncrypted;

    // Using for converting string to byte.
    private ForceEncoding encoding;

    /// <summary>
    /// Set by the first successful Save, after which later Save calls return at once.
    /// </summary>
    private bool isModified;
    /// <summary>
    /// The status, indirect flag and object number are only stored here and read back through their
    /// properties.
    /// </summary>
    private PrimitiveStatus status;
    private bool isIndirect;
    private int objectNumber;

    #endregion

    #region Properties

    // Gets or sets the string value.
    public string Value
    {
        get
        {
            return rawValue;
        }
        set
        {
            // Skipping equal values keeps the cached bytes and the encoding choice when nothing
            // changed.
            if (value != rawValue)
            {
                rawValue = value;
                // Dropping the cache makes the next read of Bytes rebuild it from the new text.
                buffer = null;

                // Resetting to None lets NeedsUnicode pick the byte form again for the new text.
                Encoding = ForceEncoding.None;
            }
        }
    }

    internal bool IsLoaded
    {
        get
        {
            return isLoaded;
        }
    }

    // Control converting hexadecimal string. 
    internal bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            // Strings built by the loading constructors ignore this setter, so their flag keeps
            // whatever value it had.
            if (!isLoaded)
            {
                isEncrypted = value;
            }
        }
    }

    // Control converting string to byte. 
    internal ForceEncoding Encoding
    {
        get
        {
            return encoding;
        }
        set
        {
            // Changing the encoding does not clear buffer, so Bytes keeps an earlier conversion
            // until Value changes.
            encoding = value;
        }
    }

    public bool IsModified
    {
        get
        {
            return isModified;
        }
    }

    internal byte[] Bytes
    {
        get
        {
            // The text and byte constructors may fill buffer up front, and otherwise it is built
            // here once and reused.
            if (buffer == null)
            {
                buffer = ConvertToBytes();
            }

            return buffer;
        }
    }

    internal byte[] EncodedBytes
    {
        get
        {
            // Unlike Bytes, this is recomputed on every read and never cached.
            return ConvertToEncodedBytes();
        }
    }

    public string TextValue
    {
        get
        {
            string result = string.Empty;
            if (Value.Length >= 2 && Value[0] == '\u00fe' && Value[1] == '\u00ff' && Encoding == ForceEncoding.Unicode)
            {
                // The (byte) cast keeps only the low eight bits of each character.
                byte[] array = new byte[Value.Length - 2];
                for (int i = 0; i < Value.Length - 2; i++)
                {
                    array[i] = (byte)Value[i + 2];
                }
                result = System.Text.Encoding.BigEndianUnicode.GetString(array);
                return result;
            }
            // With None, or with Unicode but no mark, the text is returned unchanged.
            if (Encoding != ForceEncoding.ASCII)
            {
                return Value;
            }
            PdfEncodings.GetEncoding(PdfElement.EncodingType.WinAnsiEncoding).Decode(Value, IsLoaded);
            return result;
        }
    }

    /// <summary>
    /// Gets the status.
    /// </summary>
    /// <value>The status.</value>
    public PrimitiveStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this string is an indirect object.
    /// </summary>
    public bool IsIndirect
    {
        get
        {
            return isIndirect;
        }
        set
        {
            isIndirect = value;
        }
    }

    /// <summary>
    /// Gets the object number.
    /// </summary>
    public int ObjectNumber
    {
        get
        {
            return objectNumber;
        }
        set
        {
            objectNumber = value;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Fields keep their defaults, so rawValue stays null until Value is set.
    /// </summary>
    public PdfString()
    {
    }

    /// <summary>
    /// Builds a new, not loaded string from text. A leading U+FEFF is dropped and buffer is left
    /// null for lazy conversion. Otherwise buffer holds the low byte of each character, e.g. "é"
    /// gives 0xE9.
    /// </summary>
    public PdfString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        if (value.Length > 0 && value[0] == '\ufeff')
        {
            rawValue = value.Substring(1);
            return;
        }
        rawValue = value;
        buffer = StringToBytes(value);
    }

    /// <summary>
    /// With isRaw, the text is kept as is and buffer stays null. Otherwise the value is read as hex
    /// digits: "4869" gives bytes 48 69 and so the text "Hi". Bytes starting FE FF are decoded as
    /// big-endian UTF-16 without the mark. Either way the string counts as loaded.
    /// </summary>
    public PdfString(string value, bool isRaw)
    {
        string initialString = string.Empty;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        if (isRaw)
        {
            rawValue = value;
        }
        else
        {
            if (value == string.Empty)
            {
                rawValue = value;
            }
            else
            {
                this.buffer = this.HexToBytes(value);
                // An empty result happens when the input held no letters or digits, e.g. "  ", and
                // the original text is then kept.
                if (this.buffer.Length <= 0)
                {
                    rawValue = value;
                }
                else
                {
                    // Only two bytes are needed here, while the byte-array constructor requires
                    // more than two before it decodes UTF-16.
                    if (this.buffer.Length > 1 && this.buffer[0] == 254 && this.buffer[1] == 255)
                    {
                        this.rawValue = System.Text.Encoding.BigEndianUnicode.GetString(this.buffer, 2, this.buffer.Length - 2);
                    }
                    else
                    {
                        initialString = BytesToString(buffer);
                        rawValue = initialString;
                    }
                }
            }
        }

        isLoaded = true;
    }

    /// <summary>
    /// Stores the caller's array itself as buffer. {0xFE,0xFF,0x00,0x41} decodes to "A", while
    /// {0x41,0x42} maps byte for byte to "AB".
    /// </summary>
    public PdfString(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        this.buffer = data;

        if (this.buffer == null || this.buffer.Length <= 2 || this.buffer[0] != 254 || this.buffer[1] != 255)
        {
            this.rawValue = BytesToString(this.buffer);
        }
        else
        {
            this.rawValue = System.Text.Encoding.BigEndianUnicode.GetString(this.buffer, 2, this.buffer.Length - 2);
        }

        isLoaded = true;
    }

    #endregion

    #region Static methods

    // Converts each byte to one character.
    public static string BytesToString(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        return DecodeBytes(data, data.Length);
    }

    /// <summary>
    /// Only the first count bytes are mapped, and a count larger than the array throws before any
    /// work.
    /// </summary>
    internal static string DecodeBytes(byte[] data, int count)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (count > data.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        }
        char[] array = new char[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = (char)data[i];
        }
        return new string(array);
    }

    // Checks whether the string is unicode or not     
    public static bool NeedsUnicode(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        return System.Text.Encoding.UTF8.GetByteCount(value) != value.Length;
    }

    // Convert the string to byte[] array using Encoding.BigEndianUnicode
    public static byte[] EncodeString(string text, bool withBom)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        int byteCount = System.Text.Encoding.BigEndianUnicode.GetByteCount(text);
        byte[] bytes = null;
        int num = 0;
        if (withBom)
        {
            bytes = System.Text.Encoding.BigEndianUnicode.GetPreamble();
            num = bytes.Length;
            byteCount += num;
        }
        byte[] array = new byte[byteCount];
        if (withBom)
        {
            bytes.CopyTo(array, 0);
        }
        System.Text.Encoding.BigEndianUnicode.GetBytes(text, 0, text.Length, array, num);
        return array;
    }

    /// <summary>
    /// Returns the date in PDF format
    /// </summary>
    /// <param name="date">System.DateTime instance which should be converted to PDF string</param>
    public static string FormatDate(DateTime date)
    {
        // Converting to UTC first makes the text independent of the machine's time zone.
        return date.ToUniversalTime().ToString(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Compares the Bytes of both strings lexicographically and returns the first byte difference,
    /// otherwise the difference in length. [1,2] against [1,3] gives -1, and [1,2] against [1,2,0]
    /// also gives -1. Reading Bytes fills each string's cache.
    /// </summary>
    internal static int Compare(PdfString first, PdfString second)
    {
        byte[] array = first.Bytes;
        byte[] array2 = second.Bytes;
        int result = 0;
        int num = Math.Min(array.Length, array2.Length);
        for (int i = 0; i < num; i++)
        {
            byte b = array[i];
            byte b2 = array2[i];
            result = (int)(b - b2);
            if (result != 0)
            {
                return result;
            }
        }
        return array.Length - array2.Length;
    }

    /// <summary>
    /// Same result as calling the single-string constructor.
    /// </summary>
    public static PdfString FromString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        PdfString result = new PdfString(value);
        return result;
    }

    #endregion

    #region Saving

    /// <summary>
    /// Returns the string as it is written to the document, encrypted when the document is secured.
    /// </summary>
    /// <param name="document">The document.</param>
    internal byte[] ToDocumentBytes(PdfDocumentBase document)
    {
        byte[] vbytes = null;

        // A loaded string with bytes is written as the hex digits of those bytes, and a loaded raw
        // string as its own characters.
        if (IsLoaded)
        {
            if (buffer != null)
            {
                vbytes = StringToBytes(ToHexString(buffer));
            }
            else
            {
                vbytes = StringToBytes(Value);
            }
        }
        else
        {
            // A new string starts from its plain bytes, chosen by ConvertToBytes.
            vbytes = ConvertToBytes();
            PdfSecurity vsec = document != null ? document.Security : null;
            if (vsec != null && vsec.Enabled)
            {
                // Under enabled security, a leading marker is cut from rawValue itself, so the
                // change outlasts this call, and the bytes are rebuilt from the shorter text.
                if (rawValue.StartsWith(PdfNamedAction.b("", 9)))
                {
                    rawValue = rawValue.Replace(PdfNamedAction.b("", 9), "");
                    vbytes = ConvertToBytes();
                }
            }
            else
            {
                // Without security, the first ten bytes are checked against the marker, but only
                // when there are more than ten bytes.
                StringBuilder vbuff = new StringBuilder();
                if (vbytes.Length > 10)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        vbuff.Append(Convert.ToChar(vbytes[i]));
                    }
                }

                // A match drops those ten bytes and writes the rest unescaped, while any other
                // content gets literal escapes.
                if (vbuff.ToString() == PdfNamedAction.b("", 9))
                {
                    byte[] vresult = new byte[vbytes.Length - 10];
                    for (int i = 0; i < vbytes.Length - 10; i++)
                    {
                        vresult[i] = vbytes[i + 10];
                    }
                    vbytes = vresult;
                }
                else
                {
                    vbytes = EscapeLiteral(vbytes);
                }
            }
        }

        // The extra two bytes of capacity hold the two delimiters.
        MemoryStream vms = new MemoryStream(vbytes.Length + 2);
        try
        {
            // head holds two characters: the opening delimiter at index 0 and the closing one at
            // index 1.
            string head;
            if (IsLoaded)
            {
                head = PdfNamedAction.b("", 9);
            }
            else
            {
                head = PdfNamedAction.b("", 9);
            }

            bool flag = false;
            // Encrypt returns the bytes untouched unless the document has enabled security, in
            // which case it returns them encrypted and escaped.
            vbytes = Encrypt(vbytes, document);

            for (int i = 0; i < vbytes.Length; i++)
            {
                // Checks whether the byte is an ASCII hex digit: 0-9, A-F or a-f.
                if ((vbytes[i] >= 48 && vbytes[i] <= 57) ||
                    (vbytes[i] >= 65 && vbytes[i] <= 70) ||
                    (vbytes[i] >= 97 && vbytes[i] <= 102))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }

            // For a loaded string whose check left flag false, the bytes are rewritten as hex text
            // before writing. Empty input leaves flag false and turns into empty text.
            if (IsLoaded && !flag)
            {
                vbytes = StringToBytes(ToHexString(vbytes));
            }

            // The output is the opening delimiter, then the content bytes, then the closing
            // delimiter.
            vms.WriteByte((byte)head[0]);
            vms.Write(vbytes, 0, vbytes.Length);
            vms.WriteByte((byte)head[1]);

            return vms.ToArray();
        }
        finally
        {
            if (vms != null)
                vms.Dispose();
        }
    }

    /// <summary>
    /// Converts a string to bytes, one byte per character.
    /// </summary>
    private static byte[] StringToBytes(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        byte[] array = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            array[i] = (byte)text[i];
        }
        return array;
    }

    /// <summary>
    /// Converts a literal string with escape sequences to its bytes.
    /// </summary>
    private static byte[] UnescapeLiteral(string text)
    {
        List<byte> list = new List<byte>();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];

            if (c == '\\')
            {
                if (i + 1 >= text.Length)
                {
                    list.Add((byte)'\\');
                    continue;
                }

                char c2 = text[i + 1];
                switch (c2)
                {
                    case 'f':
                        list.Add((byte)'\f');
                        i = i + 1;
                        break;
                    case 'r':
                        list.Add((byte)'\r');
                        i = i + 1;
                        break;
                    case 'n':
                        list.Add((byte)'\n');
                        i = i + 1;
                        break;
                    case 't':
                        list.Add((byte)'\t');
                        i = i + 1;
                        break;
                    case 'v':
                        list.Add((byte)'\v');
                        i = i + 1;
                        break;
                    case '\\':
                        list.Add((byte)'\\');
                        i = i + 1;
                        break;
                    case '(':
                        list.Add((byte)'(');
                        i = i + 1;
                        break;
                    case ')':
                        list.Add((byte)')');
                        i = i + 1;
                        break;
                    default:
                        // An octal escape needs exactly three octal digits, e.g. "\101" gives
                        // 1*64+0*8+1 = 65, or 'A'. Shorter forms like "\7x" keep the backslash.
                        if (c2 >= '0' && c2 <= '7' && i + 3 < text.Length)
                        {
                            char c3 = text[i + 2];
                            char c4 = text[i + 3];
                            if (c3 >= '0' && c3 <= '7' && c4 >= '0' && c4 <= '7')
                            {
                                int val = (int)(int.Parse(c2.ToString()) * Math.Pow(8, 2));
                                val = val + (int)(int.Parse(c3.ToString()) * Math.Pow(8, 1));
                                val = val + (int.Parse(c4.ToString()));

                                // Values above 255 are truncated by the cast, e.g. \777 = 511
                                // becomes 255.
                                list.Add((byte)val);
                                i = i + 3;
                                break;
                            }
                        }
                        list.Add((byte)'\\');
                        break;
                }
            }
            else if (c != '\r')
            {
                list.Add((byte)c);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Converts byte values into a hex string
    /// </summary>
    internal static string ToHexString(byte[] data)
    {
        // Null input gives an empty string instead of throwing, and otherwise each byte is
        // appended in order through AppendFormat.
        if (data == null)
        {
            return string.Empty;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            stringBuilder.AppendFormat(PdfNamedAction.b("", 4), data[i]);
        }
        return stringBuilder.ToString();
    }

    private byte[] Encrypt(byte[] data, PdfDocumentBase document)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        if (document == null)
        {
            return data;
        }
        PdfSecurity security = document.Security;
        if (security == null || !security.Enabled)
        {
            return data;
        }
        // The key is the id of the object the document is saving, so the same bytes encrypt
        // differently in different objects.
        long key = document.CurrentSavingObj.id;
        data = security.Encryptor.encrypt(key, data, true);
        // Encrypted output can contain delimiter or backslash bytes, which are escaped so it can
        // sit inside a literal.
        return EscapeLiteral(data);
    }

    /// <summary>
    /// Escapes brackets, backslashes and carriage returns.
    /// </summary>
    /// <param name="encodedBytes">The encoded bytes.</param>
    internal static byte[] EscapeLiteral(byte[] encodedBytes)
    {
        if (encodedBytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                byte b = encodedBytes[i];
                switch ((char)b)
                {
                    case '\r':
                        memoryStream.WriteByte(92);
                        memoryStream.WriteByte(114);
                        break;
                    case '(':
                    case ')':
                    case '>':
                    case '\\':
                        memoryStream.WriteByte(92);
                        memoryStream.WriteByte(b);
                        break;
                    default:
                        memoryStream.WriteByte(b);
                        break;
                }
            }
            return PdfStream.GetBytes(memoryStream);
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Characters that are not letters or digits, such as spaces and newlines, are skipped. "4 1"
    /// gives nibbles 4 and 1, so the byte 0x41.
    /// </summary>
    public byte[] HexToBytes(string hex)
    {
        List<byte> obuff = new List<byte>(hex.Length);
        foreach (char c in hex)
        {
            if (!char.IsLetterOrDigit(c))
            {
                continue;
            }
            byte c3 = HexCharToByte(c);
            obuff.Add(c3);
        }
        return PackNibbles(obuff);
    }

    /// <summary>
    /// Digits map to 0-9 and A-F or a-f to 10-15. Any other letter or digit, such as 'G', maps to
    /// 0.
    /// </summary>
    private byte HexCharToByte(char c)
    {
        byte result = 0;
        if (c >= '0' && c <= '9')
        {
            result = (byte)(c - '0');
        }
        else if (c >= 'A' && c <= 'F')
        {
            result = (byte)(c - 'A' + 10);
        }
        else if (c >= 'a' && c <= 'f')
        {
            result = (byte)(c - 'a' + 10);
        }
        return result;
    }

    /// <summary>
    /// Packages two hex values into one byte
    /// </summary>
    private byte[] PackNibbles(List<byte> nibbles)
    {
        byte b = 0;
        bool flag = true;
        List<byte> list = new List<byte>(nibbles.Count / 2 + 1);
        foreach (byte b2 in nibbles)
        {
            if (flag)
            {
                b = (byte)(b2 << 4);
                flag = false;
            }
            else
            {
                b += b2;
                list.Add(b);
                flag = true;
            }
        }
        if (!flag)
        {
            list.Add(b);
        }
        return list.ToArray();
    }

    // Converts the string to its plain bytes.
    private byte[] ConvertToBytes()
    {
        // The automatic test is skipped for encrypted strings, and any ForceEncoding other than
        // None overrides it. With None, "é" gives FE FF 00 E9, while with ASCII it gives E9.
        bool unicode = !IsEncrypted ? NeedsUnicode(rawValue) : false;
        if (Encoding == ForceEncoding.ASCII)
        {
            unicode = false;
        }
        else if (Encoding == ForceEncoding.Unicode)
        {
            unicode = true;
        }

        return ConvertToBytes(unicode);
    }

    // Converts the string to its bytes with escape sequences resolved.
    private byte[] ConvertToEncodedBytes()
    {
        bool unicode = !IsEncrypted ? NeedsUnicode(rawValue) : false;
        if (Encoding == ForceEncoding.ASCII)
        {
            unicode = false;
        }
        else if (Encoding == ForceEncoding.Unicode)
        {
            unicode = true;
        }

        return ConvertToEncodedBytes(unicode);
    }

    private byte[] ConvertToBytes(bool unicode)
    {
        byte[] result;
        if (unicode)
        {
            // The FE FF mark is added only when the string is not flagged as encrypted.
            result = EncodeString(rawValue, !IsEncrypted);
        }
        else
        {
            result = StringToBytes(rawValue);
        }
        return result;
    }

    // Convert Literal String
    private byte[] ConvertToEncodedBytes(bool unicode)
    {
        byte[] result;
        if (unicode)
        {
            result = EncodeString(rawValue, !IsEncrypted);
        }
        else
        {
            // Unlike ConvertToBytes, the single-byte path resolves escapes, so the text "\("
            // yields the single byte '('.
            result = UnescapeLiteral(rawValue);
        }
        return result;
    }

    #endregion

    public void WriteTo(IByteTarget target)
    {
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        target.Write(this.ToDocumentBytes(target.Document));
    }

    internal void Reparse()
    {
        if (!this.IsLoaded)
        {
            byte[] data = this.ConvertToBytes();
            this.Value = ToHexString(data);
            isLoaded = true;
        }
    }

    internal static byte[] EncodeText(string text)
    {
        return StringToBytes(text);
    }

    // Removes the backslash before escaped characters and decodes the rest.
    private void RemoveEscapes(ref string text, System.Text.Encoding textEncoding)
    {
        // The first two characters, the byte-order mark, are skipped, and the mark is not part of
        // the final text.
        byte[] val = EncodeText(text.Substring(2));
        int num = 0;
        while (num < val.Length - 1)
        {
            // A backslash (0x5C) before '(', ')', CR, '>' or '\' is removed by shifting the rest
            // left. The index steps back so the shifted-in byte is checked in the same position.
            if (val[num] == 0x5C &&
                (val[num + 1] == 40 || val[num + 1] == 41 || val[num + 1] == 13 ||
                 val[num + 1] == 62 || val[num + 1] == 92))
            {
                int num2 = num;
                while (num2 < val.Length - 1)
                {
                    val[num2] = val[num2 + 1];
                    num2++;
                }
                byte[] shortened = new byte[val.Length - 1];
                Buffer.BlockCopy(val, 0, shortened, 0, val.Length - 1);
                val = shortened;
                num--;
            }
            num++;
        }
        // The remaining bytes are decoded with the caller's encoding, and the result replaces the
        // referenced string.
        text = textEncoding.GetString(val, 0, val.Length);
    }

    #region ISaveable
    bool ISaveable.IsSaving
    {
        get
        {
            throw new Exception(PdfNamedAction.b("", 0));
        }
    }

    /// <summary>
    /// Encrypts the value in place with the handler and the given object number. Nothing happens
    /// without a handler or after a first save.
    /// </summary>
    public void Save(PdfSecurityHandler handler, long objectNumber)
    {
        if (handler == null || isModified)
        {
            return;
        }

        isModified = true;
        // Rewriting Value from Bytes stores one character per byte, which also resets Encoding and
        // clears buffer if the text changed.
        Value = BytesToString(this.Bytes);

        if (Value.StartsWith(PdfNamedAction.b("", 0)))
        {
            // When the marker is present, the first ten bytes of Bytes are left out of the
            // encryption, and buffer is set to the encrypted result.
            int length = Value.Length - 10;
            byte[] array3 = new byte[length];
            for (int i = 0; i < length; i++)
            {
                array3[i] = this.Bytes[10 + i];
            }
            this.Value = BytesToString(handler.encrypt(objectNumber, array3, false));
            this.buffer = EncodeText(this.Value);
        }
        else
        {
            string text3 = BytesToString(handler.encrypt(objectNumber, Bytes, false));
            // The encrypted text replaces Value only when both it and the current value are
            // non-empty.
            if (text3 != string.Empty && Value != string.Empty)
            {
                Value = text3;
            }
        }

        // These are the UTF-16 marks FF FE (little-endian) and FE FF (big-endian), turned into
        // two-character strings.
        byte[] array = System.Text.Encoding.Unicode.GetPreamble();
        string text = BytesToString(array);
        byte[] array2 = System.Text.Encoding.BigEndianUnicode.GetPreamble();
        string text2 = BytesToString(array2);

        if (Value.Length > 1)
        {
            // Text that begins with either mark has its escapes removed and is decoded with the
            // matching byte order into rawValue directly, without clearing buffer.
            if (this.Value.Substring(0, 2).Equals(text))
            {
                this.RemoveEscapes(ref rawValue, System.Text.Encoding.Unicode);
            }
            else if (this.Value.Substring(0, 2).Equals(text2))
            {
                this.RemoveEscapes(ref rawValue, System.Text.Encoding.BigEndianUnicode);
            }
        }
    }
    #endregion
}
