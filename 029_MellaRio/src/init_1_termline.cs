/*
 * Builds and draws three shapes that derive from ShapeRenderer7: a block arrow pointing up or
 * down, a rectangle whose corners are scooped out by quarter circles, and a shape that DrawShape
 * renders directly from formula and path tables passed to PresetGeometry. The two CreateBasePath
 * overrides read proportions from Shape.aorn.ktl, where 100000 stands for the full dimension, and
 * fall back to fixed defaults when that object is null or the list is empty. Their points are
 * placed from OriginalLeft and OriginalTop, with rect supplying only width and height, except for
 * the zero-radius case, which adds rect as passed. DrawShape switches the canvas to anti-aliasing,
 * fills and strokes every path it builds, draws the label, and then restores the earlier smoothing
 * mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


#region CalloutShape4.cs
/// <summary>
/// Outline is a vertical arrow, a rectangular shaft plus a triangular head, chosen by Shape.aora,
/// with shaft width and shaft length taken from the first two adjust values.
/// </summary>
internal class CalloutShape4 : ShapeRenderer7
{
    internal CalloutShape4(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    /// <summary>
    /// Computes shaft width and shaft length, handles two cases with zero or negative width
    /// separately, then lays out seven outline points for the chosen direction and joins them in
    /// order.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF rect)
    {
        float shaftWidth = 1f;
        float shaftLength = 1f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[7];
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Only a box taller than wide scales the second adjust value. For a 100 by 200 box, ratio
        // is 2, so the head length is measured against the width rather than the full height; a
        // 200 by 100 box keeps ratio 1.
        float ratio = rect.Height > rect.Width ? rect.Height / rect.Width : 1f;
        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            // The first adjust value is the shaft width as a fraction of the box width. With width
            // 100 and value 50000, shaftWidth is 50.
            shaftWidth = rect.Width * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
            // The second adjust value, defaulting to 50000 when only one value is given, sets the
            // head length, and shaftLength is what remains of the height. For 100 by 200 with
            // 50000, shaftLength = 200 * (1 - 50000 / 200000) = 150, leaving 50 for the head.
            shaftLength = rect.Height * (1f - (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : 50000f) / (100000f * ratio));
        }
        else
        {
            // Without adjust values these lines give the same result as two values of 50000:
            // half-width shaft, head sized by the ratio.
            shaftWidth = rect.Width * 0.5f;
            shaftLength = rect.Height * (1f - 50000f / (100000f * ratio));
        }
        // A zero or negative width together with a head length of zero (second value 0) yields an
        // open path: the top edge plus a line from its midpoint straight down to the bottom
        // centre, with no closed figure.
        if (shaftWidth <= 0f && shaftLength == rect.Height)
        {
            points[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
            points[1] = new System.Drawing.PointF(OriginalLeft + rect.Width / 2f, OriginalTop);
            points[2] = new System.Drawing.PointF(OriginalLeft + rect.Width, OriginalTop);
            points[3] = new System.Drawing.PointF(OriginalLeft + rect.Width / 2f, rect.Height + OriginalTop);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[1], points[3]);
            return graphicsPath;
        }
        // When the head length reaches or passes the whole height (second value at least 100000 *
        // ratio), the shaft vanishes and the outline is a closed triangle with its apex at top
        // centre and its base along the bottom edge.
        if (shaftWidth <= 0f && shaftLength <= 0f)
        {
            points[0] = new System.Drawing.PointF(OriginalLeft + rect.Width / 2f, OriginalTop);
            points[1] = new System.Drawing.PointF(OriginalLeft + rect.Width, rect.Height + OriginalTop);
            points[2] = new System.Drawing.PointF(OriginalLeft, rect.Height + OriginalTop);
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
            graphicsPath.AddLine(points[2], points[0]);
            return graphicsPath;
        }
        // Cases 1 and 4 set identical points, with the head at the top. Cases 2 and 3 are also
        // identical to each other, with the head at the bottom.
        int direction = Shape.aora;
        switch (direction)
        {
            case 1:
                // Head at the top: the apex is at top centre and the head base sits at Height -
                // shaftLength, with the shaft running down to the bottom edge. For 100 by 200 with
                // 50 by 150, the head base is at y+50 and the shaft spans x+25 to x+75.
                points[0] = new System.Drawing.PointF(OriginalLeft, rect.Height - shaftLength + OriginalTop);
                points[1] = new System.Drawing.PointF(rect.Width / 2f + OriginalLeft, OriginalTop);
                points[2] = new System.Drawing.PointF(rect.Width + OriginalLeft, rect.Height - shaftLength + OriginalTop);
                points[3] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + shaftWidth + OriginalLeft, rect.Height - shaftLength + OriginalTop);
                points[4] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + shaftWidth + OriginalLeft, rect.Height + OriginalTop);
                points[5] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + OriginalLeft, rect.Height + OriginalTop);
                points[6] = new System.Drawing.PointF((rect.Width - shaftWidth) / 2f + OriginalLeft, rect.Height - shaftLength + OriginalTop);
                break;
            case 2:
                // Head at the bottom: the shaft runs from the top edge down to shaftLength, the
                // head widens there to the full width, and its apex is at bottom centre. In the
                // same example the shaft ends at y+150 and the tip is at (x+50, y+200).
                points[0] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f, OriginalTop);
                points[1] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f + shaftWidth, OriginalTop);
                points[2] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f + shaftWidth, shaftLength + OriginalTop);
                points[3] = new System.Drawing.PointF(OriginalLeft + rect.Width, shaftLength + OriginalTop);
                points[4] = new System.Drawing.PointF(OriginalLeft + rect.Width / 2f, rect.Height + OriginalTop);
                points[5] = new System.Drawing.PointF(OriginalLeft, shaftLength + OriginalTop);
                points[6] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f, shaftLength + OriginalTop);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f, OriginalTop);
                points[1] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f + shaftWidth, OriginalTop);
                points[2] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f + shaftWidth, shaftLength + OriginalTop);
                points[3] = new System.Drawing.PointF(OriginalLeft + rect.Width, shaftLength + OriginalTop);
                points[4] = new System.Drawing.PointF(OriginalLeft + rect.Width / 2f, rect.Height + OriginalTop);
                points[5] = new System.Drawing.PointF(OriginalLeft, shaftLength + OriginalTop);
                points[6] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f, shaftLength + OriginalTop);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(OriginalLeft, rect.Height - shaftLength + OriginalTop);
                points[1] = new System.Drawing.PointF(OriginalLeft + rect.Width / 2f, OriginalTop);
                points[2] = new System.Drawing.PointF(OriginalLeft + rect.Width, rect.Height - shaftLength + OriginalTop);
                points[3] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f + shaftWidth, rect.Height - shaftLength + OriginalTop);
                points[4] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f + shaftWidth, rect.Height + OriginalTop);
                points[5] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f, rect.Height + OriginalTop);
                points[6] = new System.Drawing.PointF(OriginalLeft + (rect.Width - shaftWidth) / 2f, rect.Height - shaftLength + OriginalTop);
                break;
            default:
                break;
        }
        // The seven segments trace the outline point by point, and the last one returns to
        // points[0], so the figure is closed even before CloseFigure.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[0]);
        graphicsPath.CloseFigure();
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
#endregion

#region RoundedRectangleShape.cs
/// <summary>
/// Despite the name, each corner is cut by a quarter circle centred on the corner itself, so the
/// corners curve inward instead of being rounded outward.
/// </summary>
internal class RoundedRectangleShape : ShapeRenderer7
{
    internal RoundedRectangleShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    /// <summary>
    /// Picks a radius, returns a plain rectangle when it is zero or less, and otherwise alternates
    /// straight edges with inward corner arcs, moving one diameter-sized arc box from corner to
    /// corner.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF rect)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[8];
        float radius;
        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            // The first adjust value scales the shorter side. A 100 by 60 box with 16667 gives a
            // radius of about 10.
            radius = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
        }
        else
        {
            // The default radius depends on height alone: a height of 60 gives 7.8 whatever the
            // width.
            radius = rect.Height * 0.13f;
        }
        // Zero or negative adjust values skip the arcs, and rect is added at its own X and Y, not
        // at OriginalLeft and OriginalTop.
        if (radius <= 0f)
        {
            graphicsPath.AddRectangle(rect);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        float diameter = radius * 2f;
        System.Drawing.SizeF size = new System.Drawing.SizeF(diameter, diameter);
        // rect is a struct copy, so moving its location has no effect outside this method.
        // Shifting it up and left by the radius makes the arc box centre on the top-left corner,
        // and since Width and Height are unchanged, rect.Right and rect.Bottom fall one radius
        // before the right and bottom corners, which centres the later arc boxes on those corners.
        rect.X = -radius + OriginalLeft;
        rect.Y = -radius + OriginalTop;
        System.Drawing.RectangleF arcRect = new System.Drawing.RectangleF(rect.Location, size);
        // The eight points are where the edges meet the corner circles, one radius in from each
        // corner along each side.
        points[0] = new System.Drawing.PointF(radius + OriginalLeft, OriginalTop);
        points[1] = new System.Drawing.PointF(rect.Width - radius + OriginalLeft, OriginalTop);
        points[2] = new System.Drawing.PointF(rect.Width + OriginalLeft, radius + OriginalTop);
        points[3] = new System.Drawing.PointF(rect.Width + OriginalLeft, rect.Height - radius + OriginalTop);
        points[4] = new System.Drawing.PointF(rect.Width - radius + OriginalLeft, rect.Height + OriginalTop);
        points[5] = new System.Drawing.PointF(radius + OriginalLeft, rect.Height + OriginalTop);
        points[6] = new System.Drawing.PointF(OriginalLeft, rect.Height - radius + OriginalTop);
        points[7] = new System.Drawing.PointF(OriginalLeft, radius + OriginalTop);
        graphicsPath.AddLine(points[6], points[7]);
        // Sweeping -90 degrees from 90 runs from the bottom of the corner circle, (left, top + r),
        // to its right side, (left + r, top), so the curve bows into the shape.
        graphicsPath.AddArc(arcRect, 90f, -90f);
        graphicsPath.AddLine(points[0], points[1]);
        // Centres the arc box on the top-right corner. The arc goes from 180 to 90 degrees, that
        // is, from (right - r, top) down to (right, top + r).
        arcRect.X = rect.Right;
        graphicsPath.AddArc(arcRect, 180f, -90f);
        graphicsPath.AddLine(points[2], points[3]);
        // Centres the arc box on the bottom-right corner. The arc goes from its top point to its
        // left point, ending at points[4].
        arcRect.Y = rect.Bottom;
        graphicsPath.AddArc(arcRect, 270f, -90f);
        graphicsPath.AddLine(points[4], points[5]);
        // Centres the arc box on the bottom-left corner. The arc goes from its right point to its
        // top point, ending at points[6].
        arcRect.X = rect.Left;
        graphicsPath.AddArc(arcRect, 360f, -90f);
        // Repeats the left edge so the outline returns to its start; no CloseFigure is called on
        // this path.
        graphicsPath.AddLine(points[6], points[7]);
        return graphicsPath;
    }
}
#endregion

#region ShapeRenderer.cs
/// <summary>
/// Draws its geometry itself instead of overriding CreateBasePath, by building a PresetGeometry
/// from fixed tables and the first adjust value.
/// </summary>
internal class ShapeRenderer : ShapeRenderer7
{
    internal ShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override void DrawShape()
    {
        // 18750 is used only when Shape.aorn is null or its ktl list is empty; otherwise the first
        // value is converted to a long and replaces it.
        long adjustValue = 18750L;
        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            adjustValue = Convert.ToInt64(Shape.aorn.ktl[0]);
        }
        // The only adjust value handed to the geometry, unnamed.
        NamedValue[] textbox = new NamedValue[]
        {
            new NamedValue("", adjustValue)
        };
        // Thirty-seven formula tokens, each with a kind and three operands, and only the last five
        // have the final flag set to true. The large constants are passed through unchanged, and
        // what they resolve to is decided inside PresetGeometry, so the order and values here must
        // stay in step with the rules and path tables below.
        FormulaToken5[] list = new FormulaToken5[]
        {
            new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316901L, 50000L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329644L, 0L, -27273042329613L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329645L, 0L, -27273042329613L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329602L, -27273042329603L, 0L, false),
            new FormulaToken5("", SegmentKind.Cosine, -27273042329615L, -27273042329616L, 0L, false),
            new FormulaToken5("", SegmentKind.Sine, -27273042329614L, -27273042329616L, 0L, false),
            new FormulaToken5("", SegmentKind.Modulus, -27273042329617L, -27273042329618L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329619L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, 1L, 2L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329620L, -27273042329621L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329622L, 2L, 1L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -10800000L, -27273042329623L, 0L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329602L, -27273042329603L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329625L, 0L, -27273042329622L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329626L, 0L, -27273042329646L, false),
            new FormulaToken5("", SegmentKind.Cosine, -27273042329615L, -27273042329626L, 0L, false),
            new FormulaToken5("", SegmentKind.Sine, -27273042329614L, -27273042329626L, 0L, false),
            new FormulaToken5("", SegmentKind.Modulus, -27273042329628L, -27273042329629L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329630L, false),
            new FormulaToken5("", SegmentKind.Cosine, -27273042329631L, -27273042329626L, 0L, false),
            new FormulaToken5("", SegmentKind.Sine, -27273042329631L, -27273042329626L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329632L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329633L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329632L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329633L, false),
            new FormulaToken5("", SegmentKind.Cosine, -27273042329644L, 2700000L, 0L, false),
            new FormulaToken5("", SegmentKind.Sine, -27273042329645L, 2700000L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329638L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329638L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329639L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329639L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        // Eight ArchiveEntry2 entries, each with three operands drawn from the same set of
        // constants as the formulas.
        ArchiveEntry2[] rules = new ArchiveEntry2[]
        {
            new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329647L),
            new ArchiveEntry2(-27273042329640L, -27273042329642L, -27273042329647L),
            new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329646L),
            new ArchiveEntry2(-27273042329640L, -27273042329643L, -27273042329648L),
            new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329648L),
            new ArchiveEntry2(-27273042329641L, -27273042329643L, -27273042329648L),
            new ArchiveEntry2(-27273042329610L, -27273042329607L, 0L),
            new ArchiveEntry2(-27273042329641L, -27273042329642L, -27273042329647L)
        };
        FontMetricsData[] strings = new FontMetricsData[]
        {
            new FontMetricsData(true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L)
        };
        PathGeometry[] pathGeometries = new PathGeometry[1];
        // Twelve commands in three figures: the first has a MoveTo and four ArcTo steps, the next
        // two each have a MoveTo and one ArcTo, and each figure ends with Close. The thirty values
        // that follow are consumed by these commands in order.
        pathGeometries[0] = new PathGeometry(new PathPointType[]
        {
            PathPointType.MoveTo,
            PathPointType.ArcTo,
            PathPointType.ArcTo,
            PathPointType.ArcTo,
            PathPointType.ArcTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.ArcTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.ArcTo,
            PathPointType.Close
        }, new long[]
        {
            -27273042329608L,
            -27273042329607L,
            -27273042329644L,
            -27273042329645L,
            -27273042329646L,
            -27273042329648L,
            -27273042329644L,
            -27273042329645L,
            -27273042329647L,
            -27273042329648L,
            -27273042329644L,
            -27273042329645L,
            0L,
            -27273042329648L,
            -27273042329644L,
            -27273042329645L,
            -27273042329648L,
            -27273042329648L,
            -27273042329634L,
            -27273042329635L,
            -27273042329614L,
            -27273042329615L,
            -27273042329626L,
            -27273042329624L,
            -27273042329636L,
            -27273042329637L,
            -27273042329614L,
            -27273042329615L,
            -27273042329627L,
            -27273042329624L
        }, 0L, 0L, FillMode2.Normal, true, true);
        // Combines the adjust value, formulas, rules, text entry and path into one geometry,
        // together with two SegmentBounds built from further constants.
        PresetGeometry positionvector = new PresetGeometry(textbox, list, rules, strings, pathGeometries, new SegmentBounds(-27273042329640L, -27273042329642L), new SegmentBounds(-27273042329641L, -27273042329643L));
        positionvector.Kind(RenderFlags.None);
        float x = OriginalLeft;
        float y = OriginalTop;
        // The box starts at OriginalLeft and OriginalTop. Shape.aosi() is called twice, and only
        // its Width and Height are used.
        RectangleF size = Shape.aosi();
        float width = size.Width;
        RectangleF size2 = Shape.aosi();
        float height = size2.Height;
        RectangleF rect = new RectangleF(x, y, width, height);
        // The current mode is saved so it can be put back after drawing.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // One pen from Shape.aosk() is created before the loop and used to stroke every path.
        System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.aosk());
        // Evaluates the geometry for the box and returns one GraphicsPath per figure set.
        System.Drawing.Drawing2D.GraphicsPath[] paths = positionvector.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
        int pathCount = paths.Length;
        // With no paths, nothing is filled or stroked and the label is not drawn.
        if (pathCount == 0)
        {
            return;
        }
        for (int index = 0; index < pathCount; index++)
        {
            // The fill is skipped when Shape.aosj().absu() is true. A brush is created for each
            // path because it is built from that path.
            if (!Shape.aosj().absu())
            {
                System.Drawing.Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), paths[index]);
                Canvas.FillPath(brush, paths[index]);
            }
            // The outline is skipped when Shape.aosk().aihl() is true, so a shape can be filled
            // without a stroke or stroked without a fill.
            if (!Shape.aosk().aihl())
            {
                Canvas.DrawPath(pen, paths[index]);
            }
        }
        // The label is drawn after every path, so it appears on top of the fills and outlines.
        base.DrawLabel();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
#endregion
