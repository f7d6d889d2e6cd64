/*
 * Draws a rectangle-based shape. It reads up to two adjust values from the shape's placement and
 * builds a PresetGeometry template from them plus fixed tables for formulas, connection sites and
 * one path. It strokes each path that template yields for the shape's bounds. A plain rectangle
 * with the same bounds goes to the fill helper, then the base content is rendered and the caller's
 * smoothing mode is restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeRenderer3
{
    internal RectangleShape(Canvas context, float startX, float startY, LayoutItem item)
        : base(context, startX, startY, item)
    {
    }

    internal override void Render()
    {
        // Both adjust values default to 50000 when there is no placement or it has no adjust
        // values. A single value sets only the first and leaves the second at 50000. Entries pass
        // through Convert.ToInt64, so an entry that cannot be converted throws before anything is
        // drawn.
        long adjust1;
        long adjust2;
        if (Shape.placement != null)
        {
            if (Shape.placement.AdjustValues.Count <= 0)
            {
                adjust1 = 50000L;
                adjust2 = 50000L;
            }
            else
            {
                adjust1 = Convert.ToInt64(Shape.placement.AdjustValues[0]);
                adjust2 = Shape.placement.AdjustValues.Count > 1 ? Convert.ToInt64(Shape.placement.AdjustValues[1]) : 50000L;
            }
        }
        else
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }
        NamedValue[] adjustableArray = new NamedValue[2]
        {
            new NamedValue("", adjust1),
            new NamedValue("", adjust2)
        };
        // Each of the ten entries pairs a SegmentKind with two long operands and a third value,
        // either 100000 or 2 here. Several of these long values recur in the connection sites, the
        // path points and the two bounds passed to PresetGeometry, so an edit in one table usually
        // needs matching edits in the others.
        FormulaToken5[] gdsArray = new FormulaToken5[10]
        {
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329612L, -27273042329614L, 2L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329614L, -27273042329610L, 2L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329609L, -27273042329617L, 2L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329609L, -27273042329618L, 2L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329618L, -27273042329617L, 2L, false),
            new FormulaToken5("", SegmentKind.AddDivide, -27273042329611L, -27273042329617L, 2L, false)
        };
        FontMetricsData[] connectionSites = new FontMetricsData[2]
        {
            new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329618L),
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329617L)
        };
        PathGeometry[] pathList = new PathGeometry[1];
        // One move and three cubic Béziers use the 20 values in points: 2 for the move and 6 for
        // each curve, since 2 + 3 × 6 = 20. The two arrays must change together.
        PathPointType[] commands = new PathPointType[4]
        {
            PathPointType.MoveTo,
            PathPointType.CubicBezierTo,
            PathPointType.CubicBezierTo,
            PathPointType.CubicBezierTo
        };
        long[] points = new long[20]
        {
            -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, -27273042329612L, -27273042329620L,
            -27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, -27273042329610L, -27273042329621L, -27273042329610L, -27273042329611L
        };
        pathList[0] = new PathGeometry(commands, points, 0L, 0L, FillMode2.Normal, true, true);
        PresetGeometry templateGeometry = new PresetGeometry(adjustableArray, gdsArray, null, connectionSites, pathList, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
        templateGeometry.Kind(RenderFlags.None);
        float locX = StartX;
        float locY = StartY;
        // The origin comes from the StartX and StartY passed to the constructor, while width and
        // height come from Shape.OffsetBounds().
        RectangleF taskPaneRectangle = Shape.OffsetBounds();
        float width = taskPaneRectangle.Width;
        RectangleF taskPaneRectangle2 = Shape.OffsetBounds();
        float height = taskPaneRectangle2.Height;
        RectangleF rectangleF = new RectangleF(locX, locY, width, height);
        // The current mode is saved so it can be put back after RenderContent. Anti-aliasing
        // covers both the fill and the outlines.
        SmoothingMode smoothingMode = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectangleF);
        GeometryHelper3.ApplyFill(Shape.LayoutHandler(), path);
        Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        // The template is evaluated against the same rectangle that was filled, so the outlines
        // and the fill share one origin and size.
        GraphicsPath[] paths = templateGeometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int pathCount = paths.Length;
        if (pathCount == 0)
        {
            return;
        }
        for (int i = 0; i < pathCount; i++)
        {
            // The line check runs for each path. A shape whose line reports HasNoLine still gets
            // its fill and content but no outline.
            if (!Shape.PaddingCalc().HasNoLine())
            {
                Target.DrawPath(pen, paths[i]);
            }
        }
        base.RenderContent();
        Target.SetSmoothingMode(smoothingMode);
    }
}
