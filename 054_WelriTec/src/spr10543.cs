/// <summary>
/// Builds the shapes drawn at the start and end of each path in a GeometryHelper3, according to a
/// LineEndStyle, and returns them as a two-element array: filled shapes first, outlined shapes
/// second. CreateDecorations makes a fresh instance for each call, because the style and the
/// start/end flag are kept in fields. Build passes the instance to the first element of every group
/// with processingStart set, then to the last element with it cleared. The handlers
/// AppendStartElements (for Line2) and AppendEndElements (for ArcData) read that flag to choose
/// which end and which end settings to use. They pull the path's end point back, work out the
/// heading angle, and call AddDecoration, which places a unit shape at the original end point.
/// </summary>
internal class spr10543 : IPropertySource {
    private const float ArrowWidth = 3;
    private const float ArrowLength = 3;
    private const float DiamondWidth = 3;
    private const float DiamondHeight = 3;
    private const float ClosedNotch = 1.8000001f;
    private const float OpenArrowWidth = 3.5f;
    private const float CircleDiameter = 3;
    private const float CircleOffsetX = 1.5f;
    private const float CircleOffsetY = 1.5f;
    /// <summary>
    /// Flat x,y pairs handed to the Line2 constructor; the tip is at the origin and the base
    /// corners are at y = 3, so the unshifted arrow points toward negative Y.
    /// </summary>
    private static readonly float[] ClosedArrowPoints;
    /// <summary>
    /// Same triangle as ClosedArrowPoints plus a fourth vertex at (0, ClosedNotch), on the axis
    /// between the base corners.
    /// </summary>
    private static readonly float[] ClosedPoints;
    private static readonly float[] OpenArrowPoints;
    private static readonly float[] DiamondPoints;
    /// <summary>
    /// Indexed by casting a PsLineEndSize to int, so only the first three enum values fall in
    /// range.
    /// </summary>
    private static readonly float[] SizeFactors;
    /// <summary>
    /// Indexed [width size][length size]; the Width of each entry depends only on the row and the
    /// Height only on the column.
    /// </summary>
    private static readonly System.Drawing.SizeF[][] OpenArrowSizes;
    private LineEndStyle lineStyle;
    /// <summary>
    /// Set only around the first-element visit in Build; GetEndType, GetEndWidthSize,
    /// GetEndLengthSize and both handlers read it to choose the start or end settings.
    /// </summary>
    private bool processingStart;
    private GeometryHelper3 filledShapes;
    private GeometryHelper3 outlinedShapes;
    /// <summary>
    /// Returns null for a null style, and also whenever Build finds nothing to draw, so callers
    /// must handle null as well as the two-element array.
    /// </summary>
    internal static GeometryHelper3[] CreateDecorations(GeometryHelper3 A_0, LineEndStyle A_1) {
        if (A_1 == null)
            return null;
        spr10543 a = new spr10543();
        return a.Build(A_0, A_1);
    }
    private GeometryHelper3[] Build(GeometryHelper3 A_0, LineEndStyle A_1) {
        lineStyle = A_1.__n2c624232cdd221771294dfbb();
        // Nothing is produced when the cap is BUTT and neither end has a type.
        if (lineStyle.__n4b227777d4dd1fc61c6f884f() == LanvoDex.General.Paper.Drawing.PsLineEndingCapType.BUTT && lineStyle.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54() == LanvoDex.General.Paper.Drawing.PsLineEndType.None && lineStyle.__n7902699be42c8a8e46fbbb45().__ne7f6c011776e8db7cd330b54() == LanvoDex.General.Paper.Drawing.PsLineEndType.None) {
            return null;
        }

        filledShapes = new GeometryHelper3();
        filledShapes.__n454f63ac30c8322997ef025e(A_0.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279());
        outlinedShapes = new GeometryHelper3(A_0.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca());
        Highlight s = outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a();
        float @float;
        // The value given to the outlined shapes is floored at 0.75, so 0.5 becomes 0.75 and 2
        // stays 2.
        if (lineStyle.__nef2d127de37b942baad06145() > 0.75f)
            @float = lineStyle.__nef2d127de37b942baad06145();
        else
            @float = 0.75f;
        s.__ne629fa6598d732768f7c726b(@float);
        // Outlines use solid dashes, miter joins and round caps at both ends, whatever the source
        // path used.
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Solid);
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineJoin.Miter);
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__ne629fa6598d732768f7c726b(System.Drawing.Drawing2D.LineCap.Round);
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Round);

        for (int i = 0; i < A_0.__n85daaf6f7055cd5736287fae(); ++i) {
            ElementGroup b = (ElementGroup)A_0.__n5ef6fdf32513aa7cd11f72be(i);
            // Groups for which __n1253e9373e781b7500266caa reports true, and empty groups, get no
            // decorations.
            if (b.__n1253e9373e781b7500266caa())
                continue;
            if (b.__n85daaf6f7055cd5736287fae() == 0)
                continue;
            // With a one-element group the same element is visited twice, once as the start and
            // once as the end.
            processingStart = true;
            b.__n5ef6fdf32513aa7cd11f72be(0).__n454f63ac30c8322997ef025e(this);
            processingStart = false;
            b.__n5ef6fdf32513aa7cd11f72be(b.__n85daaf6f7055cd5736287fae() - 1).__n454f63ac30c8322997ef025e(this);
        }

        // The order is fixed: index 0 holds filled shapes and index 1 holds outlined ones.
        GeometryHelper3[] c = new GeometryHelper3[2];
        c[0] = filledShapes;
        c[1] = outlinedShapes;
        return c;
    }
    /// <summary>
    /// A_0 needs at least two points, because the end point and its neighbour are both read by
    /// index.
    /// </summary>
    public override void AppendStartElements(Line2 A_0) {
        LanvoDex.General.Paper.Drawing.PsLineEndType b = GetEndType();
        LanvoDex.General.Paper.Drawing.PsLineEndSize c = GetEndWidthSize();
        LanvoDex.General.Paper.Drawing.PsLineEndSize d = GetEndLengthSize();
        LanvoDex.General.Paper.Drawing.PsLineEndType nl = b;
        float a;
        // The value a is how far the end point is pulled back along the path. For example, a
        // Closed end with value 2 and length factor 1 gives 1.5 × 2 × 1 = 3.
        switch (nl) {
        case LanvoDex.General.Paper.Drawing.PsLineEndType.ClosedArrow:
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Closed:
            a = 1.5f * lineStyle.__nef2d127de37b942baad06145() * SizeFactors[(int)d];
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Circle:
            // Diamonds and circles sit centred on the end point, so the line is not shortened for
            // them.
            a = 0;
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.OpenArrow:
            System.Drawing.SizeF e = OpenArrowSizes[(int)c][(int)d];
            // Example: value 1, width index 1 and length index 1 give a height of 1, which is
            // multiplied by 1.3 to give a pullback of 1.3.
            a = lineStyle.__nef2d127de37b942baad06145() * e.Height;
            // Small width with Large length uses 2.5, the same factor GetOffset applies to the
            // same combination.
            if (d == LanvoDex.General.Paper.Drawing.PsLineEndSize.Large && c == LanvoDex.General.Paper.Drawing.PsLineEndSize.Small)
                a *= 2.5f;
            else
                a *= 1.3f;
            break;
        // None and any other type return without shortening the line or adding a shape.
        default: return;
        }
        int p;
        int s;
        LanvoDex.General.Paper.Drawing.PsLineEndSize nlp;
        LanvoDex.General.Paper.Drawing.PsLineEndSize by;
        // The start uses points 0 and 1; the end uses the last point and the one before it.
        if (processingStart) {
            p = 0;
            s = 1;
            nlp = lineStyle.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
            by = lineStyle.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
        } else {
            p = A_0.__n5ef6fdf32513aa7cd11f72be().Count - 1;
            s = p - 1;
            nlp = lineStyle.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
            by = lineStyle.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
        }

        // Both points are copied before the list is changed, so the angle and the decoration use
        // the original end point, not the shortened one.
        System.Drawing.PointF dc = (System.Drawing.PointF)A_0.__n5ef6fdf32513aa7cd11f72be()[p];
        System.Drawing.PointF @do = (System.Drawing.PointF)A_0.__n5ef6fdf32513aa7cd11f72be()[s];
        if (a > 0)
            A_0.__n5ef6fdf32513aa7cd11f72be()[p] = MovePoint(dc, @do, a);
        // The direction runs from the neighbour to the end. The angle is acos(-y/length), mirrored
        // to 360 minus that when x is negative, so (0,-5) gives 0, (5,0) gives 90 and (-5,0) gives
        // 270. Angle 0 matches the unit shapes, which point toward negative Y. A zero-length
        // direction gives 0.
        System.Drawing.PointF id = new System.Drawing.PointF(dc.X - @do.X, dc.Y - @do.Y);
        float @if;
        if (id.X == 0 && id.Y == 0)
            @if = 0;
        else {
            float @in = -id.Y;
            float @is = @in / (float)System.Math.Sqrt((id.X * id.X) + (id.Y * id.Y));
            @if = (float)AngleConverter.__n4b227777d4dd1fc61c6f884f(System.Math.Acos(@is));
            if (id.X < 0)
                @if = 360 - @if;
        }

        this.AddDecoration(dc, @if, nlp, by);
    }
    /// <summary>
    /// For arc segments the pullback is just the style value for all three arrow-like types, with
    /// none of the size scaling used for polylines.
    /// </summary>
    public override void AppendEndElements(ArcData A_0) {
        LanvoDex.General.Paper.Drawing.PsLineEndType b = GetEndType();
        LanvoDex.General.Paper.Drawing.PsLineEndType nl = b;
        float a;
        switch (nl) {
        case LanvoDex.General.Paper.Drawing.PsLineEndType.ClosedArrow:
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Closed:
        case LanvoDex.General.Paper.Drawing.PsLineEndType.OpenArrow:
            a = lineStyle.__nef2d127de37b942baad06145();
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Circle:
            a = 0;
            break;
        default: return;
        }
        System.Drawing.PointF dc, @do;
        LanvoDex.General.Paper.Drawing.PsLineEndSize e;
        LanvoDex.General.Paper.Drawing.PsLineEndSize p;
        if (processingStart) {
            dc = A_0.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54();
            @do = A_0.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45();
            // The segment is not edited in place: a new Curve is built with the moved end point
            // and the segment's other points, then handed back to A_0.
            if (a > 0) {
                Curve s = default(Curve);
                s.__ne7f6c011776e8db7cd330b54(MovePoint(dc, @do, a));
                s.__nef2d127de37b942baad06145(A_0.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45());
                s.__n4b227777d4dd1fc61c6f884f(A_0.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145());
                s.__n7902699be42c8a8e46fbbb45(A_0.__n5ef6fdf32513aa7cd11f72be().__n2c624232cdd221771294dfbb());
                A_0.__n454f63ac30c8322997ef025e(s);
            }

            e = lineStyle.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
            p = lineStyle.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
        } else {
            dc = A_0.__n5ef6fdf32513aa7cd11f72be().__n2c624232cdd221771294dfbb();
            @do = A_0.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145();
            if (a > 0) {
                Curve s = default(Curve);
                s.__n7902699be42c8a8e46fbbb45(MovePoint(dc, @do, a));
                s.__nef2d127de37b942baad06145(A_0.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45());
                s.__n4b227777d4dd1fc61c6f884f(A_0.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145());
                s.__ne7f6c011776e8db7cd330b54(A_0.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54());
                A_0.__n454f63ac30c8322997ef025e(s);
            }

            e = lineStyle.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
            p = lineStyle.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
        }

        // Same angle rule as in AppendStartElements, measured from the original end point.
        System.Drawing.PointF by = new System.Drawing.PointF(dc.X - @do.X, dc.Y - @do.Y);
        float id;
        if (by.X == 0 && by.Y == 0)
            id = 0;
        else {
            float dc_ = -by.Y;
            float @do_ = dc_ / (float)System.Math.Sqrt((by.X * by.X) + (by.Y * by.Y));
            id = (float)AngleConverter.__n4b227777d4dd1fc61c6f884f(System.Math.Acos(@do_));
            if (by.X < 0)
                id = 360 - id;
        }

        this.AddDecoration(dc, id, e, p);
    }
    /// <summary>
    /// Moves A_0 toward A_1 by A_2. Example: (0,0) toward (3,4) by 2 gives a length of 5, a ratio
    /// of 0.4 and a result of (1.2,1.6). Coincident points return A_0 unchanged, and A_2 is not
    /// clamped, so a distance beyond A_1 carries past it.
    /// </summary>
    private static System.Drawing.PointF MovePoint(System.Drawing.PointF A_0, System.Drawing.PointF A_1, float A_2) {
        double a = A_1.X - A_0.X;
        double b = A_1.Y - A_0.Y;
        double c = System.Math.Sqrt(Square(a) + Square(b));
        double d = 0;
        if (c != 0)
            d = A_2 / c;

        return new System.Drawing.PointF((float)(A_0.X + (a * d)), (float)(A_0.Y + (b * d)));
    }
    private void AddDecoration(System.Drawing.PointF A_0, float A_1, LanvoDex.General.Paper.Drawing.PsLineEndSize A_2, LanvoDex.General.Paper.Drawing.PsLineEndSize A_3) {
        LanvoDex.General.Paper.Drawing.PsLineEndType a = GetEndType();
        ElementGroup b = new ElementGroup();
        System.Collections.ArrayList c = new System.Collections.ArrayList();
        float d, e, p;
        // The base scale d is the style value, floored at 2.
        if (lineStyle.__nef2d127de37b942baad06145() > 2) {
            d = lineStyle.__nef2d127de37b942baad06145();
        }
        else {
            d = 2;
        }

        // The group starts flagged true; only OpenArrow sets it to false. The flag later decides
        // whether the group goes to filledShapes or outlinedShapes, through
        // __n1253e9373e781b7500266caa.
        b.__n454f63ac30c8322997ef025e(true);
        // Example: value 1 gives d = 2. Width index 2 (1.68) and length index 0 (0.65) then scale
        // the x and y of the shape to 3.36 and 1.3.
        e = SizeFactors[(int)A_2];
        p = SizeFactors[(int)A_3];
        Curve[] dc;
        LanvoDex.General.Paper.Drawing.PsLineEndType nl = a;
        switch (nl) {
        case LanvoDex.General.Paper.Drawing.PsLineEndType.None:
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.ClosedArrow:
            Line2 @do = new Line2(ClosedArrowPoints);
            c.Add(@do);
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Closed:
            c.Add(new Line2(ClosedPoints));
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
            c.Add(new Line2(DiamondPoints));
            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.Circle:
            // A 3 by 3 ellipse at (-1.5,-1.5), swept 0 to 360, is centred on the origin. Each
            // returned Curve becomes its own ArcData in the group.
            EllipseShape a_ = new EllipseShape();
            a_.__ne7f6c011776e8db7cd330b54(new System.Drawing.PointF(-1.5f, -1.5f));
            a_.__ne7f6c011776e8db7cd330b54(new System.Drawing.SizeF(3, 3));
            a_.__n19581e27de7ced00ff1ce50b(0d);
            a_.__n2c624232cdd221771294dfbb(360d);
            dc = a_.__n8527a891e224136950ff32ca();
            for (int px = 0; px < dc.Length; ++px) {
                ArcData tj = new ArcData();
                tj.__n454f63ac30c8322997ef025e(dc[px]);
                c.Add(tj);
            }

            break;
        case LanvoDex.General.Paper.Drawing.PsLineEndType.OpenArrow:
            Line2 @if = new Line2(OpenArrowPoints);
            c.Add(@if);
            b.__n454f63ac30c8322997ef025e(false);
            // Open arrows take their base scale from the outlined shapes' object rather than from
            // the floored style value, and their factors from OpenArrowSizes[width][length].
            d = outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
            System.Drawing.SizeF tk = OpenArrowSizes[(int)A_2][(int)A_3];
            e = tk.Width;
            p = tk.Height;
            break;
        default: break;
        }

        // None and unrecognised types leave the list empty, so no group is added.
        if (c.Count == 0)
            return;

        e *= d;
        p *= d;
        // The steps are applied in this order: the width and length factors, a shift of GetOffset
        // along the shape's axis, the heading angle, and finally a move to the end point. Each
        // later step is appended after the earlier ones.
        TransformMatrix qx = new TransformMatrix();
        qx.__n19581e27de7ced00ff1ce50b(e, p, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        qx.__n2c624232cdd221771294dfbb(0.0f, this.GetOffset(a, A_2, A_3), System.Drawing.Drawing2D.MatrixOrder.Append);
        qx.__n2c624232cdd221771294dfbb(A_1, System.Drawing.Drawing2D.MatrixOrder.Append);
        qx.__n2c624232cdd221771294dfbb(A_0.X, A_0.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        for (int px = 0; px < c.Count; ++px) {
            TransformedShape jlb = (TransformedShape)c[px];
            jlb.__n5feceb66ffc86f38d952786c(qx);
            b.__n454f63ac30c8322997ef025e(jlb);
        }

        if (b.__n1253e9373e781b7500266caa()) {
            filledShapes.__n454f63ac30c8322997ef025e(b);
            return;
        }

        outlinedShapes.__n454f63ac30c8322997ef025e(b);
    }
    /// <summary>
    /// Only open arrows get an axial offset. Small width with Large length uses 2.5 times the
    /// outlined value, matching the 2.5 pullback in AppendStartElements.
    /// </summary>
    private float GetOffset(LanvoDex.General.Paper.Drawing.PsLineEndType A_0, LanvoDex.General.Paper.Drawing.PsLineEndSize A_1, LanvoDex.General.Paper.Drawing.PsLineEndSize A_2) {
        LanvoDex.General.Paper.Drawing.PsLineEndType a = A_0;
        switch (a) {
        case LanvoDex.General.Paper.Drawing.PsLineEndType.OpenArrow:
            if (A_1 == LanvoDex.General.Paper.Drawing.PsLineEndSize.Small && A_2 == LanvoDex.General.Paper.Drawing.PsLineEndSize.Large)
                return outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367() * 2.5f;
            return outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
        default: return 0;
        }
    }
    /// <summary>
    /// __ne7f6c011776e8db7cd330b54 on lineStyle holds the start settings and
    /// __n7902699be42c8a8e46fbbb45 holds the end settings. All three getters switch between them on
    /// processingStart.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.PsLineEndType GetEndType() {
        if (!processingStart) {
            return lineStyle.__n7902699be42c8a8e46fbbb45().__ne7f6c011776e8db7cd330b54();
        }

        return lineStyle.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
    }
    private LanvoDex.General.Paper.Drawing.PsLineEndSize GetEndLengthSize() {
        if (!processingStart) {
            return lineStyle.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
        }

        return lineStyle.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
    }
    private LanvoDex.General.Paper.Drawing.PsLineEndSize GetEndWidthSize() {
        if (!processingStart) {
            return lineStyle.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
        }

        return lineStyle.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
    }
    private static double Square(double A_0) {
        return A_0 * A_0;
    }
    /// <summary>
    /// The shape arrays are built once per type and shared by every instance. Line2 is constructed
    /// from them for each decoration.
    /// </summary>
    static spr10543() {
        ClosedArrowPoints = new float[] { -1.5f, 3, 0, 0, 1.5f, 3 };
        ClosedPoints = new float[] { -1.5f, 3, 0, 0, 1.5f, 3, 0, 1.8000001f };
        OpenArrowPoints = new float[] { -1.75f, 3, 0, 0, 1.75f, 3 };
        DiamondPoints = new float[] { 0, -1.5f, 1.5f, 0, 0, 1.5f, -1.5f, 0 };
        // The three size factors, read by AppendStartElements and AppendDecoration's scaling, for
        // size indices 0, 1 and 2.
        SizeFactors = new float[] { 0.65f, 1, 1.68f };
        // The rows are the width size and the columns are the length size, matching the
        // [width][length] lookups in AppendStartElements and AddDecoration.
        OpenArrowSizes = new System.Drawing.SizeF[3][];
        OpenArrowSizes[0] = new System.Drawing.SizeF[] { new System.Drawing.SizeF(0.7f, 0.65f), new System.Drawing.SizeF(0.7f, 1), new System.Drawing.SizeF(0.7f, 1.5f) };
        OpenArrowSizes[1] = new System.Drawing.SizeF[] { new System.Drawing.SizeF(1, 0.65f), new System.Drawing.SizeF(1, 1), new System.Drawing.SizeF(1, 1.5f) };
        OpenArrowSizes[2] = new System.Drawing.SizeF[] { new System.Drawing.SizeF(1.42f, 0.65f), new System.Drawing.SizeF(1.42f, 1), new System.Drawing.SizeF(1.42f, 1.5f) };
    }
}
