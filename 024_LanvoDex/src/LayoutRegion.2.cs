internal partial class LayoutRegion : ExportResult
{
    /// <summary>
    /// Stores the four values as X, Y, Width and Height of jsh; both constructors also set jsj to
    /// -1.
    /// </summary>
    internal LayoutRegion(float A_0, float A_1, float A_2, float A_3)
    {
        this.jsj = -1;
        this.jsh.X = A_0;
        this.jsh.Y = A_1;
        this.jsh.Width = A_2;
        this.jsh.Height = A_3;
    }

    internal LayoutRegion(System.Drawing.RectangleF A_0)
    {
        this.jsj = -1;
        this.jsh = A_0;
    }

    /// <summary>
    /// True only when this region lies wholly inside A_0, shared edges included; it tests this
    /// against A_0, not A_0 against this.
    /// </summary>
    public bool Contains(LayoutRegion A_0)
    {
        System.Drawing.RectangleF a = A_0.jsh;
        return ((this.jsh.X >= a.X) && (this.jsh.Right <= a.Right)) && ((this.jsh.Y >= a.Y) && (this.jsh.Bottom <= a.Bottom));
    }

    /// <summary>
    /// Lays copies of A_0's rectangle in a grid from A_0's origin, stepping right and down, and
    /// counts the copies that overlap this region by more than one unit both ways.
    /// </summary>
    public int CountTiles(LayoutRegion A_0)
    {
        System.Drawing.RectangleF rectangle = A_0.jsh;
        System.Drawing.RectangleF tile = new System.Drawing.RectangleF();
        int num3 = 0;
        // The +2 adds spare columns for a grid that does not start on this region's edge: width
        // 100 with tile width 30 gives i < 5.33, so six columns.
        for (int i = 0; i < ((this.jsh.Width / rectangle.Width) + 2f); i++)
        {
            for (int j = 0; j < ((this.jsh.Height / rectangle.Height) + 2f); j++)
            {
                tile.X = rectangle.X + (rectangle.Width * i);
                tile.Y = rectangle.Y + (rectangle.Height * j);
                tile.Width = rectangle.Width;
                tile.Height = rectangle.Height;
                if (LayoutRegion.RectanglesOverlap(tile, this.jsh))
                {
                    num3++;
                }
                if ((tile.Left > this.jsh.Right) && (tile.Top > this.jsh.Bottom))
                {
                    return num3;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Rectangles that only touch intersect with zero width or height, so edge contact, and slivers
    /// of one unit or less, do not count as overlap.
    /// </summary>
    private static bool RectanglesOverlap(System.Drawing.RectangleF A_0, System.Drawing.RectangleF A_1)
    {
        System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(A_0.Location, A_0.Size);
        rectf.Intersect(A_1);
        return ((rectf.Size.Width > 1f) && (rectf.Size.Height > 1f));
    }

    public bool Overlaps(LayoutRegion A_0)
    {
        System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(A_0.jsh.Location, A_0.jsh.Size);
        rectf.Intersect(this.jsh);
        return ((rectf.Size.Width > 1f) && (rectf.Size.Height > 1f));
    }

    public override void Apply(IVisitor A_0)
    {
    }
}
