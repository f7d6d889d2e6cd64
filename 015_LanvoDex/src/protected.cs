#if LANVODEX_015_UNNAMED_COPIES // IBufferModeHandler: named by no compiled file, on types held nowhere
internal interface IBufferModeHandler
{
	void SetBufferMode(LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE mode);
}
#endif
internal struct LogFontRecord
{
	public int Height;
	public uint Width;
	public uint Escapement;
	public int Orientation;
	public int Weight;
	public int Charset;
	public byte Italic;
	public byte Underline;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
	public char[] FaceName;
	public short StrikeOut;
	public short Precision;
	public int ClipPrecision;
	public uint Quality;
	public uint PitchAndFamily;
	public short Reserved;
	public short Padding;
	public byte Flags1;
	public byte Flags2;
	public byte Flags3;
	public byte Flags4;
}
internal struct ShortQuintet
{
	public short First;
	public short Second;
	public short Third;
	public short Fourth;
	public short Fifth;
}
internal struct UShortTriple
{
	public ushort Red;
	public ushort Green;
	public ushort Blue;
}
#if LANVODEX_015_UNNAMED_COPIES // a callback of the glyph render state GlyphRenderState (out): named only by that class's fields
internal delegate void ActionHandler(GlyphRenderState state);
#endif
internal struct ExtendedHeaderInfo
{
	public ushort Version;
	public ushort Revision;
	public ushort Major;
	public ushort Minor;
	public ushort Flags;
	public ushort Reserved;
	public string Description;
}
internal struct PageRecord
{
	public VisitCallback Resources;
	public ComparisonHandler Annotations;
	public CompareCallback Contents;
	public ProcessCallback Parent;
	public int Index;
	public long Offset;
}
#if LANVODEX_015_UNNAMED_COPIES // IEntryCollector: named by no compiled file, on types held nowhere
internal interface IEntryCollector
{
	void Collect(TextureBrush2 brush, DocumentTree tree, System.Collections.ArrayList entries);
}
#endif
internal struct FieldPair
{
	public BoundsHelper Key;
	public SizeRecord Value;
}
internal delegate int ComparisonHandler(Element2 element, object state);
#if LANVODEX_CSS_WORD_GROUP
internal interface IValueProvider
{
	Brush2 GetValue(DocumentModel document);
	Brush2 GetValueOrDefault(DocumentModel document);
}
#endif
internal struct SingleRefHolder
{
	public BoundsHelper Value;
}
#if LANVODEX_015_UNNAMED_COPIES // IStateVisitor: named by no compiled file, on types held nowhere
internal interface IStateVisitor
{
	void Visit(spr2130 state);
}
#endif
internal struct SizedPoint
{
	public PointConverter Origin;
	public int Radius;
	public float StartAngle;
	public float Offset;
}
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.ComVisible(false)]
internal interface IComIndexedAccess
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int Authenticate(ref nint window, ref nint userName, ref nint password);
}
internal interface IProviderAccessor
{
	ISegmentStyle Provider { get; }
}
#if LANVODEX_015_UNNAMED_COPIES // PositionRecord: named by no compiled file, on types held nowhere
internal struct PositionRecord
{
	public int X;
	public int Y;
	public spr1189 Extent;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // IPageSource (GetPage): a third interface under the name of the page tree's 024 IPageSource.cs (built); nothing compiled implements or calls this one
internal interface IPageSource
{
	spr3732 GetPage();
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // a callback of the glyph render state GlyphRenderState (out): named only by that class's fields
internal delegate int IntCallback(GlyphRenderState state);
#endif
#if LANVODEX_015_UNNAMED_COPIES // ResourceTable: named by no compiled file, on types held nowhere
internal struct ResourceTable
{
	public BoundsHelper Owner;
	public uint Count;
	public uint Capacity;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.SysUInt)]
	public uint[] Offsets;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.Struct, SizeParamIndex = 1)]
	public NativePointF[] Points;
}
#endif
internal interface IInterpolator
{
	double Interpolate(double value, double start, double end);
}
#if LANVODEX_015_UNNAMED_COPIES // IGlyphMapper: named by no compiled file, on types held nowhere
internal interface IGlyphMapper
{
	spr2692 Map(XmlElementReader reader);
}
#endif
internal interface ILinkResolver
{
	FunctionBase Resolve(string name);
}
#if LANVODEX_015_UNNAMED_COPIES // IDrawingSink: named by no compiled file, on types held nowhere
internal interface IDrawingSink
{
	void Draw(FontEncodingMap map, int index);
	void Draw(FontEncodingMap map, int index, AffineTransform transform);
	void Draw(FontEncodingMap map, CharComparer comparer);
}
#endif
internal delegate string StringTransform(string value);
internal interface IErrorMapper
{
	object Map(int code, System.Exception exception);
}
#if LANVODEX_015_UNNAMED_COPIES // IRecordConverter: named by no compiled file, on types held nowhere
internal interface IRecordConverter
{
	ComposedResult Convert(StreamSource source);
}
#endif
[System.CLSCompliant(false)]
#if LANVODEX_015_DUPLICATE_COPIES
// Out: the same eight-ushort struct stands compiled in 015 FenteRa.8.cs (readable field names); no compiled user.
internal struct UShortOctet
{
	public ushort V1;
	public ushort V2;
	public ushort V3;
	public ushort V4;
	public ushort V5;
	public ushort V6;
	public ushort V7;
	public ushort V8;
}
#endif
#if LANVODEX_015_DUPLICATE_COPIES
// Out: PairHandler has no user (FenteRa.8.cs holds the other copy).
internal delegate void PairHandler(Transform2 transform, Element2 element);
#endif
internal delegate void ShortPairCallback(ref short first, ref short second);
internal struct DeviceInfoBlock
{
	public int Type;
	public uint Size;
	public short Planes;
	public short BitCount;
	public int Compression;
	public int Width;
	public int Height;
	public short Depth;
	public short Style;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
	public int[] Palette;
	public int ResX;
	public int ResY;
	public int Colors;
	public short Important;
	public byte Flags1;
	public byte Flags2;
	public short Extra1;
	public short Extra2;
	public short Extra3;
	public short Extra4;
	public short Extra5;
	public short Extra6;
	public short Extra7;
	public short Extra8;
}
#if LANVODEX_015_UNNAMED_COPIES // IFontResolver: named by no compiled file (062 InternalInterfaces.2 ILayoutFactory, its one other namer, is under #if), on types held nowhere (PaintBase)
internal interface IFontResolver
{
	PaintBase ResolveFont(XmlElementReader reader);
	PaintBase ResolveFallbackFont(XmlElementReader reader);
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // RasterState: named by no compiled file, on types held nowhere
internal struct RasterState
{
	public BoundsHelper Brush;
	public int Mode;
	public int Left;
	public int Top;
	public int Right;
	public LanvoDex.Native.RASTER_CODE Code;
	public int Bottom;
	public int Color;
	public NativeMatrix Matrix;
	public int OriginX;
	public int OriginY;
	public int Width;
	public int Height;
	public int Stride;
	public uint Format;
	public int SourceX;
	public int SourceY;
	public int SourceWidth;
	public int SourceHeight;
	public int Usage;
	public int Offset;
	public uint Options;
}
#endif
internal struct UShortQuintet
{
	public ushort A;
	public ushort B;
	public ushort C;
	public ushort D;
	public ushort E;
}
internal struct HeaderHandle
{
	public BitmapHeader Header;
	public nint Handle;
}
#if LANVODEX_015_DUPLICATE_COPIES
// Out: the same interface stands compiled in 015 InternalTypes.cs (string Resolve(string)).
internal interface IStringResolver
{
	string Resolve(string value);
}
#endif
internal struct GradientStop2
{
	public BoundsHelper Position;
	public PointConverter StartColor;
	public PointConverter EndColor;
}
#if LANVODEX_015_UNNAMED_COPIES // IContentSource: named by no compiled file, on types held nowhere
internal interface IContentSource
{
	Painter GetPainter();
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // a callback of the glyph render state GlyphRenderState (out): named only by that class's fields
internal delegate int ResultCallback(GlyphRenderState state, spr1780 result);
#endif
internal interface IDualProperty
{
	int FirstValue { get; set; }
	int SecondValue { get; set; }
}
#if LANVODEX_015_UNNAMED_COPIES // IParameterResolver: named by no compiled file, on types held nowhere
internal interface IParameterResolver
{
	spr702 Resolve(XmlElementReader reader);
}
#endif
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.ComVisible(true)]
internal interface IComStreamLocator
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int SetSecuritySite([System.Runtime.InteropServices.In] nint site);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int GetSecuritySite(out nint site);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int MapUrlToZone([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, out uint zone, [System.Runtime.InteropServices.In] uint flags);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int GetSecurityId([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, [System.Runtime.InteropServices.Out] nint securityId, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ref uint securityIdSize, [System.Runtime.InteropServices.In] ref uint reserved);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int ProcessUrlAction([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, uint action, nint policy, uint policySize, nint context, uint contextSize, uint flags, uint reserved);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int QueryCustomPolicy([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, ref System.Guid key, out nint policy, out uint policySize, nint context, uint contextSize, uint reserved);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int SetZoneMapping(uint zone, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pattern, uint flags);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    int GetZoneMappings([System.Runtime.InteropServices.In] uint zone, out System.Runtime.InteropServices.ComTypes.IEnumString mappings, [System.Runtime.InteropServices.In] uint flags);
}
#if LANVODEX_015_UNNAMED_COPIES // IElementResolver: named by no compiled file, on types held nowhere
internal interface IElementResolver
{
	Painter Resolve(XmlElementReader reader);
}
#endif
internal struct SingleValueHolder
{
	public BoundsHelper Value;
}
#if LANVODEX_015_UNNAMED_COPIES // a callback of the glyph render state GlyphRenderState (out): named only by that class's fields
internal delegate int CharBufferCallback(GlyphRenderState state, ulong length, char[] buffer);
#endif
#if LANVODEX_015_UNNAMED_COPIES // IHostProvider2: named by no compiled file (its one user in spire.pdf.wpf.cs is under #if), on types held nowhere
internal interface IHostProvider2
{
	spr1347 GetHost();
	IValueProvider GetProvider();
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // IResettable: named by no compiled file, on types held nowhere
internal interface IResettable
{
	void Reset(spr1979 state);
	void Clear();
	void Release();
}
#endif
[System.CLSCompliant(false)]
internal struct BoolFlagRecord
{
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
	public uint Flags;
	public nint Handle;
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
	public bool Enabled;
}
internal struct RawHeaderBlock
{
	public int Signature;
	public int Version;
	public int Width;
	public int Height;
	public int Format;
	public int Length;
	public byte[] Data;
}
internal struct EmfTextRecord
{
	public PointConverter Reference;
	public int CharCount;
	public int StringOffset;
	public int Options;
	public BoundsHelper ClipRect;
	public int DxOffset;
}
internal struct HuffmanTables
{
	public ushort Length;
	public ushort Count;
	public ushort Type;
	public ushort Class;
	public ushort Sizes;
	public ushort Codes;
	public ushort Values;
	public ushort[] Lengths;
	public ushort Index;
	public ushort[] Offsets;
	public ushort[] Lookup;
	public ushort[] Table1;
	public ushort[] Table2;
}
#if LANVODEX_015_UNNAMED_COPIES
internal interface IScalable : INumericMeasure
{
	double MinValue { get; }
	double MaxValue { get; }
	double Scale { set; }
}
#endif
internal struct ByteDecade
{
	public byte B1;
	public byte B2;
	public byte B3;
	public byte B4;
	public byte B5;
	public byte B6;
	public byte B7;
	public byte B8;
	public byte B9;
	public byte B10;
}
internal interface IFlagged2
{
	bool IsEnabled { get; }
	bool IsActive { get; }
	void SetEnabledName(string name);
	void SetActiveName(string name);
}
#if LANVODEX_015_UNNAMED_COPIES // IPathResolver: named by no compiled file, on types held nowhere (spr417)
internal interface IPathResolver
{
	spr417 Resolve(string path);
}
#endif
internal struct TextPositionInfo
{
	public BoundsHelper Bounds;
	public int Index;
	public float X;
	public float Y;
	public EmfTextRecord Text;
}
#if LANVODEX_015_UNNAMED_COPIES // IResourceHost: named by no compiled file, on types held nowhere
internal interface IResourceHost
{
	IProviderAccessor[] Provider { get; }
	TextStyleInfo TextStyle { get; }
}
#endif
internal struct BitmapHeader
{
	public int Size;
	public int Width;
	public int Height;
	public short Planes;
	public short BitCount;
	public LanvoDex.Native.DIB_COMPRESSION Compression;
	public uint ImageSize;
	public int XPelsPerMeter;
	public int YPelsPerMeter;
	public int ColorsUsed;
	public int ColorsImportant;
}
#if LANVODEX_015_UNNAMED_COPIES // IFileHandler: named by no compiled file, on types held nowhere
internal interface IFileHandler
{
	spr2004 Open(FontEncodingMap map);
	void SplitPath(string path, out string directory, out string fileName);
}
#endif
internal interface IDocumentVisitor
{
	void Visit(ResourceNode node);
}
#if LANVODEX_015_DUPLICATE_COPIES
// Out: no handler has this shape; every ChangeHandler user binds the (sender, PayloadEventArgs) copy in InternalTypes.cs.
internal delegate void ChangeHandler(object sender, Message message);
#endif
internal interface INamedProvider : IProviderAccessor
{
	string Name { get; }
}
#if LANVODEX_015_UNNAMED_COPIES // IndexedEntry: named by no compiled file (015 EmfRecordPlayer.2.2, its one namer, is not built), on types held nowhere (spr911)
internal struct IndexedEntry
{
	public int Index;
	public spr911 Entry;
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // IBoxProvider: named by no compiled file, on types held nowhere
internal interface IBoxProvider
{
	spr3101 Box { get; }
}
#endif
internal struct TileInfo
{
	public int Column;
	public int Row;
	public int Width;
	public int Height;
	public int Level;
	public uint Flags;
}
internal struct ColorBytes
{
	public byte Blue;
	public byte Green;
	public byte Red;
	public byte Alpha;
}
internal struct IntQuad
{
	internal int First;
	internal int Second;
	internal int Third;
	internal int Fourth;
}
#if LANVODEX_015_XREF_WRITER
// Out with 015 XrefWriter (LanvoDex.Front.props): a factory of font maps over its NamedResource, implemented and named by nothing.
internal interface IObjectFactory
{
	FontEncodingMap Create(ComposedResult result);
	FontEncodingMap Create(NamedResource resource, StreamSource source);
	FontEncodingMap Create(NamedResource resource);
	FontEncodingMap Create(NamedResource resource, FontEncodingMap baseMap, spr3049 options);
	FontEncodingMap Create(LayoutRequest request);
}
#endif
#if LANVODEX_015_DUPLICATE_COPIES
// Out: the stack holder interface is compiled once, as 024 V.cs's IStackHolder (ObjectVisitor implements it).
internal interface IStackHolder
{
	System.Collections.Stack Stack { get; set; }
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // RelativeFileSpecification: a file specification kind named by no compiled file, on fields held nowhere
internal partial class RelativeFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	public RelativeFileSpecification(string fileName) : base(fileName)
	{
		dus = string.Empty;
	}
	public override string FileName
	{
		get
		{
			return dus;
		}
		set
		{
			int key = 17;
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (value.Length == 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (dus != value)
			{
				dus = value;
			}
		}
	}
	protected override void Initialize()
	{
		int key = 8;
		base.Initialize();
		Dictionary.fgw(LanvoDex.Actions.PdfNamedAction.b("", key), (IToggle)new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
	}
	protected override void Save()
	{
		int key = 1;
		Dictionary.fgw(LanvoDex.Actions.PdfNamedAction.b("", key), (IToggle)new PdfString(FileName));
	}
}
#endif
internal class StackSwapper : OperandConverter, IStackOperation
{
	public override void ApplyToStack(System.Collections.Generic.Stack<object> stack)
	{
		object top = stack.Pop();
		object next = stack.Pop();
		stack.Push(top);
		stack.Push(next);
	}
	public StackSwapper()
	{
	}
}
#if LANVODEX_015_UNNAMED_COPIES // AbsoluteFileSpecification: copy of 062 PdfFileSpecificationForPath (file name + PdfFilePathType), named by no compiled file
internal partial class AbsoluteFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
	public AbsoluteFileSpecification(string fileName, LanvoDex.Actions.PdfFilePathType pathType) : base(fileName)
	{
		ejc = string.Empty;
		ejd = pathType;
		FileName = fileName;
	}
	public override string FileName
	{
		get
		{
			return ejc;
		}
		set
		{
			int key = 16;
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (value.Length == 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
			}
			if (ejd == LanvoDex.Actions.PdfFilePathType.Absolute)
			{
				ejc = System.IO.Path.GetFullPath(value);
				return;
			}
			if (ejd == LanvoDex.Actions.PdfFilePathType.Relative)
			{
				ejc = value;
			}
		}
	}
	protected override void Save()
	{
		int key = 13;
		bool isRelative = ejd == LanvoDex.Actions.PdfFilePathType.Relative;
		string name = FormatFileName(FileName, isRelative);
		Dictionary.fgw(LanvoDex.Actions.PdfNamedAction.b("", key), (IToggle)new PdfString(name));
	}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // ObjectListRecord: a second copy on spr2862 (held nowhere) whose users (015 ObjectTable.3, FenteRa.16) are not built; the built copy is 062 src/ObjectListRecord.cs on ArrayRecord
internal partial class ObjectListRecord : spr2862
{
	internal ObjectListRecord(long size) : base(size)
	{
		elw(4L);
	}
	internal System.Collections.ArrayList Entries
	{
		get
		{
			return elr;
		}
	}
	internal System.Collections.ArrayList Children
	{
		get
		{
			return elt;
		}
	}
	protected override object ReadHeader(System.IO.BinaryReader reader)
	{
		return ByteUtils.ReadUInt32(reader);
	}
	protected override object ReadBody(System.IO.BinaryReader reader)
	{
		long start = reader.BaseStream.Position;
		SectorRef sector = new SectorRef();
		sector.__n5feceb66ffc86f38d952786c(reader);
		reader.BaseStream.Position = start + elv();
		return sector;
	}
	protected override void WriteHeader(System.IO.BinaryWriter writer, object value)
	{
		ByteUtils.WriteUInt32(writer, (long)value);
	}
	protected override void WriteBody(System.IO.BinaryWriter writer, object value)
	{
		SectorRef sector = (SectorRef)value;
		sector.__n353767b239099863e13ca954(writer);
	}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // SimpleRecord: record named by no compiled file, on hashed members held nowhere
internal class SimpleRecord : RecordContainer
{
	protected override RecordBase2 __na4ecdd704d258aa841bb3f9a()
	{
		return new spr4092();
	}
	protected override ushort GetHeaderTag()
	{
		return 2;
	}
	public SimpleRecord()
	{
	}
}
#endif
#if LANVODEX_015_HEADEREDRECORD_COPY
// Out: the hashed copy of CompositeRecord (the 0xF122 property table, tag check, header instance = count, length
// patched after the body): alias HeaderedRecord = CompositeRecord (RenamedTypes.PdfCore.cs).
internal partial class HeaderedRecord : RecordBase2
{
	internal ShapeBrush Table
	{
		get
		{
			return emc;
		}
		set
		{
			emc = value;
		}
	}
	internal RecordHeader Header
	{
		get
		{
			return emd;
		}
		set
		{
			emd = value;
		}
	}
	public HeaderedRecord()
	{
		emd = new RecordHeader();
	}
	public static HeaderRecord2 CreateDefaultHeader()
	{
		HeaderRecord2 header = new HeaderRecord2();
		header.moz(3);
		header.mox(61730);
		return header;
	}
	protected override void ReadCore(System.IO.BinaryReader reader)
	{
		int key = 15;
		if (!HeaderRecord2.mow(CreateDefaultHeader(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		Header.__n5feceb66ffc86f38d952786c(reader);
		Table = new ShapeBrush((int)Header.ogw(), (int)Header.ogu());
		Table.__n5feceb66ffc86f38d952786c(reader);
	}
	protected override void WriteCore(System.IO.BinaryWriter writer)
	{
		emf(CreateDefaultHeader().mox());
		Header.ogv((short)Table.ues().Count);
		long start = writer.BaseStream.Position;
		Header.__n353767b239099863e13ca954(writer);
		Table.__n353767b239099863e13ca954(writer);
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		Header.ogv(end - start - 8L);
		Header.__n353767b239099863e13ca954(writer);
		writer.BaseStream.Position = end;
	}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // PaddedShortRecord: named by no compiled file, on types held nowhere
internal partial class PaddedShortRecord : RecordBase2
{
	internal short Value
	{
		get
		{
			return emh;
		}
		set
		{
			emh = value;
		}
	}
	protected override void ReadCore(System.IO.BinaryReader reader)
	{
		Value = reader.ReadInt16();
		reader.ReadBytes(6);
	}
	protected override void WriteCore(System.IO.BinaryWriter writer)
	{
		writer.Write(Value);
		byte[] padding = new byte[6];
		writer.Write(padding);
	}
	public PaddedShortRecord()
	{
	}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // CountedListRecord: named by no compiled file, on types held nowhere
internal partial class CountedListRecord : RecordBase2
{
	public spr862 Items
	{
		get
		{
			return emk;
		}
		set
		{
			emk = value;
		}
	}
	protected override void ReadCore(System.IO.BinaryReader reader)
	{
		emj = reader.ReadUInt16();
		emk.udk(emj);
		emk.__n5feceb66ffc86f38d952786c(reader);
	}
	protected override void WriteCore(System.IO.BinaryWriter writer)
	{
		writer.Write(emj);
		emk.__n353767b239099863e13ca954(writer);
	}
	public CountedListRecord()
	{
		emk = new spr862();
	}
}
#endif
