/*
 * Wraps a CellReference as a formula operand that evaluates it, turns it into an area and writes
 * it out as text. Evaluate and GetElement read single cells through GetCellValue and ReadCell,
 * which pick the current sheet, another sheet of the workbook or an external workbook from the
 * address returned by GetSheetAddress. ToArea builds range objects for functions that take ranges
 * and stores them through the ParseContext area cache. AppendTo writes the reference in A1 or R1C1
 * style. The optional EvaluationContext2 given through SetStack changes which row and column
 * Evaluate uses and receives each result it computes.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Text;

class ReferenceFormula : ArrayBase
{
	public ReferenceFormula(CellReference iWorkbook)
	{
		this.iWorkbook = iWorkbook;
	}

	public CellReference Context
	{
		get { return this.iWorkbook; }
	}

	/// <summary>
	/// True only when the resolved address names a book whose index differs from the context's
	/// BookIndex.
	/// </summary>
	internal bool IsOtherRow(ParseContext accessor)
	{
		CellAddress rangeAddress = this.GetSheetAddress(accessor);
		return rangeAddress != null && rangeAddress.ColumnIndex != accessor.BookIndex();
	}

	public override NodeKind5 GetNodeKind()
	{
		return NodeKind5.Reference;
	}

	public override object GetValue()
	{
		return this.iWorkbook;
	}

	public override ValueKind2 GetValueKind(ParseContext accessor)
	{
		return ValueKind2.Reference;
	}

	public override byte GetTokenCode()
	{
		return 255;
	}

	/// <summary>
	/// Returns the EvaluationContext2 stored by SetStack, or null when none was set.
	/// </summary>
	public override EvaluationContext2 GetStack()
	{
		return this.arrayParams;
	}

	public override bool SetStack(EvaluationContext2 arrayParams)
	{
		this.arrayParams = arrayParams;
		return true;
	}

	/// <summary>
	/// A reference whose address has RowIndex different from SheetIndex spans several sheets and
	/// cannot yield one value, so it gives a reference error. With no stack set, the current row
	/// and column choose the cell. With a stack set, its stored value is returned unless it needs
	/// calculation, and a new result is written back to it.
	/// </summary>
	public override Operand Evaluate(ParseContext accessor)
	{
		CellAddress rangeAddress = this.GetSheetAddress(accessor);
		if (rangeAddress != null && rangeAddress.RowIndex != rangeAddress.SheetIndex)
		{
			return ErrorValue2.Reference;
		}
		if (this.arrayParams == null)
		{
			return this.GetCellValue(accessor, rangeAddress, accessor.CurrentRow, (int)accessor.CurrentColumn, true);
		}
		if (!this.arrayParams.NeedsCalculation(accessor))
		{
			return this.arrayParams.GetValue(accessor);
		}
		// An address-less reference read for a stack on another sheet must read that sheet, so an
		// address with both sheet indices equal to that sheet's index is built.
		if (rangeAddress == null && !object.ReferenceEquals(this.arrayParams.Row().Sheet(), accessor.Sheet))
		{
			int index = this.arrayParams.Row().Sheet().Index();
			rangeAddress = accessor.CreateAddress(index, index);
		}
		Operand result = this.GetCellValue(accessor, rangeAddress, this.arrayParams.RowIndex(), this.arrayParams.ColumnIndex(), true);
		// arrayParams is cleared while SetValue runs and restored afterwards, so an Evaluate on
		// this object reached during that call takes the no-stack path.
		EvaluationContext2 saved = this.arrayParams;
		this.arrayParams = null;
		saved.SetValue(result, accessor, true);
		this.arrayParams = saved;
		return result;
	}

	/// <summary>
	/// Reads the cell offset from the reference's top-left corner without recalculating it; for
	/// example offsets 1 and 2 from a reference starting at row 3, column 4 read row 4, column 6.
	/// </summary>
	public override Operand GetElement(int relativeShiftRowsIndex, int relativeShiftColumnsIndex, ParseContext accessor)
	{
		return this.ReadCell(accessor, this.GetSheetAddress(accessor), this.iWorkbook.FirstRow() + relativeShiftRowsIndex, this.iWorkbook.FirstColumn() + relativeShiftColumnsIndex, false);
	}

	/// <summary>
	/// Reduces the reference to one cell using the given row and column. A single cell always reads
	/// that cell. A one-row range keeps its own row and needs the given column to fall inside it; a
	/// range of several rows needs the given row inside, and its column is fixed when the range is
	/// one column wide. Example: for a one-row range over columns 1 to 3, column 2 reads that row
	/// at column 2, while column 5 gives a value error.
	/// </summary>
	private Operand GetCellValue(ParseContext accessor, CellAddress rangeAddress, int myFirstRow, int myFirstCol, bool allowArrays)
	{
		if (this.iWorkbook.FirstRow() == this.iWorkbook.LastRow())
		{
			if (this.iWorkbook.FirstColumn() == this.iWorkbook.LastColumn())
			{
				myFirstRow = this.iWorkbook.FirstRow();
				myFirstCol = this.iWorkbook.FirstColumn();
			}
			else if (this.iWorkbook.FirstColumn() > myFirstCol || this.iWorkbook.LastColumn() < myFirstCol)
			{
				return ErrorValue2.Value;
			}
			else
			{
				myFirstRow = this.iWorkbook.FirstRow();
			}
		}
		else
		{
			if (this.iWorkbook.FirstRow() > myFirstRow || this.iWorkbook.LastRow() < myFirstRow)
			{
				return ErrorValue2.Value;
			}
			if (this.iWorkbook.FirstColumn() == this.iWorkbook.LastColumn())
			{
				myFirstCol = this.iWorkbook.FirstColumn();
			}
			else if (this.iWorkbook.FirstColumn() > myFirstCol || this.iWorkbook.LastColumn() < myFirstCol)
			{
				return ErrorValue2.Value;
			}
		}
		return this.ReadCell(accessor, rangeAddress, myFirstRow, myFirstCol, allowArrays);
	}

	/// <summary>
	/// Chooses the source from the address: null means the context's sheet, a different ColumnIndex
	/// means an external book, and a RowIndex below the workbook's sheet count means that sheet.
	/// Any other address gives a reference error. allowArrays selects EvaluateCell, which may
	/// recalculate, instead of a plain read.
	/// </summary>
	private Operand ReadCell(ParseContext accessor, CellAddress rangeAddress, int row, int column, bool allowArrays)
	{
		EvaluationContext2 cell;
		if (rangeAddress == null)
		{
			cell = accessor.Sheet.Cells().GetCell(row, column);
		}
		else if (rangeAddress.ColumnIndex != accessor.BookIndex())
		{
			return CellValueEvaluator.GetValue(OffsetResolver.GetExternalCell(accessor.Workbook(), rangeAddress.ColumnIndex, rangeAddress.RowIndex, row, column), accessor);
		}
		else if (rangeAddress.RowIndex < accessor.Workbook().Count)
		{
			cell = accessor.Workbook().GetSheet(rangeAddress.RowIndex).Cells().GetCell(row, column);
		}
		else
		{
			return ErrorValue2.Reference;
		}
		if (allowArrays)
		{
			return this.EvaluateCell(cell, accessor);
		}
		return CellValueEvaluator.GetValue(cell, accessor);
	}

	/// <summary>
	/// A missing cell gives null rather than an error value. A formula cell is recalculated first
	/// only when recalculation is enabled and the cell reports that it needs it.
	/// </summary>
	private Operand EvaluateCell(EvaluationContext2 cell, ParseContext accessor)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.HasFormula() && accessor.Recalculate && cell.NeedsCalculation(accessor))
		{
			CellValueEvaluator.Calculate(cell, accessor);
		}
		return cell.GetValue(accessor);
	}

	/// <summary>
	/// When both sheet indices equal 65534 and the workbook reference entry at ColumnIndex is of
	/// kind SelfReference, null is returned instead, so callers treat the reference as pointing at
	/// the current sheet.
	/// </summary>
	private CellAddress GetSheetAddress(ParseContext accessor)
	{
		CellAddress rangeAddress = this.iWorkbook.GetAddress();
		if (rangeAddress != null && rangeAddress.RowIndex == 65534 && rangeAddress.SheetIndex == 65534
			&& accessor.Workbook().References().GetReference(rangeAddress.ColumnIndex).Kind() == RecordKind.SelfReference)
		{
			rangeAddress = null;
		}
		return rangeAddress;
	}

	/// <summary>
	/// True when the address is in this book but RowIndex is not below the sheet count, meaning the
	/// sheet does not exist.
	/// </summary>
	internal bool IsInSheet(CellAddress rangeAddress, ParseContext accessor)
	{
		return rangeAddress != null && rangeAddress.ColumnIndex == accessor.BookIndex() && rangeAddress.RowIndex >= accessor.Workbook().Count;
	}

	public override Operand Simplify(ParseContext accessor)
	{
		if (this.IsInSheet(this.GetSheetAddress(accessor), accessor))
		{
			return ErrorValue2.Reference;
		}
		return this;
	}

	/// <summary>
	/// A reference to a missing sheet becomes a reference error. When a reference is wanted, the
	/// reference is returned, copied with the resolved address if GetSheetAddress replaced it. A
	/// single cell becomes its value. Larger ranges are looked up in the area cache first, keyed by
	/// the reference and the address, with a null address replaced by DefaultAddress.
	/// </summary>
	public override AreaTag ToArea(ParseContext sheetAccessor, ValueKind2 desiredClass)
	{
		CellAddress address = this.GetSheetAddress(sheetAccessor);
		if (this.IsInSheet(address, sheetAccessor))
		{
			return new EmptyResult((Operand)ErrorValue2.Reference);
		}
		if (desiredClass == ValueKind2.Reference)
		{
			CellReference refPtg2D = this.iWorkbook;
			if (!object.ReferenceEquals(address, this.iWorkbook.GetAddress()))
			{
				refPtg2D = new CellReference(this.iWorkbook);
				refPtg2D.SetAddress(address);
			}
			return new ErrorWrapper(refPtg2D);
		}
		if (this.iWorkbook.IsSingleCell())
		{
			Operand tokenValue;
			if (address == null || object.ReferenceEquals(address, sheetAccessor.DefaultAddress))
			{
				tokenValue = CellValueEvaluator.GetValue(sheetAccessor.Sheet.Cells().GetCell(this.iWorkbook.FirstRow(), this.iWorkbook.FirstColumn()), sheetAccessor);
			}
			else if (address.ColumnIndex != sheetAccessor.BookIndex())
			{
				tokenValue = CellValueEvaluator.GetValue(OffsetResolver.GetExternalCell(sheetAccessor.Workbook(), address.ColumnIndex, address.RowIndex, this.iWorkbook.FirstRow(), this.iWorkbook.FirstColumn()), sheetAccessor);
			}
			else
			{
				tokenValue = CellValueEvaluator.GetValue(sheetAccessor.Workbook().GetSheet(address.RowIndex).Cells().GetCell(this.iWorkbook.FirstRow(), this.iWorkbook.FirstColumn()), sheetAccessor);
			}
			return new EmptyResult(tokenValue, NodeKind5.Reference);
		}
		if (address == null)
		{
			address = sheetAccessor.DefaultAddress;
		}
		AreaTag ptg = sheetAccessor.GetCachedArea(this.iWorkbook, address);
		if (ptg != null)
		{
			return ptg;
		}
		if (object.ReferenceEquals(address, sheetAccessor.DefaultAddress))
		{
			ptg = this.CreateArea(sheetAccessor, sheetAccessor.Sheet.Cells());
			sheetAccessor.SetCachedArea(this.iWorkbook, address, ptg);
			return ptg;
		}
		// Ranges in an external book become a CellRange over the context and reference, not an
		// area built from sheet cells.
		if (address.ColumnIndex != sheetAccessor.BookIndex())
		{
			ptg = new CellRange(sheetAccessor, this.iWorkbook);
			sheetAccessor.SetCachedArea(this.iWorkbook, address, null);
			return ptg;
		}
		Workbook2 referenceManager = sheetAccessor.Workbook();
		if (address.RowIndex == address.SheetIndex)
		{
			ptg = this.CreateArea(sheetAccessor, referenceManager.GetSheet(address.RowIndex).Cells());
		}
		else
		{
			// One area per sheet in the range: for RowIndex 2 and SheetIndex 4 the array holds 3
			// areas, for sheets 2, 3 and 4.
			AreaTag[] ptgs = new AreaTag[address.SheetIndex - address.RowIndex + 1];
			for (int num = 0; num < ptgs.Length; num++)
			{
				ptgs[num] = this.CreateArea(sheetAccessor, referenceManager.GetSheet(address.RowIndex + num).Cells());
			}
			ptg = new ArrayPart(ptgs, this.iWorkbook.RowCount(), this.iWorkbook.ColumnCount());
		}
		sheetAccessor.SetCachedArea(this.iWorkbook, address, ptg);
		return ptg;
	}

	/// <summary>
	/// A range of several rows gets an ExpressionPart over the whole rectangle. A one-row range
	/// reads the row itself: a missing row becomes an empty part as wide as the reference, and an
	/// existing row becomes a cursor over its columns.
	/// </summary>
	private AreaTag CreateArea(ParseContext sheetAccessor, Worksheet2 references)
	{
		if (this.iWorkbook.RowCount() != 1)
		{
			return new ExpressionPart(sheetAccessor, references, this.iWorkbook.FirstRow(), this.iWorkbook.FirstColumn(), this.iWorkbook.LastRow(), this.iWorkbook.LastColumn());
		}
		Row2 readOnlyValue = references.GetRow(this.iWorkbook.FirstRow());
		if (readOnlyValue == null)
		{
			return new EmptyPart((Operand[])null, false, 0, this.iWorkbook.ColumnCount(), 0, 1, NodeKind5.Reference);
		}
		return new CellRangeCursor(sheetAccessor, readOnlyValue, this.iWorkbook.FirstColumn(), this.iWorkbook.LastColumn());
	}

	/// <summary>
	/// Writes the sheet prefix and '!' when the reference has an address. With a context, a range
	/// spanning columns 0 to MaxColumn is written as rows only and one spanning rows 0 to MaxRow as
	/// columns only. Otherwise the style flag picks R1C1 or A1 text. Without a context the A1 form
	/// is always used. Example: rows 0 to 2 across all columns with the first row absolute give
	/// "$1:3".
	/// </summary>
	public override void AppendTo(StringBuilder sb, ParseContext accessor)
	{
		CellReference reference = this.iWorkbook;
		if (reference.GetAddress() != null)
		{
			if (accessor == null)
			{
				NameUtil.AppendSheetName(reference.GetAddress(), sb);
			}
			else
			{
				NameUtil.AppendSheetName(accessor, reference.GetAddress(), sb);
			}
			sb.Append('!');
		}
		if (accessor != null)
		{
			if (reference.FirstColumn() == 0 && reference.IsFirstColumnAbsolute() == reference.IsLastColumnAbsolute() && reference.LastColumn() == accessor.MaxColumn())
			{
				if (accessor.IsA1Style)
				{
					if (reference.IsFirstRowAbsolute())
					{
						sb.Append('$');
					}
					sb.Append(reference.FirstRow() + 1);
					sb.Append(':');
					if (reference.IsLastRowAbsolute())
					{
						sb.Append('$');
					}
					sb.Append(reference.LastRow() + 1);
				}
				else
				{
					sb.Append('R');
					AppendR1C1Part(sb, reference.IsFirstRowAbsolute(), reference.FirstRow(), accessor.CurrentRow);
					sb.Append(CellsColor.b("", 11));
					AppendR1C1Part(sb, reference.IsLastRowAbsolute(), reference.LastRow(), accessor.CurrentRow);
				}
				return;
			}
			if (reference.FirstRow() == 0 && reference.IsFirstRowAbsolute() == reference.IsLastRowAbsolute() && reference.LastRow() == accessor.MaxRow())
			{
				if (accessor.IsA1Style)
				{
					if (reference.IsFirstColumnAbsolute())
					{
						sb.Append('$');
					}
					sb.Append(DateConverter.ToColumnName(reference.FirstColumn()));
					sb.Append(':');
					if (reference.IsLastColumnAbsolute())
					{
						sb.Append('$');
					}
					sb.Append(DateConverter.ToColumnName(reference.LastColumn()));
				}
				else
				{
					sb.Append('C');
					AppendR1C1Part(sb, reference.IsFirstColumnAbsolute(), reference.FirstColumn(), (int)accessor.CurrentColumn);
					sb.Append(CellsColor.b("", 11));
					AppendR1C1Part(sb, reference.IsLastColumnAbsolute(), reference.LastColumn(), (int)accessor.CurrentColumn);
				}
				return;
			}
			if (!accessor.IsA1Style)
			{
				sb.Append('R');
				AppendR1C1Part(sb, reference.IsFirstRowAbsolute(), reference.FirstRow(), accessor.CurrentRow);
				sb.Append('C');
				AppendR1C1Part(sb, reference.IsFirstColumnAbsolute(), reference.FirstColumn(), (int)accessor.CurrentColumn);
				// A single cell, not flagged as an area, stops after its first corner; every other
				// case goes on to write the second corner.
				if (!reference.IsArea() && reference.FirstRow() == reference.LastRow() && reference.FirstColumn() == reference.LastColumn())
				{
					return;
				}
				sb.Append(CellsColor.b("", 11));
				AppendR1C1Part(sb, reference.IsLastRowAbsolute(), reference.LastRow(), accessor.CurrentRow);
				sb.Append('C');
				AppendR1C1Part(sb, reference.IsLastColumnAbsolute(), reference.LastColumn(), (int)accessor.CurrentColumn);
				return;
			}
		}
		if (reference.IsFirstColumnAbsolute())
		{
			sb.Append('$');
		}
		sb.Append(DateConverter.ToColumnName(reference.FirstColumn()));
		if (reference.IsFirstRowAbsolute())
		{
			sb.Append('$');
		}
		sb.Append(reference.FirstRow() + 1);
		if (!reference.IsArea() && reference.FirstRow() == reference.LastRow() && reference.FirstColumn() == reference.LastColumn())
		{
			return;
		}
		sb.Append(':');
		if (reference.IsLastColumnAbsolute())
		{
			sb.Append('$');
		}
		sb.Append(DateConverter.ToColumnName(reference.LastColumn()));
		if (reference.IsLastRowAbsolute())
		{
			sb.Append('$');
		}
		sb.Append(reference.LastRow() + 1);
	}

	/// <summary>
	/// An absolute part is written 1-based, so index 5 gives "6". A relative part is written as the
	/// bracketed offset from the origin, so index 5 with origin 3 gives "[2]".
	/// </summary>
	private static void AppendR1C1Part(StringBuilder sb, bool isAbsolute, int index, int origin)
	{
		if (isAbsolute)
		{
			sb.Append(index + 1);
		}
		else
		{
			sb.Append('[');
			sb.Append(index - origin);
			sb.Append(']');
		}
	}

	/// <summary>
	/// The wrapped cell reference, which supplies the bounds, the absolute flags and the sheet
	/// address.
	/// </summary>
	private CellReference iWorkbook;
	/// <summary>
	/// Optional context set by SetStack; while set, Evaluate takes its row and column from it and
	/// stores each computed result in it.
	/// </summary>
	private EvaluationContext2 arrayParams;
}
