/*
 * Orders boxed float values for IComparer-based sorting and searching.
 */
using System;
using System.Collections;

internal partial class FloatComparer : IComparer
{
    public static readonly FloatComparer Instance = new FloatComparer();

    public FloatComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // Both arguments are unboxed as float, so a null or non-float argument throws. Values
        // within 0.0001 count as equal, so 1.00005 against 1.0 gives 0.
        if (Math.Abs(((float) x) - ((float) y)) < 0.0001f)
        {
            return 0;
        }
        if (((float) x) > ((float) y))
        {
            return 1;
        }
        return -1;
    }
}
