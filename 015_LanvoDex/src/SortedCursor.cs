/*
 * Splits an enumerator of ItemLocation values into runs of consecutive items with equal Row.
 * MoveNext loads the next run into the queue, TryDequeue pops its items one at a time into
 * Current, and Reset rewinds the source, which must support Reset. Only adjacent equal rows are
 * grouped, so a row recurring later forms a new run.
 */
using System;
using System.Collections;

internal class SortedCursor
{
    /// <summary>
    /// Row of the look-ahead item already taken from the source and held in source.Current, or
    /// NoRow when none is held.
    /// </summary>
    private int row;
    private IEnumerator source;
    private ItemLocation current;
    private static readonly int NoRow;
    private Queue queue;

    internal SortedCursor(IEnumerator source)
    {
        this.queue = new Queue(); this.source = source; this.Reset();
    }

    internal void Reset()
    {
        this.queue.Clear();
        this.source.Reset();
        this.row = NoRow;
        this.current = null;
    }

    internal bool MoveNext()
    {
        this.current = null;
        this.queue.Clear();
        bool hasMore = true;
        if (this.row == NoRow)
        {
            hasMore = this.source.MoveNext();
            if (hasMore)
            {
                this.row = ((ItemLocation)this.source.Current).Row;
            }
        }
        while (hasMore)
        {
            this.queue.Enqueue(this.source.Current);
            hasMore = this.source.MoveNext();
            if (!hasMore || this.row != ((ItemLocation)this.source.Current).Row)
            {
                break;
            }
        }
        // Trace with rows 1, 1, 2: the first call queues both 1s, holds the 2 and returns true;
        // the next queues the 2, finds the source ended, resets row to NoRow and returns true; a
        // third returns false with an empty queue.
        if (hasMore)
        {
            this.row = ((ItemLocation)this.source.Current).Row;
            return true;
        }
        this.row = NoRow;
        return this.queue.Count != 0;
    }

    internal bool TryDequeue()
    {
        if (this.queue.Count != 0)
        {
            this.current = (ItemLocation)this.queue.Dequeue();
            return true;
        }
        this.current = null;
        return false;
    }

    /// <summary>
    /// Throws InvalidOperationException unless the last TryDequeue succeeded, and MoveNext also
    /// clears the current item.
    /// </summary>
    internal ItemLocation Current()
    {
        int key = 18;
        if (this.current != null)
        {
            return this.current;
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    static SortedCursor()
    {
        NoRow = -1;
    }
}
