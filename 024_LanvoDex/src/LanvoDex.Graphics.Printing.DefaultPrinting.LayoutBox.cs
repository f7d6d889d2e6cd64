internal partial class LayoutBox : ChartElement {
    /// <summary>
    /// Both constructors set adrz to -1 and store the rectangle in adrx.
    /// </summary>
    internal LayoutBox(float A_0, float A_1, float A_2, float A_3) {
        this.adrz = -1;
        this.adrx.X = A_0;
        this.adrx.Y = A_1;
        this.adrx.Width = A_2;
        this.adrx.Height = A_3;
    }
    internal LayoutBox(System.Drawing.RectangleF A_0) {
        this.adrz = -1;
        this.adrx = A_0;
    }
    /// <summary>
    /// True when this box lies wholly inside A_0; shared edges still count as inside.
    /// </summary>
    public bool Contains(LayoutBox A_0) {
        System.Drawing.RectangleF adrx = A_0.adrx;
        return ((((this.adrx.X >= adrx.X) && (this.adrx.Y >= adrx.Y)) && (this.adrx.Right <= adrx.Right)) && (this.adrx.Bottom <= adrx.Bottom));
    }
    /// <summary>
    /// Tiles copies of A_0's size outward from A_0's location and counts the tiles that overlap
    /// this box. Example: this box is 0,0,10,10 and A_0 is 0,0,5,5. The loops run columns and rows
    /// 0 to 3, the tiles at 0 and 5 overlap, and the last tile at 15,15 triggers the early return
    /// with 4. If no early return happens, the result is 1 whatever count reached.
    /// </summary>
    public int CountCellsIn(LayoutBox A_0) {
        System.Drawing.RectangleF that = A_0.adrx;
        System.Drawing.RectangleF adry = new System.Drawing.RectangleF();
        int count = 0;
        for (int column = 0; column < (this.adrx.Width / that.Width) + 2f; column++) {
            for (int row = 0; row < (this.adrx.Height / that.Height) + 2f; row++) {
                adry.X = that.X + (that.Width * ((float) column));
                adry.Y = that.Y + (that.Height * ((float) row));
                adry.Width = that.Width;
                adry.Height = that.Height;
                if (LayoutBox.Overlaps(adry, this.adrx)) {
                    count++;
                }
                if ((adry.Left > this.adrx.Right) && (adry.Top > this.adrx.Bottom)) {
                    return count;
                }
            }
        }
        return 1;
    }
    /// <summary>
    /// Intersect leaves an empty rectangle when there is no overlap. Touching edges or a sliver of
    /// 1 unit or less in either direction also counts as no overlap.
    /// </summary>
    private static bool Overlaps(System.Drawing.RectangleF A_0, System.Drawing.RectangleF A_1) {
        System.Drawing.RectangleF that = new System.Drawing.RectangleF(A_0.Location, A_0.Size);
        that.Intersect(A_1);
        if (that.Width <= 1f) {
            return false;
        }
        if (that.Height <= 1f) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Applies the same rule as Overlaps: the shared area must exceed 1 unit in both width and
    /// height.
    /// </summary>
    public bool IntersectsWith(LayoutBox A_0) {
        System.Drawing.RectangleF that = new System.Drawing.RectangleF(A_0.adrx.Location, A_0.adrx.Size);
        that.Intersect(this.adrx);
        return ((that.Width > 1f) && (that.Height > 1f));
    }
    public override void Accept(ContentVisitor A_0) {
    }
}
