/*
 * Draws a fixed multi-part outline shape into the bounds of a layout item, fills and strokes its
 * paths, and then lays out the item's text in an inset rectangle. The constructor first mirrors
 * the canvas transform according to the item's flip mode, so everything drawn later through Target
 * comes out mirrored. Draw assembles a PresetGeometry from the item's adjust values and constant
 * tables, builds the paths at StartX/StartY, paints them, and then calls RenderContent. The
 * anti-alias setting is switched on for painting and text, and afterwards put back to the mode
 * saved before painting.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

/// <summary>
/// Renderer for one LayoutItem; Target, Shape, StartX and StartY come from ShapeRenderer3 through
/// the base constructor call.
/// </summary>
internal class RotatedPageRenderer : ShapeRenderer3
{
    // Methods
    internal RotatedPageRenderer(Canvas context, float startX, float startY, LayoutItem shape)
        : base(context, startX, startY, shape)
    {
        // The flip matrix is multiplied into Target here, before Draw runs, so it applies to both
        // the shape paths and the text. FlipMode values other than 2, 3 and 4 leave the transform
        // untouched.
        switch (Shape.FlipMode)
        {
            case 3:
                // Maps (x, y) to (Width - x, Height - y). With draw bounds of 100 by 50, the point
                // (10, 20) goes to (90, 30).
                Matrix bothFlip = new Matrix(-1, 0, 0, -1, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
                // Once multiplied into the canvas transform, the matrix object is no longer needed
                // and is disposed straight away.
                Target.MultiplyTransform(bothFlip);
                bothFlip.Dispose();
                break;
            case 2:
                // Maps (x, y) to (x, Height - y). With a height of 50, the point (10, 20) goes to
                // (10, 30).
                Matrix verticalFlip = new Matrix(1, 0, 0, -1, 0, Shape.ResolveDrawBounds().Height);
                Target.MultiplyTransform(verticalFlip);
                verticalFlip.Dispose();
                break;
            case 4:
                // Maps (x, y) to (Width - x, y). With a width of 100, the point (10, 20) goes to
                // (90, 20).
                Matrix horizontalFlip = new Matrix(-1, 0, 0, 1, Shape.ResolveDrawBounds().Width, 0);
                Target.MultiplyTransform(horizontalFlip);
                horizontalFlip.Dispose();
                break;
        }
    }

    /// <summary>
    /// Rebuilds the whole geometry on every call from the two adjust values and the constant tables
    /// below; no geometry is cached between calls.
    /// </summary>
    internal override void Draw()
    {
        long adjust1;
        long adjust2;
        // With no placement or an empty adjust list, both values take their defaults. With a
        // single entry, only the second falls back to 62500.
        if (Shape.placement == null || Shape.placement.AdjustValues.Count <= 0)
        {
            adjust1 = -20833;
            adjust2 = 62500;
        }
        else
        {
            adjust1 = Convert.ToInt64(Shape.placement.AdjustValues[0]);
            adjust2 = Shape.placement.AdjustValues.Count > 1 ? Convert.ToInt64(Shape.placement.AdjustValues[1]) : 62500;
        }

        // The two adjust values go in this fixed order, first then second; the geometry receives
        // them in this array.
        NamedValue[] values = new NamedValue[] { new NamedValue("", adjust1), new NamedValue("", adjust2) };
        // Formula entries handed to PresetGeometry in this order. Only the last five entries pass
        // true as their final argument.
        FormulaToken5[] wires = new FormulaToken5[]
        {
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602, 27273042316901, 100000, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603, 27273042316902, 100000, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606, -27273042329612, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607, -27273042329613, 0, false),
            new FormulaToken5("", SegmentKind.CosArcTan2, -27273042329655, -27273042329612, -27273042329613, false),
            new FormulaToken5("", SegmentKind.SinArcTan2, -27273042329656, -27273042329612, -27273042329613, false),
            new FormulaToken5("", SegmentKind.CosArcTan2, -27273042329656, -27273042329616, -27273042329617, false),
            new FormulaToken5("", SegmentKind.SinArcTan2, -27273042329655, -27273042329616, -27273042329617, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606, -27273042329618, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607, -27273042329619, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329620, 0, -27273042329614, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329621, 0, -27273042329615, false),
            new FormulaToken5("", SegmentKind.Modulus, -27273042329622, -27273042329623, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604, 6600, 21600, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329624, 0, -27273042329625, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329626, 1, 3, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604, 1800, 21600, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329627, -27273042329628, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329629, -27273042329622, -27273042329624, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329629, -27273042329623, -27273042329624, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329630, -27273042329614, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329631, -27273042329615, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604, 4800, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329627, 2, 1, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329634, -27273042329635, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329636, -27273042329622, -27273042329624, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329636, -27273042329623, -27273042329624, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329637, -27273042329614, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329638, -27273042329615, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604, 1200, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604, 600, 21600, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329614, -27273042329642, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329632, -27273042329641, 0, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329639, -27273042329628, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602, 2977, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603, 3262, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602, 17087, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603, 17337, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602, 67, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603, 21577, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602, 21582, 21600, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603, 1235, 21600, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329612, -27273042329613, 0, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603, 1, 2, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602, 1, 2, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601, 1, 2, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601, 1, 4, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601, 3, 4, true)
        };
        // Five entries built from constants and one zero; they are passed to PresetGeometry as its
        // third argument.
        ArchiveEntry2[] rts = new ArchiveEntry2[]
        {
            new ArchiveEntry2(-27273042329650, -27273042329607, -27273042329657),
            new ArchiveEntry2(-27273042329606, -27273042329651, -27273042329658),
            new ArchiveEntry2(-27273042329652, -27273042329607, 0),
            new ArchiveEntry2(-27273042329606, -27273042329653, -27273042329659),
            new ArchiveEntry2(-27273042329614, -27273042329615, -27273042329654)
        };
        // A single entry, passed to PresetGeometry as its fourth argument.
        FontMetricsData[] cnRules = new FontMetricsData[]
        {
            new FontMetricsData(false, 27273042316901, -2147483647L, 2147483647, 27273042316902, -2147483647L, 2147483647, -27273042329614, -27273042329615)
        };
        // Five path definitions. In each one, the long array holds two numbers per MoveTo, four
        // per ArcTo and none for Close, in vertex order. Any vertex edit must keep that count in
        // step.
        PathGeometry[] bones = new PathGeometry[5];
        int index = 0;
        PathPointType[] vertices = new PathPointType[]
        {
            PathPointType.MoveTo,
            PathPointType.ArcTo, PathPointType.ArcTo, PathPointType.ArcTo, PathPointType.ArcTo,
            PathPointType.ArcTo, PathPointType.ArcTo, PathPointType.ArcTo, PathPointType.ArcTo,
            PathPointType.ArcTo, PathPointType.ArcTo, PathPointType.ArcTo,
            PathPointType.Close
        };
        // One closed outline built from a MoveTo and eleven ArcTo steps, so the array holds 2 + 11
        // × 4 = 46 numbers, with FillMode2.Normal.
        bones[index] = new PathGeometry(vertices, new long[]
        {
            3900, 14370,
            6753, 9190, -11429249, 7426832,
            5333, 7267, -8646143, 5396714,
            4365, 5945, -8748475, 5983381,
            4857, 6595, -7859164, 7034504,
            5333, 7273, -4722533, 6541615,
            6775, 9220, -2776035, 7816140,
            5785, 7867, 37501, 6842000,
            6752, 9215, 1347096, 6910353,
            7720, 10543, 3974558, 4542661,
            4360, 5918, -16496525, 8804134,
            4345, 5945, -14809710, 9151131
        }, 43200L, 43200L, FillMode2.Normal, true, true);
        // Paths 1 to 3 are each a MoveTo plus one ArcTo and then a Close, so each data array holds
        // six numbers.
        index = 1;
        vertices = new PathPointType[] { PathPointType.MoveTo, PathPointType.ArcTo, PathPointType.Close };
        bones[index] = new PathGeometry(vertices, new long[] { -27273042329643, -27273042329615, -27273042329642, -27273042329642, 0, 21600000 }, 0L, 0L, FillMode2.Normal, true, true);
        index = 2;
        vertices = new PathPointType[] { PathPointType.MoveTo, PathPointType.ArcTo, PathPointType.Close };
        bones[index] = new PathGeometry(vertices, new long[] { -27273042329644, -27273042329633, -27273042329641, -27273042329641, 0, 21600000 }, 0L, 0L, FillMode2.Normal, true, true);
        index = 3;
        vertices = new PathPointType[] { PathPointType.MoveTo, PathPointType.ArcTo, PathPointType.Close };
        bones[index] = new PathGeometry(vertices, new long[] { -27273042329645, -27273042329640, -27273042329628, -27273042329628, 0, 21600000 }, 0L, 0L, FillMode2.Normal, true, true);
        index = 4;
        // Eleven separate MoveTo and ArcTo pairs with no Close, so the data holds six numbers per
        // pair. This path is the only one passed FillMode2.None and false as its final argument.
        vertices = new PathPointType[]
        {
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo,
            PathPointType.MoveTo, PathPointType.ArcTo
        };
        bones[index] = new PathGeometry(vertices, new long[]
        {
            4693, 26177, 4345, 5945, 5204520, 1585770,
            6928, 34899, 4360, 5918, 4416628, 686848,
            16478, 39090, 6752, 9215, 8257449, 844866,
            28827, 34751, 6752, 9215, 387196, 959901,
            34129, 22954, 5785, 7867, -4217541, 4255042,
            41798, 15354, 5333, 7273, 1819082, 1665090,
            38324, 5426, 4857, 6595, -824660, 891534,
            29078, 3952, 4857, 6595, -8950887, 1091722,
            22141, 4720, 4365, 5945, -9809656, 1061181,
            14000, 5192, 6753, 9190, -4002417, 739161,
            4127, 15789, 6753, 9190, 9459261, 711490
        }, 43200L, 43200L, FillMode2.None, true, false);
        // The two SegmentBounds arguments complete the model; BuildPaths is called on it only
        // after Kind has been set.
        PresetGeometry model = new PresetGeometry(values, wires, rts, cnRules, bones, new SegmentBounds(-27273042329646, -27273042329647), new SegmentBounds(-27273042329648, -27273042329649));
        model.Kind(RenderFlags.None);
        // The shape rectangle takes its origin from the renderer's start point and its size from
        // OffsetBounds. RenderContent, by contrast, takes its origin from OffsetBounds.
        float x = this.StartX;
        float y = this.StartY;
        float width = Shape.OffsetBounds().Width;
        float height = Shape.OffsetBounds().Height;
        RectangleF rectangleF = new RectangleF(x, y, width, height);
        SmoothingMode smoothingMode = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The pen is created once and reused for every path stroked in the loop.
        Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        GraphicsPath[] paths = model.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int pathCount = paths.Length;
        // With no paths, nothing is painted and RenderContent is not called.
        if (pathCount == 0)
        {
            return;
        }
        // The loop covers index 0 up to pathCount - 2, so the last path returned is neither filled
        // nor stroked here. With five paths, indexes 0 to 3 are painted.
        for (int i = 0; i < (pathCount - 1); i++)
        {
            // Each path gets its own brush from LayoutHandler, created for that path. Filling runs
            // before stroking, so the outline lands on top of the fill.
            if (!Shape.LayoutHandler().IsNone())
            {
                Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), paths[i]);
                Target.FillPath(brush, paths[i]);
            }
            // The stroke is skipped when PaddingCalc reports none, even though a pen was already
            // created from it.
            if (!Shape.PaddingCalc().IsNone())
            {
                Target.DrawPath(pen, paths[i]);
            }
        }
        // Text is drawn after the paths, so it sits above them, and still under anti-aliasing.
        this.RenderContent();
        Target.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Computes a text rectangle from fixed fractions of the item's bounds, narrows it by half the
    /// line width and by alignment, shifts it by the marker offset, and then hands it to
    /// GeometryHelper3.DrawText.
    /// </summary>
    internal override void RenderContent()
    {
        float fontHeight;
        RectangleF rectangleF;
        rectangleF = Shape.OffsetBounds();
        // For bounds at (0, 0) sized 200 by 100, the result is (32, 23) sized 120 by 60: offset by
        // 16% and 23%, and sized at 60% of each side.
        rectangleF = new RectangleF(rectangleF.X + (rectangleF.Width * 0.16f), rectangleF.Y + (rectangleF.Height * 0.23f), rectangleF.Width * 0.6f, rectangleF.Height * 0.6f);
        if (!Shape.PaddingCalc().IsNone())
        {
            // Inflating by a negative amount shrinks every side by half the line width. A width of
            // 4 turns (32, 23, 120, 60) into (34, 25, 116, 56), keeping the text inside the
            // stroke.
            rectangleF.Inflate(-(Shape.PaddingCalc().LineWidth() / 2f), -(Shape.PaddingCalc().LineWidth() / 2f));
        }
        // The measured font height serves as the indent amount for left and right alignment below.
        fontHeight = GeometryHelper3.MeasureFontHeight(Shape.Font());
        ShapeKind2 alignment = Shape.Alignment();
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.LeftIndent)
        {
            rectangleF.X += fontHeight;
        }
        else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.RightIndent)
        {
            rectangleF.Width -= fontHeight;
        }
        // The marker offset is applied last, so it moves the already inset and aligned rectangle.
        rectangleF.X += (float)Shape.Marker().OffsetX();
        rectangleF.Y += (float)Shape.Marker().OffsetY();
        // All text attributes (orientation, font, colour and both alignments) are read from the
        // item at the moment of drawing.
        GeometryHelper3.DrawText(this.Target, this.Shape, rectangleF, this.Shape.Text(), this.Shape.Orientation(), this.Shape.Font(), this.Shape.Color(), this.Shape.Alignment(), this.Shape.VerticalAlignment());
    }
}
