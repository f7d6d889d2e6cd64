/*
 * Splits a source enumerator into runs of consecutive ElementHolder items whose nye() values
 * match. MoveNext loads the next run into the queue, DequeueCurrent then moves its items one at a
 * time into current, and Current returns that item. Spotting the end of a run means reading the
 * first item of the next one, so currentGroup carries that item's key across calls and the item is
 * not skipped.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class PageEnumerator
{
    private int currentGroup;
    private IEnumerator source;
    private ElementHolder current;
    private static readonly int NoGroup = -1;
    private Queue queue = new Queue();
    internal PageEnumerator(IEnumerator enumerator)
    {
        source = enumerator;
        // The constructor calls Reset, so source must support IEnumerator.Reset.
        Reset();
    }
    internal void Reset()
    {
        queue.Clear();
        source.Reset();
        currentGroup = NoGroup;
        current = null;
    }
    internal bool MoveNext()
    {
        current = null;
        queue.Clear();
        bool hasMore = true;
        if (currentGroup == NoGroup)
        {
            hasMore = source.MoveNext();
            if (hasMore)
            {
                currentGroup = ((ElementHolder)source.Current).nye();
            }
        }
        while (hasMore)
        {
            queue.Enqueue(source.Current);
            hasMore = source.MoveNext();
            bool sameGroup = hasMore && currentGroup == ((ElementHolder)source.Current).nye();
            if (!sameGroup)
            {
                break;
            }
        }
        // Example with keys 1, 1, 2: the first call queues both 1s, leaves source on the 2 and
        // returns true; the second queues the 2, hits the end and returns true for its non-empty
        // queue; the third finds nothing and returns false.
        if (hasMore)
        {
            currentGroup = ((ElementHolder)source.Current).nye();
            return true;
        }
        currentGroup = NoGroup;
        return queue.Count != 0;
    }
    internal bool DequeueCurrent()
    {
        if (queue.Count != 0)
        {
            current = (ElementHolder)queue.Dequeue();
            return true;
        }
        current = null;
        return false;
    }
    internal ElementHolder Current()
    {
        int key = 4;
        if (ElementHolder.nyc(current, null))
        {
            return current;
        }
        throw new InvalidOperationException(PdfNamedAction.b("", key));
    }
}
