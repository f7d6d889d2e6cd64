/*
 * Keeps OrderedEntry items and finds them by Offset with a binary search. A sorted flag is cleared
 * on every add or insert and set by Sort2, so TryFind re-sorts only after a change. Total adds up
 * TotalSize over all entries.
 */
using System.Collections;

internal class OrderedEntryList : TokenCollection2
{
	// Data members
	private bool sorted;

	// Constructors
	public OrderedEntryList( SheetStream stream ) : base( stream )
	{
	}

	// Methods
	public int AddEntry( OrderedEntry entry )
	{
		sorted = false;
		return Add( entry );
	}

	public void InsertEntry( int index, OrderedEntry entry )
	{
		sorted = false;
		Insert( index, entry );
	}

	public bool TryFind( int offset, ref int index )
	{
		bool found;
		int lo, hi, mid, cmp;
		// Sorting by Offset is a precondition for the binary search below.
		if( !sorted )
			Sort2();

		found = false;
		lo = 0;
		hi = Count - 1;
		cmp = 0;
		while( lo <= hi )
		{
			mid = ( lo + hi ) >> 1;
			if( this[mid].Offset < offset )
				cmp = -1;
			else if( this[mid].Offset > offset )
				cmp = 1;
			else
				cmp = 0;

			if( cmp >= 0 )
			{
				// As in OrderedEntry.TryFind, a miss leaves lo at the insertion point, and a hit
				// stops the loop at the first match probed.
				hi = mid - 1;
				if( cmp == 0 )
				{
					found = true;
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

	public void Sort2()
	{
		Sort( new StartComparer() );
		sorted = true;
	}

	// Accessors
	public new OrderedEntry this[int index]
	{
		get
		{
			// An item that is not an OrderedEntry comes back as null.
			return base[index] as OrderedEntry;
		}
		set
		{
			base[index] = value;
		}
	}

	public int Total
	{
		get
		{
			// An empty list gives a total of 0.
			int total = 0;
			foreach( OrderedEntry entry in this )
			{
				total += entry.TotalSize;
			}
			return total;
		}
	}

	// Types
	private class StartComparer : IComparer
	{
		int IComparer.Compare( object first, object second )
		{
			if( (first as OrderedEntry).Offset < (second as OrderedEntry).Offset )
				return -1;
			else if( (first as OrderedEntry).Offset > (second as OrderedEntry).Offset )
				return 1;
			else
				return 0;
		}
	}
}
