/*
 * Splits a sequence of ListCursor items into runs of consecutive items sharing a RowIndex.
 * AdvanceBuffered loads the next run into a queue, TakeNext moves items from it one at a time into
 * the slot GetCurrent reads, and rowIndex holds the row of the item already fetched ahead, or
 * NoRow when none is pending.
 */
#region

using System;
using System.Collections;
using LanvoDex.Actions;

#endregion

internal class PageElementCursor
{
    private static readonly int NoRow;
    private IEnumerator enumerator;
    private readonly Queue queue = new Queue();
    private int rowIndex;
    private ListCursor current;

    internal PageElementCursor(IEnumerator source)
    {
        enumerator = source;
        ResetState();
    }

    internal void ResetState()
    {
        queue.Clear();
        // The source must support Reset, since the constructor calls this too.
        enumerator.Reset();
        rowIndex = NoRow;
        current = null;
    }

    internal bool AdvanceBuffered()
    {
        current = null;
        // Items of the previous run not yet taken are dropped here.
        queue.Clear();
        var hasNext = true;
        // For rows 3, 3, 5: the first call queues both row-3 items, leaves the row-5 item pending
        // and returns true; the second queues that item, reaches the end and returns true; the
        // third returns false.
        if (rowIndex == NoRow)
        {
            hasNext = enumerator.MoveNext();
            if (hasNext)
                rowIndex = ((ListCursor) enumerator.Current).RowIndex;
        }

        while (hasNext)
        {
            queue.Enqueue(enumerator.Current);
            hasNext = enumerator.MoveNext();
            if (!hasNext || rowIndex != ((ListCursor) enumerator.Current).RowIndex)
                break;
        }

        if (hasNext)
        {
            rowIndex = ((ListCursor) enumerator.Current).RowIndex;
            return true;
        }

        rowIndex = NoRow;
        return queue.Count != 0;
    }

    internal bool TakeNext()
    {
        var result = false;
        while (true)
        {
            if (queue.Count != 0)
            {
                current = (ListCursor) queue.Dequeue();
                result = true;
                break;
            }

            current = null;
            result = false;
            break;
        }

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ListCursor GetCurrent()
    {
        if (current != null)
            return current;
        throw new InvalidOperationException(PdfNamedAction.b(string.Empty, 13));
    }

    static PageElementCursor()
    {
        NoRow = -1;
    }
}
