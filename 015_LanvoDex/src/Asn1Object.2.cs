/*
 * Reads and writes ASN.1 tag-length-value trees, with each node holding either raw content bytes
 * or a list of child nodes. The constructors call Initialize, then ParseBytes feeds a stream to
 * ParseStream, which picks ParseChildren for constructed, SEQUENCE and SET tags and
 * ReadPrimitiveContent for the rest. Both use ReadHeader and ReadLength, and child nodes are
 * parsed recursively with their parent reference set. Encoding goes back through GetEncodedBytes,
 * and the accessors decode object identifiers, integers and tag numbers from a parsed node. A
 * small TextHolder class at the end wraps one mutable string.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Security;

internal partial class Asn1Object
{
	/// <summary>
	/// The top two bits (0xC0) of an identifier byte hold the tag class.
	/// </summary>
	protected const byte ClassMask = 192;

	/// <summary>
	/// Bit 0x20 marks a constructed encoding; GetTagFromByte clears it so tag comparisons match
	/// both forms.
	/// </summary>
	protected const byte ConstructedFlag = 32;

	/// <summary>
	/// Holds child nodes in the order they were parsed or added; content stays null for constructed
	/// nodes.
	/// </summary>
	private ArrayList children;

	private byte[] content;

	protected Asn1Object parent;

	protected byte tagByte;

	/// <summary>
	/// For a BIT STRING, the leading unused-bits byte is kept here and left out of content.
	/// </summary>
	private byte unusedBits;

	protected Asn1Object()
	{
		this.Initialize();
	}

	public Asn1Object(byte[] data)
		: this()
	{
		this.ParseBytes(data);
	}

	public Asn1Object(Stream stream)
		: this()
	{
		// The whole stream is buffered from position 0, whatever its current position was.
		byte[] array = new byte[stream.Length];
		stream.Position = 0L;
		stream.Read(array, 0, (int)stream.Length);
		this.ParseBytes(array);
	}

	/// <summary>
	/// Re-encodes and re-parses the source, so the copy gets new child nodes while keeping the
	/// source's parent reference.
	/// </summary>
	public Asn1Object(Asn1Object source)
		: this(source.GetEncodedBytes())
	{
		this.parent = source.parent;
	}

	public Asn1Object(string fileName)
		: this()
	{
		byte[] data = null;
		using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
		{
			data = new byte[fileStream.Length];
			fileStream.Read(data, 0, data.Length);
			this.ParseBytes(data);
		}
	}

	/// <summary>
	/// Does not chain to this(), so it calls Initialize itself before children is used.
	/// </summary>
	public Asn1Object(byte tag, Asn1Object child)
	{
		this.Initialize();
		this.tagByte = tag;
		this.AddChild(child);
	}

	public Asn1Object(byte tag, byte[] data)
	{
		this.Initialize();
		this.tagByte = tag;
		this.content = data;
	}

	public Asn1Object(ASN1Tag tag, byte[] data)
		: this((byte)tag, data)
	{
	}

	public Asn1Object(byte tag)
		: this(tag, (byte[])null)
	{
	}

	public Asn1Object(ASN1Tag tag)
		: this((byte)tag)
	{
	}

	public void SetContent(byte[] data)
	{
		// A node with children must not also carry raw content.
		if (this.children.Count > 0)
		{
			throw new Exception("Cannot set raw data to constructed ASN1Object");
		}
		this.content = data;
	}

	/// <summary>
	/// A BIT STRING adds one byte for its unused-bits count, so 3 content bytes give 4; a node
	/// without content sums each child's full encoding, headers included.
	/// </summary>
	public ulong GetEncodedLength()
	{
		if (this.content == null)
		{
			return this.GetChildrenLength();
		}
		return (ulong)(this.content.Length + ((this.GetTag() == ASN1Tag.BIT_STRING) ? 1 : 0));
	}

	public byte[] GetEncodedBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			this.WriteTo(memoryStream);
			memoryStream.Position = 0L;
			return memoryStream.ToArray();
		}
	}

	public Asn1Object GetParent()
	{
		return this.parent;
	}

	public Asn1Object this[int index]
	{
		get
		{
			// An index past the end gives null, while a negative index is left to ArrayList to
			// reject.
			if (index >= this.children.Count)
			{
				return null;
			}
			return (Asn1Object)this.children[index];
		}
	}

	public long GetChildCount()
	{
		return this.children.Count;
	}

	public byte GetTagByte()
	{
		return this.tagByte;
	}

	public ASN1Tag GetTag()
	{
		return this.GetTagFromByte(this.tagByte);
	}

	/// <summary>
	/// Tag byte 0xA3 loses 0x20 in GetTag to become 0x83, and clearing the class bits leaves 3.
	/// </summary>
	public byte GetTagNumber()
	{
		return (byte)((byte)this.GetTag() & ~ClassMask);
	}

	public bool IsConstructed()
	{
		return this.IsConstructedByte(this.tagByte);
	}

	public string GetObjectIdentifier()
	{
		if (this.GetTag() != ASN1Tag.OBJECT_IDENTIFIER)
		{
			throw new Exception(Translations.id_SpireTryLab);
		}
		// The first byte packs the first two arcs as 40*X+Y, so 0x2A (42) gives 1 and 2.
		int first = (int)this.content[0] / 40;
		string text = first.ToString();
		text = text + Translations.id_SpireTryLab + (this.content[0] % 40);
		int index = 1;
		while (index < this.content.Length)
		{
			try
			{
				ulong value = 0uL;
				value <<= 7;
				value += (ulong)(this.content[index] & 127);
				// Each later arc is base-128 with the high bit as a continuation flag: 0x86 0x48
				// gives (6<<7)+72 = 840. Reading past the end is caught and rethrown as a plain
				// Exception.
				while ((this.content[index] & 128) != 0)
				{
					index++;
					value <<= 7;
					value += (ulong)(this.content[index] & 127);
				}
				text = text + Translations.id_SpireTryLab + value;
			}
			catch
			{
				throw new Exception(Translations.id_SpireTryLab);
			}
			index++;
		}
		return text;
	}

	public int GetInteger()
	{
		if (this.IsConstructed())
		{
			throw new Exception(Translations.id_SpireTryLab);
		}
		int result;
		try
		{
			int value = 0;
			// Bytes are read big-endian with no sign handling, so 01 00 gives 256 and FF gives
			// 255; with more than four bytes, the high bits shift out of the int.
			for (int i = 0; i < this.content.Length; i++)
			{
				value = (value << 8) + this.content[i];
			}
			result = value;
		}
		catch
		{
			throw new Exception(Translations.id_SpireTryLab);
		}
		return result;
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
		ArrayList array = new ArrayList(data.Length);
		int index = 0;
		while (index < data.Length)
		{
			// A byte that is not a backslash is copied through unchanged.
			if (data[index] != 92)
			{
				array.Add(data[index]);
				index++;
				continue;
			}
			// After a backslash with an unmapped character, only the backslash is dropped and the
			// next loop copies that character. A backslash as the last byte throws, because
			// data[index + 1] is out of range.
			if (hashtable[(char)data[index + 1]] == null)
			{
				index++;
				continue;
			}
			// A backslash followed by CR drops both bytes, joining the line.
			if (data[index + 1] != 13)
			{
				array.Add((byte)hashtable[(char)data[index + 1]].ToString()[0]);
			}
			index += 2;
		}
		return array.ToArray(typeof(byte)) as byte[];
	}

	protected static byte[] DecodeHexString(string hex)
	{
		byte[] result = new byte[hex.Length / 2];
		// Indexed by the upper-cased character minus '0', so '0'-'9' map to 0-9 and 'A'-'F'
		// (indices 17-22) map to 10-15; "1f" becomes 0x1F. An odd-length string throws on its last
		// hex[i + 1].
		int[] digits = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };
		int index = 0;
		for (int i = 0; i < hex.Length; i += 2)
		{
			result[index] = (byte)((digits[char.ToUpper(hex[i]) - 48] << 4) | digits[char.ToUpper(hex[i + 1]) - 48]);
			index++;
		}
		return result;
	}

	protected static byte[] StringToBytes(string text)
	{
		int index = 0;
		byte[] array = new byte[text.Length];
		foreach (char c in text)
		{
			// Only the low 8 bits of each char are kept.
			array[index++] = (byte)c;
		}
		return array;
	}

	protected static string BytesToHex(byte[] data)
	{
		// Takes the separated upper-case pairs from BitConverter.ToString, removes every
		// occurrence of the Translations.id_FalseLabel string, and lower-cases the result.
		return BitConverter.ToString(data).Replace(Translations.id_FalseLabel, "").ToLower();
	}

	public string GetHexPadded(int length)
	{
		StringBuilder stringBuilder = new StringBuilder(Asn1Object.BytesToHex(this.GetEncodedBytes()));
		// Pads on the right with '0' up to the given length; longer output is returned as it is.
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
			num += (ulong)((Asn1Object)this.children[i]).GetEncodedBytes().Length;
		}
		return num;
	}

	private int GetLengthByteCount(ulong length)
	{
		// Finds the fewest bytes that hold the length, so 300 (0x12C) gives 2; it returns 0 for 0,
		// but WriteLength only calls it for values above 127.
		int i = 8;
		while (i > 0)
		{
			if (length >> (i - 1) * 8 != 0)
			{
				return i;
			}
			i--;
		}
		return i;
	}

	private void WriteLength(Stream stream, ulong length)
	{
		if (length <= 127)
		{
			stream.WriteByte((byte)length);
			return;
		}
		// Long form is 0x80 | byteCount followed by big-endian bytes, so 300 is written as 82 01
		// 2C.
		stream.WriteByte((byte)(this.GetLengthByteCount(length) | 128));
		int num = this.GetLengthByteCount(length);
		while (num > 0)
		{
			stream.WriteByte((byte)(length >> (num - 1) * 8));
			num--;
		}
	}

	public int ReadTagNumber()
	{
		int num = GetTagByte() & 0x1F;
		// A low-five-bits value of 31 signals the high-tag-number form; otherwise those bits are
		// the tag number.
		if (num != 31)
		{
			return num;
		}
		num = 0;
		using (MemoryStream memoryStream = new MemoryStream(GetEncodedBytes()))
		{
			int value = memoryStream.ReadByte();
			if ((value & 0x7F) == 0)
			{
				throw new IOException("Invalid binary format: subidentifier > 4 bytes");
			}
			while (value >= 0 && (value & 0x80) != 0)
			{
				num |= value & 0x7F;
				num <<= 7;
				value = memoryStream.ReadByte();
			}
			if (value < 0)
			{
				throw new EndOfStreamException("Invalid binary format: unexpected end of stream");
			}
			num |= value & 0x7F;
		}
		return num;
	}

	private ASN1Tag GetTagFromByte(byte value)
	{
		return (ASN1Tag)(value & ~ConstructedFlag);
	}

	private bool IsConstructedByte(byte value)
	{
		return (value & 0x20) == 32;
	}

	public bool ParseBytes(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		bool result = this.ParseStream(memoryStream);
		memoryStream.Close();
		return result;
	}

	public bool ParseStream(Stream stream)
	{
		// The tag byte is peeked and the stream rewound, so ReadHeader in either branch reads the
		// tag again.
		long position = stream.Position;
		int num = stream.ReadByte();
		if (num == -1)
		{
			return false;
		}
		byte b = (byte)num;
		ASN1Tag tag = this.GetTagFromByte(b);
		stream.Position = position;
		try
		{
			// Very deep nesting makes this throw, and the catch below turns it into false instead
			// of overflowing the stack.
			RuntimeHelpers.EnsureSufficientExecutionStack();
			// SEQUENCE and SET are parsed as constructed even when the 0x20 bit is clear.
			if (this.IsConstructedByte(b) || tag == ASN1Tag.SEQUENCE || tag == ASN1Tag.SET)
			{
				this.ParseChildren(stream);
			}
			else
			{
				this.ReadPrimitiveContent(stream);
			}
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	private long ReadLength(Stream stream)
	{
		byte b = (byte)stream.ReadByte();
		if ((b & 0x80) == 0)
		{
			return b;
		}
		// A leading byte 0x82 means two length bytes follow; 0x80 gives a count of 0 and a length
		// of 0, which ParseChildren reads as indefinite length.
		long count = b & 0x7F;
		if (count > 8)
		{
			throw new IOException("Invalid binary format: bad length");
		}
		long result = 0L;
		while (count-- > 0)
		{
			int next = stream.ReadByte();
			if (next < 0)
			{
				throw new EndOfStreamException("Invalid binary format: unexpected end of stream");
			}
			b = (byte)next;
			result = (result << 8) | b;
		}
		// Eight length bytes with the top bit set overflow into a negative long.
		if (result < 0)
		{
			throw new IOException("Invalid binary format: bad length");
		}
		return result;
	}

	private long ReadHeader(Stream stream, bool checkTruncation)
	{
		// Counts the bytes left before the tag, so the truncation checks cover the whole element.
		long num = stream.Length - stream.Position;
		this.tagByte = (byte)stream.ReadByte();
		long position = stream.Position;
		long num2 = this.ReadLength(stream);
		if (num2 == 0)
		{
			return 0L;
		}
		long position2 = stream.Position;
		if (checkTruncation)
		{
			// In strict mode, the tag byte, the length bytes and the content must all fit in what
			// remains.
			if (num < 1 + num2 + (position2 - position))
			{
				throw new Exception("Object truncated!");
			}
			return num2;
		}
		if (num >= num2)
		{
			return num2;
		}
		throw new Exception("Object truncated!");
	}

	protected void ReadPrimitiveContent(Stream stream)
	{
		long num = this.ReadHeader(stream, true);
		if (this.GetTag() == ASN1Tag.BIT_STRING)
		{
			this.unusedBits = (byte)stream.ReadByte();
			// A BIT STRING with length 0 makes this array size -1, which throws; ParseStream then
			// returns false.
			this.content = new byte[num - 1];
			stream.Read(this.content, 0, (int)(num - 1));
		}
		else
		{
			this.content = new byte[num];
			stream.Read(this.content, 0, (int)num);
		}
	}

	public void AddChild(Asn1Object child)
	{
		if (child != null)
		{
			this.children.Add(child);
		}
	}

	protected void ParseChildren(Stream stream)
	{
		long num = this.ReadHeader(stream, false);
		if (this.GetTag() == ASN1Tag.BIT_STRING)
		{
			this.unusedBits = (byte)stream.ReadByte();
			num--;
		}
		if (num < 0)
		{
			throw new Exception("Invalid binary format: bad length");
		}
		// A length of 0 is taken as indefinite form: children are read until a child fails to
		// parse or two zero bytes (end-of-contents) follow one.
		if (num <= 0)
		{
			while (true)
			{
				Asn1Object child = new Asn1Object();
				child.parent = this;
				if (!child.ParseStream(stream))
				{
					return;
				}
				byte[] marker = new byte[2];
				stream.Read(marker, 0, 2);
				if (marker[0] == 0 && marker[1] == 0)
				{
					this.AddChild(child);
					return;
				}
				// The two bytes were not an end marker, so the stream is rewound for the next
				// child.
				stream.Position -= 2L;
				this.AddChild(child);
			}
		}
		// Copying exactly num bytes into a separate stream keeps children from reading past this
		// node's content.
		MemoryStream memoryStream = new MemoryStream((int)num);
		byte[] array = new byte[num];
		stream.Read(array, 0, (int)num);
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Position = 0L;
		while (memoryStream.Position < memoryStream.Length)
		{
			Asn1Object child = new Asn1Object();
			child.parent = this;
			if (!child.ParseStream(memoryStream))
			{
				// A child that fails to parse ends the loop quietly, and the children already
				// added are kept.
				return;
			}
			this.AddChild(child);
		}
	}

	/// <summary>
	/// tagByte is not reset here; a parse or a tag-taking constructor sets it.
	/// </summary>
	private void Initialize()
	{
		this.children = new ArrayList();
		this.content = null;
		this.unusedBits = 0;
		this.parent = null;
	}
}

/// <summary>
/// Wraps a single string that can be read and replaced after construction.
/// </summary>
internal class TextHolder
{
	private string value;

	public string GetValue()
	{
		return this.value;
	}

	public void SetValue(string value)
	{
		this.value = value;
	}

	public TextHolder(string value)
	{
		this.value = value;
	}
}
