using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// A collection of cell ranges.
/// </summary>
internal class CellRangeCollection : CollectionBase
{
	/// <summary>
	/// Gets the range at the specified index.
	/// </summary>
	/// <param name="index">Index of the range.</param>
	public RangeBounds this[int index]
	{
		get
		{
			return (RangeBounds)base.InnerList[index];
		}
	}

	/// <summary>
	/// Adds a new <see cref="T:RangeBounds" /> instance to the collection.
	/// </summary>
	/// <param name="rt"><see cref="T:RangeBounds" /> to be added.</param>
	internal void Add(RangeBounds rt)
	{
		base.InnerList.Add(rt);
	}

	/// <summary>
	/// Sets a <see cref="T:RangeBounds" /> instance at the specified index.
	/// </summary>
	/// <param name="index">Index of the range.</param>
	/// <param name="record">New range to set.</param>
	internal void SetAt(int index, RangeBounds record)
	{
		base.InnerList[index] = record;
	}

	/// <summary>
	/// Adjusts every range to a span of rows and removes the ranges that the adjustment discards.
	/// </summary>
	/// <param name="index">Start of the span.</param>
	/// <param name="count">Size of the span.</param>
	internal void SubtractSpan(int index, int count)
	{
		if (base.InnerList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds instance = (RangeBounds)base.InnerList[i];
			bool remove = false;
			instance = RangeUtilities.AdjustRowSpan(instance, index, count, ref remove);
			if (remove)
			{
				base.InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				base.InnerList[i] = instance;
			}
		}
	}

	/// <summary>
	/// Adjusts every range to a span of columns and removes the ranges that the adjustment discards.
	/// </summary>
	/// <param name="index">Start of the span.</param>
	/// <param name="count">Size of the span.</param>
	internal void SubtractOffsetSpan(int index, int count)
	{
		if (base.InnerList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds instance = (RangeBounds)base.InnerList[i];
			bool remove = false;
			instance = RangeUtilities.AdjustColumnSpan(instance, index, count, ref remove);
			if (remove)
			{
				base.InnerList.RemoveAt(i);
				i--;
			}
			else
			{
				base.InnerList[i] = instance;
			}
		}
	}

	/// <summary>
	/// Verifies whether a range of the list contains the specified cell.
	/// </summary>
	/// <param name="row">A row index.</param>
	/// <param name="column">A column index.</param>
	internal bool ContainsCell(int row, int column)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds range = (RangeBounds)base.InnerList[i];
			if (range.FirstX > row || range.LastX < row || range.FirstY > column || range.LastY < column)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gets a new instance of <see cref="T:CellRange6" /> for the range that contains the specified cell.
	/// </summary>
	/// <param name="range">An instance of <see cref="T:Allocator" />.</param>
	/// <param name="row">A row index.</param>
	/// <param name="column">A column index.</param>
	public CellRange6 GetIntersection(Allocator range, int row, int column)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds current = (RangeBounds)base.InnerList[i];
			if (current.FirstX <= row && current.LastX >= row && current.FirstY <= column && current.LastY >= column)
			{
				return range.CreateRange(current.FirstX, current.FirstY, current.LastX - current.FirstX + 1, current.LastY - current.FirstY + 1);
			}
		}
		return null;
	}

	/// <summary>
	/// Removes the range that covers a single cell, or the range with exactly the specified bounds.
	/// </summary>
	/// <param name="row">The first row index.</param>
	/// <param name="column">The first column index.</param>
	/// <param name="rowCount">The number of rows.</param>
	/// <param name="columnCount">The number of columns.</param>
	public void EraseRectangle(int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 13));
		}
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		if (rowCount == 1 && columnCount == 1)
		{
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				RangeBounds range = (RangeBounds)base.InnerList[i];
				if (range.FirstX <= row && range.LastX >= row && range.FirstY <= column && range.LastY >= column)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
			}
			return;
		}
		for (int j = 0; j < base.InnerList.Count; j++)
		{
			RangeBounds range = (RangeBounds)base.InnerList[j];
			if (range.FirstX == row && range.LastX == row + rowCount - 1 && range.FirstY == column && range.LastY == column + columnCount - 1)
			{
				base.InnerList.RemoveAt(j);
				return;
			}
		}
	}

	/// <summary>
	/// Adds a merged range. The first non-empty value of the range is moved to its top-left cell and the other cells are cleared.
	/// </summary>
	/// <param name="book">A worksheet.</param>
	/// <param name="row">The first row index.</param>
	/// <param name="column">The first column index.</param>
	/// <param name="rowCount">The number of rows.</param>
	/// <param name="columnCount">The number of columns.</param>
	/// <exception cref="T:CriteriaException">If the range partly overlaps an existing range.</exception>
	public void WriteRange(Allocator book, int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 17));
		}
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		RangeBounds merged = default(RangeBounds);
		merged.FirstX = row;
		merged.FirstY = column;
		merged.LastX = row + rowCount - 1;
		merged.LastY = column + columnCount - 1;
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds existing = (RangeBounds)base.InnerList[i];
			object intersection = RangeUtilities.IntersectRanges(merged, existing);
			if (intersection == null)
			{
				continue;
			}
			RangeBounds common = (RangeBounds)intersection;
			if (common.FirstX != existing.FirstX || common.FirstY != existing.FirstY || common.LastX != existing.LastX || common.LastY != existing.LastY)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(RecordTableEnumerator.GetString("", 17));
				stringBuilder.Append(FormatDetector.FormatCellAddress(merged.FirstX, merged.FirstY));
				stringBuilder.Append(':');
				stringBuilder.Append(FormatDetector.FormatCellAddress(merged.LastX, merged.LastY));
				stringBuilder.Append(RecordTableEnumerator.GetString("", 17));
				stringBuilder.Append(FormatDetector.FormatCellAddress(existing.FirstX, existing.FirstY));
				stringBuilder.Append(':');
				stringBuilder.Append(FormatDetector.FormatCellAddress(existing.LastX, existing.LastY));
				stringBuilder.Append(RecordTableEnumerator.GetString("", 17));
				throw new CriteriaException(StatusCode.RangeIntersection, stringBuilder.ToString());
			}
			base.InnerList.RemoveAt(i--);
		}
		bool valueMoved = false;
		Cell topLeft = book.GetCellFlagged(row, column, false);
		for (int rowIndex = row; rowIndex < row + rowCount; rowIndex++)
		{
			Track track = book.Cells().FindOrInsertBlock(rowIndex, true, false);
			if (track == null)
			{
				continue;
			}
			for (int columnIndex = column; columnIndex < column + columnCount; columnIndex++)
			{
				Cell cell = track.FindEventAtOrAfter(columnIndex);
				if (cell == null || cell.ValueKind2() == FillMode3.Empty)
				{
					continue;
				}
				if (!valueMoved)
				{
					if (cell != topLeft)
					{
						switch (cell.ValueKind2())
						{
							case FillMode3.Integer:
								topLeft.SetInteger(cell.ToInt32Checked());
								break;
							case FillMode3.Number:
								topLeft.SetNumber(cell.ToDouble());
								break;
							case FillMode3.Text:
								if (cell.IsFormula())
								{
									topLeft.Share(cell, null);
								}
								else
								{
									topLeft.ParseAndSetText(cell.DisplayText());
								}
								break;
						}
						topLeft.SetState(cell.ComputeIndex());
					}
					valueMoved = true;
				}
				if (rowIndex != row || columnIndex != column)
				{
					cell.ParseAndSetText(null);
				}
			}
		}
		base.InnerList.Add(merged);
	}

	/// <summary>
	/// Adds a merged range. The first non-empty value of the range is moved to its top-left cell and the other cells are cleared.
	/// </summary>
	/// <param name="book">A worksheet.</param>
	/// <param name="row">The first row index.</param>
	/// <param name="column">The first column index.</param>
	/// <param name="rowCount">The number of rows.</param>
	/// <param name="columnCount">The number of columns.</param>
	/// <param name="checkOverlaps">If set <c>true</c>, existing ranges that intersect the new range are removed.</param>
	/// <param name="extendOnOverlap">If set <c>true</c>, the new range is extended over partly overlapping ranges, otherwise an exception is thrown.</param>
	/// <exception cref="T:CriteriaException">If the range partly overlaps an existing range and <paramref name="extendOnOverlap" /> is <c>false</c>.</exception>
	public void WriteRangeWithOptions(Allocator book, int row, int column, int rowCount, int columnCount, bool checkOverlaps, bool extendOnOverlap)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 16));
		}
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		RangeBounds merged = default(RangeBounds);
		merged.FirstX = row;
		merged.FirstY = column;
		merged.LastX = row + rowCount - 1;
		merged.LastY = column + columnCount - 1;
		if (checkOverlaps)
		{
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				RangeBounds existing = (RangeBounds)base.InnerList[i];
				object intersection = RangeUtilities.IntersectRanges(merged, existing);
				if (intersection == null)
				{
					continue;
				}
				RangeBounds common = (RangeBounds)intersection;
				if (common.FirstX != existing.FirstX || common.FirstY != existing.FirstY || common.LastX != existing.LastX || common.LastY != existing.LastY)
				{
					if (!extendOnOverlap)
					{
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.Append(RecordTableEnumerator.GetString("", 16));
						stringBuilder.Append(FormatDetector.FormatCellAddress(merged.FirstX, merged.FirstY));
						stringBuilder.Append(':');
						stringBuilder.Append(FormatDetector.FormatCellAddress(merged.LastX, merged.LastY));
						stringBuilder.Append(RecordTableEnumerator.GetString("", 16));
						stringBuilder.Append(FormatDetector.FormatCellAddress(existing.FirstX, existing.FirstY));
						stringBuilder.Append(':');
						stringBuilder.Append(FormatDetector.FormatCellAddress(existing.LastX, existing.LastY));
						stringBuilder.Append(RecordTableEnumerator.GetString("", 16));
						throw new CriteriaException(StatusCode.RangeIntersection, stringBuilder.ToString());
					}
					if (merged.FirstX > existing.FirstX)
					{
						merged.FirstX = existing.FirstX;
					}
					if (merged.FirstY > existing.FirstY)
					{
						merged.FirstY = existing.FirstY;
					}
					if (merged.LastY < existing.LastY)
					{
						merged.LastY = existing.LastY;
					}
					if (merged.LastX < existing.LastX)
					{
						merged.LastX = existing.LastX;
					}
				}
				base.InnerList.RemoveAt(i--);
			}
		}
		bool valueMoved = false;
		for (int rowIndex = row; rowIndex < row + rowCount; rowIndex++)
		{
			Track track = book.Cells().FindOrInsertBlock(rowIndex, true, false);
			if (track == null)
			{
				continue;
			}
			for (int columnIndex = column; columnIndex < column + columnCount; columnIndex++)
			{
				Cell cell = track.FindEventAtOrAfter(columnIndex);
				if (cell == null || cell.ValueKind2() == FillMode3.Empty)
				{
					continue;
				}
				if (!valueMoved)
				{
					if (rowIndex != row || columnIndex != column)
					{
						Cell topLeft = book.GetCellFlagged(row, column, false);
						switch (cell.ValueKind2())
						{
							case FillMode3.Integer:
								topLeft.SetInteger(cell.ToInt32Checked());
								break;
							case FillMode3.Number:
								topLeft.SetNumber(cell.ToDouble());
								break;
							case FillMode3.Text:
								if (cell.IsFormula())
								{
									topLeft.Share(cell, null);
								}
								else
								{
									topLeft.ParseAndSetText(cell.DisplayText());
								}
								break;
						}
						topLeft.SetState(cell.ComputeIndex());
					}
					valueMoved = true;
				}
				if (rowIndex != row || columnIndex != column)
				{
					cell.ParseAndSetText(null);
				}
			}
		}
		base.InnerList.Add(merged);
	}

	internal System.Collections.ArrayList ToArrayList()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		arrayList.AddRange(base.InnerList);
		return arrayList;
	}

	/// <summary>
	/// Removes ranges that start outside the sheet limits and clamps the remaining ranges to these limits.
	/// </summary>
	internal void ClampToLimits()
	{
		for (int num = base.InnerList.Count - 1; num >= 0; num--)
		{
			RangeBounds spr = (RangeBounds)base.InnerList[num];
			if (spr.FirstX > 65535)
			{
				base.InnerList.RemoveAt(num);
				continue;
			}
			if (spr.FirstY > 255)
			{
				base.InnerList.RemoveAt(num);
				continue;
			}
			if (spr.LastX > 65535)
			{
				spr.LastX = 65535;
				base.InnerList[num] = spr;
			}
			if (spr.LastY > 255)
			{
				spr.LastY = 255;
				base.InnerList[num] = spr;
			}
		}
	}

	/// <summary>
	/// Removes the ranges inside the given bounds and moves the ranges that follow them back by the given count.
	/// </summary>
	/// <param name="rt">An instance of <see cref="T:RangeBounds" />.</param>
	/// <param name="rowCount">The shift size.</param>
	internal void ShiftRowsUp(RangeBounds rt, int rowCount)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds spr = (RangeBounds)base.InnerList[i];
			if (spr.FirstY <= rt.LastY)
			{
				if (spr.FirstX < rt.FirstX || spr.LastX > rt.LastX || spr.FirstY < rt.FirstY || spr.LastY > rt.LastY)
				{
					continue;
				}
				base.InnerList.RemoveAt(i);
				i--;
				continue;
			}
			if (spr.FirstX < rt.FirstX || spr.LastX > rt.LastX)
			{
				continue;
			}
			spr.FirstY -= rowCount;
			spr.LastY -= rowCount;
			base.InnerList[i] = spr;
		}
	}

	/// <summary>
	/// Removes the ranges inside the given bounds and moves the ranges that follow them back by the given count.
	/// </summary>
	/// <param name="rt">An instance of <see cref="T:RangeBounds" />.</param>
	/// <param name="columnCount">The shift size.</param>
	internal void ShiftColumnsLeft(RangeBounds rt, int columnCount)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds spr = (RangeBounds)base.InnerList[i];
			if (spr.FirstX <= rt.LastX)
			{
				if (spr.FirstX < rt.FirstX || spr.LastX > rt.LastX || spr.FirstY < rt.FirstY || spr.LastY > rt.LastY)
				{
					continue;
				}
				base.InnerList.RemoveAt(i);
				i--;
				continue;
			}
			if (spr.FirstY < rt.FirstY || spr.LastY > rt.LastY)
			{
				continue;
			}
			spr.FirstX -= columnCount;
			spr.LastX -= columnCount;
			base.InnerList[i] = spr;
		}
	}

	/// <summary>
	/// Moves the ranges that follow the given bounds forward by the given count.
	/// </summary>
	/// <param name="rt">An instance of <see cref="T:RangeBounds" />.</param>
	/// <param name="rowCount">The shift size.</param>
	internal void ShiftRowsDown(RangeBounds rt, int rowCount)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds spr = (RangeBounds)base.InnerList[i];
			if (rt.LastY > spr.FirstY || spr.FirstX < rt.FirstX || spr.LastX > rt.LastX)
			{
				continue;
			}
			spr.FirstY += rowCount;
			spr.LastY += rowCount;
			base.InnerList[i] = spr;
		}
	}

	/// <summary>
	/// Moves the ranges that follow the given bounds forward by the given count.
	/// </summary>
	/// <param name="rt">An instance of <see cref="T:RangeBounds" />.</param>
	/// <param name="columnCount">The shift size.</param>
	internal void ShiftColumnsRight(RangeBounds rt, int columnCount)
	{
		for (int i = 0; i < base.InnerList.Count; i++)
		{
			RangeBounds spr = (RangeBounds)base.InnerList[i];
			if (rt.LastX > spr.FirstX || spr.FirstY < rt.FirstY || spr.LastY > rt.LastY)
			{
				continue;
			}
			spr.FirstX += columnCount;
			spr.LastX += columnCount;
			base.InnerList[i] = spr;
		}
	}

	/// <summary>
	/// Copies the ranges of another list that lie within a span and adds them at a new position.
	/// </summary>
	/// <param name="rtList">The source list.</param>
	/// <param name="sourceStart">The start of the source span.</param>
	/// <param name="destinationStart">The start of the destination span.</param>
	/// <param name="count">The size of the span.</param>
	internal void CopyFrom(CellRangeCollection rtList, int sourceStart, int destinationStart, int count)
	{
		for (int i = 0; i < rtList.Count; i++)
		{
			RangeBounds range = rtList[i];
			if (range.FirstY < sourceStart)
			{
				continue;
			}
			if (range.LastY > sourceStart + count - 1)
			{
				continue;
			}
			RangeBounds copy = default(RangeBounds);
			copy.FirstX = range.FirstX;
			copy.LastX = range.LastX;
			copy.FirstY = destinationStart + range.FirstY - sourceStart;
			copy.LastY = copy.FirstY + range.LastY - range.FirstY;
			base.InnerList.Add(copy);
		}
	}

	internal void AppendClones(CellRangeCollection rtList)
	{
		for (int i = 0; i < rtList.Count; i++)
		{
			RangeBounds instance = RangeBounds.Clone(rtList[i]);
			base.InnerList.Add(instance);
		}
	}

	/// <summary>
	/// Copies the ranges of another list that lie within a span to a new position, replacing the ranges covered by the previous copy.
	/// </summary>
	/// <param name="rtList">The source list.</param>
	/// <param name="sourceStart">The start of the source span.</param>
	/// <param name="destinationStart">The start of the destination span.</param>
	/// <param name="count">The size of the span.</param>
	internal void TrimToRegion(CellRangeCollection rtList, int sourceStart, int destinationStart, int count)
	{
		int sourceCount = rtList.Count;
		RangeBounds previous = default(RangeBounds);
		for (int i = 0; i < sourceCount; i++)
		{
			RangeBounds spr = rtList[i];
			if (previous.FirstX > 0 || previous.LastX > 0 || previous.FirstY > 0 || previous.LastY > 0)
			{
				if (spr.FirstX >= previous.FirstX && spr.LastX <= previous.LastX)
				{
					base.InnerList.Remove(spr);
				}
			}
			if (spr.FirstX < sourceStart)
			{
				continue;
			}
			if (spr.LastX >= sourceStart + count)
			{
				continue;
			}
			RangeBounds instance = default(RangeBounds);
			int offset = spr.FirstX - sourceStart;
			int span = spr.LastX - spr.FirstX;
			instance.FirstX = destinationStart + offset;
			instance.LastX = instance.FirstX + span;
			instance.FirstY = spr.FirstY;
			instance.LastY = spr.LastY;
			base.InnerList.Add(instance);
			previous = instance;
		}
	}

	/// <summary>
	/// Moves the ranges located in a block of cells to a new position and removes the ranges lying in the destination block.
	/// </summary>
	/// <param name="range">The source block.</param>
	/// <param name="rowCount">The number of rows of the block.</param>
	/// <param name="columnCount">The number of columns of the block.</param>
	/// <param name="destinationRow">The first row of the destination.</param>
	/// <param name="destinationColumn">The first column of the destination.</param>
	internal void MoveRangeTo(RangeBounds range, int rowCount, int columnCount, int destinationRow, int destinationColumn)
	{
		for (int i = 0; i < base.Count; i++)
		{
			RangeBounds spr = this[i];
			if (range.FirstX <= spr.FirstX && range.LastX >= spr.LastX && range.FirstY <= spr.FirstY && range.LastY >= spr.LastY)
			{
				spr.FirstX = spr.FirstX + (destinationRow - range.FirstX);
				spr.LastX = spr.LastX + (destinationRow - range.FirstX);
				spr.FirstY = spr.FirstY + (destinationColumn - range.FirstY);
				spr.LastY = spr.LastY + (destinationColumn - range.FirstY);
				base.InnerList[i] = spr;
				continue;
			}
			if (destinationRow > spr.FirstX)
			{
				continue;
			}
			if (destinationRow + rowCount - 1 < spr.LastX)
			{
				continue;
			}
			if (destinationColumn > spr.FirstY)
			{
				continue;
			}
			if (destinationColumn + columnCount - 1 < spr.LastY)
			{
				continue;
			}
			base.InnerList.RemoveAt(i--);
		}
	}
}
