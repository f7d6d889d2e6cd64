/*
 * Reads big-endian binary data, such as font table structures, from a stream obtained from a
 * ContentSource, and turns character codes into glyph indices through a high-byte-keyed lookup
 * table. BigEndianReader is the single cursor that all parsing goes through; most reads advance
 * its stream position, and SeekTo moves it. HighByteMappingSubtable.ReadData must run before
 * GetGlyphIndex, which only consults the arrays it filled. CompositeElement is a separate ordered
 * container of eg children that forwards calls to each child and clones the whole child list.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Every fixed-size read throws EndOfStreamException when fewer bytes than requested arrive, so
/// callers never receive a partially filled value.
/// </summary>
internal class BigEndianReader : IDisposable {
	private Stream stream;
	private ContentSource source;
	public BigEndianReader(ContentSource A_0)
	{
		this.stream = A_0.ᜀ();
		this.source = A_0;
	}
	public long Position
	{
		get
		{
			return this.stream.Position;
		}
	}
	public long Length
	{
		get
		{
			return this.stream.Length;
		}
	}
	/// <summary>
	/// True once Position has moved past the last byte; for an empty stream this holds at position
	/// 0 because Length - 1 is -1.
	/// </summary>
	public bool IsAtEnd
	{
		get
		{
			return (this.Position > this.Length - 1L);
		}
	}
	public void SeekTo(long A_0)
	{
		this.stream.Seek(A_0, SeekOrigin.Begin);
	}
	public byte ReadByte()
	{
		int num = this.stream.ReadByte();
		if (num == -1)
		{
			throw new EndOfStreamException();
		}
		return (byte)num;
	}
	public sbyte ReadSByte()
	{
		int num = this.stream.ReadByte();
		if (num == -1)
		{
			throw new EndOfStreamException();
		}
		return (sbyte)num;
	}
	public byte[] ReadBytes(int A_0)
	{
		byte[] array = new byte[A_0];
		this.ReadInto(A_0, array, 0);
		return array;
	}
	public void ReadInto(int A_0, byte[] A_1, int A_2)
	{
		int num = this.stream.Read(A_1, A_2, A_0);
		if (num < A_0)
		{
			throw new EndOfStreamException();
		}
	}
	public string ReadAsciiString(int A_0)
	{
		byte[] array = new byte[A_0];
		int num = this.stream.Read(array, 0, A_0);
		if (num == 0 || num < A_0)
		{
			throw new EndOfStreamException();
		}
		return Encoding.ASCII.GetString(array);
	}
	public string ReadString(int A_0, string A_1)
	{
		return this.ReadEncodedString(A_0, A_1, false);
	}
	/// <summary>
	/// When A_2 is true a short read is tolerated: the unfilled tail of the array stays zero and is
	/// still decoded. A length of 0 skips the read and decodes an empty array.
	/// </summary>
	public string ReadEncodedString(int A_0, string A_1, bool A_2)
	{
		byte[] array = new byte[A_0];
		if (A_0 != 0)
		{
			int num = this.stream.Read(array, 0, A_0);
			if (!A_2 && (num == 0 || num < A_0))
			{
				throw new EndOfStreamException();
			}
		}
		return Encoding.GetEncoding(A_1).GetString(array);
	}
	public DateTime ReadMacDateTime()
	{
		return this.ReadMacDateTimeLenient(false);
	}
	/// <summary>
	/// The stored value is a signed count of seconds from 1904-01-01. In lenient mode a value that
	/// overflows DateTime returns the 1904 epoch instead of throwing.
	/// </summary>
	public DateTime ReadMacDateTimeLenient(bool A_0)
	{
		long num = this.ReadInt64BigEndian();
		DateTime dateTime = new DateTime(1904, 1, 1);
		try
		{
			dateTime = dateTime.AddSeconds((double)num);
		}
		catch (ArgumentOutOfRangeException)
		{
			if (!A_0)
			{
				throw;
			}
		}
		return dateTime;
	}
	/// <summary>
	/// Signed 16.16 fixed point: the first word is the signed integer part and the second word is
	/// the fraction, so 0x0001 then 0x8000 gives 1 + 32768/65536 = 1.5.
	/// </summary>
	public float ReadFixed()
	{
		float result = this.ReadInt16();
		result += this.ReadUInt16BigEndian() / 65536f;
		return result;
	}
	public ushort ReadUShort()
	{
		return this.ReadUInt16BigEndian();
	}
	public short ReadShort()
	{
		return this.ReadInt16();
	}
	public sbyte ReadPackedSByte()
	{
		byte b = this.ReadRequiredByte();
		uint num;
		if (b < 127)
		{
			num = b;
		}
		else
		{
			num = b - 256u;
		}
		return (sbyte)num;
	}
	/// <summary>
	/// 2.14 fixed point: the arithmetic shift keeps the sign in the top two bits, so 0x7000 gives 1
	/// + 12288/16384 = 1.75 and 0xC000 gives -1 + 0 = -1.0.
	/// </summary>
	public double ReadF2Dot14()
	{
		short num = this.ReadInt16();
		return (num >> 14) + (num & 16383) / 16384.0;
	}
	public short ReadInt16()
	{
		ushort num = this.ReadUInt16BigEndian();
		return (short)num;
	}
	public int ReadInt32()
	{
		uint num = this.ReadUInt32BigEndian();
		return (int)num;
	}
	public long ReadInt64BigEndian()
	{
		byte[] array = new byte[8];
		int num = this.stream.Read(array, 0, 8);
		if (num == 0 || num < 8)
		{
			throw new EndOfStreamException();
		}
		// Bytes are combined most significant first, so bytes 00..00 01 00 give 256.
		return ((long)array[0] << 56) + ((long)array[1] << 48) + ((long)array[2] << 40) + ((long)array[3] << 32) + ((long)array[4] << 24) + ((long)array[5] << 16) + ((long)array[6] << 8) + array[7];
	}
	public byte ReadRequiredByte()
	{
		int num = this.stream.ReadByte();
		if (num < 0)
		{
			throw new EndOfStreamException();
		}
		return (byte)num;
	}
	public ushort ReadUInt16BigEndian()
	{
		byte[] array = new byte[2];
		int num = this.stream.Read(array, 0, 2);
		if (num == 0 || num < 2)
		{
			throw new EndOfStreamException();
		}
		return (ushort)((array[0] << 8) + array[1]);
	}
	public uint ReadUInt32BigEndian()
	{
		byte[] array = new byte[4];
		int num = this.stream.Read(array, 0, 4);
		if (num == 0 || num < 4)
		{
			throw new EndOfStreamException();
		}
		return ((uint)array[0] << 24) + ((uint)array[1] << 16) + ((uint)array[2] << 8) + array[3];
	}
	/// <summary>
	/// The stream is closed only when the source's ᜃ check returns true; otherwise it stays open
	/// for the source.
	/// </summary>
	void IDisposable.Dispose()
	{
		if (this.source.ᜃ())
		{
			this.stream.Close();
		}
	}
}
/// <summary>
/// The base implementations read nothing, return an empty payload of length 0, and map every
/// character to glyph 0. Subclasses override these members with real behaviour.
/// </summary>
internal class CmapSubtable {
	private ushort platformId;
	private ushort encodingId;
	public CmapSubtable()
	{
	}
	public CmapSubtable(ushort A_0, ushort A_1)
	{
		this.platformId = A_0;
		this.encodingId = A_1;
	}
	public ushort PlatformId
	{
		get
		{
			return this.platformId;
		}
		set
		{
			this.platformId = value;
		}
	}
	public ushort EncodingId
	{
		get
		{
			return this.encodingId;
		}
		set
		{
			this.encodingId = value;
		}
	}
	internal virtual void ReadData(BigEndianReader A_0)
	{
	}
	internal virtual void ReadPayload(out byte[] A_0, out uint A_1)
	{
		A_0 = new byte[0];
		A_1 = 0u;
	}
	internal virtual void SetRange(ushort A_0, ushort A_1)
	{
	}
	public virtual int GetGlyphIndex(char A_0)
	{
		return 0;
	}
}
internal class HighByteMappingSubtable : CmapSubtable {
	private SubHeader[] subHeaders;
	private ushort[] glyphIndexArray;
	private long glyphIndexArrayStart;
	private int[] subHeaderKeys = new int[256];
	public HighByteMappingSubtable(ushort A_0, ushort A_1) : base(A_0, A_1)
	{
	}
	/// <summary>
	/// The first two 16-bit values are skipped. The distinct values among the 256 keys set how many
	/// 8-byte subheaders follow.
	/// </summary>
	internal override void ReadData(BigEndianReader A_0)
	{
		A_0.ReadUInt16BigEndian();
		A_0.ReadUInt16BigEndian();
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < 256; i++)
		{
			this.subHeaderKeys[i] = A_0.ReadUInt16BigEndian();
			hashtable[this.subHeaderKeys[i]] = null;
		}
		this.subHeaders = new SubHeader[hashtable.Count];
		long start = A_0.Length - 1L;
		long end = 0L;
		for (int j = 0; j < this.subHeaders.Length; j++)
		{
			this.subHeaders[j] = default(SubHeader);
			this.subHeaders[j].FirstCode = A_0.ReadUInt16BigEndian();
			this.subHeaders[j].EntryCount = A_0.ReadUInt16BigEndian();
			this.subHeaders[j].IdDelta = A_0.ReadInt16();
			this.subHeaders[j].IdRangeOffset = A_0.ReadUInt16BigEndian();
			// IdRangeOffset counts from the offset field itself, which lies 2 bytes before the
			// current position after it has been read.
			long rangeStart = A_0.Position - 2L + (long)this.subHeaders[j].IdRangeOffset;
			this.subHeaders[j].DataStart = rangeStart;
			long rangeEnd = A_0.Position - 2L + (long)this.subHeaders[j].IdRangeOffset + (long)this.subHeaders[j].EntryCount;
			if (rangeStart < start)
			{
				start = rangeStart;
			}
			if (rangeEnd > end)
			{
				end = rangeEnd;
			}
		}
		// The byte span from the lowest start to the highest end is checked against the bytes left
		// in the stream. One shared ushort array is then read, and glyphIndexArrayStart records
		// its stream offset.
		if ((end - start + 1L) * 2L > A_0.Length - start)
		{
			throw new EndOfStreamException();
		}
		this.glyphIndexArray = new ushort[end - start + 1L];
		this.glyphIndexArrayStart = start;
		A_0.SeekTo(start);
		for (long k = 0L; k < (long)this.glyphIndexArray.Length; k += 1L)
		{
			this.glyphIndexArray[k] = A_0.ReadUInt16BigEndian();
		}
		base.ReadData(A_0);
	}
	/// <summary>
	/// BitConverter uses host byte order, so on little-endian hosts element 1 is the high byte. The
	/// key is divided by 8 because each subheader occupies 8 bytes. For example, with 0x8141 and
	/// key 16 for 0x81, subheader 2 is used, and a low byte of 0x41 with FirstCode 0x40 selects
	/// entry 1 of that subheader's range.
	/// </summary>
	public override int GetGlyphIndex(char A_0)
	{
		byte[] array = BitConverter.GetBytes((short)A_0);
		byte highByte = array[1];
		int index = this.subHeaderKeys[(int)highByte] / 8;
		byte lowByte = array[0];
		if (index < 0 || index >= this.subHeaders.Length)
		{
			return 0;
		}
		SubHeader subHeader = this.subHeaders[index];
		if ((int)subHeader.FirstCode > (int)lowByte)
		{
			return 0;
		}
		if ((int)lowByte >= (int)subHeader.FirstCode + subHeader.EntryCount)
		{
			return 0;
		}
		// The subheader's byte offset from the shared array start is halved to give an index into
		// the ushort array.
		int arrayIndex = (int)((subHeader.DataStart - this.glyphIndexArrayStart) / 2L) + (lowByte - subHeader.FirstCode);
		if (arrayIndex >= this.glyphIndexArray.Length)
		{
			return 0;
		}
		int glyphIndex = (int)this.glyphIndexArray[arrayIndex];
		// A stored 0 stays 0. Any other value gets IdDelta added and is wrapped to 16 bits.
		if (glyphIndex == 0)
		{
			return glyphIndex;
		}
		glyphIndex += subHeader.IdDelta;
		glyphIndex %= 65536;
		return glyphIndex;
	}
	private struct SubHeader {
		public ushort FirstCode;
		public ushort EntryCount;
		public short IdDelta;
		public ushort IdRangeOffset;
		public long DataStart;
	}
}
/// <summary>
/// The children keep their insertion order, and the ᜀ(cq) override forwards its argument to each
/// child in that order.
/// </summary>
internal abstract class CompositeElement : eg {
	private ArrayList children = new ArrayList();
	protected CompositeElement()
	{
	}
	public eg this[int A_0]
	{
		get
		{
			return (eg)this.children[A_0];
		}
	}
	public int Count
	{
		get
		{
			return this.children.Count;
		}
	}
	public override void ᜀ(cq A_0)
	{
		for (int i = 0; i < this.children.Count; i++)
		{
			eg child = (eg)this.children[i];
			child.ᜀ(A_0);
		}
	}
	/// <summary>
	/// Each child first receives this container through its ᜀ method, and only then is it stored.
	/// </summary>
	public void Insert(int A_0, eg A_1)
	{
		A_1.ᜀ(this);
		this.children.Insert(A_0, A_1);
	}
	public int Add(eg A_0)
	{
		A_0.ᜀ(this);
		return this.children.Add(A_0);
	}
	public void AddRange(eg[] A_0)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			this.Add(A_0[i]);
		}
	}
	public void RemoveAt(int A_0)
	{
		if (A_0 < 0 || A_0 >= this.children.Count)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1409));
		}
		this.children.RemoveAt(A_0);
	}
	public void Clear()
	{
		this.children.Clear();
	}
	public int IndexOf(eg A_0)
	{
		return this.children.IndexOf(A_0);
	}
	/// <summary>
	/// Returns the live internal list, so changes to it alter this container directly.
	/// </summary>
	public ArrayList GetChildren()
	{
		return this.children;
	}
	/// <summary>
	/// MemberwiseClone alone would share the children list, so the clone gets a new list filled
	/// with each child's own ᜅ result.
	/// </summary>
	public override eg ᜅ()
	{
		CompositeElement clone = (CompositeElement)this.MemberwiseClone();
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.children.Count; i++)
		{
			eg child = (eg)this.children[i];
			arrayList.Insert(i, child.ᜅ());
		}
		clone.children = arrayList;
		return clone;
	}
}
