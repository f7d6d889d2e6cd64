/*
 * Point list that adds conversion to an array and an in-place sort by Y coordinate.
 */
using System.Collections.Generic;
using System.Drawing;

internal class PointList : List<Point>
{
    internal PointList()
    {
    }

    internal PointList(int capacity) : base(capacity)
    {
    }

    internal Point[] ToPointArray()
    {
        return base.ToArray();
    }

    /// <summary>
    /// Orders points by ascending Y using O(n²) pairwise swaps; points with equal Y are never
    /// swapped with each other.
    /// </summary>
    internal void SortByY()
    {
        for (int i = 0; i < base.Count; i++)
        {
            for (int j = i + 1; j < base.Count; j++)
            {
                if (base[i].Y > base[j].Y)
                {
                    Point point2 = base[i];
                    base[i] = base[j];
                    base[j] = point2;
                }
            }
        }
    }
}
