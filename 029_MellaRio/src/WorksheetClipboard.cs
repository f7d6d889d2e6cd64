/*
 * Copies worksheet cells to the Windows Forms clipboard as delimited text, and builds a new
 * workbook from such text on paste. AppendRange walks a range row by row into a shared text
 * buffer. The ObtainCurrentWorksheetGrids and ObtainValidXlGrids overloads then either return or
 * fill a DataObject with that buffer under the configured data format. On paste,
 * EncompassHandWorkbook accepts the data as a string or as a MemoryStream, creates a one-sheet
 * workbook and parses the text into it. The data format and both separators are set in the
 * constructor and can be replaced through the setters.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

internal class WorksheetClipboard : ClipboardCopier
{
	/// <summary>
	/// Output buffer reused across copies. AppendRange clears it first, so it only ever holds the
	/// latest range.
	/// </summary>
	private StringBuilder text;

	/// <summary>
	/// Written between the cells of one row when copying, and read as a cell boundary that moves
	/// one column right when pasting.
	/// </summary>
	private string rowSeparator;

	/// <summary>
	/// Written after every row, including the last one, and read when pasting as the end of a row.
	/// </summary>
	private string columnSeparator;

	public WorksheetClipboard()
		: this(null)
	{
	}

	public WorksheetClipboard(IWorksheet worksheet)
		: this(worksheet, null)
	{
	}

	public WorksheetClipboard(IWorksheet worksheet, ClipboardCopier parent)
		: base(worksheet, parent)
	{
		int num = 8;
		text = new StringBuilder();
		rowSeparator = RecordTableEnumerator.b("", num);
		columnSeparator = RecordTableEnumerator.b("", num);
		SetDataFormat(RecordTableEnumerator.b("", num));
	}

	public override IDataObject ObtainCurrentWorksheetGrids()
	{
		DoFormating();
		return new DataObject(DataFormat(), text.ToString());
	}

	public override IDataObject ObtainValidXlGrids(IXLSRange range)
	{
		AppendRange(range);
		return new DataObject(DataFormat(), text.ToString());
	}

	protected virtual void DoFormating()
	{
		IXLSRange allocatedRange = InternalWorksheet().AllocatedRange;
		AppendRange(allocatedRange);
	}

	/// <summary>
	/// Only cells present in CellRecords contribute a value. An absent cell leaves an empty field,
	/// but its separator is still written, so columns stay aligned. For example, a 1×3 range where
	/// only the middle cell exists gives: RowSeparator, value, RowSeparator, ColumnSeparator.
	/// </summary>
	protected virtual void AppendRange(IXLSRange range)
	{
		text.Length = 0;
		int column = range.Column;
		int lastColumn = range.LastColumn;
		int lastRow = range.LastRow;
		// The cast requires the worksheet to be an XlsWorksheet, because CellRecords is read from
		// it.
		XlsWorksheet xlsWorksheet = (XlsWorksheet)InternalWorksheet();
		XlsCellRecordCollection cellRecords = xlsWorksheet.CellRecords;
		for (int row = range.Row; row <= lastRow; row++)
		{
			for (int i = column; i <= lastColumn; i++)
			{
				if (cellRecords.Contains(row, i))
				{
					text.Append(InternalWorksheet().AllocatedRange[row, i].Value);
				}
				if (i != lastColumn)
				{
					text.Append(RowSeparator());
				}
			}
			text.Append(ColumnSeparator());
		}
	}

	/// <summary>
	/// Returns null rather than throwing when the data object is null, lacks the format, or holds
	/// neither a string nor a MemoryStream.
	/// </summary>
	protected override IWorkbook EncompassHandWorkbook(IDataObject dataObject, IWorkbooks workbooks)
	{
		if (dataObject == null)
		{
			return null;
		}
		if (!dataObject.GetDataPresent(DataFormat()))
		{
			return null;
		}
		object objectContainingGrids = dataObject.GetData(DataFormat());
		if (objectContainingGrids is string)
		{
			return EncompassHandWorkbook((string)objectContainingGrids, workbooks);
		}
		if (objectContainingGrids is MemoryStream)
		{
			return EncompassHandWorkbook((MemoryStream)objectContainingGrids, workbooks);
		}
		return null;
	}

	protected override void ObtainCurrentWorksheetGrids(IDataObject dataObject)
	{
		DoFormating();
		dataObject.SetData(DataFormat(), text.ToString());
	}

	protected override void ObtainValidXlGrids(IDataObject dataObject, IXLSRange range)
	{
		AppendRange(range);
		dataObject.SetData(DataFormat(), text.ToString());
	}

	/// <summary>
	/// A null or empty string throws, and so do null workbooks. Otherwise the text fills the first
	/// sheet of a newly created one-sheet workbook.
	/// </summary>
	private IWorkbook EncompassHandWorkbook(string content, IWorkbooks workbooks)
	{
		int key = 3;
		if (content == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (content.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		if (workbooks == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		IWorkbook workBook = workbooks.Create(1);
		IWorksheet worksheet = workBook.Worksheets[0];
		EncompassHandWorksheet(worksheet, content);
		return workBook;
	}

	private IWorkbook EncompassHandWorkbook(MemoryStream stream, IWorkbooks workbooks)
	{
		int key = 6;
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (workbooks == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// The stream's whole buffer is decoded as UTF-16 little-endian.
		string content = Encoding.Unicode.GetString(stream.ToArray());
		return EncompassHandWorkbook(content, workbooks);
	}

	/// <summary>
	/// Scans the content once, starting at row 1, column 1, and writes the text before each
	/// separator into the current cell. For example, "a", RowSeparator, "b", ColumnSeparator puts
	/// "a" in (1,1) and "b" in (1,2), then moves to row 2 at column 1. A quoted run is skipped
	/// whole, so separators inside it are not split on, and its quotes stay in the value.
	/// </summary>
	private void EncompassHandWorksheet(IWorksheet worksheet, string content)
	{
		int key = 11;
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		int position = 0;
		int column = 1;
		int row = 1;
		int start = 0;
		// The last positions where a whole separator still fits; testing them first keeps
		// Substring inside the string.
		int lastRowSeparatorStart = content.Length - RowSeparator().Length;
		int lastColumnSeparatorStart = content.Length - ColumnSeparator().Length;
		while (position < content.Length)
		{
			if (content[position] == '"' || content[position] == '\'')
			{
				position = SkipQuoted(content, position);
			}
			else if (position <= lastRowSeparatorStart && content.Substring(position, RowSeparator().Length) == RowSeparator())
			{
				worksheet.AllocatedRange[row, column].Value = content.Substring(start, position - start);
				start = position + RowSeparator().Length;
				position = start;
				column++;
			}
			else if (position <= lastColumnSeparatorStart && content.Substring(position, ColumnSeparator().Length) == ColumnSeparator())
			{
				worksheet.AllocatedRange[row, column].Value = content.Substring(start, position - start);
				start = position + ColumnSeparator().Length;
				position = start;
				row++;
				column = 1;
			}
			else
			{
				position++;
			}
		}
	}

	/// <summary>
	/// Returns the index just past the next quote of the same kind. An unmatched quote only steps
	/// past itself, so scanning carries on from the next character.
	/// </summary>
	private int SkipQuoted(string content, int start)
	{
		int end = content.IndexOf(content[start], start + 1);
		if (end < 0)
		{
			return start + 1;
		}
		return end + 1;
	}

	public string RowSeparator()
	{
		return rowSeparator;
	}

	public void SetRowSeparator(string separator)
	{
		rowSeparator = separator;
	}

	public string ColumnSeparator()
	{
		return columnSeparator;
	}

	public void SetColumnSeparator(string separator)
	{
		columnSeparator = separator;
	}
}
