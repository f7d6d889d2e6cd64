/*
 * Copies arrays, grids and lists of values into a sheet's cells, starting at a given row and
 * column. Each method first calls EnsureEditable on the workbook owner, and most then reject a
 * start outside rows 0–1048575 or columns 0–16383. They clip the block so it stops at the last row
 * or column, then write each element through GetCellAtWithFlag with a setter that matches the
 * element type. For one-dimensional input, a transpose flag chooses between running down a column
 * or across a row. The styled grid writer instead fetches each row's Track once, finds or inserts
 * the cells in it, and applies an optional per-cell style.
 */
using System;
using System.Collections;

internal partial class SheetDataWriter : IEnumerable
{
	public void WriteObjectGridWithStyles(object[,] values, object[,] styles, int iRow, int iCol, bool preserveTypes)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0 || iRow > 1048575)
		{
			throw new ArgumentException("iRow");
		}
		if (iCol < 0 || iCol > 16383)
		{
			throw new ArgumentException("iCol");
		}
		// GetUpperBound returns the last index, so the loops below are inclusive, and the clip
		// keeps iRow + upperBound at most 1048575. Example: a 5-row input at iRow 1048573 has
		// upperBound 4, which is clipped to 2, so rows 1048573–1048575 are written and the
		// remaining input rows are dropped.
		int upperBound = values.GetUpperBound(0);
		int upperBound2 = values.GetUpperBound(1);
		if (upperBound + iRow > 1048575)
		{
			upperBound = 1048575 - iRow;
		}
		if (upperBound2 + iCol > 16383)
		{
			upperBound2 = 16383 - iCol;
		}
		for (int i = 0; i <= upperBound; i++)
		{
			// The row's Track is looked up once per input row and reused for every column in that
			// row.
			Track track = GetCellStore().GetTrack(i + iRow, false, false);
			for (int j = 0; j <= upperBound2; j++)
			{
				Cell3 cell = track.FindOrInsert(iCol + j, false, true);
				// Non-string values go to SetObject, while strings take one of the text setters;
				// preserveTypes reaches only the SetTextWithFlag path.
				if (!(values[i, j] is string text))
				{
					cell.SetObject(values[i, j]);
				}
				else if (!text.StartsWith(""))
				{
					cell.SetTextWithFlag(text, preserveTypes);
				}
				else
				{
					cell.SetText(text);
				}
				// Passing null for styles skips styling. When styles is given, it is indexed with
				// the same i and j, so it must cover every written index, and each non-null entry
				// must be a SheetShape or the cast throws.
				if (styles != null && styles[i, j] != null)
				{
					cell.UpdateCells((SheetShape)styles[i, j]);
				}
			}
		}
	}

	public void WriteObjectVector(object[] values, int iRow, int iCol, bool transpose)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0 || iRow > 1048575)
		{
			throw new ArgumentException("iRow");
		}
		if (iCol < 0 || iCol > 16383)
		{
			throw new ArgumentException("iCol");
		}
		// Example: 10 values at iRow 1048570 sum to 1048580, which is over the limit, so num
		// becomes 6 and rows 1048570–1048575 are filled.
		int num = values.Length;
		// When transpose is true, values run down column iCol; when false, they run along row
		// iRow.
		if (transpose)
		{
			if (iRow + num > 1048575)
			{
				num = 1048575 - iRow + 1;
			}
			for (int i = 0; i < num; i++)
			{
				GetCellAtWithFlag(iRow + i, iCol, false).SetObject(values[i]);
			}
		}
		else
		{
			if (iCol + num > 16383)
			{
				num = 16383 - iCol + 1;
			}
			for (int j = 0; j < num; j++)
			{
				GetCellAtWithFlag(iRow, iCol + j, false).SetObject(values[j]);
			}
		}
	}

	public void WriteArrayListValues(ArrayList values, int iRow, int iCol, bool transpose)
	{
		SpreadsheetUtilities.ValidateCellCoordinates(iRow, iCol);
		Workbook.GetOwner().EnsureEditable();
		// ArrayList elements are read by index and handed to SetObject, so any element type is
		// accepted.
		int num = values.Count;
		if (transpose)
		{
			if (iRow + num > 1048575)
			{
				num = 1048575 - iRow + 1;
			}
			for (int i = 0; i < num; i++)
			{
				GetCellAtWithFlag(iRow + i, iCol, false).SetObject(values[i]);
			}
		}
		else
		{
			if (iCol + num > 16383)
			{
				num = 16383 - iCol + 1;
			}
			for (int j = 0; j < num; j++)
			{
				GetCellAtWithFlag(iRow, iCol + j, false).SetObject(values[j]);
			}
		}
	}

	public void WriteObjectArrayWithStride(object[] values, int iRow, int iCol, bool transpose, int iOffset)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0)
		{
			throw new ArgumentException();
		}
		if (iOffset < 0)
		{
			throw new ArgumentException();
		}
		// Element i lands at the start plus i*(iOffset+1). With iOffset 0 the cells are adjacent;
		// with iOffset 2 and iRow 10, elements go to rows 10, 13 and 16. The loop returns at the
		// first position past the sheet edge, so later elements are not written.
		int num = values.Length;
		if (transpose)
		{
			for (int i = 0; i < num; i++)
			{
				int iRow2 = iRow + i * (iOffset + 1);
				if (iRow2 > 1048575)
				{
					return;
				}
				GetCellAtWithFlag(iRow2, iCol, false).SetObject(values[i]);
			}
		}
		else
		{
			for (int j = 0; j < num; j++)
			{
				int iCol2 = iCol + j * (iOffset + 1);
				if (iCol2 > 16383)
				{
					return;
				}
				GetCellAtWithFlag(iRow, iCol2, false).SetObject(values[j]);
			}
		}
	}

	public void WriteStringGrid(string[,] values, int iRow, int iCol)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0 || iRow > 1048575)
		{
			throw new ArgumentException("iRow");
		}
		if (iCol < 0 || iCol > 16383)
		{
			throw new ArgumentException("iCol");
		}
		// Clipping matches the object grid, but each element is stored through SetStringValue.
		int upperBound = values.GetUpperBound(0);
		int upperBound2 = values.GetUpperBound(1);
		if (upperBound + iRow > 1048575)
		{
			upperBound = 1048575 - iRow;
		}
		if (upperBound2 + iCol > 16383)
		{
			upperBound2 = 16383 - iCol;
		}
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j <= upperBound2; j++)
			{
				GetCellAtWithFlag(iRow + i, iCol + j, false).SetStringValue(values[i, j]);
			}
		}
	}

	public void WriteStringRow(string[] values, int iRow, int iCol, bool transpose)
	{
		Workbook.GetOwner().EnsureEditable();
		// The count is clipped as in the other vector writers, and each element is stored with
		// SetText.
		int num = values.Length;
		if (transpose)
		{
			if (iRow + num > 1048575)
			{
				num = 1048575 - iRow + 1;
			}
			for (int i = 0; i < num; i++)
			{
				GetCellAtWithFlag(iRow + i, iCol, false).SetText(values[i]);
			}
		}
		else
		{
			if (iCol + num > 16383)
			{
				num = 16383 - iCol + 1;
			}
			for (int j = 0; j < num; j++)
			{
				GetCellAtWithFlag(iRow, iCol + j, false).SetText(values[j]);
			}
		}
	}

	public void WriteStringVector(string[] values, int iRow, int iCol, bool transpose)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0 || iRow > 1048575)
		{
			throw new ArgumentException("iRow");
		}
		if (iCol < 0 || iCol > 16383)
		{
			throw new ArgumentException("iCol");
		}
		// Same layout as WriteObjectVector, but elements are stored through SetStringValue.
		int num = values.Length;
		if (transpose)
		{
			if (iRow + num > 1048575)
			{
				num = 1048575 - iRow + 1;
			}
			for (int i = 0; i < num; i++)
			{
				GetCellAtWithFlag(iRow + i, iCol, false).SetStringValue(values[i]);
			}
		}
		else
		{
			if (iCol + num > 16383)
			{
				num = 16383 - iCol + 1;
			}
			for (int j = 0; j < num; j++)
			{
				GetCellAtWithFlag(iRow, iCol + j, false).SetStringValue(values[j]);
			}
		}
	}

	public void WriteIntGrid(int[,] values, int iRow, int iCol)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0 || iRow > 1048575)
		{
			throw new ArgumentException("iRow");
		}
		if (iCol < 0 || iCol > 16383)
		{
			throw new ArgumentException("iCol");
		}
		// Same clipping as the other grids, with each element stored through SetInt.
		int upperBound = values.GetUpperBound(0);
		int upperBound2 = values.GetUpperBound(1);
		if (upperBound + iRow > 1048575)
		{
			upperBound = 1048575 - iRow;
		}
		if (upperBound2 + iCol > 16383)
		{
			upperBound2 = 16383 - iCol;
		}
		for (int i = 0; i <= upperBound; i++)
		{
			for (int j = 0; j <= upperBound2; j++)
			{
				GetCellAtWithFlag(iRow + i, iCol + j, false).SetInt(values[i, j]);
			}
		}
	}

	public void WriteIntVector(int[] values, int iRow, int iCol, bool transpose)
	{
		Workbook.GetOwner().EnsureEditable();
		if (iRow < 0 || iRow > 1048575)
		{
			throw new ArgumentException("iRow");
		}
		if (iCol < 0 || iCol > 16383)
		{
			throw new ArgumentException("iCol");
		}
		// Same vector logic as WriteObjectVector, with each element stored through SetInt.
		int num = values.Length;
		if (transpose)
		{
			if (iRow + num > 1048575)
			{
				num = 1048575 - iRow + 1;
			}
			for (int i = 0; i < num; i++)
			{
				GetCellAtWithFlag(iRow + i, iCol, false).SetInt(values[i]);
			}
		}
		else
		{
			if (iCol + num > 16383)
			{
				num = 16383 - iCol + 1;
			}
			for (int j = 0; j < num; j++)
			{
				GetCellAtWithFlag(iRow, iCol + j, false).SetInt(values[j]);
			}
		}
	}
}
