/*
 * Holds one ASN.1 tag-length-value item as a tree node: a tag byte, then either raw content bytes
 * or a list of child nodes, plus a link to its parent. Decoding runs TryDecode, then
 * TryDecodeStream, which reads the header through ReadHeader and ReadLength and then either fills
 * content with ReadContent or builds children recursively with ReadChildren. Encoding runs the
 * other way through WriteTo, which writes the tag, a length from GetContentLength, then the
 * children or the content. Bit strings carry one extra unused-bits byte on both paths. Static
 * helpers convert hex strings, escaped literals and plain strings to bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Security;

internal class Asn1Object
{
	protected const byte ClassMask = 192;
	protected const byte ConstructedBit = 32;
	/// <summary>
	/// Child nodes in encoding order; when non-empty they take precedence over content in WriteTo
	/// and EncodeBody.
	/// </summary>
	private ArrayList children;
	/// <summary>
	/// Primitive body bytes; for a bit string this excludes the leading unused-bits byte, which is
	/// kept in unusedBits.
	/// </summary>
	private byte[] content;
	protected Asn1Object parent;
	protected byte tag;
	/// <summary>
	/// Count of unused trailing bits in a bit string, written and read as the first body byte.
	/// </summary>
	private byte unusedBits;

	/// <summary>Constructor</summary>
	protected Asn1Object()
	{
		Initialize();
	}
	public Asn1Object(byte[] data)
		: this()
	{
		// The decode result is ignored, so a failed decode leaves a partly filled object instead
		// of throwing.
		TryDecode(data);
	}
	public Asn1Object(Stream stream)
		: this()
	{
		byte[] array = new byte[stream.Length];
		// Rewinds first so the whole stream is decoded regardless of where the caller left it.
		stream.Position = 0L;
		stream.Read(array, 0, (int)stream.Length);
		TryDecode(array);
	}
	/// <summary>Copy</summary>
	public Asn1Object(Asn1Object other)
		: this(other.GetEncoded())
	{
		// The copy is rebuilt by re-decoding the encoded bytes, so it gets new child objects but
		// shares the same parent reference.
		parent = other.parent;
	}
	public Asn1Object(string fileName)
		: this()
	{
		FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		try
		{
			byte[] array = new byte[fileStream.Length];
			fileStream.Read(array, 0, array.Length);
			TryDecode(array);
		}
		finally
		{
			if (fileStream != null)
			{
				((IDisposable)fileStream).Dispose();
			}
		}
	}
	/// <summary>Construct an ASN.1 value</summary>
	/// <param name="tagByte">The tag of the object</param>
	/// <param name="child">The value of the object</param>
	public Asn1Object(byte tagByte, Asn1Object child)
	{
		Initialize();
		tag = tagByte;
		AddChild(child);
	}
	/// <summary>Construct an ASN.1 value</summary>
	/// <param name="tagByte">The tag of the object</param>
	/// <param name="value">The value of the object</param>
	public Asn1Object(byte tagByte, byte[] value)
	{
		Initialize();
		tag = tagByte;
		content = value;
	}
	/// <summary>Construct ASN.1 object from tag and data</summary>
	/// <param name="asnTag">The tag value</param>
	/// <param name="value">The value of the object</param>
	public Asn1Object(ASN1Tag asnTag, byte[] value)
		: this((byte)asnTag, value)
	{
	}
	/// <summary>Construct for tag only</summary>
	/// <param name="tagByte">The tag value</param>
	public Asn1Object(byte tagByte)
		: this(tagByte, (byte[])null)
	{
	}
	/// <summary>Construct for tag only</summary>
	/// <param name="asnTag">The tag value</param>
	public Asn1Object(ASN1Tag asnTag)
		: this((byte)asnTag)
	{
	}
	/// <summary>
	/// Returns only the body, without tag or length; unlike WriteTo it writes no unused-bits byte
	/// for a bit string.
	/// </summary>
	public byte[] EncodeBody()
	{
		MemoryStream stream = new MemoryStream();
		if (GetChildCount() != 0L)
		{
			for (int index = 0; index < GetChildCount(); index++)
			{
				GetChild(index).WriteTo(stream);
			}
		}
		else if (content != null)
		{
			stream.Write(content, 0, content.Length);
		}
		stream.Position = 0L;
		return stream.ToArray();
	}
	public void SetContent(byte[] value)
	{
		// Content and children are mutually exclusive, so content cannot be set once children
		// exist.
		if (children.Count > 0)
		{
			throw new Exception(PdfNamedAction.b(423214894, 6));
		}
		content = value;
	}
	public ulong GetContentLength()
	{
		if (content == null)
		{
			return GetChildrenLength();
		}
		// The extra 1 for a bit string counts the unused-bits byte that WriteTo emits before the
		// content.
		return (ulong)(content.Length + ((GetTag() == ASN1Tag.BIT_STRING) ? 1 : 0));
	}
	public byte[] GetEncoded()
	{
		MemoryStream stream = new MemoryStream();
		WriteTo(stream);
		stream.Position = 0L;
		return stream.ToArray();
	}
	public Asn1Object GetParent()
	{
		return parent;
	}
	public Asn1Object GetChild(int index)
	{
		if (index < children.Count)
		{
			return (Asn1Object)children[index];
		}
		return null;
	}
	/// <summary>
	/// Path segments after the first are child indexes, so "/0/2" gives child 2 of child 0. A bad
	/// index yields null: an index past the end returns null, and any later step or parse error is
	/// caught and also turns into null.
	/// </summary>
	public Asn1Object Navigate(string path)
	{
		if (path == null || path.Trim() == "")
		{
			return this;
		}
		path = path.Trim();
		Asn1Object current = this;
		string[] array = path.Split('/');
		try
		{
			for (int i = 1; i < array.Length; i++)
			{
				current = current.GetChild(int.Parse(array[i]));
			}
		}
		catch
		{
			current = null;
		}
		return current;
	}
	public long GetChildCount()
	{
		return children.Count;
	}
	public byte GetTagByte()
	{
		return tag;
	}
	public ASN1Tag GetTag()
	{
		return TagFromByte(tag);
	}
	public byte GetTagWithoutClass()
	{
		// Clears the top two bits, which hold the tag class.
		return (byte)((byte)GetTag() & 0xFFFFFF3Fu);
	}
	/// <summary>Constructed bit</summary>
	public bool IsConstructed()
	{
		return IsConstructedByte(tag);
	}
	public string GetObjectIdentifier()
	{
		if (GetTag() != ASN1Tag.OBJECT_IDENTIFIER)
		{
			throw new Exception(PdfNamedAction.b(423214894, 17));
		}
		// The first byte packs the first two arcs as 40*X+Y, so 42 gives "1" and "2".
		int firstArc = content[0] / 40;
		string result = firstArc.ToString();
		result += PdfNamedAction.b(423214848, 17) + content[0] % 40;
		for (int i = 1; i < content.Length; i++)
		{
			try
			{
				// Each later arc is base-128, seven bits per byte, with the high bit marking that
				// more bytes follow; running past the end is caught and reported as the same
				// error.
				ulong value = 0uL;
				value <<= 7;
				value += (content[i] & 0x7Fu);
				while ((content[i] & 0x80u) != 0)
				{
					i++;
					value <<= 7;
					value += (content[i] & 0x7Fu);
				}
				result += PdfNamedAction.b(423214848, 17) + value;
			}
			catch
			{
				throw new Exception(PdfNamedAction.b(423214894, 17));
			}
		}
		return result;
	}
	/// <summary>
	/// Reads the content as an unsigned big-endian value, so bytes 0x01 0x00 give 256.
	/// </summary>
	public int ReadInteger()
	{
		if (IsConstructed())
		{
			throw new Exception(PdfNamedAction.b(423214894, 9));
		}
		int result;
		try
		{
			int value = 0;
			for (int i = 0; i < content.Length; i++)
			{
				value = (value << 8) + content[i];
			}
			result = value;
		}
		catch
		{
			throw new Exception(PdfNamedAction.b(423214894, 9));
		}
		return result;
	}

	/// <summary>
	/// Processes backslash escapes: a known escape becomes its character, a backslash plus carriage
	/// return is dropped entirely, and an unknown escape drops only the backslash and keeps the
	/// next byte.
	/// </summary>
	protected static byte[] UnescapeLiteral(byte[] data)
	{
		Hashtable hashtable = new Hashtable(10);
		hashtable['n'] = '\n';
		hashtable['r'] = '\r';
		hashtable['t'] = '\t';
		hashtable['f'] = '\f';
		hashtable['b'] = '\b';
		hashtable[')'] = ')';
		hashtable['('] = '(';
		hashtable['\\'] = '\\';
		hashtable['\r'] = '\0';
		ArrayList arrayList = new ArrayList(data.Length);
		int i = 0;
		while (i < data.Length)
		{
			if (data[i] != 92)
			{
				arrayList.Add(data[i]);
				i++;
			}
			else if (hashtable[(char)data[i + 1]] != null)
			{
				if (data[i + 1] != 13)
				{
					arrayList.Add((byte)hashtable[(char)data[i + 1]].ToString()[0]);
				}
				i += 2;
			}
			else
			{
				i++;
			}
		}
		return (byte[])arrayList.ToArray(typeof(byte));
	}

	protected static byte[] FromHexString(string hex)
	{
		byte[] array = new byte[hex.Length / 2];
		// Indexed by the uppercased character minus '0', so digits and the letters A to F map to
		// their nibble values.
		int[] array2 = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };
		int num = 0;
		for (int num2 = 0; num2 < hex.Length; num2 += 2)
		{
			// Each pair of characters forms one byte, the first giving the high nibble.
			array[num] = (byte)((array2[char.ToUpper(hex[num2]) - 48] << 4) | array2[char.ToUpper(hex[num2 + 1]) - 48]);
			num++;
		}
		return array;
	}

	/// <summary>Decode a string as a byte array</summary>
	/// <param name="text">The string to be translated</param>
	/// <returns>The decoded value</returns>
	protected static byte[] StringToBytes(string text)
	{
		int num = 0;
		byte[] array = new byte[text.Length];
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// Keeps only the low eight bits of each character.
			array[num++] = (byte)c;
		}
		return array;
	}

	/// <summary>Convert a byte array to a string</summary>
	/// <param name="data">Byte array input</param>
	/// <returns>String representation</returns>
	protected static string BytesToHexString(byte[] data)
	{
		// Strips the separator that BitConverter.ToString puts between bytes and lowercases the
		// result.
		return BitConverter.ToString(data).Replace(PdfNamedAction.b(423214848, 4), "").ToLower();
	}

	public string ToHexString(int minLength)
	{
		StringBuilder stringBuilder = new StringBuilder(BytesToHexString(GetEncoded()));
		// Pads on the right with '0' characters up to minLength.
		while (stringBuilder.Length < minLength)
		{
			stringBuilder.Append('0');
		}
		return stringBuilder.ToString();
	}
	private ulong GetChildrenLength()
	{
		ulong num = 0uL;
		for (int i = 0; i < children.Count; i++)
		{
			// Sums each child's full encoding, including its own tag and length bytes.
			num += (ulong)((Asn1Object)children[i]).GetEncoded().Length;
		}
		return num;
	}
	/// <summary>
	/// Returns the number of significant bytes in the length, so 300 (0x012C) gives 2.
	/// </summary>
	private int GetLengthByteCount(ulong length)
	{
		int num = 8;
		while (num > 0)
		{
			if (length >> (num - 1) * 8 != 0)
			{
				break;
			}
			num--;
		}
		return num;
	}
	private void WriteLength(Stream stream, ulong length)
	{
		if (length <= 127)
		{
			stream.WriteByte((byte)length);
			return;
		}
		// Long form: 0x80 ORed with the byte count, then the bytes big-endian, so 300 becomes 0x82
		// 0x01 0x2C.
		stream.WriteByte((byte)(GetLengthByteCount(length) | 0x80u));
		for (int num = GetLengthByteCount(length); num > 0; num--)
		{
			stream.WriteByte((byte)(length >> (num - 1) * 8));
		}
	}
	public bool WriteTo(Stream stream)
	{
		bool result = true;
		stream.WriteByte(tag);
		WriteLength(stream, GetContentLength());
		if (GetTag() == ASN1Tag.BIT_STRING)
		{
			stream.WriteByte(unusedBits);
		}
		if (GetChildCount() != 0)
		{
			for (int i = 0; i < GetChildCount(); i++)
			{
				// The returned flag reflects only the last child written.
				result = GetChild(i).WriteTo(stream);
			}
		}
		else if (content != null)
		{
			stream.Write(content, 0, content.Length);
		}
		return result;
	}

	public int ReadTagNumber()
	{
		// The low five bits are the tag number unless all are set, in which case the number
		// follows in base-128 groups read from the start of the encoded form.
		int num = GetTagByte() & 0x1F;
		if (num != 31)
		{
			return num;
		}
		num = 0;
		MemoryStream memoryStream = new MemoryStream(GetEncoded());
		try
		{
			int value = memoryStream.ReadByte();
			if ((value & 0x7F) == 0)
			{
				throw new IOException(PdfNamedAction.b(423214894, 19));
			}
			while (value >= 0 && (value & 0x80) != 0)
			{
				num |= value & 0x7F;
				num <<= 7;
				value = memoryStream.ReadByte();
			}
			if (value < 0)
			{
				throw new EndOfStreamException(PdfNamedAction.b(423214894, 19));
			}
			num |= value & 0x7F;
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		return num;
	}
	private ASN1Tag TagFromByte(byte value)
	{
		// Clears the constructed bit so primitive and constructed forms of a tag compare equal.
		return (ASN1Tag)(value & 0xFFFFFFDFu);
	}
	private bool IsConstructedByte(byte value)
	{
		return (value & 0x20) == 32;
	}
	public bool TryDecode(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		bool result = TryDecodeStream(memoryStream);
		memoryStream.Close();
		return result;
	}
	public bool TryDecodeStream(Stream stream)
	{
		// Peeks at the tag, then rewinds so ReadHeader reads it again as part of the header.
		long position = stream.Position;
		int num = stream.ReadByte();
		if (num == -1)
		{
			return false;
		}
		byte b = (byte)num;
		ASN1Tag aSN1Tag = TagFromByte(b);
		stream.Position = position;
		bool result;
		try
		{
			// SEQUENCE and SET are always parsed as containers, even when the constructed bit is
			// clear.
			if (IsConstructedByte(b) || aSN1Tag == ASN1Tag.SEQUENCE || aSN1Tag == ASN1Tag.SET)
			{
				ReadChildren(stream);
			}
			else
			{
				ReadContent(stream);
			}
			result = true;
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}
	private long ReadLength(Stream stream)
	{
		int b = stream.ReadByte();
		if (b < 0)
		{
			throw new Exception(PdfNamedAction.b(423214894, 1));
		}
		// Short form: a byte below 0x80 is the length itself.
		if ((b & 0x80) == 0)
		{
			return b;
		}
		// Long form: the low seven bits give how many length bytes follow. Zero bytes, as for
		// 0x80, yields length 0, which ReadChildren treats as indefinite.
		long num2 = b & 0x7F;
		long num = 0L;
		while (num2-- > 0)
		{
			b = stream.ReadByte();
			// Stops before shifting would overflow a long.
			if (b < 0 || num > (long.MaxValue >> 8))
			{
				throw new Exception(PdfNamedAction.b(423214894, 1));
			}
			num = num << 8 | (long)b;
		}
		return num;
	}
	private long ReadHeader(Stream stream, bool includeHeader)
	{
		long num4 = stream.Length - stream.Position;
		tag = (byte)stream.ReadByte();
		long num = stream.Position;
		long num2 = ReadLength(stream);
		// A zero length skips the bounds check.
		if (num2 == 0)
		{
			return 0L;
		}
		long num3 = stream.Position;
		if (includeHeader)
		{
			// With the header included, the space left before the tag must cover one tag byte, the
			// length bytes and the body.
			if (num4 < 1 + num2 + (num3 - num))
			{
				throw new Exception(PdfNamedAction.b(423214894, 1));
			}
		}
		else if (num4 < num2)
		{
			throw new Exception(PdfNamedAction.b(423214894, 1));
		}
		return num2;
	}
	protected void ReadContent(Stream stream)
	{
		long num = ReadHeader(stream, true);
		if (GetTag() == ASN1Tag.BIT_STRING)
		{
			unusedBits = (byte)stream.ReadByte();
			content = new byte[num - 1];
			stream.Read(content, 0, (int)(num - 1));
		}
		else
		{
			content = new byte[num];
			stream.Read(content, 0, (int)num);
		}
	}

	public void AddChild(Asn1Object child)
	{
		if (child != null)
		{
			children.Add(child);
		}
	}

	protected void ReadChildren(Stream stream)
	{
		// The header check excludes the header here, comparing the remaining bytes only with the
		// body length.
		long num = ReadHeader(stream, false);
		if (GetTag() == ASN1Tag.BIT_STRING)
		{
			unusedBits = (byte)stream.ReadByte();
			num--;
		}
		if (num < 0)
		{
			throw new Exception(PdfNamedAction.b(423214894, 2));
		}
		if (num > 0)
		{
			// The body is copied into its own buffer so that child decoding cannot read past this
			// object's end.
			Stream buffer = new MemoryStream((int)num);
			byte[] array = new byte[num];
			stream.Read(array, 0, (int)num);
			buffer.Write(array, 0, array.Length);
			buffer.Position = 0L;
			while (buffer.Position < buffer.Length)
			{
				Asn1Object child = new Asn1Object();
				child.parent = this;
				if (!child.TryDecodeStream(buffer))
				{
					return;
				}
				AddChild(child);
			}
			return;
		}
		// Zero length means indefinite form: children are read straight from the outer stream
		// until one fails or two zero bytes follow a child.
		while (true)
		{
			Asn1Object item = new Asn1Object();
			item.parent = this;
			if (!item.TryDecodeStream(stream))
			{
				return;
			}
			byte[] marker = new byte[2];
			stream.Read(marker, 0, 2);
			if (marker[0] == 0 && marker[1] == 0)
			{
				AddChild(item);
				return;
			}
			// Steps back over the two peeked bytes when they are not the end-of-contents marker.
			stream.Position -= 2L;
			AddChild(item);
		}
	}
	private void Initialize()
	{
		children = new ArrayList();
		content = null;
		unusedBits = 0;
		parent = null;
	}
}
