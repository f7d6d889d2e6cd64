/// <summary>
/// A float layout rectangle with a depth and an index, offering containment, overlap and tile-count
/// tests. Overlaps narrower or shorter than one unit count as none.
/// </summary>
internal class LayoutRectangle :
    sprᯩ
{
    internal System.Drawing.RectangleF Area;
    internal int Depth;

    internal LayoutRectangle(float x, float y, float width, float height)
    {
        Area.X = x;
        Area.Y = y;
        Area.Width = width;
        Area.Height = height;
    }

    internal LayoutRectangle(
        System.Drawing.RectangleF area)
    {
        Area = area;
    }

    /// <summary>
    /// True when this rectangle lies within other's area, with shared edges counting as inside.
    /// </summary>
    public bool Contains(
        LayoutRectangle other)
    {
        var otherArea = other.Area;

        if (!(Area.X >= otherArea.X))
        {
            return false;
        }

        if (!(Area.Y >= otherArea.Y))
        {
            return false;
        }

        if (!(Area.Right <= otherArea.Right))
        {
            return false;
        }

        if (!(Area.Bottom <= otherArea.Bottom))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Lays copies of tile on a grid that starts at the tile's own position and counts those
    /// overlapping this area by more than one unit each way. Example: area 0,0,100,100 and tile
    /// 0,0,40,40 give three overlapping rows in each of columns 0 to 2. At column 3, row 3 (X and Y
    /// both 120) passes the area's right and bottom edges, and 9 is returned.
    /// </summary>
    public int CountTiles(
        LayoutRectangle tile)
    {
        var tileArea = tile.Area;
        var current = default(System.Drawing.RectangleF);
        var count = 0;

        for (
            var column = 0;
            column < (Area.Width / tileArea.Width) + 2;
            column++)
        {
            for (
                var row = 0;
                row < (Area.Height / tileArea.Height) + 2;
                row++)
            {
                current.X = tileArea.X + (tileArea.Width * column);
                current.Y = tileArea.Y + (tileArea.Height * row);
                current.Width = tileArea.Width;
                current.Height = tileArea.Height;

                if (Overlaps(current, Area))
                {
                    count++;
                }

                // Stops once a cell starts both right of and below the area.
                if (current.Left > Area.Right && current.Top > Area.Bottom)
                {
                    return count;
                }
            }
        }

        // Reached only when no cell gets past that corner within the loop bounds; it returns 1
        // rather than the count.
        return 1;
    }

    /// <summary>
    /// Requires the intersection to exceed 1 in both width and height, so touching edges and thin
    /// slivers are ignored.
    /// </summary>
    private static bool Overlaps(
        System.Drawing.RectangleF first,
        System.Drawing.RectangleF second)
    {
        var intersection = new System.Drawing.RectangleF(first.Location, first.Size);
        intersection.Intersect(second);

        var size = intersection.Size;

        if (!(size.Height > 1))
        {
            return false;
        }

        if (!(size.Width > 1))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies the same one-unit threshold as Overlaps to this rectangle and other, so the result
    /// does not depend on the order.
    /// </summary>
    public bool Intersects(
        LayoutRectangle other)
    {
        var intersection = new System.Drawing.RectangleF(other.Area.Location, other.Area.Size);
        intersection.Intersect(Area);

        var size = intersection.Size;

        if (!(size.Height > 1))
        {
            return false;
        }

        if (!(size.Width > 1))
        {
            return false;
        }

        return true;
    }

    public override void Accept(
        sprẸ visitor)
    {
    }

    /// <summary>
    /// Stays -1 until assigned.
    /// </summary>
    internal int Index = -1;
}
