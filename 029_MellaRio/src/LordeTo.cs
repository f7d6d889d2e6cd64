/*
 * Holds several unrelated internal types for the spreadsheet core. IgnoredErrorRanges is a
 * rectangle set paired with a set of ignored error checks. BinaryPayload and RecordHeader read and
 * write fixed binary layouts on seekable streams through BinaryIo, and RecordHeader prefixes its
 * record with a byte size. WorksheetHelper locates row records and widens a worksheet's used row
 * and column bounds. The remaining types are sparkline XML name constants, a pivot item flag
 * holder and an exception that carries an error category.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

internal class IgnoredErrorRanges : RectangleSet, MellaRio.Core.IErrorIndicator
{
	public const int DefaultIgnoreMask = 1024;

	private MellaRio.IgnoreErrorType ignoreOptions;

	/// <summary>
	/// Rejects a range with a negative top or left edge before passing it to AddMerged. The chained
	/// constructor has already stored the options by then.
	/// </summary>
	public IgnoredErrorRanges(System.Drawing.Rectangle range, MellaRio.IgnoreErrorType options) : this(options)
	{
		int a = 0;
		if (range.Top < 0)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
		}
		if (range.Left < 0)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
		}
		this.AddMerged(range);
	}

	public IgnoredErrorRanges(MellaRio.IgnoreErrorType options) : base(new System.Collections.Generic.List<System.Drawing.Rectangle>())
	{
		this.ignoreOptions = options;
	}

	/// <summary>
	/// The cast throws InvalidCastException if base.Clone returns an object that is not an
	/// IgnoredErrorRanges.
	/// </summary>
	public new IgnoredErrorRanges Clone()
	{
		return (IgnoredErrorRanges)base.Clone();
	}

	/// <summary>
	/// A null argument is a no-op. Only the other set's rectangles are added, and this instance
	/// keeps its own ignore options.
	/// </summary>
	internal void AddFrom(IgnoredErrorRanges other)
	{
		if (other == null)
		{
			return;
		}
		this.AddAll(other.Rectangles);
	}

	// The error checks ignored in these ranges.
	internal MellaRio.IgnoreErrorType GetIgnoreOptions()
	{
		return this.ignoreOptions;
	}

	/// <summary>
	/// The explicit interface property reads and writes the same field that GetIgnoreOptions
	/// returns, so a change made through IErrorIndicator is visible there.
	/// </summary>
	MellaRio.IgnoreErrorType MellaRio.Core.IErrorIndicator.IgnoreOptions
	{
		get
		{
			return this.ignoreOptions;
		}
		set
		{
			this.ignoreOptions = value;
		}
	}
}

/// <summary>
/// The stream layout is a 4-byte data length, the data bytes, the key bytes, a 4-byte checksum, and
/// then every byte left in the stream as the remainder.
/// </summary>
internal class BinaryPayload
{
	private byte[] data;

	private byte[] key = new byte[16];

	private byte[] remainder;

	private int checksum;

	public byte[] Data
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	public byte[] Key
	{
		get
		{
			return this.key;
		}
		set
		{
			this.key = value;
		}
	}

	public byte[] Remainder
	{
		get
		{
			return this.remainder;
		}
		set
		{
			this.remainder = value;
		}
	}

	public int Checksum
	{
		get
		{
			return this.checksum;
		}
		set
		{
			this.checksum = value;
		}
	}

	public BinaryPayload()
	{
	}

	public BinaryPayload(System.IO.Stream stream)
	{
		this.Load(stream);
	}

	/// <summary>
	/// The stream must support Length and Position. For example, in a 100-byte stream whose length
	/// prefix is 10, the data takes 10 bytes, the key 16 and the checksum 4, so 4+10+16+4 = 34
	/// bytes are consumed and the remainder gets the last 66.
	/// </summary>
	public void Load(System.IO.Stream stream)
	{
		int a = 19;
		if (stream == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
		}
		byte[] buffer = new byte[4];
		int dataLength = BinaryIo.ReadInt32(stream, buffer);
		// A negative length, or one longer than the bytes left after the prefix, throws before any
		// array is allocated.
		if (dataLength < 0 || dataLength > stream.Length - stream.Position)
		{
			throw new System.ArgumentOutOfRangeException();
		}
		this.data = new byte[dataLength];
		stream.Read(this.data, 0, dataLength);
		// Reads into the existing key array, so it reads as many bytes as that array holds: 16 for
		// a new instance, or the length of an array assigned through Key.
		stream.Read(this.key, 0, this.key.Length);
		this.checksum = BinaryIo.ReadInt32(stream, buffer);
		int remainderLength = (int)(stream.Length - stream.Position);
		this.remainder = new byte[remainderLength];
		stream.Read(this.remainder, 0, remainderLength);
	}

	/// <summary>
	/// Data and Remainder must be set first, or their Length access throws NullReferenceException.
	/// The key is written at its current length.
	/// </summary>
	public void Save(System.IO.Stream stream)
	{
		int dataLength = this.data.Length;
		BinaryIo.WriteInt32(stream, dataLength);
		stream.Write(this.data, 0, dataLength);
		stream.Write(this.key, 0, this.key.Length);
		BinaryIo.WriteInt32(stream, this.checksum);
		int remainderLength = this.remainder.Length;
		stream.Write(this.remainder, 0, remainderLength);
	}
}

internal class RecordHeader
{
	private int rowCount;

	private int columnCount;

	private int flags;

	private int width;

	private int height;

	private int offset;

	private int length;

	private int marker;

	private string label;

	public int RowCount
	{
		get
		{
			return this.rowCount;
		}
		set
		{
			this.rowCount = value;
		}
	}

	public int ColumnCount
	{
		get
		{
			return this.columnCount;
		}
		set
		{
			this.columnCount = value;
		}
	}

	public int Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public int Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	public int Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	public int Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	public int Length
	{
		get
		{
			return this.length;
		}
		set
		{
			this.length = value;
		}
	}

	public int Marker
	{
		get
		{
			return this.marker;
		}
		set
		{
			this.marker = value;
		}
	}

	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			// Only the setter rejects null or empty text. Read assigns the field directly.
			if (value == null || value.Length == 0)
			{
				throw new System.ArgumentOutOfRangeException();
			}
			this.label = value;
		}
	}

	public RecordHeader()
	{
	}

	public RecordHeader(System.IO.Stream stream)
	{
		this.Read(stream);
	}

	/// <summary>
	/// The leading size counts only the bytes after the 4-byte prefix. Jumping to position+size+4
	/// at the end lands on the next record even when the stored record holds more bytes than are
	/// read here.
	/// </summary>
	public void Read(System.IO.Stream stream)
	{
		byte[] buffer = new byte[4];
		long position = stream.Position;
		int size = BinaryIo.ReadInt32(stream, buffer);
		this.rowCount = BinaryIo.ReadInt32(stream, buffer);
		this.columnCount = BinaryIo.ReadInt32(stream, buffer);
		this.flags = BinaryIo.ReadInt32(stream, buffer);
		this.width = BinaryIo.ReadInt32(stream, buffer);
		this.height = BinaryIo.ReadInt32(stream, buffer);
		this.offset = BinaryIo.ReadInt32(stream, buffer);
		this.length = BinaryIo.ReadInt32(stream, buffer);
		this.marker = BinaryIo.ReadInt32(stream, buffer);
		this.label = BinaryIo.ReadString(stream);
		stream.Position = position + size + 4L;
	}

	/// <summary>
	/// The stream must be seekable. Four bytes are skipped for the size, then the fields are
	/// written and the size is patched in afterwards. For example, eight ints take 32 bytes, so a
	/// label that BinaryIo writes in 10 bytes gives a size of 42.
	/// </summary>
	public void Write(System.IO.Stream stream)
	{
		long position = stream.Position;
		stream.Position += 4L;
		BinaryIo.WriteInt32(stream, this.rowCount);
		BinaryIo.WriteInt32(stream, this.columnCount);
		BinaryIo.WriteInt32(stream, this.flags);
		BinaryIo.WriteInt32(stream, this.width);
		BinaryIo.WriteInt32(stream, this.height);
		BinaryIo.WriteInt32(stream, this.offset);
		BinaryIo.WriteInt32(stream, this.length);
		BinaryIo.WriteInt32(stream, this.marker);
		BinaryIo.WriteString(stream, this.label);
		long endPosition = stream.Position;
		int size = (int)(endPosition - position) - 4;
		stream.Position = position;
		BinaryIo.WriteInt32(stream, size);
		stream.Position = endPosition;
	}
}

internal sealed class WorksheetHelper
{
	public static bool HasCellAt(MellaRio.Core.IInternalWorksheet worksheet, int row, int column)
	{
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = worksheet.CellRecords;
		return cellRecords.Contains(row, column);
	}

	/// <summary>
	/// Returns null when the worksheet has no cell records and create is false. Otherwise
	/// GetOrCreate receives the sheet's default print row height and the workbook version.
	/// </summary>
	public static RecordTableWriter FindCell(MellaRio.Core.IInternalWorksheet worksheet, int row, bool create)
	{
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = worksheet.CellRecords;
		if (cellRecords == null && !create)
		{
			return null;
		}
		MellaRio.ExcelVersion version = worksheet.Workbook.Version;
		return cellRecords.Table.GetOrCreate(row, worksheet.DefaultPrintRowHeight, create, version);
	}

	/// <summary>
	/// Takes a 1-based row and looks up the 0-based record without creating one, so a missing row
	/// yields null.
	/// </summary>
	[System.CLSCompliant(false)]
	public static ICloneableCell GetRow(MellaRio.Core.IInternalWorksheet worksheet, int row)
	{
		return WorksheetHelper.FindCell(worksheet, row - 1, false);
	}

	/// <summary>
	/// Widens the worksheet's first and last column to include the column, and int.MaxValue in
	/// either bound counts as unset. For example, with bounds 5..10, column 3 gives 3..10 and
	/// column 12 gives 5..12. The ushort cast keeps only the low 16 bits, so the column should be
	/// within 0..65535.
	/// </summary>
	public static void SetColumnRange(MellaRio.Core.IInternalWorksheet worksheet, int column)
	{
		int firstColumn = worksheet.FirstColumn;
		int lastColumn = worksheet.LastColumn;
		if (firstColumn > column || firstColumn == int.MaxValue)
		{
			worksheet.FirstColumn = (ushort)column;
		}
		if (lastColumn < column || lastColumn == int.MaxValue)
		{
			worksheet.LastColumn = (ushort)column;
		}
	}

	/// <summary>
	/// A negative bound means no rows yet. For example, an empty sheet with -1..-1 becomes 7..7 for
	/// row 7, and a later row 2 makes it 2..7.
	/// </summary>
	public static void SetRowRange(MellaRio.Core.IInternalWorksheet worksheet, int row)
	{
		int firstRow = worksheet.FirstRow;
		int lastRow = worksheet.LastRow;
		if (firstRow > row || firstRow < 0)
		{
			worksheet.FirstRow = row;
		}
		if (lastRow < row || lastRow < 0)
		{
			worksheet.LastRow = row;
		}
	}
}

/// <summary>
/// Gives the element and attribute names used for sparkline XML, so readers and writers share one
/// spelling.
/// </summary>
internal sealed class SparklineXmlNames
{
	public const string Uri = "uri";

	public const string SparklineGroups = "sparklineGroups";

	public const string SparklineGroup = "sparklineGroup";

	public const string Sparklines = "sparklines";

	public const string Sparkline = "sparkline";

	public const string ColorSeries = "colorSeries";

	public const string ColorNegative = "colorNegative";

	public const string ColorAxis = "colorAxis";

	public const string ColorMarkers = "colorMarkers";

	public const string ColorFirst = "colorFirst";

	public const string ColorLast = "colorLast";

	public const string ColorHigh = "colorHigh";

	public const string ColorLow = "colorLow";

	public const string ManualMax = "manualMax";

	public const string ManualMin = "manualMin";

	public const string LineWeight = "lineWeight";

	public const string Type = "type";

	public const string DateAxis = "dateAxis";

	public const string DisplayEmptyCellsAs = "displayEmptyCellsAs";

	public const string Markers = "markers";

	public const string High = "high";

	public const string Low = "low";

	public const string First = "first";

	public const string Last = "last";

	public const string Negative = "negative";

	public const string DisplayXAxis = "displayXAxis";

	public const string DisplayHidden = "displayHidden";

	public const string MaxAxisType = "maxAxisType";

	public const string MinAxisType = "minAxisType";

	public const string RightToLeft = "rightToLeft";
}

internal class PivotItemState
{
	private bool isVisible;

	private bool isSelected;

	private bool isExpanded;

	private bool isCalculated;

	private bool isHidden;

	private bool isDefault;

	private string caption;

	private bool isDirty;

	/// <summary>
	/// IsEnabled is the only flag that starts as true. The other flags start false and Caption
	/// starts null.
	/// </summary>
	private bool isEnabled = true;

	private MellaRio.PivotItemType itemType;

	public bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.isSelected = value;
		}
	}

	public bool IsExpanded
	{
		get
		{
			return this.isExpanded;
		}
		set
		{
			this.isExpanded = value;
		}
	}

	public bool IsCalculated
	{
		get
		{
			return this.isCalculated;
		}
		set
		{
			this.isCalculated = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}

	public bool IsDefault
	{
		get
		{
			return this.isDefault;
		}
		set
		{
			this.isDefault = value;
		}
	}

	public string Caption
	{
		get
		{
			return this.caption;
		}
		set
		{
			this.caption = value;
		}
	}

	public bool IsDirty
	{
		get
		{
			return this.isDirty;
		}
		set
		{
			this.isDirty = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	public MellaRio.PivotItemType ItemType
	{
		get
		{
			return this.itemType;
		}
		set
		{
			this.itemType = value;
		}
	}

	public PivotItemState()
	{
	}
}

[Serializable]
internal class SpreadsheetException2 : System.ApplicationException
{
	private MellaRio.Core.Spreadsheet.Exceptions.ExceptionType errorType;

	internal SpreadsheetException2(MellaRio.Core.Spreadsheet.Exceptions.ExceptionType errorType, string message) : base(message)
	{
		this.errorType = errorType;
	}

	internal SpreadsheetException2(MellaRio.Core.Spreadsheet.Exceptions.ExceptionType errorType, string message, System.Exception innerException) : base(message, innerException)
	{
		this.errorType = errorType;
	}

	/// <summary>
	/// Adds only the Message under the key returned by RecordTableEnumerator.b, and the error type
	/// is not stored in the info.
	/// </summary>
	internal virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
	{
		int a = 16;
		info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), this.Message);
	}

	public MellaRio.Core.Spreadsheet.Exceptions.ExceptionType ErrorType
	{
		get
		{
			return this.errorType;
		}
	}
}
