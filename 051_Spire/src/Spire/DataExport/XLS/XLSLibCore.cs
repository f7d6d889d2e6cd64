/*
 * Declares the strip choice for XLS export and a set of fixed-layout value structs for sheet,
 * cell, window, font and chart data. Most carry a StructLayout with an explicit Pack, which fixes
 * the byte offset of every field. The rest use the default sequential layout. Reordering fields,
 * changing a field type or altering a Pack value shifts offsets and total size.
 */
using System;
using System.Runtime.InteropServices;

namespace Spire.DataExport.XLS
{
	/// <summary>
	/// Same members in the same order as the RTF strip choice, so the values match: None is 0, Col
	/// 1, Row 2.
	/// </summary>
	public enum XLSStripType
	{
		None,
		Col,
		Row
	}

	#region Sheet part of structures
	/// <summary>
	/// Pack = 1 leaves no padding: the four bytes follow the int at offset 4, for 8 bytes in all.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct SheetEntry
	{
		public int BOFPos;
		public byte Visibility;
		public byte SheetType;
		public byte NameLen;
		public byte NameOpt;
	}

	/// <summary>
	/// With Pack = 1 the leading byte puts every ushort at an odd offset: 1 + 7 × 2 + 1 = 16 bytes,
	/// where default alignment would pad after Pane.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct PaneSelection
	{
		public byte Pane;
		public ushort ActiveRow;
		public ushort ActiveCol;
		public ushort ActiveRef;
		public ushort Refs;
		public ushort Row1;
		public ushort Row2;
		public ushort Col1;
		public byte Col2;
	}

	internal struct LineReference
	{
		public ushort LineID;
	}

	internal struct OptionFlagsRecord
	{
		public ushort OptionFlags;
	}

	/// <summary>
	/// Pack = 2 lets the double start at offset 6, giving 14 bytes instead of the 16 that 8-byte
	/// alignment would give.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct NumberCell
	{
		public ushort Row;
		public ushort Col;
		public ushort XFIndex;
		public double Value;
	}

	/// <summary>
	/// Pack = 2 keeps SSTIndex at offset 6, so the struct is 10 bytes.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct SharedStringCell
	{
		public ushort Row;
		public ushort Col;
		public ushort XFIndex;
		public int SSTIndex;
	}

	/// <summary>
	/// Pack = 2 places GridLineColor at offset 6 and Reserved at 14, for 18 bytes.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct WindowSettings
	{
		public ushort Options;
		public ushort TopRow;
		public ushort LeftCol;
		public int GridLineColor;
		public ushort ZoomInPreview;
		public ushort ZoomInNormal;
		public int Reserved;
	}

	internal struct BoundingBox
	{
		public uint Top;
		public uint Left;
		public uint Width;
		public uint Height;
	}
	#endregion
	#region Chart part of structures
	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct FileVersion
	{
		public ushort Version;
		public ushort DataType;
		public ushort BuildID;
		public ushort BuildYear;
		public int HistoryFlags;
		public int LowVersion;
	}

	/// <summary>
	/// Pack = 1 gives 16 bytes of position and size, then LegendType at 16, Spacing at 17 and
	/// OptionFlags at 18, 20 bytes total.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct LegendLayout
	{
		public uint Top;
		public uint Left;
		public uint Width;
		public uint Height;
		public byte LegendType;
		public byte Spacing;
		public ushort OptionFlags;
	}

	/// <summary>
	/// Row bounds are 32-bit and column bounds 16-bit; Pack = 2 keeps it at 14 bytes with no
	/// trailing pad.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct CellRange
	{
		public int FirstRow;
		public int LastRow;
		public ushort FirstCol;
		public ushort LastCol;
		public ushort Reserved;
	}

	internal struct WorkbookCounts
	{
		public ushort SheetCount;
		public ushort Relict;
	}

	/// <summary>
	/// Pack = 1 with five ushorts then six bytes gives 16 bytes, NameLen and NameOpt last.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct FontRecord
	{
		public ushort Height;
		public ushort Option;
		public ushort PaletteIndex;
		public ushort Boldness;
		public ushort Script;
		public byte Underline;
		public byte Family;
		public byte Charset;
		public byte NotUsed;
		public byte NameLen;
		public byte NameOpt;
	}

	internal struct CountryRecord
	{
		public ushort CountryDef;
		public ushort CountryWinIni;
	}

	/// <summary>
	/// Pack = 1 keeps this at 3 bytes; default alignment would round it to 4.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct TextRef
	{
		public ushort TextID;
		public byte Length;
	}

	internal struct DataPointFormat
	{
		public ushort PointNumber;
		public ushort SeriesIndex;
		public ushort SeriesNumber;
		public ushort FormatFlags;
	}

	/// <summary>
	/// Pack = 4 puts IntValue right after the long, for 12 bytes rather than 16 under 8-byte
	/// alignment.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 4) ]
	internal struct LongIntPair
	{
		public long Long1;
		public int IntValue;
	}

	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct BoolErrCell
	{
		public ushort Row;
		public ushort Col;
		public ushort XFIndex;
		public byte BoolErr;
		public byte Error;
	}

	/// <summary>
	/// Color sits at offset 4 and Reserved1 follows directly, so the trailing ushorts' offsets
	/// depend on the size of ReservedBytes.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 1) ]
	internal struct AxisTickFormat
	{
		public byte MajorMarkType;
		public byte MinorMarkType;
		public byte LabelPosition;
		public byte BackgroundMode;
		public uint Color;
		public ReservedBytes Reserved1;
		public ushort DisplayFlags;
		public ushort ColorIndex;
		public ushort Reserved2;
	}

	/// <summary>
	/// Five doubles then a ushort; Pack = 2 holds the size at 42 bytes instead of 48.
	/// </summary>
	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct ValueAxisScale
	{
		public double MinValue;
		public double MaxValue;
		public double MajorInc;
		public double MinorInc;
		public double AxisCrosses;
		public ushort FormatFlags;
	}

	internal struct SizeRecord
	{
		public ushort Width;
		public ushort Height;
		public ushort HeightApplied;
		public ushort Scale;
		public ushort FontIndex;
	}

	[ StructLayout(LayoutKind.Sequential, Pack = 2) ]
	internal struct ChartFrameFormat
	{
		public ReservedBytes Reserved;
		public ushort FormatFlags;
		public ushort DrawingOrder;
	}

	internal struct CategoryAxisSettings
	{
		public ushort CrossingPoint;
		public ushort FrequencyLabels;
		public ushort FrequencyMarks;
		public ushort FormatFlags;
	}

	internal struct ChartFlags
	{
		public ushort FormatFlags;
	}

	internal struct SeriesTextFlags
	{
		public ushort FormatFlags;
	}

	internal struct Resolution
	{
		public uint Horizontal;
		public uint Vertical;
	}

	internal struct ObjectReference
	{
		public ushort Row;
		public ushort Col;
		public ushort Options;
		public ushort ObjID;
	}

	internal struct AxisCount
	{
		public ushort AxesCount;
	}

	internal struct ColumnWidth
	{
		public ushort Width;
	}

	internal struct ChartOptions
	{
		public ushort OptionFlags;
	}

	internal struct SeriesLink
	{
		public ushort LinkedTo;
		public ushort SeriesIndex;
		public ushort DataIndex;
	}

	internal struct SeriesGroupInfo
	{
		public ushort CategoryType;
		public ushort ValueType;
		public ushort CategoryCount;
		public ushort ValueCount;
		public ushort BubbleType;
		public ushort BubbleCount;
	}

	internal struct View3DProperties
	{
		public ushort Rotation;
		public ushort Elevation;
		public ushort Distance;
		public ushort PlotHeight;
		public ushort Depth;
		public ushort Space;
		public ushort OptionFlags;
	}
	#endregion
}
