/// <summary>
/// Draws a preset shape that can be mirrored, inheriting from ShapeRenderer7. The constructor first
/// multiplies a mirroring matrix chosen by FlipMode into the canvas transform, so every later
/// drawing call on that canvas is mirrored. DrawShape then builds a PresetGeometry from fixed
/// tables plus one adjustment value, and lays its paths out in a rectangle made from the original
/// position and the frame size. It fills and outlines each path with antialiasing on, draws the
/// label, and finally restores the caller's smoothing mode.
/// </summary>
internal class FlippedShapeRenderer2 : ShapeRenderer7
{
    internal FlippedShapeRenderer2(Canvas canvas, float left, float top, ShapeStyle5 shape)
      : base(canvas, left, top, shape)
    {
      // Only modes 2, 3 and 4 add a transform; any other value leaves the canvas as it is. Each
      // matrix maps points within the bounds box onto the box itself.
      switch (this.Shape.FlipMode)
      {
        // Vertical flip: the matrix sends y to height − y and leaves x alone. With a bounds height
        // of 50, a point at y = 10 lands at y = 40.
        case 2:
          System.Drawing.Drawing2D.Matrix x = new System.Drawing.Drawing2D.Matrix(1f, 0.0f, 0.0f, -1f, 0.0f, this.Shape.GetBounds().Height);
          this.Canvas.MultiplyTransform(x);
          // The matrix is disposed right after MultiplyTransform, which has already folded it into
          // the canvas transform.
          x.Dispose();
          break;
        // Flips both axes: x goes to width − x and y to height − y, so the shape turns through
        // half a circle inside its bounds.
        case 3:
          System.Drawing.Drawing2D.Matrix matrix1 = new System.Drawing.Drawing2D.Matrix(-1f, 0.0f, 0.0f, -1f, this.Shape.GetBounds().Width, this.Shape.GetBounds().Height);
          this.Canvas.MultiplyTransform(matrix1);
          matrix1.Dispose();
          break;
        // Horizontal flip: x goes to width − x and y is unchanged. With a width of 80, x = 20
        // lands at x = 60.
        case 4:
          System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(-1f, 0.0f, 0.0f, 1f, this.Shape.GetBounds().Width, 0.0f);
          this.Canvas.MultiplyTransform(matrix2);
          matrix2.Dispose();
          break;
      }
    }

    internal override void DrawShape()
    {
      long num;
      // The shape's single adjustment value comes from the first entry in Adjustments. When
      // Adjustments is null or empty, it defaults to 100000. Convert.ToInt64 throws if that entry
      // can't be converted.
      if (this.Shape.Adjustments != null)
      {
        int index = 0;
        if (this.Shape.Adjustments.Values.Count > 0)
          num = System.Convert.ToInt64(this.Shape.Adjustments.Values[index]);
        else
          num = 100000L;
      }
      else
        num = 100000L;
      // The adjustment is the only input that changes from one shape to the next. The formulas,
      // connections, metrics and path tables below are the same for every instance.
      NamedValue namedValue = new NamedValue("", num);
      NamedValue[] values = new NamedValue[1]{ namedValue };
      FormulaToken5[] formulas = new FormulaToken5[23]{ new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316901L, 200000L, false), new FormulaToken5("", SegmentKind.Sqrt, 2L, 0L, 0L, false), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329630L, -27273042329613L, 1L, false), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329631L, -27273042329613L, 1L, false), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329614L, -27273042329612L, 100000L, false), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329615L, -27273042329612L, 100000L, false), new FormulaToken5("", SegmentKind.Cos, -27273042329616L, 2700000L, 0L, false), new FormulaToken5("", SegmentKind.Sin, -27273042329617L, 2700000L, 0L, false), new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false), new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329619L, false), new FormulaToken5("", SegmentKind.AddDivide, -27273042329606L, -27273042329620L, 2L, false), new FormulaToken5("", SegmentKind.AddDivide, -27273042329607L, -27273042329621L, 2L, false), new FormulaToken5("", SegmentKind.Cos, -27273042329630L, 2700000L, 0L, false), new FormulaToken5("", SegmentKind.Sin, -27273042329631L, 2700000L, 0L, false), new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329624L, false), new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329624L, 0L, false), new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329625L, false), new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329625L, 0L, false), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true) };
      ArchiveEntry2[] connections = new ArchiveEntry2[8]{ new ArchiveEntry2(-27273042329610L, -27273042329607L, 0L), new ArchiveEntry2(-27273042329627L, -27273042329629L, -27273042329632L), new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329632L), new ArchiveEntry2(-27273042329626L, -27273042329629L, -27273042329632L), new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329633L), new ArchiveEntry2(-27273042329626L, -27273042329628L, -27273042329634L), new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329634L), new ArchiveEntry2(-27273042329620L, -27273042329621L, -27273042329634L) };
      FontMetricsData[] metrics = new FontMetricsData[1]{ new FontMetricsData(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L) };
      // Describes one path of seven segment kinds, ending in Close. The 22 longs are the operands
      // that those segments take in order.
      PathGeometry[] geometries = new PathGeometry[1]
      {
        new PathGeometry(new PathPointType[7]{ PathPointType.MoveTo, PathPointType.ArcTo, PathPointType.QuadBezierTo, PathPointType.QuadBezierTo, PathPointType.ArcTo, PathPointType.ArcTo, PathPointType.Close }, new long[22]{ -27273042329608L, -27273042329607L, -27273042329630L, -27273042329631L, -27273042329633L, -27273042329632L, -27273042329622L, -27273042329609L, -27273042329620L, -27273042329621L, -27273042329610L, -27273042329623L, -27273042329610L, -27273042329607L, -27273042329630L, -27273042329631L, 0L, -27273042329632L, -27273042329630L, -27273042329631L, -27273042329632L, -27273042329632L }, 0L, 0L, FillMode2.Normal, true, true)
      };
      PresetGeometry presetGeometry = new PresetGeometry(values, formulas, connections, metrics, geometries, new SegmentBounds(-27273042329626L, -27273042329628L), new SegmentBounds(-27273042329627L, -27273042329629L));
      presetGeometry.Kind(RenderFlags.None);
      // The position comes from the renderer's original left and top, and the size from the
      // shape's frame. Any flip has already been applied through the canvas transform.
      float left = this.OriginalLeft;
      float top = this.OriginalTop;
      System.Drawing.RectangleF rectangleF1 = this.Shape.GetFrame();
      float width = rectangleF1.Width;
      System.Drawing.RectangleF rectangleF2 = this.Shape.GetFrame();
      float height = rectangleF2.Height;
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
      // The current smoothing mode is saved so that it can be put back once the shape has been
      // drawn with antialiasing.
      System.Drawing.Drawing2D.SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
      this.Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
      // One pen is built from the line style and shared by all the paths.
      System.Drawing.Pen pen = CapRenderer.CreatePen(this.Shape.GetLine());
      System.Drawing.Drawing2D.GraphicsPath[] paths = presetGeometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      int length = paths.Length;
      // With no paths, nothing is drawn, not even the label.
      if (length == 0)
        return;
      for (int pathIndex = 0; pathIndex < length; ++pathIndex)
      {
        // Each path is filled before it is outlined, so the stroke sits on top of the fill. The
        // brush is made per path because CreatePathBrush takes the path as an argument.
        if (!this.Shape.GetFill().IsNone())
        {
          System.Drawing.Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), paths[pathIndex]);
          this.Canvas.FillPath(brush, paths[pathIndex]);
        }
        if (!this.Shape.GetLine().IsNone())
          this.Canvas.DrawPath(pen, paths[pathIndex]);
      }
      // The label is drawn after all the paths, still under antialiasing and the flip transform
      // set in the constructor.
      base.DrawLabel();
      this.Canvas.SetSmoothingMode(smoothingMode);
    }
}
