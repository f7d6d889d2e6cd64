/*
 * Holds a PDF string as text plus a lazily built byte buffer, and converts between that text, raw
 * bytes and the bytes written to a file. The constructors take plain text, hex or literal text, or
 * raw bytes. They detect a leading FE FF byte-order mark and otherwise map one char to one byte.
 * The encoding and hex flags decide whether output is UTF-16BE or single bytes. SetValue drops the
 * cached buffer and resets the encoding, so a forced encoding must be set after the value. WriteTo
 * sends GetSecuredBytes output to the handle, while CheckState decrypts a read string once through
 * the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.IO;
using LanvoDex.Security;

internal class PdfString : PdfObject2, IPdfSerializable
{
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
	public const string ParenPair = "()";
	public const string AngleBracketPair = "<>";
	private const string HEX_FORMAT = "{0:X2}";
	/// <summary>
	/// True for strings built from bytes or parsed text, or converted by Reparse; while set,
	/// SetIsHex has no effect.
	/// </summary>
	private bool m_isLiteral;
	private string m_stringValue;
	/// <summary>
	/// Cached encoding of m_stringValue; null means GetRawBytes rebuilds it on the next call.
	/// </summary>
	private byte[] m_bufferValue;
	private bool m_isHex;
	private ForceEncoding m_forceEncode;
	/// <summary>
	/// Set by CheckState so a string is decrypted at most once.
	/// </summary>
	private bool m_isSecured;
	private PrimitiveStatus m_storeStatus;
	private bool m_bEncrypted;
	private int m_objectNumber;

	public string GetValue()
	{
		return m_stringValue;
	}

	public void SetValue(string value)
	{
		// An equal value keeps both the cached buffer and the current encoding.
		if (value != m_stringValue)
		{
			m_stringValue = value;
			m_bufferValue = null;
			// A forced encoding describes the old text, so it is cleared along with the buffer.
			SetEncoding(ForceEncoding.None);
		}
	}

	internal bool GetIsParsed()
	{
		return m_isLiteral;
	}

	internal bool GetIsHex()
	{
		return m_isHex;
	}

	internal void SetIsHex(bool value)
	{
		if (!m_isLiteral)
		{
			m_isHex = value;
		}
	}

	internal ForceEncoding GetEncoding()
	{
		return m_forceEncode;
	}

	internal void SetEncoding(ForceEncoding value)
	{
		m_forceEncode = value;
	}

	public bool GetIsEncrypted()
	{
		return m_isSecured;
	}

	internal byte[] GetRawBytes()
	{
		if (m_bufferValue == null)
		{
			m_bufferValue = BuildRawBytes();
		}
		return m_bufferValue;
	}

	internal byte[] GetPdfBytes()
	{
		return BuildPdfBytes();
	}

	public string DecodeValue()
	{
		string result = string.Empty;
		string value = GetValue();
		// Text decoded with BytesToString keeps each byte as one char, so the mark shows up as
		// chars 254 and 255. The rest is packed back into bytes and read as UTF-16BE.
		if (value.Length >= 2 && value[0] == 254 && value[1] == 255 && GetEncoding() == ForceEncoding.Unicode)
		{
			byte[] bytes = new byte[value.Length - 2];
			for (int i = 0; i < value.Length - 2; i++)
			{
				bytes[i] = (byte)value[i + 2];
			}
			return Encoding.BigEndianUnicode.GetString(bytes);
		}
		if (GetEncoding() != ForceEncoding.ASCII)
		{
			return value;
		}
		PdfEncodings.tpk(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).tpe(value, GetIsParsed());
		return result;
	}

	public PrimitiveStatus GetStatus()
	{
		return m_storeStatus;
	}

	public void SetStatus(PrimitiveStatus value)
	{
		m_storeStatus = value;
	}

	public bool GetIsModified()
	{
		return m_bEncrypted;
	}

	public void SetIsModified(bool value)
	{
		m_bEncrypted = value;
	}

	public int GetIndex()
	{
		return m_objectNumber;
	}

	public void SetIndex(int value)
	{
		m_objectNumber = value;
	}

	public PdfString()
	{
	}

	public PdfString(string data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// A leading U+FEFF is dropped and the buffer is left null, so GetRawBytes builds it later
		// from the remaining text.
		if (data.Length > 0 && data[0] == 65279)
			m_stringValue = data.Substring(1);
		else
		{
			m_stringValue = data;
			// Each char is cut to its low byte, so chars above U+00FF lose information here.
			m_bufferValue = StringToBytes(data);
		}
	}

	public PdfString(string data, bool isASCII)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (isASCII)
		{
			m_stringValue = data;
		}
		else if (data != String.Empty)
		{
			// Odd digit counts leave the last nibble in the high half, e.g. "ABC" gives 0xAB,
			// 0xC0.
			m_bufferValue = ParseHexString(data);
			if (m_bufferValue.Length==0)
			    m_stringValue = data;
			else if (m_bufferValue.Length > 1 && m_bufferValue[0] == 254 && m_bufferValue[1] == 255)
			{
				m_stringValue = Encoding.BigEndianUnicode.GetString(m_bufferValue, 2, m_bufferValue.Length - 2);
			}
			else
			{
				m_stringValue = BytesToString(m_bufferValue);
				// Marks the text as single-byte so later encoding does not switch to UTF-16
				// because of chars above 0x7F.
				SetEncoding(ForceEncoding.ASCII);
			}
		}
		else
			m_stringValue = data;

		m_isLiteral = true;
	}

	public PdfString(byte[] data)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		m_bufferValue = data;
		// Requires more than two bytes, so a buffer of only FE FF is kept as two Latin-1 chars.
		if (m_bufferValue.Length > 2 && m_bufferValue[0] == 254 && m_bufferValue[1] == 255)
		{
			m_stringValue = Encoding.BigEndianUnicode.GetString(m_bufferValue, 2, m_bufferValue.Length - 2);
		}
		else
		{
			m_stringValue = BytesToString(m_bufferValue);
		}
		m_isLiteral = true;
	}

	public static string BytesToString(byte[] value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		return BytesToLatin1(value, value.Length);
	}

	/// <summary>
	/// Widens each byte to the char with the same code, so the result round-trips through
	/// StringToBytes unchanged.
	/// </summary>
	internal static string BytesToLatin1(byte[] array, int length)
	{
		char[] array2;
		if (array == null)
		{
			throw new ArgumentNullException();
		}
		if (length > array.Length)
		{
			throw new ArgumentOutOfRangeException();
		}
		array2 = new char[length];
		for (int j = 0; j < length; j++)
		{
			array2[j] = (char)array[j];
		}
		return new string(array2);
	}

	public static bool NeedsUnicode(string source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		// UTF-8 uses one byte only for chars up to U+007F, so any other char makes the counts
		// differ: "é" gives 2 bytes for 1 char.
		return Encoding.UTF8.GetByteCount(source) != source.Length;
	}

	/// <summary>
	/// Encodes as UTF-16BE whatever bBigEndian is; the flag only adds the FE FF mark, so "A"
	/// becomes FE FF 00 41 with it and 00 41 without.
	/// </summary>
	public static byte[] EncodeUnicode(string source, bool bBigEndian)
	{
		int byteCount;
		byte[] array;
		byte[] preamble = null;
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		byteCount = Encoding.BigEndianUnicode.GetByteCount(source);
		int index = 0;
		if (bBigEndian)
		{
			preamble = Encoding.BigEndianUnicode.GetPreamble();
			index = preamble.Length;
			byteCount += index;
		}
		array = new byte[byteCount];
		if (bBigEndian)
		{
			preamble.CopyTo(array, 0);
		}
		Encoding.BigEndianUnicode.GetBytes(source, 0, source.Length, array, index);
		return array;
	}

	public static string FormatDate(DateTime value)
	{
		// Converting to UTC first keeps the stamp independent of the local time zone; the output
		// carries no offset suffix.
		DateTime universalTime = value.ToUniversalTime();
		return universalTime.ToString("D:yyyyMMddHHmmss");
	}

	/// <summary>
	/// Compares raw bytes in order and returns the first difference: [5] against [3] gives 2. When
	/// one buffer is a prefix of the other, the shorter sorts first, so [1,2] against [1,2,3] gives
	/// -1.
	/// </summary>
	internal static int CompareValues(PdfString a, PdfString b)
	{
		byte[] array = a.GetRawBytes();
		byte[] array2 = b.GetRawBytes();
		int num = Math.Min(array.Length, array2.Length);
		int result = 0;
		for (int i = 0; i < num; i++)
		{
			byte b2 = array[i];
			byte b3 = array2[i];
			result = b2 - b3;
			if (result != 0)
			{
				return result;
			}
		}
		return array.Length - array2.Length;
	}

	public static PdfString FromString(string inputData)
	{
		if (inputData == null)
		{
			throw new ArgumentNullException("inputData");
		}
		return new PdfString(inputData);
	}

	internal byte[] GetSecuredBytes(PdfDocumentBase doc)
	{
		byte[] array = null;
		if (GetIsParsed())
		{
			// Parsed strings are written as hex digits of their buffer when one exists, otherwise
			// as the text itself.
			if (m_bufferValue != null)
			{
				array = StringToBytes(ToHexString(m_bufferValue));
			}
			else
			{
				array = StringToBytes(GetValue());
			}
		}
		else
		{
			array = BuildRawBytes();
			PdfSecurity pdfSecurity;
			if (doc == null)
			{
				pdfSecurity = null;
			}
			else
			{
				pdfSecurity = doc.Security;
			}
			if (pdfSecurity != null && pdfSecurity.Enabled)
			{
				if (m_stringValue.StartsWith(""))
				{
					m_stringValue = m_stringValue.Replace("", "");
					array = BuildRawBytes();
				}
			}
			else
			{
				StringBuilder prefix = new StringBuilder();
				if (array.Length > 10)
				{
					for (int i = 0; i < 10; i++)
					{
						prefix.Append(Convert.ToChar(array[i]));
					}
				}
				if (prefix.ToString() == "")
				{
					byte[] rest = new byte[array.Length - 10];
					for (int i = 0; i < array.Length - 10; i++)
					{
						rest[i] = array[i + 10];
					}
					array = rest;
				}
				else
				{
					array = EscapeBytes(array);
				}
			}
		}
		// The capacity leaves room for the opening and closing delimiter bytes.
		using (MemoryStream memoryStream = new MemoryStream(array.Length + 2))
		{
			string brackets;
			if (GetIsParsed())
			{
				brackets = "";
			}
			else
			{
				brackets = "";
			}
			bool isHexText = false;
			// Unchanged when there is no document or its security is off; otherwise the result is
			// encrypted and escaped.
			array = EncryptBytes(array, doc);
			for (int i = 0; i < array.Length; i++)
			{
				byte b = array[i];
				isHexText = (b >= 48 && b <= 57) || (b >= 65 && b <= 70) || (b >= 97 && b <= 102);
			}
			if (GetIsParsed())
			{
				if (!isHexText)
				{
					array = StringToBytes(ToHexString(array));
				}
				else if (array.Length == GetValue().Length)
				{
					brackets = "";
				}
			}
			memoryStream.WriteByte((byte)brackets[0]);
			memoryStream.Write(array, 0, array.Length);
			memoryStream.WriteByte((byte)brackets[1]);
			return memoryStream.ToArray();
		}
	}

	private static byte[] StringToBytes(string source)
	{
		byte[] array;
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		array = new byte[source.Length];
		for (int num = 0; num < source.Length; num++)
		{
			array[num] = (byte)source[num];
		}
		return array;
	}

	/// <summary>
	/// Applies PDF literal escapes. A backslash before a line break drops the break. Octal needs
	/// exactly three digits, so "\101" gives 65. With fewer digits, or an unknown escape, the
	/// backslash is kept as byte 92 and the next char is read normally.
	/// </summary>
	private static byte[] UnescapeLiteral(string source)
	{
		List<byte> list = new List<byte>();
		int i = 0;
		while (i < source.Length)
		{
			char c = source[i];
			if (c != '\\')
			{
				list.Add((byte)c);
			}
			else if (i + 1 >= source.Length)
			{
				list.Add(92);
			}
			else
			{
				char next = source[i + 1];
				switch (next)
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
					i++;
					break;
				default:
					if (next >= '0' && next <= '7' && i + 3 < source.Length
						&& source[i + 2] >= '0' && source[i + 2] <= '7'
						&& source[i + 3] >= '0' && source[i + 3] <= '7')
					{
						int value = (next - '0') * 64 + (source[i + 2] - '0') * 8 + (source[i + 3] - '0');
						list.Add((byte)value);
						i += 3;
					}
					else
					{
						list.Add(92);
					}
					break;
				}
			}
			// Moves past the current char; escape cases have already advanced past their extra
			// chars.
			i++;
		}
		return list.ToArray();
	}

	/// <summary>
	/// Writes two uppercase digits per byte, so {0x0A, 0xFF} gives "0AFF"; a null array gives an
	/// empty string.
	/// </summary>
	internal static string ToHexString(byte[] value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			stringBuilder.AppendFormat(HEX_FORMAT, value[i]);
		}
		return stringBuilder.ToString();
	}

	private byte[] EncryptBytes(byte[] data, PdfDocumentBase doc)
	{
		if (data==null)
			throw new ArgumentNullException("data");

		PdfSecurity security = null;

		if (doc != null)
		    security = doc.Security;

		if (security == null)
			return data;

		if (!security.Enabled)
			return data;

		// The document's current saving object supplies the value passed with the data to the
		// security object.
		long value = doc.CurrentSavingObj.amau;
		data = security.dqx(value, data, true);
		return EscapeBytes(data);
	}

	/// <summary>
	/// Puts a backslash before '(', ')', '\' and '&gt;' and replaces a carriage return with the two
	/// chars "\r", so the output can grow by up to one byte per input byte.
	/// </summary>
	internal static byte[] EscapeBytes(byte[] inputData)
	{
		if (inputData == null)
		{
			throw new ArgumentNullException("inputData");
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			foreach (byte b in inputData)
			{
				if (b == 40)
				{
					memoryStream.WriteByte(92);
					memoryStream.WriteByte(b);
				}
				else if (b == 41)
				{
					memoryStream.WriteByte(92);
					memoryStream.WriteByte(b);
				}
				else if (b == 92)
				{
					memoryStream.WriteByte(92);
					memoryStream.WriteByte(b);
				}
				else if (b == 62)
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
			}
			return PdfStream.thm(memoryStream);
		}
	}

	public byte[] ParseHexString(string x)
	{
		List<byte> list = new List<byte>(x.Length);
		foreach (char c in x)
		{
			// Letters outside A-F and a-f pass this test and become zero nibbles in HexToByte;
			// spaces and other separators are skipped.
			if (char.IsLetterOrDigit(c))
			{
				list.Add(HexToByte(c));
			}
		}
		return HexToBytes(list);
	}

	private byte HexToByte(char c)
	{
		byte result;
		if (c >= '0' && c <= '9')
			result = (byte)(c - 48);
		else if (c >= 'A' && c <= 'F')
			result = (byte)(c - 65 + 10);
		else if (c >= 'a' && c <= 'f')
			result = (byte)(c - 97 + 10);
		else
			result = 0;
		return result;
	}

	/// <summary>
	/// Pairs nibbles high-first: 1, 15 gives 0x1F.
	/// </summary>
	private byte[] HexToBytes(List<byte> hex)
	{
		byte b = 0;
		bool flag = true;
		List<byte> list = new List<byte>(hex.Count / 2 + 1);

		foreach (byte item in hex)
		{
			if (flag)
			{
				b = (byte)(item << 4);
				flag = false;
			}
			else
			{
				b = (byte)(b + item);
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

	private byte[] BuildRawBytes()
	{
		// Hex strings never switch to UTF-16 on their own, and a forced encoding overrides the
		// automatic choice in both directions.
		bool bBigEndian = !GetIsHex() ? NeedsUnicode(m_stringValue) : false;
		if (GetEncoding() == ForceEncoding.ASCII)
		{
			bBigEndian = false;
		}
		else if (GetEncoding() == ForceEncoding.Unicode)
		{
			bBigEndian = true;
		}
		return EncodeRawBytes(bBigEndian);
	}

	private byte[] BuildPdfBytes()
	{
		// Uses the same rule as BuildRawBytes; the two differ only in how single-byte text is
		// turned into bytes.
		bool bBigEndian = !GetIsHex() ? NeedsUnicode(m_stringValue) : false;
		if (GetEncoding() == ForceEncoding.ASCII)
		{
			bBigEndian = false;
		}
		else if (GetEncoding() == ForceEncoding.Unicode)
		{
			bBigEndian = true;
		}
		return EncodePdfBytes(bBigEndian);
	}

	private byte[] EncodeRawBytes(bool unicode)
	{
		if (!unicode)
		{
			return StringToBytes(m_stringValue);
		}
		// The byte-order mark is added only for non-hex strings.
		return EncodeUnicode(m_stringValue, !GetIsHex());
	}

	private byte[] EncodePdfBytes(bool unicode)
	{
		if (!unicode)
		{
			// Single-byte output resolves backslash escapes instead of copying chars one to one.
			return UnescapeLiteral(m_stringValue);
		}
		return EncodeUnicode(m_stringValue, !GetIsHex());
	}

	public void WriteTo(IDocumentHandle handle)
	{
		if (handle == null)
		{
			throw new ArgumentNullException("encryptor");
		}
		handle.__n4e07408562bedb8b60ce05c1(GetSecuredBytes(handle.__nef2d127de37b942baad06145()));
	}

	/// <summary>
	/// Turns a string that is not yet marked parsed into the hex digits of its raw bytes. SetValue
	/// clears the buffer and encoding before the flag is set.
	/// </summary>
	internal void Reparse()
	{
		if (!GetIsParsed())
		{
			byte[] inputData = BuildRawBytes();
			SetValue(ToHexString(inputData));
			m_isLiteral = true;
		}
	}

	internal static byte[] StringToBytesBox(string value)
	{
		return StringToBytes(value);
	}

	/// <summary>
	/// Skips the first two chars, which hold the byte-order mark, and removes each backslash
	/// standing before '(', ')', CR, '&gt;' or '\' by shifting the later bytes left one place. The
	/// remaining bytes are then decoded with e.
	/// </summary>
	private void SetBuffer(ref string x, Encoding e)
	{
		byte[] array2 = StringToBytesBox(x.Substring(2));
		int num = 0;
		while (num < array2.Length - 1)
		{
			if (array2[num] == 92)
			{
				byte next = array2[num + 1];
				if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92)
				{
					for (int i = num; i < array2.Length - 1; i++)
					{
						array2[i] = array2[i + 1];
					}
					byte[] array3 = new byte[array2.Length - 1];
					Buffer.BlockCopy(array2, 0, array3, 0, array2.Length - 1);
					array2 = array3;
					// Offsets the increment below so the byte that moved into this slot is
					// examined next.
					num--;
				}
			}
			num++;
		}
		x = e.GetString(array2, 0, array2.Length);
	}

	bool IPdfSerializable.IsStateChecked
	{
		get
		{
			throw new Exception("");
		}
	}

	public void CheckState(IPdfReader reader, long objNumber)
	{
		// A null reader returns without setting m_isSecured, so a later call with a reader still
		// decrypts.
		if (reader == null)
		{
			return;
		}
		if (m_isSecured)
		{
			return;
		}
		m_isSecured = true;
		// Raw bytes are turned back into one-char-per-byte text before decryption, which resets
		// the encoding.
		SetValue(BytesToString(GetRawBytes()));
		if (GetValue().StartsWith(""))
		{
			int length = GetValue().Length - 10;
			byte[] data = new byte[length];
			for (int i = 0; i < length; i++)
			{
				data[i] = GetRawBytes()[10 + i];
			}
			ForceEncoding encoding = GetEncoding();
			SetValue(BytesToString(reader.arfx(objNumber, data, false)));
			m_bufferValue = StringToBytesBox(GetValue());
			SetEncoding(encoding);
		}
		else
		{
			string decrypted = BytesToString(reader.arfx(objNumber, GetRawBytes(), false));
			if (decrypted != string.Empty && GetValue() != string.Empty)
			{
				// The encoding is saved and restored because SetValue clears it; the decrypted
				// text replaces the value only when both are non-empty.
				ForceEncoding encoding = GetEncoding();
				SetValue(decrypted);
				SetEncoding(encoding);
			}
		}
		string littleEndianMark = BytesToString(Encoding.Unicode.GetPreamble());
		string bigEndianMark = BytesToString(Encoding.BigEndianUnicode.GetPreamble());
		// At least two chars are needed to hold a byte-order mark.
		if (GetValue().Length <= 1)
		{
			return;
		}
		if (GetValue().Substring(0, 2).Equals(littleEndianMark))
		{
			// Writes straight into the field, so the cached buffer and encoding set above stay in
			// place.
			SetBuffer(ref m_stringValue, Encoding.Unicode);
			return;
		}
		if (GetValue().Substring(0, 2).Equals(bigEndianMark))
		{
			SetBuffer(ref m_stringValue, Encoding.BigEndianUnicode);
		}
	}
}
