/*
 * Models a BER/DER-style ASN.1 element as a tree, in which each node holds either child elements
 * or a raw primitive value, and converts it to and from bytes. Decoding enters through TryDecode
 * or TryReadFrom, which peek at the tag byte and then use ReadChildren for constructed, SET or
 * SEQUENCE tags and ReadContent for primitive ones. Children are parsed recursively and linked
 * back through Parent. Encoding goes the other way: WriteEncoding writes the tag, then a length
 * from GetEncodedLength via SetLength, then the children or the value bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Security;

#pragma warning disable 1591

// Abstract Syntax Notation One element
internal class Asn1Element
{
	/// <summary>
	/// The top two bits of the identifier byte hold the tag class.
	/// </summary>
	protected const byte TagClassMask = 192;
	/// <summary>
	/// Bit 5 of the identifier byte marks a constructed encoding; ReadTag clears only this bit, so
	/// GetTag still carries the class bits.
	/// </summary>
	protected const byte ConstructedFlag = 32;

	private ArrayList contents;
	private byte[] nonConstructedValue;
	protected Asn1Element Parent;
	protected byte TagByte;
	/// <summary>
	/// For BIT_STRING, this is the leading content byte that counts the unused bits; it is kept
	/// apart from nonConstructedValue and written back before the value.
	/// </summary>
	private byte bitStringUnusedLength;

	protected Asn1Element()
	{
		SetDefaults();
	}

	public Asn1Element(byte[] b)
		: this()
	{
		TryDecode(b);
	}

	/// <summary>
	/// Reads the whole stream from position 0, whatever its current position was.
	/// </summary>
	public Asn1Element(Stream s)
		: this()
	{
		byte[] b = new byte[s.Length];
		s.Position = 0;
		s.Read(b, 0, (int) s.Length);
		TryDecode(b);
	}

	/// <summary>
	/// Copies by encoding the source and decoding those bytes again, then takes over the source's
	/// Parent.
	/// </summary>
	public Asn1Element(Asn1Element b)
		: this(b.Encode())
	{
		Parent = b.Parent;
	}

	public Asn1Element(string fname)
		: this()
	{
		byte[] b = null;

		FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read);
		try
		{
			b = new byte[fs.Length];
			fs.Read(b, 0, b.Length);
			TryDecode(b);
		}
		finally
		{
			if (fs != null)
				((IDisposable)fs).Dispose();
		}
	}

	public Asn1Element(byte tag, Asn1Element content)
		: this()
	{
		TagByte = tag;
		AddChild(content);
	}

	public Asn1Element(byte tag, byte[] v)
		: this()
	{
		TagByte = tag;
		nonConstructedValue = v;
	}

	// construct ASN.1 element using a tag and a value
	public Asn1Element(ASN1Tag tag, byte[] v)
		: this((byte) tag, v)
	{}

	public Asn1Element(byte tag)
		: this(tag, (byte[]) null)
	{}

	public Asn1Element(ASN1Tag tag)
		: this((byte) tag)
	{}

	/// <summary>
	/// Returns only the content: the concatenated encodings of the children if there are any,
	/// otherwise the raw value; the BIT_STRING unused-bits byte is not included.
	/// </summary>
	public byte[] GetValueBytes()
	{
		MemoryStream ms = new MemoryStream();
		if (GetChildCount() != 0)
		{
			for (int i = 0; i < GetChildCount(); i++)
				GetChild(i).WriteEncoding(ms);
		}
		else if (nonConstructedValue != null)
		{
			ms.Write(nonConstructedValue, 0, nonConstructedValue.Length);
		}

		ms.Position = 0;
		return ms.ToArray();
	}

	public void SetValueBytes(byte[] value)
	{
		// A primitive value can only be set on an element without children.
		if (contents.Count > 0)
		{
			throw new Exception(SR.GetString("CanNotSet"));
		}
		nonConstructedValue = value;
	}

	public ulong GetEncodedLength()
	{
		// With no primitive value, the length is the sum of the children's full encodings; a
		// primitive BIT_STRING adds one byte for its unused-bits count.
		if (nonConstructedValue == null) return GetLength();

		return (ulong) (nonConstructedValue.Length + ((GetTag() == ASN1Tag.BIT_STRING) ? 1 : 0));
	}

	// get all bytes of the element including id byte, length bytes and values bytes
	public byte[] Encode()
	{
		MemoryStream ms = new MemoryStream();
		WriteEncoding(ms);
		ms.Position = 0;
		return ms.ToArray();
	}

	// return parent of element
	public Asn1Element GetParent()
	{
		return Parent;
	}

	public Asn1Element GetChild(int index)
	{
		// An index past the end gives null rather than an exception.
		if (index >= contents.Count)
		{
			return null;
		}
		return (Asn1Element) contents[index];
	}

	/// <summary>
	/// Walks slash-separated child indices and ignores the first segment, so "x/2/0" selects child
	/// 2 and then that child's child 0; a missing child leads to an exception on the next step,
	/// which is caught, so a bad path returns null.
	/// </summary>
	public Asn1Element SelectPath(string s)
	{
		if (s == null || s.Trim() == "")
		{
			return this;
		}

		s = s.Trim();
		Asn1Element retval = this;
		string[] indices = s.Split('/');
		try
		{
			for (int index = 1; index < indices.Length; index++)
			{
				retval = retval.GetChild(Int32.Parse(indices[index]));
			}
		}
		catch
		{
			retval = null;
		}
		return retval;
	}

	// how many elements of the current element
	public long GetChildCount()
	{
		return (long) contents.Count;
	}

	public byte GetTagByte()
	{
		return TagByte;
	}

	public ASN1Tag GetTag()
	{
		return ReadTag(TagByte);
	}

	public byte GetTagWithoutClass()
	{
		return (byte) (((byte) GetTag()) & ~TagClassMask);
	}

	public bool IsConstructed()
	{
		return ReadConstructed(TagByte);
	}

	/// <summary>
	/// Uses X.690 OID rules: the first byte packs the first two arcs as 40*a+b, so 42 gives 1 and
	/// 2; each later arc is base-128 with the high bit set on every byte but the last. Arcs are
	/// joined with the Point resource string.
	/// </summary>
	public string DecodeObjectIdentifier()
	{
		if (GetTag() != ASN1Tag.OBJECT_IDENTIFIER)
		{
			throw new Exception(SR.GetString("InvalidTag"));
		}

		int v = nonConstructedValue[0] / 40;
		string decoded = v.ToString();
		decoded = decoded + SR.GetString("Point") + (nonConstructedValue[0] % 40);
		int ptr = 1;

		while (ptr < nonConstructedValue.Length)
		{
			try
			{
				ulong l = 0;
				while (true)
				{
					l = l << 7;
					l += (ulong)(nonConstructedValue[ptr] & 0x7F);
					// A byte with the high bit clear ends the current arc; running off the array
					// raises an exception, which is reported as an invalid OID.
					if ((nonConstructedValue[ptr] & 0x80) == 0)
						break;
					ptr++;
				}
				decoded += SR.GetString("Point") + l;
			}
			catch
			{
				throw new Exception(SR.GetString("InvalidOID"));
			}
			ptr++;
		}
		return decoded;
	}

	public int DecodeInteger()
	{
		if (IsConstructed())
		{
			throw new Exception(SR.GetString("InvalidInteger"));
		}

		try
		{
			int value = 0;
			for (int i = 0; i < nonConstructedValue.Length; i++)
			{
				// Accumulates big-endian bytes with no sign extension, so 01 00 gives 256 and FF
				// gives 255.
				value = (value << 8) + nonConstructedValue[i];
			}
			return value;
		}
		catch
		{
			throw new Exception(SR.GetString("InvalidInteger"));
		}
	}

	protected static byte[] DecodeLiteralString(byte[] data)
	{
		Hashtable escapes = new Hashtable(10);
		escapes['n'] = '\n';
		escapes['r'] = '\r';
		escapes['t'] = '\t';
		escapes['f'] = '\f';
		escapes['b'] = '\b';
		escapes[')'] = ')';
		escapes['('] = '(';
		escapes['\\'] = '\\';
		escapes['\r'] = '\0';

		ArrayList result = new ArrayList(data.Length);
		int i = 0;
		while (i < data.Length)
		{
			// A backslash (92) is kept literally unless a known escape character follows it.
			if (data[i] != 92 || i + 1 >= data.Length || escapes[(char)data[i + 1]] == null)
			{
				result.Add(data[i]);
				i++;
			}
			else if (data[i + 1] == 13)
			{
				i += 2;
			}
			else
			{
				// Replaces the two-byte escape with the single mapped character, so backslash
				// followed by n becomes byte 10.
				result.Add((byte)escapes[(char)data[i + 1]].ToString()[0]);
				i += 2;
			}
		}
		return (byte[])result.ToArray(typeof(byte));
	}

	protected static byte[] FromHexString(string hex)
	{
		byte[] result = new byte[hex.Length / 2];
		int[] digits = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };
		int j = 0;
		for (int i = 0; i < hex.Length; i += 2)
		{
			// Each pair of characters becomes one byte, the first giving the high nibble; the
			// lookup is indexed by the uppercased character minus 48.
			result[j] = (byte)(digits[char.ToUpper(hex[i]) - 48] << 4 | digits[char.ToUpper(hex[i + 1]) - 48]);
			j++;
		}
		return result;
	}

	protected static byte[] StringToBytes(string s)
	{
		int pos = 0;
		byte[] result = new byte[s.Length];
		foreach (char c in s)
		{
			// Each character keeps only its low eight bits.
			result[pos++] = (byte)c;
		}
		return result;
	}

	protected static string BytesToHex(byte[] data)
	{
		// Gives lowercase hex with the HexSeparator resource string removed from the BitConverter
		// output.
		return BitConverter.ToString(data).Replace(SR.GetString("HexSeparator"), "").ToLower();
	}

	/// <summary>
	/// Pads the hex encoding on the right with '0' characters until it reaches the given length; a
	/// longer encoding is returned unchanged.
	/// </summary>
	public string ToHexString(int length)
	{
		StringBuilder sb = new StringBuilder(BytesToHex(Encode()));
		while (sb.Length < length)
		{
			sb.Append('0');
		}
		return sb.ToString();
	}

	private ulong GetLength()
	{
		ulong retval = 0;
		for (int i = 0; i < contents.Count; i++)
			retval += (ulong)((Asn1Element) contents[i]).Encode().Length;
		return retval;
	}

	/// <summary>
	/// Counts the bytes needed for a big-endian length by finding its highest nonzero byte, so 300
	/// (0x012C) needs 2.
	/// </summary>
	private int GetLengthByteCount(ulong length)
	{
		int count;
		for (count = 8; count > 0; count--)
		{
			if ((length >> ((count - 1) * 8)) != 0)
				break;
		}
		return count;
	}

	private void SetLength(Stream s, ulong length)
	{
		// Lengths above 127 use the long form, 0x80 ORed with the byte count and then the length
		// bytes, so 300 is written as 82 01 2C; smaller lengths are a single byte.
		if (length > 127)
		{
			s.WriteByte((byte)(GetLengthByteCount(length) | 0x80));
			int count = GetLengthByteCount(length);
			while (count > 0)
			{
				s.WriteByte((byte)(length >> ((count - 1) * 8)));
				count--;
			}
			return;
		}
		s.WriteByte((byte)length);
	}

	public bool WriteEncoding(Stream s)
	{
		bool retval = true;
		s.WriteByte(TagByte);
		SetLength(s, GetEncodedLength());
		if (GetTag() == ASN1Tag.BIT_STRING)
		{
			s.WriteByte(bitStringUnusedLength);
		}

		if (GetChildCount() != 0)
		{
			// The result is that of the last child written.
			for (int i = 0; i < GetChildCount(); i++)
				retval = GetChild(i).WriteEncoding(s);
		}
		else if (nonConstructedValue != null)
		{
			s.Write(nonConstructedValue, 0, nonConstructedValue.Length);
		}
		return retval;
	}

	public int GetTagNumber()
	{
		// The low five bits are the tag number; the value 0x1F means the number continues in
		// further base-128 bytes.
		int tagNumber = GetTagByte() & 0x1F;
		if (tagNumber != 0x1F)
		{
			return tagNumber;
		}

		tagNumber = 0;
		MemoryStream ms = new MemoryStream(Encode());
		try
		{
			int b = ms.ReadByte();
			if ((b & 0x7F) == 0)
			{
				throw new IOException(SR.GetString("CorruptedTag"));
			}
			while (b >= 0 && (b & 0x80) != 0)
			{
				tagNumber |= b & 0x7F;
				tagNumber <<= 7;
				b = ms.ReadByte();
			}
			if (b < 0)
			{
				throw new EndOfStreamException(SR.GetString("EndOfStream"));
			}
			tagNumber |= b & 0x7F;
		}
		finally
		{
			if (ms != null)
				((IDisposable)ms).Dispose();
		}
		return tagNumber;
	}

	private ASN1Tag ReadTag(byte b)
	{
		return (ASN1Tag)(b & ~ConstructedFlag);
	}

	private bool ReadConstructed(byte b)
	{
		return (b & ConstructedFlag) == ConstructedFlag;
	}

	// initialize ASN.1 element using bytes
	public bool TryDecode(byte[] b)
	{
		MemoryStream ms = new System.IO.MemoryStream(b);
		bool retval = TryReadFrom(ms);
		ms.Close();
		return retval;
	}

	/// <summary>
	/// Peeks at the identifier byte and rewinds, because ParseLength(Stream, bool) reads that byte
	/// again into TagByte. Any exception during parsing turns into a false result.
	/// </summary>
	public bool TryReadFrom(Stream s)
	{
		byte flag;
		ASN1Tag type;

		long pos = s.Position;
		int c = s.ReadByte();
		if (c == -1)
		{
			return false;
		}

		flag = (byte)c;
		type = ReadTag(flag);
		s.Position = pos;

		try
		{
			if (ReadConstructed(flag) || (type == ASN1Tag.SET) || (type == ASN1Tag.SEQUENCE))
				ReadChildren(s);
			else
				ReadContent(s);

			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	private long ParseLength(Stream s)
	{
		long retval = 0;

		// The short form is the byte itself. In the long form the low seven bits count up to eight
		// big-endian length bytes, so 82 01 2C gives 300, and a result that comes out negative is
		// rejected.
		byte b = (byte) s.ReadByte();
		if ((b & 0x80) == 0)
		{
			retval = b;
		}
		else
		{
			long lenbytes = b & 0x7F;
			if (lenbytes > 8)
			{
				throw new Exception(SR.GetString("CorruptedData"));
			}
			retval = 0;
			while (lenbytes-- > 0)
			{
				int next = s.ReadByte();
				if (next < 0)
				{
					throw new Exception(SR.GetString("CorruptedData"));
				}
				retval = (retval << 8) | (byte) next;
			}
			if (retval < 0)
			{
				throw new Exception(SR.GetString("CorruptedData"));
			}
		}
		return retval;
	}

	/// <summary>
	/// Reads the tag byte and the length, then checks that the declared length fits in the bytes
	/// left after the tag and length bytes; a zero length returns at once without this check.
	/// </summary>
	private long ParseLength(Stream s, bool skip)
	{
		long startpos = s.Length - s.Position;
		long retval = 0;
		long curpos = 0;

		TagByte = (byte) s.ReadByte();
		curpos = s.Position;
		retval = ParseLength(s);

		if (retval == 0)
		{
			return 0;
		}

		long contentpos = s.Position;
		long remaining = startpos - 1 - (contentpos - curpos);
		if (skip)
		{
			if (remaining < retval)
			{
				throw new Exception(SR.GetString("CorruptedData"));
			}
			return retval;
		}

		if (remaining >= retval)
		{
			return retval;
		}
		throw new Exception(SR.GetString("CorruptedData"));
	}

	protected void ReadContent(Stream s)
	{
		long length = ParseLength(s, true);

		// A BIT_STRING's first content byte is its unused-bits count, so the stored value is one
		// byte shorter than the length.
		if (GetTag() == ASN1Tag.BIT_STRING)
		{
			bitStringUnusedLength = (byte)s.ReadByte();
			nonConstructedValue = new byte[length - 1];
			s.Read(nonConstructedValue, 0, (int)(length - 1));
			return;
		}

		nonConstructedValue = new byte[length];
		s.Read(nonConstructedValue, 0, (int)length);
	}

	public void AddChild(Asn1Element child)
	{
		if (null != child)
		{
			contents.Add(child);
		}
	}

	protected void ReadChildren(Stream s)
	{
		Stream contentStream;
		byte[] cbytes;
		long contentLength;

		// A nonzero length is parsed from a private copy of exactly that many bytes, so children
		// can't read past the parent.
		contentLength = ParseLength(s, false);

		if (GetTag() == ASN1Tag.BIT_STRING)
		{
			bitStringUnusedLength = (byte)s.ReadByte();
			contentLength--;
		}

		if (contentLength < 0)
		{
			throw new Exception(SR.GetString("OctetValue"));
		}

		if (contentLength > 0)
		{
			contentStream = new MemoryStream((int) contentLength);
			cbytes = new byte[contentLength];
			s.Read(cbytes, 0, (int) contentLength);

			contentStream.Write(cbytes, 0, cbytes.Length);
			contentStream.Position = 0;

			while (contentStream.Position < contentStream.Length)
			{
				Asn1Element child = new Asn1Element();
				child.Parent = this;
				// A child that fails to parse ends the loop, and the children read so far are
				// kept.
				if (!child.TryReadFrom(contentStream))
				{
					return;
				}
				AddChild(child);
			}
			return;
		}

		// A zero length is treated as indefinite: children are read from the outer stream, and
		// after each one two bytes are checked for the 00 00 end marker, then rewound if they are
		// not it.
		while (true)
		{
			Asn1Element child = new Asn1Element();
			child.Parent = this;
			if (!child.TryReadFrom(s))
			{
				return;
			}

			byte[] endMarker = new byte[2];
			s.Read(endMarker, 0, 2);
			if (endMarker[0] == 0 && endMarker[1] == 0)
			{
				AddChild(child);
				return;
			}

			s.Position -= 2;
			AddChild(child);
		}
	}

	/// <summary>
	/// Runs through the protected constructor, which every other constructor chains to, so contents
	/// is never null.
	/// </summary>
	private void SetDefaults()
	{
		contents = new System.Collections.ArrayList();
		nonConstructedValue = null;
		bitStringUnusedLength = 0;
		Parent = null;
	}
}
