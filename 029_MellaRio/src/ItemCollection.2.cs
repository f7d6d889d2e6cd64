/*
 * Keeps an ordered list of EntrySource objects for one SheetContext, stored in the CollectionBase
 * inner list. The Add overloads build an entry that points back to this collection, from a name
 * plus row and column bounds, a CellRange7 or a list of values, or they append a ready entry. Each
 * overload returns the new entry's index, which is Count - 1 after the append. AssignFrom rebuilds
 * entries from another collection through xsr.
 */
using System.Collections;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal class ItemCollection : System.Collections.CollectionBase
{
    private SheetContext context;

    internal ItemCollection( SheetContext context )
    {
        this.context = context;
    }

    /// <summary>
    /// The cast assumes every stored item is an EntrySource; an index outside the list throws from
    /// InnerList.
    /// </summary>
    public EntrySource this[ int index ]
    {
        get
        {
            return ( EntrySource )InnerList[ index ];
        }
    }

    /// <summary>
    /// A null name throws RecordException with ArgumentNull. The bounds are checked by
    /// ValidateRangeBounds before any range object is built.
    /// </summary>
    public int Add( string name, int firstRow, int lastRow, int firstColumn, int lastColumn )
    {
        if( name == null )
        {
            throw new RecordException( ErrorCode.ArgumentNull, RecordTableEnumerator.b( "<top.b=..", 5 ) );
        }
        SpreadsheetUtilities.ValidateRangeBounds( firstRow, lastRow, firstColumn, lastColumn );
        CellRange7 range = new CellRange7();
        range.StartRow = firstRow;
        range.EndRow = lastRow;
        range.StartColumn = firstColumn;
        range.EndColumn = lastColumn;
        EntrySource entry = new EntrySource( this, name, range );
        InnerList.Add( entry );
        return this.Count - 1;
    }

    /// <summary>
    /// Appends the entry with no null check and no bounds check.
    /// </summary>
    internal int Add( EntrySource entry )
    {
        InnerList.Add( entry );
        return this.Count - 1;
    }

    /// <summary>
    /// Checks only the name; the range's bounds are not validated here.
    /// </summary>
    internal int Add( string name, CellRange7 range )
    {
        if( name == null )
        {
            throw new RecordException( ErrorCode.ArgumentNull, RecordTableEnumerator.b( "<top.b=..", 12 ) );
        }
        EntrySource entry = new EntrySource( this, name, range );
        InnerList.Add( entry );
        return this.Count - 1;
    }

    internal int Add( string name, System.Collections.ArrayList values )
    {
        if( name == null )
        {
            throw new RecordException( ErrorCode.ArgumentNull, RecordTableEnumerator.b( "<top.b=..", 12 ) );
        }
        EntrySource entry = new EntrySource( this, name, values );
        InnerList.Add( entry );
        return this.Count - 1;
    }

    /// <summary>
    /// Clears this list first, then for each source entry creates a new EntrySource bound to this
    /// collection and calls xsr with the original. If source is this same collection, the Clear
    /// empties it before the loop, so nothing is copied.
    /// </summary>
    internal void AssignFrom( ItemCollection source )
    {
        this.InnerList.Clear();
        for( int index = 0; index < source.Count; index++ )
        {
            EntrySource original = source[ index ];
            EntrySource copy = new EntrySource( this );
            copy.xsr( original );
        }
    }
}
