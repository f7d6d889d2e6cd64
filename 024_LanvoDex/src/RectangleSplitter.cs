/*
 * Models an axis-aligned rectangle with optional colours and cuts one rectangle into pieces
 * according to how it overlaps another. IntersectShapes is the entry point: it intersects the two
 * bounds, counts how many corners of the second rectangle fall inside the first, and picks a split
 * helper for that case; the helpers work on the lazily cached Corners and Segments, then
 * zero-width or zero-height pieces are dropped. Bounds is set only by the constructors, so the
 * cached corners and edges stay valid. A PdfPath2 made of four points can also be turned into a
 * rectangle, and TryExtractMatch compares a rectangle with its Style.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Represents a rectangular shape that can be split against other shapes.
/// </summary>
internal partial class RectangleSplitter : OverlayBase
{ 
    #region Fields

    /// <summary>
    /// const value of location precision.
    /// </summary>
    private const float CoordinatePrecision = 0.01f;
    /// <summary>
    /// Size threshold shared by IntersectShapes (overlap must exceed it on both axes), BoundsMatch
    /// (match when below it) and IsThin (at or below it).
    /// </summary>
    internal const float MinSize = 3.0F;
    /// <summary>
    /// Lazy caches filled on first use by Segments and Corners; they are never reset, which relies
    /// on bounds not changing after construction.
    /// </summary>
    private LineSegment[] segments = null;
    private PointF[] corners = null;

    /// <summary>
    /// Reference shape read by TryExtractMatch; set through the Style property or copied by the
    /// copy constructor.
    /// </summary>
    private sprṝ style = null;
    private RectangleF bounds;
    private Color fillColor = Color.Empty;
    private Color lineColor = Color.Empty;
    /// <summary>
    /// Set to true only by the FillColor and LineColor setters or by CopyColorsFrom, so an assigned
    /// Color.Empty still counts as set.
    /// </summary>
    private bool fillColorSet = false;
    private bool hasLineColor = false;
    private float lineWidth;
 
    #endregion

    #region Constructor

    internal RectangleSplitter(PdfPath2 m )
     {
        // hasLineColor is raised only for a non-empty colour, so a path whose colour ReadColor
        // cannot read draws no interior.
        this.bounds = ExtractBounds(m);
        this.lineColor = ReadColor(m);
        if (this.lineColor != Color.Empty)
        {
            this.hasLineColor = true;
        }
     }

    internal RectangleSplitter(RectangleF r)
    {
        // Builds a rectangle with no colours; callers such as SplitAtPoint copy colours afterwards
        // with CopyColorsFrom.
        this.bounds = r;
    }

    internal RectangleSplitter(RenderContext a)
    {
        // Covers the area from the origin, with a.ᜅ() and a.ᜁ() passed as width and height.
        this.bounds = new RectangleF(0,0,a.ᜅ(),a.ᜁ());
        this.hasLineColor = true;
        this.lineColor = Color.White;

    }

    internal RectangleSplitter(RectangleSplitter quad)
    {
        // lineWidth is not copied, so the copy starts with width 0 until TryExtractMatch assigns
        // one.
        this.CopyColorsFrom(quad);
        this.bounds = quad.bounds;
        this.style = quad.Style;
    }
    #endregion

    #region Methods

    internal override void Draw( Graphics g, PointF p )
    {
        // Shifts the rectangle by p, so p becomes the drawing origin: bounds at (10,10) drawn with
        // p = (4,4) land at (6,6).
        RectangleF r = Bounds;
        r.X -= p.X;
        r.Y -= p.Y;
        // The line colour fills the interior, while the fill colour strokes the border with a pen
        // of LineWidth; either part is skipped when its flag is false.
        if( HasLineColor )
        {
            SolidBrush sb = new SolidBrush( LineColor );
            // The brush and pen wrap GDI+ handles, so each is disposed in a finally block even if
            // drawing throws.
            try
            {
                g.FillRectangle( sb, r );
            }
            finally
            {
                if( sb != null )
                    sb.Dispose();
            }
        }

        if( FillColorSet )
        {
            Pen pen = new Pen( FillColor, LineWidth );
            try
            {
               sprᴕ.DrawBorder( g, pen, r ); 
            }
            finally
            {
               if( pen != null )
                   pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Copies the line and fill colours of another shape.
    /// </summary>
    internal void CopyColorsFrom(RectangleSplitter quad)
    {
        this.lineColor = quad.LineColor;
        this.hasLineColor = quad.HasLineColor;
        this.fillColor = quad.FillColor;
        this.fillColorSet = quad.FillColorSet;
    }

    public override bool Equals(object o )
    {
        bool eq = false;
        RectangleSplitter quad = o as RectangleSplitter;
        if( quad == null )
            return false;
        RectangleF current1 = Bounds;
        RectangleF rectangle1 = quad.Bounds;
        // Compares the four edges one by one within CoordinatePrecision and returns false on the
        // first that differs; colours are compared only when all edges match.
        if( !NearlyEqual(current1.Left, rectangle1.Left) )
            return false;
        current1 = Bounds;
        rectangle1 = quad.Bounds;
        if( !NearlyEqual(current1.Bottom, rectangle1.Bottom) )
            return false;
        current1 = Bounds;
        rectangle1 = quad.Bounds;
        if( !NearlyEqual(current1.Right, rectangle1.Right) )
            return false;
        current1 = Bounds;
        rectangle1 = quad.Bounds;
        if( !NearlyEqual(current1.Top, rectangle1.Top) )
            return false;
        eq = sprᴕ.ColorsApproxEqual(FillColor,quad.FillColor) && sprᴕ.ColorsApproxEqual(LineColor,quad.LineColor);

        return eq;
    }

    public override int GetHashCode5()
    {
        // Combines the exact bounds and both colours with XOR.
        return Bounds.GetHashCode()^FillColor.GetHashCode()^LineColor.GetHashCode();
    }

    public static bool operator ==(RectangleSplitter qd1, RectangleSplitter qd2)
    {
        // The casts to object keep the null checks from calling this operator again; two nulls
        // compare equal, and a non-null left side defers to Equals.
        if ((object)qd1 != null)
        {
            return qd1.Equals(qd2);
        }
        return (object)qd2 == null;
    }

    public static bool operator !=(RectangleSplitter qd1, RectangleSplitter qd2)
    {
        return !(qd1 == qd2);
    }

    /// <summary>
    /// Creates a shape from the style when its bounds match this shape.
    /// </summary>
    internal bool TryExtractMatch(out RectangleSplitter quad)
    {
        double offset = 0;
        quad = null;
        // Succeeds only when a Style exists and its bounds lie within MinSize of this shape by the
        // measure BoundsMatch computes; the Style must be a RectangleSplitter at run time for the
        // cast on the next line.
        if (this.Style != null && BoundsMatch(this.Bounds, this.Style.Bounds, out offset))
        {
            quad = new RectangleSplitter((RectangleSplitter)this.Style);
            // The result takes the Style's bounds, the deviation from BoundsMatch as its line
            // width, the Style's line colour as its fill colour and this shape's line colour; the
            // setters also raise both colour flags.
            quad.lineWidth = (float)offset;
            quad.FillColor = this.Style.LineColor;
            quad.LineColor = this.LineColor;
            return true;            
        }

        return false;
    }

    /// <summary>
    /// Determines whether the other shape contains this shape or not.
    /// </summary>
    internal bool Contains(RectangleSplitter otherQuad)
    {
        // True when the union with otherQuad equals otherQuad's bounds, that is when otherQuad
        // encloses this shape: for this = (1,1,2,2) and other = (0,0,5,5) the union is the other,
        // so the result is true.
        return RectangleF.Union(this.Bounds, otherQuad.Bounds) == otherQuad.Bounds;
    }

    /// <summary>
    /// Determines whether the quad contains point or not.
    /// </summary>
    internal bool ContainsPoint(PointF p)
    {
        // Edges count as inside, so a point on the border returns true.
        if (p.X < this.Bounds.Left || p.X > this.Bounds.Right || p.Y < this.Bounds.Top || p.Y > this.Bounds.Bottom)
        {
            return false;
        }
        return true;
    }

    internal HandleGroup ToPath()
    {
        HandleGroup lc = new HandleGroup();
        // Passes the four edges to ᜂ in Segments order, top, right, bottom, left.
        for (int i = 0; i < this.Segments.Length; i++)
        {
            lc.ᜂ(this.Segments[i]);
        }
        return lc;
    }

    internal static ShapeCollection IntersectShapes(RectangleSplitter p1, RectangleSplitter p2)
    {
        ShapeCollection qds = null;
        RectangleF r = RectangleF.Intersect(p1.Bounds, p2.Bounds);
        // Overlaps no wider or taller than MinSize (3) return null instead of an empty collection.
        if (r.Width > MinSize && r.Height > MinSize)
        {
            qds = new ShapeCollection();
            // Collects the corners of p2 that lie inside p1, edges included; their count chooses
            // the split case below.
            int c = 4;
            ArrayList list = new ArrayList(c);
            PointF[] ps = p2.Corners;
            for (int i = 0; i < c; ++i)
            {
                if (p1.ContainsPoint(ps[i]))
                {
                    list.Add(ps[i]);
                }
            }
            int n = list.Count;
            switch (n)
            {
                // No corner inside means the rectangles cross or p2 encloses p1.
                case 0:
                    qds = SplitCrossing(p1, p2);
                    break;
                case 1:
                    qds = SplitAtCorner(p1, p2, (PointF)list[0]);
                    break;
                // Two corners inside: if the first lies on p1's border, the piece is built along
                // that edge, otherwise across both corners.
                case 2:
                    if (p1.HitTest((PointF)list[0]))
                    {
                        qds = SplitAlongSegment(p1, p2, (PointF)list[0], (PointF)list[1]);
                    }
                    else
                    {
                        qds = SplitAcrossCorners(p1, p2, (PointF)list[0], (PointF)list[1]);
                    }
                    break;
                // With all four corners inside, p2 lies within p1 and the empty collection made
                // above is returned.
                case 4:
                    break;
                // A count of three lands here and throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(n));
            }
            RemoveEmpty(qds);
        }
        return qds;
    }

    /// <summary>
    /// Removes shapes whose width or height is zero.
    /// </summary>
    private static void RemoveEmpty(ShapeCollection ctrQds)
    {
        if (ctrQds == null)
        {
            return;
        }
        // Walks indices downward from ᜀ() - 1 to 0, so handling entry i with ᜀ(i) does not shift
        // the indices still to be visited.
        int i = ctrQds.ᜀ() - 1;
        while (i >= 0)
        {
            RectangleF r = ctrQds.ᜁ(i).Bounds;
            if (r.Height == 0 || r.Width == 0)
            {
                ctrQds.ᜀ(i);
            }
            i--;
        }
    }

    private static ShapeCollection SplitAlongSegment(RectangleSplitter a, RectangleSplitter b, PointF pInside, PointF pOutside)
    {
        // Starts from all four edges of b and passes the edges meeting at each of the two points
        // to lc.ᜀ; lc.ᜁ() must then equal 1, otherwise InvalidOperationException is thrown.
        HandleGroup lc = b.ToPath();
        lc.ᜀ(b.SegmentsAround(pInside));
        lc.ᜀ(b.SegmentsAround(pOutside));
        if (lc.ᜁ() != 1)
        {
            throw new InvalidOperationException();
        }
        PointF[] ps = new PointF[4];
        int j = 0;
        // Keeps the endpoints of a's edges whose orientation differs from that edge; a rectangle
        // has two such edges, which fill the four slots of ps.
        for (int i = 0; i < a.Segments.Length; i++)
        {
            if (lc.ᜀ(0).IsHorizontalLine == a.Segments[i].IsHorizontalLine)
            {
                continue;
            }
            ps[j++] = a.Segments[i].StartPoint;
            ps[j++] = a.Segments[i].EndPoint;
        }
        // The piece spans that edge's two endpoints and the endpoint in ps nearest to its start,
        // and takes b's colours.
        RectangleSplitter q = new RectangleSplitter(BoundsOfPoints(lc.ᜀ(0).EndPoint, lc.ᜀ(0).StartPoint, NearestPoint(lc.ᜀ(0).StartPoint, ps)));
        q.CopyColorsFrom(b);
        ShapeCollection quads = new ShapeCollection(1);
        quads.ᜀ(q);
        return quads;
    }

    internal bool HitTest(PointF point)
    {
        bool find = false;
        // True as soon as LineSegment.ContainsPoint accepts the point for any of the four edges.
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i].ContainsPoint(point))
            {
                find = true;
                break;
            }
        }
        return find;
    }

    internal static RectangleF BoundsOfPoints(PointF p1, PointF p2, PointF p3)
    {
        ArrayList list = new ArrayList(3);
        list.Add(p1);
        list.Add(p2);
        list.Add(p3);
        // BoundsOf needs at least three points, which this always passes.
        return BoundsOf(list);
    }

    /// <summary>
    /// Convert quad to 4 quad segments.
    /// </summary>
    internal static ShapeCollection SplitAtPoint(RectangleSplitter qd, PointF nearestPoint)
    {
        ShapeCollection qds = new ShapeCollection(4);
        LineSegment[] ls = qd.Segments;
        float[] fas = new float[12];
        int j = 0;
        // Stores three values per edge in fas: for a horizontal edge the Y of its left end, the
        // split X and the Y of its right end; for a vertical edge the X of its upper end, the
        // split Y and the X of its lower end.
        for (int i = 0; i < 4; )
        {
            if (!ls[i].IsHorizontalLine)
            {
                fas[j++] = ls[i].UpperPoint.X;
                fas[j++] = nearestPoint.Y;
                fas[j++] = ls[i].LowerPoint.X;
                i++;
                continue;
            }

            fas[j++] = ls[i].LeftPoint.Y;
            fas[j++] = nearestPoint.X;
            fas[j++] = ls[i].RightPoint.Y;
            i++;
        }

        // With edges in top, right, bottom, left order, the pieces are top-left, top-right,
        // bottom-right and bottom-left; for bounds (0,0)-(10,10) and point (4,6) they are LTRB
        // (0,0,4,6), (4,0,10,6), (4,6,10,10) and (0,6,4,10).
        qds.ᜀ(new RectangleSplitter(RectangleF.FromLTRB(fas[11], fas[0], fas[1], fas[10])));
        qds.ᜀ(new RectangleSplitter(RectangleF.FromLTRB(fas[1], fas[2], fas[3], fas[4])));
        qds.ᜀ(new RectangleSplitter(RectangleF.FromLTRB(fas[7], fas[4], fas[5], fas[6])));
        qds.ᜀ(new RectangleSplitter(RectangleF.FromLTRB(fas[9], fas[10], fas[7], fas[8])));
        // The pieces start without colours, so each takes the colours of qd.
        for (int i = 0; i < qds.ᜀ(); i++)
        {
            qds.ᜁ(i).CopyColorsFrom(qd);
        }
        return qds;
    }

    internal HandleGroup IntersectSegment(LineSegment d, out PointF[] ps)
    {
        HandleGroup lc = new HandleGroup();
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i].Intersects(d))
            {
                lc.ᜂ(Segments[i]);
            }
        }

        // ps is null when no edge meets d, and otherwise holds one point per edge met, in the same
        // order as the returned group.
        if (lc.ᜁ() > 0)
        {
            ps = new PointF[lc.ᜁ()];
        }
        else
        {
            ps = null;
            return lc;
        }

        for (int i = 0; i < lc.ᜁ(); i++)
        {
            // Each crossing takes its fixed coordinate from d and the other from the met edge's
            // start: a vertical d at x = 5 meeting an edge that starts at y = 0 gives (5,0).
            if (d.IsVerticalLine)
            {
                ps[i].X = d.StartPoint.X;
                ps[i].Y = lc.ᜀ(i).StartPoint.Y;
            }
            else
            {
                ps[i].Y = d.StartPoint.Y;
                ps[i].X = lc.ᜀ(i).StartPoint.X;
            }
        }
        return lc;
    }

    /// <summary>
    /// Finds another segment with the same orientation as the given edge.
    /// </summary>
    internal LineSegment FindSegment(LineSegment edge)
    {
        LineSegment s = null;
        // Returns the first edge, other than one comparing equal to edge, whose vertical flag
        // matches edge; null when none does.
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i] == edge)
            {
                continue;
            }
            if (Segments[i].IsVerticalLine != edge.IsVerticalLine)
            {
                continue;
            }
            s = Segments[i];
            break;
        }
        return s;
    }

    internal HandleGroup SegmentsAround(PointF p)
    {
        HandleGroup lc = new HandleGroup();
        LineSegment ec, lor;
        // Adds the edge that starts at p and the one that ends at p; either is null when p is not
        // exactly a corner.
        this.FindAdjacentSegments(p, out ec, out lor);
        lc.ᜂ(ec);
        lc.ᜂ(lor);

        return lc;
    }

    /// <summary>
    /// Get the edge starting at the point and the edge ending at it.
    /// </summary>
    internal void FindAdjacentSegments(PointF p, out LineSegment horizon, out LineSegment vertical)
    {
        horizon = null;
        vertical = null;
        // The first pass finds the edge starting at p and the second the edge ending at p; each
        // break leaves only the inner loop.
        for (int count = 0; count <= 1; count++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (count == 0)
                {
                    // Coordinates are compared exactly, so p must equal a corner taken from
                    // Corners, not merely lie near one.
                    if (this.Segments[i].StartPoint.Y == p.Y && this.Segments[i].StartPoint.X == p.X)
                    {
                        horizon = Segments[i];
                        break;
                    }
                    continue;
                }
                if (this.Segments[i].EndPoint.Y == p.Y && this.Segments[i].EndPoint.X == p.X)
                {
                    vertical = Segments[i];
                    break;
                }
            }
        }
    }

    internal static bool IsPointInside(PointF p, RectangleSplitter q)
    {
        // Same inclusive test as ContainsPoint, written as a static helper.
        if (p.X > q.Bounds.Right || p.X < q.Bounds.Left || p.Y < q.Bounds.Top || p.Y > q.Bounds.Bottom)
        {
            return false;
        }
        return true;
    }

    internal static Color ReadColor(PdfPath2 color)
    {
        // Only when ᜈ().ᜍ() equals axv.ᜁ is ᜈ() cast to ColorFill and read; any other case yields
        // Color.Empty.
        if (color.ᜈ().ᜍ() == axv.ᜁ)
        {
            ColorFill cs = (ColorFill)color.ᜈ();
            return cs.ᜀ().ᜉ();
        }
        return Color.Empty;
    }

    internal static bool IsRectangleSource(PdfPath2 ap)
    {
        // Each check rejects the path in turn; acceptance needs a single PathFigure2 whose first
        // element is a PointPath of exactly four points.
        if (ap.ᜈ() == null)
        {
            return false;
        }
        if (ap.ᜈ().ᜍ() != axv.ᜁ)
        {
            return false;
        }
        if (ap.ᜀ() != null)
        {
            return false;
        }
        if (!ap.ᜄ())
        {
            return false;
        }
        if (ap.Count != 1)
        {
            return false;
        }
        if (!(((sprἝ)ap).ᜀ(0) is PathFigure2))
        {
            return false;
        }
        PathFigure2 figure = (PathFigure2)((sprἝ)ap).ᜀ(0);
        if (!(((sprἝ)figure).ᜀ(0) is PointPath))
        {
            return false;
        }
        return ((PointPath)((sprἝ)figure).ᜀ(0)).GetDefault().Count == 4;
    }

    internal static RectangleF ExtractBounds(PdfPath2 ap)
    {
        RectangleF r = RectangleF.Empty;
        // The casts assume the layout that IsRectangleSource checks; a first element that is not a
        // PointPath, or one without four points, yields RectangleF.Empty.
        PathFigure2 fa = ((sprἝ)ap).ᜀ(0) as PathFigure2;
        PointPath pts = ((sprἝ)fa).ᜀ(0) as PointPath;
        if (pts == null)
        {
            return r;
        }
        if (pts.GetDefault().Count != 4)
        {
            return r;
        }
        bool cc = true;
        bool rt = true;
        bool lt = false;
        bool rb = false;
        int flag = 0;
        for (int i = 0; i < 4; i++)
        {

            // flag makes next run 1, 2, 3, 0, so the last edge closes from the fourth point back
            // to the first.
            int next = (++flag % 4);
            bool prevLt = lt;
            bool prevRb = rb;
            // lt and rb are the negated results of GeometryHelper2.ᜀ with CoordinatePrecision for
            // X and for Y of the edge's two points.
            lt = !GeometryHelper2.ᜀ(((PointF)pts.GetDefault()[i]).X, ((PointF)pts.GetDefault()[next]).X, CoordinatePrecision);
            rb = !GeometryHelper2.ᜀ(((PointF)pts.GetDefault()[i]).Y, ((PointF)pts.GetDefault()[next]).Y, CoordinatePrecision);
            // An edge is rejected when lt and rb are equal; from the second edge on, it is also
            // rejected when the same flag was set on the previous edge, so the two kinds of edge
            // must alternate.
            if (lt == rb)
            {
                cc = false;
                break;
            }

            // The first edge has no previous edge to compare with, so rt skips that check once.
            if (rt)
            {
                rt = false;
                continue;
            }
            if ((prevLt && lt) || (prevRb && rb))
            {
                cc = false;
                break;
            }
        }
        if (cc)
        {
            // Accepted points give their bounding box: (0,0), (10,0), (10,5), (0,5) yield the
            // rectangle at (0,0) of size 10 by 5.
            r = BoundsOf(pts.GetDefault());
        }
        return r;
    }

    private static ShapeCollection SplitCrossing(RectangleSplitter q1, RectangleSplitter q2)
    {
        // Contains is true here when q2 encloses q1, and then no piece is produced.
        if (q1.Contains(q2))
        {
            return new ShapeCollection(0);
        }

        HandleGroup sc1;
        HandleGroup sc2;
        PointF[] ps;
        byte flag = CollectCrossings(q1, q2, out sc1, out sc2, out ps);

        return SplitByCrossings(flag, q2, sc1, sc2, ps);
    }

    private static byte CollectCrossings(RectangleSplitter q1, RectangleSplitter q2, out HandleGroup handlers, out HandleGroup contain, out PointF[] ctr)
    {

        handlers = new HandleGroup();
        contain = new HandleGroup();
        ctr = new PointF[4];
        int j = 0;
        byte cc = 0;
        // For each edge of q2 met by q1's edges, counts it once, adds it to contain, and adds
        // every met q1 edge to handlers with its crossing point in ctr; ctr has room for four
        // points.
        for (int i = 0; i < q2.Segments.Length; i++)
        {
            HandleGroup s2 = q1.IntersectSegment(q2.Segments[i], out PointF[] ps);
            if (s2.ᜁ() == 0)
            {
                continue;
            }
            cc++;
            contain.ᜂ(q2.Segments[i]);
            for (int k = 0; k < s2.ᜁ(); k++)
            {
                handlers.ᜂ(s2.ᜀ(k));
                ctr[j++] = ps[k];
            }
        }
        return cc;
    }

    private static ShapeCollection SplitByCrossings(byte cross, RectangleSplitter q2, HandleGroup handlers, HandleGroup contain, PointF[] ctr)
    {
        ShapeCollection quads = null;
        // The count of q2 edges met picks the split: one goes to ᜀ, two to SplitByContained, and
        // any other count throws InvalidOperationException.
        switch (cross)
        {
            case 1:
                quads = ᜀ(q2, handlers, contain, ctr);
                break;
            case 2:
                quads = SplitByContained(q2, contain, ctr);
                break;
            default:
                throw new InvalidOperationException(nameof(cross));
        }
        return quads;
    }

    private static ShapeCollection SplitByContained(RectangleSplitter q1, HandleGroup contain, PointF[] ctr)
    {
        ShapeCollection q = null;
        // Needs the two crossed edges of q1; fewer throws ArgumentOutOfRangeException.
        if (contain.ᜁ() < 2)
        {
            throw new ArgumentOutOfRangeException();
        }

        q = new ShapeCollection();
        HandleGroup tbc = q1.ToPath();
        // Passes both crossed edges to tbc.ᜁ, then builds a piece from each of the first two
        // entries of tbc.
        tbc.ᜁ(contain.ᜀ(0));
        tbc.ᜁ(contain.ᜀ(1));
        for (int i = 0; i < 2; i++)
        {
            ArrayList ffkk = new ArrayList(4);
            // Each piece spans the edge's two endpoints and the crossing points nearest to each of
            // them, and takes q1's colours.
            ffkk.Add(tbc.ᜀ(i).StartPoint);
            ffkk.Add(NearestPoint(tbc.ᜀ(i).StartPoint, ctr));
            ffkk.Add(tbc.ᜀ(i).EndPoint);
            ffkk.Add(NearestPoint(tbc.ᜀ(i).EndPoint, ctr));
            RectangleSplitter ctrQdd = new RectangleSplitter(BoundsOf(ffkk));
            ctrQdd.CopyColorsFrom(q1);
            q.ᜀ(ctrQdd);
        }

        return q;
    }

    /// <summary>
    /// Returns the point nearest to the source point.
    /// </summary>
    private static PointF NearestPoint(PointF src, PointF[] pts)
    {
        PointF dest = PointF.Empty;
        double distance = double.PositiveInfinity;
        // Linear scan using GeometryHelper2.ᜁ as the distance; the strict comparison keeps the
        // first of equal candidates, and an empty array returns PointF.Empty.
        foreach (PointF p in pts)
        {
            double tmp = GeometryHelper2.ᜁ(src, p);

            if (tmp < distance)
            {
                dest = p;
                distance = tmp;
            }
        }
        return dest;
    }

    private static bool NearlyEqual(float v1, float v2)
    {
        return GeometryHelper2.ᜀ(v1, v2, CoordinatePrecision);
    }

    private static ShapeCollection SplitAtCorner(RectangleSplitter q1, RectangleSplitter q2, PointF cross)
    {
        // Splits q2 into four pieces at the point, then walks backward and passes to quads.ᜀ each
        // piece for which Contains(q1) is true, that is each piece enclosed by q1.
        ShapeCollection quads = SplitAtPoint(q2, cross);
        int count = quads.ᜀ()-1;
        
        while (count >= 0)
        {
            if (quads.ᜁ(count).Contains(q1))
            {
                quads.ᜀ(count);
            }
            count--;
        }
        return quads;
    }

    private static ShapeCollection SplitAcrossCorners(RectangleSplitter q1, RectangleSplitter q2, PointF cross1, PointF cross2)
    {
        ArrayList _PList = new ArrayList(4);
        for (int k = 0; k <= 1; k++)
        {
            // Handles each of the two points the same way and adds two points per point, giving
            // BoundsOf the four it needs.
            PointF src = (k == 0) ? cross1 : cross2;
            LineSegment v1, h1;
            // v1 receives the edge of q2 that starts at src and h1 the edge that ends there.
            q2.FindAdjacentSegments(src, out v1, out h1);
            PointF[] ps;
            HandleGroup hits = q1.IntersectSegment(v1, out ps);
            // Prefers v1 when q1 crosses it: the end of v1 away from src and the first crossing
            // point are kept; otherwise h1 is tried the same way, and if neither is crossed
            // InvalidOperationException is thrown.
            if (hits.ᜁ() >= 1)
            {
                _PList.Add(v1.StartPoint == src ? v1.EndPoint : v1.StartPoint);
                _PList.Add(ps[0]);
                continue;
            }
            hits = q1.IntersectSegment(h1, out ps);
            if (hits.ᜁ() < 1)
            {
                throw new InvalidOperationException();
            }
            _PList.Add(h1.StartPoint == src ? h1.EndPoint : h1.StartPoint);
            _PList.Add(ps[0]);
        }
        // One piece spanning the four kept points, with q2's colours.
        RectangleSplitter q = new RectangleSplitter(BoundsOf(_PList));
        q.CopyColorsFrom(q2);
        ShapeCollection qds = new ShapeCollection();
        qds.ᜀ(q);
        return qds;
    }

    private static bool BoundsMatch(RectangleF r1, RectangleF r2, out double location)
    {
        ArrayList ar = new ArrayList(4);
        // Takes the absolute gap of each of the four edges; ValueStatistics.ᜀ reduces them to
        // location, and the rectangles match when it is below MinSize.
        ar.Add((double)(Math.Abs(r1.Left-r2.Left)));
        ar.Add((double)(Math.Abs(r1.Right - r2.Right)));
        ar.Add((double)(Math.Abs(r1.Top - r2.Top)));
        ar.Add((double)(Math.Abs(r1.Bottom - r2.Bottom)));
        location = ValueStatistics.ᜀ(ar);
        return location < MinSize;
    }

    private static RectangleF BoundsOf(ArrayList ps)
    {
        float left = float.PositiveInfinity;
        float right = float.NegativeInfinity;
        float top = float.PositiveInfinity;
        float bottom = float.NegativeInfinity;

        // Fewer than three points throw ArgumentOutOfRangeException.
        if (ps.Count < 3)
            throw new ArgumentOutOfRangeException();

        // The infinite starting values let the first point set all four sides: (0,0), (4,1), (2,5)
        // give LTRB (0,0,4,5).
        for (int i = 0; i < ps.Count; i++)
        {
            PointF p = (PointF)ps[i];
            if (p.X < left)
            {
                left = p.X;
            }
            if (p.X > right)
            {
                right = p.X;
            }
            if (p.Y < top)
            {
                top = p.Y;
            }
            if (p.Y > bottom)
            {
                bottom = p.Y;
            }
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }
    #endregion

    #region Properties

    internal RectangleF Bounds
    {
        get { return this.bounds; }
    }

    internal Color LineColor
    {
        get { return this.lineColor; }
        // Setting a colour also raises its flag, even when the value is Color.Empty.
        set
        {
            this.lineColor = value;
            this.hasLineColor = true;
        }
    }

    internal Color FillColor
    {
        get { return this.fillColor; }
        set
        {
            this.fillColor = value;
            this.fillColorSet = true;
        }
    }

    internal bool FillColorSet
    {
        get { return this.fillColorSet; }
    }

    internal bool HasLineColor
    {
        get { return this.hasLineColor; }
    }

    /// <summary>
    /// Always false here; IsThin skips its size test when this is true.
    /// </summary>
    internal virtual bool IsHidden
    {
        get { return false; }
    }

    internal sprṝ Style
    {
        get { return style; }
        set { this.style = value; }
    }

    internal PointF[] Corners
    {
        get
        {
            // Built once in the order top-left, top-right, bottom-right, bottom-left; Segments and
            // IntersectShapes rely on this order.
            if (this.corners == null)
            {
                this.corners = new PointF[4];
                this.corners[0].X = this.Bounds.Left;
                this.corners[0].Y = this.Bounds.Top;
                this.corners[1].X = this.Bounds.Right;
                this.corners[1].Y = this.Bounds.Top;
                this.corners[2].X = this.Bounds.Right;
                this.corners[2].Y = this.Bounds.Bottom;
                this.corners[3].X = this.Bounds.Left;
                this.corners[3].Y = this.Bounds.Bottom;
            }
            return this.corners;
        }
    }

    internal bool IsThin
    {
        get
        {
            if (this.IsHidden)
            {
                return false;
            }
            RectangleF rect = this.Bounds;
            // Thin when either side is at most MinSize (3): 20 by 3 is thin, 20 by 3.5 is not.
            if (rect.Width <= MinSize)
            {
                return true;
            }
            return this.Bounds.Height <= MinSize;
        }
    }

    /// <summary>
    /// Gets the center line of the shape.
    /// </summary>
    internal LineSegment CenterLine
    {
        get
        {
            LineSegment ct;       
            PointF curAt = this.Bounds.Location;
            
            float offset;
            PointF move;
            // Runs along the longer side through the middle of the shorter one, with the shorter
            // side as thickness: bounds (0,0,20,4) give (0,2) to (20,2) with thickness 4; a square
            // gets a vertical line.
            if (this.Bounds.Width > this.Bounds.Height) //horizontal
            {
                offset = this.Bounds.Height;
                curAt.Y += offset / 2;
                move = new PointF(this.Bounds.Right, curAt.Y);
            }
            else
            {
                offset = this.Bounds.Width;
                curAt.X += offset / 2;                              
                move = new PointF(curAt.X, this.Bounds.Bottom);
            }
            ct = new LineSegment(curAt, move);
            ct.LineColor = this.LineColor;
            ct.ᜂ(this.ᜑ());
            ct.Thickness = offset;
            return ct;
        }
    }

    internal float LineWidth
    {
        get { return this.lineWidth; }
    }

    internal LineSegment[] Segments
    {
        get
        {
            if (this.segments == null)
            {
                // Edge i runs from corner i to the next corner, wrapping from 3 back to 0, which
                // gives top, right, bottom and left edges.
                int m = 4;
                this.segments = new LineSegment[m];
                for (int i = 0; i < m; i++)
                {
                    int next=(i==(m-1))?0:(i+1);                  
                    this.segments[i] = new LineSegment(this.Corners[i], this.Corners[next]);
                    // FillColor and LineWidth are read only when the edges are first built; later
                    // changes are not applied to the cached edges.
                    this.segments[i].LineColor = this.FillColor;
                    this.segments[i].Thickness = this.LineWidth;
                    this.segments[i].ᜂ(this.ᜑ());
                }
            }
            return this.segments;
        }
    }

    #endregion
}
