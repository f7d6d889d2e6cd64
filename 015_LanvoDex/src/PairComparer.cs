/*
 * Orders Bounds2 objects by Top, then by Left, both ascending.
 */
using System.Collections.Generic;

internal class PairComparer : System.Collections.IComparer
{
    int System.Collections.IComparer.Compare(object x, object y)
    {
        int left1 = ((Bounds2) x).Left;
        int top1 = ((Bounds2) x).Top;
        int left2 = ((Bounds2) y).Left;
        int top2 = ((Bounds2) y).Top;
        int difference;
        // Tops 10 and 10 fall through to Left: lefts 5 and 2 give 3, so the first object sorts
        // after the second.
        if (top1 != top2)
        {
            difference = top1 - top2;
        }
        else
        {
            difference = left1 - left2;
        }
        if (difference == 0)
        {
            return 0;
        }
        return difference;
    }
}
