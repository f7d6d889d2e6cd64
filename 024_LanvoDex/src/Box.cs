/*
 * Models a line segment with a color and stroke width, built either from a parsed element
 * collection or from two points. Orientation tests use a fixed small tolerance. Matching,
 * containment and touching tests use the stroke widths as tolerance. IsLineBlock checks the same
 * element path that the collection constructor reads without checks, so it should be called first.
 * Two shared comparers order segments by column or row, and Merge joins two segments of the same
 * orientation into one spanning both.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Annotations;

internal class Box : DrawableElement {
    /// <summary>
    /// Tolerance for the orientation tests in IsVertical and IsHorizontal. It is also the starting
    /// stroke width of segments built from two points.
    /// </summary>
    private const float DefaultTolerance = .01f;
    private PointF startPoint, endPoint;
    private Color lineColor;
    /// <summary>
    /// Stateless comparers shared by all callers through VerticalComparer and HorizontalComparer.
    /// </summary>
    private static readonly IComparer verticalComparer = new VerticalOrderComparer();
    private static readonly IComparer horizontalComparer = new HorizontalOrderComparer();
    /// <summary>
    /// The collection constructor overwrites this with zwn(). The point constructor and Merge's
    /// intermediate boxes keep it until SetWidth is called.
    /// </summary>
    private float width = DefaultTolerance;

    /// <summary>
    /// Precondition: IsLineBlock(blockIterator) is true. Otherwise the casts below can yield null
    /// and the dereference of block throws NullReferenceException.
    /// </summary>
    internal Box(ElementCollection2 blockIterator) {
        // The color is read only when ipe() is 0. Otherwise lineColor keeps its default value.
        if (blockIterator.ola().zwt().ipe() == 0)
        {
            lineColor = ColorConverter.mwd(((ColorSource)blockIterator.ola().zwt()).iph());
        }

        this.width = blockIterator.ola().zwn();
        ElementWrapper block = blockIterator.dgy(0) as ElementWrapper;
        PointPath pathObject = block.dgy(0) as PointPath;
        // If the path is missing or has other than two points, both endpoints stay at the default
        // (0,0).
        if (pathObject != null) {
            if (pathObject.Points().Count == 2) {
            this.startPoint = (PointF)pathObject.Points()[0];
            this.endPoint = (PointF)pathObject.Points()[1];
            }
        } 
    }

    internal Box(PointF start, PointF end) {
        this.startPoint = start;
        this.endPoint = end;
        // Width is not set here, so it stays at DefaultTolerance (0.01).
        this.lineColor = Color.Empty;
    }

    public override bool Equals(object obj) {
        bool equal = false;

        Box objLine = obj as Box;
        // Acts as a null check. For a non-null objLine, AreEqual calls objLine.Equals(null), which
        // yields false, so AreNotEqual returns true.
        if (AreNotEqual(objLine, null)) {
            // The wider stroke sets the tolerance. For widths 1 and 3, endpoints may differ by up
            // to 3 on each axis.
            float tolerance = Math.Max(Width(), objLine.Width());
            // Endpoints may match in either order, so a segment equals its swapped copy.
            bool samePoints = (PointsNear(this.StartPoint(), objLine.StartPoint(), tolerance)
                    && PointsNear(this.EndPoint(), objLine.EndPoint(), tolerance))
                || (PointsNear(this.EndPoint(), objLine.StartPoint(), tolerance)
                    && PointsNear(this.StartPoint(), objLine.EndPoint(), tolerance));
            equal = samePoints;
            // Color must match exactly. Unlike the points, it gets no tolerance.
            equal &= this.LineColor() == objLine.LineColor();
        }

        return equal;
    }

    /// <summary>
    /// Two nulls are equal. A null and a non-null are not.
    /// </summary>
    static public bool AreEqual(Box a, Box b) {
        if (a != null)
            return a.Equals(b);

        return (b == null);
    }

    static public bool AreNotEqual(Box a, Box b) {
        return !AreEqual(a, b);
    }

    public override int GetHashCode() {
        // Combines the exact coordinates and the color.
        return this.startPoint.GetHashCode() ^ this.endPoint.GetHashCode() ^ this.lineColor.GetHashCode();
    }

    internal override void Draw(Graphics g, PointF point) {
        using (Pen p = new Pen(this.LineColor(), this.Width())) {
            // Endpoints are shifted by point, so drawing is relative to that origin. For start
            // (10,5) with point (4,2), the line starts at (6,3).
            PointF norm1 = new PointF(this.StartPoint().X - point.X, this.StartPoint().Y - point.Y);
            PointF norm2 = new PointF(this.EndPoint().X - point.X, this.EndPoint().Y - point.Y);
            g.DrawLine(p, norm1, norm2);
        }
    }

    internal bool IntersectsWith(Box line) {
        return this.IntersectsWith(line, out PointF intersection);
    }

    internal bool IntersectsWith(RectangleF rect) {
        RectangleF inter = RectangleF.Intersect(rect, this.GetBounds());

        // RectangleF.Intersect returns an empty rectangle when there is no overlap. Only a result
        // with both zero width and zero height counts as no intersection.
        bool intersects = (inter.Width == 0f && inter.Height == 0) ? false : true;

        return intersects;
    }

    internal RectangleF GetBounds() {
        float halfWidth = this.Width() / 2;
        // LowerPoint has the smaller Y, which is the top edge in FromLTRB. Half the width pads
        // every side. For (0,5)-(10,5) with width 2, the bounds are LTRB (-1,4,11,6).
        return RectangleF.FromLTRB(this.LeftPoint().X - halfWidth, this.LowerPoint().Y - halfWidth, 
            this.RightPoint().X + halfWidth, this.UpperPoint().Y + halfWidth);
    }

    /// <summary>
    /// Tests only the distance across the line, using the stroke width as tolerance. Position along
    /// the line is not checked. Any segment that is not vertical is tested as horizontal.
    /// </summary>
    internal bool Contains(PointF point) {
        if (this.IsVertical())
            return NearlyEqual(point.X, this.EndPoint().X, width);

        return NearlyEqual(point.Y, this.EndPoint().Y, width);
    }

    internal void Swap() {
        PointF tmp = this.startPoint;
        this.startPoint = this.endPoint;
        this.endPoint = tmp;
    }

    /// <summary>
    /// Both segments must be vertical or both horizontal, otherwise ArgumentException is thrown.
    /// The shared coordinate comes from line1 alone. For vertical x=3 segments spanning y 0..5 and
    /// 4..9, the result is (3,0)-(3,9). Overlap is not required.
    /// </summary>
    static internal Box Merge(Box line1, Box line2) {
        Box line;
        float startx, starty;
        float endx, endy;

        if (line1.IsVertical() && line2.IsVertical()) {
            starty = Math.Min(line1.LowerPoint().Y, line2.LowerPoint().Y);
            endy = Math.Max(line1.UpperPoint().Y, line2.UpperPoint().Y);

            line = new Box(new PointF(line1.StartPoint().X, 
                starty), new PointF(line1.StartPoint().X, endy));

        }
        else if (line1.IsHorizontal() && line2.IsHorizontal()) {
        
            startx = Math.Min(line1.LeftPoint().X, line2.LeftPoint().X);
            endx = Math.Max(line1.RightPoint().X, line2.RightPoint().X);

            line = new Box(new PointF(
                startx, line1.StartPoint().Y), new PointF(endx, line1.StartPoint().Y));
        }
        else {
            throw new ArgumentException("");
        }

        // Width takes the larger value, csh gets the smaller csg(), and color comes from line1
        // only.
        line.SetWidth(Math.Max(line1.Width(), line2.Width()));
        line.csh(Math.Min(line1.csg(), line2.csg()));
        line.SetLineColor(line1.LineColor());

        return line;

    }

    static internal bool IsLineBlock(ElementCollection2 blockIterator) {
        // Accepts only a collection where olc() is null, ola() is present, ole() is false and
        // there is exactly one child. That child must be an ElementWrapper whose first child is a
        // PointPath of exactly two points.
        if (blockIterator.olc() != null || blockIterator.ola() == null ||
            blockIterator.ole() || blockIterator.dgz() != 1) 
            return false;

        if (!(blockIterator.dgy(0) is ElementWrapper)) 
            return false;

        if (!(((ElementWrapper)blockIterator.dgy(0)).dgy(0) is PointPath)) 
            return false;

        ArrayList points = ((PointPath)((ElementWrapper)blockIterator.dgy(0)).dgy(0)).Points();
        if (points.Count != 2)
            return false;

        return true;
    }

    internal bool IntersectsWith(Box line, out PointF intersection) {
        bool end = false;
        intersection = PointF.Empty;

        // The sum of both widths is the slack for every test below.
        float tol = this.Width() + line.Width();

        // Segments that are diagonal or zero-length, on either side, make the method return false.
        if (this.IsHorizontal()) {
            if (line.IsVertical()) {
                // A horizontal-vertical crossing is checked on both axes with slack. For this
                // (0,5)-(10,5) and line (3,0)-(3,8) with tol 2, Y 5 lies within [-2,10] and X 3
                // within [-2,12]. The result is true with intersection (3,5).
                end = this.StartPoint().Y >= line.LowerPoint().Y - tol
                    && this.StartPoint().Y <= line.UpperPoint().Y + tol
                    && line.StartPoint().X >= this.LeftPoint().X - tol
                    && line.StartPoint().X <= this.RightPoint().X + tol;
                if (end) {
                    intersection = new PointF(line.StartPoint().X, this.StartPoint().Y);
                }
            }
            else if (line.IsHorizontal()) {
                // Two horizontal segments intersect only if the end of one is within tol of the
                // facing end of the other, as measured by FloatComparer.zju. This checks this
                // segment's left end first, then its right end.
                end = FloatComparer.zju(this.LeftPoint(), line.RightPoint()) <= tol;
                if (end) {
                    intersection = this.LeftPoint();
                }
                else {
                    end = FloatComparer.zju(this.RightPoint(), line.LeftPoint()) <= tol;
                    intersection = line.RightPoint();
                }
            }
        }
        else if (this.IsVertical()) {
            if (line.IsHorizontal()) {
                end = line.StartPoint().Y >= this.LowerPoint().Y - tol
                    && line.StartPoint().Y <= this.UpperPoint().Y + tol
                    && this.StartPoint().X >= line.LeftPoint().X - tol
                    && this.StartPoint().X <= line.RightPoint().X + tol;
                if (end) {
                    intersection = new PointF(this.StartPoint().X, line.StartPoint().Y);
                }
            }
            else if (line.IsVertical()) {
                // Same end-to-end test as the horizontal case, checking this segment's lower end
                // against line's upper end first.
                end = FloatComparer.zju(this.LowerPoint(), line.UpperPoint()) <= tol;
                if (end) {
                    intersection = this.LowerPoint();
                }
                else {
                    end = FloatComparer.zju(this.UpperPoint(), line.LowerPoint()) <= tol;
                    intersection = this.UpperPoint();
                }
            }
        }

        return end;
    }

    static internal bool PointsNear(PointF left, PointF right, float tol) {
        return NearlyEqual(left.X, right.X, tol) && NearlyEqual(left.Y, right.Y, tol);
    }

    static internal bool NearlyEqual(float left, float right) {
        return NearlyEqual(left, right, DefaultTolerance);
    }

    static internal bool NearlyEqual(float left, float right, float tol) {
        return FloatComparer.zjt(left, right, tol);
    }

    static internal bool IsVertical(PointF left, PointF right) {
        // A zero-length segment is neither vertical nor horizontal.
        return NearlyEqual(left.X, right.X) && !NearlyEqual(left.Y, right.Y);
    }

    static internal bool IsHorizontal(PointF left, PointF right) {
        if (NearlyEqual(left.Y, right.Y)) {
            return !NearlyEqual(left.X, right.X);
        }

        return false;
    }

    static internal PointF LowerPoint(PointF left, PointF right) {
        // On equal Y, returns right. UpperPoint returns left on a tie, so the two differ for
        // horizontal segments.
        if (left.Y < right.Y) {
            return left;
        }
        return right;
    }

    static internal PointF UpperPoint(PointF left, PointF right) {
        if (right.Y > left.Y) {
            return right;
        }
        return left;
    }

    static internal PointF LeftPoint(PointF left, PointF right) {
        // On equal X, returns left. RightPoint returns right on a tie.
        if (right.X < left.X) {
            return right;
        }

        return left;
    }

    static internal PointF RightPoint(PointF left, PointF right) {
        if (left.X > right.X) {
            return left;
        }

        return right;
    }

    internal Color LineColor() {
        return lineColor;
    }

    internal void SetLineColor(Color color) {
        this.lineColor = color;
    }

    internal PointF StartPoint() {
        return startPoint;
    }

    internal PointF EndPoint() {
        return endPoint;
    }

    internal bool IsVertical() {
        return IsVertical(this.startPoint, this.endPoint);
    }

    internal bool IsHorizontal() {
        return IsHorizontal(this.startPoint, this.endPoint);
    }

    internal PointF LowerPoint() {
        return LowerPoint(this.startPoint, this.endPoint);
    }

    internal PointF UpperPoint() {
        return UpperPoint(this.startPoint, this.endPoint);
    }

    internal PointF LeftPoint() {
        return LeftPoint(this.startPoint, this.endPoint);
    }

    internal PointF RightPoint() {
        return RightPoint(this.startPoint, this.endPoint);
    }

    internal static IComparer VerticalComparer() {
        return verticalComparer;
    }

    internal static IComparer HorizontalComparer() {
        return horizontalComparer;
    }

    internal float Width() {
        return this.width;
    }

    internal void SetWidth(float value) {
        this.width = value;
    }

    private class VerticalOrderComparer : IComparer {

        public int Compare(object x, object y) {
            int result;
            Box line1 = x as Box;
            Box line2 = y as Box;

            // The `as` cast makes null and non-Box arguments alike throw ArgumentException.
            if (AreEqual(line1, null)) {
                throw new ArgumentException(Pdf3DActivation.b("",7));
            }

            if (AreEqual(line2, null)) {
                throw new ArgumentException(Pdf3DActivation.b("",7));
            }

            PointF start1 = line1.StartPoint();
            PointF start2 = line2.StartPoint();
            // Orders by the exact start X with no tolerance, so near-equal columns do not tie.
            // Within a column, the smaller lower Y comes first.
            if (start1.X != start2.X) {
                if (start1.X < start2.X) {
                    result = -1;
                }
                else {
                    result = 1;
                }
            }
            else {
                PointF lower1 = line1.LowerPoint();
                PointF lower2 = line2.LowerPoint();
                if (lower1.Y < lower2.Y) {
                    result = -1;
                }
                else if (lower1.Y > lower2.Y) {
                    result = 1;
                }
                else {
                    result = 0;
                }
            }

            return result;
        }
    }

    private class HorizontalOrderComparer : IComparer {

        public int Compare(object x, object y) {
            int result;
            Box line1 = x as Box;
            Box line2 = y as Box;

            if (AreEqual(line1, null)) {
                throw new ArgumentException(Pdf3DActivation.b("",18));
            }

            if (AreEqual(line2, null)) {
                throw new ArgumentException(Pdf3DActivation.b("",18));
            }

            PointF start1 = line1.StartPoint();
            PointF start2 = line2.StartPoint();
            // Orders by the exact start Y, then by the smaller left X within a row. Returns 0 only
            // when both keys are exactly equal.
            if (start1.Y != start2.Y) {
                if (start1.Y < start2.Y) {
                    result = -1;
                }
                else {
                    result = 1;
                }
            }
            else {
                PointF left1 = line1.LeftPoint();
                PointF left2 = line2.LeftPoint();
                if (left1.X < left2.X) {
                    result = -1;
                }
                else if (left1.X > left2.X) {
                    result = 1;
                }
                else {
                    result = 0;
                }
            }

            return result;
        }
    }
}
