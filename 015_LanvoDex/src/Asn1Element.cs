/*
 * Models a BER/DER-style ASN.1 element as a tree: each node keeps one tag byte and either child
 * elements or raw content bytes, plus a parent link. Decoding (from bytes, a stream, a file or a
 * copy) goes through DecodeStream, which peeks the tag and sends constructed elements to
 * ReadChildren and primitive ones to ReadContent, both starting with ReadHeader and ReadLength.
 * Encoding writes tag, length and body recursively, with GetContentLength summing child encodings
 * for constructed nodes. Helpers turn the content into object identifier strings, integers and hex
 * text.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Security;

internal class Asn1Element
{
	protected byte tag;
	protected const byte ClassMask = 192;
	protected const byte ConstructedFlag = 32;
	/// <summary>
	/// Decoding a constructed element fills children and leaves content null; Encode writes
	/// children in preference to content when both are set.
	/// </summary>
	private ArrayList children;
	private byte[] content;
	/// <summary>
	/// Count of unused bits in a BIT STRING, kept apart from content and written as the first
	/// content byte.
	/// </summary>
	private byte unusedBits;
	protected Asn1Element parent;
	protected Asn1Element()
	{
		this.Initialize();
	}
	public Asn1Element(byte tag, Asn1Element child) : this()
	{
		this.tag = tag;
		this.AddChild(child);
	}
	public Asn1Element(byte tag, byte[] content) : this()
	{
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
	public Asn1Element(byte[] data) : this()
	{
		this.DecodeBytes(data);
	}
	public Asn1Element(Stream stream) : this()
	{
		// Reads the whole stream from position 0, so the stream must be seekable and report its
		// Length.
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, (int)stream.Length);
		this.DecodeBytes(array);
	}
	/// <summary>
	/// Copies by re-encoding and decoding the other element, so this builds a separate tree while
	/// keeping the other's parent reference.
	/// </summary>
	public Asn1Element(Asn1Element other) : this(other.GetEncoded())
	{
		this.parent = other.parent;
	}
	public Asn1Element(string fileName) : this()
	{
		FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
		try
		{
			byte[] array = new byte[fileStream.Length];
			fileStream.Read(array, 0, array.Length);
			this.DecodeBytes(array);
		}
		finally
		{
			fileStream.Close();
			fileStream.Dispose();
		}
	}
	/// <summary>
	/// Unlike Encode, writes every child's full encoding followed by any content, with no tag or
	/// length for this element.
	/// </summary>
	public byte[] EncodeContent()
	{
		MemoryStream memoryStream = new MemoryStream();
		for (int i = 0; i < (int)this.GetChildCount(); i++)
		{
			this.GetChild(i).Encode(memoryStream);
		}
		if (this.content != null)
		{
			memoryStream.Write(this.content, 0, this.content.Length);
		}
		memoryStream.Position = 0L;
		return memoryStream.ToArray();
	}
	public void SetContent(byte[] content)
	{
		if (this.children.Count > 0)
		{
			throw new Exception("A primitive spr1336 structure may not contain other structures.");
		}
		this.content = content;
	}
	public ulong GetContentLength()
	{
		if (this.content == null)
		{
			return this.GetChildrenLength();
		}
		// A BIT STRING counts one extra byte for the unused-bits byte that Encode writes after the
		// length.
		return (ulong)((long)this.content.Length + ((this.GetTagKind() == ASN1Tag.BIT_STRING) ? 1L : 0L));
	}
	public byte[] GetEncoded()
	{
		MemoryStream memoryStream = new MemoryStream();
		this.Encode(memoryStream);
		memoryStream.Position = 0L;
		return memoryStream.ToArray();
	}
	public Asn1Element GetParent()
	{
		return this.parent;
	}
	public Asn1Element GetChild(int index)
	{
		// An out-of-range index gives null rather than throwing; a negative index is passed on to
		// the list.
		if (index >= this.children.Count)
		{
			return null;
		}
		return (Asn1Element)this.children[index];
	}
	public Asn1Element GetByPath(string path)
	{
		// An empty or whitespace path returns this element.
		Asn1Element result = this;
		if (path != null && path.Trim() != "")
		{
			path = path.Trim();
			string[] array = path.Split(new char[]
			{
				'/'
			});
			// Segment 0 is skipped, so "/0/2" takes child 0 and then its child 2; a missing child
			// gives null, the next step then throws, and the catch turns any such failure or
			// unparsable segment into null.
			int i = 1;
			try
			{
				while (i < array.Length)
				{
					result = result.GetChild(int.Parse(array[i]));
					i++;
				}
			}
			catch
			{
				result = null;
			}
		}
		return result;
	}
	public long GetChildCount()
	{
		return (long)this.children.Count;
	}
	public byte GetTagByte()
	{
		return this.tag;
	}
	public ASN1Tag GetTagKind()
	{
		return this.ToTagKind(this.tag);
	}
	public byte GetTagWithoutClass()
	{
		// Clears the two class bits (the 192 mask) from the tag with its constructed bit already
		// removed.
		return (byte)((byte)this.GetTagKind() & -193);
	}
	public bool IsConstructed()
	{
		return this.IsConstructedTag(this.tag);
	}
	public string DecodeObjectIdentifier()
	{
		if (this.GetTagKind() != ASN1Tag.OBJECT_IDENTIFIER)
		{
			throw new Exception("Identifier is not supported.");
		}
		string text = "";
		// The first byte holds two arcs as 40*X+Y, so 0x2A gives "1.2".
		int num = (int)this.content[0] / 40;
		text = num.ToString();
		text += ".";
		text += this.content[0] % 40;
		for (int i = 1; i < this.content.Length; i++)
		{
			try
			{
				ulong num2 = (ulong)this.content[i] & 127uL;
				// Later arcs are base-128 with the top bit marking continuation: 0x86 0x48 gives
				// (6<<7)+72 = 840; running past the end throws and is reported as an invalid
				// identifier.
				while ((this.content[i] & 128) != 0)
				{
					i++;
					num2 <<= 7;
					num2 += (ulong)this.content[i] & 127uL;
				}
				text = string.Concat(new object[]
				{
					text,
					".",
					num2
				});
			}
			catch
			{
				throw new Exception("Identolfier is not valid.");
			}
		}
		return text;
	}
	public int DecodeInteger()
	{
		if (this.IsConstructed())
		{
			throw new Exception("Number is not valid.");
		}
		try
		{
			// Folds the content big-endian with no sign handling, so {0x01,0x00} gives 256; with
			// more than four bytes the earliest bytes shift out of the int.
			int num = 0;
			int num2 = 0;
			while (num2 < this.content.Length)
			{
				num = (num << 8) + (int)this.content[num2];
				num2++;
			}
			return num;
		}
		catch
		{
			throw new Exception("Number is not valid.");
		}
	}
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
			// A backslash followed by CR drops both bytes; one of the mapped escapes becomes its
			// single character, so "\n" gives a line feed; any other escape drops only the
			// backslash and keeps the following byte.
			if (data[i] == 92)
			{
				if (data[i + 1] == 13)
				{
					i += 2;
				}
				else if (hashtable[(char)data[i + 1]] != null)
				{
					arrayList.Add((byte)hashtable[(char)data[i + 1]].ToString()[0]);
					i += 2;
				}
				else
				{
					i++;
				}
			}
			else
			{
				arrayList.Add(data[i]);
				i++;
			}
		}
		return (byte[])arrayList.ToArray(typeof(byte));
	}
	protected static byte[] FromHexString(string hex)
	{
		// Each pair of characters becomes one byte, the first as the high nibble, each looked up
		// by its uppercase code minus '0', so "4f" gives 0x4F.
		byte[] array = new byte[hex.Length / 2];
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
		int i = 0;
		int num = 0;
		while (i < hex.Length)
		{
			array[num] = (byte)(array2[(int)(char.ToUpper(hex[i]) - '0')] << 4 | array2[(int)(char.ToUpper(hex[i + 1]) - '0')]);
			i += 2;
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
			char value = text[i];
			// Keeps only the low eight bits of each UTF-16 character.
			array[num++] = (byte)value;
		}
		return array;
	}
	protected static string BytesToHex(byte[] data)
	{
		return BitConverter.ToString(data).Replace("-", "").ToLower();
	}
	public string GetHexPadded(int length)
	{
		StringBuilder stringBuilder = new StringBuilder(Asn1Element.BytesToHex(this.GetEncoded()));
		// Pads on the right with '0' up to length; a longer hex string is returned unchanged.
		while (stringBuilder.Length < length)
		{
			stringBuilder.Append('0');
		}
		return stringBuilder.ToString();
	}
	private ulong GetChildrenLength()
	{
		ulong num = 0uL;
		for (int i = 0; i < this.children.Count; i++)
		{
			// Each child is encoded in full just to measure it, so lengths of deep trees are
			// recomputed at every level.
			num += (ulong)((long)((Asn1Element)this.children[i]).GetEncoded().Length);
		}
		return num;
	}
	private int GetLengthByteCount(ulong length)
	{
		// Counts the significant bytes from the top down: 300 needs 2, and any value above 127
		// needs 1 to 8.
		int num = 8;
		while (num > 0)
		{
			if (length >> (num - 1) * 8 != 0uL)
			{
				break;
			}
			num--;
		}
		return num;
	}
	private void WriteLength(Stream stream, ulong length)
	{
		// Short form for 0 to 127; otherwise the long form, so 300 is written as 0x82 0x01 0x2C.
		if (length <= 127uL)
		{
			stream.WriteByte((byte)length);
			return;
		}
		int num = this.GetLengthByteCount(length);
		stream.WriteByte((byte)(this.GetLengthByteCount(length) | 128));
		while (num > 0)
		{
			stream.WriteByte((byte)(length >> (num - 1) * 8));
			num--;
		}
	}
	public bool Encode(Stream stream)
	{
		bool result = true;
		stream.WriteByte(this.tag);
		this.WriteLength(stream, this.GetContentLength());
		if (this.GetTagKind() == ASN1Tag.BIT_STRING)
		{
			stream.WriteByte(this.unusedBits);
		}
		if (this.GetChildCount() != 0L)
		{
			for (int i = 0; i < (int)this.GetChildCount(); i++)
			{
				// The returned flag reflects only the last child encoded.
				result = this.GetChild(i).Encode(stream);
			}
		}
		else if (this.content != null)
		{
			stream.Write(this.content, 0, this.content.Length);
		}
		return result;
	}
	public int GetTagNumber()
	{
		// The low five bits are the tag number unless all five are set (31), when the number
		// continues in following base-128 bytes read from the start of the encoding.
		int num = (int)(this.GetTagByte() & 31);
		if (num != 31)
		{
			return num;
		}
		num = 0;
		using (MemoryStream memoryStream = new MemoryStream(this.GetEncoded()))
		{
			int num2 = memoryStream.ReadByte();
			if ((num2 & 127) == 0)
			{
				throw new IOException("EOF reached while trying to read information.");
			}
			while (num2 >= 0 && (num2 & 128) != 0)
			{
				num |= num2 & 127;
				num <<= 7;
				num2 = memoryStream.ReadByte();
			}
			if (num2 < 0)
			{
				throw new EndOfStreamException("EOF reached while trying to read information.");
			}
			num |= num2 & 127;
		}
		return num;
	}
	private ASN1Tag ToTagKind(byte tag)
	{
		return (ASN1Tag)((int)tag & -33);
	}
	private bool IsConstructedTag(byte tag)
	{
		return (tag & 32) == 32;
	}
	public bool DecodeBytes(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		bool result = this.DecodeStream(memoryStream);
		memoryStream.Close();
		return result;
	}
	public bool DecodeStream(Stream stream)
	{
		bool result;
		// The tag byte is only peeked; the position is restored so the chosen reader can parse the
		// header itself.
		long position = stream.Position;
		byte b = (byte)stream.ReadByte();
		ASN1Tag aSN1Tag = this.ToTagKind(b);
		stream.Position = position;
		try
		{
			if (aSN1Tag == ASN1Tag.SEQUENCE || aSN1Tag == ASN1Tag.SET || this.IsConstructedTag(b))
			{
				this.ReadChildren(stream);
			}
			else
			{
				this.ReadContent(stream);
			}
			result = true;
		}
		catch (Exception)
		{
			// Any parse failure is reported as false rather than thrown, and the element may be
			// left partly filled.
			result = false;
		}
		return result;
	}
	private long ReadLength(Stream stream)
	{
		long result = 0L;
		byte b = (byte)stream.ReadByte();
		if ((b & 128) == 0)
		{
			return (long)b;
		}
		// Long form: the low seven bits give how many length bytes follow, read big-endian; 0x80
		// gives 0.
		long count = (long)(b & 127);
		while (count-- > 0L)
		{
			b = (byte)stream.ReadByte();
			result = result << 8 | (long)b;
		}
		return result;
	}
	private long ReadHeader(Stream stream, bool primitive)
	{
		// Bytes left are measured before the tag, so the primitive check covers tag, length bytes
		// and content together, while the constructed check compares only the content length.
		long num = stream.Length - stream.Position;
		this.tag = (byte)stream.ReadByte();
		long num2 = stream.Position;
		long num3 = this.ReadLength(stream);
		if (num3 == 0L)
		{
			return 0L;
		}
		long position = stream.Position;
		if (primitive)
		{
			if (num < 1L + num3 + (position - num2))
			{
				throw new Exception("Unexpected EOF reached while reading structures.");
			}
			return num3;
		}
		if (num < num3)
		{
			throw new Exception("Unexpected EOF reached while reading structures.");
		}
		return num3;
	}
	protected void ReadContent(Stream stream)
	{
		long num = this.ReadHeader(stream, true);
		if (this.GetTagKind() == ASN1Tag.BIT_STRING)
		{
			this.unusedBits = (byte)stream.ReadByte();
			num -= 1L;
		}
		this.content = new byte[num];
		// For a BIT STRING the unused-bits byte has already been taken out of the length.
		stream.Read(this.content, 0, (int)num);
	}
	public void AddChild(Asn1Element child)
	{
		// Null children are ignored, and the child's parent is not set here; only decoded children
		// get a parent.
		if (child != null)
		{
			this.children.Add(child);
		}
	}
	protected void ReadChildren(Stream stream)
	{
		long num = this.ReadHeader(stream, false);
		if (this.GetTagKind() == ASN1Tag.BIT_STRING)
		{
			this.unusedBits = (byte)stream.ReadByte();
			num -= 1L;
		}
		if (num < 0L)
		{
			throw new Exception("Unexpected identifier reached while parsing an encoded information.");
		}
		if (num > 0L)
		{
			// With a definite length, the content is copied into its own buffer and children are
			// decoded until it is used up, so a child cannot read past this element.
			byte[] array = new byte[num];
			stream.Read(array, 0, (int)num);
			MemoryStream memoryStream = new MemoryStream((int)num);
			memoryStream.Write(array, 0, array.Length);
			memoryStream.Position = 0L;
			while (memoryStream.Position < memoryStream.Length)
			{
				Asn1Element child = new Asn1Element
				{
					parent = this
				};
				if (!child.DecodeStream(memoryStream))
				{
					throw new Exception("Unexpected identifier reached while parsing an encoded information.");
				}
				this.AddChild(child);
			}
			return;
		}
		// A zero length, as the 0x80 form produces, reads children straight from the outer stream
		// until two zero bytes follow a child; otherwise those two bytes are pushed back.
		while (true)
		{
			Asn1Element element = new Asn1Element
			{
				parent = this
			};
			if (!element.DecodeStream(stream))
			{
				throw new Exception("Unexpected identifier reached while parsing an encoded information.");
			}
			byte[] array2 = new byte[2];
			stream.Read(array2, 0, 2);
			if (array2[0] == 0 && array2[1] == 0)
			{
				this.AddChild(element);
				return;
			}
			stream.Position -= 2L;
			this.AddChild(element);
		}
	}
	private void Initialize()
	{
		// Every constructor runs this first, so children is never null and content starts null.
		this.children = new ArrayList();
		this.content = null;
		this.unusedBits = 0;
		this.parent = null;
	}
}
