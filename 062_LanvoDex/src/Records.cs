using System;
using System.Runtime.InteropServices;

/// <summary>
/// Plain integer box; no ordering between X0 and X1 or Y0 and Y1 is enforced here.
/// </summary>
internal struct BoundsRecord
{
	public int X0;
	public int Y0;
	public int X1;
	public int Y1;
	public int Depth;
	public uint Flags;
}

#if LANVODEX_062_UNNAMED_DECLS // GlyphTable2: named by no compiled file (the built GlyphTable2 is 015 _.cs's); on NativeTable held nowhere
internal struct GlyphTable2
{
	public int Version;
	public TypedHandle Header;
	public NativeTable Directory;
	public TypedHandle Names;
	public IntPair Metrics;
	public IntPair Outlines;
	public TypedHandle Cmap;
	public TableHandlePair Post;
	public TypedHandle Hints;
	public TypedHandle Kerning;
	public int Count;
	public HandleInfo Checksums;
}
#endif

internal struct LayoutSlot2
{
	public IntRectangle Origin;
	public int Index;
	public ResourceHandle Extent;
}

/// <summary>
/// Reserved is a managed array with no marshalling size, so this struct is not blittable and cannot
/// be passed to native code as-is.
/// </summary>
internal struct FontHeader
{
	public int UnitsPerEm;
	public int Ascender;
	public uint Checksum;
	public int Descender;
	public IntPtr Handle;
	public int GlyphCount;
	public int[] Reserved;
}

internal struct UShortRecord8
{
	public ushort A;
	public ushort B;
	public ushort C;
	public ushort D;
	public ushort E;
	public ushort F;
	public ushort G;
	public ushort H;
}

// Out: a copy of 024 V.cs's UIntPair (the same two uints as Low/High); no compiled file reads its fields.
#if LANVODEX_062_DUPLICATE_COPIES
[CLSCompliant(false)]
internal struct UIntPair
{
	public uint First;
	public uint Second;
}
#endif

internal struct ShortRecord
{
	public short A;
	public short B;
	public short C;
	public short D;
	public short E;
}

[CLSCompliant(false)]
internal struct WordRecord
{
	public ushort A;
	public ushort B;
	public ushort C;
	public ushort D;
	public ushort E;
	public ushort F;
	public ushort G;
	public ushort H;
}

internal struct ByteRecord10
{
	public byte A;
	public byte B;
	public byte C;
	public byte D;
	public byte E;
	public byte F;
	public byte G;
	public byte H;
	public byte I;
	public byte J;
}

internal struct MixedRecord
{
	public float X;
	public float Y;
	public short A;
	public short B;
	public uint C;
	public uint D;
	public uint E;
	public uint F;
	public uint G;
}

internal struct LayoutRecord
{
	public IntRectangle Bounds;
	public int A;
	public int B;
	public int C;
	public int D;
	public int E;
	public int F;
	public int G;
	public TransformMatrix4 Transform;
	public int H;
	public int I;
	public int J;
	public int K;
	public int L;
	public uint Flags;
	public int M;
	public int N;
}

internal struct LongRecord8
{
	public long A;
	public long B;
	public long C;
	public long D;
	public long E;
	public long F;
	public long G;
	public long H;
}

internal struct UIntValue
{
	public uint Value;
}

[CLSCompliant(false)]
internal struct FontDescriptorRecord
{
	public uint Id;
	public string Name;
	public string Family;
	public uint Flags;
	public uint Weight;
	public uint Style;
	public uint Stretch;
	public uint Size;
	public UIntPair Min;
	public UIntPair Max;
	public UIntPair Origin;
	public UIntPair Extent;
	public IntPtr Handle;
	public uint Index;
	public string Label;
	public uint Reserved;
}

#if LANVODEX_062_UNNAMED_DECLS // IndexedPair: named by no compiled file; on types or members held nowhere
internal struct IndexedPair
{
	public int First;
	public int Second;
	public PairPayload Payload;
}
#endif

internal struct PositionedItem
{
	public LayoutItem Item;
	public int Offset;
}

// Out: a copy of 024 V.cs's UShortPair (the cmap key 015 CharMapper reads as Low/High); this First/Second form is named by nothing.
#if LANVODEX_062_DUPLICATE_COPIES
internal struct UShortPair
{
	public ushort First;
	public ushort Second;
}
#endif

internal struct NativeTextMetric
{
	public int Height;
	public uint Width;
	public short Ascent;
	public short Descent;
	public int InternalLeading;
	public int ExternalLeading;
	public int AveCharWidth;
	public short MaxCharWidth;
	public short Weight;
	/// <summary>
	/// Marshals as a fixed inline block of exactly 32 ints, so any array assigned here must hold 32
	/// elements before the struct crosses to native code.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
	public int[] Panose;
	public int FirstChar;
	public int LastChar;
	public int DefaultChar;
	public short BreakChar;
	public byte Italic;
	public byte Underlined;
	public short StrikeOut;
	public short Charset;
	public short OutPrecision;
	public short ClipPrecision;
	public short Quality;
	public short PitchAndFamily;
	public short Angle;
	public short Orientation;
}

#if LANVODEX_062_UNNAMED_DECLS // TableHandlePair: named only by the GlyphTable2 above; on NativeTable held nowhere
internal struct TableHandlePair
{
	public NativeTable First;
	public TypedHandle Second;
}
#endif

internal struct StringRecord
{
	public ushort A;
	public ushort B;
	public ushort C;
	public ushort D;
	public ushort E;
	public ushort F;
	public string Text;
}

internal struct Wrapper
{
	public LayoutItem Inner;
}

internal struct RectIntRecord
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
	public IntRectangle Extra;
}

/// <summary>
/// Each tag is exactly four characters, as font table directories require; "CFF " and "cvt " keep
/// their trailing space, and trimming it breaks lookups.
/// </summary>
// The same TableTags constants are declared in 015 _.cs (built).
#if LANVODEX_062_TABLETAGS_COPY
internal struct TableTags
{
	public const string Cmap = "cmap";
	public const string Glyf = "glyf";
	public const string Head = "head";
	public const string Hhea = "hhea";
	public const string Hmtx = "hmtx";
	public const string Loca = "loca";
	public const string Maxp = "maxp";
	public const string Name = "name";
	public const string Post = "post";
	/// <summary>
	/// The slash is part of the tag, and the case matters.
	/// </summary>
	public const string Os2 = "OS/2";
	public const string Cff = "CFF ";
	public const string Cvt = "cvt ";
	public const string Fpgm = "fpgm";
	public const string Prep = "prep";
}
#endif

internal struct UShortRecord5
{
	public ushort A;
	public ushort B;
	public ushort C;
	public ushort D;
	public ushort E;
}

internal struct LogFontEntry
{
	public int Index;
	public LogFontData Value;
}

internal struct BitmapHandle
{
	public BitmapHeader Owner;
	public IntPtr Raw;
}

internal struct LongPair
{
	public long First;
	public long Second;
}

/// <summary>
/// Low and High are pinned as 4-byte unsigned values, so the pair spans 8 bytes across COM whatever
/// the field types become.
/// </summary>
[CLSCompliant(false)]
[ComVisible(true)]
internal struct UIntPairCom
{
	[MarshalAs(UnmanagedType.U4)]
	public uint Low;
	[MarshalAs(UnmanagedType.U4)]
	public uint High;
}

/// <summary>
/// Key is a managed transform paired with a native record, so an entry stays in obvero.
/// </summary>
internal struct MwtEntry
{
	public TransformMatrix4 Key;
	public LanvoDex.Native.MWT_DATA Data;
}

internal struct IndexedVector
{
	public int Index;
	public VectorRecord Value;
}

internal struct LayoutItemHolder
{
	public LayoutItem Item;
}

/// <summary>
/// Offset is signed, so it can hold negative displacements down to -32768.
/// </summary>
internal struct GlyphEntry
{
	public short Offset;
	public ushort Code;
	public byte Flags;
}

internal struct IntRecord4
{
	public int A;
	public int B;
	public int C;
	public int D;
}

internal struct CmapEntry
{
	public ushort First;
	public ushort Second;
	public uint Third;
}

internal struct RectangleHolder
{
	public IntRectangle Inner;
}

// Out: the pair First/Second a second time, as the compiled 015 _.cs IntPair.
#if LANVODEX_062_DUPLICATE_COPIES
internal struct IntPair
{
	public int First;
	public int Second;
}
#endif

/// <summary>
/// Count is kept apart from Items and is not checked against Items.Length; code reading Items must
/// bound by the array.
/// </summary>
internal struct LayoutItemSet
{
	public IntRectangle Bounds;
	public uint Count;
	public LayoutItem[] Items;
}

/// <summary>
/// IsValid is stored apart from Handle, so a nonzero Handle alone does not prove the data usable.
/// </summary>
internal struct HandleInfo
{
	public IntPtr Handle;
	public bool IsValid;
	public TypedHandle Data;
}
