/*
 * Computes where a bar's labels and ends fall in a sheet preview, draws the labels, and draws one
 * bar as filled faces. Each vertical value is measured against the header styles' baseline. A
 * value at or below the baseline becomes a distance of 2 × (baseline − value), and a value above
 * it becomes 2 × (value − baseline). Each case uses its own corner codes for
 * GeometryHelper.GetPoint. DrawSeries turns the data point's phase into two scale factors and
 * passes them to DrawBarFaces or DrawGaugeArcs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout2
{
  /// <summary>
  /// X comes from the corner point at top = level + extent. Y is basePoint.Y minus half of (height
  /// + rise), where rise = depth × sin(GridSpacing in degrees). For example, depth 10 and
  /// GridSpacing 30 give a rise of 5, so a height of 20 gives Y = basePoint.Y − 12.5.
  /// </summary>
  private static PointF ComputeLabelPoint(SheetPreview preview, float x, float height, float depth, float level, float extent)
  {
    float top = level + extent;
    float baseline = preview.GetHeaderStyles().Baseline();
    float distance;
    int corner;
    if (top <= baseline)
    {
      distance = 2f * (baseline - top);
      // level > top only when extent is negative, so the corner code depends on both the side of
      // the baseline and the sign of extent.
      corner = level > top ? 0 : 3;
    }
    else
    {
      distance = 2f * (top - baseline);
      corner = level > top ? 1 : 2;
    }
    PointF point = GeometryHelper.GetPoint(preview, x, distance, depth, corner);
    // This call uses a fixed distance of 1 and corner 0, so it takes no input from level or
    // extent.
    PointF basePoint = GeometryHelper.GetPoint(preview, x, 1f, depth, 0);
    float rise = depth * (float) Math.Sin(preview.GridSpacing() * Math.PI / 180.0);
    return new PointF(point.X, basePoint.Y - (height + rise) / 2f);
  }

  /// <summary>
  /// Uses the midpoint of the range and shifts x left by half the width. For example, level 2,
  /// extent 4 and baseline 5 give middle 4, distance 2 and corner 0.
  /// </summary>
  private static PointF ComputeBarEndPoint(SheetPreview preview, float x, float width, float depth, float level, float extent)
  {
    float middle = level + extent / 2f;
    float baseline = preview.GetHeaderStyles().Baseline();
    if (middle <= baseline)
    {
      float distance = 2f * (baseline - middle);
      return GeometryHelper.GetPoint(preview, x - width / 2f, distance, depth, 0);
    }
    float distance2 = 2f * (middle - baseline);
    return GeometryHelper.GetPoint(preview, x - width / 2f, distance2, depth, 1);
  }

  /// <summary>
  /// Each entry must be an object[] of {int row, int column, PointF}; any other shape makes the
  /// casts throw.
  /// </summary>
  private static void DrawLabels(Canvas context, SheetPreview preview, ArrayList labels)
  {
    RowCollection rows = preview.GetRowCollection();
    int index = 0;
    while (index < labels.Count)
    {
      object[] objArray = (object[]) labels[index];
      int row = (int) objArray[0];
      int column = (int) objArray[1];
      PointF location = (PointF) objArray[2];
      // The row is prepared before it is measured and drawn.
      rows.GetRow(row).Prepare();
      SizeF size = LabelRenderer.MeasureLabel(context, preview.GetRowHeaderBar(), rows, row, column, (int) preview.GetHeaderStyles().TextOrientation());
      // Centers the measured label on its stored point.
      RectangleF bounds = new RectangleF(location.X - size.Width / 2f, location.Y - size.Height / 2f, size.Width, size.Height);
      LabelRenderer.DrawLabel(context, preview.GetRowHeaderBar(), rows, row, column, bounds);
      ++index;
    }
  }

  /// <summary>
  /// DrawBarFaces receives scaleX as endScale, applied at level + delta, and scaleY as startScale,
  /// applied at level.
  /// </summary>
  private static void DrawSeries(Canvas context, DrawingElement element, SheetPreview preview, float x, float width, float depth, float level, float delta, double gap)
  {
    DataPoint point = element.GetParent().GetDataPoint();
    double scaleX = 1.0;
    double scaleY = 1.0;
    DrawPhase phase = point.Phase();
    double first;
    double second;
    switch (phase)
    {
      case DrawPhase.Plain:
      case DrawPhase.Gauge:
        break;
      case DrawPhase.Stacked:
      case DrawPhase.GaugeStacked:
        if (point.IsStacked() || point.HasValues())
        {
          // When the point is neither stacked nor has values, scaleX becomes 0, which collapses
          // the far end to zero width and depth while scaleY stays 1.
          GeometryHelper.GetHeightRatios(point.GetSeries(), element.IndexInParent(), out first, out second);
          ApplyOffset(first, second, gap, element.Offset(), out scaleX, out scaleY);
        }
        else
        {
          scaleX = 0.0;
        }
        break;
      case DrawPhase.StackedPercent:
      case DrawPhase.GaugeStackedPercent:
        if (point.IsStacked())
        {
          GeometryHelper.GetWidthRatios(point.GetSeries(), element.IndexInParent(), out first, out second);
          ApplyOffset(first, second, gap, element.Offset(), out scaleX, out scaleY);
        }
        else if (point.HasValues())
        {
          GeometryHelper.GetHeightRatios(point.GetSeries(), element.IndexInParent(), out first, out second);
          ApplyOffset(first, second, gap, element.Offset(), out scaleX, out scaleY);
        }
        else
        {
          scaleX = (float) GeometryHelper.GetRatio(element);
        }
        break;
      // Any other phase returns without drawing anything.
      default:
        return;
    }
    if (phase == DrawPhase.Plain || phase == DrawPhase.Stacked || phase == DrawPhase.StackedPercent)
      DrawBarFaces(context, element, preview, x, width, depth, level, delta, (float) scaleX, (float) scaleY);
    else
      DrawGaugeArcs(context, element, preview, x, width, depth, level, delta, (float) scaleX, (float) scaleY);
  }

  /// <summary>
  /// Uses first as the basis when offset is positive, otherwise second. For example, basis 10, gap
  /// 2 and offset 1 give scaleX = 0.8 and scaleY = 0.9. A zero basis yields 1 for both and avoids
  /// dividing by zero.
  /// </summary>
  private static void ApplyOffset(double first, double second, double gap, double offset, out double scaleX, out double scaleY)
  {
    double basis = offset > 0.0 ? first : second;
    scaleX = basis == 0.0 ? 1.0 : (basis - gap) / basis;
    scaleY = basis == 0.0 ? 1.0 : (basis - (gap - offset)) / basis;
  }

  private static void DrawBarFaces(Canvas context, DrawingElement element, SheetPreview preview, float x, float width, float depth, float level, float delta, float endScale, float startScale)
  {
    CanvasRenderer canvas = element.GetCanvas();
    PathBuilder styles = element.GetStyleSet();
    // Pass 0 fills slots 0 and 3, and pass 1 fills slots 1 and 2. Slots 4–7 copy the X of the slot
    // four below and subtract the scaled width from its Y.
    PointF[] corners = new PointF[8];
    float baseline = preview.GetHeaderStyles().Baseline();
    float current = level;
    int offset = 3;
    float scaledDepth = depth * startScale;
    float scaledWidth = width * startScale;
    // Keeps the scaled bar centered on x. For example, width 10 at scale 0.8 gives left = x − 1.
    float left = x - width * (1f - startScale) / 2f;
    for (int index = 0; index < 2; ++index)
    {
      if (current <= baseline)
      {
        float distance = 2f * (baseline - current);
        corners[index] = GeometryHelper.GetPoint(preview, left, distance, scaledDepth, 0);
        corners[index + 4].X = corners[index].X;
        corners[index + 4].Y = corners[index].Y - scaledWidth;
        corners[index + offset] = GeometryHelper.GetPoint(preview, left, distance, scaledDepth, 3);
        corners[index + offset + 4].X = corners[index + offset].X;
        corners[index + offset + 4].Y = corners[index + offset].Y - scaledWidth;
      }
      else
      {
        float distance = 2f * (current - baseline);
        corners[index] = GeometryHelper.GetPoint(preview, left, distance, scaledDepth, 1);
        corners[index + 4].X = corners[index].X;
        corners[index + 4].Y = corners[index].Y - scaledWidth;
        corners[index + offset] = GeometryHelper.GetPoint(preview, left, distance, scaledDepth, 2);
        corners[index + offset + 4].X = corners[index + offset].X;
        corners[index + offset + 4].Y = corners[index + offset].Y - scaledWidth;
      }
      // These updates switch the second pass to level + delta and to the end scale.
      offset = 1;
      current += delta;
      left = x - width * (1f - endScale) / 2f;
      scaledDepth = depth * endScale;
      scaledWidth = width * endScale;
    }
    // A zero delta skips the front and top faces and leaves only the side face below.
    if (delta != 0f)
    {
      GraphicsPath front = new GraphicsPath();
      front.AddPolygon(new PointF[4]
      {
        corners[0],
        corners[1],
        corners[5],
        corners[4]
      });
      canvas.FillPath(front);
      GraphicsPath top = new GraphicsPath();
      top.AddPolygon(new PointF[4]
      {
        corners[4],
        corners[5],
        corners[6],
        corners[7]
      });
      canvas.FillPath(top, 0.6666667f);
      styles.AddPath(front);
      styles.AddPath(top);
    }
    // A positive delta fills the side built from the level + delta corners (1, 2, 6, 5). A
    // negative or zero delta uses the level corners (0, 3, 7, 4) with a different FillPath value.
    // Every filled face is also added to the style set.
    if (delta > 0f)
    {
      GraphicsPath side = new GraphicsPath();
      side.AddPolygon(new PointF[4]
      {
        corners[1],
        corners[2],
        corners[6],
        corners[5]
      });
      canvas.FillPath(side, 0.5f);
      styles.AddPath(side);
    }
    else if (delta < 0f)
    {
      GraphicsPath side = new GraphicsPath();
      side.AddPolygon(new PointF[4]
      {
        corners[0],
        corners[3],
        corners[7],
        corners[4]
      });
      canvas.FillPath(side, 0f);
      styles.AddPath(side);
    }
    else
    {
      GraphicsPath side = new GraphicsPath();
      side.AddPolygon(new PointF[4]
      {
        corners[0],
        corners[3],
        corners[7],
        corners[4]
      });
      canvas.FillPath(side, 0.5f);
      styles.AddPath(side);
    }
  }
}
