/*
 * Holds a PDF string as a .NET string plus a lazily built byte buffer, and turns it into output
 * bytes either as an escaped literal in parentheses or as hex in angle brackets. The constructors
 * pick the form. The hex-converting and byte-array constructors set the initialized flag, which
 * later selects angle brackets. The plain-text constructor leaves it unset, which selects
 * parentheses with escaping. On output, EncryptForDocument builds the body, EncryptBytes encrypts
 * it when the document's security is enabled, and the result is wrapped in the chosen delimiters.
 * ParseObject runs once per instance to decrypt the value through a handler and then decode a
 * leading UTF-16 byte order mark.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.IO;
using LanvoDex.Security;
using LanvoDex.General.Render;

internal class PdfStringObject : IVisibility, IPdfWritable
{
	#region Constants

	public const string EmptyParens = "()";
	public const string AngleBrackets = "<>";
	private const string HexFormat = "{0:X2}";
	/// <summary>
	/// The marker is exactly 10 characters long, which is why EncryptForDocument and ParseObject
	/// strip a fixed 10 bytes or characters when they find it.
	/// </summary>
	private const string EncryptedMarker = "#ENCRYPTED";

	#endregion

	#region Fields

	/// <summary>
	/// Set by the hex-converting and byte-array constructors and by Normalize; once true, IsLiteral
	/// can no longer change and output uses angle brackets.
	/// </summary>
	private bool m_isInitialized;
	private string m_value;
	/// <summary>
	/// Cached bytes for the value; the Value setter clears it, so GetByteBuffer rebuilds it from
	/// the current text.
	/// </summary>
	private byte[] m_byteBuffer;
	private bool m_isLiteral;
	private ForceEncoding m_forceEncoding;
	private bool m_isDecoded;
	private PrimitiveStatus m_status;
	private bool m_isVisible;
	private int m_objectNumber;

	#endregion

	#region Properties

	public string Value
	{
		get { return m_value; }
		set
		{
			// Only a real change resets the cache and Encoding; resetting Encoding to None lets
			// UsesUnicode detect the form again from the new content.
			if (value != m_value)
			{
				m_value = value;
				m_byteBuffer = null;
				Encoding = ForceEncoding.None;
			}
		}
	}

	internal bool IsInitialized
	{
		get { return m_isInitialized; }
	}

	internal bool IsLiteral
	{
		get { return m_isLiteral; }
		set
		{
			// After initialization the literal flag is frozen, so later assignments are silently
			// ignored.
			if (!m_isInitialized)
			{
				m_isLiteral = value;
			}
		}
	}

	internal ForceEncoding Encoding
	{
		get { return m_forceEncoding; }
		set { m_forceEncoding = value; }
	}

	public bool IsDecoded
	{
		get { return m_isDecoded; }
	}

	public PrimitiveStatus Status
	{
		get { return m_status; }
		set { m_status = value; }
	}

	public bool IsVisible
	{
		get { return m_isVisible; }
		set { m_isVisible = value; }
	}

	public int ObjectNumber
	{
		get { return m_objectNumber; }
		set { m_objectNumber = value; }
	}

	bool IPdfWritable.IsEncrypted
	{
		get { throw new Exception("This property is not supported."); }
	}

	#endregion

	#region Constructors

	public PdfStringObject()
	{
	}
	
	public PdfStringObject(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		// A leading U+FEFF is dropped and the buffer left null for GetByteBuffer to build later;
		// otherwise each character's low byte is cached. The initialized flag stays false either
		// way, so this instance is written as a literal.
		if (value.Length > 0 && value[0] == '\uFEFF')
		{
			m_value = value.Substring(1);
		}
		else
		{
			m_value = value;
			m_byteBuffer = Encode(value);
		}
	}
	
	/// <summary>
	/// With convert set, the text is read as hex digits; for example "FEFF0041" gives bytes FE FF
	/// 00 41, the byte order mark is seen, and big-endian decoding from offset 2 yields "A". Other
	/// bytes map one-to-one to characters and Encoding is forced to ASCII. With convert unset or
	/// empty text, the value is kept as given.
	/// </summary>
	public PdfStringObject(string value, bool convert)
	{
		if (value != null)
		{
			if (convert && value != string.Empty)
			{
				m_byteBuffer = HexToBytes(value);

				if (m_byteBuffer.Length == 0)
					m_value = value;
				else if (m_byteBuffer[0] == 0xFE && m_byteBuffer[1] == 0xFF)
					m_value = System.Text.Encoding.BigEndianUnicode.GetString(m_byteBuffer, 2, m_byteBuffer.Length - 2);
				else
				{
					m_value = ConvertToString(m_byteBuffer);
					Encoding = ForceEncoding.ASCII;
				}
			}
			else
			{
				m_value = value;
			}
		}
		else
		{
			throw new ArgumentNullException("value");
		}

		m_isInitialized = true;
	}
	
	public PdfStringObject(byte[] value)
	{
		if (value != null)
		{
			m_byteBuffer = value;
			// A byte order mark is only recognised when more than two bytes are present, so a
			// buffer holding just FE FF takes the Latin-1 path.
			if (m_byteBuffer.Length > 2 && m_byteBuffer[0] == 0xFE && m_byteBuffer[1] == 0xFF)
			{
				m_value = System.Text.Encoding.BigEndianUnicode.GetString(m_byteBuffer, 2, m_byteBuffer.Length - 2);
			}
			else
			{
				m_value = ConvertToString(m_byteBuffer);
			}
		}
		else
		{
			throw new ArgumentNullException("value");
		}

		m_isInitialized = true;
	}
	#endregion

	#region Methods

	/// <summary>
	/// Built on first use with the Unicode-or-byte choice made by UsesUnicode, then reused until
	/// Value changes.
	/// </summary>
	internal byte[] GetByteBuffer()
	{
		if (m_byteBuffer == null)
		{
			m_byteBuffer = GetRawBytes();
		}
		return m_byteBuffer;
	}

	/// <summary>
	/// Not cached, and unlike GetByteBuffer it resolves literal escape sequences in the text into
	/// their byte values.
	/// </summary>
	internal byte[] GetEncodedBytes()
	{
		return GetUnescapedBytes();
	}

	public string DecodeText()
	{
		// Here FE and FF are character codes rather than bytes; the low byte of each remaining
		// character is collected, so characters FE FF 00 48 decode as big-endian UTF-16 to "H".
		if (Value.Length >= 2 && Value[0] == 0xFE && Value[1] == 0xFF && Encoding == ForceEncoding.Unicode)
		{
			var bytes = new byte[Value.Length - 2];
			for (var i = 0; i < Value.Length - 2; i++)
			{
				bytes[i] = (byte)Value[i + 2];
			}
			return System.Text.Encoding.BigEndianUnicode.GetString(bytes);
		}

		if (Encoding == ForceEncoding.ASCII)
		{
			ActionSetupBase.GetEncoding(PdfElement.EncodingType.WinAnsiEncoding).GetString(Value, IsInitialized);
			return string.Empty;
		}

		return Value;
	}

	public static string ConvertToString(byte[] byteArray)
	{
		if (byteArray == null)
		{
			throw new ArgumentNullException("byteArray");
		}
		return BytesToLatin1String(byteArray, byteArray.Length);
	}
	
	/// <summary>
	/// Maps each byte to the character with the same code, e.g. 0xE9 becomes 'é'; only the first
	/// actualLength bytes are used.
	/// </summary>
	internal static string BytesToLatin1String(byte[] array, int actualLength)
	{
		char[] charArray;
		if (array == null)
		{
			throw new ArgumentNullException("array");
		}
		else if (actualLength > array.Length)
		{
			throw new ArgumentOutOfRangeException("actualLength", "The length can't exceed the array length.");
		}
		else
		{
			charArray = new char[actualLength];
			for (var i = 0; i < actualLength; i++)
			{
				charArray[i] = (char)array[i];
			}
			return new string(charArray);
		}
	}

	public static bool ContainsNonAsciiChars(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		// UTF-8 uses one byte per character only below 0x80, so "é" gives 2 bytes for 1 character
		// and returns true.
		return System.Text.Encoding.UTF8.GetByteCount(value) != value.Length;
	}

	/// <summary>
	/// When add is true the big-endian preamble FE FF is written first; "A" becomes 00 41, or FE FF
	/// 00 41 with the preamble.
	/// </summary>
	public static byte[] EncodeUnicodeString(string value, bool add)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		var length = System.Text.Encoding.BigEndianUnicode.GetByteCount(value);
		byte[] preamble = null;
		var preambleLength = 0;
		if (add)
		{
			preamble = System.Text.Encoding.BigEndianUnicode.GetPreamble();
			preambleLength = preamble.Length;
			length += preambleLength;
		}
		var array = new byte[length];
		if (add)
			preamble.CopyTo(array, 0);

		System.Text.Encoding.BigEndianUnicode.GetBytes(value, 0, value.Length, array, preambleLength);

		return array;
	}

	public static string FormatUtcDate(DateTime date)
	{
		// The date is converted to UTC first, so the fixed zero offset in the pattern matches the
		// written time.
		return date.ToUniversalTime().ToString("D:yyyyMMddHHmmss+00'00'");
	}

	/// <summary>
	/// Ordinal byte comparison: the first differing byte decides, so [41 42] against [41 43] gives
	/// -1; if one buffer is a prefix of the other, the shorter sorts first, so [41] against [41 00]
	/// gives -1.
	/// </summary>
	internal static int CompareValues(PdfStringObject x, PdfStringObject y)
	{
		byte[] xBytes = x.GetByteBuffer();
		byte[] yBytes = y.GetByteBuffer();

		int minLength = Math.Min(xBytes.Length, yBytes.Length);

		int result;
		for (int i = 0; i < minLength; i++)
		{
			byte xData = xBytes[i];
			byte yData = yBytes[i];
			result = xData - yData;
			if (result != 0)
			{
				return result;
			}
		}
		result = xBytes.Length - yBytes.Length;
		return result;

	}

	#endregion

	#region Static Methods

	/// <summary>
	/// Create new <see cref="PdfStringObject"/> instance.
	/// </summary>
	/// <param name="value">String value.</param>
	/// <returns>Instance of created <see cref="PdfStringObject"/>.</returns>
	public static PdfStringObject FromText(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		var pdfstr = new PdfStringObject(value);
		return pdfstr;
	}

	internal byte[] EncryptForDocument(PdfDocumentBase document)
	{
		byte[] data = null;
		// Initialized strings send their bytes as hex text. Others use raw bytes: with security
		// enabled, a leading marker is removed from the stored value itself and the bytes rebuilt;
		// without security, a leading marker is stripped and the rest left unescaped, while any
		// other data is escaped.
		if (IsInitialized)
		{
			if (m_byteBuffer != null)
			{
				data = Encode(BytesToHexString(m_byteBuffer));
			}
			else
			{
				data = Encode(Value);
			}
		}
		else
		{
			data = GetRawBytes();
			PdfSecurity security;
			if (document == null)
			{
				security = null;
			}
			else
			{
				security = document.Security;
			}
			if (security != null && security.Enabled)
			{
				if (m_value.StartsWith(EncryptedMarker))
				{
					m_value = m_value.Replace(EncryptedMarker, "");
					data = GetRawBytes();
				}
			}
			else
			{
				var prefix = new StringBuilder();
				if (data.Length > 10)
				{
					for (var i = 0; i < 10; i++)
					{
						prefix.Append(Convert.ToChar(data[i]));
					}
				}
				if (prefix.ToString() == EncryptedMarker)
				{
					var stripped = new byte[data.Length - 10];
					for (var i = 0; i < data.Length - 10; i++)
					{
						stripped[i] = data[i + 10];
					}
					data = stripped;
				}
				else
				{
					data = EscapeLiteral(data);
				}
			}
		}

		System.IO.MemoryStream stream = null;
		try
		{
			stream = new System.IO.MemoryStream(data.Length + 2);
			// Angle brackets for hex-form strings, parentheses for literals.
			string brackets = IsInitialized ? AngleBrackets : EmptyParens;
			bool isHex = false;
			// Encryption comes after the body is chosen; EncryptBytes escapes its own encrypted
			// output, because ciphertext can contain delimiter bytes.
			data = EncryptBytes(data, document);
			for (var i = 0; i < data.Length; i++)
			{
				var b = data[i];
				isHex = (b >= 0x30 && b <= 0x39) || (b >= 0x41 && b <= 0x46) || (b >= 0x61 && b <= 0x66);
			}
			if (IsInitialized && !isHex)
			{
				data = Encode(BytesToHexString(data));
			}
			// The opening delimiter, body and closing delimiter are written in order, which is why
			// the stream is sized at the data length plus two.
			stream.WriteByte((byte)brackets[0]);
			stream.Write(data, 0, data.Length);
			stream.WriteByte((byte)brackets[1]);
			return stream.ToArray();
		}
		finally
		{
			if (stream != null)
				stream.Dispose();
		}
	}

	/// <summary>
	/// The key input is the object number of the document's currently saving object, so that object
	/// must be set whenever security is enabled.
	/// </summary>
	private byte[] EncryptBytes(byte[] data, PdfDocumentBase document)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		PdfSecurity security;
		if (document == null)
		{
			security = null;
		}
		else
		{
			security = document.Security;
		}
		if (security != null)
		{
			if (security.Enabled)
			{
				long objId = document.CurrentSavingObj.ObjectNumber;
				data = security.PerformStringEncryption(objId, data, true);
				return EscapeLiteral(data);
			}
		}
		return data;
	}
	
	/// <summary>
	/// Backslash, '&gt;', '(' and ')' get a preceding backslash, and a carriage return is written
	/// as backslash and 'r'; for example the bytes a ( b become a \ ( b.
	/// </summary>
	internal static byte[] EscapeLiteral(byte[] data)
	{
		System.IO.MemoryStream stream = null;
		try
		{
			if (data == null)
			{
				throw new System.ArgumentNullException();
			}
			stream = new System.IO.MemoryStream();
			for (var index = 0; index < data.Length; index++)
			{
				var b = data[index];
				var b1 = b;
				switch (b1)
				{
					case 0x5C:
					case 0x3E:
						{
							stream.WriteByte(0x5C);
							stream.WriteByte(b);
							break;
						}
					case 0x0d:
						{
							stream.WriteByte(0x5C);
							stream.WriteByte(0x72);
							break;
						}
					case 0x28:
					case 0x29:
						{
							stream.WriteByte(0x5C);
							stream.WriteByte(b);
							break;
						}
					default:
						{
							stream.WriteByte(b);
							break;
						}
				}
			}
			var stringBytes = PdfStream.ReadBytes(stream);
			return stringBytes;
		}
		finally
		{
			if (stream != null)
				stream.Dispose();
		}
		
	}

	/// <summary>
	/// Each byte becomes two uppercase hex digits, so [0x0A, 0xFF] gives "0AFF"; a null array gives
	/// an empty string.
	/// </summary>
	internal static string BytesToHexString(byte[] data)
	{
		if (data == null)
		{
			return string.Empty;
		}
		var builder = new StringBuilder();
		for (var i = 0; i < data.Length; i++)
		{
			builder.AppendFormat(HexFormat, data[i]);
		}
		return builder.ToString();
	}

	internal static byte[] ToBytes(string value)
	{
		return Encode(value);
	}
	
	/// <summary>
	/// Characters that are not letters or digits, such as spaces and line breaks, are skipped;
	/// letters outside A–F become nibble 0 via EncodeChar.
	/// </summary>
	public byte[] HexToBytes(string instr)
	{
		var data = new List<byte>(instr.Length);
		for (var i = 0; i < instr.Length; i++)
		{
			var charc = instr[i];
			if (!char.IsLetterOrDigit(charc))
			{
				continue;
			}
			data.Add(EncodeChar(charc));
		}
		return EncodeStream(data);
	}
	#endregion

	#region Helper Methods

	private byte EncodeChar(char value)
	{
		byte result;
		if (value >= 0x30 && value <= 0x39)
		{
			result = (byte)(value - 48);
		}
		else
		{
			if (value >= 0x41 && value <= 0x46)
			{
				result = (byte)(value - 65 + 10);
			}
			else
			{
				if (value >= 0x61 && value <= 0x66)
				{
					result = (byte)(value - 97 + 10);
				}
				else
				{
					result = 0;
				}
			}
		}
		return result;
	}
	
	private byte[] EncodeStream(List<byte> data)
	{
		// Nibbles are paired high then low; with an odd count the last nibble fills the high half
		// alone, so "ABC" gives AB C0.
		var result = new List<byte>(data.Count / 2 + 1);
		var isHigh = true;
		byte value = 0;
		foreach (var nibble in data)
		{
			if (isHigh)
			{
				value = (byte)(nibble << 4);
				isHigh = false;
			}
			else
			{
				value += nibble;
				result.Add(value);
				isHigh = true;
			}
		}
		if (!isHigh)
		{
			result.Add(value);
		}
		return result.ToArray();
	}

	/// <summary>
	/// Resolves literal escapes: a backslash before a line break is dropped together with it, and
	/// octal needs three digits, so "\101" gives 65. With fewer digits, or a trailing backslash,
	/// the backslash is kept as a byte.
	/// </summary>
	private static byte[] UnescapeLiteral(string value)
	{
		var result = new List<byte>();
		for (var i = 0; i < value.Length; i++)
		{
			var c = value[i];
			if (c != '\\')
			{
				result.Add((byte)c);
				continue;
			}
			if (i + 1 >= value.Length)
			{
				result.Add(0x5C);
				continue;
			}
			var next = value[i + 1];
			switch (next)
			{
				case 'f':
					result.Add(12);
					i++;
					break;
				case 'r':
					result.Add(13);
					i++;
					break;
				case 'n':
					result.Add(10);
					i++;
					break;
				case 't':
					result.Add(9);
					i++;
					break;
				case 'b':
					result.Add(8);
					i++;
					break;
				case '\\':
					result.Add(92);
					i++;
					break;
				case '(':
					result.Add(40);
					i++;
					break;
				case ')':
					result.Add(41);
					i++;
					break;
				case '\r':
				case '\n':
					i++;
					break;
				default:
					if (next >= '0' && next <= '7' && i + 3 < value.Length
						&& value[i + 2] >= '0' && value[i + 2] <= '7'
						&& value[i + 3] >= '0' && value[i + 3] <= '7')
					{
						var code = (next - '0') * 64 + (value[i + 2] - '0') * 8 + (value[i + 3] - '0');
						result.Add((byte)code);
						i += 3;
					}
					else
					{
						result.Add(0x5C);
					}
					break;
			}
		}
		return result.ToArray();
	}

	private bool UsesUnicode()
	{
		// Literal strings never switch to Unicode on their own; a forced encoding overrides
		// detection in both directions.
		var unicode = IsLiteral ? false : ContainsNonAsciiChars(m_value);
		if (Encoding == ForceEncoding.ASCII)
			unicode = false;
		else if (Encoding == ForceEncoding.Unicode)
			unicode = true;
		return unicode;
	}

	private byte[] GetRawBytes()
	{
		return GetRawBytes(UsesUnicode());
	}

	private byte[] GetUnescapedBytes()
	{
		return GetUnescapedBytes(UsesUnicode());
	}

	private byte[] GetRawBytes(bool unicode)
	{
		// Non-literal Unicode strings carry the byte order mark; literal ones are encoded without
		// it.
		if (unicode)
			return EncodeUnicodeString(m_value, !IsLiteral);
		return Encode(m_value);
	}

	private byte[] GetUnescapedBytes(bool unicode)
	{
		if (unicode)
			return EncodeUnicodeString(m_value, !IsLiteral);
		return UnescapeLiteral(m_value);
	}

	/// <summary>
	/// Encodes pdf string
	/// </summary>
	/// <param name="str">a string to be encoded</param>
	/// <returns>encoded <see cref="T:System.Byte"/>[]</returns>
	private static byte[] Encode(string str)
	{
		if (str == null)
		{
			throw new ArgumentNullException("str");
		}
		// Keeps only the low byte of each character, so U+0100 becomes 0x00.
		var array = new byte[str.Length];
		for (var i = 0; i < str.Length; i++)
		{
			array[i] = (byte) str[i];
		}
		return array;
	}

	/// <summary>
	/// Drops the first two characters, which hold the byte order mark, then removes a backslash
	/// before '(', ')', carriage return, '&gt;' or backslash by shifting the remaining bytes left.
	/// It decodes what remains with the given encoding and writes the result back through the ref
	/// parameter.
	/// </summary>
	private void DecodeEscapedUnicode(ref string text, System.Text.Encoding encoding)
	{
		var data = ToBytes(text.Substring(2));
		for (var i = 0; i < data.Length - 1; i++)
		{
			if (data[i] != 0x5C)
			{
				continue;
			}
			var next = data[i + 1];
			if (next == 0x28 || next == 0x29 || next == 0x0D || next == 0x3E || next == 0x5C)
			{
				for (var j = i; j < data.Length - 1; j++)
				{
					data[j] = data[j + 1];
				}
				var shortened = new byte[data.Length - 1];
				Buffer.BlockCopy(data, 0, shortened, 0, data.Length - 1);
				data = shortened;
				i--;
			}
		}
		text = encoding.GetString(data, 0, data.Length);
	}
	#endregion

	#region Writing and Parsing

	public void WriteValueTo(IPdfWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// The writer's document supplies the security settings used during encryption.
		writer.Write(EncryptForDocument(writer.Document));
	}

	/// <summary>
	/// Turns a literal into its hex text and marks it initialized, so later output uses angle
	/// brackets; for example "AB" becomes "4142". The Value setter clears the buffer and Encoding
	/// along the way.
	/// </summary>
	internal void Normalize()
	{
		if (!IsInitialized)
		{
			var data = GetRawBytes();
			Value = BytesToHexString(data);
			m_isInitialized = true;
		}
	}

	public void ParseObject(EncryptionHandler handler, long objectNumber)
	{
		// The decoded flag makes this run at most once per instance, and it is skipped when no
		// handler is given.
		if (handler == null || m_isDecoded)
		{
			return;
		}

		m_isDecoded = true;
		Value = ConvertToString(GetByteBuffer());

		// Only the bytes after the 10-byte marker are decrypted. Encoding is saved and restored
		// around each Value assignment because the setter resets it.
		if (Value.StartsWith(EncryptedMarker))
		{
			var length = Value.Length - 10;
			var data = new byte[length];
			for (var i = 0; i < length; i++)
			{
				data[i] = GetByteBuffer()[10 + i];
			}
			var encoding = Encoding;
			Value = ConvertToString(handler.Encrypt(objectNumber, data, false));
			m_byteBuffer = ToBytes(Value);
			Encoding = encoding;
		}
		else
		{
			var decrypted = ConvertToString(handler.Encrypt(objectNumber, GetByteBuffer(), false));
			// The decrypted text replaces the value only when both it and the current value are
			// non-empty.
			if (decrypted != string.Empty && Value != string.Empty)
			{
				var encoding = Encoding;
				Value = decrypted;
				Encoding = encoding;
			}
		}

		// The little-endian mark is checked first and returns; only otherwise is the big-endian
		// mark checked.
		var unicodePreamble = ConvertToString(System.Text.Encoding.Unicode.GetPreamble());
		var bigEndianPreamble = ConvertToString(System.Text.Encoding.BigEndianUnicode.GetPreamble());
		if (Value.Length > 1)
		{
			if (Value.Substring(0, 2).Equals(unicodePreamble))
			{
				DecodeEscapedUnicode(ref m_value, System.Text.Encoding.Unicode);
				return;
			}
			if (Value.Substring(0, 2).Equals(bigEndianPreamble))
			{
				DecodeEscapedUnicode(ref m_value, System.Text.Encoding.BigEndianUnicode);
			}
		}
	}
	#endregion

	#region Nested Classes
	/// <summary>
	/// None lets UsesUnicode decide from the content; ASCII and Unicode override that detection.
	/// </summary>
	internal enum ForceEncoding
	{
		/// <summary>
		/// No encoding.
		/// </summary>
		None,
		/// <summary>
		/// Ascii encoding.
		/// </summary>
		ASCII,
		/// <summary>
		/// Unicode encoding.
		/// </summary>
		Unicode
	}

	private enum SourceType
	{
		/// <summary>
		/// .Net string used as source.
		/// </summary>
		StringValue,
		/// <summary>
		/// Byte buffer string used as source.
		/// </summary>
		ByteBuffer
	}
	#endregion

}
