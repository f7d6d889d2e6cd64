/*
 * Decides whether a code or character counts as a start or an end. A code matches when binary
 * search finds it in the sorted code list. Otherwise the character, or the first character of the
 * text, is tested against each range in turn. Scale is stored and returned unchanged.
 */
using System;


internal class SortedLookup
{
    private HexCodeRange[] startRanges;
    private HexCodeRange[] endRanges;
    private int[] startCodes;
    private int[] endCodes;
    private float scale;

    internal virtual float Scale
    {
        get { return scale; }
    }

    internal SortedLookup(int[] startCodes, int[] endCodes, HexCodeRange[] startRanges, HexCodeRange[] endRanges, float scale)
    {
        this.startCodes = startCodes;
        this.endCodes = endCodes;
        this.startRanges = startRanges;
        this.endRanges = endRanges;
        this.scale = scale;
        // Sorting happens in place on the caller's arrays, and BinarySearch relies on this order.
        if (startCodes != null)
            Array.Sort(this.startCodes);
        if (endCodes != null)
            Array.Sort(this.endCodes);
    }

    internal virtual bool MatchesStart(int code, string text)
    {
        if (startCodes != null && Array.BinarySearch(startCodes, code) >= 0)
            return true;
        // Empty text fails once the code check misses. The range arrays are read without a null
        // check, so they must be present.
        if (text.Length < 1)
            return false;
        char ch = text[0];
        for (int i = 0; i < startRanges.Length; i++)
        {
            if (startRanges[i].Contains(ch))
                return true;
        }
        return false;
    }

    internal virtual bool MatchesStart(int code, char ch)
    {
        if (startCodes != null && Array.BinarySearch(startCodes, code) >= 0)
            return true;
        // Unlike the string overload, this one has no empty-text case: the character is always
        // tested.
        for (int i = 0; i < startRanges.Length; i++)
        {
            if (startRanges[i].Contains(ch))
                return true;
        }
        return false;
    }

    internal virtual bool MatchesEnd(int code, string text)
    {
        if (endCodes != null && Array.BinarySearch(endCodes, code) >= 0)
            return true;
        if (text.Length < 1)
            return false;
        char ch = text[0];
        for (int i = 0; i < endRanges.Length; i++)
        {
            if (endRanges[i].Contains(ch))
                return true;
        }
        return false;
    }

    internal virtual bool MatchesEnd(int code, char ch)
    {
        if (endCodes != null && Array.BinarySearch(endCodes, code) >= 0)
            return true;
        for (int i = 0; i < endRanges.Length; i++)
        {
            if (endRanges[i].Contains(ch))
                return true;
        }
        return false;
    }
}
