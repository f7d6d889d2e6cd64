/*
 * Holds a PDF string object as a .NET string plus a byte form that is built on demand, and turns
 * it into the bytes written to a document. The constructors take text, hex text or raw bytes, and
 * the last two mark the instance as loaded. EncodeForDocument is the write path: it picks the
 * bytes, escapes them, encrypts them through the document's security when that is enabled, and
 * wraps them in delimiters. Loaded instances are written between angle brackets and others between
 * parentheses. Setting Value to a new string clears the byte cache and the forced encoding, so
 * RawBytes is rebuilt from the text on its next read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.IO;
using LanvoDex.Security;

internal class PdfString : IPdfObject, IEncryptable
{
	#region Fields
	public const string ParenText = "()";
	public const string AngleText = "<>";
	private const string sHexForm = "{0:X2}";
	/// <summary>
	/// Set by the hex and byte constructors and by RefreshValue. Once it is true, IsHex is frozen
	/// and EncodeForDocument uses angle brackets.
	/// </summary>
	private bool m_isLoaded;

	private String m_value;
	/// <summary>
	/// Byte cache for m_value. While it is null, RawBytes rebuilds it from m_value through
	/// GetValueBytes.
	/// </summary>
	private byte[] m_bytes;
	private bool m_isHex;
	private ForceEncoding m_forceEncoding;
	private bool m_isEncrypted;
	private LanvoDex.IO.PrimitiveStatus m_status;
	private bool m_isModified;

	private int m_objectNumber;
	#endregion

	#region Properties
	public string Value
	{
		get
		{
			return m_value;
		}
		set
		{
			// Only a real change resets the cache and forced encoding, so assigning the same
			// string keeps bytes that came from the byte-array constructor.
			if (value != m_value)
			{
				m_value = value;
				m_bytes = null;
				Encoding = ForceEncoding.None;
			}
		}
	}

	internal bool IsLoaded
	{
		get
		{
			return m_isLoaded;
		}
	}

	internal bool IsHex
	{
		get
		{
			return m_isHex;
		}
		set
		{
			// Ignored after load, so a parsed string keeps its hex flag.
			if (!m_isLoaded)
			{
				m_isHex = value;
			}
		}
	}

	internal ForceEncoding Encoding
	{
		get
		{
			return m_forceEncoding;
		}
		set
		{
			m_forceEncoding = value;
		}
	}

	public bool IsEncrypted
	{
		get
		{
			return m_isEncrypted;
		}
	}

	internal byte[] RawBytes
	{
		get
		{
			if (m_bytes == null)
			{
				m_bytes = this.GetValueBytes();
			}
			return m_bytes;
		}
	}

	internal byte[] EncodedBytes
	{
		get
		{
			return this.GetEncodedValueBytes();
		}
	}

	public string DecodeText
	{
		get
		{
			string text = string.Empty;
			// The test is on chars, not bytes. If the first two chars are U+00FE and U+00FF and
			// Unicode is forced, the rest is read as one byte per char and decoded as UTF-16BE.
			// For example, chars FE FF 00 41 give "A".
			if (Value.Length >= 2 && Value[0] == 0xfe && Value[1] == 0xff && Encoding == ForceEncoding.Unicode)
			{
				byte[] buffer = new byte[Value.Length - 2];
				for (int i = 0; i < Value.Length - 2; i++)
					buffer[i] = (byte)Value[i + 2];
				text = System.Text.Encoding.BigEndianUnicode.GetString(buffer);
				return text;
			}
			if (Encoding == ForceEncoding.ASCII)
			{
				EncodingRegistry.ivt(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).fnv(Value, IsLoaded);
				return text;
			}
			// With no forced encoding and no FE FF start, the stored text is returned unchanged.
			return Value;
		}
	}

	public LanvoDex.IO.PrimitiveStatus Status
	{
		get
		{
			return m_status;
		}
		set
		{
			m_status = value;
		}
	}

	public bool IsModified
	{
		get
		{
			return m_isModified;
		}
		set
		{
			m_isModified = value;
		}
	}

	public int ObjectNumber
	{
		get
		{
			return m_objectNumber;
		}
		set
		{
			m_objectNumber = value;
		}
	}

	bool IEncryptable.WasEncrypted
	{
		get
		{
			// Any read through the interface throws.
			throw new Exception("The operation is not supported.");
		}
	}
	#endregion

	#region Constructor
	public PdfString()
	{

	}

	public PdfString(String value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(@"value");
		}

		// A leading U+FEFF is stripped and m_bytes is left null, so RawBytes later derives the
		// bytes from the remaining text.
		if (value.Length > 0 && value[0] == '\uFEFF')
		{
			this.m_value = value.Substring(1);
			return;
		}

		this.m_value = value;
		// Each char is truncated to its low byte.
		m_bytes = ConvertStringToByteArray(value);
	}

	public PdfString(String value, bool hex)
	{
		if (value == null)
			throw new ArgumentNullException(@"value");

		// If hex is true or the text is empty, the text is stored verbatim. Otherwise it is parsed
		// as hex digits.
		if (hex || value == string.Empty)
		{
			this.m_value = value;
		}
		else
		{
			this.m_bytes = this.HexToBytes(value);
			// No digits keeps the original text. A FE FF start is decoded as UTF-16BE after those
			// two bytes, and anything else maps one byte to one char. For example, "FEFF0041"
			// gives bytes FE FF 00 41, which gives "A".
			if (this.m_bytes.Length == 0)
				this.m_value = value;
			else if (this.m_bytes.Length > 1 && this.m_bytes[0] == 0xFE && this.m_bytes[1] == 0xFF)
				this.m_value = System.Text.Encoding.BigEndianUnicode.GetString(this.m_bytes, 2, this.m_bytes.Length - 2);
			else
				this.m_value = BytesToString(this.m_bytes);
		}
		m_isLoaded = true;
	}

	public PdfString(byte[] bytes)
	{
		if (bytes == null)
			throw new ArgumentNullException("bytes");

		m_bytes = bytes;

		// More than two bytes are required, so an array of exactly FE FF becomes two Latin-1 chars
		// rather than an empty string.
		if (m_bytes != null && m_bytes.Length > 2 && m_bytes[0] == 0xFE && m_bytes[1] == 0xFF)
		{
			this.m_value = System.Text.Encoding.BigEndianUnicode.GetString(this.m_bytes, 2, this.m_bytes.Length - 2);
		}
		else
		{
			m_value = BytesToString(m_bytes);
		}
		m_isLoaded = true;
	}
	#endregion

	#region Methods
	public static string BytesToString(byte[] buffer)
	{
		if (buffer == null)
			throw new ArgumentNullException("buffer");

		return BytesToLatin1Range(buffer, buffer.Length);
	}

	internal static string BytesToLatin1Range(byte[] buffer, int length)
	{
		if (buffer == null)
			throw new ArgumentNullException("buffer");

		if (length > buffer.Length)
			throw new ArgumentOutOfRangeException("length", "Length cannot be bigger than buffer's size.");

		// Each byte becomes the char with the same code (0 to 255), so the result round-trips
		// through ConvertStringToByteArray.
		char[] result = new char[length];

		for (int i = 0; i < length; i++)
			result[i] = (char)buffer[i];

		return new string(result);
	}

	/// <summary>
	/// Checks if the string contains characters outside the ASCII range.
	/// </summary>
	public static bool HasMultiByteChars(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(@"text");
		}
		// The UTF-8 byte count equals the char count only when every char is below U+0080. For
		// example, "é" counts 2 bytes for 1 char, which gives true.
		return System.Text.Encoding.UTF8.GetByteCount(text) != text.Length;
	}

	public static byte[] EncodeUnicodeBytes(string fieldData, bool withPreamble)
	{
		if (fieldData == null)
			throw new ArgumentNullException("fieldData");

		Byte[] result;
		Byte[] preamble = null;
		Int32 preambleLength = 0;
		// The result is the UTF-16BE form of fieldData, optionally preceded by the FE FF preamble.
		// For example, "A" with the preamble gives FE FF 00 41.
		Int32 size = System.Text.Encoding.BigEndianUnicode.GetByteCount(fieldData);
		if (withPreamble)
		{
			preamble = System.Text.Encoding.BigEndianUnicode.GetPreamble();
			preambleLength = preamble.Length;
			size += preambleLength;
		}
		result = new Byte[size];
		if (withPreamble)
			preamble.CopyTo(result, 0);
		System.Text.Encoding.BigEndianUnicode.GetBytes(fieldData, 0, fieldData.Length, result, preambleLength);

		return result;
	}

	public static string FormatDate(DateTime date)
	{
		// Writes the literal D: prefix followed by year, month, day, 24-hour hour, minute and
		// second, with no time zone part.
		return date.ToString("'D:'yyyyMMddHHmmss");
	}

	internal static int CompareBytes(PdfString xString, PdfString yString)
	{
		byte[] xBytes = xString.RawBytes;
		byte[] yBytes = yString.RawBytes;

		// Compares unsigned bytes lexicographically and returns the difference of the first
		// unequal pair. If one array is a prefix of the other, it returns the length difference,
		// so {1,2} against {1,2,3} gives -1.
		int length = Math.Min(xBytes.Length, yBytes.Length);
		int result = 0;
		for (int index = 0; index < length; index++)
		{
			byte xByte = xBytes[index];
			byte yByte = yBytes[index];

			result = xByte - yByte;
			if (result != 0)
				break;
		}

		if (result == 0)
			result = xBytes.Length - yBytes.Length;

		return result;
	}

	public static PdfString FromString(string pdfString)
	{
		if (pdfString == null)
			throw new ArgumentNullException("pdfString");

		return new PdfString(pdfString);
	}

	internal byte[] EncodeForDocument(PdfDocumentBase doc)
	{
		byte[] data = null;
		if (IsLoaded)
		{
			// Loaded strings become hex-digit text taken from the cached bytes, or are taken char
			// by char from Value when there is no cache.
			if (m_bytes != null)
				data = ConvertStringToByteArray(ToOctalEscaped(m_bytes));
			else
				data = ConvertStringToByteArray(Value);
		}
		else
		{
			data = this.GetValueBytes();
			PdfSecurity security = (doc == null) ? null : doc.Security;
			// Escaping happens here only when security is off. When it is on, EncryptAndEscape
			// escapes after encrypting, so the bytes are never escaped twice.
			if (security == null || !security.Enabled)
			{
				StringBuilder prefix = new StringBuilder();
				// A value longer than 10 bytes that starts with the 10 chars "__MARKER__" is
				// written with that prefix removed and without escaping.
				if (data.Length > 10)
				{
					for (int i = 0; i < 10; i++)
						prefix.Append(Convert.ToChar(data[i]));
				}
				if (prefix.ToString() == "__MARKER__")
				{
					byte[] trimmed = new byte[data.Length - 10];
					for (int i = 0; i < data.Length - 10; i++)
						trimmed[i] = data[i + 10];
					data = trimmed;
				}
				else
				{
					data = EscapeLiteral(data);
				}
			}
		}

		// The capacity adds 2 for the opening and closing delimiter.
		using (MemoryStream stream = new MemoryStream(data.Length + 2))
		{
			string delimiters = IsLoaded ? AngleText : ParenText;
			bool isHexDigit = false;
			// Encrypts and escapes when the document's security is enabled, and otherwise returns
			// data unchanged.
			data = this.EncryptAndEscape(data, doc);
			for (int i = 0; i < data.Length; i++)
			{
				byte current = data[i];
				isHexDigit = (current >= '0' && current <= '9')
					|| (current >= 'A' && current <= 'F')
					|| (current >= 'a' && current <= 'f');
			}
			// For loaded strings whose check above ends false, the output is rewritten as two hex
			// digits per byte before the delimiters are added.
			if (IsLoaded && !isHexDigit)
				data = ConvertStringToByteArray(ToOctalEscaped(data));

			stream.WriteByte((byte)delimiters[0]);
			stream.Write(data, 0, data.Length);
			stream.WriteByte((byte)delimiters[1]);
			return stream.ToArray();
		}
	}

	// Converts .NET string to byte array, i.e. just bytes of chars in .NET string.
	private static byte[] ConvertStringToByteArray(string text)
	{
		if (text == null)
			throw new ArgumentNullException("text");

		// A char above U+00FF loses its high byte, so U+0141 becomes 0x41.
		byte[] result = new byte[text.Length];
		int length = text.Length;
		for (int index = 0; index < length; ++index)
			result[index] = (byte)text[index];

		return result;
	}

	// Resolves the escape sequences of a literal string.
	private static byte[] UnescapeLiteral(string text)
	{
		List<byte> result = new List<byte>();
		for (int index = 0; index < text.Length; index++)
		{
			char current = text[index];
			if (current != '\\')
			{
				// A bare carriage return is dropped, which is why EscapeLiteral writes CR as \r.
				if (current != '\r')
					result.Add((byte)current);
				continue;
			}

			// A trailing lone backslash is kept as byte 92.
			if (index + 1 >= text.Length)
			{
				result.Add(92);
				continue;
			}

			char next = text[index + 1];
			switch (next)
			{
				case 'f':
					result.Add(12);
					index++;
					break;
				case 'r':
					result.Add(13);
					index++;
					break;
				case 'n':
					result.Add(10);
					index++;
					break;
				case 't':
					result.Add(9);
					index++;
					break;
				case 'v':
					result.Add(11);
					index++;
					break;
				case '\\':
					result.Add(92);
					index++;
					break;
				case '(':
					result.Add(40);
					index++;
					break;
				case ')':
					result.Add(41);
					index++;
					break;
				default:
					// Three octal digits form one byte, so \101 gives 65. The cast keeps only the
					// low 8 bits, so \777 (511) gives 255.
					if (next >= '0' && next <= '7' && index + 3 < text.Length
						&& text[index + 2] >= '0' && text[index + 2] <= '7'
						&& text[index + 3] >= '0' && text[index + 3] <= '7')
					{
						int octal = (next - '0') * 64;
						octal += (text[index + 2] - '0') * 8;
						octal += text[index + 3] - '0';
						result.Add((byte)octal);
						index += 3;
					}
					else
					{
						// Otherwise the backslash is kept and the next char is handled normally on
						// the next pass.
						result.Add(92);
					}
					break;
			}
		}
		return result.ToArray();
	}

	internal static string ToOctalEscaped(byte[] bytes)
	{
		if (bytes == null)
			return string.Empty;

		StringBuilder sb = new StringBuilder();
		int length = bytes.Length;
		// Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF". A null array
		// gives an empty string.
		for (int i = 0; i < length; i++)
			sb.AppendFormat(PdfString.sHexForm, bytes[i]);

		return sb.ToString();
	}

	private byte[] EncryptAndEscape(byte[] value, PdfDocumentBase doc)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		PdfSecurity security = null;

		if (doc != null)
			security = doc.Security;

		if (security == null || !security.Enabled)
			return value;

		// The number passed to the encryptor is doc.CurrentSavingObj.qqy.
		long objectNumber = doc.CurrentSavingObj.qqy;
		value = security.Encryptor.dqo(objectNumber, value, true);

		// Escaping comes after encryption because the cipher bytes may contain delimiter or
		// backslash bytes.
		return EscapeLiteral(value);
	}

	/// <summary>
	/// Escapes the following symbols in PDF: \, (, ), >, and carriage return.
	/// </summary>
	internal static byte[] EscapeLiteral(byte[] value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		using (MemoryStream temp = new MemoryStream())
		{
			foreach (byte currentByte in value)
			{
				// A backslash is written before \, (, ) and >, so "a(b" becomes a\(b.
				if (currentByte == 0x5c /* \ */
					|| currentByte == 0x28 /* ( */
					|| currentByte == 0x29 /* ) */
					|| currentByte == 0x3e /* > */)
				{
					temp.WriteByte(0x5c);
					temp.WriteByte(currentByte);
				}
				else if (currentByte == 0x0d)
				{
					// CR is written as \r so that UnescapeLiteral, which drops bare CRs, keeps it.
					temp.WriteByte(0x5c);
					temp.WriteByte(0x72);
				}
				else
					temp.WriteByte(currentByte);
			}

			return PdfStream.dti(temp);
		}
	}

	public byte[] HexToBytes(string text)
	{
		List<byte> byteList = new List<byte>(text.Length);
		foreach (char c in text)
		{
			// Spaces and punctuation are skipped. Letters after F still pass this test and count
			// as digit 0.
			if (!char.IsLetterOrDigit(c))
				continue;

			byte convertedSymbol = HexToByte(c);

			byteList.Add(convertedSymbol);
		}

		byte[] result = FinalizeConvertation(byteList);

		return result;
	}

	private byte HexToByte(char symbol)
	{
		// Any char that is not a hex digit yields 0.
		byte result = 0;

		// 0-9
		if ((symbol >= '0') && (symbol <= '9'))
			result = (byte)(symbol - '0');
		// A-F
		else if ((symbol >= 'A') && (symbol <= 'F'))
			result = (byte)(symbol - 'A' + 10);
		// a-f
		else if ((symbol >= 'a') && (symbol <= 'f'))
			result = (byte)(symbol - 'a' + 10);

		return result;
	}

	private byte[] FinalizeConvertation(List<byte> byteList)
	{
		byte currentByte = 0;
		bool first = true;
		List<byte> resultList = new List<byte>(byteList.Count / 2 + 1);
		foreach (byte newByte in byteList)
		{
			if (first)
			{
				currentByte = (byte)(newByte << 4);
				first = false;
				continue;
			}

			currentByte += newByte;
			resultList.Add(currentByte);
			first = true;
		}
		// With an odd digit count, the last digit becomes the high nibble of a final byte, so
		// "ABC" gives AB C0.
		if (!first)
		{
			resultList.Add(currentByte);
		}

		return resultList.ToArray();
	}

	private byte[] GetValueBytes()
	{
		// Hex strings default to single-byte. Other strings use Unicode only when some char is
		// outside ASCII. A forced encoding overrides both choices.
		bool isUnicode = !IsHex ? HasMultiByteChars(m_value) : false;

		if (Encoding == ForceEncoding.ASCII)
			isUnicode = false;
		else if (Encoding == ForceEncoding.Unicode)
			isUnicode = true;

		return this.GetValueBytes(isUnicode);
	}

	private byte[] GetEncodedValueBytes()
	{
		bool isUnicode = !IsHex ? HasMultiByteChars(m_value) : false;

		if (Encoding == ForceEncoding.ASCII)
			isUnicode = false;
		else if (Encoding == ForceEncoding.Unicode)
			isUnicode = true;

		return this.GetEncodedValueBytes(isUnicode);
	}

	private byte[] GetValueBytes(bool isUnicode)
	{
		// The FE FF preamble is added only for non-hex strings.
		if (isUnicode)
			return EncodeUnicodeBytes(m_value, !IsHex);

		return ConvertStringToByteArray(m_value);
	}

	private byte[] GetEncodedValueBytes(bool isUnicode)
	{
		if (isUnicode)
			return EncodeUnicodeBytes(m_value, !IsHex);

		// Unlike GetValueBytes, the single-byte path here resolves literal escape sequences
		// instead of copying chars.
		return UnescapeLiteral(m_value);
	}

	public void EncodeInto(IDocumentTarget target)
	{
		if (target == null)
			throw new ArgumentNullException("target");

		// The value from the target's first member serves as the document for encoding, and the
		// encoded bytes are handed to its other member.
		target.__n4e07408562bedb8b60ce05c1(this.EncodeForDocument(target.__nef2d127de37b942baad06145()));
	}

	internal void RefreshValue()
	{
		// Does nothing once loaded. Otherwise Value is replaced with the hex text of its bytes,
		// which also clears the cache and forced encoding. For example, "A" becomes "41", and
		// later writes use angle brackets.
		if (IsLoaded)
			return;

		byte[] bytes = this.GetValueBytes();
		Value = ToOctalEscaped(bytes);
		m_isLoaded = true;
	}

	internal static byte[] GetLatin1Bytes(string text)
	{
		return ConvertStringToByteArray(text);
	}

	// Drops the backslash in front of escaped (, ), >, \ and carriage return after the preamble.
	private void RemoveEscapes(ref string text, System.Text.Encoding encoding)
	{
		// Skips the two preamble chars, so the decoded result no longer contains the preamble.
		byte[] data = GetLatin1Bytes(text.Substring(2));
		for (int index = 0; index < data.Length - 1; index++)
		{
			if (data[index] != 92)
				continue;

			byte next = data[index + 1];
			if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92)
			{
				// Each removal shifts the tail left, shrinks the array by one, and steps index
				// back so the shifted position is checked again.
				for (int i = index; i < data.Length - 1; i++)
					data[i] = data[i + 1];

				byte[] shorter = new byte[data.Length - 1];
				Buffer.BlockCopy(data, 0, shorter, 0, data.Length - 1);
				data = shorter;
				index--;
			}
		}
		text = encoding.GetString(data, 0, data.Length);
	}

	public void Encrypt(IEncryptor encryptor, long objectNumber)
	{
		// Runs at most once per instance, and a null encryptor leaves it untouched.
		if (encryptor == null || m_isEncrypted)
			return;

		m_isEncrypted = true;
		// Setting Value clears the cache, so RawBytes on the next line is rebuilt from this
		// Latin-1 text.
		Value = BytesToString(RawBytes);
		string encrypted = BytesToString(encryptor.dqo(objectNumber, RawBytes, false));
		// The encrypted text replaces Value only when both strings are non-empty.
		if (encrypted != string.Empty && Value != string.Empty)
			Value = encrypted;

		string littleEndianPreamble = BytesToString(System.Text.Encoding.Unicode.GetPreamble());
		string bigEndianPreamble = BytesToString(System.Text.Encoding.BigEndianUnicode.GetPreamble());

		// The preamble checks need at least two chars.
		if (Value.Length <= 1)
			return;

		// A result that starts with the FF FE or FE FF preamble has its escapes removed and is
		// decoded in that byte order straight into m_value.
		if (Value.Substring(0, 2).Equals(littleEndianPreamble))
			RemoveEscapes(ref m_value, System.Text.Encoding.Unicode);
		else if (Value.Substring(0, 2).Equals(bigEndianPreamble))
			RemoveEscapes(ref m_value, System.Text.Encoding.BigEndianUnicode);
	}
	#endregion

	#region Enums
	internal enum ForceEncoding
	{
		/// <summary>
		/// None lets GetValueBytes choose by content. ASCII and Unicode force the single-byte or
		/// UTF-16BE path.
		/// </summary>
		None = 0,
		ASCII = 1,
		Unicode = 2,
	}

	private enum SourceType
	{
		StringValue = 0,
		ByteBuffer = 1,
	}
	#endregion
}
