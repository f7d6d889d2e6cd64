/*
 * Holds four corner points and pulls them toward, or pushes them from, a fixed center at the
 * midpoint of the first and third corners.
 */
using System.Drawing;

internal class Quadrilateral
{
    #region Fields
    private PointF p0 = PointF.Empty;
    private PointF p1 = PointF.Empty;
    private PointF p2 = PointF.Empty;
    private PointF p3 = PointF.Empty;
    private PointF pr = PointF.Empty;
    #endregion

    #region Constructors
    public Quadrilateral(PointF first, PointF second, PointF third, PointF fourth)
    {
        this.p0 = first;
        this.p1 = second;
        this.p2 = third;
        this.p3 = fourth;
        // The center is set only here; Scale moves the first and third corners symmetrically about
        // it, so it stays their midpoint.
        this.pr = new PointF(
            (this.p0.X + this.p2.X) / 2,
            (this.p0.Y + this.p2.Y) / 2);
    }
    #endregion

    #region Methods

    public void Scale(float factor)
    {
        this.p0 = this.Scale(this.p0, factor);
        this.p1 = this.Scale(this.p1, factor);
        this.p2 = this.Scale(this.p2, factor);
        this.p3 = this.Scale(this.p3, factor);
    }

    public RectangleF GetMidpointBounds()
    {
        // The rectangle through the midpoints of the four edges.
        float l = (this.p0.X + this.p1.X) / 2;
        float t = (this.p0.Y + this.p3.Y) / 2;
        float r = (this.p3.X + this.p2.X) / 2;
        float b = (this.p1.Y + this.p2.Y) / 2;

        // For corners (0,0), (0,10), (10,10), (10,0) this returns 0, 0, 10, 10.
        return RectangleF.FromLTRB(l, t, r, b);
    }

    private PointF Scale(PointF point, float factor)
    {
        // Moves the point toward the center by factor times its distance, so 0 leaves it and 1
        // lands on the center; (10, 0) about (0, 0) with 0.2 becomes (8, 0).
        float x  = point.X - (point.X - this.pr.X) * factor;
        float y  = point.Y - (point.Y - this.pr.Y) * factor;
        return new PointF(x, y);
    }
    #endregion

    #region Properties
    public PointF FirstCorner
    {
        get { return this.p0; }
    }

    public PointF SecondCorner
    {
        get { return this.p1; }
    }

    public PointF ThirdCorner
    {
        get { return this.p2; }
    }

    public PointF FourthCorner
    {
        get { return this.p3; }
    }

    public PointF Center
    {
        get { return this.pr; }
    }

    public PointF[] Corners
    {
        get { return new PointF[] { this.p0, this.p1, this.p2, this.p3 }; }
    }
    #endregion
}
