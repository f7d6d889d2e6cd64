// A cmap format 6 subtable of 024's cmap family (024 CmapTable.2.cs's factory over CmapSubtable3, which no file holds); named only by
// 024 CmapTable.2.cs and CodeTable.cs, not built: out (its copy GlyphMap in 024 LanvoDex.cs likewise).
#if LANVODEX_024_CMAP_FORMAT6_COPY
internal class CodeTableBase : CmapSubtable3
{
	private ushort firstCode;
	private ushort entryCount;
	private ushort[] glyphIds;
	public CodeTableBase()
		: base((ushort)3, (ushort)1)
	{
	}
	public CodeTableBase(ushort platformId, ushort encodingId)
		: base(platformId, encodingId)
	{
	}
	internal override void ReadTable(ContentReader2 reader)
	{
		reader.ixl();
		reader.ixl();
		firstCode = reader.ixl();
		entryCount = reader.ixl();
		glyphIds = new ushort[(int)entryCount];
		int i = 0;
		while (i < entryCount)
		{
			glyphIds[i] = reader.ixl();
			i++;
		}
		base.ixp(reader);
	}
	public override int Lookup(char code)
	{
		if (code < firstCode || code >= firstCode + entryCount)
		{
			return 0;
		}
		return (int)glyphIds[(int)(code - firstCode)];
	}
}
#endif
#if LANVODEX_024_VECTOR2_COPY
// Out: the line element of the glyph outline, compiled as 015 Vector2.cs (the GlyfTable/PathDrawer/GlyphPage path store, EntryItem).
internal class Vector2 : Geometry
{
	public double X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}
	public double Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}
	public NodeCollection Basis
	{
		get
		{
			return basis;
		}
		set
		{
			basis = value;
		}
	}
	public Geometry CreateCopy()
	{
		return new Vector2(x, y);
	}
	public void Offset(double dx, double dy)
	{
		x += dx;
		y += dy;
	}
	public void ApplyTransform(GraphicsState3 transform)
	{
		transform.uik(x, y, out x, out y);
	}
	public object Clone()
	{
		return new Vector2(x, y);
	}
	public Vector2(double x, double y)
	{
		this.x = x;
		this.y = y;
	}
	private double x;
	private double y;
	private NodeCollection basis;
}
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // Interval: a lower/upper pair on Bounds4, held nowhere; named by no compiled file (024 Subsample.cs Interval, its other copy, is under #if too)
internal class Interval : Bounds4
{
	public Interval(double lower, double upper)
	{
		this.lower = lower;
		this.upper = upper;
	}
	public double Lower
	{
		get
		{
			return lower;
		}
	}
	public double Upper
	{
		get
		{
			return upper;
		}
	}
	private double lower;
	private double upper;
}
#endif
#if LANVODEX_024_BIGENDIAN_COPY
// Out: the same struct as 015 system6.cs BigEndianUInt16 (compiled; FromBigEndian forwards there, BigEndianUInt16.CallerNames.cs).
internal struct BigEndianUInt16
{
	public static BigEndianUInt16 FromBigEndian(ushort raw)
	{
		return new BigEndianUInt16
		{
			value = (ushort)((raw & 255) << 8 | raw >> 8)
		};
	}
	public static ushort ToUInt16(BigEndianUInt16 number)
	{
		return number.value;
	}
	private ushort value;
}
#endif
internal class SortEntryComparer : System.Collections.IComparer
{
	public int Compare(object first, object second)
	{
		SortEntry entry = first as SortEntry;
		SortEntry entry2 = second as SortEntry;
		return entry.SortKey.CompareTo(entry2.SortKey);
	}
}
internal class SortEntry
{
	internal void ReadFrom(BigEndianReader reader)
	{
		SortKey = reader.ReadUInt32();
		Offset = reader.ReadUInt32();
		Length = reader.ReadUInt32();
		Flags = reader.ReadUInt32();
		Checksum = reader.ReadUInt32();
	}
	internal uint SortKey;
	internal uint Offset;
	internal uint Length;
	internal uint Flags;
	internal uint Checksum;
	internal uint Extra;
	internal byte[] Data;
}
internal class HeaderRecord2
{
	internal void ReadFrom(BigEndianReader reader)
	{
		Signature = reader.ReadUInt32();
		if (Signature != 2001684038u)
		{
			throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("퐠胢舤", 0));
		}
		Version = reader.ReadUInt32();
		Revision = reader.ReadUInt32();
		Flags = reader.ReadUInt16();
		Reserved = reader.ReadUInt16();
		CreatedTime = reader.ReadUInt32();
		MajorVersion = reader.ReadUInt16();
		MinorVersion = reader.ReadUInt16();
		BoundsXMin = reader.ReadUInt32();
		BoundsYMin = reader.ReadUInt32();
		BoundsXMax = reader.ReadUInt32();
		BoundsYMax = reader.ReadUInt32();
		MaxSize = reader.ReadUInt32();
	}
	internal void ResetDefaults()
	{
		Signature = 2001684038u;
		Version = 65536u;
		MajorVersion = 1;
	}
	internal uint Signature;
	internal uint Version;
	internal uint Revision;
	internal ushort Flags;
	internal ushort Reserved;
	internal uint CreatedTime;
	internal ushort MajorVersion;
	internal ushort MinorVersion;
	internal uint BoundsXMin;
	internal uint BoundsYMin;
	internal uint BoundsXMax;
	internal uint BoundsYMax;
	internal uint MaxSize;
}
internal class RecordBlock
{
	internal void ReadFrom(System.IO.BinaryReader reader)
	{
		FormatId = reader.ReadUInt32();
		TotalLength = reader.ReadUInt32();
		Mode = reader.ReadUInt32();
		Checksum = reader.ReadUInt32();
		Reserved = reader.ReadBytes(10);
		Flag1 = reader.ReadByte();
		Flag2 = reader.ReadByte();
		Offset = reader.ReadUInt32();
		CountA = reader.ReadUInt16();
		CountB = reader.ReadUInt16();
		int i = 0;
		while (i < 4)
		{
			UnicodeRanges[i] = reader.ReadUInt32();
			i++;
		}
		int j = 0;
		while (j < 2)
		{
			CodePageRanges[j] = reader.ReadUInt32();
			j++;
		}
		Value = reader.ReadUInt32();
		int k = 0;
		while (k < 4)
		{
			ReservedValues[k] = reader.ReadUInt32();
			k++;
		}
		WidthCode = reader.ReadUInt16();
		WidthLength = reader.ReadUInt16();
		WidthData = reader.ReadBytes(System.Convert.ToInt32(WidthLength.ToString()));
		HeightCode = reader.ReadUInt16();
		HeightLength = reader.ReadUInt16();
		HeightData = reader.ReadBytes(System.Convert.ToInt32(HeightLength.ToString()));
		DepthCode = reader.ReadUInt16();
		DepthLength = reader.ReadUInt16();
		DepthData = reader.ReadBytes(System.Convert.ToInt32(DepthLength.ToString()));
		ExtraCode = reader.ReadUInt16();
		ExtraLength = reader.ReadUInt16();
		ExtraData = reader.ReadBytes(System.Convert.ToInt32(ExtraLength.ToString()));
		if (Mode != 65536u)
		{
			TagCode = reader.ReadUInt16();
			TagLength = reader.ReadUInt16();
			TagData = reader.ReadBytes(System.Convert.ToInt32(TagLength.ToString()));
		}
		if (Mode != 65536u && Mode != 131073u)
		{
			Stamp = reader.ReadUInt32();
			Crc = reader.ReadUInt32();
			Kind = reader.ReadUInt16();
			ItemLength = reader.ReadUInt16();
			ItemData = reader.ReadBytes(System.Convert.ToInt32(ItemLength.ToString()));
			Timestamp = reader.ReadUInt32();
			PayloadLength = reader.ReadUInt32();
			Payload = reader.ReadBytes(GetReadLength(reader, PayloadLength));
		}
		Trailer = reader.ReadBytes(GetReadLength(reader, TotalLength));
	}
	private static int GetReadLength(System.IO.BinaryReader reader, uint length)
	{
		long count = length;
		System.IO.Stream stream = reader.BaseStream;
		if (stream.CanSeek)
		{
			count = System.Math.Min(count, System.Math.Max(0L, stream.Length - stream.Position));
		}
		return System.Convert.ToInt32(count);
	}
	internal void WriteTo(System.IO.BinaryWriter writer)
	{
		writer.Write(FormatId);
		writer.Write(TotalLength);
		writer.Write(Mode);
		writer.Write(Checksum);
		writer.Write(Reserved);
		writer.Write(Flag1);
		writer.Write(Flag2);
		writer.Write(Offset);
		writer.Write(CountA);
		writer.Write(CountB);
		uint[] array = UnicodeRanges;
		for (int i = 0; i < array.Length; i++)
		{
			uint value = array[i];
			writer.Write(value);
		}
		uint[] array2 = CodePageRanges;
		for (int j = 0; j < array2.Length; j++)
		{
			uint value2 = array2[j];
			writer.Write(value2);
		}
		writer.Write(Value);
		uint[] array3 = ReservedValues;
		for (int k = 0; k < array3.Length; k++)
		{
			uint value3 = array3[k];
			writer.Write(value3);
		}
		writer.Write(WidthCode);
		writer.Write(WidthLength);
		if (WidthLength != 0)
		{
			writer.Write(WidthData);
		}
		writer.Write(HeightCode);
		writer.Write(HeightLength);
		if (HeightLength != 0)
		{
			writer.Write(HeightData);
		}
		writer.Write(DepthCode);
		writer.Write(DepthLength);
		if (DepthLength != 0)
		{
			writer.Write(DepthData);
		}
		writer.Write(ExtraCode);
		writer.Write(ExtraLength);
		if (ExtraLength != 0)
		{
			writer.Write(ExtraData);
		}
		writer.Write(TagCode);
		writer.Write(TagLength);
	}
	internal uint FormatId;
	internal uint TotalLength;
	internal uint Mode;
	internal uint Checksum;
	internal byte[] Reserved = new byte[10];
	internal byte Flag1;
	internal byte Flag2;
	internal uint Offset;
	internal ushort CountA;
	internal ushort CountB;
	internal uint[] UnicodeRanges = new uint[4];
	internal uint[] CodePageRanges = new uint[2];
	internal uint Value;
	internal uint[] ReservedValues = new uint[4];
	internal ushort WidthCode;
	internal ushort WidthLength;
	internal byte[] WidthData;
	internal ushort HeightCode;
	internal ushort HeightLength;
	internal byte[] HeightData;
	internal ushort DepthCode;
	internal ushort DepthLength;
	internal byte[] DepthData;
	internal ushort ExtraCode;
	internal ushort ExtraLength;
	internal byte[] ExtraData;
	internal ushort TagCode;
	internal ushort TagLength;
	internal byte[] TagData;
	internal uint Stamp;
	internal uint Crc;
	internal ushort Kind;
	internal ushort ItemLength;
	internal byte[] ItemData;
	internal uint Timestamp;
	internal uint PayloadLength;
	internal byte[] Payload;
	internal byte[] Trailer;
}
#if LANVODEX_024_UNNAMED_INTERFACES // TableDirectory: an sfnt table directory reader (tag, counts, TableEntry3 entries), named by no compiled file (015 FontFileParser reads through its own nested TableDirectory); its entry type TableEntry3 is held nowhere
internal class TableDirectory
{
	internal void ReadFile(System.IO.Stream stream)
	{
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
		this.tag = binaryReader.ReadUInt32();
		if (this.tag != 1717793908u)
		{
			this.EntryCount = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
			this.searchRange = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
			this.entrySelector = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
			this.rangeShift = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
			this.Entries = new TableEntry3[(int)BigEndianUInt16.ToUInt16(this.EntryCount)];
			int num = 0;
			while (num < BigEndianUInt16.ToUInt16(this.EntryCount))
			{
				TableEntry3 entry = new TableEntry3();
				entry.rik(stream);
				this.Entries[num] = entry;
				num++;
			}
			return;
		}
		binaryReader.BaseStream.Seek(12L, System.IO.SeekOrigin.Begin);
		byte[] array = binaryReader.ReadBytes(4);
		uint num2 = (uint)(((long)array[0] << 24) + ((long)array[1] << 16) + ((long)array[2] << 8) + (long)array[3]);
		binaryReader.BaseStream.Seek((long)((ulong)num2), System.IO.SeekOrigin.Begin);
		this.tag = binaryReader.ReadUInt32();
		this.EntryCount = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.searchRange = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.entrySelector = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.rangeShift = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.Entries = new TableEntry3[(int)BigEndianUInt16.ToUInt16(this.EntryCount)];
		int num3 = 0;
		while (num3 < BigEndianUInt16.ToUInt16(this.EntryCount))
		{
			TableEntry3 entry2 = new TableEntry3();
			entry2.rik(stream);
			this.Entries[num3] = entry2;
			num3++;
		}
	}
	private uint tag;
	internal BigEndianUInt16 EntryCount;
	private BigEndianUInt16 searchRange;
	private BigEndianUInt16 entrySelector;
	private BigEndianUInt16 rangeShift;
	internal TableEntry3[] Entries;
}
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // SegmentHeader: a head-table reader (version, revision, magic, units per em, dates, bounds) on FourCC, held nowhere; named by no compiled file
internal class SegmentHeader
{
	internal void ReadBody(System.IO.Stream stream)
	{
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
		this.version = binaryReader.ReadUInt32();
		this.revision = binaryReader.ReadUInt32();
		this.Start = FourCC.rft(binaryReader.ReadUInt32());
		this.magic = FourCC.rft(binaryReader.ReadUInt32());
		this.flags = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.unitsPerEm = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		int num = 0;
		while (num < 2)
		{
			this.created[num] = binaryReader.ReadUInt32();
			num++;
		}
		int num2 = 0;
		while (num2 < 2)
		{
			this.modified[num2] = binaryReader.ReadUInt32();
			num2++;
		}
		this.xMin = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.yMin = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.xMax = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.yMax = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.style = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.smallestSize = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.directionHint = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.locationFormat = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
		this.dataFormat = BigEndianUInt16.FromBigEndian(binaryReader.ReadUInt16());
	}
	private uint version;
	private uint revision;
	internal FourCC Start;
	private FourCC magic;
	private BigEndianUInt16 flags;
	private BigEndianUInt16 unitsPerEm;
	private readonly uint[] created = new uint[2];
	private readonly uint[] modified = new uint[2];
	private BigEndianUInt16 xMin;
	private BigEndianUInt16 yMin;
	private BigEndianUInt16 xMax;
	private BigEndianUInt16 yMax;
	private BigEndianUInt16 style;
	private BigEndianUInt16 smallestSize;
	private BigEndianUInt16 directionHint;
	private BigEndianUInt16 locationFormat;
	private BigEndianUInt16 dataFormat;
}
#endif
#if LANVODEX_024_UNNAMED_INTERFACES // NodeFactory: named by no compiled file, on types held nowhere (NodeFactoryBase, Node4)
internal class NodeFactory : NodeFactoryBase
{
	public IMessageSink2 CreateNode()
	{
		return new Node4();
	}
}
#endif
