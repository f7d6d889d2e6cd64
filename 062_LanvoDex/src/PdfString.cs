/*
 * Represents one PDF string object, keeping its text, a cached byte form, and flags that decide
 * how it is encoded and written. The constructors take plain text, text of hex digits, or raw
 * bytes, and turn a leading FE FF pair into UTF-16BE text. Output goes from Accept to Encrypt: it
 * encodes or hex-formats the content, escapes or encrypts it through EncryptBytes, and places the
 * payload between two delimiter bytes. Write is a separate path that encrypts the text in place
 * once and removes escapes after a UTF-16 byte order mark. The text and bytes fields are shared
 * state: setting Text clears the byte cache so that GetBytes re-encodes, and IsEncrypted can only
 * change before the string is marked parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.IO;
using LanvoDex.Security;

internal partial class PdfString : PdfObject, IBoolLong
{
    #region Constants
    public const string EmptyParens = "()";
    public const string AngleBracketPair = "<>";
    private const string HexFormat = "{0:X2}";
    #endregion

    #region Object private fields
    /// <summary>
    /// Set by the escape-aware and byte-array constructors and by Normalize. When set, Encrypt
    /// writes stored bytes through EscapeString rather than encoding the text, and the IsEncrypted
    /// setter no longer has any effect.
    /// </summary>
    private bool isParsed;

    private string text;

    /// <summary>
    /// Cached byte form of the text. Null means GetBytes must rebuild it from text, and the Text
    /// setter resets it to null whenever the text changes.
    /// </summary>
    private byte[] bytes;

    /// <summary>
    /// When true, EncodeText skips Unicode detection and EncodeUnicode writes no byte order mark.
    /// </summary>
    private bool isEncrypted;

    /// <summary>
    /// Overrides the ASCII-versus-Unicode choice made in EncodeText and EncodeEscaped.
    /// </summary>
    private ForceEncoding forcedEncoding;

    /// <summary>
    /// Makes Write run its encryption only once, and is also reported through IBoolLong.IsModified.
    /// </summary>
    private bool isConverted;

    private PrimitiveStatus status;

    /// <summary>
    /// Also serves as the PdfObject modified flag through IsModified and SetModified.
    /// </summary>
    private bool isIndirect;

    private int objectIndex;
    #endregion

    #region Instance constructors

    /// <summary>
    /// Leaves text null, so Text must be set before GetBytes or Encrypt runs, because
    /// RequiresUnicode throws on a null string.
    /// </summary>
    public PdfString()
    {
    }

    public PdfString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("㙈㝊㉌㝎㑐ᵒℒ⸔Ⴖⵘ㩚▜┞㱠㩢⥤㙦⁨⍪⑬㙮㍰㙲㵴楶ⱸ㉺⽼㑾㝀᥂⑄㉆⍈㍊㉌⑎愐㕒򃔩堖洘敚㙜", 0));
        }

        if (value.Length > 0 && value[0] == '\uFEFF')
        {
            text = value.Substring(1);
        }
        else
        {
            text = value;
            // Each char keeps only its low byte: 'é' (U+00E9) becomes 0xE9, while U+0100 becomes
            // 0x00.
            bytes = GetRawBytes(value);
        }
    }

    public PdfString(string value, bool processEscape)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("敦整Ⴍ䉏䱑ₓ㥕␗㕙㍛ᑝぢ┥㉧⍩ㅫ㩭㵯änje懱噳猵¶뻸", 17));
        }

        // An empty value, or processEscape set to true, keeps the text as given. Any other value
        // is read as hex digits.
        if (processEscape || value == string.Empty)
        {
            text = value;
        }
        else
        {
            // For example, "FEFF0041" gives the bytes FE FF 00 41, and the BOM branch below turns
            // these into the text "A".
            bytes = ToBytes(value);
            if (bytes.Length > 0)
            {
                // 254 and 255 are FE FF, the UTF-16BE byte order mark, which is skipped before
                // decoding.
                if (bytes.Length > 1 && bytes[0] == 254 && bytes[1] == 255)
                {
                    text = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
                }
                else
                {
                    // Without the mark, each byte becomes the char with the same code.
                    text = BytesToString(bytes);
                }
            }
            else
            {
                // This is reached only when the value holds no letters or digits, such as "  ",
                // because ToBytes then yields no bytes.
                text = value;
            }
        }
        isParsed = true;
    }

    public PdfString(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("敦整Ⴍ䉏䱑ₓ㥕␗㕙㍛ᑝぢ┥㉧⍩ㅫ㩭㵯Ӱ磲┴쪆膈魊離⸌階", 12));
        }
        // The caller's array becomes the byte cache itself, so GetBytes returns that same array.
        bytes = value;

        if (bytes.Length > 1 && bytes[0] == 254 && bytes[1] == 255)
        {
            text = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
        }
        else
        {
            text = BytesToString(bytes);
        }
        isParsed = true;
    }

    #endregion

    #region Methods

    public static string BytesToString(byte[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("㙈㝊㉌㝎㑐ᵒℒ⸔Ⴖⵘ㩚▜┞㱠㩢⥤㙦⁨⍪⑬㙮㍰㙲㵴楶ⱸ㉺⽼㑾㝀᥂⑄㉆⍈㍊㉌⑎愐㕒", 4));
        }

        // Widens each byte into the char with the same code, which is the inverse of GetRawBytes
        // for chars below 256.
        return CreateString(source, source.Length);
    }

    static internal string CreateString(byte[] character, int length)
    {
        if (character == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }
        // A length larger than the array is rejected. A negative length fails when the char array
        // is allocated.
        if (length > character.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 6), PdfNamedAction.DecryptString("", 6));
        }
        char[] value = new char[length];
        for (int index = 0; index < length; ++index)
        {
            value[index] = (char)character[index];
        }
        return new string(value);
    }

    public static bool RequiresUnicode(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("敦整Ⴍ䉏䱑ₓ㥕␗㕙㍛ᑝぢ┥㉧⍩ㅫ㩭㵯", 8));
        }

        // The UTF-8 byte count equals the char count only when every char is below 0x80. For
        // example, "abc" gives 3 = 3 and returns false, while "é" gives 2 ≠ 1 and returns true.
        return Encoding.UTF8.GetByteCount(value) != value.Length;
    }

    /// <summary>
    /// With encode set, the FE FF preamble goes in front: "A" becomes FE FF 00 41, and without
    /// encode it becomes 00 41.
    /// </summary>
    public static byte[] EncodeUnicode(string str, bool encode)
    {
        if (str == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        }

        int n = Encoding.BigEndianUnicode.GetByteCount(str);
        byte[] bString = null;
        int offset = 0;
        if (encode)
        {
            bString = Encoding.BigEndianUnicode.GetPreamble();
            offset = bString.Length;
            n += offset;
        }
        byte[] result = new byte[n];
        if (encode)
        {
            bString.CopyTo(result, 0);
        }
        Encoding.BigEndianUnicode.GetBytes(str, 0, str.Length, result, offset);

        return result;
    }

    public static string FormatDate(DateTime dt)
    {
        return dt.ToString(PdfNamedAction.DecryptString("敦㝆⁈", 2));
    }

    /// <summary>
    /// Compares byte by byte as unsigned values and returns the raw difference, not just its sign.
    /// [1,2] against [1,5] gives -3, and when one string is a prefix of the other the length
    /// difference decides, so [1] against [1,0] gives -1. Both operands may fill their byte caches.
    /// </summary>
    internal static int Compare(PdfString first, PdfString second)
    {
        byte[] firstBytes = first.GetBytes();
        byte[] secondBytes = second.GetBytes();
        int count = Math.Min(firstBytes.Length, secondBytes.Length);
        for (int index = 0; index < count; ++index)
        {
            int difference = firstBytes[index] - secondBytes[index];
            if (difference != 0)
            {
                return difference;
            }
        }
        return firstBytes.Length - secondBytes.Length;
    }

    public static PdfString Create(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        return new PdfString(value);
    }

    /// <summary>
    /// Builds the complete serialized string for doc. The content comes from stored bytes, raw
    /// text, or encoded text depending on IsParsed, then passes through EncryptBytes, and is
    /// finally placed between two delimiter bytes.
    /// </summary>
    internal byte[] Encrypt(PdfDocumentBase doc)
    {
        byte[] byteEight = null;

        if (IsParsed)
        {
            // Stored bytes are written in their EscapeString form. Without stored bytes, the text
            // chars are truncated to bytes as they are.
            if (bytes != null)
            {
                byteEight = GetRawBytes(EscapeString(bytes));
            }
            else
            {
                byteEight = GetRawBytes(Text);
            }
        }
        else
        {
            // Unparsed text is encoded, adding a BOM when Unicode is needed. Any escaping here is
            // done only when the document has no active security, because otherwise EncryptBytes
            // escapes after it encrypts.
            byteEight = EncodeText();
            PdfSecurity e = doc == null ? null : doc.Security;
            if (e == null || !e.Enabled)
            {
                StringBuilder sb = new StringBuilder();
                // Only encodings longer than ten bytes have their first ten bytes, read as chars,
                // compared with a fixed marker. Shorter ones leave the builder empty.
                if (byteEight.Length > 10)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        sb.Append(Convert.ToChar(byteEight[j]));
                    }
                }
                if (sb.ToString() == PdfNamedAction.DecryptString("㑄ْ", 8))
                {
                    // On a match the ten marker bytes are removed and the remainder is written
                    // without escaping.
                    byte[] x = new byte[byteEight.Length - 10];
                    for (int n = 0; n < byteEight.Length - 10; n++)
                    {
                        x[n] = byteEight[n + 10];
                    }
                    byteEight = x;
                }
                else
                {
                    // Otherwise '(', ')', '>', backslash and CR are escaped, so the payload cannot
                    // end the string early.
                    byteEight = EscapeBytes(byteEight);
                }
            }
        }

        // Capacity has two extra bytes for the opening and closing delimiter.
        using (MemoryStream ms = new MemoryStream(byteEight.Length + 2))
        {
            string s1;
            if (IsParsed)
            {
                s1 = PdfNamedAction.DecryptString("", 8);
            }
            else
            {
                s1 = PdfNamedAction.DecryptString("쎀ጂᐄﰆ", 8);
            }
            bool binary = false;
            // Returns the bytes unchanged unless the document's security is enabled.
            byteEight = EncryptBytes(byteEight, doc);
            for (int i = 0; i < byteEight.Length; i++)
            {
                byte value = byteEight[i];
                binary = (value >= 48 && value <= 57)
                    || (value >= 65 && value <= 70)
                    || (value >= 97 && value <= 102);
            }
            if (IsParsed && !binary)
            {
                byteEight = GetRawBytes(EscapeString(byteEight));
            }
            // The low byte of the first delimiter char goes before the payload and the second goes
            // after it.
            ms.WriteByte((byte)s1[0]);
            ms.Write(byteEight, 0, byteEight.Length);
            ms.WriteByte((byte)s1[1]);
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Truncates each char to its low 8 bits without any real encoding. Chars above U+00FF lose
    /// their high byte.
    /// </summary>
    private static byte[] GetRawBytes(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
        }
        byte[] result = new byte[value.Length];
        for (int index = 0; index < value.Length; ++index)
        {
            result[index] = (byte)value[index];
        }
        return result;
    }

    /// <summary>
    /// Decodes PDF literal-string escape sequences into bytes. Bare CR chars are dropped, and every
    /// other char is truncated to a byte.
    /// </summary>
    private static byte[] ProcessEscape(string value)
    {
        List<byte> output = new List<byte>();

        for (int index = 0; index < value.Length; ++index)
        {
            char currentChar = value[index];
            if (currentChar == '\\')
            {
                // A backslash at the very end has nothing to escape, so it is kept as a literal
                // byte.
                if (index + 1 >= value.Length)
                {
                    output.Add((byte)'\\');
                    continue;
                }

                char next = value[index + 1];

                switch (next)
                {
                    case 'f':
                        output.Add(0xC);
                        ++index;
                        break;

                    case 'r':
                        output.Add(0xD);
                        ++index;
                        break;

                    case 'n':
                        output.Add(0xA);
                        ++index;
                        break;

                    case 't':
                        output.Add(0x9);
                        ++index;
                        break;

                    case 'v':
                        output.Add(0xB);
                        ++index;
                        break;

                    case '\\':
                        output.Add((byte)'\\');
                        ++index;
                        break;

                    case '(':
                        output.Add((byte)'(');
                        ++index;
                        break;

                    case ')':
                        output.Add((byte)')');
                        ++index;
                        break;

                    default:
                        // An octal escape needs three octal digits inside the string. "\101" gives
                        // 1·64 + 0·8 + 1 = 65, which is 'A', and "\777" gives 511, which the byte
                        // cast reduces to 255.
                        if (next >= '0' && next <= '7' && index + 3 < value.Length)
                        {
                            char second = value[index + 2];
                            char third = value[index + 3];
                            if (second >= '0' && second <= '7' && third >= '0' && third <= '7')
                            {
                                int code = (int)(int.Parse(next.ToString()) * Math.Pow(8d, 2d));
                                code += (int)(int.Parse(second.ToString()) * Math.Pow(8d, 1d));
                                code += int.Parse(third.ToString());
                                output.Add((byte)code);
                                index += 3;
                                break;
                            }
                        }
                        // Unknown escapes and short octal sequences keep the backslash. The next
                        // char is then handled by the following loop pass as an ordinary char.
                        output.Add((byte)'\\');
                        break;
                }
            }
            else if (currentChar != '\r')
            {
                output.Add((byte)currentChar);
            }
        }
        return output.ToArray();
    }

    /// <summary>
    /// Formats each byte with a fixed format string and joins the results. A null array gives an
    /// empty string rather than an exception.
    /// </summary>
    internal static string EscapeString(byte[] bytes)
    {
        if (bytes == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        for (int index = 0; index < bytes.Length; ++index)
        {
            sb.AppendFormat(PdfNamedAction.DecryptString("㙈譊", 10), bytes[index]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// When security is enabled, the key depends on the object number of doc.CurrentSavingObj. This
    /// call is therefore valid only while that object is being saved, and the encrypted result is
    /// escaped afterwards.
    /// </summary>
    private byte[] EncryptBytes(byte[] bytes, PdfDocumentBase doc)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
        }
        PdfSecurity security = doc == null ? null : doc.Security;
        if (security == null)
        {
            return bytes;
        }
        if (!security.Enabled)
        {
            return bytes;
        }
        else
        {
            long currentXref = doc.CurrentSavingObj.ObjectNumber;
            bytes = security.Encryptor.ComputeObjectKey(currentXref, bytes, true);
            return EscapeBytes(bytes);
        }
    }

    /// <summary>
    /// Byte 40 '(', 41 ')', 62 '&gt;' and 92 '\' get a backslash in front, and CR (13) becomes
    /// backslash followed by 'r' (114). For example, 28 0D becomes 5C 28 5C 72.
    /// </summary>
    internal static byte[] EscapeBytes(byte[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        }
        using (MemoryStream stream = new MemoryStream())
        {
            for (int index = 0; index < source.Length; ++index)
            {
                byte value = source[index];
                if (value == 40 || value == 41 || value == 62 || value == 92)
                {
                    stream.WriteByte(92);
                    stream.WriteByte(value);
                }
                else if (value == 13)
                {
                    stream.WriteByte(92);
                    stream.WriteByte(114);
                }
                else
                {
                    stream.WriteByte(value);
                }
            }
            return ContentStream.ReadAllBytes(stream);
        }
    }

    public byte[] ToBytes(string value)
    {
        // Keeps only letters and digits, and any letter outside A to F counts as 0. So "4g1"
        // becomes the nibbles 4, 0, 1, which produce the bytes 0x40 and 0x10.
        List<byte> buffer = new List<byte>(value.Length);
        foreach (char character in value)
        {
            if (char.IsLetterOrDigit(character))
            {
                buffer.Add(HexDigitValue(character));
            }
        }
        return CombineNibbles(buffer);
    }

    private byte HexDigitValue(char character)
    {
        byte value = 0;
        if ('0' <= character && character <= '9')
        {
            value = (byte)(character - 0x30);
        }
        else if ('A' <= character && character <= 'F')
        {
            value = (byte)(character - 0x41 + 10);
        }
        else if ('a' <= character && character <= 'f')
        {
            value = (byte)(character - 0x61 + 10);
        }
        return value;
    }

    /// <summary>
    /// Pairs the nibbles into bytes with the high nibble first. An odd final nibble becomes the
    /// high half of a last byte, so "ABC" gives AB C0.
    /// </summary>
    private byte[] CombineNibbles(List<byte> buffer)
    {
        byte value = 0;
        bool high = true;
        List<byte> tmp = new List<byte>(buffer.Count / 2 + 1);
        foreach (byte b in buffer)
        {
            if (!high)
            {
                value += b;
                tmp.Add(value);
                high = true;
            }
            else
            {
                value = (byte)(b << 4);
                high = false;
            }
        }
        if (!high)
        {
            tmp.Add(value);
        }
        return tmp.ToArray();
    }

    private byte[] EncodeText()
    {
        // Don't add preamble for ascii strings.
        bool unicode = !IsEncrypted && RequiresUnicode(text);

        if (ForcedEncoding == ForceEncoding.ASCII)
        {
            unicode = false;
        }
        else if (ForcedEncoding == ForceEncoding.Unicode)
        {
            unicode = true;
        }

        return EncodeText(unicode);
    }

    /// <summary>
    /// Makes the same Unicode decision as EncodeText, but the non-Unicode path decodes escape
    /// sequences instead of truncating chars.
    /// </summary>
    private byte[] EncodeEscaped()
    {
        // Don't add preamble for ascii strings.
        bool unicode = !IsEncrypted && RequiresUnicode(text);

        if (ForcedEncoding == ForceEncoding.ASCII)
        {
            unicode = false;
        }
        else if (ForcedEncoding == ForceEncoding.Unicode)
        {
            unicode = true;
        }

        return EncodeEscaped(unicode);
    }

    /// <summary>
    /// addPreamble selects UTF-16BE over one byte per char. The FE FF mark itself is written only
    /// when the string is not encrypted.
    /// </summary>
    private byte[] EncodeText(bool addPreamble)
    {
        byte[] temp;
        if (addPreamble)
        {
            temp = EncodeUnicode(text, !IsEncrypted);
        }
        else
        {
            temp = GetRawBytes(text);
        }
        return temp;
    }

    private byte[] EncodeEscaped(bool addPreamble)
    {
        byte[] temp;
        if (addPreamble)
        {
            temp = EncodeUnicode(text, !IsEncrypted);
        }
        else
        {
            temp = ProcessEscape(text);
        }
        return temp;
    }

    public void Accept(sprỘ writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("敦㡒㉔㑖㙘⥚▜浞㝠㩢⥤", 11));
        }

        // Output goes to the writer's document, so the document's security and object currently
        // being saved decide whether encryption happens.
        writer.WriteBytes(Encrypt(writer.Document));
    }

    internal void Normalize()
    {
        if (!IsParsed)
        {
            // Converts unparsed text into the hex-formatted parsed form. Assigning Text clears the
            // byte cache and forced encoding, and setting isParsed afterwards freezes IsEncrypted.
            byte[] data = EncodeText();
            Text = EscapeString(data);
            isParsed = true;
        }
    }

    internal static byte[] GetLatinBytes(string str)
    {
        return GetRawBytes(str);
    }

    /// <summary>
    /// Skips the first two chars, which are the BOM, and removes each backslash that comes before
    /// '(', ')', CR, '&gt;' or another backslash. It shifts the rest left and shrinks the array,
    /// then decodes the bytes with the given UTF-16 byte order.
    /// </summary>
    private void UnescapeText(ref string value, Encoding encoding)
    {
        byte[] data = GetLatinBytes(value.Substring(2));
        for (int index = 0; index < data.Length - 1; index++)
        {
            if (data[index] != 92)
            {
                continue;
            }
            byte next = data[index + 1];
            if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92)
            {
                for (int shift = index; shift < data.Length - 1; shift++)
                {
                    data[shift] = data[shift + 1];
                }
                byte[] shortened = new byte[data.Length - 1];
                Buffer.BlockCopy(data, 0, shortened, 0, data.Length - 1);
                data = shortened;
                index--;
            }
        }
        value = encoding.GetString(data, 0, data.Length);
    }

    bool IBoolLong.GetStatus()
    {
        // Throws on every call.
        throw new Exception(PdfNamedAction.DecryptString("", 6));
    }

    /// <summary>
    /// Encrypts the current bytes in place once, using objNumber as the key input. Later calls, and
    /// calls with a null encryptor, return without doing anything.
    /// </summary>
    public void Write(EncryptionHandler encryptor, long objNumber)
    {
        if (encryptor == null || isConverted)
        {
            return;
        }

        isConverted = true;
        Text = BytesToString(GetBytes());
        string encrypted = BytesToString(encryptor.ComputeObjectKey(objNumber, GetBytes(), false));
        // The encrypted result replaces the text only when both it and the current text are
        // non-empty.
        if (encrypted != string.Empty && Text != string.Empty)
        {
            Text = encrypted;
        }

        // Each byte order mark is turned into a two-char string with one char per byte, so it can
        // be matched against the start of the text.
        string littleEndianMark = BytesToString(Encoding.Unicode.GetPreamble());
        string bigEndianMark = BytesToString(Encoding.BigEndianUnicode.GetPreamble());
        if (Text.Length <= 1)
        {
            return;
        }
        if (Text.Substring(0, 2).Equals(littleEndianMark))
        {
            UnescapeText(ref text, Encoding.Unicode);
        }
        else if (Text.Substring(0, 2).Equals(bigEndianMark))
        {
            UnescapeText(ref text, Encoding.BigEndianUnicode);
        }
    }

    #endregion

    #region Object public properties

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Only an actual change clears the byte cache and resets the forced encoding.
            // Assigning the same value keeps both.
            if (value != text)
            {
                text = value;
                bytes = null;
                ForcedEncoding = ForceEncoding.None;
            }
        }
    }

    internal bool IsParsed
    {
        get
        {
            return isParsed;
        }
    }

    internal bool IsEncrypted
    {
        get
        {
            return isEncrypted;
        }
        set
        {
            // Ignored once the string is parsed.
            if (!isParsed)
            {
                isEncrypted = value;
            }
        }
    }

    internal ForceEncoding ForcedEncoding
    {
        get
        {
            return forcedEncoding;
        }
        set
        {
            forcedEncoding = value;
        }
    }

    public bool IsConverted
    {
        get
        {
            return isConverted;
        }
    }

    bool IBoolLong.IsModified()
    {
        return IsConverted;
    }

    internal byte[] GetBytes()
    {
        // Encodes the text lazily and caches the result until Text changes.
        if (bytes == null)
        {
            bytes = EncodeText();
        }
        return bytes;
    }

    internal byte[] GetEncodedBytes()
    {
        return EncodeEscaped();
    }

    public string Decode()
    {
        string result = string.Empty;
        // Applies only when Unicode is forced and the first two chars are codes 254 and 255. The
        // remaining chars are truncated to bytes and decoded as UTF-16BE.
        if (Text.Length >= 2 && Text[0] == 254 && Text[1] == 255 && ForcedEncoding == ForceEncoding.Unicode)
        {
            byte[] data = new byte[Text.Length - 2];
            for (int index = 0; index < Text.Length - 2; ++index)
            {
                data[index] = (byte)Text[index + 2];
            }
            return Encoding.BigEndianUnicode.GetString(data);
        }
        if (ForcedEncoding == ForceEncoding.ASCII)
        {
            PdfEncodings.ForEncoding(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).TranslateString(Text, IsParsed);
            return result;
        }
        // In every other case the stored text is returned unchanged.
        return Text;
    }

    public PrimitiveStatus Status
    {
        get
        {
            return status;
        }
    }

    PrimitiveStatus PdfObject.GetStatus()
    {
        return Status;
    }

    public void SetStatus(PrimitiveStatus value)
    {
        status = value;
    }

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

    bool PdfObject.IsModified()
    {
        // Reports the indirect flag as the modified state, and SetModified below writes the same
        // field.
        return IsIndirect;
    }

    void PdfObject.SetModified(bool value)
    {
        IsIndirect = value;
    }

    public int ObjectNumber
    {
        get
        {
            return objectIndex;
        }
    }

    int PdfObject.GetIndex()
    {
        return ObjectNumber;
    }

    public void SetIndex(int value)
    {
        objectIndex = value;
    }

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

    #endregion
}
