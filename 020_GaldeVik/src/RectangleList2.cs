/*
 * A List of Rectangle with a capacity constructor; GetRectangles returns a new array copy of the
 * current items.
 */
using System.Collections.Generic;
using System.Drawing;

internal class RectangleList2 : List<Rectangle>
{
    internal RectangleList2()
    {
    }

    internal RectangleList2(int capacity)
        : base(capacity)
    {
    }

    internal Rectangle[] GetRectangles()
    {
        return ToArray();
    }
}
