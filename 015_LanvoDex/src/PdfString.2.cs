using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.General.Render;
using LanvoDex.IO;
using LanvoDex.Security;

internal class PdfString : IToggle, IPdfSaveable
{
    #region Constants

    /// <summary>
    /// Delimiters of literal strings.
    /// </summary>
    public const string EmptyParens = "()";

    /// <summary>
    /// Delimiters of hexadecimal strings.
    /// </summary>
    public const string AngleBrackets = "<>";

    /// <summary>
    /// Formats bytes as hex digits.
    /// </summary>
    private const string HEX_FORMAT = @"{0:X2}";

    #endregion

    internal enum ForceEncoding
    {
        None,
        ASCII,
        Unicode
    }

    private enum SourceType
    {
        StringValue,
        ByteBuffer,
    }

    #region Fields

    private bool m_isParsed;
    private string m_value;
    private byte[] m_bytes;
    private bool m_isDirty;
    private ForceEncoding m_forceEncoding;
    private bool m_isDecoded;
    private PrimitiveStatus primitiveStatus;
    private bool m_isEnabled;
    private int m_offset;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    public string Text
    {
        get { return m_value; }
        set
        {
            if (value != m_value)
            {
                m_value = value;
                m_bytes = null;
                Encoding = ForceEncoding.None;
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the text has been parsed.
    /// Setting it changes the dirty flag as long as the text is not parsed.
    /// </summary>
    internal bool IsParsed
    {
        get { return m_isParsed; }
        set
        {
            if (!m_isParsed)
                m_isDirty = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the text is dirty.
    /// </summary>
    internal bool IsDirty
    {
        get { return m_isDirty; }
    }

    /// <summary>
    /// Gets or sets the type of the force encoding.
    /// </summary>
    internal ForceEncoding Encoding
    {
        get { return m_forceEncoding; }
        set { m_forceEncoding = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the string has already been saved.
    /// </summary>
    public bool IsDecoded
    {
        get { return m_isDecoded; }
    }

    public PrimitiveStatus Status
    {
        get { return primitiveStatus; }
        set { primitiveStatus = value; }
    }

    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set { m_isEnabled = value; }
    }

    public int Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    bool IPdfSaveable.Save
    {
        get { throw new Exception(""); }
    }

    #endregion

    #region PdfString ctor overloads

    public PdfString()
    {
    }

    /// <summary>
    /// To be used inside the library.
    /// </summary>
    public PdfString(string value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        if (value.Length > 0 && value[0] == (char)0xFEFF)
        {
            m_value = value.Substring(1);
        }
        else
        {
            m_value = value;
            m_bytes = ConvertHexStrToBytes(value);
        }
    }

    /// <summary>
    /// Initializes a new instance from a text or, if <paramref name="isText"/> is false, from a hex string.
    /// </summary>
    public PdfString(string value, bool isText)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        if (isText || value == string.Empty)
        {
            this.m_value = value;
        }
        else
        {
            this.m_bytes = FromHexString(value);

            if (this.m_bytes.Length == 0)
            {
                this.m_value = value;
            }
            else if (this.m_bytes.Length > 1 && this.m_bytes[0] == 0xfe && this.m_bytes[1] == 0xff)
            {
                this.m_value = System.Text.Encoding.BigEndianUnicode.GetString(this.m_bytes, 2, this.m_bytes.Length - 2);
            }
            else
            {
                this.m_value = BytesToString(this.m_bytes);
            }
        }

        this.m_isParsed = true;
    }

    /// <summary>
    /// Initializes a new instance of the PdfString class with a byte buffer value.
    /// </summary>
    public PdfString(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("bytes");

        m_bytes = bytes;
        if (m_bytes.Length > 1 && m_bytes[0] == 0xfe && m_bytes[1] == 0xff)
        {
            m_value = System.Text.Encoding.BigEndianUnicode.GetString(m_bytes, 2, m_bytes.Length - 2);
        }
        else
        {
            m_value = BytesToString(m_bytes);
        }

        m_isParsed = true;
    }

    #endregion

    #region Conversions

    /// <summary>
    /// Gets the encoded bytes of the text, computing them once.
    /// </summary>
    internal byte[] GetEncodedBytes()
    {
        if (m_bytes == null)
            m_bytes = EncodeValue();

        return m_bytes;
    }

    /// <summary>
    /// Gets the bytes of the text with escape sequences resolved.
    /// </summary>
    internal byte[] GetRawBytes()
    {
        return EncodeRawValue();
    }

    /// <summary>
    /// Decodes the text according to its forced encoding.
    /// </summary>
    public string DecodeText()
    {
        string result = string.Empty;

        if (Text.Length >= 2 && Text[0] == 254 && Text[1] == 255 && Encoding == ForceEncoding.Unicode)
        {
            byte[] content = new byte[Text.Length - 2];
            for (int idx = 0; idx < Text.Length - 2; idx++)
            {
                content[idx] = (byte)Text[idx + 2];
            }
            result = System.Text.Encoding.BigEndianUnicode.GetString(content);
            return result;
        }

        if (Encoding != ForceEncoding.ASCII)
            return Text;

        EncodingFactory.kxp(PdfElement.EncodingType.WinAnsiEncoding).kxj(Text, IsParsed);
        return result;
    }

    /// <summary>
    /// Converts each byte to the character with the same code.
    /// </summary>
    public static string BytesToString(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("");

        return BytesToStringRange(bytes, bytes.Length);
    }

    /// <summary>
    /// Converts the first <paramref name="length"/> bytes to characters with the same codes.
    /// </summary>
    internal static string BytesToStringRange(byte[] bytes, int length)
    {
        if (bytes == null)
            throw new ArgumentNullException("");

        if (length > bytes.Length)
            throw new ArgumentOutOfRangeException("", "");

        char[] chars = new char[length];
        for (int idx = 0; idx < length; idx++)
        {
            chars[idx] = (char)bytes[idx];
        }

        return new string(chars);
    }

    /// <summary>
    /// Checks whether the string holds characters outside the ASCII range.
    /// </summary>
    public static bool HasNonAsciiChars(string input)
    {
        if (input == null)
            throw new ArgumentNullException("");

        return System.Text.Encoding.UTF8.GetByteCount(input) != input.Length;
    }

    /// <summary>
    /// Encodes the input as big-endian UTF-16, optionally prefixed with the byte order mark.
    /// </summary>
    public static byte[] EncodeUnicode(string input, bool addPreamble)
    {
        if (input == null)
            throw new ArgumentNullException("input");

        int byteLength = System.Text.Encoding.BigEndianUnicode.GetByteCount(input);
        byte[] bl = null;
        int offset = 0;

        if (addPreamble)
        {
            bl = System.Text.Encoding.BigEndianUnicode.GetPreamble();
            offset = bl.Length;
            byteLength += offset;
        }

        byte[] array = new byte[byteLength];

        if (addPreamble)
            bl.CopyTo(array, 0);

        System.Text.Encoding.BigEndianUnicode.GetBytes(input, 0, input.Length, array, offset);
        return array;
    }

    /// <summary>
    /// Converts the specified DateTime value to a PDF date string.
    /// </summary>
    public static string FormatDate(DateTime value)
    {
        return value.ToString("D:yyyyMMddHHmmss");
    }

    /// <summary>
    /// Compares two strings (according to ISO/IEC 8824, 5.9).
    /// </summary>
    internal static int Compare(PdfString string1, PdfString string2)
    {
        byte[] bytes1 = string1.GetEncodedBytes();
        byte[] bytes2 = string2.GetEncodedBytes();
        int minLength = Math.Min(bytes1.Length, bytes2.Length);
        int diff = 0;
        int ich = 0;
        for (; ich < minLength; ich++)
        {
            byte ch1 = bytes1[ich];
            byte ch2 = bytes2[ich];
            diff = ch1 - ch2;
            if (diff != 0)
                break;
        }

        if (diff == 0)
            diff = bytes1.Length - bytes2.Length;

        return diff;
    }

    /// <summary>
    /// Creates a new PdfString containing the specified value.
    /// </summary>
    public static PdfString FromText(string value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        return new PdfString(value);
    }

    /// <summary>
    /// Gets the delimited bytes of the string, encrypted when the document requires it.
    /// </summary>
    internal byte[] ToEncryptedBytes(PdfDocumentBase document)
    {
        byte[] data = null;

        if (IsParsed)
        {
            if (m_bytes != null)
                data = ConvertHexStrToBytes(ToHexString(m_bytes));
            else
                data = ConvertHexStrToBytes(Text);
        }
        else
        {
            data = EncodeValue();

            PdfSecurity security = (document == null) ? null : document.Security;

            if (security == null || !security.Enabled)
            {
                StringBuilder prefix = new StringBuilder();
                if (data.Length > 10)
                {
                    for (int idx = 0; idx < 10; idx++)
                    {
                        prefix.Append(Convert.ToChar(data[idx]));
                    }
                }

                if (prefix.ToString() == "")
                {
                    byte[] stripped = new byte[data.Length - 10];
                    for (int idx = 0; idx < data.Length - 10; idx++)
                    {
                        stripped[idx] = data[idx + 10];
                    }
                    data = stripped;
                }
                else
                {
                    data = EscapeBytes(data);
                }
            }
        }

        MemoryStream ms = new MemoryStream(data.Length + 2);
        string delimiters = IsParsed ? "" : "";
        bool isHex = false;

        data = EncryptBytes(data, document);

        for (int idx = 0; idx < data.Length; idx++)
        {
            byte b = data[idx];
            isHex = (b >= 48 && b <= 57) || (b >= 65 && b <= 70) || (b >= 97 && b <= 102);
        }

        if (IsParsed && !isHex)
            data = ConvertHexStrToBytes(ToHexString(data));

        ms.WriteByte((byte)delimiters[0]);
        ms.Write(data, 0, data.Length);
        ms.WriteByte((byte)delimiters[1]);
        byte[] retVal = ms.ToArray();
        ms.Dispose();
        return retVal;
    }

    /// <summary>
    /// Converts each character of the string to a byte.
    /// </summary>
    private static byte[] ConvertHexStrToBytes(string input)
    {
        // check null ref
        if (input == null)
            throw new ArgumentNullException("input");

        byte[] retVal = new byte[input.Length];
        int idxRet = 0;
        int len = input.Length;
        for (int idxStr = 0; idxStr < len; idxStr++)
        {
            retVal[idxRet] = (byte)input[idxStr];
            idxRet++;
        }
        return retVal;
    }

    /// <summary>
    /// Resolves the escape sequences of a literal string.
    /// </summary>
    private static byte[] UnescapeString(string src)
    {
        List<byte> bytes = new List<byte>();

        for (int i = 0; i < src.Length; i++)
        {
            char ch = src[i];

            if (ch != '\\')
            {
                if (ch != '\r')
                    bytes.Add((byte)ch);
                continue;
            }

            if (i + 1 >= src.Length)
            {
                bytes.Add((byte)92);
                continue;
            }

            char next = src[i + 1];
            switch (next)
            {
                case 'f':
                    bytes.Add((byte)12);
                    i++;
                    break;
                case 'r':
                    bytes.Add((byte)13);
                    i++;
                    break;
                case 'n':
                    bytes.Add((byte)10);
                    i++;
                    break;
                case 't':
                    bytes.Add((byte)9);
                    i++;
                    break;
                case 'v':
                    bytes.Add((byte)11);
                    i++;
                    break;
                case '\\':
                    bytes.Add((byte)92);
                    i++;
                    break;
                case '(':
                    bytes.Add((byte)40);
                    i++;
                    break;
                case ')':
                    bytes.Add((byte)41);
                    i++;
                    break;
                default:
                    if (next >= '0' && next <= '7' && i + 3 < src.Length
                        && src[i + 2] >= '0' && src[i + 2] <= '7'
                        && src[i + 3] >= '0' && src[i + 3] <= '7')
                    {
                        int value = (next - '0') * 64 + (src[i + 2] - '0') * 8 + (src[i + 3] - '0');
                        bytes.Add((byte)value);
                        i += 3;
                    }
                    else
                    {
                        bytes.Add((byte)92);
                    }
                    break;
            }
        }

        return bytes.ToArray();
    }

    /// <summary>
    /// Converts byte array to hex string (uppercase).
    /// </summary>
    internal static string ToHexString(byte[] bytes)
    {
        if (bytes == null)
            return string.Empty;

        StringBuilder bd = new StringBuilder();

        int len = bytes.Length;
        for (int idxByte = 0; idxByte < len; idxByte++)
        {
            bd.AppendFormat(HEX_FORMAT, bytes[idxByte]);
        }

        return bd.ToString();
    }

    /// <summary>
    /// Encrypts the bytes when the document's security is enabled and escapes the result.
    /// </summary>
    private byte[] EncryptBytes(byte[] bytes, PdfDocumentBase document)
    {
        if (bytes == null)
            throw new ArgumentNullException("");

        PdfSecurity security = (document == null) ? null : document.Security;

        if (security == null || !security.Enabled)
            return bytes;

        long objKey = document.CurrentSavingObj.yjw;
        bytes = security.Encryptor.abzn(objKey, bytes, true);
        return EscapeBytes(bytes);
    }

    /// <summary>
    /// Escapes the special characters of a literal string.
    /// </summary>
    internal static byte[] EscapeBytes(byte[] bytes)
    {
        if (bytes == null)
            throw new ArgumentNullException("");

        MemoryStream ms = new MemoryStream();

        foreach (byte b in bytes)
        {
            switch (b)
            {
                case 0x0d:
                    ms.WriteByte((byte)'\\');
                    ms.WriteByte((byte)'r');
                    break;
                case (byte)'(':
                case (byte)')':
                case (byte)'\\':
                case (byte)'>':
                    ms.WriteByte((byte)'\\');
                    ms.WriteByte(b);
                    break;
                default:
                    ms.WriteByte(b);
                    break;
            }
        }

        byte[] retVal = CMapDataSink.kpt(ms);
        ms.Close();
        return retVal;
    }

    /// <summary>
    /// Converts the hex digits of the text to bytes.
    /// </summary>
    public byte[] FromHexString(string text)
    {
        List<byte> bytes = new List<byte>(text.Length);
        foreach (char c in text)
        {
            if (!char.IsLetterOrDigit(c))
                continue;
            byte b = GetPdfStringByte(c);
            bytes.Add(b);
        }

        return PdfEncryptionBytes(bytes);
    }

    private byte GetPdfStringByte(char ch)
    {
        byte res = 0;

        if (ch >= '0' && ch <= '9')
            res = (byte)(ch - '0');
        else if (ch >= 'A' && ch <= 'F')
            res = (byte)(ch - 'A' + 10);
        else if (ch >= 'a' && ch <= 'f')
            res = (byte)(ch - 'a' + 10);
        else
            return 0;
        return res;
    }

    /// <summary>
    /// Combines pairs of hex digit values into bytes.
    /// </summary>
    private byte[] PdfEncryptionBytes(List<byte> bytes)
    {
        List<byte> retVal = new List<byte>(bytes.Count / 2 + 1);
        byte val = 0;
        bool first = true;
        foreach (byte d in bytes)
        {
            if (!first)
            {
                val += d;
                retVal.Add(val);
                first = true;
            }
            else
            {
                val = (byte)(d << 4);
                first = false;
            }
        }

        if (!first)
            retVal.Add(val);

        return retVal.ToArray();
    }

    /// <summary>
    /// Encodes the text, choosing UTF-16 when required.
    /// </summary>
    private byte[] EncodeValue()
    {
        bool isUnicode = !IsDirty && HasNonAsciiChars(m_value);

        if (Encoding == ForceEncoding.ASCII)
            isUnicode = false;
        else if (Encoding == ForceEncoding.Unicode)
            isUnicode = true;

        return EncodeValue(isUnicode);
    }

    /// <summary>
    /// Encodes the text with escape sequences resolved, choosing UTF-16 when required.
    /// </summary>
    private byte[] EncodeRawValue()
    {
        bool isUnicode = !IsDirty && HasNonAsciiChars(m_value);

        if (Encoding == ForceEncoding.ASCII)
            isUnicode = false;
        else if (Encoding == ForceEncoding.Unicode)
            isUnicode = true;

        return EncodeRawValue(isUnicode);
    }

    private byte[] EncodeValue(bool isUnicode)
    {
        return isUnicode ? EncodeUnicode(m_value, !IsDirty) : ConvertHexStrToBytes(m_value);
    }

    private byte[] EncodeRawValue(bool isUnicode)
    {
        return isUnicode ? EncodeUnicode(m_value, !IsDirty) : UnescapeString(m_value);
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Writes the string to the writer.
    /// </summary>
    public void WriteTo(PdfWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("");

        writer.__n4e07408562bedb8b60ce05c1(ToEncryptedBytes(writer.__nef2d127de37b942baad06145()));
    }

    /// <summary>
    /// Replaces the text by the hex form of its encoded bytes.
    /// </summary>
    internal void Reparse()
    {
        if (IsParsed)
            return;

        byte[] bytes = EncodeValue();
        Text = ToHexString(bytes);
        m_isParsed = true;
    }

    /// <summary>
    /// Converts each character of the string to a byte.
    /// </summary>
    internal static byte[] ToBytes(string input)
    {
        return ConvertHexStrToBytes(input);
    }

    /// <summary>
    /// Removes the backslashes before escaped characters that follow the byte order mark
    /// and decodes the rest with the given encoding.
    /// </summary>
    private void RemoveEscapes(ref string text, System.Text.Encoding textEncoding)
    {
        byte[] bytes = ToBytes(text.Substring(2));

        for (int idx = 0; idx < bytes.Length - 1; idx++)
        {
            if (bytes[idx] != 92)
                continue;

            byte next = bytes[idx + 1];
            if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92)
            {
                for (int pos = idx; pos < bytes.Length - 1; pos++)
                {
                    bytes[pos] = bytes[pos + 1];
                }

                byte[] shortened = new byte[bytes.Length - 1];
                Buffer.BlockCopy(bytes, 0, shortened, 0, bytes.Length - 1);
                bytes = shortened;
                idx--;
            }
        }

        text = textEncoding.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Encrypts the text for the given object once.
    /// </summary>
    public void Save(PdfEncryptor encryptor, long objNum)
    {
        if (encryptor == null)
            return;

        if (m_isDecoded)
            return;

        m_isDecoded = true;
        Text = BytesToString(GetEncodedBytes());
        Text = BytesToString(encryptor.abzn(objNum, GetEncodedBytes(), false));

        string littleEndianMark = BytesToString(System.Text.Encoding.Unicode.GetPreamble());
        string bigEndianMark = BytesToString(System.Text.Encoding.BigEndianUnicode.GetPreamble());

        if (Text.Length <= 1)
            return;

        if (Text.Substring(0, 2).Equals(littleEndianMark))
        {
            RemoveEscapes(ref m_value, System.Text.Encoding.Unicode);
            return;
        }

        if (Text.Substring(0, 2).Equals(bigEndianMark))
        {
            RemoveEscapes(ref m_value, System.Text.Encoding.BigEndianUnicode);
        }
    }

    #endregion
}
