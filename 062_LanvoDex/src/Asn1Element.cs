/*
 * Models a tag-length-value node, in the BER/DER style, that holds either raw content bytes or a
 * list of child nodes, and can write itself back out. The byte-array, stream and file constructors
 * pass their bytes to Decode. ReadHeader and ReadLengthValue parse the tag and length, ReadContent
 * fills primitive content, and ParseChildren builds child nodes for both definite lengths and
 * indefinite lengths ended by two zero bytes. WriteTo emits the tag, the length from
 * GetEncodedLength and then the children or content, recursing into each child; ToByteArray and
 * GetContentBytes are built on it. BIT_STRING nodes keep their unused-bits byte apart from
 * content, both when read and when written.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Security;

internal partial class Asn1Element
{
	/// <summary>
	/// Mask for the two tag-class bits (0xC0), which GetTagNumberByte clears.
	/// </summary>
	protected const byte PrivateClassBits = 192;

	/// <summary>
	/// Tag bit 0x20 marks a constructed encoding; ToTagType strips it and IsConstructedTag tests
	/// it.
	/// </summary>
	protected const byte ConstructedBit = 32;

	/// <summary>
	/// When this list is non-empty, GetContentBytes and WriteTo use the children instead of
	/// content.
	/// </summary>
	private ArrayList children;

	/// <summary>
	/// Primitive value bytes; for BIT_STRING these exclude the leading unused-bits byte.
	/// </summary>
	private byte[] content;

	protected Asn1Element parent;

	protected byte tag;

	private byte unusedBits;

	protected Asn1Element()
	{
		// Initialize must run first so that children is non-null before Decode or AddChild uses
		// it.
		this.Initialize();
	}

	public Asn1Element(byte[] data) : this()
	{
		this.Decode(data);
	}

	public Asn1Element(Stream stream) : this()
	{
		// Reads the whole stream from position zero, whatever the current position, so the stream
		// must report its Length.
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, (int)stream.Length);
		this.Decode(array);
	}

	/// <summary>
	/// Copies the subtree by encoding and decoding it again; parent is then set to the same
	/// reference as the source's parent.
	/// </summary>
	public Asn1Element(Asn1Element other) : this(other.ToByteArray())
	{
		this.parent = other.parent;
	}

	public Asn1Element(string path) : this()
	{
		using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			byte[] array = new byte[fileStream.Length];
			fileStream.Read(array, 0, array.Length);
			this.Decode(array);
		}
	}

	public Asn1Element(byte tag, Asn1Element child)
	{
		this.Initialize();
		this.tag = tag;
		// A null child is ignored by AddChild, which leaves an empty constructed node.
		this.AddChild(child);
	}

	public Asn1Element(byte tag, byte[] content)
	{
		this.Initialize();
		this.tag = tag;
		this.content = content;
	}

	public Asn1Element(ASN1Tag tag, byte[] content) : this((byte)tag, content)
	{
	}

	public Asn1Element(byte tag) : this(tag, (byte[])null)
	{
	}

	public Asn1Element(ASN1Tag tag) : this((byte)tag)
	{
	}

	public byte[] GetContentBytes()
	{
		MemoryStream memoryStream = new MemoryStream();
		if (this.ChildCount() != 0L)
		{
			for (int i = 0; i < this.ChildCount(); i++)
			{
				this.GetChild(i).WriteTo(memoryStream);
			}
		}
		else if (this.content != null)
		{
			memoryStream.Write(this.content, 0, this.content.Length);
		}
		memoryStream.Position = 0L;
		return memoryStream.ToArray();
	}

	public void SetContent(byte[] value)
	{
		if (this.children.Count > 0)
		{
			throw new Exception("Не могу задвать значение конструктированному значению");
		}
		this.content = value;
	}

	/// <summary>
	/// Children are counted by their full encodings, headers included; a BIT_STRING adds 1 for its
	/// unused-bits byte, so 3 content bytes give 4.
	/// </summary>
	public ulong GetEncodedLength()
	{
		if (this.content == null)
		{
			return this.GetChildrenLength();
		}
		return (ulong)(this.content.Length + ((this.GetTagType() == ASN1Tag.BIT_STRING) ? 1 : 0));
	}

	public byte[] ToByteArray()
	{
		MemoryStream memoryStream = new MemoryStream();
		this.WriteTo(memoryStream);
		memoryStream.Position = 0L;
		return memoryStream.ToArray();
	}

	public Asn1Element GetParent()
	{
		return this.parent;
	}

	public Asn1Element GetChild(int index)
	{
		if (index >= this.children.Count)
		{
			return null;
		}
		return (Asn1Element)this.children[index];
	}

	/// <summary>
	/// Segments after the first are child indexes: "/0/2" splits into "", "0" and "2", so it
	/// selects child 0 and then that child's child 2. A missing index makes the next step
	/// dereference null, and a non-numeric segment makes int.Parse fail; the catch turns both cases
	/// into null.
	/// </summary>
	public Asn1Element FindByPath(string path)
	{
		if (path == null || path.Trim() == "")
		{
			return this;
		}
		path = path.Trim();
		Asn1Element element = this;
		string[] array = path.Split(new char[]
		{
			'/'
		});
		try
		{
			for (int i = 1; i < array.Length; i++)
			{
				element = element.GetChild(int.Parse(array[i]));
			}
		}
		catch
		{
			element = null;
		}
		return element;
	}

	public long ChildCount()
	{
		return this.children.Count;
	}

	public byte GetTagByte()
	{
		return this.tag;
	}

	public ASN1Tag GetTagType()
	{
		return this.ToTagType(this.tag);
	}

	public byte GetTagNumberByte()
	{
		return (byte)((byte)this.GetTagType() & ~PrivateClassBits);
	}

	public bool IsConstructed()
	{
		return this.IsConstructedTag(this.tag);
	}

	public string GetObjectIdentifier()
	{
		if (this.GetTagType() != ASN1Tag.OBJECT_IDENTIFIER)
		{
			throw new Exception("Не правильный OID");
		}
		// The first byte packs the first two arcs as 40*X+Y, so 0x2A (42) gives "1.2".
		int first = (this.content[0] / 40);
		string result = first.ToString();
		result = result + "." + (this.content[0] % 40);
		int i = 1;
		while (i < this.content.Length)
		{
			try
			{
				ulong value = 0uL;
				// Each later arc is base-128 with the high bit meaning that more bytes follow:
				// 0x86 0x48 gives 6*128+72 = 840. An arc cut off at the end of content indexes
				// past the array and is rethrown.
				for (;;)
				{
					value <<= 7;
					value += (ulong)(this.content[i] & 127);
					if ((this.content[i] & 128) == 0)
					{
						break;
					}
					i++;
				}
				result = result + "." + value;
			}
			catch
			{
				throw new Exception("Не правильный OID");
			}
			i++;
		}
		return result;
	}

	public int ToInt32()
	{
		if (this.IsConstructed())
		{
			throw new Exception("Не число");
		}
		int result;
		try
		{
			int value = 0;
			// Big-endian accumulation, so the bytes 0x01 0x00 give 256.
			for (int i = 0; i < this.content.Length; i++)
			{
				value = (value << 8) + this.content[i];
			}
			result = value;
		}
		catch
		{
			throw new Exception("длина не подходит:");
		}
		return result;
	}

	/// <summary>
	/// Expands backslash escapes through the lookup table. A backslash followed by CR is dropped
	/// together with the CR, and a backslash before any character not in the table is kept as an
	/// ordinary byte.
	/// </summary>
	protected static byte[] UnescapeBytes(byte[] data)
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
		ArrayList list = new ArrayList(data.Length);
		int i = 0;
		while (i < data.Length)
		{
			if (data[i] == 92 && hashtable[(char)data[i + 1]] != null)
			{
				if (data[i + 1] != 13)
				{
					list.Add((byte)hashtable[(char)data[i + 1]].ToString()[0]);
				}
				i += 2;
			}
			else
			{
				list.Add(data[i]);
				i++;
			}
		}
		return (byte[])list.ToArray(typeof(byte));
	}

	protected static byte[] HexToBytes(string hex)
	{
		byte[] array = new byte[hex.Length / 2];
		// Indexed by the uppercased character minus '0': '0'-'9' map to 0-9, ':' to '@' map to 0,
		// and 'A'-'F' map to 10-15, so "1f" becomes 0x1F.
		int[] array2 = new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9,
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			10,
			11,
			12,
			13,
			14,
			15
		};
		int num = 0;
		int num2 = 0;
		while (num2 < hex.Length)
		{
			array[num] = (byte)(array2[(int)(char.ToUpper(hex[num2]) - '0')] << 4 | array2[(int)(char.ToUpper(hex[num2 + 1]) - '0')]);
			num2 += 2;
			num++;
		}
		return array;
	}

	protected static byte[] StringToBytes(string text)
	{
		int num = 0;
		byte[] array = new byte[text.Length];
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// Each char is cut down to its low 8 bits.
			array[num++] = (byte)c;
		}
		return array;
	}

	protected static string FormatHex(byte[] data)
	{
		return BitConverter.ToString(data).Replace("-", "").ToLower();
	}

	public string ToHexString(int length)
	{
		StringBuilder builder = new StringBuilder(FormatHex(this.ToByteArray()));
		// Pads on the right with '0' up to length characters and never shortens the hex.
		while (builder.Length < length)
		{
			builder.Append('0');
		}
		return builder.ToString();
	}

	private ulong GetChildrenLength()
	{
		ulong num = 0uL;
		for (int i = 0; i < this.children.Count; i++)
		{
			num += (ulong)((long)((Asn1Element)this.children[i]).ToByteArray().Length);
		}
		return num;
	}

	/// <summary>
	/// Counts the significant bytes of value: 300 (0x012C) gives 2, and 0 gives 0.
	/// </summary>
	private int GetByteCount(ulong value)
	{
		int num = 8;
		while (num > 0 && value >> (num - 1) * 8 == 0uL)
		{
			num--;
		}
		return num;
	}

	/// <summary>
	/// Uses the short form up to 127; otherwise writes 0x80 ORed with the byte count, then the
	/// big-endian bytes, so 300 is written as 82 01 2C.
	/// </summary>
	private void WriteLength(Stream stream, ulong length)
	{
		if (length <= 127uL)
		{
			stream.WriteByte((byte)length);
			return;
		}
		stream.WriteByte((byte)(this.GetByteCount(length) | 128));
		int num = this.GetByteCount(length);
		while (num > 0)
		{
			stream.WriteByte((byte)(length >> (num - 1) * 8));
			num--;
		}
	}

	public bool WriteTo(Stream stream)
	{
		bool result = true;
		stream.WriteByte(this.tag);
		this.WriteLength(stream, this.GetEncodedLength());
		if (this.GetTagType() == ASN1Tag.BIT_STRING)
		{
			stream.WriteByte(this.unusedBits);
		}
		if (this.ChildCount() != 0L)
		{
			for (int i = 0; i < this.ChildCount(); i++)
			{
				// The returned flag reflects only the last child's result.
				result = this.GetChild(i).WriteTo(stream);
			}
		}
		else if (this.content != null)
		{
			stream.Write(this.content, 0, this.content.Length);
		}
		return result;
	}

	public int ReadTagNumber()
	{
		// Low five bits of 31 signal the high-tag-number form; in that case the number is built 7
		// bits at a time from the bytes at the start of this node's own encoding, for as long as
		// the high bit stays set.
		int number = this.GetTagByte() & 31;
		if (number != 31)
		{
			return number;
		}
		number = 0;
		using (MemoryStream memoryStream = new MemoryStream(this.ToByteArray()))
		{
			int value = memoryStream.ReadByte();
			if ((value & 127) == 0)
			{
				throw new IOException(PdfNamedAction.DecryptString("", 10));
			}
			while (value >= 0 && (value & 128) != 0)
			{
				number |= value & 127;
				number <<= 7;
				value = memoryStream.ReadByte();
			}
			if (value < 0)
			{
				throw new EndOfStreamException(PdfNamedAction.DecryptString("", 10));
			}
			number |= value & 127;
		}
		return number;
	}

	private ASN1Tag ToTagType(byte value)
	{
		return (ASN1Tag)(value & ~ConstructedBit);
	}

	private bool IsConstructedTag(byte value)
	{
		return (value & ConstructedBit) == ConstructedBit;
	}

	public bool Decode(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		bool result = this.Decode(memoryStream);
		memoryStream.Close();
		return result;
	}

	/// <summary>
	/// For the long form, the low 7 bits give the count of following big-endian length bytes. The
	/// shift check throws before a value would exceed 63 bits. A first byte of 0x80 yields 0, which
	/// ParseChildren treats as an indefinite length.
	/// </summary>
	private long ReadLengthValue(Stream stream)
	{
		byte first = (byte)stream.ReadByte();
		if ((first & 128) == 0)
		{
			return first;
		}
		long count = (first & 127);
		long length = 0L;
		while (count-- > 0L)
		{
			byte value = (byte)stream.ReadByte();
			if ((length >> 55) != 0L)
			{
				throw new Exception(PdfNamedAction.DecryptString("", 11));
			}
			length = (length << 8 | value);
		}
		if (length < 0L)
		{
			throw new Exception(PdfNamedAction.DecryptString("", 11));
		}
		return length;
	}

	private long ReadHeader(Stream stream, bool strict)
	{
		// remaining is measured before the tag byte, so the strict check covers the tag, the
		// length bytes and the content together, while the non-strict check covers only the
		// content length. A zero length returns before either check.
		long remaining = stream.Length - stream.Position;
		this.tag = (byte)stream.ReadByte();
		long start = stream.Position;
		long length = this.ReadLengthValue(stream);
		if (length == 0L)
		{
			return 0L;
		}
		long end = stream.Position;
		if (strict)
		{
			if (remaining < 1L + length + (end - start))
			{
				throw new Exception(PdfNamedAction.DecryptString("", 11));
			}
			return length;
		}
		if (remaining < length)
		{
			throw new Exception(PdfNamedAction.DecryptString("", 11));
		}
		return length;
	}

	protected void ReadContent(Stream stream)
	{
		long length = this.ReadHeader(stream, true);
		// In a BIT_STRING the first content byte is the unused-bit count, so at least one byte is
		// required and content receives the rest.
		if (this.GetTagType() == ASN1Tag.BIT_STRING)
		{
			if (length < 1L)
			{
				throw new Exception(PdfNamedAction.DecryptString("", 11));
			}
			this.unusedBits = (byte)stream.ReadByte();
			this.content = new byte[length - 1L];
			stream.Read(this.content, 0, (int)(length - 1L));
			return;
		}
		this.content = new byte[length];
		stream.Read(this.content, 0, (int)length);
	}

	public void AddChild(Asn1Element child)
	{
		if (child != null)
		{
			this.children.Add(child);
		}
	}

	protected void ParseChildren(Stream stream)
	{
		long length = this.ReadHeader(stream, false);
		if (this.GetTagType() == ASN1Tag.BIT_STRING)
		{
			this.unusedBits = (byte)stream.ReadByte();
			length--;
		}
		if (length < 0L)
		{
			throw new Exception(PdfNamedAction.DecryptString("", 11));
		}
		// Negative values have already thrown, so this branch is the indefinite form. After each
		// child is decoded, two bytes are peeked: 00 00 ends the list, and otherwise the position
		// moves back 2, which needs a seekable stream.
		if (length <= 0L)
		{
			for (;;)
			{
				Asn1Element element = new Asn1Element();
				element.parent = this;
				if (!element.Decode(stream))
				{
					return;
				}
				byte[] marker = new byte[2];
				stream.Read(marker, 0, 2);
				if (marker[0] == 0 && marker[1] == 0)
				{
					this.AddChild(element);
					return;
				}
				stream.Position -= 2L;
				this.AddChild(element);
			}
		}
		// Copying exactly length bytes into a separate stream keeps child decoding inside this
		// node's bounds; the loop stops early if a child fails to decode.
		MemoryStream memoryStream = new MemoryStream((int)length);
		byte[] array = new byte[length];
		stream.Read(array, 0, (int)length);
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Position = 0L;
		while (memoryStream.Position < memoryStream.Length)
		{
			Asn1Element child = new Asn1Element();
			child.parent = this;
			if (!child.Decode(memoryStream))
			{
				return;
			}
			this.AddChild(child);
		}
	}

	private void Initialize()
	{
		this.children = new ArrayList();
		this.content = null;
		this.unusedBits = 0;
		this.parent = null;
	}
}
