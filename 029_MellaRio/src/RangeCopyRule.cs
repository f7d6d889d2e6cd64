/*
 * Parses a cell-copy instruction of the form copy:start[:end][:copy] into a cloned token that
 * holds a source rectangle. Apply later copies that rectangle to a spot shifted by how far the
 * current cell lies from the origin. Parse must run first, because Apply reads the start, end and
 * HasStyleSuffix values it sets.
 */
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

[Processor]
internal class RangeCopyRule : R1C1Reference
{
	private const string CopyKeyword = "copy";

	private const CopyRangeOptions DefaultCopyOptions = CopyRangeOptions.UpdateFormulas | CopyRangeOptions.UpdateMerges;

	private int endRow;

	private int endColumn;

	private bool endRowIsAbsolute;

	private bool endColumnIsAbsolute;

	public RangeCopyRule()
	{
	}

	public override FormulaToken3 Parse(string text)
	{
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return null;
		}
		string[] parts = text.Split(':');
		int count = parts.Length;
		if (parts[0].ToLower() != CopyKeyword)
		{
			return null;
		}
		// A trailing copy keyword is taken as the suffix and removed from the count, so it is
		// never parsed as a reference.
		if (count > 1)
		{
			HasStyleSuffix = parts[count - 1].ToLower() == CopyKeyword;
			if (HasStyleSuffix)
			{
				count--;
			}
		}
		int index = 1;
		if (index < count)
		{
			if (!TryParseReference(parts[index], out RowValue, out ColumnValue, out RowIsAbsolute, out ColumnIsAbsolute))
			{
				return null;
			}
			index++;
		}
		// The third part, when present, is the end corner, and any parts after it are ignored.
		if (index < count)
		{
			if (TryParseReference(parts[index], out endRow, out endColumn, out endRowIsAbsolute, out endColumnIsAbsolute))
			{
				return (FormulaToken3)Clone();
			}
			return null;
		}
		// With one reference the range is that single cell; with none, the current start values
		// are reused as the end.
		endRow = RowValue;
		endColumn = ColumnValue;
		endRowIsAbsolute = RowIsAbsolute;
		endColumnIsAbsolute = ColumnIsAbsolute;
		return (FormulaToken3)Clone();
	}

	public override void Apply(IWorksheet sheet, Point origin, ref int row, ref int column, IList<long> cellKeys, DataMarker marker)
	{
		// For example, origin (2,3) with row 5 and column 3 gives a shift of (3,0), so the copy
		// lands three rows below the source.
		int rowShift = row - origin.X;
		int columnShift = column - origin.Y;
		Point source = ResolveCell(origin, marker.Workbook);
		Point sourceEnd = R1C1Reference.ResolveCell(origin, endRow, endColumn, endRowIsAbsolute, endColumnIsAbsolute, marker.Workbook);
		Point destination = source;
		destination.Offset(rowShift, columnShift);
		XlsWorksheet xlsWorksheet = (XlsWorksheet)sheet;
		IXLSRange dest = sheet.AllocatedRange[destination.X, destination.Y];
		IXLSRange src = sheet.AllocatedRange[source.X, source.Y, sourceEnd.X, sourceEnd.Y];
		// The suffix limits the copy to updating formulas and merges; without it every copy option
		// is used.
		CopyRangeOptions copyOptions = HasStyleSuffix ? DefaultCopyOptions : CopyRangeOptions.All;
		xlsWorksheet.CopyRange(dest, src, copyOptions);
	}

	public override int GetPriority()
	{
		return base.GetPriority() + 1;
	}

	public override bool IsRangeRule()
	{
		return true;
	}
}
