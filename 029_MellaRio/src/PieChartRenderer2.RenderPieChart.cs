/*
 * Draws a pie-of-pie chart for one series group. The last points form a secondary pie on the
 * right. The primary pie on the left gets one extra aggregate slice that holds their combined
 * value. The method builds both value arrays, fills and then outlines the primary slices, and
 * fills and then outlines the secondary slices, recording each secondary slice's start and sweep.
 * It then draws the two connector lines from those recorded angles and places a data label for
 * every slot of both pies. Each pass recomputes the same start angles from the aggregate slice's
 * share, so slices, connectors and labels line up.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
    /// <summary>
    /// ExportWidth and ExportHeight act as the base sizes of the primary and secondary pies.
    /// Drawing angles follow GDI+, in degrees clockwise from the positive X axis. Connector and
    /// label maths use counter-clockwise angles with Y pointing up, which are flipped back by
    /// subtracting from the centre Y.
    /// </summary>
    private static void RenderPieChart(Canvas canvas, ChartView view, Rectangle bounds, ChartSeriesGroup group)
    {
        int primarySize = view.ExportWidth;
        int secondarySize = view.ExportHeight;
        _ = view.ExportScale;
        ShapeElement groupShape = group.GetShape();
        // The centres sit one base size in from the left and right edges, so a pie with zero
        // Offset() just touches its edge.
        int primaryCenterX = bounds.X + primarySize;
        int primaryCenterY = bounds.Y + bounds.Height / 2;
        int secondaryCenterX = bounds.X + bounds.Width - secondarySize;
        int secondaryCenterY = bounds.Y + bounds.Height / 2;
        view.GetDataSeries();
        int groupIndex = group.GetIndex();
        SampleCollection samples = group.lcu();
        int count = samples.Count;
        int primaryCount = 0;
        int secondaryCount = 0;

        // Split the points between the main pie and the secondary pie.
        if (count == 1)
        {
            // With one point, the loop below puts that point into secondary slot 0. The aggregate
            // slot of the primary pie then carries its value, so each pie is a single full circle.
            primaryCount = 1;
            secondaryCount = 1;
        }
        else
        {
            // When MarkerShape() is 0 or BubbleSize() is not positive, a third of the points,
            // rounded by DrawingUtils.RoundUp, go to the secondary pie. Otherwise BubbleSize() is
            // truncated to an int and capped at count. For example, 6 points give 2 secondary
            // points either way of rounding.
            if (group.MarkerShape() == 0 || group.BubbleSize() <= 0d)
            {
                secondaryCount = DrawingUtils.RoundUp(count / 3f);
            }
            else
            {
                secondaryCount = (int)group.BubbleSize();
                if (secondaryCount > count)
                {
                    secondaryCount = count;
                }
            }
            // The primary pie has one slot more than its own points, because slot 0 is the
            // aggregate slice standing for the whole secondary pie. With 6 points and 2 secondary
            // ones, primaryCount is 5.
            primaryCount = count - secondaryCount + 1;
        }

        double[] primaryValues = new double[primaryCount];
        double[] secondaryValues = new double[secondaryCount];
        double primaryTotal = 0d;
        double secondaryTotal = 0d;
        double grandTotal = 0d;
        // Points fill primary slots from 1 onward first, then the rest fill secondary slots from
        // 0. With primaryCount 5, points 0 to 3 go to primary slots 1 to 4, and points 4 and 5 go
        // to secondary slots 0 and 1. Negative values count by magnitude, and grandTotal sums
        // every point for the label ratios.
        for (int index = 0; index < count; index++)
        {
            if (index + 1 < primaryCount)
            {
                primaryValues[index + 1] = Math.Abs(samples.GetElement(index).GetWidthValue());
                primaryTotal += primaryValues[index + 1];
            }
            else
            {
                secondaryValues[index + 1 - primaryCount] = Math.Abs(samples.GetElement(index).GetWidthValue());
                secondaryTotal += secondaryValues[index + 1 - primaryCount];
            }
            grandTotal += Math.Abs(samples.GetElement(index).GetWidthValue());
        }
        // Slot 0 only gets its value here, once the secondary total is known. primaryTotal must
        // include it so the primary sweeps share the full circle.
        primaryValues[0] = secondaryTotal;
        primaryTotal += secondaryTotal;

        // Fill the slices of the main pie.
        double startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // The radius shrinks by the percentage from Offset(), the explosion. For example, a
        // size of 100 and a value of 25 give a radius of 80.
        double primaryRadius = primarySize / (double)(1f + group.Offset() / 100f);
        RectangleF primaryBounds = new RectangleF((float)(primaryCenterX - primaryRadius), (float)(primaryCenterY - primaryRadius), (float)(2d * primaryRadius), (float)(2d * primaryRadius));
        // remainingAngle starts as the negated start angle and drops by each sweep while
        // startAngle grows by it, so inside the loop it always equals -startAngle.
        double remainingAngle = -startAngle;
        for (int index = 0; index < primaryValues.Length; index++)
        {
            ShapeElement shape = null;
            // Zero-value slots are skipped entirely, so they neither draw nor advance the angles.
            if (primaryValues[index] == 0d)
            {
                continue;
            }
            Color color;
            // The aggregate slice takes palette color number count, one past the last point index.
            // When the group has its own shape, that color goes into the shape through
            // ApplySecondaryColor, so the factory brush built from the shape uses it.
            if (index == 0)
            {
                color = view.GetPalette(group.IsSelected()).GetColor(count);
                if (groupShape != null)
                {
                    groupShape.PageSetup().ApplySecondaryColor(color);
                    shape = groupShape;
                }
            }
            else
            {
                // Primary slot i is point i - 1.
                shape = samples.ncx(index - 1);
                color = view.GetPalette(group.IsSelected()).GetColor(index - 1);
            }
            sweepAngle = ComputeSweepAngle(primaryValues[index], primaryTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            // Slices with a cached height above zero are filled under whatever ScaleLabelToFit
            // sets up. The ResetTransform after the fill returns the canvas to its untransformed
            // state before the next slice.
            if (shape.GetCachedHeight() > 0f)
            {
                ScaleLabelToFit(shape, primaryBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remainingAngle);
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(primaryBounds.X, primaryBounds.Y, primaryBounds.Width, primaryBounds.Height, (float)startAngle, (float)sweepAngle);
            Brush brush;
            if (shape != null)
            {
                // The factory brush is laid out over the slice's own bounds from GetPieBounds
                // rather than over the whole pie rectangle.
                RectangleF brushBounds = GetPieBounds(primaryBounds, (float)startAngle, (float)sweepAngle);
                brush = BrushFactory3.CreateBrush(shape.PageSetup(), brushBounds);
            }
            else
            {
                brush = new SolidBrush(color);
            }
            // A new brush is made for each slice, so each one is disposed right after its fill.
            canvas.FillPath(brush, path);
            if (brush != null)
            {
                brush.Dispose();
            }
            if (shape.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            startAngle += sweepAngle;
            remainingAngle -= sweepAngle;
        }

        // Outline the slices of the main pie.
        startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        remainingAngle = -startAngle;
        for (int index = 0; index < primaryValues.Length; index++)
        {
            ShapeElement shape = null;
            if (primaryValues[index] == 0d)
            {
                continue;
            }
            Color color;
            if (index == 0)
            {
                // The aggregate slice is outlined in black. This is written into the group shape's
                // line settings so the dashed pen picks it up; other slices take their own line
                // color.
                color = Color.Black;
                if (groupShape != null)
                {
                    groupShape.CommandQueue().LineColor(color);
                    shape = groupShape;
                }
            }
            else
            {
                shape = samples.ncx(index - 1);
                color = shape.CommandQueue().GetColor();
            }
            Pen pen;
            if (shape != null)
            {
                pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue());
            }
            else
            {
                pen = new Pen(color);
            }
            sweepAngle = ComputeSweepAngle(primaryValues[index], primaryTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (shape.GetCachedHeight() > 0f)
            {
                ScaleLabelToFit(shape, primaryBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remainingAngle);
            }
            GraphicsPath path = new GraphicsPath();
            // A slice covering the whole circle is outlined as a plain arc, since AddPie would
            // also add the radius lines from the centre.
            if (sweepAngle == 360d)
            {
                path.AddArc(primaryBounds, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                path.AddPie(primaryBounds.X, primaryBounds.Y, primaryBounds.Width, primaryBounds.Height, (float)startAngle, (float)sweepAngle);
            }
            canvas.DrawPath(pen, path);
            if (shape.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            startAngle += sweepAngle;
            remainingAngle -= sweepAngle;
        }

        // Fill the slices of the secondary pie.
        startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        // The secondary radius shrinks by the same Offset() percentage as the primary one.
        double secondaryRadius = secondarySize / (double)(1f + group.Offset() / 100f);
        RectangleF secondaryBounds = new RectangleF((float)(secondaryCenterX - secondaryRadius), (float)(secondaryCenterY - secondaryRadius), (float)(2d * secondaryRadius), (float)(2d * secondaryRadius));
        remainingAngle = -startAngle;
        for (int index = 0; index < secondaryValues.Length; index++)
        {
            if (secondaryValues[index] == 0d)
            {
                continue;
            }
            // Secondary slot i is point primaryValues.Length - 1 + i, continuing where the primary
            // points stop. With 5 primary slots, secondary slot 0 is point 4.
            int shapeIndex = primaryValues.Length - 1 + index;
            Color color = view.GetPalette(group.IsSelected()).GetColor(shapeIndex);
            ShapeElement shape = samples.ncx(shapeIndex);
            sweepAngle = ComputeSweepAngle(secondaryValues[index], secondaryTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (shape.GetCachedHeight() > 0f)
            {
                ScaleLabelToFit(shape, secondaryBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remainingAngle);
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(secondaryBounds.X, secondaryBounds.Y, secondaryBounds.Width, secondaryBounds.Height, (float)startAngle, (float)sweepAngle);
            RectangleF brushBounds = GetPieBounds(secondaryBounds, (float)startAngle, (float)sweepAngle);
            // Secondary slices always use the point's factory brush, which is released by the
            // using block.
            using (Brush brush = BrushFactory3.CreateBrush(shape.PageSetup(), brushBounds))
            {
                canvas.FillPath(brush, path);
            }
            if (shape.GetCachedHeight() > 0f)
            {
                canvas.ResetTransform();
            }
            startAngle += sweepAngle;
            remainingAngle -= sweepAngle;
        }

        // Outline the slices of the secondary pie and remember their angles.
        startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        remainingAngle = -startAngle;
        // The start and sweep of each drawn secondary slice are kept for FindSectorIndex in the
        // connector code. Skipped zero slots stay at 0 in both arrays.
        double[] secondaryStarts = new double[secondaryValues.Length];
        double[] secondarySweeps = new double[secondaryValues.Length];
        for (int index = 0; index < secondaryValues.Length; index++)
        {
            if (secondaryValues[index] == 0d)
            {
                continue;
            }
            int shapeIndex = primaryValues.Length - 1 + index;
            ShapeElement shape = samples.ncx(shapeIndex);
            using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
            {
                sweepAngle = ComputeSweepAngle(secondaryValues[index], secondaryTotal);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }
                if (shape.GetCachedHeight() > 0f)
                {
                    ScaleLabelToFit(shape, secondaryBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remainingAngle);
                }
                GraphicsPath path = new GraphicsPath();
                if (sweepAngle == 360d)
                {
                    path.AddArc(secondaryBounds, (float)startAngle, (float)sweepAngle);
                }
                else
                {
                    path.AddPie(secondaryBounds.X, secondaryBounds.Y, secondaryBounds.Width, secondaryBounds.Height, (float)startAngle, (float)sweepAngle);
                }
                canvas.DrawPath(pen, path);
                if (shape.GetCachedHeight() > 0f)
                {
                    canvas.ResetTransform();
                }
            }
            secondaryStarts[index] = startAngle;
            secondarySweeps[index] = sweepAngle;
            startAngle += sweepAngle;
            remainingAngle -= sweepAngle;
        }

        // Connector lines between the two pies.
        if (group.ShowLeaderLines() && primaryTotal != 0d)
        {
            double angle;
            // The test asks whether the aggregate slice covers more than half the primary pie,
            // that is, whether its share times 2π exceeds π. If so, the lines follow the outer
            // tangents shared by both circles; otherwise they start at the aggregate slice's two
            // edges.
            if (Math.Abs(primaryValues[0]) / primaryTotal * 2d * Math.PI > Math.PI)
            {
                // The arccosine of primaryRadius minus secondarySize, divided by the centre
                // distance, gives the tangent angle θ. The upper points sit at +θ and the lower at
                // -θ on each circle, with Y subtracted because screen Y grows downward.
                angle = Math.Acos((primaryRadius - secondarySize) / (secondaryCenterX - primaryCenterX));
                PointF primaryUpper = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(angle)), (float)(primaryCenterY - primaryRadius * Math.Sin(angle)));
                PointF secondaryUpper = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(angle)));
                PointF primaryLower = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(-angle)), (float)(primaryCenterY - primaryRadius * Math.Sin(-angle)));
                PointF secondaryLower = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(-angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(-angle)));
                // An exploded aggregate slice is pushed along 0 degrees, so both primary points
                // move right by that share of the radius. For example, radius 80 at height 10
                // moves them 8 pixels.
                if (groupShape.GetCachedHeight() > 0f)
                {
                    float explosion = (float)(primaryRadius * groupShape.GetCachedHeight() / 100d);
                    primaryUpper.X += explosion;
                    primaryLower.X += explosion;
                }
                // θ in degrees is the clockwise GDI+ angle of the lower point, and 360 - θ is that
                // of the upper point, so each lookup finds the secondary slice under its point. If
                // that slice is exploded, the point moves along the slice's middle. Taking 360
                // minus the slice's centre angle turns the clockwise angle into a
                // counter-clockwise one: a slice starting at 30 and sweeping 60 moves toward 300
                // degrees.
                int sector = FindSectorIndex(secondaryStarts, secondarySweeps, angle * 180d / Math.PI);
                ShapeElement sectorShape = group.lcu().ncx(primaryValues.Length - 1 + sector);
                if (sectorShape.GetCachedHeight() > 0f)
                {
                    float explosion = (float)(secondaryRadius * sectorShape.GetCachedHeight() / 100d);
                    double direction = (360d - secondaryStarts[sector] - secondarySweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondaryLower.X += (float)(explosion * Math.Cos(direction));
                    secondaryLower.Y -= (float)(explosion * Math.Sin(direction));
                }
                sector = FindSectorIndex(secondaryStarts, secondarySweeps, 360d - angle * 180d / Math.PI);
                sectorShape = group.lcu().ncx(primaryValues.Length - 1 + sector);
                if (sectorShape.GetCachedHeight() > 0f)
                {
                    float explosion = (float)(secondaryRadius * sectorShape.GetCachedHeight() / 100d);
                    double direction = (360d - secondaryStarts[sector] - secondarySweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondaryUpper.X += (float)(explosion * Math.Cos(direction));
                    secondaryUpper.Y -= (float)(explosion * Math.Sin(direction));
                }
                LineStyleRenderer.DrawLineBetween(canvas, primaryUpper, secondaryUpper, group.GetSurfaceFormat());
                LineStyleRenderer.DrawLineBetween(canvas, primaryLower, secondaryLower, group.GetSurfaceFormat());
            }
            else
            {
                // Here the primary ends are the aggregate slice's edges at plus and minus half its
                // sweep, now in radians as share times π.
                startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
                if (primaryCount == 1)
                {
                    startAngle = 0d;
                }
                double pointX = primaryCenterX + primaryRadius * Math.Cos(startAngle);
                double pointY = primaryCenterY - primaryRadius * Math.Sin(startAngle);
                double distance = Math.Sqrt(Math.Pow(pointY - secondaryCenterY, 2d) + Math.Pow(pointX - secondaryCenterX, 2d));
                // The first arccosine is the direction from the edge point toward the secondary
                // centre. Adding acos(secondaryRadius / distance) makes π - angle the upper
                // tangent point as seen from the secondary centre. angle + π mirrors that point
                // below the horizontal through the centre.
                angle = Math.Acos((secondaryCenterX - pointX) / distance) + Math.Acos(secondaryRadius / distance);
                PointF primaryUpper = new PointF((float)pointX, (float)pointY);
                PointF secondaryUpper = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(Math.PI - angle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(Math.PI - angle)));
                PointF primaryLower = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(-startAngle)), (float)(primaryCenterY - primaryRadius * Math.Sin(-startAngle)));
                PointF secondaryLower = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(angle + Math.PI)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(angle + Math.PI)));
                // The explosion shifts and slice lookups follow the other branch, but pass this
                // branch's angle to FindSectorIndex.
                if (groupShape.GetCachedHeight() > 0f)
                {
                    float explosion = (float)(primaryRadius * groupShape.GetCachedHeight() / 100d);
                    primaryUpper.X += explosion;
                    primaryLower.X += explosion;
                }
                int sector = FindSectorIndex(secondaryStarts, secondarySweeps, angle * 180d / Math.PI);
                ShapeElement sectorShape = group.lcu().ncx(primaryValues.Length - 1 + sector);
                if (sectorShape.GetCachedHeight() > 0f)
                {
                    float explosion = (float)(secondaryRadius * sectorShape.GetCachedHeight() / 100d);
                    double direction = (360d - secondaryStarts[sector] - secondarySweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondaryLower.X += (float)(explosion * Math.Cos(direction));
                    secondaryLower.Y -= (float)(explosion * Math.Sin(direction));
                }
                sector = FindSectorIndex(secondaryStarts, secondarySweeps, 360d - angle * 180d / Math.PI);
                sectorShape = group.lcu().ncx(primaryValues.Length - 1 + sector);
                if (sectorShape.GetCachedHeight() > 0f)
                {
                    float explosion = (float)(secondaryRadius * sectorShape.GetCachedHeight() / 100d);
                    double direction = (360d - secondaryStarts[sector] - secondarySweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    secondaryUpper.X += (float)(explosion * Math.Cos(direction));
                    secondaryUpper.Y -= (float)(explosion * Math.Sin(direction));
                }
                LineStyleRenderer.DrawLineBetween(canvas, primaryUpper, secondaryUpper, group.GetSurfaceFormat());
                LineStyleRenderer.DrawLineBetween(canvas, primaryLower, secondaryLower, group.GetSurfaceFormat());
            }
        }

        // Data labels of both pies.
        PageOverlay overlay = group.GetOverlay();
        // Label angles are counter-clockwise, so plus half the aggregate sweep here matches the
        // primary drawing start of minus half. Each label sits at startAngle - sweep/2, and
        // startAngle then drops by the sweep. With a 25% aggregate, the first label is at 45 - 45
        // = 0 degrees, the middle of the aggregate slice.
        startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 180d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float height = view.get_Height();
        // Label slot i covers point i - 1 in both pies, matching the shape indices used for
        // drawing, with slot 0 as the aggregate label. overlay starts as the group's overlay and
        // is replaced by each shape's ChildShapes. offsetRatio turns the cached explosion
        // percentage into a fraction.
        for (int index = 0; index < primaryValues.Length + secondaryValues.Length; index++)
        {
            ShapeElement shape = null;
            double offsetRatio = 0d;
            if (index == 0)
            {
                if (groupShape != null)
                {
                    shape = groupShape;
                }
            }
            else
            {
                shape = samples.ncx(index - 1);
            }
            if (shape != null)
            {
                overlay = shape.ChildShapes();
                offsetRatio = shape.GetCachedHeight() / 100f;
            }
            float fontSize;
            // The label font is 17.5% or 20% of the view value, chosen by whether the label frame has a border line.
            if (overlay.GetDocument().GetFormatSettings().HasMode())
            {
                fontSize = view.GetWidth() * 0.175f;
            }
            else
            {
                fontSize = view.GetWidth() * 0.2f;
            }
            double ratio = primaryValues[0];
            SizeF labelSize = new SizeF(0f, 0f);
            double labelX = 0d;
            double labelY = 0d;
            double innerRadius = 0d;
            double radius;
            if (index < primaryCount)
            {
                // Label ratios divide by grandTotal, which covers all points, while sweeps divide
                // by this pie's own total. An all-zero chart gets a ratio of 0.01.
                ratio = grandTotal == 0d ? 0.01 : primaryValues[index] / grandTotal;
                sweepAngle = primaryTotal == 0d ? 0d : primaryValues[index] / primaryTotal * 360d;
                radius = primaryRadius;
                // innerRadius pushes the label out by the slice's explosion; for example, radius
                // 80 and height 10 add 8.
                innerRadius = primaryRadius * offsetRatio;
            }
            else
            {
                ratio = grandTotal == 0d ? 0.01 : secondaryValues[index - primaryCount] / grandTotal;
                // At the first secondary label the angle restarts at minus half the aggregate
                // sweep, the counter-clockwise form of the secondary pie's drawing start.
                if (index == primaryCount)
                {
                    startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 180d;
                    if (primaryCount == 1)
                    {
                        startAngle = 0d;
                    }
                }
                sweepAngle = secondaryTotal == 0d ? 0d : secondaryValues[index - primaryCount] / secondaryTotal * 360d;
                radius = secondaryRadius;
                innerRadius = secondaryRadius * offsetRatio;
            }
            // Index - 1 is the point index, so the aggregate label gets -1.
            labelSize = MeasureCell(canvas, view.GetDataSeries(), groupIndex, index - 1, ratio, fontSize, height, primaryValues[0]);
            // Zero slices are still measured, but they get no label and leave startAngle
            // unchanged.
            if (sweepAngle == 0d)
            {
                continue;
            }
            double labelAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = labelAngle * Math.PI / 180d;
            double distance;
            switch (overlay.GetAnchor())
            {
                case LabelPosition.Center:
                    // The Center anchor sits halfway along the radius. Subtracting half the width
                    // and adding half the height, with Y flipped later, centres the box on that
                    // point.
                    distance = innerRadius + radius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition.InsideEnd:
                    // InsideEnd sits just inside the rim at 97% of the radius and uses
                    // OffsetPointByInnerAngle. OutsideEnd and every unlisted anchor use 103% with
                    // OffsetPointByAngle.
                    distance = innerRadius + radius * 0.97;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetPointByInnerAngle(ref labelX, ref labelY, labelAngle, labelSize);
                    break;
                case LabelPosition.OutsideEnd:
                default:
                    distance = innerRadius + radius * 1.03;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetPointByAngle(ref labelX, ref labelY, labelAngle, labelSize);
                    // Custom anchors reach this code through the default case. Unless wrapped, the
                    // direction turns clockwise by BoundsLeft degrees. Unless visible, the
                    // distance grows by radius times GetLineCount over 500, so radius 80 and a
                    // count of 50 add 8. The offset still uses the unturned labelAngle.
                    if (overlay.GetAnchor() == LabelPosition.Custom)
                    {
                        if (!overlay.GetDocument().IsWrapped())
                        {
                            angle -= overlay.GetDocument().BoundsLeft() * Math.PI / 180d;
                            angle %= 2d * Math.PI;
                        }
                        if (!overlay.GetDocument().IsVisible())
                        {
                            distance += radius * overlay.GetDocument().GetLineCount() / 500d;
                        }
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetPointByAngle(ref labelX, ref labelY, labelAngle, labelSize);
                    }
                    break;
            }
            // Label offsets are relative to the pie centre with Y up, so Y is subtracted to get
            // screen coordinates.
            if (index < primaryCount)
            {
                labelX = primaryCenterX + labelX;
                labelY = primaryCenterY - labelY;
            }
            else
            {
                labelX = secondaryCenterX + labelX;
                labelY = secondaryCenterY - labelY;
            }
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            // RenderCell draws into the box sized by MeasureCell, using the same point index,
            // ratio and aggregate value.
            RenderCell(canvas, view, groupIndex, index - 1, ratio, labelBounds, primaryValues[0]);
            startAngle -= sweepAngle;
        }
    }
}
