internal partial struct LabelLayout
{
  /// <summary>
  /// Builds eight corner points for two faces and passes them to DrawCubeFaces. Indices 0 to 3 form
  /// the outer face and 4 to 7 the inner face. Each face is ordered round its edge (0, 1, 2, 3),
  /// and the inner face is shifted down by offsetY.
  /// </summary>
  private static void LayoutConnectorLabels(Canvas canvas, ShapeElement shape, ChartView view, float originX, float offsetY, float start, float extent, float width, int index, int count, float ratio)
  {
    float gap = width * view.ZoomHeight() / 100f;
    System.Drawing.PointF[] points = new System.Drawing.PointF[8];
    float center = view.GetGridStyle().CenterX();
    ChartLayout layout = view.GetDataLabels();
    float outer = start;
    // The inner span is centred inside the outer one. For example, start 10, extent 20 and ratio
    // 0.5 give inner 15, which later advances by 10 to 25, inside the outer span of 10 to 30.
    float inner = start + extent * (1f - ratio) / 2f;
    float step = view.GetGridStyle().PageWidth() / count;
    float half = count / 2f;
    // FitToPage reverses the index order: with count 4, index 1 becomes 4. It also rules out
    // mirroring below.
    if (layout.FitToPage())
      index = count + 1 - index;
    // Only indices in the first half are mirrored; for count 4 that is indices 1 and 2.
    bool mirrored = index <= half && !layout.FitToPage();
    // For example, page width 400 and count 4 give step 100 and half 2. Index 3 with gap 0 and
    // width 10 then gives ((1*100) - 0 - 10) * 2 = 180.
    float baseOffset = ((index - half) * step - gap / 2f - width) * 2f;
    int nearSide;
    int farSide;
    if (mirrored)
    {
      baseOffset = -baseOffset;
      nearSide = 0;
      farSide = 1;
    }
    else
    {
      nearSide = 3;
      farSide = 2;
    }
    // The face spans twice the width, drawn leftward when mirrored.
    float advance = mirrored ? -(width * 2f) : width * 2f;
    int stride = 3;
    for (int row = 0; row < 2; row++)
    {
      float offset = baseOffset;
      float distance;
      int side;
      // The distance passed on is twice the gap to the centre line, and the side code records
      // which side of the centre the position falls on.
      if (outer <= center)
      {
        distance = 2f * (center - outer);
        side = nearSide;
      }
      else
      {
        distance = 2f * (outer - center);
        side = farSide;
      }
      points[row] = GetVertexPoint(view, originX, distance, offset, side);
      offset += advance;
      // Row 0 writes slots 0 and 3, and row 1 (stride 1) writes slots 1 and 2. This keeps the four
      // outer points in order round the face.
      points[row + stride] = GetVertexPoint(view, originX, distance, offset, side);
      offset = baseOffset;
      if (inner <= center)
      {
        distance = 2f * (center - inner);
        side = nearSide;
      }
      else
      {
        distance = 2f * (inner - center);
        side = farSide;
      }
      // The inner face starts width*(1-ratio) in from the outer edge and spans 2*width*ratio. With
      // width 10 and ratio 0.5 it runs from base+5 to base+15, centred within the outer base to
      // base+20.
      System.Drawing.PointF point = GetVertexPoint(view, originX, distance, ApplyOffset(offset, mirrored, width, ratio), side);
      points[row + 4] = new System.Drawing.PointF(point.X, point.Y + offsetY);
      // The inner face is scaled by ratio, so its second point advances by ratio of the full
      // width.
      offset += advance * ratio;
      point = GetVertexPoint(view, originX, distance, ApplyOffset(offset, mirrored, width, ratio), side);
      points[row + stride + 4] = new System.Drawing.PointF(point.X, point.Y + offsetY);
      // Only the first row uses stride 3. The second row fills the middle slots.
      stride = 1;
      outer += extent;
      inner += extent * ratio;
    }
    DrawCubeFaces(canvas, view, shape, points, offsetY);
  }

  /// <summary>
  /// Samples an outer and an inner ellipse, keyed by whole degrees 0 to 360, and hands both tables
  /// to DrawPetalOutline. The inner ellipse is scaled by ratio and lowered by offsetY.
  /// </summary>
  private static void BuildLeaderPoints(Canvas canvas, ShapeElement shape, ChartView view, float originX, float offsetY, float start, float extent, float width, int index, int count, float ratio)
  {
    float center = view.GetGridStyle().CenterX();
    System.Collections.Hashtable outerPoints = new System.Collections.Hashtable();
    System.Collections.Hashtable innerPoints = new System.Collections.Hashtable();
    float middle = start + extent / 2f;
    float gap = width * view.ZoomHeight() / 100f;
    ChartLayout layout = view.GetDataLabels();
    float step = view.GetGridStyle().PageWidth() / count;
    float half = count / 2f;
    if (layout.FitToPage())
      index = count + 1 - index;
    bool mirrored = index <= half && !layout.FitToPage();
    // Unlike the connector faces, only half the width is subtracted here.
    float offset = ((index - half) * step - gap / 2f - width / 2f) * 2f;
    int nearSide;
    int farSide;
    if (mirrored)
    {
      offset = -offset;
      nearSide = 0;
      farSide = 1;
    }
    else
    {
      nearSide = 3;
      farSide = 2;
    }
    // Each angle from 0 to 180 also yields its mirror key 360-angle. Both points share the same
    // position along the span but take opposite shifts, so 181 samples cover the full ellipse.
    for (int angle = 0; angle <= 180; angle++)
    {
      double radians = angle * System.Math.PI / 180d;
      float shift = (float) (width * System.Math.Sin(radians));
      float position = (float) (middle + extent / 2f * System.Math.Cos(radians));
      float distance;
      int side;
      if (position <= center)
      {
        distance = 2f * (center - position);
        side = nearSide;
      }
      else
      {
        distance = 2f * (position - center);
        side = farSide;
      }
      // The key checks skip duplicates: angle 180 produces key 180 twice, and angle 0 adds both 0
      // and 360.
      if (!outerPoints.ContainsKey((360 - angle)))
        outerPoints.Add((object) (360 - angle), (object) GetVertexPoint(view, originX, distance, ApplySideOffset(360 - angle, mirrored, offset, shift), side));
      if (!outerPoints.ContainsKey(angle))
        outerPoints.Add((object) angle, (object) GetVertexPoint(view, originX, distance, ApplySideOffset(angle, mirrored, offset, shift), side));
      position = (float) (middle + extent / 2f * ratio * System.Math.Cos(radians));
      shift = (float) (width * ratio * System.Math.Sin(radians));
      if (position <= center)
      {
        distance = 2f * (center - position);
        side = nearSide;
      }
      else
      {
        distance = 2f * (position - center);
        side = farSide;
      }
      if (!innerPoints.ContainsKey((360 - angle)))
      {
        System.Drawing.PointF point = GetVertexPoint(view, originX, distance, ApplySideOffset(360 - angle, mirrored, offset, shift), side);
        point.Y += offsetY;
        innerPoints.Add((object) (360 - angle), (object) point);
      }
      if (!innerPoints.ContainsKey(angle))
      {
        System.Drawing.PointF point = GetVertexPoint(view, originX, distance, ApplySideOffset(angle, mirrored, offset, shift), side);
        point.Y += offsetY;
        innerPoints.Add((object) angle, (object) point);
      }
    }
    DrawPetalOutline(canvas, shape, outerPoints, innerPoints, offsetY);
  }

  /// <summary>
  /// Points with keys above 180 move the opposite way from those at or below 180, and mirroring
  /// swaps both directions.
  /// </summary>
  private static float ApplySideOffset(int angle, bool mirrored, float value, float shift)
  {
    if (mirrored)
      return angle > 180 ? value + shift : value - shift;
    return angle > 180 ? value - shift : value + shift;
  }

  private static float ApplyOffset(float value, bool mirrored, float width, float ratio)
  {
    if (mirrored)
      return value - width * (1f - ratio);
    return value + width * (1f - ratio);
  }

  /// <summary>
  /// Each non-null entry is an object[] holding a ShapeElement and a PointF[] edge. A null entry
  /// breaks the chain, so the next edge starts a new run without a band.
  /// </summary>
  private static void DrawSegmentList(Canvas canvas, ChartView view, System.Collections.IList segments)
  {
    // At least two entries are needed to form a band.
    if (segments.Count <= 1)
      return;
    System.Drawing.PointF[] previous = null;
    int first = 0;
    // Finds the first non-null entry and uses it only as the starting edge; its shape is never
    // drawn.
    while (first < segments.Count)
    {
      if (segments[first] != null)
      {
        object[] entry = (object[]) segments[first];
        previous = (System.Drawing.PointF[]) entry[1];
        first++;
        break;
      }
      first++;
    }
    for (int index = first; index < segments.Count; index++)
    {
      if (segments[index] == null)
      {
        previous = null;
        continue;
      }
      object[] item = (object[]) segments[index];
      ShapeElement shape = (ShapeElement) item[0];
      System.Drawing.PointF[] points = (System.Drawing.PointF[]) item[1];
      // Each band is drawn with the shape of its later edge.
      FillSliceBand(canvas, view, shape, previous, points);
      previous = points;
    }
  }

  /// <summary>
  /// Fills the quadrilateral between two edges. It picks the plain brush or the 0.6666667f variant
  /// based on view.ShadowSize() and on how the edges are oriented, then outlines all four sides.
  /// </summary>
  private static void FillSliceBand(Canvas canvas, ChartView view, ShapeElement shape, System.Drawing.PointF[] previous, System.Drawing.PointF[] current)
  {
    if (previous == null || current == null || shape == null)
      return;
    TileStyle style = shape.PageSetup();
    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
    path.AddPolygon(new System.Drawing.PointF[4]
    {
      previous[0],
      current[0],
      current[1],
      previous[1]
    });
    path.CloseAllFigures();
    System.Drawing.Brush brush = null;
    using (System.Drawing.Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
    {
      int angle = view.ShadowSize();
      // For these angles, the choice depends only on whether the current edge runs downward. At
      // 180 the result is the reverse of 0 and 360.
      if (angle == 0 || angle == 360 || angle == 180)
      {
        if (current[1].Y > current[0].Y)
        {
          if (angle == 180)
            brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path));
          else
            brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f);
        }
        else if (angle == 180)
          brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f);
        else
          brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path));
      }
      else if (angle == 90 || angle == 270)
      {
        if (current[0].Y > previous[0].Y)
          brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path));
        else
          brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f);
      }
      else if (previous[1].X != current[1].X && previous[1].Y != current[1].Y)
      {
        float origin = 0.0f;
        // This is the slope of the line through previous[1] and current[1], with Y negated.
        float slope = (origin - previous[1].Y - (origin - current[1].Y)) / (previous[1].X - current[1].X);
        float intercept = origin - current[1].Y - slope * current[1].X;
        float edge = origin - current[0].Y;
        // Compares current[0] against that line at the same X. The side it lies on, together with
        // the angle's half-range, selects the brush.
        float line = slope * current[0].X + intercept;
        if ((angle > 0 && angle < 90) || (angle > 270 && angle < 360))
        {
          if (edge > line)
            brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f);
          else
            brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path));
        }
        else if (angle > 90 && angle < 270)
        {
          if (edge < line)
            brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f);
          else
            brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path));
        }
      }
      if (brush == null)
        brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path));
      // The fill comes first, so the outline stays on top; the edges are then traced in the
      // polygon's own order.
      canvas.FillPath(brush, path);
      canvas.DrawLine(pen, previous[0], current[0]);
      canvas.DrawLine(pen, current[0], current[1]);
      canvas.DrawLine(pen, current[1], previous[1]);
      canvas.DrawLine(pen, previous[1], previous[0]);
      if (brush != null)
        brush.Dispose();
      path.Dispose();
    }
  }
}
