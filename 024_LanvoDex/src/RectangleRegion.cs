/*
 * Rectangle element stored in upf, with tests for containment, intersection and tile counting.
 * Intersects and CountOverlappingTiles share one rule: two rectangles meet only when their common
 * area is wider and taller than 1 unit, so touching edges or thin slivers are ignored.
 */
using System.Drawing;

internal class RectangleRegion : Element
{
    internal RectangleRegion(float x, float y, float width, float height)
    {
        this.uph = -1;
        this.upf.X = x;
        this.upf.Y = y;
        this.upf.Width = width;
        this.upf.Height = height;
    }

    internal RectangleRegion(RectangleF bounds)
    {
        this.uph = -1;
        this.upf = bounds;
    }

    /// <summary>
    /// Edges are inclusive, so a rectangle equal to other counts as contained.
    /// </summary>
    public bool IsContainedIn(RectangleRegion other)
    {
        RectangleF a = other.upf;
        if (!(this.upf.X >= a.X))
        {
            return false;
        }
        if (!(this.upf.Bottom <= a.Bottom))
        {
            return false;
        }
        if (!(this.upf.Right <= a.Right))
        {
            return false;
        }
        if (!(this.upf.Y >= a.Y))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Steps through a grid of tile-sized cells from the tile's origin, column by column, and
    /// counts the cells that meet this region by the 1-unit rule. It returns as soon as a cell lies
    /// past both the right and the bottom edge. Example: region 0,0,100,100 with tile 0,0,50,50
    /// counts the four cells at 0 and 50, and then cell 150,150 returns 4. If the loops end without
    /// that exit, 1 is returned.
    /// </summary>
    public int CountOverlappingTiles(RectangleRegion tile)
    {
        RectangleF a = tile.upf;
        RectangleF b = default(RectangleF);
        int count = 0;
        for (int column = 0; column < (this.upf.Width / a.Width) + 2f; column++)
        {
            for (int row = 0; row < (this.upf.Height / a.Height) + 2f; row++)
            {
                b.X = a.X + (a.Width * column);
                b.Y = a.Y + (a.Height * row);
                b.Width = a.Width;
                b.Height = a.Height;
                if (OverlapsSignificantly(b, this.upf))
                {
                    count++;
                }
                if (b.Left > this.upf.Right && b.Top > this.upf.Bottom)
                {
                    return count;
                }
            }
        }
        return 1;
    }

    private static bool OverlapsSignificantly(RectangleF first, RectangleF second)
    {
        RectangleF a = new RectangleF(first.Location, first.Size);
        a.Intersect(second);
        SizeF b = a.Size;
        if (!(b.Height > 1f))
        {
            return false;
        }
        SizeF c = a.Size;
        if (!(c.Width > 1f))
        {
            return false;
        }
        return true;
    }

    public bool Intersects(RectangleRegion other)
    {
        RectangleF a = new RectangleF(other.upf.Location, other.upf.Size);
        a.Intersect(this.upf);
        SizeF b = a.Size;
        if (!(b.Height > 1f))
        {
            return false;
        }
        SizeF c = a.Size;
        if (!(c.Width > 1f))
        {
            return false;
        }
        return true;
    }

    public override void Accept(IVisitor visitor)
    {
    }
}
