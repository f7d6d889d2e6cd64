/*
 * Turns the line-end settings of a style into extra shapes drawn at the two ends of each stroked
 * child of an element. Build sets the shared fields style, filledShapes and outlinedShapes. For
 * each qualifying child it then passes this visitor to the child's first item with isStart true
 * and to its last item with isStart false, so isStart must be set before each visit. Each Visit
 * override pulls the path end back by an offset that depends on the end type, measures the end
 * direction as an angle, and calls AddLineEnd. AddLineEnd places a small template shape using a
 * scale, shift, rotation and translation matrix, and appends it to the filled or outlined
 * collection, which Build returns as a two-item array.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineEndingBuilder : ShapeVisitor
{
    /// <summary>
    /// Line style in use; Build sets it from lineStyle.__n2c624232cdd221771294dfbb() and every
    /// other method reads it, so Build must run first.
    /// </summary>
    private LineEndingStyle style;

    /// <summary>
    /// Selects which end the current visit handles: true reads the __ne7f6c011776e8db7cd330b54 side
    /// of style and the first point, false reads the __n7902699be42c8a8e46fbbb45 side and the last
    /// point.
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Receives the groups whose __n1253e9373e781b7500266caa flag stays true; every end type except
    /// Open leaves that flag set.
    /// </summary>
    private DrawingElement filledShapes;

    /// <summary>
    /// Receives Open line ends; its brush operation also supplies the scale and the tip shift that
    /// AddLineEnd and GetTipOffset use for them.
    /// </summary>
    private DrawingElement outlinedShapes;

    /// <summary>
    /// The oval is 3 by 3 units and is centred on the origin when the arc is built, so Oval ends
    /// need no pull-back offset.
    /// </summary>
    private const float OvalWidth = 3f;

    private const float DiamondWidth = 3f;

    private const float OvalHeight = 3f;

    private const float DiamondHeight = 3f;

    /// <summary>
    /// Matches the last point of StealthPoints, which lies on the axis between the tip and the
    /// base, so the back of the shape is indented.
    /// </summary>
    private const float StealthInset = 1.8000001f;

    private const float WideArrowLength = 3.5f;

    private const float ArrowLength = 3f;

    private const float HalfArrowWidth = 1.5f;

    private const float HalfOvalSize = 1.5f;

    /// <summary>
    /// Flat x,y pairs in template units, with the tip at the origin and the base at y = 3, so an
    /// unrotated shape points toward negative Y: tip (0,0), base corners (-1.5,3) and (1.5,3).
    /// </summary>
    private static readonly float[] TrianglePoints;

    private static readonly float[] StealthPoints;

    private static readonly float[] OpenArrowPoints;

    /// <summary>
    /// Four points each 1.5 units from the origin, so the diamond is centred on the line end rather
    /// than ending at it.
    /// </summary>
    private static readonly float[] DiamondPoints;

    /// <summary>
    /// Indexed by the integer value of PsLineEndSize, so that enum must map to 0 through 2; for
    /// example, index 2 enlarges the shape by 1.68.
    /// </summary>
    private static readonly float[] LengthFactors;

    /// <summary>
    /// Open-arrow factors indexed [width][length]: Width depends only on the width index (0.7, 1,
    /// 1.42) and Height only on the length index (0.65, 1, 1.5).
    /// </summary>
    private static readonly System.Drawing.SizeF[][] SizeFactors;

    /// <summary>
    /// The list needs at least two points, because the end point's neighbour is read by index.
    /// </summary>
    public override void Visit(CurvePath path)
    {
        LanvoDex.General.Paper.Drawing.PsLineEndType lineEndType = GetLineEndType();
        LanvoDex.General.Paper.Drawing.PsLineEndSize lineEndWidth = GetLineEndWidth();
        LanvoDex.General.Paper.Drawing.PsLineEndSize lineEndLength = GetLineEndLength();
        float offset;
        // Offset is how far the path end is pulled back toward its neighbour so the line stops
        // inside the head; Diamond and Oval are centred on the end and keep 0, and any other type
        // adds nothing.
        switch (lineEndType)
        {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth:
                // Example: a style value of 2 and a length of index 2 give 1.5 * 2 * 1.68 = 5.04.
                offset = (float)(1.5f * style.__nef2d127de37b942baad06145()) * LengthFactors[(int)lineEndLength];
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Oval:
                offset = 0f;
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Open:
                {
                    System.Drawing.SizeF sizeF = SizeFactors[(int)lineEndWidth][(int)lineEndLength];
                    offset = style.__nef2d127de37b942baad06145() * sizeF.Height;
                    // Example: width index 1, length index 2 and style value 2 give 2 * 1.5 = 3,
                    // then 3 * 1.3 = 3.9. A Long length with a Short width uses 2.5 instead, the
                    // same pair that GetTipOffset shifts by 2.5.
                    if (lineEndLength == LanvoDex.General.Paper.Drawing.PsLineEndSize.Long && lineEndWidth == LanvoDex.General.Paper.Drawing.PsLineEndSize.Short)
                    {
                        offset *= 2.5f;
                    }
                    else
                    {
                        offset *= 1.3f;
                    }
                }
                break;
            default:
                return;
        }
        int index;
        int neighbour;
        LanvoDex.General.Paper.Drawing.PsLineEndSize endWidth;
        LanvoDex.General.Paper.Drawing.PsLineEndSize endLength;
        if (isStart)
        {
            index = 0;
            neighbour = 1;
            endWidth = style.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
            endLength = style.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            index = path.__n5ef6fdf32513aa7cd11f72be().Count - 1;
            neighbour = index - 1;
            endWidth = style.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
            endLength = style.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
        }
        // Both points are read before the list entry is replaced, so the head sits at the original
        // end and the angle uses the unshortened segment.
        System.Drawing.PointF endPoint = (System.Drawing.PointF)path.__n5ef6fdf32513aa7cd11f72be()[index];
        System.Drawing.PointF nextPoint = (System.Drawing.PointF)path.__n5ef6fdf32513aa7cd11f72be()[neighbour];
        if (offset > 0f)
        {
            path.__n5ef6fdf32513aa7cd11f72be()[index] = MovePoint(endPoint, nextPoint, offset);
        }
        // The angle is measured from the negative Y axis and mirrored to 360 minus the value when
        // X is negative. Example: direction (0,-1) gives cosine 1 and angle 0, matching the
        // templates whose tip points to negative Y. A zero-length direction keeps angle 0.
        System.Drawing.PointF direction = new System.Drawing.PointF(endPoint.X - nextPoint.X, endPoint.Y - nextPoint.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float cosine = -direction.Y / (float)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            angle = (float)AngleMath2.__n4b227777d4dd1fc61c6f884f(System.Math.Acos(cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        AddLineEnd(endPoint, angle, endWidth, endLength);
    }

    /// <summary>
    /// Same steps as Visit(CurvePath) for a curve-based item, except that Arrow, Stealth and Open
    /// all use the style value itself as the offset.
    /// </summary>
    public override void Visit(CurveSet curves)
    {
        LanvoDex.General.Paper.Drawing.PsLineEndType lineEndType = GetLineEndType();
        float offset;
        switch (lineEndType)
        {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Open:
                offset = style.__nef2d127de37b942baad06145();
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Oval:
                offset = 0f;
                break;
            default:
                return;
        }
        System.Drawing.PointF endPoint;
        System.Drawing.PointF nextPoint;
        LanvoDex.General.Paper.Drawing.PsLineEndSize endWidth;
        LanvoDex.General.Paper.Drawing.PsLineEndSize endLength;
        if (isStart)
        {
            endPoint = curves.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54();
            nextPoint = curves.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45();
            // Builds a fresh ElementStyle with the first value moved by offset toward nextPoint
            // and the other three copied from the current one, then hands it to
            // curves.__n454f63ac30c8322997ef025e. endPoint and nextPoint were read earlier, so the
            // head and angle still use the original end.
            if (offset > 0f)
            {
                ElementStyle segment = default(ElementStyle);
                segment.__ne7f6c011776e8db7cd330b54(MovePoint(endPoint, nextPoint, offset));
                segment.__nef2d127de37b942baad06145(curves.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45());
                segment.__n4b227777d4dd1fc61c6f884f(curves.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145());
                segment.__n7902699be42c8a8e46fbbb45(curves.__n5ef6fdf32513aa7cd11f72be().__n2c624232cdd221771294dfbb());
                curves.__n454f63ac30c8322997ef025e(segment);
            }
            endWidth = style.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
            endLength = style.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
        }
        else
        {
            endPoint = curves.__n5ef6fdf32513aa7cd11f72be().__n2c624232cdd221771294dfbb();
            nextPoint = curves.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145();
            // Mirror of the start case: the last value is moved and the first value is copied.
            if (offset > 0f)
            {
                ElementStyle segment = default(ElementStyle);
                segment.__n7902699be42c8a8e46fbbb45(MovePoint(endPoint, nextPoint, offset));
                segment.__nef2d127de37b942baad06145(curves.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45());
                segment.__n4b227777d4dd1fc61c6f884f(curves.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145());
                segment.__ne7f6c011776e8db7cd330b54(curves.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54());
                curves.__n454f63ac30c8322997ef025e(segment);
            }
            endWidth = style.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
            endLength = style.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
        }
        System.Drawing.PointF direction = new System.Drawing.PointF(endPoint.X - nextPoint.X, endPoint.Y - nextPoint.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float cosine = -direction.Y / (float)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            angle = (float)AngleMath2.__n4b227777d4dd1fc61c6f884f(System.Math.Acos(cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        AddLineEnd(endPoint, angle, endWidth, endLength);
    }

    /// <summary>
    /// Moves from toward to by distance without clamping, so a distance longer than the gap passes
    /// beyond to. Example: (0,0) toward (10,0) by 3 gives (3,0). Equal points give ratio 0 and
    /// return from unchanged.
    /// </summary>
    private static System.Drawing.PointF MovePoint(System.Drawing.PointF from, System.Drawing.PointF to, float distance)
    {
        double dx = to.X - from.X;
        double dy = to.Y - from.Y;
        double length = System.Math.Sqrt(Square(dx) + Square(dy));
        double ratio = 0.0;
        if (length != 0.0)
        {
            ratio = distance / length;
        }
        return new System.Drawing.PointF((float)(from.X + dx * ratio), (float)(from.Y + dy * ratio));
    }

    /// <summary>
    /// Builds the template for the current end type, transforms it onto point, and adds it as one
    /// group to filledShapes or outlinedShapes.
    /// </summary>
    private void AddLineEnd(System.Drawing.PointF point, float angle, LanvoDex.General.Paper.Drawing.PsLineEndSize endWidth, LanvoDex.General.Paper.Drawing.PsLineEndSize endLength)
    {
        LanvoDex.General.Paper.Drawing.PsLineEndType lineEndType = GetLineEndType();
        BrushTransform group = new BrushTransform();
        System.Collections.ArrayList parts = new System.Collections.ArrayList();
        float scale;
        // The scale has a floor of 2, so a style value of 1 still scales by 2; above 2 the style
        // value is used.
        if (style.__nef2d127de37b942baad06145() <= 2.0)
        {
            scale = 2f;
        }
        else
        {
            scale = style.__nef2d127de37b942baad06145();
        }
        // Marks the group for filledShapes; only the Open case clears this flag.
        group.__n454f63ac30c8322997ef025e(true);
        float scaleX = LengthFactors[(int)endWidth];
        float scaleY = LengthFactors[(int)endLength];
        switch (lineEndType)
        {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow:
                parts.Add(new CurvePath(TrianglePoints));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth:
                parts.Add(new CurvePath(StealthPoints));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
                parts.Add(new CurvePath(DiamondPoints));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Oval:
                {
                    // A full 0-to-360 arc in a 3 by 3 box centred on the origin; each returned
                    // segment becomes its own CurveSet part.
                    ArcGeometry arc = new ArcGeometry();
                    arc.__ne7f6c011776e8db7cd330b54(new System.Drawing.PointF(-OvalWidth / 2f, -OvalHeight / 2f));
                    arc.__ne7f6c011776e8db7cd330b54(new System.Drawing.SizeF(OvalWidth, OvalHeight));
                    arc.__n19581e27de7ced00ff1ce50b(0.0);
                    arc.__n2c624232cdd221771294dfbb(360.0);
                    ElementStyle[] segments = arc.__n8527a891e224136950ff32ca();
                    for (int i = 0; i < segments.Length; i++)
                    {
                        CurveSet curve = new CurveSet();
                        curve.__n454f63ac30c8322997ef025e(segments[i]);
                        parts.Add(curve);
                    }
                }
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Open:
                {
                    parts.Add(new CurvePath(OpenArrowPoints));
                    group.__n454f63ac30c8322997ef025e(false);
                    // Open heads scale by the outline pen value and by SizeFactors instead of
                    // LengthFactors, and go to the outlined collection rather than the filled one.
                    scale = outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
                    System.Drawing.SizeF sizeF = SizeFactors[(int)endWidth][(int)endLength];
                    scaleX = sizeF.Width;
                    scaleY = sizeF.Height;
                }
                break;
        }
        // Only a type outside the five cases leaves parts empty, and then nothing is added.
        if (parts.Count == 0)
        {
            return;
        }
        scaleX *= scale;
        scaleY *= scale;
        // Order of operations: scale the template, shift it along its own Y by GetTipOffset,
        // rotate it by angle, then move it to point. Example: an Arrow with scale 2 and both
        // indexes at 1 gives factor 2, so the base corners move to (-3,6) and (3,6) before
        // rotation.
        TransformMatrix matrix = new TransformMatrix();
        matrix.__n19581e27de7ced00ff1ce50b(scaleX, scaleY, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        matrix.__n2c624232cdd221771294dfbb(0f, GetTipOffset(lineEndType, endWidth, endLength), System.Drawing.Drawing2D.MatrixOrder.Append);
        matrix.__n2c624232cdd221771294dfbb(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
        matrix.__n2c624232cdd221771294dfbb(point.X, point.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        for (int i = 0; i < parts.Count; i++)
        {
            // Every part must be a LineEndPart or the cast throws; the matrix is applied to each
            // part before the part is added to group.
            LineEndPart part = (LineEndPart)parts[i];
            part.__n5feceb66ffc86f38d952786c(matrix);
            ((ElementContainer)group).__n454f63ac30c8322997ef025e((IVisitable)part);
        }
        if (group.__n1253e9373e781b7500266caa())
        {
            ((ElementContainer)filledShapes).__n454f63ac30c8322997ef025e((IVisitable)group);
        }
        else
        {
            ((ElementContainer)outlinedShapes).__n454f63ac30c8322997ef025e((IVisitable)group);
        }
    }

    /// <summary>
    /// Only Open heads are shifted back along the line, by the outline pen value, or by 2.5 times
    /// it for a Short width with a Long length; every other type returns 0.
    /// </summary>
    private float GetTipOffset(LanvoDex.General.Paper.Drawing.PsLineEndType lineEndType, LanvoDex.General.Paper.Drawing.PsLineEndSize endWidth, LanvoDex.General.Paper.Drawing.PsLineEndSize endLength)
    {
        if (lineEndType != LanvoDex.General.Paper.Drawing.PsLineEndType.Open)
        {
            return 0f;
        }
        if (endWidth == LanvoDex.General.Paper.Drawing.PsLineEndSize.Short && endLength == LanvoDex.General.Paper.Drawing.PsLineEndSize.Long)
        {
            return outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367() * 2.5f;
        }
        return outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
    }

    /// <summary>
    /// These three getters read the start side of style when isStart is true and the end side
    /// otherwise, so they must be called during a visit after isStart is set.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.PsLineEndType GetLineEndType()
    {
        if (!isStart)
        {
            return style.__n7902699be42c8a8e46fbbb45().__ne7f6c011776e8db7cd330b54();
        }
        return style.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
    }

    private LanvoDex.General.Paper.Drawing.PsLineEndSize GetLineEndLength()
    {
        if (!isStart)
        {
            return style.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
        }
        return style.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
    }

    private LanvoDex.General.Paper.Drawing.PsLineEndSize GetLineEndWidth()
    {
        if (!isStart)
        {
            return style.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
        }
        return style.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
    }

    /// <summary>
    /// Returns null when lineStyle is null or Build finds nothing to draw; a new builder per call
    /// keeps the shared fields from carrying over between calls.
    /// </summary>
    internal static DrawingElement[] CreateShapes(DrawingElement element, LineEndingStyle lineStyle)
    {
        if (lineStyle == null)
        {
            return null;
        }
        LineEndingBuilder obj = new LineEndingBuilder();
        return obj.Build(element, lineStyle);
    }

    private DrawingElement[] Build(DrawingElement element, LineEndingStyle lineStyle)
    {
        style = lineStyle.__n2c624232cdd221771294dfbb();
        // A Round cap with no head at either end needs no extra shapes, so null is returned.
        if (style.__n4b227777d4dd1fc61c6f884f() == LanvoDex.General.Paper.Drawing.PsLineEndingCapType.Round
            && style.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54() == LanvoDex.General.Paper.Drawing.PsLineEndType.None
            && style.__n7902699be42c8a8e46fbbb45().__ne7f6c011776e8db7cd330b54() == LanvoDex.General.Paper.Drawing.PsLineEndType.None)
        {
            return null;
        }
        filledShapes = new DrawingElement();
        filledShapes.__n454f63ac30c8322997ef025e(element.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279());
        outlinedShapes = new DrawingElement(element.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca());
        BrushOperation pen = outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a();
        float width;
        // The pen width has a floor of 0.75: a style value of 0.5 gives 0.75.
        if (style.__nef2d127de37b942baad06145() <= 0.75f)
        {
            width = 0.75f;
        }
        else
        {
            width = style.__nef2d127de37b942baad06145();
        }
        pen.__ne629fa6598d732768f7c726b(width);
        // Forces a solid, mitered, round-capped pen, overriding the dash, join and caps that came
        // with the value taken from element.
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Solid);
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineJoin.Miter);
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__ne629fa6598d732768f7c726b(System.Drawing.Drawing2D.LineCap.Round);
        outlinedShapes.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Round);
        // Each child must be a BrushTransform. Children whose __n1253e9373e781b7500266caa flag is
        // true, or that are empty, are skipped. A child with one item gets both ends from that
        // same item.
        for (int index = 0; index < ((ElementContainer)element).__n85daaf6f7055cd5736287fae(); index++)
        {
            BrushTransform obj = (BrushTransform)((ElementContainer)element).__n5ef6fdf32513aa7cd11f72be(index);
            if (!obj.__n1253e9373e781b7500266caa() && ((ElementContainer)obj).__n85daaf6f7055cd5736287fae() != 0)
            {
                // isStart is set before each pass, because the Visit overrides and the getters
                // read it.
                isStart = true;
                ((ElementContainer)obj).__n5ef6fdf32513aa7cd11f72be(0).__n454f63ac30c8322997ef025e(this);
                isStart = false;
                ((ElementContainer)obj).__n5ef6fdf32513aa7cd11f72be(((ElementContainer)obj).__n85daaf6f7055cd5736287fae() - 1).__n454f63ac30c8322997ef025e(this);
            }
        }
        // Always returns two items, filled first; either one may be empty.
        return new DrawingElement[2]
        {
            filledShapes,
            outlinedShapes
        };
    }

    private static double Square(double value)
    {
        return value * value;
    }

    /// <summary>
    /// The template points and factor tables are fixed once and shared by all instances.
    /// </summary>
    static LineEndingBuilder()
    {
        TrianglePoints = new float[] { -1.5f, 3f, 0f, 0f, 1.5f, 3f };
        StealthPoints = new float[] { -1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, 1.8000001f };
        OpenArrowPoints = new float[] { -1.75f, 3f, 0f, 0f, 1.75f, 3f };
        DiamondPoints = new float[] { 0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f };
        LengthFactors = new float[] { 0.65f, 1f, 1.68f };
        System.Drawing.SizeF[][] sizes = new System.Drawing.SizeF[3][];
        sizes[0] = new System.Drawing.SizeF[]
        {
            new System.Drawing.SizeF(0.7f, 0.65f),
            new System.Drawing.SizeF(0.7f, 1f),
            new System.Drawing.SizeF(0.7f, 1.5f)
        };
        sizes[1] = new System.Drawing.SizeF[]
        {
            new System.Drawing.SizeF(1f, 0.65f),
            new System.Drawing.SizeF(1f, 1f),
            new System.Drawing.SizeF(1f, 1.5f)
        };
        sizes[2] = new System.Drawing.SizeF[]
        {
            new System.Drawing.SizeF(1.42f, 0.65f),
            new System.Drawing.SizeF(1.42f, 1f),
            new System.Drawing.SizeF(1.42f, 1.5f)
        };
        SizeFactors = sizes;
    }

    public LineEndingBuilder()
    {
    }
}
