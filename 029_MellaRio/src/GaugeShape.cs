/*
 * Strokes a single segment described by a preset geometry that has no adjust values or guides. The
 * preset is evaluated over a rectangle the size of the shape bounds, and where that rectangle
 * starts depends on swapOnRotation. Drawing runs under anti-aliasing, is followed by the base
 * label, and then the earlier smoothing mode is restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GaugeShape : ShapeRenderer7
{
    internal GaugeShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override void DrawShape()
    {
        NamedValue[] adjustValues = new NamedValue[0];
        FormulaToken5[] guides = new FormulaToken5[0];
        PathGeometry[] pathList = new PathGeometry[1];
        PathPointType[] pointTypes = new PathPointType[2]
        {
            PathPointType.MoveTo,
            PathPointType.LineTo
        };
        // The four values serve the MoveTo and the LineTo, two per point.
        long[] vertexIndexes = new long[4]
        {
            -27273042329608L,
            -27273042329609L,
            -27273042329610L,
            -27273042329611L
        };
        pathList[0] = new PathGeometry(pointTypes, vertexIndexes, 0L, 0L, FillMode2.Normal, true, true);
        SegmentBounds segmentBounds1 = new SegmentBounds(-27273042329608L, -27273042329609L);
        SegmentBounds segmentBounds2 = new SegmentBounds(-27273042329610L, -27273042329611L);
        PresetGeometry geometry = new PresetGeometry(adjustValues, guides, (ArchiveEntry2[])null, (FontMetricsData[])null, pathList, segmentBounds1, segmentBounds2);
        geometry.Kind(RenderFlags.None);
        float x = 0.0f;
        float y = 0.0f;
        // With swapOnRotation set, the rectangle starts at OriginalLeft and OriginalTop. Otherwise
        // it starts at the negated Bounds() origin, so bounds at (30, 40) place it at (-30, -40).
        if (Shape.swapOnRotation)
        {
            x = this.OriginalLeft;
            y = this.OriginalTop;
        }
        else
        {
            RectangleF rectangleF;
            rectangleF = Shape.Bounds();
            x = -rectangleF.X;
            rectangleF = Shape.Bounds();
            y = -rectangleF.Y;
        }
        float width1 = this.Shape.GetBounds().Width;
        float height1 = this.Shape.GetBounds().Height;
        RectangleF rectangle1 = new RectangleF(x, y, width1, height1);
        SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectangle1);
        CapRenderer.CreatePathBrush(this.Shape.GetFill(), path);
        Pen pen = CapRenderer.CreatePen(this.Shape.GetLine());
        GraphicsPath[] graphicsPathArray = geometry.BuildPaths(rectangle1.X, rectangle1.Y, rectangle1.Width, rectangle1.Height);
        int length = graphicsPathArray.Length;
        if (length == 0)
            return;
        // Paths are only stroked, and only when the shape has a line.
        for (int index3 = 0; index3 < length; ++index3)
        {
            if (!Shape.GetLine().IsNone())
                Canvas.DrawPath(pen, graphicsPathArray[index3]);
        }
        base.DrawLabel();
        this.Canvas.SetSmoothingMode(smoothingMode);
    }
}
