/*
 * Opens an OLE compound file through the ole32 StgOpenStorage function, opens one named stream
 * inside it and copies that whole stream into a byte array, all in the constructor. Every later
 * read, seek or position change is served by a MemoryStream over that copy. The native storage and
 * stream objects live only in constructor locals, so nothing after construction touches the file
 * again. The rest of the file declares the enums and delegate types that the export formats share.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Spire.DataExport.Common;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.ResourceMgr;

/// <summary>
/// Stream members here delegate to innerStream, so Close is the only call that needs ordering, and
/// it must come last.
/// </summary>
class OleMemoryStream : ChunkedStream
{
	public OleMemoryStream(string fileName)
	{
		MellaRio.IO.OLE_MODE mode;
		IStreamStorage storage;
		SecurityPermission permission;
		System.Runtime.InteropServices.UCOMIStream stream;
		System.Runtime.InteropServices.STATSTG stat;
		System.Runtime.InteropServices.GCHandle handle;
		byte[] buffer;
		int stringKey;

		// The same key goes to every b call below, for both the error texts and the stream name.
		stringKey = 7;
		// Read-write with exclusive sharing, so the open can fail if the file is already open
		// elsewhere in a conflicting mode.
		mode = MellaRio.IO.OLE_MODE.STGM_READWRITE | MellaRio.IO.OLE_MODE.STGM_SHARE_EXCLUSIVE;
		// Asserting UnmanagedCode lets the native call below run under code access security even
		// when callers lack that permission; the assert lasts until this constructor returns.
		permission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
		try
		{
			permission.Assert();
			// OpenStorage discards the returned HRESULT, so an open that fails without throwing is
			// caught by the null check on storage below.
			OpenStorage(fileName, null, (int) mode, IntPtr.Zero, 0, out storage);
		}
		catch
		{
			// Any exception from the open is replaced by a generic Exception carrying a resource
			// text, and the original exception is dropped.
			throw new Exception(ResManager.GetResourceManager().GetString(
				HyperlinksCollectionEditor.b("", stringKey)));
		}
		if (storage == null)
		{
			// The resource text is used as a format string with fileName as its argument.
			throw new Exception(string.Format(ResManager.GetResourceManager().GetString(
				HyperlinksCollectionEditor.b("", stringKey)), fileName));
		}
		stream = null;
		// OpenStream on a storage needs the exclusive share flag, so the same mode is set again
		// for the stream.
		mode = MellaRio.IO.OLE_MODE.STGM_READWRITE | MellaRio.IO.OLE_MODE.STGM_SHARE_EXCLUSIVE;
		try
		{
			storage.OpenStream(HyperlinksCollectionEditor.b("", stringKey),
				IntPtr.Zero, (uint) mode, 0, out stream);
		}
		catch (Exception ex)
		{
			// Keeps the original message and appends a further text to it.
			throw new Exception(ex.Message + HyperlinksCollectionEditor.b("", stringKey));
		}
		if (stream == null)
		{
			throw new Exception(ResManager.GetResourceManager().GetString(
				HyperlinksCollectionEditor.b("", stringKey)));
		}
		// Flag value 1 asks Stat not to return the element name, so no name string comes back that
		// would have to be freed.
		stream.Stat(out stat, 1);
		// The array is sized to the full stream, so the whole stream sits in memory at once.
		buffer = new byte[stat.cbSize];
		// The buffer is pinned for the native Read, and the finally block unpins it even if Read
		// throws.
		handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
		try
		{
			// No pointer is passed for the count actually read, so the array is used as filled.
			stream.Read(buffer, (int) stat.cbSize, IntPtr.Zero);
		}
		finally
		{
			handle.Free();
		}
		// A MemoryStream built over an existing array cannot grow, so Write or SetLength past the
		// loaded size throws NotSupportedException.
		innerStream = new System.IO.MemoryStream(buffer);
	}

	/// <summary>
	/// Holds the whole loaded stream; Length, Position and all reads and seeks come from it.
	/// </summary>
	private System.IO.MemoryStream innerStream;

	/// <summary>
	/// The Unicode char set marshals fileName as a UTF-16 string, as StgOpenStorage expects.
	/// </summary>
	[DllImport("ole32.dll", CharSet = CharSet.Unicode)]
	private static extern int StgOpenStorage(string fileName, IStreamStorage priority, int mode, System.IntPtr exclude, int reserved, out IStreamStorage storage);

	/// <summary>
	/// The HRESULT is not returned, so a failure shows only through a null storage.
	/// </summary>
	private static void OpenStorage(string fileName, IStreamStorage priority, int mode, System.IntPtr exclude, int reserved, out IStreamStorage storage)
	{
		StgOpenStorage(fileName, priority, mode, exclude, reserved, out storage);
	}

	/// <summary>
	/// Closes the in-memory copy before the base stream; after this, every delegating member works
	/// on a closed MemoryStream.
	/// </summary>
	public override void Close()
	{
		innerStream.Close();
		base.Close();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return innerStream.Read(buffer, offset, count);
	}

	/// <summary>
	/// This overload always fills buffer from index 0.
	/// </summary>
	public override int Read(byte[] buffer, int count)
	{
		return innerStream.Read(buffer, 0, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		innerStream.Write(buffer, offset, count);
	}

	/// <summary>
	/// Writes count bytes from the start of buffer and returns 0 whatever was written.
	/// </summary>
	public override int WriteChunk(byte[] buffer, int count)
	{
		innerStream.Write(buffer, 0, count);
		return 0;
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		return innerStream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		innerStream.SetLength(value);
	}

	public override void Flush()
	{
		innerStream.Flush();
	}

	public override bool CanRead
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Reports false no matter what innerStream allows.
	/// </summary>
	public override bool CanWrite
	{
		get
		{
			return false;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return true;
		}
	}

	public override long Length
	{
		get
		{
			// Length is the size loaded in the constructor unless SetLength has shrunk it.
			return innerStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return innerStream.Position;
		}
		set
		{
			innerStream.Position = value;
		}
	}
}
namespace MellaRio.File
{
	/// <summary>
	/// Only String is set explicitly, so the others take 1 to 4 in order.
	/// </summary>
	internal enum BiffCellType
	{
		String = 0,
		Boolean,
		Numeric,
		DateTime,
		Unknown,
	}
}
namespace Spire.DataExport.RTF
{ 
	public enum RtfTextAlignment
	{
		Left,
		Right,
		Center,
		Fill,
	}
}
namespace Spire.DataExport.XLS
{
	public enum HorizontalAlignment
	{
		General = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		Fill = 4,
	}
	public enum VerticalAlignment
	{
		Top = 0,
		Center = 1,
		Bottom = 2,
		Justify = 3,
	}
	/// <summary>
	/// The order differs from BiffCellType, so values do not cast across directly: Boolean is 0
	/// here but 1 there.
	/// </summary>
	public enum CellType
	{
		Boolean,
		DateTime,
		Numeric,
		String,
		Formula,
	}
	/// <summary>
	/// None is 0, the default for an unset field.
	/// </summary>
	public enum Aggregate
	{
		None,
		Sum,
		Avg,
		Min,
		Max,
	}
}
namespace Spire.DataExport.Delegates
{
	public delegate void AggregateParamsEventHandler(object sender,
		global::Spire.DataExport.EventArgs.AggregateParamsEventArgs e);
	public delegate void CellParamsEventHandler(object sender,
		global::Spire.DataExport.EventArgs.CellParamsEventArgs e);
	public delegate void CustomItemProc(global::Spire.DataExport.XLS.CustomItem Item);
	public delegate void DataParamsEventHandler(object sender,
		global::Spire.DataExport.EventArgs.DataParamsEventArgs e);
	/// <summary>
	/// Gets only the sender and a record number, with no event-args object.
	/// </summary>
	public delegate void DataRowEventHandler(object sender, int RecNo);
	public delegate void ExportRowEventHandler(object sender,
		global::Spire.DataExport.EventArgs.ExportRowEventArgs e);
	public delegate global::System.String GetExportFieldData (
		Spire.DataExport.Common.ColExport ExportColExport);
	public delegate void HeaderFooterParamsEventHandler(object sender,
		global::Spire.DataExport.EventArgs.HeaderFooterParamsEventArgs e);
	public delegate void ListItemProc(global::System.Windows.Forms.ListViewItem Item);
	public delegate global::System.String NormalFunc(global::System.String Str);
	public delegate void RTFDataStyleEventHandler(object sender,
		global::Spire.DataExport.EventArgs.RTFDataStyleEventArgs e);
	public delegate void RTFStyleEventHandler(object sender,
		global::Spire.DataExport.RTF.RTFStyle style);
	public delegate void RTFTitleStyleEventHandler(object sender,
		global::Spire.DataExport.EventArgs.RTFTitleStyleEventArgs e);
	public delegate void StopExportEventHandler(object sender,
		global::Spire.DataExport.EventArgs.StopExportEventArgs e);
	public delegate void TextEventHandler(object sender, global::Spire.DataExport.EventArgs.TextEventArgs e);
	public delegate void TitleParamsEventHandler(object sender,
		global::Spire.DataExport.EventArgs.TitleParamsEventArgs e);
	public delegate void XLSDataRowEventHandler(object sender,
		global::Spire.DataExport.EventArgs.XLSDataRowEventArgs e);
	public delegate void XLSExportRowEventHandler(object sender,
		global::Spire.DataExport.EventArgs.XLSExportRowEventArgs e);
	public delegate void XLSSheetDataEventHandler(object sender, global::System.Int32 sheetindex);
	public delegate void XLSSheetEventHandler(
		global::Spire.DataExport.XLS.WorkSheet sheet);
	public delegate void XLSTextEventHandler(object sender,
		global::Spire.DataExport.EventArgs.XLSTextEventArgs e);
}
namespace Spire.DataExport.HTML
{
	public enum UsingCSS
	{
		Internal = 0,
		External = 1,
	}
	
	/// <summary>
	/// A flags byte, so both options together give 1 | 2 = 3.
	/// </summary>
	[Flags]
    public enum DefaultOptions : byte
    {
        FontName = 1,
        FontSize = 2
    }
    
    public enum HtmlStyle
    {
        /// <summary>
        /// Custom is 0 and is the default.
        /// </summary>
        Custom = 0,
        Desert = 1,
        Silver = 2,
        DOS = 3,
        Yellow = 4,
        Gray = 5,
        MSMoney = 6,
        Murky = 7,
        Olive = 8,
        Plain = 9,
        Brick = 10,
        Eggplant = 11,
        Lilac = 12,
        Maple = 13,
        Marine = 14,
        Rose = 15,
        Green = 16,
        Wheat = 17,
        Normal = 18
    }

	public enum NavigationAlign
	{
		None = 0,
		Top = 1,
		Bottom = 2,
	}
}
namespace Spire.DataExport.DBF
{
	public enum DbfEncodingType
	{
		ASCII = 0,
		OEM = 1,
		UTF8 = 2,
	}
}
namespace Spire.DataExport.PDF
{
	public enum PDFEncodingType
	{
		ASCII = 0,
		OEM = 1,
		UTF8 = 2,
	}

	public enum PageFormat
	{
		Letter = 0,
		Legal = 1,
		A3 = 2,
		A4 = 3,
		A5 = 4,
		B5_JIS = 5,
		US_Std_Fanfold = 6,
		Fanfold = 7,
		/// <summary>
		/// User is the last value, 8.
		/// </summary>
		User = 8,
	}

	public enum PageUnits
	{
		Inch = 0,
		Millimeter = 1,
		Dot = 2,
	}
	
	public enum PdfFontName
    {
        Helvetica = 0,
        HelveticaBold = 1,
        HelveticaOblique = 2,
        HelveticaBoldOblique = 3,
        Courier = 4,
        CourierBold = 5,
        CourierOblique = 6,
        CourierBoldOblique = 7,
        TimesRoman = 8,
        TimesBold = 9,
        TimesItalic = 10,
        TimesBoldItalic = 11,
        Symbol = 12,
        ZapfDingbats = 13
    }
    
    public enum PdfFontEncoding
    {
        StandardEncoding = 0,
        WinAnsiEncoding = 1,
        MacRomanEncoding = 2,
        PDFDocEncoding = 3
    }
}
namespace Spire.DataExport.XLS
{
	public enum CellItemType
	{
		None = 0,
		Col = 1,
		Row = 2,
	}
	
	public enum ChartPlacement
	{
		Bottom = 0,
		Right = 1,
	}
	
	public enum ItemType
	{
		ItemFormat = 0,
		FieldFormat = 1,
		NoteFormat = 2,
		Hyperlink = 3,
		Note = 4,
		Chart = 5,
		Series = 6,
		Picture = 7,
		Image = 8,
		Graphic = 9,
		Cell = 10,
		MergedCells = 11,
	}
	
	public enum RangeType
	{
		Column = 0,
		Custom = 1,
	}
	
	public enum XlsExportStage
	{
		None,
        Header,
        Caption,
        Data,
        Aggregate,
        Footer,
	}
	
	public enum XlsFontScript
	{
		None = 0,
		Superscript = 1,
		Subscript = 2,
	}
	
	public enum XlsFontUnderline
	{
		None = 0,
		Single = 1,
		Double = 2,
		SingleAccounting = 3,
		DoubleAccounting = 4,
	}
	
	public enum Pattern
	{
		None = 0,
		Solid = 1,
		Chess = 2,
		WhiteSpots = 3,
		BlackSpots = 4,
		BoldHorizontal = 5,
		BoldVertical = 6,
		BoldDiagRight = 7,
		BoldDiagLeft = 8,
		BoldChess = 9,
		RingMail = 10,
		/// <summary>
		/// Values run 0 to 18 without gaps.
		/// </summary>
		ThinGorizontal = 11,
		ThinVertical = 12,
		ThinDiagLeft = 13,
		ThinDiagRight = 14,
		Cells = 15,
		CrissCross = 16,
		ThinSpots = 17,
		ThinThinSpots = 18
	}
}
namespace Spire.DataExport.Common
{
	public enum ActionType
	{
		None,
		OpenView,
		Print,
	}
	public enum ColExportType
	{
		Integer = 0,
		Bigint = 1,
		Float = 2,
		Currency = 3,
		DateTime = 4,
		Time = 5,
		String = 6,
		Boolean = 7,
		Guid = 8,
		Binary = 9,
		/// <summary>
		/// Unknown is 10, the last value.
		/// </summary>
		Unknown = 10,
	}
	
	/// <summary>
	/// Implicit values run ASCII 0 to UTF16 3; the first three match the numbers in
	/// DbfEncodingType, PDFEncodingType and RTFEncodingType.
	/// </summary>
	public enum EncodingType
        {
            ASCII,
            OEM,
            UTF8,
            UTF16
        }

	public enum ColumAlign
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
	
	public enum PageOrientation
	{
		Portrait = 0,
		Landscape = 1,
	}
	
	public enum ExportSource
        {
            SqlCommand,
            DataTable,
            ListView
        }

	public enum SaveType
	{
		Attachment,
		Inline,
	}
}
namespace Spire.DataExport.RTF
{
	public enum RTFEncodingType
	{
		ASCII = 0,
		OEM = 1,
		UTF8 = 2,
	}

	public enum RtfItemType
	{
		None,
		Col,
		Row,
	}

	public enum RtfColorType
	{
		Text,
		Background,
		Highlight,
	}
}
namespace Spire.DataExport.XLS
{
	public enum CellPictureType
	{
		/// <summary>
		/// Values 0 and 1 are both undefined, so WMF starts at 2.
		/// </summary>
		Undefined = 0,
		Undefined2 = 1,
		WMF = 2,
		EMF = 3,
		PICT = 4,
		JPEG = 5,
		PNG = 6,
		DIB = 7
	}
	
	public enum XlsHyperlinkStyle
	{
		URL = 0,
		LocalFile = 1,
	}
	
	public enum CellOrientation
	{
		NoRotation = 0,
		TopToBottom = 1,
		CounterClockWise = 2,
		ClockWise = 3,
	}
}
namespace Spire.DataExport.TXT
{
	public enum ExportState
	{
		Fetching,
		Writting,
	}
	
	public enum TextExportType
	{
		TXT = 0,
		CSV = 1,
		DIF = 2,
		SYLK = 3,
	}
}
namespace Spire.DataExport.XLS
{
	public enum CellNoteFillType
	{
		Solid = 0,
		Gradient = 1,
	}
	
	public enum CellNoteGradient
	{
		Horizontal = 0,
		Vertical = 1,
		DiagonalUp = 2,
		DiagonalDown = 3,
		FromCorner = 4,
		FromCenter = 5,
	}
	
	public enum ChartLegendPlacement
	{
		Bottom = 0,
		Corner = 1,
		Top = 2,
		Right = 3,
		Left = 4,
	}
	
	public enum ChartPositionType
	{
		Auto,
		Custom,
	}
	
	public enum ChartStyle
	{
		Column = 0,
		Column3d = 1,
		Bar = 2,
		Bar3d = 3,
		Line = 4,
		LineMark = 5,
		Line3d = 6,
		Pie = 7,
		Pie3d = 8,
		Area = 9,
		Area3d = 10,
		Surface = 11,
		Surface3d = 12,
		Radar = 13,
		RadarArea = 14,
	}
	
	public enum XlsGraphicType
	{
		Unknown,
		WMF,
		EMF,
		JPG,
		PNG,
		GIF,
		BMP,
		ICO,
	}
	/// <summary>
	/// Values run 0 to 55; the last sixteen are Color1 to Color16.
	/// </summary>
	public enum CellColor
	{
		Black = 0,
		Brown = 1,
		OliveGreen = 2,
		DarkGreen = 3,
		DarkTeal = 4,
		DarkBlue = 5,
		Indigo = 6,
		Gray80Percent = 7,
		DarkRed = 8,
		Orange = 9,
		DarkYellow = 10,
		Green = 11,
		Teal = 12,
		Blue = 13,
		BlueGray = 14,
		Gray50Percent = 15,
		Red = 16,
		LightOrange = 17,
		Lime = 18,
		SeaGreen = 19,
		Aqua = 20,
		LightBlue = 21,
		Violet = 22,
		Gray40Percent = 23,
		Pink = 24,
		Gold = 25,
		Yellow = 26,
		BrightGreen = 27,
		Turquoise = 28,
		SkyBlue = 29,
		Plum = 30,
		Gray25Percent = 31,
		Rose = 32,
		Tan = 33,
		LightYellow = 34,
		LightGreen = 35,
		LightTurquoise = 36,
		PaleBlue = 37,
		Lavender = 38,
		White = 39,
		Color1 = 40,
		Color2 = 41,
		Color3 = 42,
		Color4 = 43,
		Color5 = 44,
		Color6 = 45,
		Color7 = 46,
		Color8 = 47,
		Color9 = 48,
		Color10 = 49,
		Color11 = 50,
		Color12 = 51,
		Color13 = 52,
		Color14 = 53,
		Color15 = 54,
		Color16 = 55,
	}
}
namespace Spire.DataExport.Clipboard
{
	public enum ClipboardExportType
	{
		Separated = 0,
		Fixed = 1,
	}
}
namespace Spire.DataExport.Collections
{
	public enum Duplicates
	{
		/// <summary>
		/// Ignore is 0, the default.
		/// </summary>
		Ignore = 0,
		Accept = 1,
		Error = 2,
	}
}
namespace Spire.DataExport.XLS.Formula
{
	/// <summary>
	/// Stored as a ushort flag set.
	/// </summary>
	[Flags]
    internal enum FormulaOptions : ushort
    {
        RecalculateAlways = 1,
        CalculateOnLoad = 2,
        SharedFormula = 8,

        /// <summary>
        /// All is 1 | 2 | 8 = 11, so it does not include bit 4.
        /// </summary>
        All = 11
    }
    
    internal enum FormulaTokenClass
    {
        Reference = 0,
        Variable = 1,
        Array = 2
    }
    
    /// <summary>
    /// Empty is 0, so an unset token type reads as Empty.
    /// </summary>
    internal enum FormulaTokenType
    {
        Empty = 0,
        Binary = 1,
        Unary = 2,
        Operand = 3,
        Function = 4,
        Control = 5
    }
}
