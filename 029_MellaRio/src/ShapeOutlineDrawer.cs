/// <summary>
/// Draws a folded-corner shape: a five-point outline with one corner clipped, plus a three-point
/// fold triangle. The clip size is the smaller side times the first adjust value divided by 100000,
/// or times 0.17 without one. For a 100×60 box that gives a clip of 10.2 and a fold tip 8.16 in
/// along both axes. Flip 1 folds the bottom-right corner, 2 the top-right, 3 the top-left and 4 the
/// bottom-left. One brush, built over the full bounding rectangle, fills both polygons so their
/// fill lines up, and it is disposed unless it is a texture or hatch brush. Antialiasing stays on
/// through base.DrawLabel and is restored afterwards.
/// </summary>
internal class ShapeOutlineDrawer : ShapeRenderer7
{
    internal ShapeOutlineDrawer(Canvas canvas, float left, float top, ShapeStyle5 style)
        : base(canvas, left, top, style)
    {
    }

    internal override void DrawShape()
    {
        float left = OriginalLeft;
        float top = OriginalTop;
        System.Drawing.RectangleF bounds = Shape.GetBounds();
        float width = bounds.Width;
        float height = bounds.Height;
        float ratio;
        if (Shape.Geometry == null || Shape.Geometry.AdjustValues.Count <= 0)
        {
            ratio = 0.17f;
        }
        else
        {
            ratio = System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
        }

        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.GetLine());
        float size = width > height ? height : width;
        float cut = ratio * size;
        System.Drawing.Drawing2D.SmoothingMode oldMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.PointF[] outline = new System.Drawing.PointF[5];
        System.Drawing.PointF[] fold = new System.Drawing.PointF[3];

        System.Drawing.PointF point1;
        System.Drawing.PointF point2;
        System.Drawing.PointF point3;
        System.Drawing.PointF point4;
        System.Drawing.PointF point5;
        System.Drawing.PointF point6;
        switch (Shape.Flip)
        {
            case 1:
                point1 = new System.Drawing.PointF(left, top);
                point2 = new System.Drawing.PointF(left + width, top);
                point3 = new System.Drawing.PointF(left + width, top + height - cut);
                point4 = new System.Drawing.PointF(left + width - cut, top + height);
                point5 = new System.Drawing.PointF(left, top + height);
                point6 = new System.Drawing.PointF(left + width - 0.8f * cut, top + height - 0.8f * cut);
                outline[0] = point1;
                outline[1] = point2;
                outline[2] = point3;
                outline[3] = point4;
                outline[4] = point5;
                fold[0] = point3;
                fold[1] = point4;
                fold[2] = point6;
                break;
            case 2:
                point1 = new System.Drawing.PointF(left, top);
                point2 = new System.Drawing.PointF(left + width - cut, top);
                point3 = new System.Drawing.PointF(left + width, top + cut);
                point4 = new System.Drawing.PointF(left + width, top + height);
                point5 = new System.Drawing.PointF(left, top + height);
                point6 = new System.Drawing.PointF(left + width - 0.8f * cut, top + 0.8f * cut);
                outline[0] = point1;
                outline[1] = point2;
                outline[2] = point3;
                outline[3] = point4;
                outline[4] = point5;
                fold[0] = point2;
                fold[1] = point3;
                fold[2] = point6;
                break;
            case 3:
                point1 = new System.Drawing.PointF(left + cut, top);
                point2 = new System.Drawing.PointF(left + width, top);
                point3 = new System.Drawing.PointF(left + width, top + height);
                point4 = new System.Drawing.PointF(left, top + height);
                point5 = new System.Drawing.PointF(left, top + cut);
                point6 = new System.Drawing.PointF(left + 0.8f * cut, top + 0.8f * cut);
                outline[0] = point1;
                outline[1] = point2;
                outline[2] = point3;
                outline[3] = point4;
                outline[4] = point5;
                fold[0] = point1;
                fold[1] = point5;
                fold[2] = point6;
                break;
            case 4:
                point1 = new System.Drawing.PointF(left, top);
                point2 = new System.Drawing.PointF(left + width, top);
                point3 = new System.Drawing.PointF(left + width, top + height);
                point4 = new System.Drawing.PointF(left + cut, top + height);
                point5 = new System.Drawing.PointF(left, top + height - cut);
                point6 = new System.Drawing.PointF(left + 0.8f * cut, top + height - 0.8f * cut);
                outline[0] = point1;
                outline[1] = point2;
                outline[2] = point3;
                outline[3] = point4;
                outline[4] = point5;
                fold[0] = point4;
                fold[1] = point5;
                fold[2] = point6;
                break;
        }

        if (!Shape.GetFill().IsNone())
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            graphicsPath.AddRectangle(rect);
            System.Drawing.Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPath);
            Canvas.FillPolygon(brush, outline);
            Canvas.FillPolygon(brush, fold);
            if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
            {
                brush.Dispose();
            }
            graphicsPath.Dispose();
        }

        if (!Shape.GetLine().IsNone())
        {
            Canvas.DrawPolygon(pen, outline);
            Canvas.DrawPolygon(pen, fold);
        }

        pen?.Dispose();

        base.DrawLabel();
        Canvas.SetSmoothingMode(oldMode);
    }
}
