/*
 * Lays out and draws pie-style chart groups with GDI+. RenderNode lets only the first matching
 * series group of a view draw, then picks a layout-and-draw routine from the group's token.
 * AdjustBounds shrinks or grows a plot rectangle according to its shorter side. DrawPieSlices
 * makes three passes over the same samples, sharing the total, radius, centre and start angle: it
 * fills the slices, strokes their borders, then places labels and leader arrows. The slice paths
 * filled in the first pass are kept for the arrows in the third pass and disposed at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
   /// <summary>
   /// Fraction of the pie radius passed to DrawArrowSegments as the arrow inset.
   /// </summary>
   private static float DefaultInset;
   private static float DefaultSpacing;

   internal static void RenderNode(Canvas canvas, Rectangle bounds, ChartSeriesGroup group)
   {
      ChartView view = group.GetChartView();
      ElementList series = view.GetDataSeries();
      AxisKind layoutMode = group.GetLayoutMode();
      PatternKind2[] kinds = new PatternKind2[]{group.NextToken()};
      IList matches = series.CollectMatches(layoutMode, kinds);
      ElementList allSeries = view.GetDataSeries();
      ChartSeriesGroup current = group;
      AxisKind currentMode = group.GetLayoutMode();
      PatternKind2[] currentKinds = new PatternKind2[]{group.NextToken()};
      // Only the group found at index 0 among the series matching this mode and token draws, so a
      // chart shared by several groups is rendered once.
      int matchIndex = allSeries.IndexOfMatch(current, currentMode, currentKinds);
      if (matchIndex != 0)
      {
         return;
      }
      switch (group.NextToken()) {
         case PatternKind2.MultiPie:
         DrawPieSlices(canvas, view, bounds, matches);
         return;
         case PatternKind2.MultiSeries:
         RenderPieSeries(canvas, view, bounds, matches);
         return;
         case PatternKind2.Pie:
         // Pie and Doughnut first lay out levels, which may change bounds through ref, then copy
         // the adjusted rectangle into the plot area before painting its border and the slices.
         LayoutLevelsInRect(canvas, view, ref bounds, group);
         view.GetPlotArea().Bounds(new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height));
         RoundedPainter.PaintRoundedBorder(canvas, view.GetPlotArea());
         DrawPieSlices(canvas, view, bounds, group);
         return;
         case PatternKind2.Pie3D:
         RenderPieChart(canvas, view, bounds, group);
         return;
         case PatternKind2.Doughnut:
         LayoutLevelsInRect(canvas, view, ref bounds, group);
         view.GetPlotArea().Bounds(new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height));
         RoundedPainter.PaintRoundedBorder(canvas, view.GetPlotArea());
         DrawExplodedPie(canvas, view, bounds, group);
         return;
         case PatternKind2.ExplodedPie:
         DrawChartInGdi(canvas, view, bounds, group);
         return;
      }
   }

   internal static void AdjustBounds(ChartView view, ref Rectangle bounds, ChartSeriesGroup group)
   {
      if (bounds.Width <= 0)
      {
         return;
      }
      if (bounds.Height <= 0)
      {
         return;
      }
      // Zero or negative sizes, non-blank groups and disabled plot areas leave bounds unchanged.
      if (!group.IsBlankType())
      {
         return;
      }
      if (!view.GetPlotArea().IsEnabled())
      {
         return;
      }
      // A fixed 9-pixel margin comes off every side before the size-dependent offset is applied.
      int border = 9;
      bounds.X += border;
      bounds.Y += border;
      bounds.Width -= 2 * border;
      bounds.Height -= 2 * border;
      int offset;
      int size = bounds.Width;
      if (bounds.Width > bounds.Height)
      {
         size = bounds.Height;
      }
      // The offset grows with the shorter side: for size 200, (200 - 80) / 100 * 7 = 8.4 goes
      // through RoundDown, and for size 100, 1.4 goes through RoundUp.
      if (size >= 80)
      {
         if (size >= 200)
         {
            offset = DrawingUtils.RoundDown((size - 80) / 100f * 7f);
         }
         else
         {
            offset = DrawingUtils.RoundUp((size - 80) / 100f * 7f);
         }
      }
      else
      {
         // Below 80 the offset is negative, so the rectangle grows back: for size 50, (80 - 50) /
         // 100 * 6 = 1.8 is rounded and negated.
         offset = - DrawingUtils.RoundDown((80 - size) / 100f * 6f);
      }
      bounds.X += offset;
      bounds.Y += offset;
      bounds.Width -= 2 * offset;
      bounds.Height -= 2 * offset;
      // After both shrinks the rectangle is kept at least 10 by 10, so later radius and path code
      // never gets a zero or negative size.
      int minSize = 10;
      if (bounds.Width < minSize)
      {
         bounds.Width = minSize;
      }
      if (bounds.Height < minSize)
      {
         bounds.Height = minSize;
      }
   }

   private static void DrawPieSlices(Canvas canvas, ChartView view, Rectangle bounds, ChartSeriesGroup group)
   {
      int groupIndex = group.GetIndex();
      // The total sums absolute values, so negative samples take space by magnitude. For values 3
      // and -1 the total is 4.
      double total = 0;
      SampleCollection samples = group.GetSamples();
      for (int d = 0; d < samples.Count; d++)
      {
         total += Math.Abs(samples.GetSample(d).GetWidthValue());
      }

      double startAngle = (double) (group.Rotation() - 90f);
      double sweep = 0;
      double angle = (90 - group.Rotation());
      GraphicsPath outline = new GraphicsPath();
      ArrayList slicePaths = new ArrayList();
      // The radius is reduced so pulled-out slices still fit. With an explosion of 25, the radius
      // is the shorter side/2/1.25.
      double radius = Math.Min(bounds.Width, bounds.Height) / 2d / (1f + group.Offset() / 100f);
      // The pie is centred in bounds. For bounds of 200 by 100 with an offset of 0, the radius is
      // 50.
      double centerX = (double) bounds.X + (double) bounds.Width / 2d;
      double centerY = (double) bounds.Y + (double) bounds.Height / 2d;
      RectangleF pieRect = new RectangleF((float) (centerX - radius), (float) (centerY - radius), (float) (2d * radius), (float) (2d * radius));
      for (int w = 0; w < samples.Count; w++)
      {
         ShapeElement shape = samples.GetShape(w);
         sweep = ComputeSweepAngle(samples.GetSample(w).GetWidthValue(), total);
         GraphicsPath slicePath = new GraphicsPath();
         // A zero sweep is drawn as 0.01 degrees so the slice still yields a path and brush
         // bounds.
         slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float) startAngle, (float) (sweep == 0 ? 0.01 : sweep));
         RectangleF brushBounds = GetPieBounds(pieRect, (float) startAngle, (double) (float) (sweep == 0 ? 0.01 : sweep));
         Brush brush = BrushFactory3.CreateBrush(shape.PageSetup(), brushBounds);
         try {
            // For slices with a positive cached height, the canvas transform is reset right after
            // filling, so whatever ScaleLabelToFit set does not carry over to the next slice.
            if (shape.GetCachedHeight() > 0)
            {
               ScaleLabelToFit(shape, pieRect, startAngle, (double) (float) (sweep == 0 ? 0.01 : sweep), angle);
               canvas.FillPath(brush, slicePath);
               // The union outline feeds the arrow bounds in the third pass, and slicePaths keeps
               // each slice for DrawArrowSegments.
               outline.AddPath(slicePath, false);
               slicePaths.Add(slicePath);
               canvas.ResetTransform();
            }
            else
            {
               canvas.FillPath(brush, slicePath);
               outline.AddPath(slicePath, false);
               slicePaths.Add(slicePath);
            }
         } finally {
            if (brush != null)
            {
               brush.Dispose();
            }
         }
         startAngle += sweep;
         angle -= sweep;
      }

      // The border pass restarts from the same angles so every border lines up with its filled
      // slice.
      startAngle = (double) (group.Rotation() - 90f);
      sweep = 0;
      PointF startPoint = PointF.Empty;
      PointF endPoint = PointF.Empty;
      PointF center = new PointF((float) centerX, (float) centerY);
      angle = (90 - group.Rotation());
      bool centerDrawn = false;
      for (int k = 0; k < samples.Count; k++)
      {
         ShapeElement shape = samples.GetShape(k);
         Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue());
         try {
            sweep = ComputeSweepAngle(samples.GetSample(k).GetWidthValue(), total);
            if (k == 0)
            {
               // Only the first slice computes its start point. Later slices reuse the previous
               // end point, so neighbouring slices share an exact edge.
               startPoint = PointOnCircle(centerX, centerY, angle, radius);
            }
            endPoint = PointOnCircle(centerX, centerY, angle - sweep, radius);
            if (shape.GetCachedHeight() > 0)
            {
               double sliceSweep = sweep == 0 ? 0.01 : sweep;
               ScaleLabelToFit(shape, pieRect, startAngle, (float) sliceSweep, angle);
            }
            // A zero-sweep slice is stroked as a single radial line instead of a sliver.
            if (sweep == 0 && shape.CommandQueue().IsVisible())
            {
               canvas.DrawLine(pen, center.X, center.Y, endPoint.X, endPoint.Y);
            }
            else if (shape.CommandQueue().IsVisible())
            {
               GraphicsPath border = new GraphicsPath();
               // A slice covering the full 360 degrees gets only its arc, with no radial edges
               // drawn across the circle.
               if (sweep != 360)
               {
                  border.AddLine(center, startPoint);
                  border.AddArc(pieRect, (float) startAngle, (float) sweep);
                  border.AddLine(endPoint, center);
               }
               else
               {
                  border.AddArc(pieRect, (float) startAngle, (float) sweep);
               }
               canvas.DrawPath(pen, border);
               border.Dispose();
            }
         } finally {
            if (pen != null)
            {
               pen.Dispose();
            }
         }
         // The one-pixel centre dot is drawn once, at the first visible slice that is not
         // exploded.
         if (!centerDrawn && shape.CommandQueue().IsVisible() && shape.GetCachedHeight() <= 0)
         {
            using (SolidBrush dotBrush = new SolidBrush(Color.Black))
            {
               canvas.FillPie(dotBrush, center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0, 360f);
            }
            centerDrawn = true;
         }
         if (shape.GetCachedHeight() > 0)
         {
            canvas.ResetTransform();
         }
         startAngle += sweep;
         angle -= sweep;
         startPoint = endPoint;
      }

      // Label angles run the other way from the GDI start angle: they start at 90 - rotation and
      // decrease by each sweep, so both move clockwise on screen.
      startAngle = (double) (90f - group.Rotation());
      sweep = 0;
      float arrowInset = (float) (radius * DefaultInset);
      RectangleF outlineBounds = GraphicsUtilities.GetPathBounds(outline);
      outline.Dispose();
      for (int tr = 0; tr < samples.Count; tr++)
      {
         ShapeElement shape = samples.GetShape(tr);
         PageOverlay label = shape.ChildShapes();
         if (!label.CanCommit())
         {
            continue;
         }
         double share;
         // With a zero total every share is 0.01. Otherwise, for values 3 and -1, the shares are
         // 0.75 and 0.25.
         if (total == 0)
         {
            share = 0.01;
         }
         else
         {
            share = Math.Abs(samples.GetSample(tr).GetWidthValue()) / total;
         }
         sweep = ComputeSweepAngle(samples.GetSample(tr).GetWidthValue(), total);
         // The mid-angle is taken in radians. With rotation 0 and a first sweep of 90, it is (90 -
         // 45) degrees, so the label goes up and to the right.
         double midAngle = (startAngle - sweep / 2d) * Math.PI / 180d % (2 * Math.PI);
         double explosion = shape.GetCachedHeight() / 100f;
         double dx = (1 + explosion) * radius * Math.Cos(midAngle);
         double dy = (1 + explosion) * radius * Math.Sin(midAngle);
         // The label sits at (1 + explosion) times the radius from the centre. dy is subtracted
         // because screen y grows downward.
         label.Origin = new PointF((float) (centerX + dx), (float) (centerY - dy));
         RectangleF labelBounds = label.ClipBounds;
         RenderCell(canvas, view, groupIndex, tr, share, labelBounds, 0);
         // Leader arrows are drawn only when the group is enabled and the label has both an anchor
         // point and a pivot.
         if (group.IsEnabled() && !label.AnchorPoint.IsEmpty && !label.Pivot.IsEmpty)
         {
            DrawArrowSegments(canvas, outlineBounds, slicePaths, group.GetAreaFormat(), labelBounds, label.Origin, arrowInset);
         }
         startAngle -= sweep;
      }
      // The slice paths are disposed only after every label's arrows have used them.
      foreach (GraphicsPath path in slicePaths)
      {
         path.Dispose();
      }
   }
}
