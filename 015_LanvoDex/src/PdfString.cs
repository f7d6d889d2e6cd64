/// <summary>
/// Holds a PDF string as text plus a lazily built byte form, and converts it to and from its
/// written form. The constructors take text, hex digits or raw bytes; hex and byte input mark the
/// instance parsed and decode a leading FE FF marker as big-endian UTF-16. GetRawBytes caches the
/// result of BuildBytes, which picks single-byte or UTF-16 output from the forced encoding or, when
/// not dirty, from whether the text has non-ASCII characters. SetText drops that cache and resets
/// the forced encoding. WriteTo hands the target's document to EncryptForDocument, which escapes,
/// encrypts and delimits the bytes, while DecryptFrom undoes encryption once after reading.
/// </summary>
internal class PdfString : IEnabledState, IPdfEncodable {
	public const string ParensLiteral = "()";
	public const string AngleBracketsLiteral = "<>";
	private const string HexFormat = "{0:X2}";
	/// <summary>
	/// Set by the hex and byte constructors and by ReloadFromBytes; while true, SetIsDirty ignores
	/// changes and EncryptForDocument emits hex digits instead of escaped text.
	/// </summary>
	private bool isParsed;
	private string text;
	private byte[] bytes;
	/// <summary>
	/// When true, byte building skips non-ASCII detection and UTF-16 output carries no FE FF
	/// preamble.
	/// </summary>
	private bool isDirty;
	/// <summary>
	/// Overrides non-ASCII detection in BuildBytes and BuildEncodedBytes; None leaves the choice to
	/// detection.
	/// </summary>
	private PdfString.ForceEncoding forceEncoding;
	/// <summary>
	/// Guards DecryptFrom so a string is decrypted at most once.
	/// </summary>
	private bool isNormalized;
	private LanvoDex.IO.PrimitiveStatus status;
	private bool flag;
	private int objectNumber;

	[System.Runtime.CompilerServices.SpecialName]
	public string GetText() {
		return this.text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value) {
		// Only a real change clears the cached bytes, so the next GetRawBytes rebuilds them. The
		// forced encoding is also reset to None, so a caller that needs one must set it again
		// after SetText, as DecryptFrom does.
		if (value != this.text) {
			this.text = value;
			this.bytes = null;
			this.SetEncoding(PdfString.ForceEncoding.None);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetIsParsed() {
		return this.isParsed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetIsDirty() {
		return this.isDirty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetIsDirty(bool value) {
		// Parsed strings keep whatever dirty state they have; the assignment is ignored for them.
		if (!this.isParsed) {
			this.isDirty = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PdfString.ForceEncoding GetEncoding() {
		return this.forceEncoding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEncoding(PdfString.ForceEncoding value) {
		this.forceEncoding = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsNormalized() {
		return this.isNormalized;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetRawBytes() {
		// Built on first use and cached until SetText changes the text. The constructor that
		// strips a leading U+FEFF leaves this null, so those bytes come from here.
		if (this.bytes == null)
			this.bytes = this.BuildBytes();
		return this.bytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetEncodedBytes() {
		// Not cached. On the single-byte path it runs UnescapeLiteral, so backslash escapes in the
		// text become the bytes they stand for.
		return this.BuildEncodedBytes();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string DecodeText() {
		string b = string.Empty;
		string value = this.GetText();
		if (value.Length >= 2 && value[0] == 254 && value[1] == 255
			&& this.GetEncoding() == PdfString.ForceEncoding.Unicode) {
			byte[] array = new byte[value.Length - 2];
			for (int i = 0; i < value.Length - 2; i++) {
				array[i] = (byte)value[i + 2];
			}
			b = System.Text.Encoding.BigEndianUnicode.GetString(array);
			return b;
		}
		if (this.GetEncoding() == PdfString.ForceEncoding.ASCII) {
			PdfEncodings.GetEncoding(LanvoDex.General.Render.PdfElement.EncodingType.WinAnsiEncoding).MapStringWithFlag(this.GetText(), this.GetIsParsed());
			return b;
		}
		// Text with no marker and no forced encoding is returned as stored.
		return this.GetText();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.IO.PrimitiveStatus GetStatus() {
		return this.status;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStatus(LanvoDex.IO.PrimitiveStatus value) {
		this.status = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Flag() {
		return this.flag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlag(bool value) {
		this.flag = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetObjectNumber() {
		return this.objectNumber;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetObjectNumber(int value) {
		this.objectNumber = value;
	}

	public PdfString() {}

	public PdfString(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 4));
		} else if (value.Length > 0 && value[0] == 65279) {
			this.text = value.Substring(1);
		} else {
			this.text = value;
			this.bytes = PdfString.TextToBytes(value);
		}
	}

	public PdfString(string value, bool isText) {
		if (value != null) {
			// Text input, or an empty string, is stored unchanged; anything else is read as hex
			// digits.
			if (isText || value == string.Empty) {
				this.text = value;
			} else {
				this.bytes = this.HexToBytes(value);
				// Hex input that yields no bytes keeps the original string as its text.
				if (this.bytes.Length == 0) {
					this.text = value;
				} else if (this.bytes[0] == 254 && this.bytes[1] == 255) {
					this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.bytes, 2, this.bytes.Length - 2);
				} else {
					this.text = PdfString.BytesToText(this.bytes);
				}
			}
			this.isParsed = true;
		} else {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 17));
		}
	}

	public PdfString(byte[] data) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 11));
		} else {
			this.bytes = data;
			// The marker test needs more than two bytes, so an array holding only FE FF becomes a
			// two-character text.
			if (this.bytes == null || !(this.bytes.Length > 2 && this.bytes[0] == 254 && this.bytes[1] == 255)) {
				this.text = PdfString.BytesToText(this.bytes);
			} else {
				this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.bytes, 2, this.bytes.Length - 2);
			}
			this.isParsed = true;
		}
	}

	public static string BytesToText(byte[] data) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 10));
		} else {
			return PdfString.BytesToTextRange(data, data.Length);
		}
	}

	internal static string BytesToTextRange(byte[] data, int count) {
		if (data == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 18));
		// count may not exceed the array length. Each byte becomes the character with the same
		// code, 0 to 255.
		if (count > data.Length)
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x58\xcc\x2\xe0\x44\x63\xdb\x56", 18), LanvoDex.Actions.PdfNamedAction.DecryptString("\xda\xd\x23\xaa\x9e\xa\x15\x32\xed\xb2", 18));
		char[] array = new char[count];
		for (int i = 0; i < count; i++)
			array[i] = (char)data[i];
		return new string(array);
	}

	public static bool HasNonAsciiChars(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 2));
		} else {
			// UTF-8 uses one byte per character only for codes below 128, so any other character
			// makes the counts differ; for example, "é" is one character but two UTF-8 bytes and
			// gives true.
			return System.Text.Encoding.UTF8.GetByteCount(value) != value.Length;
		}
	}

	/// <summary>
	/// Produces big-endian UTF-16, with the FE FF preamble first when withPreamble is set; the
	/// array is sized to the encoded length plus the preamble. For example, "A" with the preamble
	/// gives FE FF 00 41.
	/// </summary>
	public static byte[] EncodeUtf16(string value, bool withPreamble) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 1));
		} else {
			int count = System.Text.Encoding.BigEndianUnicode.GetByteCount(value);
			byte[] preamble = null;
			int offset = 0;
			if (withPreamble) {
				preamble = System.Text.Encoding.BigEndianUnicode.GetPreamble();
				offset = preamble.Length;
				count += offset;
			}
			byte[] array = new byte[count];
			if (withPreamble)
				preamble.CopyTo(array, 0);
			System.Text.Encoding.BigEndianUnicode.GetBytes(value, 0, value.Length, array, offset);
			return array;
		}
	}

	public static string FormatPdfDate(System.DateTime value) {
		// The time is converted to UTC before it is formatted.
		return value.ToUniversalTime().ToString(LanvoDex.Actions.PdfNamedAction.DecryptString("\xba\xe1\xa9\x2e\xc9\xca\x1c\x93\x38\x0\x9b", 6));
	}

	/// <summary>
	/// Compares raw bytes in order, as unsigned values, and stops at the first difference; when one
	/// array is a prefix of the other, the shorter sorts first. For example, {1,2} against {1,2,3}
	/// gives -1. Both strings may build and cache their bytes here.
	/// </summary>
	internal static int CompareBytes(PdfString first, PdfString second) {
		byte[] firstBytes = first.GetRawBytes();
		byte[] secondBytes = second.GetRawBytes();
		int num = System.Math.Min(firstBytes.Length, secondBytes.Length);
		int result = 0;
		for (int i = 0; i < num; i++) {
			byte b = firstBytes[i];
			byte b0 = secondBytes[i];
			result = b - b0;
			if (result != 0)
				break;
		}
		if (result == 0)
			result = firstBytes.Length - secondBytes.Length;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static PdfString FromText(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 7));
		} else {
			return new PdfString(value);
		}
	}

	internal byte[] EncryptForDocument(LanvoDex.PdfDocumentBase document) {
		byte[] buffer = null;
		// Parsed strings are written as the hex digits of their bytes, or as their text when no
		// bytes are held.
		if (this.GetIsParsed()) {
			if (this.bytes != null) {
				buffer = PdfString.TextToBytes(PdfString.BytesToHex(this.bytes));
			} else {
				buffer = PdfString.TextToBytes(this.GetText());
			}
		} else {
			buffer = this.BuildBytes();
			LanvoDex.Security.PdfSecurity security = null;
			if (document != null)
				security = document.Security;
			// With encryption on, a text that starts with the prefix string has every occurrence
			// of it removed, and the bytes are rebuilt from what is left.
			if (security != null && security.Enabled) {
				if (this.text.StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("\xba\xe1\xa9", 10))) {
					this.text = this.text.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("\xba\xe1\xa9", 10), "");
					buffer = this.BuildBytes();
				}
			} else {
				System.Text.StringBuilder prefix = new System.Text.StringBuilder();
				// Without encryption, a buffer longer than ten bytes whose first ten bytes spell
				// the prefix string is written without them; any other buffer is escaped by
				// Compress.
				if (buffer.Length > 10) {
					for (int i = 0; i < 10; i++) {
						prefix.Append(System.Convert.ToChar(buffer[i]));
					}
				}
				if (prefix.ToString() == LanvoDex.Actions.PdfNamedAction.DecryptString("\xba\xe1\xa9", 10)) {
					byte[] array = new byte[buffer.Length - 10];
					for (int i = 0; i < buffer.Length - 10; i++) {
						array[i] = buffer[i + 10];
					}
					buffer = array;
				} else {
					buffer = PdfString.Compress(buffer);
				}
			}
		}
		// Capacity leaves room for the two delimiter bytes.
		using (System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer.Length + 2)) {
			string delimiters;
			if (this.GetIsParsed())
				delimiters = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
			else
				delimiters = LanvoDex.Actions.PdfNamedAction.DecryptString("", 10);
			bool isHex = false;
			buffer = this.EncryptBytes(buffer, document);
			// After the loop, isHex reflects only the final byte: true when it is 0-9, A-F or a-f.
			// An empty buffer leaves it false.
			for (int i = 0; i < buffer.Length; i++) {
				byte c = buffer[i];
				if ((c >= 48 && c <= 57) || (c >= 65 && c <= 70) || (c >= 97 && c <= 102))
					isHex = true;
				else
					isHex = false;
			}
			// A parsed string whose encrypted last byte is not a hex digit is rewritten as hex
			// text.
			if (this.GetIsParsed() && !isHex)
				buffer = PdfString.TextToBytes(PdfString.BytesToHex(buffer));
			// The first and second characters of the delimiter string wrap the output.
			stream.WriteByte((byte)delimiters[0]);
			stream.Write(buffer, 0, buffer.Length);
			stream.WriteByte((byte)delimiters[1]);
			return stream.ToArray();
		}
	}

	private static byte[] TextToBytes(string value) {
		if (value == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 14));
		} else {
			byte[] array = new byte[value.Length];
			for (int i = 0; i < value.Length; i++)
				array[i] = (byte)value[i];
			return array;
		}
	}

	/// <summary>
	/// Resolves PDF literal-string escapes into bytes. A lone trailing backslash is kept as byte
	/// 92.
	/// </summary>
	private static byte[] UnescapeLiteral(string value) {
		System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>();
		for (int i = 0; i < value.Length; i++) {
			char c0 = value[i];
			if (c0 != '\\') {
				list.Add((byte)c0);
			} else if (i + 1 >= value.Length) {
				list.Add((byte)92);
			} else {
				char c1 = value[i + 1];
				if (c1 == 'f') {
					list.Add((byte)12);
					i++;
				} else if (c1 == 'r') {
					list.Add((byte)13);
					i++;
				} else if (c1 == 'n') {
					list.Add((byte)10);
					i++;
				} else if (c1 == 't') {
					list.Add((byte)9);
					i++;
				} else if (c1 == 'b') {
					list.Add((byte)8);
					i++;
				} else if (c1 == '\\') {
					list.Add((byte)92);
					i++;
				} else if (c1 == '(') {
					list.Add((byte)40);
					i++;
				} else if (c1 == ')') {
					list.Add((byte)41);
					i++;
				} else if (c1 == '\r' || c1 == '\n') {
					i++;
				} else if (c1 >= '0' && c1 <= '7' && i + 3 < value.Length
					&& value[i + 2] >= '0' && value[i + 2] <= '7'
					&& value[i + 3] >= '0' && value[i + 3] <= '7') {
					char c2 = value[i + 2];
					char c3 = value[i + 3];
					int num = (int)(int.Parse(c1.ToString()) * System.Math.Pow(8, 2));
					num += (int)(int.Parse(c2.ToString()) * System.Math.Pow(8, 1));
					num += int.Parse(c3.ToString());
					list.Add((byte)num);
					i += 3;
				} else {
					// For any other escape the backslash is kept and the next character is handled
					// as ordinary input on the next pass; for example, "\q" gives bytes 92 and
					// 'q'.
					list.Add((byte)92);
				}
			}
		}
		return list.ToArray();
	}

	internal static string BytesToHex(byte[] data) {
		// Null gives an empty string; otherwise each byte is appended through the format string,
		// in order.
		if (data == null) {
			return string.Empty;
		} else {
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < data.Length; i++)
				stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecryptString("\xc1\x70\xd6\x82", 4), data[i]);
			return stringBuilder.ToString();
		}
	}

	private byte[] EncryptBytes(byte[] data, LanvoDex.PdfDocumentBase document) {
		if (data == null)
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 7));
		if (document != null) {
			LanvoDex.Security.PdfSecurity security = document.Security;
			// Needs both a document and enabled security. The object number of the document's
			// current saving object goes with the data to ComputeObjectKey, and the result is then
			// escaped by Compress. In every other case the data comes back unchanged.
			if (security != null && security.Enabled) {
				long number = document.CurrentSavingObj.ObjectNumber;
				data = security.Encryptor.ComputeObjectKey(number, data, true);
				return PdfString.Compress(data);
			}
		}
		return data;
	}

	internal static byte[] Compress(byte[] data) {
		if (data == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x2d\x92\xf46\xe5\x96R\x5\xeeQ\x41h\x8bV\xf9", 11));
		} else {
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
				for (int i = 0; i < data.Length; i++) {
					byte num = data[i];
					// CR becomes backslash-r; '(' , ')', '>' and backslash get a backslash before
					// them; other bytes are copied. For example, "a(b" becomes "a\(b".
					switch (num) {
					case 13:
						stream.WriteByte((byte)92);
						stream.WriteByte((byte)114);
						break;
					case 40:
					case 41:
					case 62:
					case 92:
						stream.WriteByte((byte)92);
						stream.WriteByte(num);
						break;
					default:
						stream.WriteByte(num);
						break;
					}
				}
				return PdfStream.ReadStreamBytes(stream);
			}
		}
	}

	public byte[] HexToBytes(string value) {
		System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>(value.Length);
		for (int i = 0; i < value.Length; i++) {
			char c = value[i];
			// Only letters and digits are kept, so spaces and line breaks are skipped; letters
			// outside A-F count as 0 through HexDigitValue. For example, "4 1" gives 0x41.
			if (System.Char.IsLetterOrDigit(c)) {
				byte digit = this.HexDigitValue(c);
				list.Add(digit);
			}
		}
		return this.PackNibbles(list);
	}

	private byte HexDigitValue(char value) {
		byte result = 0;
		// Any character that is not a hex digit gives 0.
		if (value >= '0' && value <= '9')
			result = (byte)(value - 48);
		else if (value >= 'A' && value <= 'F')
			result = (byte)(value - 65 + 10);
		else if (value >= 'a' && value <= 'f')
			result = (byte)(value - 97 + 10);
		return result;
	}

	/// <summary>
	/// Joins nibbles in pairs, high then low. An odd count leaves the last nibble as a high nibble
	/// with a zero low half; for example, 4,1,4 gives 0x41 0x40.
	/// </summary>
	private byte[] PackNibbles(System.Collections.Generic.List<byte> nibbles) {
		byte current = 0;
		bool high = true;
		System.Collections.Generic.List<byte> list = new System.Collections.Generic.List<byte>(nibbles.Count / 2 + 1);
		foreach (byte nibble in nibbles) {
			if (high) {
				current = (byte)(nibble << 4);
				high = false;
			} else {
				current += nibble;
				list.Add(current);
				high = true;
			}
		}
		if (!high)
			list.Add(current);
		return list.ToArray();
	}

	private byte[] BuildBytes() {
		bool isUnicode = false;
		// A dirty string with no forced encoding is always built as single bytes, because
		// detection runs only when not dirty.
		if (!this.GetIsDirty())
			isUnicode = PdfString.HasNonAsciiChars(this.text);
		if (this.GetEncoding() == PdfString.ForceEncoding.ASCII)
			isUnicode = false;
		else if (this.GetEncoding() == PdfString.ForceEncoding.Unicode)
			isUnicode = true;
		return this.BuildBytes(isUnicode);
	}

	private byte[] BuildEncodedBytes() {
		bool isUnicode = false;
		// Same choice as BuildBytes, but it feeds BuildEncodedBytes.
		if (!this.GetIsDirty())
			isUnicode = PdfString.HasNonAsciiChars(this.text);
		if (this.GetEncoding() == PdfString.ForceEncoding.ASCII)
			isUnicode = false;
		else if (this.GetEncoding() == PdfString.ForceEncoding.Unicode)
			isUnicode = true;
		return this.BuildEncodedBytes(isUnicode);
	}

	private byte[] BuildBytes(bool isUnicode) {
		byte[] newBuf = null;
		if (isUnicode)
			newBuf = PdfString.EncodeUtf16(this.text, !this.GetIsDirty());
		else
			newBuf = PdfString.TextToBytes(this.text);
		return newBuf;
	}

	private byte[] BuildEncodedBytes(bool isUnicode) {
		byte[] newBuf = null;
		if (isUnicode)
			newBuf = PdfString.EncodeUtf16(this.text, !this.GetIsDirty());
		else
			newBuf = PdfString.UnescapeLiteral(this.text);
		return newBuf;
	}

	public void WriteTo(IStreamSource target) {
		if (target == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("\x7e\xc7\x37\x80\xb0\x2d\x1a\x6a\x81\x18\x4e\x7e\xf3\xb8", 13));
		} else {
			// Encrypts with the target's document, which may be null; a null document leaves the
			// bytes unencrypted.
			target.Write(this.EncryptForDocument(target.GetDocument()));
		}
	}

	internal void ReloadFromBytes() {
		// Turns an unparsed string into hex text of its built bytes and marks it parsed. Because
		// SetText clears the cached bytes and the forced encoding, any later bytes are rebuilt
		// from the hex text.
		if (!this.GetIsParsed()) {
			byte[] array = this.BuildBytes();
			this.SetText(PdfString.BytesToHex(array));
			this.isParsed = true;
		}
	}

	internal static byte[] EncodeString(string value) {
		return PdfString.TextToBytes(value);
	}

	private void UnescapeAndDecode(ref string value, System.Text.Encoding encoding) {
		// Skips the first two characters, the byte order marker, then takes one byte per
		// character.
		byte[] data = PdfString.EncodeString(value.Substring(2));
		for (int i = 0; i < data.Length - 1; i++) {
			if (data[i] != 92)
				continue;
			byte next = data[i + 1];
			// A backslash before '(' , ')', CR, '>' or another backslash is removed by shifting
			// the rest down one place; i is stepped back so the same index is checked again. For
			// example, bytes 5C 28 become 28.
			if (next == 40 || next == 41 || next == 13 || next == 62 || next == 92) {
				for (int j = i; j < data.Length - 1; j++)
					data[j] = data[j + 1];
				byte[] shorter = new byte[data.Length - 1];
				System.Buffer.BlockCopy(data, 0, shorter, 0, data.Length - 1);
				data = shorter;
				i--;
			}
		}
		// The decoded string is written through the reference straight into the field, so the
		// cached bytes are left as they were.
		value = encoding.GetString(data, 0, data.Length);
	}

	[System.Runtime.CompilerServices.SpecialName]
	bool IPdfEncodable.IsNotSupported() {
		// Always throws.
		throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("\x40\x91\xc2\xe\xd0\x37\x5c\x51\x7c\xd8\x92\x63\xc", 16));
	}

	public void DecryptFrom(PdfStandardSecurity security, long objectId) {
		// Does nothing without security or when the string was already decrypted.
		if (security == null || this.isNormalized)
			return;
		this.isNormalized = true;
		// Replaces the text with a one-character-per-byte copy of the raw bytes; if this changes
		// the text, SetText clears the cache and the forced encoding.
		this.SetText(PdfString.BytesToText(this.GetRawBytes()));
		if (this.GetText().StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("\xba\xe1", 4))) {
			// The length is taken from the text, which matches the byte count because each byte
			// became one character.
			int num = this.GetText().Length - 10;
			byte[] array = new byte[num];
			for (int i = 0; i < num; i++)
				array[i] = this.GetRawBytes()[10 + i];
			// The forced encoding is saved because SetText resets it, and it is restored once text
			// and bytes hold the decrypted value.
			PdfString.ForceEncoding encoding = this.GetEncoding();
			this.SetText(PdfString.BytesToText(security.ComputeObjectKey(objectId, array, false)));
			this.bytes = PdfString.EncodeString(this.GetText());
			this.SetEncoding(encoding);
		} else {
			// Without the prefix, all raw bytes are decrypted, and the result is kept only when
			// both it and the current text are non-empty.
			string decrypted = PdfString.BytesToText(security.ComputeObjectKey(objectId, this.GetRawBytes(), false));
			if (decrypted != string.Empty && this.GetText() != string.Empty)
				this.SetText(decrypted);
		}
		// After decryption, a text that starts with the UTF-16 little-endian (FF FE) or big-endian
		// (FE FF) marker as two characters is unescaped and decoded with the matching encoding.
		byte[] preamble = System.Text.Encoding.Unicode.GetPreamble();
		string littleEndian = PdfString.BytesToText(preamble);
		byte[] preamble0 = System.Text.Encoding.BigEndianUnicode.GetPreamble();
		string bigEndian = PdfString.BytesToText(preamble0);
		if (this.GetText().Length > 1) {
			if (this.GetText().Substring(0, 2).Equals(littleEndian)) {
				this.UnescapeAndDecode(ref this.text, System.Text.Encoding.Unicode);
			} else if (this.GetText().Substring(0, 2).Equals(bigEndian)) {
				this.UnescapeAndDecode(ref this.text, System.Text.Encoding.BigEndianUnicode);
			}
		}
	}

	internal enum ForceEncoding : int {
		None = 0,
		ASCII = 1,
		Unicode = 2,
	}

	private enum SourceType : int {
		StringValue = 0,
		ByteBuffer = 1,
	}
}
