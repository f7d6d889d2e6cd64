/*
 * Builds jagged arrays of cell values over an inclusive row and column range of a worksheet, and
 * resolves a range reference either to a cached range or to one cell. Both grid builders fetch
 * each row's block from the sheet context, look up a cell per column and read it through
 * GetCellValue. Rows with no block and columns with no cell keep the array default.
 */
using System;

internal partial class FormulaEvaluator7
{
	private object BuildNumericGrid(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool ignoreErrors)
	{
		// Bounds are inclusive, so rows 3..5 give three rows.
		double[][] array = new double[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new double[lastColumn - firstColumn + 1];
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			Track track = sheet.Context().aecs().EnsureBlock(i);
			if (track == null)
			{
				continue;
			}
			for (int j = firstColumn; j <= lastColumn; j++)
			{
				Cell current = track.FindEventAtOrAfter(j);
				if (current == null)
				{
					continue;
				}
				object obj = GetCellValue(current);
				if (!ignoreErrors && obj is ErrorValue2)
				{
					return obj;
				}
				// Any value that is not a double, such as text or an error when errors are
				// ignored, is stored as 0.0.
				if (obj is double)
				{
					array[i - firstRow][j - firstColumn] = (double)obj;
				}
				else
				{
					array[i - firstRow][j - firstColumn] = 0.0;
				}
			}
		}
		return array;
	}

	internal object ResolveRangeValue(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		// A multi-row range met outside these cases is reduced to the formula cell's own row, so
		// rows 3..7 in column 2 seen from row 5 give the cell at row 5, column 2.
		if (node.Parent() == null || cell == null || cell.IsArray() || node.Parent().Name() != "" || firstRow == lastRow)
		{
			CachedRange cellRange = BuildRange(sheet.RowCount(), firstRow, firstColumn, lastRow, lastColumn, true, true, true);
			if (cellRange != null)
			{
				return cellRange.Tag;
			}
			return null;
		}
		// Only a single-column range can be reduced this way.
		if (firstColumn != lastColumn)
		{
			return ErrorValue2.Value;
		}
		if (cell.Row() < firstRow || cell.Row() > lastRow)
		{
			return ErrorValue2.Value;
		}
		return ResolveCellReference(node, sheet, cell, cell.Row(), firstColumn);
	}

	private object BuildValueGrid(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn)
	{
		int a = sheet.Context().Length;
		// A length of -1 collapses the range to the single row lastRow.
		if (a == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > a)
		{
			lastRow = a;
			// With rows 50..100 and a length of 40, lastRow falls to 40, then is reset to 50,
			// giving a one-row grid.
			if (firstRow > lastRow)
			{
				lastRow = firstRow;
			}
		}
		object[][] array = new object[lastRow - firstRow + 1][];
		for (int num = 0; num <= lastRow - firstRow; num++)
		{
			array[num] = new object[lastColumn - firstColumn + 1];
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			Track track = sheet.Context().aecs().EnsureBlock(i);
			if (track == null)
			{
				continue;
			}
			for (int j = firstColumn; j <= lastColumn; j++)
			{
				Cell current = track.FindEventAtOrAfter(j);
				if (current == null)
				{
					continue;
				}
				try
				{
					object obj = GetCellValue(current);
					array[i - firstRow][j - firstColumn] = obj;
				}
				catch (Exception ex)
				{
					if (ex is CriteriaException)
					{
						// An existing CriteriaException passes through unchanged; any other
						// exception is wrapped with the cell address and sheet name.
						throw (CriteriaException)ex;
					}
					throw new CriteriaException(StatusCode.CalculationError, ex.Message + "\t at cel: " + current.Address() + "\t in sheet: " + sheet.SheetName());
				}
			}
		}
		return array;
	}

	private object BuildValueGridWithFlag(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag)
	{
		// Forwards to EvaluateExpression with the flag and a final argument of false.
		return EvaluateExpression(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, flag, false);
	}
}
