/*
 * Builds arrow, stealth, diamond, oval and open-arrow decorations for the ends of a path's
 * unfilled regions, and returns them as two new paths, one filled and one stroked. Create makes a
 * fresh visitor for each call. BuildLineEnds sets up both output paths and, for each unfilled,
 * non-empty region, visits its first element with isStart set and its last element with it
 * cleared. The Visit overloads pull the visited line back at that end in place, work out the
 * direction angle there, and call AddLineEnd, which scales, rotates and moves a unit shape onto
 * the tip. isStart and lineFormat are the shared state that every step reads to choose start or
 * end arrow settings.
 */
#pragma warning disable

using System;
using LanvoDex;
using LanvoDex.General.Paper.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class LineEndRenderer : NodeVisitor
{
    /// <summary>
    /// Arrowhead in unit space with its tip at the origin and its two base corners three units
    /// along positive Y; AddLineEnd scales, rotates and translates it onto the line end.
    /// </summary>
    private static readonly float[] ArrowShape;

    /// <summary>
    /// Same as ArrowShape plus a fourth point on the axis at 1.8, which pulls the back of the
    /// filled head inward.
    /// </summary>
    private static readonly float[] StealthShape;

    /// <summary>
    /// Wider than ArrowShape; it is drawn as a stroked, unfilled polyline rather than a filled
    /// shape.
    /// </summary>
    private static readonly float[] OpenArrowShape;

    /// <summary>
    /// Centred on the origin, so the diamond straddles the end point rather than sitting behind it.
    /// </summary>
    private static readonly float[] DiamondShape;

    /// <summary>
    /// Scale per size setting, indexed by casting PsLineEndSize to int, so those values must fall
    /// in 0 to 2; the width setting scales X and the length setting scales Y.
    /// </summary>
    private static readonly float[] SizeFactors;

    /// <summary>
    /// Open-arrow scales indexed [width][length]: Width follows the width setting (0.7, 1, 1.42)
    /// and Height follows the length setting (0.65, 1, 1.5).
    /// </summary>
    private static readonly SizeF[][] SizeTable;

    /// <summary>
    /// Line format of the path being decorated, set by BuildLineEnds and read by the Visit
    /// overloads and helpers.
    /// </summary>
    private ChildPathBuilder lineFormat;

    /// <summary>
    /// True while a region's first element is visited, false for its last; it selects start or end
    /// arrow settings and which point the Visit overloads treat as the tip.
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Receives filled heads (arrow, stealth, diamond, oval).
    /// </summary>
    private GraphicsPath2 fillPath;

    /// <summary>
    /// Receives open arrows, drawn with the stroke settings made in BuildLineEnds.
    /// </summary>
    private GraphicsPath2 strokePath;

    static LineEndRenderer()
    {
        ArrowShape = new float[6] { -1.5f, 3f, 0f, 0f, 1.5f, 3f };
        StealthShape = new float[8] { -1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, 1.8000001f };
        OpenArrowShape = new float[6] { -1.75f, 3f, 0f, 0f, 1.75f, 3f };
        DiamondShape = new float[8] { 0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f };
        SizeFactors = new float[3] { 0.65f, 1f, 1.68f };
        SizeTable = new SizeF[3][]
        {
            new SizeF[3]
            {
                new SizeF(0.7f, 0.65f),
                new SizeF(0.7f, 1f),
                new SizeF(0.7f, 1.5f)
            },
            new SizeF[3]
            {
                new SizeF(1f, 0.65f),
                new SizeF(1f, 1f),
                new SizeF(1f, 1.5f)
            },
            new SizeF[3]
            {
                new SizeF(1.42f, 0.65f),
                new SizeF(1.42f, 1f),
                new SizeF(1.42f, 1.5f)
            }
        };
    }

    /// <summary>
    /// Returns null when there is no format or nothing to draw, otherwise a two-element array. A
    /// new instance per call keeps isStart and the output paths from carrying over between calls.
    /// </summary>
    internal static GraphicsPath2[] Create(GraphicsPath2 path, ChildPathBuilder format)
    {
        if ((object)format == null)
        {
            return null;
        }
        LineEndRenderer renderer = new LineEndRenderer();
        return renderer.BuildLineEnds(path, format);
    }

    private GraphicsPath2[] BuildLineEnds(GraphicsPath2 path, ChildPathBuilder format)
    {
        lineFormat = format.GetLineFormat();
        // A flat cap with no arrow at either end needs no decoration. With a non-flat cap and no
        // arrows the method still runs, but each Visit overload returns at its default case, so
        // both returned paths stay empty.
        if (lineFormat.GetCapType() == PsLineEndingCapType.Flat
            && lineFormat.GetStartArrow().GetArrowType() == PsLineEndType.None
            && lineFormat.GetEndArrow().GetArrowType() == PsLineEndType.None)
        {
            return null;
        }

        fillPath = new GraphicsPath2();
        // Filled heads use the source stroke's brush, so they paint like the line itself.
        fillPath.SetFill(path.GetStroke().GetBrush());
        strokePath = new GraphicsPath2(path.GetStroke().Clone());

        StrokeStyle stroke = strokePath.GetStroke();
        float width;
        // The stroke width is floored at 0.75, e.g. a 0.5 line gives 0.75; AddLineEnd and
        // GetOffset later read this width to scale and offset open arrows.
        if (lineFormat.GetLineWidth() <= 0.75f)
        {
            width = 0.75f;
        }
        else
        {
            width = lineFormat.GetLineWidth();
        }
        stroke.SetWidth(width);
        // Open arrows are drawn solid with mitred corners and rounded ends, whatever dash and caps
        // the line itself uses.
        strokePath.GetStroke().SetDashStyle(System.Drawing.Drawing2D.DashStyle.Solid);
        strokePath.GetStroke().SetLineJoin(System.Drawing.Drawing2D.LineJoin.Miter);
        strokePath.GetStroke().SetStartCap(System.Drawing.Drawing2D.LineCap.Round);
        strokePath.GetStroke().SetEndCap(System.Drawing.Drawing2D.LineCap.Round);

        // Each top-level item is cast to ClipRegion; filled regions get no line ends, and empty
        // ones have no end element to visit.
        for (int i = 0; i < ((IContentGroup)path).GetCount(); i++)
        {
            ClipRegion region = (ClipRegion)(object)((IContentGroup)path).GetItem(i);
            if (region.IsFilled())
            {
                continue;
            }
            if (((IContentGroup)region).GetCount() == 0)
            {
                continue;
            }
            // The start is visited before the end; a region with a single element sends both
            // visits to that same element, so both of its ends are decorated.
            isStart = true;
            ((IContentGroup)region).GetItem(0).Accept((NodeVisitor)this);
            isStart = false;
            ((IContentGroup)region).GetItem(((IContentGroup)region).GetCount() - 1).Accept((NodeVisitor)this);
        }

        // Index 0 holds the filled heads and index 1 the stroked open arrows.
        return new GraphicsPath2[2] { fillPath, strokePath };
    }

    /// <summary>
    /// Decorates one end of a polyline: pulls the end point back toward its neighbour by a distance
    /// that depends on the head type, then places the head at the original end point.
    /// </summary>
    public override void Visit(PointPath path)
    {
        PsLineEndType endType = GetEndType();
        PsLineEndSize endWidth = GetEndWidth();
        PsLineEndSize endLength = GetEndLength();
        float shorten;
        switch (endType)
        {
            case PsLineEndType.Arrow:
            case PsLineEndType.Stealth:
                // Example: line width 2 and length index 1 give 1.5 * 2 * 1 = 3 units of
                // shortening.
                shorten = (float)(1.5f * lineFormat.GetLineWidth()) * SizeFactors[(int)endLength];
                break;
            case PsLineEndType.Diamond:
            // Diamonds and ovals are centred on the end point, so the line keeps its full length.
            case PsLineEndType.Oval:
                shorten = 0f;
                break;
            case PsLineEndType.Open:
                {
                    // Example: with line width 2 and Height 1 this gives 2 * 1.3 = 2.6; the
                    // small-width, large-length combination multiplies by 2.5 instead, the same
                    // case GetOffset pushes further back.
                    SizeF size = SizeTable[(int)endWidth][(int)endLength];
                    shorten = lineFormat.GetLineWidth() * size.Height;
                    if (endLength == PsLineEndSize.Large && endWidth == PsLineEndSize.Small)
                    {
                        shorten *= 2.5f;
                    }
                    else
                    {
                        shorten *= 1.3f;
                    }
                    break;
                }
            // None and any other type get no head.
            default:
                return;
        }

        int index;
        int nextIndex;
        PsLineEndSize width;
        PsLineEndSize length;
        if (isStart)
        {
            // For the start the neighbour is the second point; for the end it is the
            // second-to-last.
            index = 0;
            nextIndex = 1;
            width = lineFormat.GetStartArrow().GetWidth();
            length = lineFormat.GetStartArrow().GetLength();
        }
        else
        {
            index = path.GetPoints().Count - 1;
            nextIndex = index - 1;
            width = lineFormat.GetEndArrow().GetWidth();
            length = lineFormat.GetEndArrow().GetLength();
        }

        // tip keeps the original position, so the head is placed where the line used to end even
        // after the point is moved.
        PointF tip = (PointF)path.GetPoints()[index];
        PointF next = (PointF)path.GetPoints()[nextIndex];
        if (shorten > 0f)
        {
            // Writes into the visited path's own point list, so the path passed to Create is
            // changed.
            path.GetPoints()[index] = MoveTowards(tip, next, shorten);
        }

        // Direction runs from the neighbour to the tip. The angle is 0 when it points toward
        // negative Y, and with the sign test below it is 90 toward positive X, 180 toward positive
        // Y and 270 toward negative X; the unit shapes point toward negative Y, so rotating by
        // this angle aligns them with the line.
        PointF direction = new PointF(tip.X - next.X, tip.Y - next.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float cosine = -direction.Y / (float)Math.Sqrt((double)((float)(direction.X * direction.X) + (float)(direction.Y * direction.Y)));
            angle = (float)AngleHelper.ToDegrees(Math.Acos((double)cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        AddLineEnd(tip, angle, width, length);
    }

    /// <summary>
    /// Curve counterpart of Visit(PointPath): the tip is the curve's start or end, and the
    /// direction comes from the control point next to it. Arrow, stealth and open heads pull the
    /// end back by exactly the line width here, not by the size-based amounts used for polylines.
    /// </summary>
    public override void Visit(AnimationFrame frame)
    {
        PsLineEndType endType = GetEndType();
        float shorten;
        switch (endType)
        {
            case PsLineEndType.Arrow:
            case PsLineEndType.Stealth:
            case PsLineEndType.Open:
                shorten = lineFormat.GetLineWidth();
                break;
            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                shorten = 0f;
                break;
            default:
                return;
        }

        PointF tip;
        PointF next;
        PsLineEndSize width;
        PsLineEndSize length;
        if (isStart)
        {
            tip = frame.GetCurve().GetStart();
            next = frame.GetCurve().GetControl1();
            if (shorten > 0f)
            {
                // A new CurvePoints replaces the old one with only the start moved; both control
                // points and the end are carried over as they were.
                CurvePoints shortened = new CurvePoints();
                shortened.SetStart(MoveTowards(tip, next, shorten));
                shortened.SetControl1(frame.GetCurve().GetControl1());
                shortened.SetControl2(frame.GetCurve().GetControl2());
                shortened.SetEnd(frame.GetCurve().GetEnd());
                frame.SetCurve(shortened);
            }
            width = lineFormat.GetStartArrow().GetWidth();
            length = lineFormat.GetStartArrow().GetLength();
        }
        else
        {
            tip = frame.GetCurve().GetEnd();
            next = frame.GetCurve().GetControl2();
            if (shorten > 0f)
            {
                // Mirror of the start case: only the end point moves.
                CurvePoints shortened = new CurvePoints();
                shortened.SetEnd(MoveTowards(tip, next, shorten));
                shortened.SetControl1(frame.GetCurve().GetControl1());
                shortened.SetControl2(frame.GetCurve().GetControl2());
                shortened.SetStart(frame.GetCurve().GetStart());
                frame.SetCurve(shortened);
            }
            width = lineFormat.GetEndArrow().GetWidth();
            length = lineFormat.GetEndArrow().GetLength();
        }

        PointF direction = new PointF(tip.X - next.X, tip.Y - next.Y);
        // As in the polyline case, if the control point equals the end point, the angle stays at
        // zero.
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float cosine = -direction.Y / (float)Math.Sqrt((double)((float)(direction.X * direction.X) + (float)(direction.Y * direction.Y)));
            angle = (float)AngleHelper.ToDegrees(Math.Acos((double)cosine));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        AddLineEnd(tip, angle, width, length);
    }

    /// <summary>
    /// Returns the point that lies distance units from 'from' toward 'to'. Example: from (0,0) to
    /// (10,0) with distance 3 gives ratio 0.3 and (3,0). If the two points coincide, ratio stays 0
    /// and 'from' is returned without dividing by zero.
    /// </summary>
    private static PointF MoveTowards(PointF from, PointF to, float distance)
    {
        double dx = to.X - from.X;
        double dy = to.Y - from.Y;
        double length = Math.Sqrt(Square(dx) + Square(dy));
        double ratio = 0d;
        if (length != 0d)
        {
            ratio = distance / length;
        }
        return new PointF((float)(from.X + dx * ratio), (float)(from.Y + dy * ratio));
    }

    /// <summary>
    /// Builds one head as a new region of unit shapes, transforms it onto the tip, and adds it to
    /// fillPath or strokePath depending on whether the region is filled.
    /// </summary>
    private void AddLineEnd(PointF tip, float angle, PsLineEndSize width, PsLineEndSize length)
    {
        PsLineEndType endType = GetEndType();
        ClipRegion region = new ClipRegion();
        ArrayList shapes = new ArrayList();

        float scale;
        // Filled heads scale with the line width but never below 2, e.g. 1.5 gives 2 and 3 gives
        // 3.
        if (lineFormat.GetLineWidth() <= 2d)
        {
            scale = 2f;
        }
        else
        {
            scale = lineFormat.GetLineWidth();
        }
        region.SetFilled(true);
        float scaleX = SizeFactors[(int)width];
        float scaleY = SizeFactors[(int)length];

        switch (endType)
        {
            case PsLineEndType.Arrow:
                shapes.Add(new PointPath(ArrowShape));
                break;
            case PsLineEndType.Stealth:
                shapes.Add(new PointPath(StealthShape));
                break;
            case PsLineEndType.Diamond:
                shapes.Add(new PointPath(DiamondShape));
                break;
            case PsLineEndType.Oval:
                {
                    // A full 360-degree arc in a 3 by 3 box centred on the origin, turned into
                    // curves, each wrapped as an AnimationFrame so it transforms like the other
                    // shapes.
                    ArcPathBuilder arc = new ArcPathBuilder();
                    arc.SetLocation(new PointF(-1.5f, -1.5f));
                    arc.SetSize(new SizeF(3f, 3f));
                    arc.SetStartAngle(0d);
                    arc.SetSweepAngle(360d);
                    CurvePoints[] curves = arc.ToCurves();
                    for (int i = 0; i < curves.Length; i++)
                    {
                        AnimationFrame frame = new AnimationFrame();
                        frame.SetCurve(curves[i]);
                        shapes.Add(frame);
                    }
                    break;
                }
            case PsLineEndType.Open:
                {
                    PointPath openArrow = new PointPath(OpenArrowShape);
                    shapes.Add(openArrow);
                    // Open arrows are stroked, not filled, so they scale by strokePath's width (at
                    // least 0.75) and SizeTable rather than by the 2-unit floor and SizeFactors.
                    region.SetFilled(false);
                    scale = strokePath.GetStroke().GetWidth();
                    SizeF size = SizeTable[(int)width][(int)length];
                    scaleX = size.Width;
                    scaleY = size.Height;
                    break;
                }
        }

        // No shape was added (None or another type), so nothing is drawn.
        if (shapes.Count == 0)
        {
            return;
        }

        // Example: arrow, line width 3, width index 1, length index 2: scaleX = 1 * 3 = 3 and
        // scaleY = 1.68 * 3 = 5.04, so the base corners land 4.5 on each side of the axis and
        // 15.12 behind the tip.
        scaleX *= scale;
        scaleY *= scale;
        TransformMatrix matrix = new TransformMatrix();
        // Points are transformed in this order: scale the unit shape, shift it along its own Y
        // axis by GetOffset, rotate it to the direction angle, then move it onto the tip.
        matrix.Scale(scaleX, scaleY, MatrixOrder.Prepend);
        matrix.Translate(0f, GetOffset(endType, width, length), MatrixOrder.Append);
        matrix.Rotate(angle, MatrixOrder.Append);
        matrix.Translate(tip.X, tip.Y, MatrixOrder.Append);

        for (int i = 0; i < shapes.Count; i++)
        {
            TransformedElement element = (TransformedElement)shapes[i];
            element.Transform(matrix);
            ((IContentGroup)region).Add((ShapeElement)(object)element);
        }

        // Unfilled regions (open arrows) go to strokePath; filled ones go to fillPath.
        if (!region.IsFilled())
        {
            ((IContentGroup)strokePath).Add((ShapeElement)region);
            return;
        }
        ((IContentGroup)fillPath).Add((ShapeElement)region);
    }

    /// <summary>
    /// Only open arrows are shifted: by the stroke width, or by 2.5 times it for the small-width,
    /// large-length combination, the same case that gets the larger shortening in Visit(PointPath).
    /// Positive Y points away from the tip in the unit shapes, so the head moves back along the
    /// line.
    /// </summary>
    private float GetOffset(PsLineEndType endType, PsLineEndSize width, PsLineEndSize length)
    {
        if (endType != PsLineEndType.Open)
        {
            return 0f;
        }
        if (width == PsLineEndSize.Small && length == PsLineEndSize.Large)
        {
            return strokePath.GetStroke().GetWidth() * 2.5f;
        }
        return strokePath.GetStroke().GetWidth();
    }

    /// <summary>
    /// GetEndType, GetEndLength and GetEndWidth read the start arrow while isStart is set and the
    /// end arrow otherwise.
    /// </summary>
    private PsLineEndType GetEndType()
    {
        if (!isStart)
        {
            return lineFormat.GetEndArrow().GetArrowType();
        }
        return lineFormat.GetStartArrow().GetArrowType();
    }

    private PsLineEndSize GetEndLength()
    {
        if (!isStart)
        {
            return lineFormat.GetEndArrow().GetLength();
        }
        return lineFormat.GetStartArrow().GetLength();
    }

    private PsLineEndSize GetEndWidth()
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
}
