/*
 * Draws a pie chart with a second pie beside it: the series' trailing points are summed into slot
 * 0 of the left pie, and each of them is drawn as its own slice on the right pie. DrawPieChart
 * runs six passes in a fixed order: left fills, left outlines, right fills, right outlines,
 * optional connector lines, then data labels. That order puts outlines over fills and labels over
 * everything else. The right-outline pass records each slice's start and sweep, and the connector
 * pass reads those arrays, so it must run after it. Slot 0 pairs with otherPoint throughout, and
 * the label helpers receive index - 1, which gives slot 0 the index -1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer {
   // Methods
   private static void DrawPieChart(Canvas context, ChartData chartData, Rectangle bounds, DataSeries3 series) {
      // offsetX sets both the left pie's centre offset from bounds.X and the base of mainRadius;
      // offset does the same for the right pie, measured in from the right edge.
      int offsetX = chartData.GetOffsetX();
      int offset = chartData.GetOffset();
      chartData.GetOffsetY();
      DataPoint3 otherPoint = series.kzt();
      int mainCenterX = bounds.X + offsetX;
      int mainCenterY = bounds.Y + bounds.Height / 2;
      int secondaryCenterX = bounds.X + bounds.Width - offset;
      int secondaryCenterY = bounds.Y + bounds.Height / 2;
      chartData.GetPictures();
      int seriesIndex = series.laq();
      SeriesCollection2 points = series.lac();
      int pointCount = points.Count;
      int mainCount = 0;
      int secondaryCount = 0;
      // A single point gives one slot on each pie: the loop below puts it in secondaryValues[0],
      // and its total becomes mainValues[0], so each pie shows one full circle.
      if (pointCount == 1) {
         mainCount = 1;
         secondaryCount = 1;
      } else {
         // If the first series value is 0 or the second is not positive, about a third of the
         // points go right: 7 points give ceil(7/3) = 3. Otherwise the second value is used as the
         // count, clamped to pointCount.
         if ((int)series.__n3d914f9348c9cc0ff8a79716() == 0 || series.__n73475cb40a568e8da8a045ce() <= 0d) {
            secondaryCount = ChartRenderHelper.CeilingToInt(pointCount / 3f);
         } else {
            secondaryCount = (int)series.__n73475cb40a568e8da8a045ce();
            if (secondaryCount > pointCount) {
               secondaryCount = pointCount;
            }
         }
         // The left pie gets one extra slot, index 0, for the right pie's sum. For example, 6
         // points with 2 on the right give mainCount 5: slots 1..4 hold points 0..3 and slot 0
         // holds the total.
         mainCount = pointCount - secondaryCount + 1;
      }
      double[] mainValues = new double[mainCount];
      double[] secondaryValues = new double[secondaryCount];
      double mainTotal = 0d;
      double secondaryTotal = 0d;
      double grandTotal = 0d;
      // Points fill left slots 1..mainCount-1 in order and the rest fill secondaryValues from 0;
      // with mainCount 5, points 4 and 5 land in secondaryValues[0] and [1]. Absolute values are
      // taken, so -5 and 5 give the same slice, and grandTotal sums every point for the label
      // shares.
      for (int index = 0; index < pointCount; index++) {
         if (index + 1 < mainCount) {
            mainValues[index + 1] = Math.Abs(points[index].__n8527a891e224136950ff32ca());
            mainTotal += mainValues[index + 1];
         } else {
            secondaryValues[index + 1 - mainCount] = Math.Abs(points[index].__n8527a891e224136950ff32ca());
            secondaryTotal += secondaryValues[index + 1 - mainCount];
         }
         grandTotal += Math.Abs(points[index].__n8527a891e224136950ff32ca());
      }
      // Slot 0 is filled after the loop and its value is added to mainTotal, so left-pie sweeps
      // include the aggregated slice.
      mainValues[0] = secondaryTotal;
      mainTotal += secondaryTotal;

      // Main pie: fill
      double startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
      if (mainCount == 1) {
         startAngle = 0d;
      }
      double sweepAngle = 0d;
      // The radius is offsetX divided by 1 plus the series value over 100, so a value of 50 gives
      // offsetX / 1.5.
      double mainRadius = (double)offsetX / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
      RectangleF mainBounds = new RectangleF((float)(mainCenterX - mainRadius), (float)(mainCenterY - mainRadius), (float)(2d * mainRadius), (float)(2d * mainRadius));
      // reverseAngle starts as the negated start and drops by each sweep, running opposite to
      // startAngle; both are passed to PlaceWithSpiralSearch.
      double reverseAngle = -startAngle;
      for (int index = 0; index < mainValues.Length; index++) {
         // Zero slots are skipped entirely: they get no path and do not advance the angles.
         if (mainValues[index] == 0d) {
            continue;
         }
         DataPoint3 point = null;
         Color color;
         // Point slots use the palette entry at their point index. Slot 0 uses entry pointCount,
         // one past the last point, and that colour is handed to otherPoint.vuj() through gbb
         // before the brush is built from vuj().
         if (index != 0) {
            point = points.GetItem(index - 1);
            color = chartData.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).sox(index - 1);
         } else {
            color = chartData.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).sox(pointCount);
            if (otherPoint != null) {
               otherPoint.vuj().gbb(color);
               point = otherPoint;
            }
         }
         sweepAngle = ComputeSweepAngle(mainValues[index], mainTotal);
         // A zero sweep is raised to 0.001 so AddPie still receives a non-zero angle.
         if (sweepAngle == 0d) {
            sweepAngle = 0.001;
         }
         // When the point's percentage is positive, PlaceWithSpiralSearch runs before the path is
         // built. After the fill, ResetTransform returns the context to the identity transform so
         // nothing carries into the next slice.
         if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
            PlaceWithSpiralSearch(point, mainBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
         }
         GraphicsPath path = new GraphicsPath();
         path.AddPie(mainBounds.X, mainBounds.Y, mainBounds.Width, mainBounds.Height, (float)startAngle, (float)sweepAngle);
         Brush brush;
         if (point == null) {
            brush = new SolidBrush(color);
         } else {
            // Slices backed by a point get their brush from point.vuj(), sized to
            // GetWidenedPieBounds around the slice; slot 0 without otherPoint falls back to a
            // solid brush.
            RectangleF brushBounds = GetWidenedPieBounds(mainBounds, (float)startAngle, (float)sweepAngle);
            brush = BrushFactory2.CreateBrush(point.vuj(), brushBounds);
         }
         context.FillPath(brush, path);
         if (brush != null) {
            brush.Dispose();
         }
         if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
            context.ResetTransform();
         }
         // Adding each sweep to startAngle keeps the slices contiguous, running clockwise in point
         // order.
         startAngle += sweepAngle;
         reverseAngle -= sweepAngle;
      }

      // Main pie: outline
      startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
      if (mainCount == 1) {
         startAngle = 0d;
      }
      reverseAngle = -startAngle;
      for (int index = 0; index < mainValues.Length; index++) {
         if (mainValues[index] == 0d) {
            continue;
         }
         DataPoint3 point = null;
         Color color;
         // Point outlines take their colour from point.vuk(). Slot 0 is outlined in black, and
         // black is passed into otherPoint.vuk() before its pen is created.
         if (index != 0) {
            point = points.GetItem(index - 1);
            color = point.vuk().__n5feceb66ffc86f38d952786c();
         } else {
            color = Color.Black;
            if (otherPoint != null) {
               otherPoint.vuk().__n5feceb66ffc86f38d952786c(color);
               point = otherPoint;
            }
         }
         Pen pen;
         if (point == null) {
            pen = new Pen(color);
         } else {
            pen = LineStyleRenderer.CreatePen(point.vuk());
         }
         sweepAngle = ComputeSweepAngle(mainValues[index], mainTotal);
         if (sweepAngle == 0d) {
            sweepAngle = 0.001;
         }
         if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
            PlaceWithSpiralSearch(point, mainBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
         }
         GraphicsPath path = new GraphicsPath();
         // A slice that covers the whole circle is added as an arc instead of a pie, so it is
         // stroked as a plain circle.
         if (sweepAngle == 360d) {
            path.AddArc(mainBounds, (float)startAngle, (float)sweepAngle);
         } else {
            path.AddPie(mainBounds.X, mainBounds.Y, mainBounds.Width, mainBounds.Height, (float)startAngle, (float)sweepAngle);
         }
         context.DrawPath(pen, path);
         if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
            context.ResetTransform();
         }
         if (pen != null) {
            pen.Dispose();
         }
         startAngle += sweepAngle;
         reverseAngle -= sweepAngle;
      }

      // Secondary pie: fill
      startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
      if (mainCount == 1) {
         startAngle = 0d;
      }
      // This uses the same divisor as mainRadius, applied to offset.
      double secondaryRadius = (double)offset / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
      RectangleF secondaryBounds = new RectangleF((float)(secondaryCenterX - secondaryRadius), (float)(secondaryCenterY - secondaryRadius), (float)(2d * secondaryRadius), (float)(2d * secondaryRadius));
      reverseAngle = -startAngle;
      for (int index = 0; index < secondaryValues.Length; index++) {
         if (secondaryValues[index] == 0d) {
            continue;
         }
         // This maps the slot back to its point: with mainValues.Length 5, secondaryValues[0] is
         // point 4.
         int pointIndex = mainValues.Length - 1 + index;
         DataPoint3 point = points.GetItem(pointIndex);
         sweepAngle = ComputeSweepAngle(secondaryValues[index], secondaryTotal);
         if (sweepAngle == 0d) {
            sweepAngle = 0.001;
         }
         if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
            PlaceWithSpiralSearch(point, secondaryBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
         }
         GraphicsPath path = new GraphicsPath();
         path.AddPie(secondaryBounds.X, secondaryBounds.Y, secondaryBounds.Width, secondaryBounds.Height, (float)startAngle, (float)sweepAngle);
         RectangleF brushBounds = GetWidenedPieBounds(secondaryBounds, (float)startAngle, (float)sweepAngle);
         Brush brush = BrushFactory2.CreateBrush(point.vuj(), brushBounds);
         // The try/finally disposes the brush even if FillPath throws.
         try {
            context.FillPath(brush, path);
         } finally {
            if (brush != null) {
               ((IDisposable)brush).Dispose();
            }
         }
         if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
            context.ResetTransform();
         }
         startAngle += sweepAngle;
         reverseAngle -= sweepAngle;
      }

      // Secondary pie: outline
      startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
      if (mainCount == 1) {
         startAngle = 0d;
      }
      reverseAngle = -startAngle;
      // These arrays keep each right slice's start and sweep in GDI+ degrees for the connector
      // pass. Zero slices are skipped and leave 0 in both arrays.
      double[] secondaryStarts = new double[secondaryValues.Length];
      double[] secondarySweeps = new double[secondaryValues.Length];
      for (int index = 0; index < secondaryValues.Length; index++) {
         if (secondaryValues[index] == 0d) {
            continue;
         }
         int pointIndex = mainValues.Length - 1 + index;
         DataPoint3 point = points.GetItem(pointIndex);
         Pen pen = LineStyleRenderer.CreatePen(point.vuk());
         try {
            sweepAngle = ComputeSweepAngle(secondaryValues[index], secondaryTotal);
            if (sweepAngle == 0d) {
               sweepAngle = 0.001;
            }
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               PlaceWithSpiralSearch(point, secondaryBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }
            GraphicsPath path = new GraphicsPath();
            if (sweepAngle != 360d) {
               path.AddPie(secondaryBounds.X, secondaryBounds.Y, secondaryBounds.Width, secondaryBounds.Height, (float)startAngle, (float)sweepAngle);
            } else {
               path.AddArc(secondaryBounds, (float)startAngle, (float)sweepAngle);
            }
            context.DrawPath(pen, path);
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               context.ResetTransform();
            }
         } finally {
            if (pen != null) {
               ((IDisposable)pen).Dispose();
            }
         }
         secondaryStarts[index] = startAngle;
         secondarySweeps[index] = sweepAngle;
         startAngle += sweepAngle;
         reverseAngle -= sweepAngle;
      }

      // Connector lines between the pies
      if (series.__nc6f3ac57944a531490cd3990() && mainTotal != 0d) {
         // When slot 0 covers more than half the left pie, both lines sit at ±angle on each
         // circle, with cos(angle) = (mainRadius - offset) / centre distance. For example,
         // mainRadius 100, offset 60 and distance 200 give acos(0.2), about 78.5°. The y
         // coordinates subtract the sine, so +angle gives the upper point on screen.
         if (Math.Abs(mainValues[0]) / mainTotal * 2d * Math.PI > Math.PI) {
            double angle = Math.Acos((mainRadius - offset) / (secondaryCenterX - mainCenterX));
            PointF mainTop = new PointF((float)(mainCenterX + mainRadius * Math.Cos(angle)), (float)(mainCenterY - mainRadius * Math.Sin(angle)));
            PointF secondaryTop = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(angle)));
            PointF mainBottom = new PointF((float)(mainCenterX + mainRadius * Math.Cos(-angle)), (float)(mainCenterY - mainRadius * Math.Sin(-angle)));
            PointF secondaryBottom = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(-angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(-angle)));
            // A positive percentage on otherPoint moves both left endpoints right by that share of
            // mainRadius; 20 on a radius of 100 moves them 20 units. This matches slot 0, which is
            // centred on angle 0 and so points right.
            if (otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               float shift = (float)(mainRadius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
               mainTop.X += shift;
               mainBottom.X += shift;
            }
            // In GDI+ clockwise degrees, angle lies below the horizontal, so the right slice found
            // for it moves the bottom endpoint; 360 - angle lies above the horizontal and moves
            // the top one.
            int arcIndex = FindArcIndex(secondaryStarts, secondarySweeps, angle * 180d / Math.PI);
            DataPoint3 arcPoint = series.lac().GetItem(mainValues.Length - 1 + arcIndex);
            if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               float explosion = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
               // direction turns the slice's clockwise middle angle into a counter-clockwise angle
               // in radians; start 30 and sweep 60 give 300°. X adds the cosine and Y subtracts
               // the sine because screen y grows downward.
               double direction = (360d - secondaryStarts[arcIndex] - secondarySweeps[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
               secondaryBottom.X += (float)(explosion * Math.Cos(direction));
               secondaryBottom.Y -= (float)(explosion * Math.Sin(direction));
            }
            arcIndex = FindArcIndex(secondaryStarts, secondarySweeps, 360d - angle * 180d / Math.PI);
            arcPoint = series.lac().GetItem(mainValues.Length - 1 + arcIndex);
            if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               float explosion = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
               double direction = (360d - secondaryStarts[arcIndex] - secondarySweeps[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
               secondaryTop.X += (float)(explosion * Math.Cos(direction));
               secondaryTop.Y -= (float)(explosion * Math.Sin(direction));
            }
            LineStyleRenderer.DrawLine(context, mainTop, secondaryTop, series.lak());
            LineStyleRenderer.DrawLine(context, mainBottom, secondaryBottom, series.lak());
         } else {
            // When slot 0 covers half the pie or less, the lines start at the edges of the slot-0
            // slice. Here startAngle is half its angle in radians, so 25% gives π/4; the top point
            // sits at +startAngle and the bottom one at -startAngle.
            startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * Math.PI;
            if (mainCount == 1) {
               startAngle = 0d;
            }
            double edgeX = mainCenterX + mainRadius * Math.Cos(startAngle);
            double edgeY = mainCenterY - mainRadius * Math.Sin(startAngle);
            double distance = Math.Sqrt(Math.Pow(edgeY - secondaryCenterY, 2d) + Math.Pow(edgeX - secondaryCenterX, 2d));
            // This adds the direction from the edge point to the right centre to
            // acos(secondaryRadius / distance). The top point goes at π - angle on the right
            // circle, and the bottom point goes at angle + π.
            double angle = Math.Acos((secondaryCenterX - edgeX) / distance) + Math.Acos(secondaryRadius / distance);
            PointF mainTop = new PointF((float)edgeX, (float)edgeY);
            PointF secondaryTop = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(Math.PI - angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(Math.PI - angle)));
            PointF mainBottom = new PointF((float)(mainCenterX + mainRadius * Math.Cos(-startAngle)), (float)(mainCenterY - mainRadius * Math.Sin(-startAngle)));
            PointF secondaryBottom = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(angle + Math.PI)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(angle + Math.PI)));
            if (otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               float shift = (float)(mainRadius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
               mainTop.X += shift;
               mainBottom.X += shift;
            }
            int arcIndex = FindArcIndex(secondaryStarts, secondarySweeps, angle * 180d / Math.PI);
            DataPoint3 arcPoint = series.lac().GetItem(mainValues.Length - 1 + arcIndex);
            if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               float explosion = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
               double direction = (360d - secondaryStarts[arcIndex] - secondarySweeps[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
               secondaryBottom.X += (float)(explosion * Math.Cos(direction));
               secondaryBottom.Y -= (float)(explosion * Math.Sin(direction));
            }
            arcIndex = FindArcIndex(secondaryStarts, secondarySweeps, 360d - angle * 180d / Math.PI);
            arcPoint = series.lac().GetItem(mainValues.Length - 1 + arcIndex);
            if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f) {
               float explosion = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
               double direction = (360d - secondaryStarts[arcIndex] - secondarySweeps[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
               secondaryTop.X += (float)(explosion * Math.Cos(direction));
               secondaryTop.Y -= (float)(explosion * Math.Sin(direction));
            }
            LineStyleRenderer.DrawLine(context, mainTop, secondaryTop, series.lak());
            LineStyleRenderer.DrawLine(context, mainBottom, secondaryBottom, series.lak());
         }
      }

      // Data labels
      CellData labelData = series.kzv();
      // Labels use counter-clockwise degrees, mirroring the drawing angles. The left pie starts at
      // plus half of slot 0's angle, and each middle is startAngle - sweep/2, so a slot 0 worth
      // 25% gets its label at 0°, where its fill is centred.
      startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 180d;
      if (mainCount == 1) {
         startAngle = 0d;
      }
      sweepAngle = 0d;
      float height = chartData.GetHeight();
      for (int index = 0; index < mainValues.Length + secondaryValues.Length; index++) {
         DataPoint3 point = null;
         double explosionRatio = 0d;
         if (index != 0) {
            point = points.GetItem(index - 1);
         } else if (otherPoint != null) {
            point = otherPoint;
         }
         if (point != null) {
            labelData = point.vul();
            explosionRatio = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
         }
         float margin;
         // The margin is a fixed fraction of a chart value: 0.175 when the flag is set, 0.2
         // otherwise.
         if (labelData.zbx().aejz().avlq()) {
            margin = chartData.__n5feceb66ffc86f38d952786c() * 0.175f;
         } else {
            margin = chartData.__n5feceb66ffc86f38d952786c() * 0.2f;
         }
         double share = mainValues[0];
         double radius;
         double offsetRadius;
         // share is the slice's fraction of grandTotal, or 0.01 if everything is zero; slot 0's
         // share is secondaryTotal / grandTotal.
         if (index < mainCount) {
            share = grandTotal == 0d ? 0.01 : mainValues[index] / grandTotal;
            sweepAngle = mainTotal == 0d ? 0d : mainValues[index] / mainTotal * 360d;
            radius = mainRadius;
            offsetRadius = mainRadius * explosionRatio;
         } else {
            share = grandTotal == 0d ? 0.01 : secondaryValues[index - mainCount] / grandTotal;
            // At the first right slice, the angle restarts at minus half of slot 0's angle, the
            // counter-clockwise form of the plus half used when drawing the right pie.
            if (index == mainCount) {
               startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 180d;
               if (mainCount == 1) {
                  startAngle = 0d;
               }
            }
            sweepAngle = secondaryTotal == 0d ? 0d : secondaryValues[index - mainCount] / secondaryTotal * 360d;
            radius = secondaryRadius;
            offsetRadius = secondaryRadius * explosionRatio;
         }
         // Labels are measured before the zero-sweep skip, so zero slices are measured but never
         // drawn and never advance startAngle.
         SizeF labelSize = MeasureCellContent(context, chartData.GetPictures(), seriesIndex, index - 1, share, margin, height, mainValues[0]);
         if (sweepAngle == 0d) {
            continue;
         }
         // labelX and labelY are offsets from the pie centre with y pointing up. offsetRadius
         // pushes a label out by the point's percentage of the radius.
         double midAngle = (startAngle - sweepAngle / 2d) % 360d;
         double labelAngle = midAngle * Math.PI / 180d;
         double labelRadius;
         double labelX;
         double labelY;
         switch (labelData.__n7902699be42c8a8e46fbbb45()) {
            case LabelPosition4.Center:
               // Centre labels sit at half the radius. Subtracting half the width and adding half
               // the height, while y still points up, centres the box on that point once it
               // becomes a top-left corner.
               labelRadius = offsetRadius + radius * 0.5;
               labelX = labelRadius * Math.Cos(labelAngle);
               labelY = labelRadius * Math.Sin(labelAngle);
               labelX -= labelSize.Width / 2f;
               labelY += labelSize.Height / 2f;
               break;
            case LabelPosition4.InsideEnd:
               labelRadius = offsetRadius + radius * 0.97;
               labelX = labelRadius * Math.Cos(labelAngle);
               labelY = labelRadius * Math.Sin(labelAngle);
               OffsetPointBySide(ref labelX, ref labelY, midAngle, labelSize);
               break;
            case LabelPosition4.OutsideEnd:
            default:
               // BestFit falls through to here. After the outside-end placement, it turns the
               // angle back by the label data's degrees and pushes the radius out by radius times
               // a value over 500 (100 gives radius/5), each only when its flag is false. It then
               // offsets again using the unadjusted midAngle.
               labelRadius = offsetRadius + radius * 1.03;
               labelX = labelRadius * Math.Cos(labelAngle);
               labelY = labelRadius * Math.Sin(labelAngle);
               OffsetPointByAngle(ref labelX, ref labelY, midAngle, labelSize);
               if (labelData.__n7902699be42c8a8e46fbbb45() == LabelPosition4.BestFit) {
                  if (!labelData.zbx().__n19581e27de7ced00ff1ce50b()) {
                     labelAngle -= labelData.zbx().__ne29c9c180c6279b0b02abd6a() * Math.PI / 180d;
                     labelAngle %= 2d * Math.PI;
                  }
                  if (!labelData.zbx().__n4a44dc15364204a80fe80e90()) {
                     labelRadius += radius * labelData.zbx().__n7902699be42c8a8e46fbbb45() / 500d;
                  }
                  labelX = labelRadius * Math.Cos(labelAngle);
                  labelY = labelRadius * Math.Sin(labelAngle);
                  OffsetPointByAngle(ref labelX, ref labelY, midAngle, labelSize);
               }
               break;
         }
         // Indices from mainCount on belong to the right pie. Each offset is added to its pie's
         // centre, with y subtracted to convert to screen coordinates.
         if (index >= mainCount) {
            labelX = secondaryCenterX + labelX;
            labelY = secondaryCenterY - labelY;
         } else {
            labelX = mainCenterX + labelX;
            labelY = mainCenterY - labelY;
         }
         RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
         DrawCellContent(context, chartData, seriesIndex, index - 1, share, labelBounds, mainValues[0]);
         // Lowering startAngle moves the next label clockwise on screen, the same order in which
         // the slices were drawn.
         startAngle -= sweepAngle;
      }
   }
}
