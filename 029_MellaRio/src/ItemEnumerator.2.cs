/*
 * Enumerates a Track's items by position through the non-generic IEnumerator interface, asking the
 * track for its count on each step so MoveNext and Current see its current size.
 */
using System;
using System.Collections;

internal class ItemEnumerator : IEnumerator
{
    private Track track;

    private int index = -1;

    internal ItemEnumerator(Track track)
    {
        this.track = track;
        this.index = -1;
    }

    public bool MoveNext()
    {
        this.index++;
        return this.index < this.track.Count();
    }

    object IEnumerator.Current
    {
        get
        {
            // Before the first MoveNext, or once MoveNext has returned false, Current yields null
            // instead of throwing.
            bool flag = this.index >= 0 && this.index < this.track.Count();
            object result;
            if (flag)
            {
                result = this.track.GetItem(this.index);
            }
            else
            {
                result = null;
            }
            return result;
        }
    }

    public void Reset()
    {
        this.index = -1;
    }
}
