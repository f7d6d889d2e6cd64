/*
 * Moves row and column positions through the sheet's cell storage and through every structure of
 * the document and workbook that holds positions. ShiftMarkers and PropagateToSpans take a row
 * index and a count, clamp it to the 1048576-row limit, and send it to each collaborator:
 * ShiftMarkers sends it as a negative count, PropagateToSpans as a positive one. ApplyShift does
 * the same for columns and also moves baseIndex. Compact and Normalize find empty stretches and
 * close them through ExtendSpanByOne or ShiftMarkers. The methods that do the work start with
 * Workbook.rdq().acyi() before touching any state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection.Emit;

internal partial class SheetDataWriter : IEnumerable
{
	/// <summary>
	/// Returns false and changes nothing when count is zero or negative; otherwise every
	/// collaborator below gets -count.
	/// </summary>
	public bool ShiftMarkers(int index, int count)
	{
		// Normalize relies on this: when its last empty track is at channel 0, it calls
		// ShiftMarkers(0, 0) and nothing happens.
		if (count <= 0)
		{
			return false;
		}
		Workbook.rdq().acyi();
		SpreadsheetUtilities.ValidateRowIndex(index);
		// Keeps the span inside the sheet: with index 1048570 and count 10, count becomes 6.
		if (index + count > 1048576)
		{
			count = 1048576 - index;
		}
		cellBlocks.tte(index, count);
		Workbook.rdc().osb(this.document.jtv(), index, -count);
		if (document.juw() != null)
		{
			document.juv().tpb(index, -count, document, true);
		}
		if (document.jrn != null)
		{
			document.jrn.avqm(index, -count);
		}
		formatWriter.kbf(index, -count);
		// Every listener must be a CellRange2, or the cast throws InvalidCastException. The
		// finally block disposes the enumerator, as foreach would.
		IEnumerator enumerator = listeners.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRange2 range = (CellRange2)enumerator.Current;
				range.Resize(index, -count);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (document.juj() != 0)
		{
			document.jui().aeck(index, -count);
		}
		drawingItems.ShiftColumns(index, -count);
		document.jva().aydj(index, -count);
		if (document.jse != null)
		{
			document.jvs().amln(index, -count);
		}
		if (document.jtf())
		{
			document.jsl().kar(index, -count);
		}
		document.juh().twz(index, -count);
		if (document.jty().Count != 0)
		{
			document.jty().orq(index, -count);
		}
		if (document.jtp().Count != 0)
		{
			document.jtp().ShiftRows(index, -count);
		}
		if (document.jvx().Count != 0)
		{
			document.jvx().rgp(this, index, -count, true);
		}
		if (document.jqx != null && document.jqx.Count != 0)
		{
			document.jqx.rlp(index, -count);
		}
		if (Workbook.rgf() != null && Workbook.rgf().Count != 0)
		{
			Workbook.rgf().aavl(index, -count, document);
		}
		return true;
	}
    /// <summary>
    /// Checks the index itself, then shifts by exactly one at that position through ShiftMarkers.
    /// </summary>
    public void NotifyInsertion(int index)
    {
        SpreadsheetUtilities.ValidateRowIndex(index);
        this.ShiftMarkers(index, 1);
    }
    public void Compact()
    {
        Workbook.rdq().acyi();
        // With no cells left, both stores are emptied before the trimming below runs.
        if( this.CellCount() == 0 )
        {
            this.cellBlocks.ttf();
            this.cells.Clear();
        }
        // Removes entries from the end while their vlp() is past baseIndex, and stops at the first
        // entry that is not.
        if( this.cells.Count > 0 && this.baseIndex < this.cells.aogh( this.cells.Count - 1 ).vlp() )
        {
            int num = this.cells.Count - 1;
            while( num >= 0 && this.cells.aogh( num ).vlp() > this.baseIndex )
            {
                this.cells.RemoveAt( num );
                num--;
            }
        }
        // Scans from baseIndex down to 0 and calls ExtendSpanByOne at each position where no track
        // holds a non-empty cell.
        for( int num2 = this.baseIndex ; num2 >= 0 ; num2-- )
        {
            if( this.HasCandidate( num2 ) )
                this.ExtendSpanByOne( num2 );
        }
    }
    /// <summary>
    /// Returns false as soon as any track has a non-empty cell at index. Null or empty cells count
    /// as free, and with no tracks the result is true.
    /// </summary>
    public bool HasCandidate(int index)
    {
		Workbook.rdq().acyi();
		Cell3 cell = null;
		int num = 0;
		while (num < this.cellBlocks.Count)
		{
			Track track = this.cellBlocks.tte(num);
			cell = track.FindAt(index);

			if(cell != null && !cell.IsEmpty()) {
				return false;
			}
			num++;
		}
		return true;
    }
    public void Normalize()
    {
		Workbook.rdq().acyi();
		if (this.CellCount() == 0)
		{
			this.cellBlocks.ttf();
			cells.Clear();
		}
		// row holds the lower edge of the empty run seen so far, or -1 before any track has been
		// seen. Tracks are walked from last to first.
		int row = -1;
		for (int num2 = this.cellBlocks.Count - 1; num2 >= 0; num2--)
		{
			Track track = this.cellBlocks.tte(num2);
			if (track.HasSelectedItem())
			{
				if (row == -1)
				{
					row = track.channel + 1;
				}
			}
			else if (row == -1)
			{
				row = track.channel;
			}
			else if (row != track.channel)
			{
				// Closes the gap between two tracks: with row 10 and channel 6, ShiftMarkers(7, 3)
				// runs.
				if (row - track.channel > 1)
				{
					this.ShiftMarkers(track.channel + 1, row - track.channel - 1);
				}
				row = track.channel;
			}
		}

		// If no track set row, there are no tracks, so both stores are cleared and no shift is
		// made.
		if (row < 0)
		{
			cellBlocks.ttf();
			cells.Clear();
			return;
		}
		// Closes the run of row positions that sits before the first track still counted.
		this.ShiftMarkers(0, row);
    }
    public void ApplyShift(int index, int count)
	{
		Workbook.rdq().acyi();
		SpreadsheetUtilities.ValidateColumnIndex(index);
		cellBlocks.ttm(index, count);
		// Only insertions at or before baseIndex move it. The result is capped at column index
		// 16383, so 16380 plus 5 gives 16383.
		if (index <= this.baseIndex)
		{
			baseIndex += (short)count;
			if (16383 < baseIndex)
			{
				baseIndex = 16383;
			}
		}
		cells.aoge(index, count);
		if (document.juw() != null)
		{
			document.juv().tow(index, count, document, true);
		}
		document.jva().aydg(index, count);
		if (document.jse != null)
		{
			document.jse.amlm(index, count);
		}
		drawingItems.ShiftRows(index, count);
		formatWriter.kbg(index, count);
		// Runs after the cell and format shifts, and fills the new columns with the styles of the
		// column to their left.
		RebuildEntries(index, count);

		IEnumerator enumerator = listeners.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRange2 range = (CellRange2)enumerator.Current;
				range.Shift(index, count);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		Workbook.rdc().orz(document.jtv(), index, count);
		if (document.jrn != null)
		{
			document.jrn.avql(index, count);
		}
		if (document.jtf())
		{
			document.jsl().kas(index, count);
		}
		document.juh().tww(index, count);
		if (document.juj() != 0)
		{
			document.jui().aech(index, count);
		}
		if (document.jvx().Count != 0)
		{
			document.jvx().rgn(this, index, count, true);
		}
		if (document.jtp().Count != 0)
		{
			document.jtp().ShiftColumns(index, count);
		}
	}
    public void PropagateFlagged(int index, bool flag)
    {
        this.aeap(index, 1, flag);
    }
    public void ApplyShiftAt(int index)
    {
        this.ApplyShift(index, 1);
    }
    public void PropagateShift(int index, int count)
    {
        this.PropagateToSpans( index, count, ( FormulaOptions )null );
    }
    internal void PropagateToSpans(int index, int count, FormulaOptions options)
	{
		// A null options argument, as PropagateShift passes, is replaced by a default
		// FormulaOptions.
		if (options == null)
		{
			options = new FormulaOptions();
		}
		Workbook.rdq().acyi();
		SpreadsheetUtilities.ValidateRowIndex(index);
		// The limit here is 1048575, so with index 1048570 and count 10, count becomes 6. A count
		// of zero returns before anything changes.
		if (index + count > 1048575)
		{
			count = 1048575 - index + 1;
		}
		if (count == 0)
		{
			return;
		}
		cellBlocks.ttd(index, count, options);
		Workbook.rdc().osb(document.jtv(), index, count);
		if (document.jrn != null)
		{
			document.jrn.avqm(index, count);
		}
		if (document.juw() != null && document.juw().Count != 0)
		{
			document.juv().tpb(index, count, document, true);
		}
		drawingItems.ShiftColumns(index, count);
		formatWriter.kbf(index, count);

		IEnumerator enumerator = listeners.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRange2 range = (CellRange2)enumerator.Current;
				range.Resize(index, count);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (document.juj() != 0)
		{
			document.jui().aeck(index, count);
		}
		document.jva().aydj(index, count);
		document.jvs().amln(index, count);
		if (document.jtf())
		{
			document.jsl().kar(index, count);
		}
		document.juh().twz(index, count);
		if (document.jty().Count != 0)
		{
			document.jty().orq(index, count);
		}
		if (document.jtp().Count != 0)
		{
			document.jtp().ShiftRows(index, count);
		}
		if (document.jvx().Count != 0)
		{
			document.jvx().rgp(this, index, count, true);
		}
		if (document.jqx != null && document.jqx.Count != 0)
		{
			document.jqx.rlp(index, count);
		}
		if (Workbook.rgf() != null && Workbook.rgf().Count != 0)
		{
			Workbook.rgf().aavl(index, count, document);
		}
	}
    /// <summary>
    /// Unlike PropagateToSpans, this method neither checks nor clamps index, and it updates a
    /// smaller set of collaborators.
    /// </summary>
    internal void PropagateToEntries( int index , int count , EntryOptions options )
	{
		Workbook.rdq().acyi();
		if( count == 0 )
			return;
		cellBlocks.ttd( index , count , options );
		// options is read here, so a null argument throws. The dzd flag decides whether the juv()
		// structure is shifted.
		if( options.dzd && document.juw() != null && document.juw().Count != 0 )
			document.juv().tpb( index , count , this.document , true );
		this.drawingItems.ShiftColumns( index , count );
		formatWriter.kbf( index , count );

		IEnumerator enumerator = listeners.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRange2 range = (CellRange2)enumerator.Current;
				range.Resize(index, count);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		document.jva().aydj(index, count);
		Workbook.rdc().osb( this.document.jtv() ,  index ,  count );
		document.jvs().amln( index ,  count );
	}
    public void PropagateInsertAt( int index )
    {
        this.PropagateShift( index , 1 );
    }
    private void RebuildEntries( int column , int count )
    {
        // Column 0 has no column to its left, so nothing is copied.
        if( column > 0 )
        {
            // Maps each row to the cell at column - 1. Hashtable.Add throws if two tracks give
            // cells with the same row.
            Hashtable hashtable = new Hashtable();
            for (int idx = 0; idx < this.GetCellStore().Count; idx++)
            {
                Track track = this.GetCellStore().tte(idx);
                Cell3 cell = track.FindAt(column - 1);
                if(cell != null) 
                    hashtable.Add( cell.GetRow() ,  cell );
            }

            if( hashtable.Count == 0 )
                return;

            // With column 3 and count 2, every row's style index from column 2 is set on columns 3
            // and 4.
            for( int idx = 0 ; idx < count ; idx++ )
            {
                foreach( int num in hashtable.Keys )
                {
                    Cell3 cell = ( Cell3 )hashtable[num];
                    this.GetCellAtWithFlag( num ,  column + idx ,  false ).SetXfIndex( cell.StyleIndex() );
                }
            }
        }
    }
}
