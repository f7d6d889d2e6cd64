/*
 * Turns a line's start and end decorations into separate shapes that are drawn alongside it.
 * CreateLineEndPaths sets up a filled shape and a stroked shape from the line's pen, then visits
 * the first and last segment of every open, non-empty figure, with isStart telling the visit
 * methods which arrow spec to use. Each visit pulls the segment's endpoint back along its
 * direction so the line stops inside the head, works out the head's rotation, and passes the
 * original tip to DrawLineEnd. DrawLineEnd scales, shifts, rotates and moves a fixed template onto
 * the tip and adds it to the fill shape, or to the stroke shape for open arrows.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
/// <summary>
/// Draws the decorations at the ends of lines.
/// </summary>
internal partial class LineEndDrawer : ElementVisitor {
    /// <summary>
    /// Returns null when no spec is given; otherwise a fresh drawer does the work, since the visit
    /// methods keep per-call state in its fields.
    /// </summary>
    internal static Shape2[] CreateLineEndPaths(Shape2 shape, LineEndingSpec spec)
    {
        if (spec == null)
        {
            return null;
        }
        LineEndDrawer drawer = new LineEndDrawer();
        return drawer.CreatePaths(shape, spec);
    }

    private Shape2[] CreatePaths(Shape2 shape, LineEndingSpec spec)
    {
        // Nothing is built when the cap is square and neither end has an arrow; with any other cap
        // and no arrows the two returned shapes simply stay empty.
        lineFormat = spec.GetLineFormat();
        if (lineFormat.GetCapType() == PsLineEndingCapType.Square
            && lineFormat.GetStartArrow().GetStyle() == PsLineEndType.None
            && lineFormat.GetEndArrow().GetStyle() == PsLineEndType.None)
        {
            return null;
        }
        fillShape = new Shape2();
        // Filled heads take the line pen's brush so they match the line's colour.
        fillShape.SetBrush(shape.GetPen().GetBrush());
        // Open arrows are stroked with a clone of the line's pen, reset to a solid line with miter
        // joins and round caps whatever the line's own dash and cap settings are.
        strokeShape = new Shape2(shape.GetPen().Clone());
        ImageSource pen = strokeShape.GetPen();
        float lineWidth = lineFormat.GetWidth();
        // Widths at or below 0.75 are raised to 0.75, so the stroked arrow is never thinner than
        // that; DrawLineEnd and GetArrowOffset read this clamped width back from the pen.
        if (lineWidth <= 0.75f)
        {
            lineWidth = 0.75f;
        }
        pen.SetWidth(lineWidth);
        strokeShape.GetPen().SetDashStyle(DashStyle.Solid);
        strokeShape.GetPen().SetLineJoin(LineJoin.Miter);
        strokeShape.GetPen().SetStartCap(LineCap.Round);
        strokeShape.GetPen().SetEndCap(LineCap.Round);
        // Every child is cast to PathFigure. Closed or empty figures have no ends and are skipped.
        // isStart must be set before each Accept because the visit methods and the GetArrow
        // helpers read it; a figure with a single segment has that segment visited twice, once for
        // each end.
        for (int i = 0; i < shape.Count(); i++)
        {
            PathFigure figure = (PathFigure)shape.GetChild(i);
            if (!figure.IsClosed() && figure.Count() != 0)
            {
                isStart = true;
                figure.GetChild(0).Accept(this);
                isStart = false;
                figure.GetChild(figure.Count() - 1).Accept(this);
            }
        }
        return new Shape2[]
        {
            fillShape,
            strokeShape
        };
    }

    /// <summary>
    /// Handles straight segments: the tip is the first or last point and the direction comes from
    /// its neighbour.
    /// </summary>
    public override void ApplyToPoints(PathCommand command)
    {
        PsLineEndType type = GetArrowType();
        PsLineEndSize width = GetArrowWidth();
        PsLineEndSize length = GetArrowLength();
        // distance is how far the stored endpoint is pulled back toward its neighbour. For a
        // triangle with line width 2 and a length whose scale entry is 1, it is 1.5 * 2 * 1 = 3.
        // Diamonds and ovals sit centred on the tip, so the line is not shortened; styles not
        // listed here draw nothing.
        float distance;
        switch (type)
        {
            case PsLineEndType.Triangle:
            case PsLineEndType.Stealth:
                distance = 1.5f * lineFormat.GetWidth() * SizeScales[(int)length];
                break;
            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                distance = 0f;
                break;
            case PsLineEndType.OpenArrow:
                {
                    SizeF size = OpenArrowSizes[(int)width][(int)length];
                    distance = lineFormat.GetWidth() * size.Height;
                    // This width/length pair gets the larger 2.5 factor, the same pair for which
                    // GetArrowOffset shifts the head back 2.5 pen widths.
                    if (length == PsLineEndSize.Large && width == PsLineEndSize.Small)
                    {
                        distance *= 2.5f;
                    }
                    else
                    {
                        distance *= 1.3f;
                    }
                    break;
                }
            default:
                return;
        }
        int index;
        int previous;
        PsLineEndSize endWidth;
        PsLineEndSize endLength;
        if (!isStart)
        {
            index = command.GetPoints().Count - 1;
            previous = index - 1;
            endWidth = lineFormat.GetEndArrow().GetWidth();
            endLength = lineFormat.GetEndArrow().GetLength();
        }
        else
        {
            index = 0;
            previous = 1;
            endWidth = lineFormat.GetStartArrow().GetWidth();
            endLength = lineFormat.GetStartArrow().GetLength();
        }
        // point keeps the original tip: only the segment's stored point is moved, so the head is
        // drawn at the old end while the line stops short of it.
        PointF point = (PointF)command.GetPoints()[index];
        PointF previousPoint = (PointF)command.GetPoints()[previous];
        if (distance > 0f)
        {
            command.GetPoints()[index] = MovePoint(point, previousPoint, distance);
        }
        // The angle is measured from the negative y axis: a direction of (0,-1) gives cosine 1 and
        // 0 degrees, (1,0) gives 90, and (-1,0) gives acos 0 = 90, which the negative X turns into
        // 270. A zero-length direction, from a repeated point, leaves the head unrotated.
        PointF direction = new PointF(point.X - previousPoint.X, point.Y - previousPoint.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float projection = -direction.Y;
            float cosine = projection / (float)Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
            angle = (float)AngleConverter.RadiansToDegrees(Math.Acos((double)cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        DrawLineEnd(point, angle, endWidth, endLength);
    }

    /// <summary>
    /// Curves use the nearest control point as the tangent direction, and pull back only by one
    /// line width. If the tip and its control point coincide, the head is drawn unrotated.
    /// </summary>
    public override void ApplyToPath(BezierCommand command)
    {
        float distance;
        switch (GetArrowType())
        {
            case PsLineEndType.Triangle:
            case PsLineEndType.Stealth:
            case PsLineEndType.OpenArrow:
                distance = lineFormat.GetWidth();
                break;
            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                distance = 0f;
                break;
            default:
                return;
        }
        PointF point;
        PointF control;
        PsLineEndSize endWidth;
        PsLineEndSize endLength;
        if (!isStart)
        {
            point = command.GetSegment().GetEnd();
            control = command.GetSegment().GetControl2();
            if (distance > 0f)
            {
                // Only one end of the curve moves, so a new segment is built with the other three
                // points copied across and then stored back on the command.
                EdgeLoop segment = default(EdgeLoop);
                segment.SetEnd(MovePoint(point, control, distance));
                segment.SetControl1(command.GetSegment().GetControl1());
                segment.SetControl2(command.GetSegment().GetControl2());
                segment.SetStart(command.GetSegment().GetStart());
                command.SetSegment(segment);
            }
            endWidth = lineFormat.GetEndArrow().GetWidth();
            endLength = lineFormat.GetEndArrow().GetLength();
        }
        else
        {
            point = command.GetSegment().GetStart();
            control = command.GetSegment().GetControl1();
            if (distance > 0f)
            {
                EdgeLoop segment = default(EdgeLoop);
                segment.SetStart(MovePoint(point, control, distance));
                segment.SetControl1(command.GetSegment().GetControl1());
                segment.SetControl2(command.GetSegment().GetControl2());
                segment.SetEnd(command.GetSegment().GetEnd());
                command.SetSegment(segment);
            }
            endWidth = lineFormat.GetStartArrow().GetWidth();
            endLength = lineFormat.GetStartArrow().GetLength();
        }
        // Same angle rule as for straight segments, but the direction runs from the control point
        // to the original tip.
        PointF direction = new PointF(point.X - control.X, point.Y - control.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float projection = -direction.Y;
            float cosine = projection / (float)Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
            angle = (float)AngleConverter.RadiansToDegrees(Math.Acos((double)cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        DrawLineEnd(point, angle, endWidth, endLength);
    }

    /// <summary>
    /// Moves from toward to by distance: from (10,0) toward (0,0) by 3 gives factor 0.3 and (7,0).
    /// If the points coincide the factor stays 0 and from comes back unchanged, avoiding a division
    /// by zero.
    /// </summary>
    private static PointF MovePoint(PointF from, PointF to, float distance)
    {
        double dx = to.X - from.X;
        double dy = to.Y - from.Y;
        double lineLength = Math.Sqrt(Square(dx) + Square(dy));
        double factor = 0d;
        if (lineLength != 0d)
        {
            factor = distance / lineLength;
        }
        return new PointF((float)(from.X + dx * factor), (float)(from.Y + dy * factor));
    }

    /// <summary>
    /// Places one head: the template is scaled by the size table entries times a base scale, which
    /// is the line width but never below 2.
    /// </summary>
    private void DrawLineEnd(PointF point, float angle, PsLineEndSize width, PsLineEndSize length)
    {
        PsLineEndType type = GetArrowType();
        PathFigure figure = new PathFigure();
        ArrayList segments = new ArrayList();
        float scale;
        if (lineFormat.GetWidth() <= 2f)
        {
            scale = 2f;
        }
        else
        {
            scale = lineFormat.GetWidth();
        }
        // Filled templates stay closed and go to fillShape; only the open arrow switches the
        // figure to open, so it ends up in strokeShape.
        figure.SetClosed(true);
        float scaleX = SizeScales[(int)width];
        float scaleY = SizeScales[(int)length];
        switch (type)
        {
            case PsLineEndType.Triangle:
                segments.Add(new PathCommand(TriangleArrowPoints));
                break;
            case PsLineEndType.Stealth:
                segments.Add(new PathCommand(StealthArrowPoints));
                break;
            case PsLineEndType.Diamond:
                segments.Add(new PathCommand(DiamondPoints));
                break;
            case PsLineEndType.Oval:
                {
                    // The oval is a circle of diameter 3 centred on the origin, turned into Bezier
                    // segments so it goes through the same transform as the point templates.
                    ArcGeometry arc = new ArcGeometry();
                    arc.SetLocation(new PointF(-1.5f, -1.5f));
                    arc.SetSize(new SizeF(3f, 3f));
                    arc.SetStartAngle(0d);
                    arc.SetSweepAngle(360d);
                    EdgeLoop[] curves = arc.GetBezierSegments();
                    for (int i = 0; i < curves.Length; i++)
                    {
                        BezierCommand curve = new BezierCommand();
                        curve.SetSegment(curves[i]);
                        segments.Add(curve);
                    }
                    break;
                }
            case PsLineEndType.OpenArrow:
                {
                    segments.Add(new PathCommand(OpenArrowPoints));
                    figure.SetClosed(false);
                    // Open arrows use the clamped stroke pen width as base scale and take both
                    // axes from OpenArrowSizes instead of SizeScales.
                    scale = strokeShape.GetPen().GetWidth();
                    SizeF size = OpenArrowSizes[(int)width][(int)length];
                    scaleX = size.Width;
                    scaleY = size.Height;
                    break;
                }
        }
        // Unhandled styles added nothing, so no figure is produced.
        if (segments.Count == 0)
        {
            return;
        }
        scaleX *= scale;
        scaleY *= scale;
        // The transforms compose as: scale the template, shift it along its own axis by
        // GetArrowOffset, rotate by angle about the origin, then move the origin onto the tip.
        // With base scale 2 and a length entry of 1, a triangle's base corners end up 6 units from
        // the tip.
        ObjectUtil matrix = new ObjectUtil();
        matrix.Scale(scaleX, scaleY, MatrixOrder.Prepend);
        matrix.Translate(0f, GetArrowOffset(type, width, length), MatrixOrder.Append);
        matrix.Rotate(angle, MatrixOrder.Append);
        matrix.Translate(point.X, point.Y, MatrixOrder.Append);
        for (int i = 0; i < segments.Count; i++)
        {
            PathSegment segment = (PathSegment)segments[i];
            segment.Transform(matrix);
            figure.AddChild((IVisitable)segment);
        }
        if (!figure.IsClosed())
        {
            strokeShape.AddChild((IVisitable)figure);
        }
        else
        {
            fillShape.AddChild((IVisitable)figure);
        }
    }

    /// <summary>
    /// Only open arrows are shifted, by one stroke pen width or by 2.5 widths for a small width
    /// with a large length; since the shift is applied after scaling, the size tables do not
    /// multiply it.
    /// </summary>
    private float GetArrowOffset(PsLineEndType type, PsLineEndSize width, PsLineEndSize length)
    {
        if (type != PsLineEndType.OpenArrow)
        {
            return 0f;
        }
        if (width == PsLineEndSize.Small && length == PsLineEndSize.Large)
        {
            return strokeShape.GetPen().GetWidth() * 2.5f;
        }
        return strokeShape.GetPen().GetWidth();
    }

    /// <summary>
    /// These getters read the start arrow while isStart is set and the end arrow otherwise, so they
    /// depend on the flag CreatePaths sets before each visit.
    /// </summary>
    private PsLineEndType GetArrowType()
    {
        if (!isStart)
        {
            return lineFormat.GetEndArrow().GetStyle();
        }
        return lineFormat.GetStartArrow().GetStyle();
    }

    private PsLineEndSize GetArrowLength()
    {
        if (!isStart)
        {
            return lineFormat.GetEndArrow().GetLength();
        }
        return lineFormat.GetStartArrow().GetLength();
    }

    private PsLineEndSize GetArrowWidth()
    {
        if (!isStart)
        {
            return lineFormat.GetEndArrow().GetWidth();
        }
        return lineFormat.GetStartArrow().GetWidth();
    }

    private static double Square(double value)
    {
        return value * value;
    }

    public LineEndDrawer()
    {
    }

    /// <summary>
    /// Templates are flat x,y pairs in a unit frame with the tip at the origin and the head
    /// extending toward positive y, which is why an angle of 0 points the head toward negative y.
    /// </summary>
    static LineEndDrawer()
    {
        TriangleArrowPoints = new float[]
        {
            -1.5f,
            3f,
            0f,
            0f,
            1.5f,
            3f
        };
        // Stealth adds a fourth point on the centre line at StealthArrowInset, after the two base
        // corners.
        StealthArrowPoints = new float[]
        {
            -1.5f,
            3f,
            0f,
            0f,
            1.5f,
            3f,
            0f,
            StealthArrowInset
        };
        OpenArrowPoints = new float[]
        {
            -1.75f,
            3f,
            0f,
            0f,
            1.75f,
            3f
        };
        // The diamond's four corners lie 1.5 from the origin, so it is centred on the tip rather
        // than trailing behind it.
        DiamondPoints = new float[]
        {
            0f,
            -1.5f,
            1.5f,
            0f,
            0f,
            1.5f,
            -1.5f,
            0f
        };
        // Indexed by the integer value of a PsLineEndSize, for both width and length.
        SizeScales = new float[]
        {
            0.65f,
            1f,
            1.68f
        };
        // Indexed [width][length]: the Width component depends only on the row and the Height only
        // on the column.
        OpenArrowSizes = new SizeF[][]
        {
            new SizeF[]
            {
                new SizeF(0.7f, 0.65f),
                new SizeF(0.7f, 1f),
                new SizeF(0.7f, 1.5f)
            },
            new SizeF[]
            {
                new SizeF(1f, 0.65f),
                new SizeF(1f, 1f),
                new SizeF(1f, 1.5f)
            },
            new SizeF[]
            {
                new SizeF(1.42f, 0.65f),
                new SizeF(1.42f, 1f),
                new SizeF(1.42f, 1.5f)
            }
        };
    }
}
