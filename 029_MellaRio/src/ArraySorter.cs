/*
 * Sorts the rows of a jagged object array in place by one column, using a recursive quicksort with
 * three-way partitioning so that keys equal to the pivot are grouped beside it and left out of
 * deeper recursion. SortRange passes to SortByElementType, which picks one of eight typed routines
 * from the first entries of mji and mjj. Each routine reads keys as mjg[row][col] and moves
 * entries only through mjo(a, b), which the partitioning treats as exchanging two positions. The
 * Range property cannot be read or written.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Holds no state of its own: every method works on the inherited mjg, mji, mjj and mjo.
/// </summary>
internal class ArraySorter : ColorSorterBase
{
	public ArraySorter(object[][] data, Type[] dataTypes, OrderBy[] sortOrders, Color[] amoebaColors) : base(data, dataTypes, sortOrders, amoebaColors)
	{
	}
	
	/// <summary>
	/// Sorts positions lowBound..highBound, both inclusive, by the boxed int in column col; any
	/// other cell type throws InvalidCastException on unboxing. Example with keys [3,1,3,2,3] on
	/// 0..4: the pivot is 3, the first exchange gives [2,1,3,3,3] and parks the 3 at position 3,
	/// the scans cross with lowIndex 2, and the method recurses on 0..1 and 3..4.
	/// </summary>
	public void SortIntsAscending(int lowBound, int highBound, int col)
	{
		// An empty or one-entry range, such as 0..-1 for an empty array, ends the recursion.
		if (highBound <= lowBound)
			return;
		// The pivot stays at highBound for the whole pass, so the upward scan always stops there
		// at the latest and needs no bounds check.
		int partition = (int)mjg[highBound][col];
		// Both cursors start one step outside their range because each scan moves before it reads.
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		// Keys equal to the pivot are parked at the ends, in lowBound..incomingLowIndex and
		// incomingHighIndex..highBound-1, both empty at the start.
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while ((int)mjg[++lowIndex][col] < partition)
			{
			}
			// Nothing guards the left end, so the check below stops this scan at lowBound.
			while (partition <= (int)mjg[--highIndex][col])
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			// After the exchange, either key may equal the pivot; the two checks below move such
			// keys into the parked blocks.
			mjo(lowIndex, highIndex);
			if ((int)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (int)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		// Puts the pivot at lowIndex, between the smaller keys and the rest.
		mjo(lowIndex, highBound);
		// The cursors now point just left and right of the pivot, as targets for moving the parked
		// keys inward.
		highIndex = lowIndex - 1;
		lowIndex++;
		// Moves left parked keys, from lowBound up to but not including incomingLowIndex, next to
		// the pivot.
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		// Does the same on the right, from highBound - 1 down to but not including
		// incomingHighIndex.
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		// Recursion skips the pivot and the keys moved next to it.
		SortIntsAscending(lowBound, highIndex, col);
		SortIntsAscending(lowIndex, highBound, col);
	}	
	
	/// <summary>
	/// Same algorithm as SortIntsAscending, keyed on boxed doubles.
	/// </summary>
	public void SortDoublesAscending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		double partition = (double)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while ((double)mjg[++lowIndex][col] < partition)
			{
			}
			while (partition <= (double)mjg[--highIndex][col])
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((double)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (double)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortDoublesAscending(lowBound, highIndex, col);
		SortDoublesAscending(lowIndex, highBound, col);
	}

	/// <summary>
	/// Same algorithm keyed on boxed DateTime values, compared by DateTime's &lt; and == operators.
	/// </summary>
	public void SortDatesAscending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		DateTime partition = (DateTime)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while ((DateTime)mjg[++lowIndex][col] < partition)
			{
			}
			while (partition <= (DateTime)mjg[--highIndex][col])
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((DateTime)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (DateTime)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortDatesAscending(lowBound, highIndex, col);
		SortDatesAscending(lowIndex, highBound, col);
	}

	/// <summary>
	/// Same algorithm with order from String.CompareTo; a null pivot, or a null cell hit by the
	/// upward scan, throws NullReferenceException.
	/// </summary>
	public void SortStringsAscending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		string partition = (string)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while (((string)mjg[++lowIndex][col]).CompareTo(partition) < 0)
			{
			}
			while (partition.CompareTo((string)mjg[--highIndex][col]) <= 0)
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((string)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (string)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortStringsAscending(lowBound, highIndex, col);
		SortStringsAscending(lowIndex, highBound, col);
	}
	
	/// <summary>
	/// Mirror of SortIntsAscending with the comparisons reversed, so larger keys come first.
	/// </summary>
	public void SortIntsDescending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		int partition = (int)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while ((int)mjg[++lowIndex][col] > partition)
			{
			}
			while (partition >= (int)mjg[--highIndex][col])
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((int)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (int)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortIntsDescending(lowBound, highIndex, col);
		SortIntsDescending(lowIndex, highBound, col);
	}
		
	/// <summary>
	/// Descending counterpart of SortDoublesAscending.
	/// </summary>
	public void SortDoublesDescending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		double partition = (double)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while ((double)mjg[++lowIndex][col] > partition)
			{
			}
			while (partition >= (double)mjg[--highIndex][col])
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((double)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (double)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortDoublesDescending(lowBound, highIndex, col);
		SortDoublesDescending(lowIndex, highBound, col);
	}

	/// <summary>
	/// Descending counterpart of SortDatesAscending.
	/// </summary>
	public void SortDatesDescending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		DateTime partition = (DateTime)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while ((DateTime)mjg[++lowIndex][col] > partition)
			{
			}
			while (partition >= (DateTime)mjg[--highIndex][col])
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((DateTime)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (DateTime)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortDatesDescending(lowBound, highIndex, col);
		SortDatesDescending(lowIndex, highBound, col);
	}

	/// <summary>
	/// Descending counterpart of SortStringsAscending; the same null cases throw.
	/// </summary>
	public void SortStringsDescending(int lowBound, int highBound, int col)
	{
		if (highBound <= lowBound)
			return;
		string partition = (string)mjg[highBound][col];
		int lowIndex = lowBound - 1;
		int highIndex = highBound;
		int incomingLowIndex = lowBound - 1;
		int incomingHighIndex = highBound;
		while (true)
		{
			while (((string)mjg[++lowIndex][col]).CompareTo(partition) > 0)
			{
			}
			while (partition.CompareTo((string)mjg[--highIndex][col]) >= 0)
			{
				if (highIndex == lowBound)
					break;
			}
			if (lowIndex >= highIndex)
				break;
			mjo(lowIndex, highIndex);
			if ((string)mjg[lowIndex][col] == partition)
			{
				incomingLowIndex++;
				mjo(incomingLowIndex, lowIndex);
			}
			if (partition == (string)mjg[highIndex][col])
			{
				incomingHighIndex--;
				mjo(incomingHighIndex, highIndex);
			}
		}
		mjo(lowIndex, highBound);
		highIndex = lowIndex - 1;
		lowIndex++;
		for (int k = lowBound; k < incomingLowIndex; k++, highIndex--)
			mjo(k, highIndex);
		for (int k = highBound - 1; k > incomingHighIndex; k--, lowIndex++)
			mjo(k, lowIndex);
		SortStringsDescending(lowBound, highIndex, col);
		SortStringsDescending(lowIndex, highBound, col);
	}

	public override void SortRange(int lowBound, int highBound, int col)
	{
		SortByElementType(lowBound, highBound, col);
	}

	public void SortByElementType(int lowBound, int highBound, int col)
	{
		// Only mji[0] and mjj[0] are consulted, whatever col is, and lowBound and highBound go
		// unused: each branch sorts rows 0 through mjg.Length - 1. Any order other than
		// OrderBy.Ascending sorts descending, and a type outside the four leaves the rows
		// untouched.
		if (mji[0] == typeof(int))
		{
			if (mjj[0] != OrderBy.Ascending)
				SortIntsDescending(0, mjg.Length - 1, col);
			else
				SortIntsAscending(0, mjg.Length - 1, col);
		}
		else if (mji[0] == typeof(double))
		{
			if (mjj[0] != OrderBy.Ascending)
				SortDoublesDescending(0, mjg.Length - 1, col);
			else
				SortDoublesAscending(0, mjg.Length - 1, col);
		}
		else if (mji[0] == typeof(string))
		{
			if (mjj[0] != OrderBy.Ascending)
				SortStringsDescending(0, mjg.Length - 1, col);
			else
				SortStringsAscending(0, mjg.Length - 1, col);
		}
		else if (mji[0] == typeof(DateTime))
		{
			if (mjj[0] != OrderBy.Ascending)
				SortDatesDescending(0, mjg.Length - 1, col);
			else
				SortDatesAscending(0, mjg.Length - 1, col);
		}
	}

	/// <summary>
	/// Both accessors throw NotSupportedException.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			throw new NotSupportedException(CellsColor.b("", 5));
		}
		set
		{
			throw new NotSupportedException(CellsColor.b("", 8));
		}
	}
}
