/*
 * Splits a region bounded by two sorted line collections into a tree of nested cells and records
 * which lines bound any cell. The constructor sorts both collections and then runs the search. The
 * search recurses from one direction to the other: between two bounding lines it finds the lines
 * of the other direction that pass the check against both bounds. Each resulting cell is attached
 * under its parent, and every line that bounds a cell is flagged in rowMarks or columnMarks.
 * Callers then read BestSplit for the root cell and CollectRows/CollectColumns for the flagged
 * lines.
 */
using System;
using System.Collections;

internal class GridSplitter
{
	/// <summary>
	/// Holds one flag per item of grid.mkx(). These arrays stay null when the constructor skips the
	/// search.
	/// </summary>
	private bool[] columnMarks;

	private bool[] rowMarks;

	private CellInfo bestCell;

	private readonly GridSource grid;

	internal GridSplitter(GridSource source)
	{
		grid = source;
		// A split needs at least two lines in each collection. Otherwise bestCell stays null, and
		// the Collect methods and mark getters cannot be used.
		if (grid.__n5feceb66ffc86f38d952786c().ItemCount() > 1 && grid.mkx().ItemCount() > 1)
		{
			grid.__n5feceb66ffc86f38d952786c().SortVertical();
			grid.mkx().SortHorizontal();
			columnMarks = new bool[grid.mkx().ItemCount()];
			rowMarks = new bool[grid.__n5feceb66ffc86f38d952786c().ItemCount()];
			FindBestSplit();
		}
	}

	/// <summary>
	/// Runs a column-first pass and keeps its cell and marks. A row-first pass runs only when that
	/// first result is null or its tje() is 0. The second result replaces the first only when it is
	/// non-null and either the first is null or its tje() is greater.
	/// </summary>
	private void FindBestSplit()
	{
		SplitRegion(false, 0, grid.__n5feceb66ffc86f38d952786c().ItemCount() - 1, 0, grid.mkx().ItemCount() - 1, ref bestCell);
		CellInfo firstCell = bestCell;
		// These are copies because ClearMarks and the second pass overwrite the same arrays in
		// place.
		bool[] firstRowMarks = (bool[])rowMarks.Clone();
		bool[] firstColumnMarks = (bool[])columnMarks.Clone();

		if (bestCell == null || bestCell.tje() == 0)
		{
			ClearMarks();
			bestCell = null;
			SplitRegion(true, 0, grid.__n5feceb66ffc86f38d952786c().ItemCount() - 1, 0, grid.mkx().ItemCount() - 1, ref bestCell);
		}

		bool keepFirst;
		if (firstCell != null && bestCell != null)
		{
			keepFirst = bestCell.tje() <= firstCell.tje();
		}
		else
		{
			keepFirst = bestCell == null;
		}

		if (keepFirst)
		{
			bestCell = firstCell;
			rowMarks = firstRowMarks;
			columnMarks = firstColumnMarks;
		}
	}

	private void ClearMarks()
	{
		AttributeValue.hjf(rowMarks, false);
		AttributeValue.hjf(columnMarks, false);
	}

	/// <summary>
	/// Uses lines first and last as bounds and scans lines from..to of the other direction. With
	/// one or no passing line, it retries with first moved one step inward. With two or more, it
	/// builds a cell and then subdivides it.
	/// </summary>
	private void SplitRegion(bool byRows, int rowFirst, int rowLast, int columnFirst, int columnLast, ref CellInfo parent)
	{
		int first;
		int last;
		int from;
		int to;
		Orient(byRows, rowFirst, rowLast, columnLast, columnFirst, out first, out last, out from, out to);
		ArrayList crossings = FindCrossingLines(!byRows, from, to, GetLine(byRows, first), GetLine(byRows, last));

		if (crossings.Count <= 1)
		{
			if (first + 1 < last)
			{
				if (byRows)
				{
					SplitRegion(byRows, first + 1, last, from, to, ref parent);
				}
				else
				{
					SplitRegion(byRows, from, to, first + 1, last, ref parent);
				}
			}
			return;
		}

		// For example, if column bounds 0 and 3 pass rows 1, 2 and 4, one cell spans rows 1 to 4.
		// The method then recurses row-wise on the pairs (1,2) and (2,4).
		CellInfo cell = CreateCell(byRows, crossings, first, last, 0, crossings.Count - 1);
		if (cell == null)
		{
			return;
		}

		// The first cell created becomes the root through the ref parameter, and later cells are
		// added beneath it with tjd.
		if (parent != null)
		{
			parent.tjd(cell);
		}
		else
		{
			parent = cell;
		}

		// Exactly two passing lines bound a single cell with no inner divisions.
		if (crossings.Count <= 2)
		{
			return;
		}

		for (int i = 0; i < crossings.Count - 1; i++)
		{
			if (byRows)
			{
				SplitRegion(!byRows, first, last, (int)crossings[i], (int)crossings[i + 1], ref cell);
			}
			else
			{
				SplitRegion(!byRows, (int)crossings[i], (int)crossings[i + 1], first, last, ref cell);
			}
		}
	}

	private static void Orient(bool byRows, int rowFirst, int rowLast, int columnLast, int columnFirst, out int first, out int last, out int from, out int to)
	{
		if (byRows)
		{
			first = rowFirst;
			last = rowLast;
			from = columnFirst;
			to = columnLast;
			return;
		}
		first = columnFirst;
		last = columnLast;
		from = rowFirst;
		to = rowLast;
	}

	private LineSegment3 GetLine(bool byRows, int index)
	{
		if (byRows)
		{
			return grid.__n5feceb66ffc86f38d952786c()[index];
		}
		return grid.mkx()[index];
	}

	private ArrayList FindCrossingLines(bool byRows, int from, int to, LineSegment3 firstBound, LineSegment3 lastBound)
	{
		ArrayList arrayList = new ArrayList();
		LineCollection lines;
		if (!byRows)
		{
			lines = grid.mkx();
		}
		else
		{
			lines = grid.__n5feceb66ffc86f38d952786c();
		}
		for (int num = from; num <= to; num++)
		{
			LineSegment3 line = lines[num];
			if (line.__n5feceb66ffc86f38d952786c(firstBound) && line.__n5feceb66ffc86f38d952786c(lastBound))
			{
				arrayList.Add(num);
			}
		}
		return arrayList;
	}

	private CellInfo CreateCell(bool byRows, ArrayList crossings, int first, int last, int startIndex, int endIndex)
	{
		CellInfo result;
		if (byRows)
		{
			result = new CellInfo(grid.mkx()[(int)crossings[startIndex]], grid.__n5feceb66ffc86f38d952786c()[first], grid.mkx()[(int)crossings[endIndex]], grid.__n5feceb66ffc86f38d952786c()[last], !byRows);
			rowMarks[first] = true;
			rowMarks[last] = true;
			columnMarks[(int)crossings[startIndex]] = true;
			columnMarks[(int)crossings[endIndex]] = true;
		}
		else
		{
			result = new CellInfo(grid.mkx()[first], grid.__n5feceb66ffc86f38d952786c()[(int)crossings[startIndex]], grid.mkx()[last], grid.__n5feceb66ffc86f38d952786c()[(int)crossings[endIndex]], !byRows);
			rowMarks[(int)crossings[startIndex]] = true;
			rowMarks[(int)crossings[endIndex]] = true;
			columnMarks[first] = true;
			columnMarks[last] = true;
		}

		// Returns null when tjk() has a non-positive width or height. Marks set above stay set.
		if (result.tjk().Width <= 0f || result.tjk().Height <= 0f)
		{
			return null;
		}
		return result;
	}

	internal CellInfo BestSplit()
	{
		return bestCell;
	}

	/// <summary>
	/// Returns the flagged lines in ascending index order, together with their indexes.
	/// </summary>
	internal LineCollection CollectColumns(out ArrayList indexes)
	{
		ArrayList arrayList = new ArrayList();
		LineCollection lines = new LineCollection();
		for (int i = 0; i < columnMarks.Length; i++)
		{
			if (!columnMarks[i])
			{
				continue;
			}
			lines.AddSegment(grid.mkx()[i]);
			arrayList.Add(i);
		}
		indexes = arrayList;
		return lines;
	}

	internal LineCollection CollectRows(out ArrayList indexes)
	{
		ArrayList arrayList = new ArrayList();
		LineCollection lines = new LineCollection();
		for (int i = 0; i < rowMarks.Length; i++)
		{
			if (!rowMarks[i])
			{
				continue;
			}
			lines.AddSegment(grid.__n5feceb66ffc86f38d952786c()[i]);
			arrayList.Add(i);
		}
		indexes = arrayList;
		return lines;
	}

	/// <summary>
	/// Returns the live array, not a copy.
	/// </summary>
	internal bool[] ColumnMarks()
	{
		return columnMarks;
	}

	internal bool[] RowMarks()
	{
		return rowMarks;
	}

	internal GridSource Grid()
	{
		return grid;
	}
}
