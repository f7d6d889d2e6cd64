/*
 * Sorts the rows held by the base table in place by one column, using heap sort written out
 * separately for each cell type and direction. SortByColumn, also reached through the overridden
 * base method, reads the column's type from nyi and its order from nyj, then calls one sort
 * routine. Each routine first heapifies positions from (count - 1) / 2 down to start, then
 * repeatedly calls nyo with the last unsorted position and 0 and re-sifts the shorter range. All
 * sift-down methods read cells from nyg and change rows only through nyo. Ascending variants keep
 * the larger value on top and descending variants the smaller, so each pass settles that value at
 * the end of the range.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using System;

internal class RowSorter2 : RecordTableBase
{
	public RowSorter2(
		object[][] rows,
		System.Type[] columnTypes,
		OrderBy[] orders,
		Color[] colors
		) : base(rows, columnTypes, orders, colors)
	{
	}

	/// <summary>
	/// Only forwards to SortByColumn with the same arguments.
	/// </summary>
	public override void __n4b227777d4dd1fc61c6f884f(int start, int count, int column)
	{
		SortByColumn(start, count, column);
	}

	/// <summary>
	/// The type and order arrays are read at column - 1, while the sift-down methods read the row
	/// cells at column itself. A column whose type is not double, string or DateTime falls through
	/// every branch, so the rows stay as they are.
	/// </summary>
	public void SortByColumn(int start, int count, int column)
	{
		if (nyi[column - 1] == typeof(double))
		{
			if (nyj[column - 1] == OrderBy.Ascending)
				SortDoubleAscending(start, count, column);
			else
				SortDoubleDescending(start, count, column);
		}
		else if (nyi[column - 1] == typeof(string))
		{
			if (nyj[column - 1] == OrderBy.Ascending)
				SortStringAscending(start, count, column);
			else
				SortStringDescending(start, count, column);
		}
		else if (nyi[column - 1] == typeof(System.DateTime))
		{
			if (nyj[column - 1] == OrderBy.Ascending)
				SortDateAscending(start, count, column);
			else
				SortDateDescending(start, count, column);
		}
	}

	private void SiftDownNumber(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			if (child < end && (int)nyg[child][column] < (int)nyg[child + 1][column])
				child++;
			if (!((double)nyg[root][column] < (int)nyg[child][column]))
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void HeapSortNumber(int start, int count, int column)
	{
		// Build phase: with start 0 and count 5 this sifts positions 2, 1, 0 over end 4, so each
		// parent is handled after its children are already heaps.
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownNumber(i, count - 1, column);
		}
		// Extraction phase: for values 3, 1, 2 the heap top 3 goes to position 2, then 2 goes to
		// position 1, leaving 1, 2, 3.
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownNumber(0, i - 1, column);
		}
	}

	/// <summary>
	/// Keeps the larger value above its children, which gives ascending order once the extraction
	/// loop has run.
	/// </summary>
	private void SiftDownDoubleAscending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			// Picks the larger of the two children, and checks child < end first so that child + 1
			// never leaves the range.
			if (child < end && (double)nyg[child][column] < (double)nyg[child + 1][column])
				child++;
			// When the root equals its child the sift stops, so the order of equal values is not
			// kept.
			if (!((double)nyg[root][column] < (double)nyg[child][column]))
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDoubleAscending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownDoubleAscending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownDoubleAscending(0, i - 1, column);
		}
	}

	private void SiftDownDateAscending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			// Each cell must be a boxed DateTime; any other boxed type makes the unboxing cast
			// throw InvalidCastException.
			if (child < end && (System.DateTime)nyg[child][column] < (System.DateTime)nyg[child + 1][column])
				child++;
			if (!((System.DateTime)nyg[root][column] < (System.DateTime)nyg[child][column]))
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDateAscending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownDateAscending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownDateAscending(0, i - 1, column);
		}
	}

	private void SiftDownStringAscending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			// Uses string.CompareTo, which is culture-sensitive; a null cell on the left-hand side
			// throws NullReferenceException.
			if (child < end && ((string)nyg[child][column]).CompareTo((string)nyg[child + 1][column]) < 0)
				child++;
			if (((string)nyg[root][column]).CompareTo((string)nyg[child][column]) >= 0)
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortStringAscending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownStringAscending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownStringAscending(0, i - 1, column);
		}
	}

	private void SiftDownNumberDescending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			// Picks the smaller child, so the top of the heap holds the minimum and the largest
			// values end up first.
			if (child < end && (double)nyg[child][column] > (double)nyg[child + 1][column])
				child++;
			if (!((double)nyg[root][column] > (double)nyg[child][column]))
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void HeapSortNumberDescending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownNumberDescending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownNumberDescending(0, i - 1, column);
		}
	}

	private void SiftDownDoubleDescending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			// Same min-heap rule as the sift above; its cells must be boxed doubles for the casts
			// to succeed.
			if (child < end && (double)nyg[child][column] > (double)nyg[child + 1][column])
				child++;
			if (!((double)nyg[root][column] > (double)nyg[child][column]))
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDoubleDescending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownDoubleDescending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownDoubleDescending(0, i - 1, column);
		}
	}

	private void SiftDownDateDescending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			// DateTime values compare by their ticks, so the smaller date rises and later dates
			// come first.
			if (child < end && (System.DateTime)nyg[child][column] > (System.DateTime)nyg[child + 1][column])
				child++;
			if (!((System.DateTime)nyg[root][column] > (System.DateTime)nyg[child][column]))
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortDateDescending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownDateDescending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownDateDescending(0, i - 1, column);
		}
	}

	private void SiftDownStringDescending(int root, int end, int column)
	{
		int child = 2 * root + 1;
		while (child <= end)
		{
			if (child < end && ((string)nyg[child][column]).CompareTo((string)nyg[child + 1][column]) > 0)
				child++;
			// Stops when the root is already less than or equal to its smaller child, which keeps
			// the min-heap order for the descending sort.
			if (((string)nyg[root][column]).CompareTo((string)nyg[child][column]) <= 0)
				return;
			nyo(root, child);
			root = child;
			child = 2 * root + 1;
		}
	}

	public void SortStringDescending(int start, int count, int column)
	{
		for (int i = (count - 1) / 2; i >= start; i--)
		{
			SiftDownStringDescending(i, count - 1, column);
		}
		for (int i = count - 1; i > start; i--)
		{
			nyo(i, 0);
			SiftDownStringDescending(0, i - 1, column);
		}
	}

	/// <summary>
	/// Both accessors always throw NotSupportedException, so code that uses this table must not
	/// read or set Range.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			throw new NotSupportedException(RecordTableEnumerator.b("NotSupported_UXNum156", 14));
		}
		set
		{
			throw new NotSupportedException(RecordTableEnumerator.b("NotSupported_UXNum159", 18));
		}
	}
}
