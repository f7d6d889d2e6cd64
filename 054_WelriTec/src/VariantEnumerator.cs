/*
 * Serves a list of ListItem entries to native callers as a format enumerator, returning at most
 * one FormatEtcData per Next call. currentIndex starts at -1, and Reset returns it there, so the
 * first Next lands on item 0. A return of zero means success, and codes with the high bit set mean
 * failure.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(true), CLSCompliant(false)]
internal class VariantEnumerator : ArrayList, IFormatEnumerator
{
    private int currentIndex = -1;

    public VariantEnumerator()
    {
    }

    public uint Clone(ref IFormatEnumerator enumerator)
    {
        // Cloning is refused with a failure code, and the enumerator argument is left untouched.
        return 0x80000001;
    }

    public uint Next(uint count, ref FormatEtcData format, ref uint fetched)
    {
        // At most one item is returned per call. Count 5 gives step 1 and fetched 1. Count 0 gives
        // step 0, which re-reads the current item, or fails if nothing has been read since Reset.
        int step = (int)(count > 1 ? 1u : count);
        this.currentIndex += step;
        // The index advances before this check, so a call that fails past the end still moves it,
        // and later calls keep failing until Reset.
        if (this.currentIndex < 0 || this.currentIndex >= this.Count)
        {
            return 0x80004005;
        }
        // Every stored item must be a ListItem or the cast throws. format and fetched are written
        // only on success.
        format = ((ListItem)this[this.currentIndex]).GetFormatEtc();
        fetched = (uint)step;
        return 0;
    }

    public uint Reset()
    {
        this.currentIndex = -1;
        return 0;
    }

    public uint Skip(uint count)
    {
        // The sum is widened to long so it cannot overflow int. For example, with Count 3 after
        // Reset, Skip(4) reaches index 3 and the next Next then fails, while Skip(5) is refused
        // and the index stays where it was.
        if (this.currentIndex + (long)count > this.Count)
        {
            return 0x80004005;
        }
        this.currentIndex += (int)count;
        return 0;
    }
}
