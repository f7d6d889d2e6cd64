/*
 * Collects CellValue items and records the lowest and highest RowIndex added, plus the column of
 * the last inserted item as Offset. TryFind runs a binary search by RowIndex, sorting first
 * through SortByKey when IsModified is false. SortByKey sets IsModified to true afterwards.
 */
using System.Collections;

internal class OrderedEntry : EntryBase
{
	// Data members
	private int offset = -1;
	/// <summary>
	/// A value of -1 means that no item has been added yet.
	/// </summary>
	private int minKey = -1;
	private int maxKey = -1;

	// Constructors
	public OrderedEntry( SheetStream stream ) : base( stream )
	{
	}

	// Methods
	protected override void OnItemAdded( CellValue item )
	{
		if( minKey == -1 || item.RowIndex < minKey )
			minKey = item.RowIndex;
		if( maxKey == -1 || item.RowIndex > maxKey )
			maxKey = item.RowIndex;
	}

	protected override void OnItemInserted( CellValue item )
	{
		// Offset follows the column of the most recently inserted item, not the smallest one.
		offset = item.ColumnIndex;
	}

	public bool TryFind( int key, ref int index )
	{
		bool found;
		int lo, hi, mid, cmp;
		if( !IsModified )
			SortByKey();

		found = false;
		lo = 0;
		hi = Count - 1;
		cmp = 0;
		while( lo <= hi )
		{
			mid = ( lo + hi ) >> 1;
			if( this[mid].RowIndex < key )
				cmp = -1;
			else if( this[mid].RowIndex > key )
				cmp = 1;
			else
				cmp = 0;

			// Example: for rows [2,5,9] and key 6, lo ends at 2 and the result is false, which is
			// the insertion point. For key 5, the search stops at index 1 and returns true.
			if( cmp >= 0 )
			{
				hi = mid - 1;
				if( cmp == 0 )
				{
					found = true;
					// Setting lo to mid ends the loop at once, so the first probed match is
					// returned and not necessarily the leftmost one.
					lo = mid;
				}
			}
			else
			{
				lo = mid + 1;
			}
		}
		index = lo;
		return found;
	}

	public void SortByKey()
	{
		Sort( new KeyComparer() );
		SetModified( true );
	}

	// Accessors
	public int Offset
	{
		get
		{
			return offset;
		}
	}

	public int MinKey
	{
		get
		{
			return minKey;
		}
	}

	public int MaxKey
	{
		get
		{
			return maxKey;
		}
	}

	// Types
	private class KeyComparer : IComparer
	{
		int IComparer.Compare( object first, object second )
		{
			if( (first as CellValue).RowIndex < (second as CellValue).RowIndex )
				return -1;
			else if( (first as CellValue).RowIndex > (second as CellValue).RowIndex )
				return 1;
			else
				return 0;
		}
	}
}
