/*
 * Keeps DrawingShape items that map one-to-one onto the rows or columns of a parsed cell range
 * reference. Populate parses the reference, checks its length against a one-dimensional
 * RangeBounds, creates that many shapes, names them, then positions them with ApplyRange.
 * InsertText renames the existing shapes from a new reference, and CountMatching and
 * RemoveMatching drop shapes that report true when rows or columns shift.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal class RangeCollection3 : CollectionBase
{
	private SheetContext2 owner;

	internal RangeCollection3(SheetContext2 owner, string reference, bool byColumns, RangeBounds bounds)
	{
		this.owner = owner;
		Populate(reference, byColumns, bounds);
	}

	internal RangeCollection3(SheetContext2 owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Positions the existing shapes along the bounds, which must be a single cell or a run along
	/// one axis whose length equals the shape count. Example: X 2 to 4 with Y 5 gives three shapes
	/// with tops 2, 3, 4 and left 5.
	/// </summary>
	internal void ApplyRange(RangeBounds bounds)
	{
		int num = GetBoundsCount(bounds);
		if (num != InnerList.Count)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
		}
		// A single cell also passes this test, so it takes this branch with one shape.
		if (bounds.FirstY == bounds.LastY)
		{
			for (int i = 0; i < num; i++)
			{
				DrawingShape shape = (DrawingShape)InnerList[i];
				shape.SetTop(bounds.FirstX + i);
				shape.SetLeft(bounds.FirstY);
			}
			return;
		}
		if (bounds.FirstX == bounds.LastX)
		{
			for (int j = 0; j < num; j++)
			{
				DrawingShape shape = (DrawingShape)InnerList[j];
				shape.SetTop(bounds.FirstX);
				shape.SetLeft(bounds.FirstY + j);
			}
			return;
		}
		throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
	}

	/// <summary>
	/// Rejects the reference when its paired flags differ (isSingleCell and isCopy by columns,
	/// isRowRange and isColumnRange by rows) or when its row or column count differs from the
	/// bounds count.
	/// </summary>
	internal void Populate(string reference, bool byColumns, RangeBounds bounds)
	{
		CellRangeReference rangeReference = new CellRangeReference(Context);
		rangeReference.ParseReference(reference);
		rangeReference.ApplyFormula();
		if (byColumns)
		{
			if (rangeReference.isSingleCell != rangeReference.isCopy)
			{
				throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
			}
		}
		else if (rangeReference.isRowRange != rangeReference.isColumnRange)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
		}
		int num = GetReferenceCount(rangeReference, byColumns);
		int num2 = GetBoundsCount(bounds);
		if (num != num2)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
		}
		// The list is cleared only after every check passes, and the shapes must exist before
		// SetReferences, which requires the list length to equal the reference length.
		InnerList.Clear();
		int num3 = 0;
		while (num3 < num)
		{
			InnerList.Add(new DrawingShape(this));
			num3++;
		}
		SetReferences(rangeReference, byColumns);
		ApplyRange(bounds);
	}

	internal SheetContext2 Owner
	{
		get
		{
			return this.owner;
		}
	}

	public DrawingShape this[int index]
	{
		get
		{
			return (DrawingShape)InnerList[index];
		}
	}

	internal void Add(DrawingShape shape)
	{
		InnerList.Add(shape);
	}

	internal void Remove(object shape)
	{
		InnerList.Remove(shape);
	}

	internal Worksheet2 Context
	{
		get
		{
			return owner.Workbook().GetOwner();
		}
	}

	internal WorkbookContext Metadata
	{
		get
		{
			return owner.Workbook().GetOwner().Document()
				.Sheets();
		}
	}

	private int GetReferenceCount(CellRangeReference reference, bool byColumns)
	{
		if (byColumns)
		{
			return reference.lastColumn - reference.firstColumn + 1;
		}
		return reference.lastRow - reference.firstRow + 1;
	}

	/// <summary>
	/// Returns 1 for a single cell, the inclusive length of a run along Y or X, and throws for a
	/// two-dimensional rectangle.
	/// </summary>
	private int GetBoundsCount(RangeBounds bounds)
	{
		if (bounds.FirstX == bounds.LastX)
		{
			if (bounds.FirstY == bounds.LastY)
			{
				return 1;
			}
			return bounds.LastY - bounds.FirstY + 1;
		}
		if (bounds.FirstY == bounds.LastY)
		{
			return bounds.LastX - bounds.FirstX + 1;
		}
		throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
	}

	/// <summary>
	/// Only renames the current shapes; the new reference must span exactly as many rows or columns
	/// as there are shapes.
	/// </summary>
	internal void InsertText(string reference, bool byColumns)
	{
		CellRangeReference rangeReference = new CellRangeReference(Context);
		rangeReference.ParseReference(reference);
		rangeReference.ApplyFormula();
		SetReferences(rangeReference, byColumns);
	}

	/// <summary>
	/// Names each shape "sheet start end". By rows, shape i covers row firstRow+i from firstColumn
	/// to lastColumn; by columns, shape j covers column firstColumn+j from firstRow to lastRow. The
	/// reference flags choose where '$' markers appear.
	/// </summary>
	private void SetReferences(CellRangeReference reference, bool byColumns)
	{
		int num = GetReferenceCount(reference, byColumns);
		int count = InnerList.Count;
		if (num != count)
		{
			throw new CriteriaException(StatusCode.InvalidArgument, "Invalid data range.");
		}
		if (!byColumns)
		{
			for (int i = 0; i < count; i++)
			{
				string text = GetCellName(i + reference.firstRow, reference.isRowRange, reference.firstColumn, reference.isSingleCell);
				string text2 = GetCellName(i + reference.firstRow, reference.isRowRange, reference.lastColumn, reference.isCopy);
				DrawingShape shape = (DrawingShape)InnerList[i];
				shape.Name = QuoteSheetName(reference.sheetName) + " " + text + " " + text2;
			}
			return;
		}
		for (int j = 0; j < count; j++)
		{
			string text3 = GetCellName(reference.firstRow, reference.isRowRange, j + reference.firstColumn, reference.isSingleCell);
			string text4 = GetCellName(reference.lastRow, reference.isColumnRange, j + reference.firstColumn, reference.isSingleCell);
			DrawingShape shape2 = (DrawingShape)InnerList[j];
			shape2.Name = QuoteSheetName(reference.sheetName) + " " + text3 + " " + text4;
		}
	}

	/// <summary>
	/// Wraps the name in single quotes only when IsValidNamedRange reports true; otherwise it is
	/// returned unchanged.
	/// </summary>
	private string QuoteSheetName(string sheetName)
	{
		if (!SpreadsheetUtilities.IsValidNamedRange(sheetName))
		{
			return sheetName;
		}
		return "'" + sheetName + "'";
	}

	/// <summary>
	/// Validates the zero-based row and column, then writes the row one-based. Example: row 4 with
	/// only absoluteRow gives the column letters followed by "$5", and both flags give "$", the
	/// letters, then "$5".
	/// </summary>
	private string GetCellName(int row, bool absoluteRow, int column, bool absoluteColumn)
	{
		StringBuilder stringBuilder = new StringBuilder();
		SpreadsheetUtilities.ValidateCellCoordinates(row, column);
		row++;
		if (absoluteRow && absoluteColumn)
		{
			stringBuilder.Append("$");
			stringBuilder.Append(FormatDetector.ColumnNumberToLetters(column));
			stringBuilder.Append("$");
		}
		else if (absoluteRow)
		{
			stringBuilder.Append(FormatDetector.ColumnNumberToLetters(column));
			stringBuilder.Append("$");
		}
		else if (absoluteColumn)
		{
			stringBuilder.Append("$");
			stringBuilder.Append(FormatDetector.ColumnNumberToLetters(column));
		}
		else
		{
			stringBuilder.Append(FormatDetector.ColumnNumberToLetters(column));
		}
		stringBuilder.Append(row.ToString());
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Removes each shape whose TryMoveRows returns true and returns how many remain; the index
	/// steps back after a removal so the shape moved into that slot is not skipped.
	/// </summary>
	internal int CountMatching(Allocator allocator, int index, int count, bool isInsert)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			DrawingShape shape = (DrawingShape)InnerList[i];
			if (shape.TryMoveRows(allocator, index, count, isInsert))
			{
				Remove(shape);
				i--;
			}
		}
		return base.Count;
	}

	/// <summary>
	/// Same as CountMatching, but asks each shape to move columns instead of rows.
	/// </summary>
	internal int RemoveMatching(Allocator allocator, int index, int count, bool isInsert)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			DrawingShape shape = (DrawingShape)InnerList[i];
			if (shape.TryMoveColumns(allocator, index, count, isInsert))
			{
				Remove(shape);
				i--;
			}
		}
		return base.Count;
	}
}
