/*
 * A list of System.Drawing rectangles, with an optional starting capacity, that GetRectangles
 * returns as an array built by ToArray.
 */
using System.Collections.Generic;
using System.Drawing;

internal class RectangleList : List<Rectangle>
{

    internal RectangleList()
    {
    }

    internal RectangleList(int capacity)
        : base(capacity)
    {
    }

    internal Rectangle[] GetRectangles() {
        return ToArray();
    }
}
