using System;
using System.Runtime.InteropServices;
using LanvoDex.Native;

// Only ModeRecord (the EMF one-value mode record the EMF players read) is built; the other structs are copies of structs
// built elsewhere (BitmapHeader, ColorRecord, Os2Table, PointRecord, ...), stand on types out of the build (TaggedValue, TextRun2) or are named by nothing built.
#if LANVODEX_062_NATIVE_COPY
internal struct BufferDescriptor
{
	public int Type;
	public int Width;
	public int Height;
	public IntPtr Data;
}

internal struct RgbTriple
{
	public byte Blue;
	public byte Green;
	public byte Red;
}

internal struct RegionDataHeader
{
	public int Size;
	public int Type;
	public ResourceHandle Handle;
}

internal struct BitmapHeader
{
	public int Size;
	public int Width;
	public int Height;
	public short Planes;
	public short BitCount;
	public DIB_COMPRESSION Compression;
	public uint SizeImage;
	public int XPelsPerMeter;
	public int YPelsPerMeter;
	public int ColorsUsed;
	public int ColorsImportant;
}

internal struct ColorRecord
{
	public int Color;
}

internal struct IntBounds
{
	internal int Left;
	internal int Top;
	internal int Right;
	internal int Bottom;
}

[CLSCompliant(false)]
internal struct NativeEntry
{
	[MarshalAs(UnmanagedType.U4)]
	public uint Flags;
	public IntPtr Handle;
	[MarshalAs(UnmanagedType.Bool)]
	public bool Enabled;
}

internal struct BitmapBlock
{
	public int Left;
	public int Top;
	public int Width;
	public int Height;
	public int HeaderSize;
	public int BitsSize;
	public byte[] Data;
}

internal struct LogBrush
{
	public BS_BRUSH_STYLE Style;
	public int Color;
	public uint Hatch;
}

internal struct TextRecord
{
	public IntRectangle Bounds;
	public int GraphicsMode;
	public float ScaleX;
	public float ScaleY;
	public TextRun2 Text;
}

internal struct PenRecord
{
	public int Index;
	public TaggedValue Pen;
}

internal struct NamedEntry
{
	public string Name;
	public EntryValue Value;
}

internal struct Os2Table
{
	public ushort Version;
	public short AverageCharWidth;
	public ushort WeightClass;
	public ushort WidthClass;
	public short EmbeddingType;
	public short SubscriptXSize;
	public short SubscriptYSize;
	public short SubscriptXOffset;
	public short SubscriptYOffset;
	public short SuperscriptXSize;
	public short SuperscriptYSize;
	public short SuperscriptXOffset;
	public short SuperscriptYOffset;
	public short StrikeoutSize;
	public short StrikeoutPosition;
	public short FamilyClass;
	public byte[] Panose;
	public uint UnicodeRange1;
	public uint UnicodeRange2;
	public uint UnicodeRange3;
	public uint UnicodeRange4;
	public byte[] VendorId;
	public ushort Selection;
	public ushort FirstCharIndex;
	public ushort LastCharIndex;
	public short TypoAscender;
	public short TypoDescender;
	public short TypoLineGap;
	public ushort WinAscent;
	public ushort WinDescent;
	public uint CodePageRange1;
	public uint CodePageRange2;
	public short XHeight;
	public short CapHeight;
	public ushort DefaultChar;
	public ushort BreakChar;
	public ushort MaxContext;
}

internal struct NativeDescriptor
{
	public uint Size;
	public uint Flags;
	public IntPtr Owner;
	public NamedEntry Primary;
	public IntPtr Buffer1;
	public uint Length1;
	public IntPtr Buffer2;
	public uint Length2;
	public IntPtr Buffer3;
	public uint Length3;
	public IntPtr Buffer4;
	public uint Length4;
	public IntPtr Buffer5;
	public uint Length5;
	public uint Options;
	public NamedEntry Secondary;
	public IntPtr Context;
}

internal struct RoundRectRecord
{
	public IntRectangle Bounds;
	public IntSize Corner;
}

internal struct FontDataBlob
{
	public uint Size;
	public TextMetricsRecord TextMetrics;
	public byte Filler;
	public PanoseInfo Panose;
	public uint Selection;
	public uint Type;
	public int CharSlopeRise;
	public int CharSlopeRun;
	public int ItalicAngle;
	public uint EmSquare;
	public int Ascent;
	public int Descent;
	public uint LineGap;
	public uint CapEmHeight;
	public uint XHeight;
	public IntRectangle FontBox;
	public int MacAscent;
	public int MacDescent;
	public uint MacLineGap;
	public uint MinimumPpem;
	public IntPoint SubscriptSize;
	public IntPoint SubscriptOffset;
	public IntPoint SuperscriptSize;
	public IntPoint SuperscriptOffset;
	public uint StrikeoutSize;
	public int StrikeoutPosition;
	public int UnderscoreSize;
	public int UnderscorePosition;
	public IntPtr FamilyName;
	public IntPtr FaceName;
	public IntPtr StyleName;
	public IntPtr FullName;
}

internal struct RegionBlock
{
	public IntRectangle Bounds;
	public int Mode;
	public int Count;
	public ResourceHandle Handle;
}

internal struct CmapFormat0Header
{
	public ushort Format;
	public ushort Length;
	public ushort Language;
}

internal struct PointRecord
{
	public IntPoint Point;
}

internal struct IntTriple
{
	public int First;
	public int Second;
	public int Third;
}

internal struct RectangleRecord
{
	public IntRectangle Bounds;
}

internal struct CharRange
{
	public int Start;
	public int End;
}

internal struct ArcPieRecord
{
	public IntRectangle Bounds;
	public IntPoint Start;
	public IntPoint End;
}

internal struct ArcRecord
{
	public IntPoint Center;
	public int Radius;
	public float StartAngle;
	public float SweepAngle;
}

internal struct HandleEntry
{
	public int Id;
	public IntPtr Handle;
}

internal struct TextMetricsRecord
{
	public int Height;
	public int Ascent;
	public int Descent;
	public int InternalLeading;
	public int ExternalLeading;
	public int AverageCharWidth;
	public int MaxCharWidth;
	public int Weight;
	public int Overhang;
	public int DigitizedAspectX;
	public int DigitizedAspectY;
	public byte FirstChar;
	public byte LastChar;
	public byte DefaultChar;
	public byte BreakChar;
	public byte Italic;
	public byte Underlined;
	public byte StruckOut;
	public byte PitchAndFamily;
	public byte CharSet;
}

#endif
internal struct ModeRecord
{
	public int Mode;
}
#if LANVODEX_062_NATIVE_COPY

internal struct LogPen
{
	public int RecordType;
	public int RecordSize;
	public int PenIndex;
	public int BitmapInfoOffset;
	public int BitmapInfoSize;
	public int BitsOffset;
	public int BitsSize;
	public uint PenStyle;
	public int Width;
	public IntPtr Hatch;
	public int EntryCount;
	public int[] StyleEntries;
}

internal struct AngleSetting
{
	public int Angle;
}
#endif
