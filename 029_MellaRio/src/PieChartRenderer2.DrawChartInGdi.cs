/*
 * Paints a pie whose trailing points are merged into one combined slice and broken out as a
 * vertical stacked bar to the right of the pie. The points are first split into pie slots (slot 0
 * holds the combined slice) and bar values, with the totals collected along the way. A fill pass
 * and then an outline pass walk the same start angles across the slices. The bar segments are
 * stacked next, leader lines join the combined slice to the bar, and data labels are placed on the
 * slices and then on the bar segments. All the passes read the shared yValues, xValues, total,
 * totalW and starting angle computed at the top.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// pie chart painter whose last values are broken out into a stacked bar
/// </summary>
internal partial struct PieChartRenderer2
{
    /// <summary>
    /// draw chart in GDI
    /// </summary>
    /// <param name="g">graphic</param>
    /// <param name="view">chart view</param>
    /// <param name="rect">draw data range</param>
    /// <param name="data">series group</param>
    private static void DrawChartInGdi(Canvas g, ChartView view, Rectangle rect, ChartSeriesGroup data)
    {
        // The horizontal inset from rect to the pie centre is also the base for the radius and for
        // the label explosion offset; markerSize is both the bar's width and half of its height.
        int space = view.ExportWidth;
        int markerSize = view.ExportHeight;
        ShapeElement otherSlice = data.GetShape();

        // The pie centre sits space pixels in from the left and at mid-height; pieRight is the
        // bar's left edge, markerSize in from the right, and pieBottom equals pieY, so the bar is
        // centred on the pie's horizontal line.
        int pieX = rect.X + space;
        int pieY = rect.Y + rect.Height / 2;
        int pieRight = rect.X + rect.Width - markerSize;
        int pieBottom = rect.Y + rect.Height / 2;

        int groupIndex = data.GetIndex();
        SampleCollection sc = data.GetPoints();
        int height = sc.Count;
        //
        // slices of the pie
        //
        int dataRow = 0;
        //
        // parts of the bar
        //
        int width = 0;
        // A single point gets dataRow 1 and width 1, so it goes entirely to the bar and the pie
        // shows only the full combined slice.
        if (height == 1)
        {
            dataRow = 1;
            width = 1;
        }
        else
        {
            // Without a marker shape or a positive bubble size, a third of the points, rounded up,
            // go to the bar; otherwise the bubble size, truncated and capped at the point count,
            // sets the bar count.
            if (data.MarkerShape() == 0 || data.BubbleSize() <= 0d)
            {
                width = DrawingUtils.RoundUp(height / 3f);
            }
            else
            {
                width = (int)data.BubbleSize();
                if (width > height)
                {
                    width = height;
                }
            }
            // One extra pie slot is kept for the combined slice. Example: 7 points give width 3
            // and dataRow 5, so yValues holds the combined slice plus points 0 to 3, and xValues
            // holds points 4 to 6.
            dataRow = height - width + 1;
        }
        //
        // get values
        //
        double[] yValues = new double[dataRow];
        double[] xValues = new double[width];
        double total = 0.0d;
        double totalW = 0.0d;
        double subTotal = 0.0;
        // Points before index dataRow - 1 fill yValues from slot 1 on; the rest fill xValues in
        // order. Absolute values are used, and subTotal ends up equal to total once the combined
        // slice is added below.
        for (int i = 0; i < height; i++)
        {
            double value = Math.Abs(sc.GetItem(i).GetWidthValue());
            if (i + 1 < dataRow)
            {
                yValues[i + 1] = value;
                total += value;
            }
            else
            {
                xValues[i + 1 - dataRow] = value;
                totalW += value;
            }
            subTotal += value;
        }

        // Slot 0 becomes the combined slice, the sum of the bar values, and it joins the pie
        // total.
        yValues[0] = totalW;
        total += totalW;

        // The start angle is minus half the combined slice's sweep, centring that slice on 0
        // degrees, facing the bar. Example: a 25% share sweeps 90 degrees and is drawn from -45 to
        // +45. With only the combined slice, the start is 0.
        double angle = total == 0d ? 0d : -Math.Abs(yValues[0]) / total * 360d / 2d;
        if (dataRow == 1)
        {
            angle = 0d;
        }

        //
        // radius
        //
        double radius = space / (double)(1f + data.GapWidth() / 100f);

        // The radius is space shrunk by GapWidth percent (space 100 and GapWidth 25 give 80);
        // areaChart is the square bounding that circle around the pie centre.
        RectangleF areaChart = new RectangleF((float)(pieX - radius), (float)(pieY - radius), (float)(2d * radius), (float)(2d * radius));

        //
        // fill the slices
        //
        double st = 0.0;
        // ct is the running start angle for AddPie, measured clockwise on screen from the x axis;
        // rotating carries its negation for ScaleLabelToFit.
        double ct = angle;
        double rotating = -ct;

        for (int i = 0; i < yValues.Length; i++)
        {
            // Zero slots are skipped without advancing ct, so they take up no arc.
            if (yValues[i] == 0d)
            {
                continue;
            }
            ShapeElement serie = null;
            Color color;
            if (i == 0)
            {
                // The combined slice takes palette index height, one past the last point's index,
                // and that colour is pushed onto otherSlice before its brush is built.
                color = view.GetPalette(data.IsSelected()).GetColor(height);
                if (otherSlice != null)
                {
                    otherSlice.PageSetup().ApplySecondaryColor(color);
                    serie = otherSlice;
                }
            }
            else
            {
                serie = sc.GetShape(i - 1);
                color = view.GetPalette(data.IsSelected()).GetColor(i - 1);
            }
            // A zero sweep is replaced by a tiny 0.001 degrees before drawing.
            st = ComputeSweepAngle(yValues[i], total);
            if (st == 0d)
            {
                st = 0.001;
            }
            // Shapes with a positive cached height, which the label pass reads as explosion, go
            // through ScaleLabelToFit first; the canvas transform is reset after the slice under
            // the same condition, so the next slice starts without it.
            if (serie != null && serie.GetCachedHeight() > 0f)
            {
                ScaleLabelToFit(serie, areaChart, ct, (float)(st == 0d ? 0.01 : st), rotating);
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(areaChart.X, areaChart.Y, areaChart.Width, areaChart.Height, (float)ct, (float)st);
            Brush brush;
            if (serie != null)
            {
                // The brush is sized to the slice path's bounds, so the shape's fill is laid out
                // over that slice.
                brush = BrushFactory3.CreateBrush(serie.PageSetup(), GraphicsUtilities.GetPathBounds(path));
            }
            else
            {
                brush = new SolidBrush(color);
            }
            g.FillPath(brush, path);
            path.Dispose();
            if (brush != null)
            {
                brush.Dispose();
            }
            if (serie != null && serie.GetCachedHeight() > 0f)
            {
                g.ResetTransform();
            }
            // The next slice starts where this one ended, and rotating moves the opposite way.
            ct += st;
            rotating -= st;
        }

        //
        // outline the slices
        //
        ct = angle;
        // The outline pass repeats the same angle walk from the same start, so outlines fall
        // exactly on the filled slices.
        rotating = -ct;
        for (int i = 0; i < yValues.Length; i++)
        {
            if (yValues[i] == 0d)
            {
                continue;
            }
            ShapeElement serie = null;
            Color color;
            if (i == 0)
            {
                // The combined slice is outlined in black, written into otherSlice's command queue
                // before its pen is created from it.
                color = Color.Black;
                if (otherSlice != null)
                {
                    otherSlice.CommandQueue().SetColor(color);
                    serie = otherSlice;
                }
            }
            else
            {
                serie = sc.GetShape(i - 1);
                color = serie != null ? serie.CommandQueue().GetColor() : Color.Black;
            }
            Pen pen;
            if (serie != null)
            {
                pen = LineStyleRenderer.CreateDashedPen(serie.CommandQueue());
            }
            else
            {
                pen = new Pen(color);
            }
            st = ComputeSweepAngle(yValues[i], total);
            if (st == 0d)
            {
                st = 0.001;
            }
            if (serie != null && serie.GetCachedHeight() > 0f)
            {
                ScaleLabelToFit(serie, areaChart, ct, (float)(st == 0d ? 0.01 : st), rotating);
            }
            GraphicsPath path = new GraphicsPath();
            // A full 360-degree sweep is traced as an arc only, so no radial edge from the centre
            // is drawn.
            if (st != 360d)
            {
                path.AddPie(areaChart.X, areaChart.Y, areaChart.Width, areaChart.Height, (float)ct, (float)st);
            }
            else
            {
                path.AddArc(areaChart, (float)ct, (float)st);
            }
            g.DrawPath(pen, path);
            path.Dispose();
            if (pen != null)
            {
                pen.Dispose();
            }
            if (serie != null && serie.GetCachedHeight() > 0f)
            {
                g.ResetTransform();
            }
            ct += st;
            rotating -= st;
        }

        //
        // stacked bar
        //
        double barTop = pieBottom - markerSize;
        // Segments stack downward from markerSize above the centre, each taking its share of 2 *
        // markerSize. Example: markerSize 50 and values 10 and 30 give heights 25 and 75.
        for (int i = 0; i < xValues.Length; i++)
        {
            if (xValues[i] == 0d)
            {
                continue;
            }
            // This maps a bar slot back to its point index, dataRow - 1 + i; with dataRow 5,
            // xValues[0] is point 4.
            int pointIndex = yValues.Length - 1 + i;
            Color color = view.GetPalette(data.IsSelected()).GetColor(pointIndex);
            ShapeElement bar = sc.GetShape(pointIndex);
            // The palette colour for that point is pushed into the shape before the brush is
            // created from it.
            bar.PageSetup().ApplySecondaryColor(color);
            double barHeight = Math.Abs(xValues[i]) / totalW * 2d * markerSize;
            RectangleF barRect = new RectangleF((float)pieRight, (float)barTop, (float)markerSize, (float)barHeight);
            using (Brush brush = BrushFactory3.CreateBrush(bar.PageSetup(), barRect))
            {
                g.FillRectangle(brush, barRect);
            }
            using (Pen pen = LineStyleRenderer.CreateDashedPen(bar.CommandQueue()))
            {
                g.DrawRectangle(pen, (float)pieRight, (float)barTop, (float)markerSize, (float)barHeight);
            }
            barTop += barHeight;
        }

        //
        // lines from the pie to the bar
        //
        if (data.ShowLeaderLines() && total != 0d)
        {
            // Both leader lines end at the bar's left corners, its top and bottom.
            PointF barTopPoint = new PointF((float)pieRight, (float)(pieBottom - markerSize));
            PointF barBottomPoint = new PointF((float)pieRight, (float)(pieBottom + markerSize));
            // When the combined slice covers more than half the pie, its edges face away from the
            // bar, so the endpoints are built from angle zigma instead.
            if (Math.Abs(yValues[0]) / total * 2d * Math.PI > Math.PI)
            {
                // The hypotenuse is the distance from the centre to (pieRight, pieBottom), which
                // is just pieRight - pieX because pieBottom equals pieY; zigma adds the tangent
                // angle acos(radius / h) to asin(markerSize / h), the angle of half the bar's
                // height.
                double hypotenuse = Math.Sqrt(Math.Pow((double)(pieBottom - pieY), 2d) + Math.Pow((double)(pieRight - pieX), 2d));
                double zigma = Math.Acos(radius / hypotenuse) + Math.Asin(markerSize / hypotenuse);
                // The sine is subtracted because screen y grows downward; +zigma and -zigma give
                // mirrored points above and below the centre line.
                PointF topLineEnd = new PointF((float)(pieX + radius * Math.Cos(zigma)), (float)(pieY - radius * Math.Sin(zigma)));
                PointF bottomLineEnd = new PointF((float)(pieX + radius * Math.Cos(-zigma)), (float)(pieY - radius * Math.Sin(-zigma)));
                if (otherSlice != null && otherSlice.GetCachedHeight() > 0f)
                {
                    // The endpoints move right by the combined slice's explosion, radius *
                    // cachedHeight / 100.
                    float offset = (float)(radius * otherSlice.GetCachedHeight() / 100d);
                    topLineEnd.X += offset;
                    bottomLineEnd.X += offset;
                }
                LineStyleRenderer.DrawLineBetween(g, topLineEnd, barTopPoint, data.GetSurfaceFormat());
                LineStyleRenderer.DrawLineBetween(g, bottomLineEnd, barBottomPoint, data.GetSurfaceFormat());
            }
            else
            {
                // Otherwise the lines start at the combined slice's own edges, at plus and minus
                // half its sweep in radians; a 25% share gives plus and minus pi/4.
                double radian = Math.Abs(yValues[0]) / total * Math.PI;
                PointF maxPoint = new PointF((float)(pieX + radius * Math.Cos(radian)), (float)(pieY - radius * Math.Sin(radian)));
                PointF minPoint = new PointF((float)(pieX + radius * Math.Cos(-radian)), (float)(pieY - radius * Math.Sin(-radian)));
                if (otherSlice != null && otherSlice.GetCachedHeight() > 0f)
                {
                    float offset = (float)(radius * otherSlice.GetCachedHeight() / 100d);
                    maxPoint.X += offset;
                    minPoint.X += offset;
                }
                LineStyleRenderer.DrawLineBetween(g, maxPoint, barTopPoint, data.GetSurfaceFormat());
                LineStyleRenderer.DrawLineBetween(g, minPoint, barBottomPoint, data.GetSurfaceFormat());
            }
        }

        //
        // data labels of the pie
        //
        PageOverlay labels = data.GetOverlay();
        // Each label is measured and drawn with its own value, computed before the measurement.
        double valueForLabel1 = yValues[0];
        // labelAngle starts at the combined slice's upper edge in counterclockwise, y-up degrees;
        // walking it downward matches the clockwise screen order of the fill pass. Example: a 25%
        // share starts at 45, its middle is 0, and a following 50% slice has its middle at -135.
        double labelAngle = total == 0d ? 0d : Math.Abs(yValues[0]) / total * 180d;
        if (dataRow == 1)
        {
            labelAngle = 0d;
        }
        float chartHeight = view.get_Height();
        for (int pos = 0; pos < yValues.Length; pos++)
        {
            if (yValues[pos] == 0d)
            {
                continue;
            }
            ShapeElement serie1 = null;
            double explosion = 0d;
            if (pos != 0)
            {
                serie1 = sc.GetShape(pos - 1);
            }
            else if (otherSlice != null)
            {
                serie1 = otherSlice;
            }
            if (serie1 != null)
            {
                // A slice's own overlay replaces the current one, and its cached height becomes
                // the explosion fraction.
                labels = serie1.ChildShapes();
                explosion = serie1.GetCachedHeight() / 100f;
            }
            float maxWidth;
            // Labels may be up to 17.5% or 20% of the view width, depending on the format mode.
            if (labels.GetDocument().GetFormatSettings().HasMode())
            {
                maxWidth = view.GetWidth() * 0.175f;
            }
            else
            {
                maxWidth = view.GetWidth() * 0.2f;
            }
            // The label value is the slot's share of all points, or 0.01 when every value is zero;
            // index pos - 1 passes -1 for the combined slice.
            valueForLabel1 = subTotal == 0d ? 0.01 : yValues[pos] / subTotal;
            SizeF titleSize1 = MeasureCell(g, view.GetDataSeries(), groupIndex, pos - 1, valueForLabel1, maxWidth, chartHeight, yValues[0]);
            double sweep = total == 0d ? 0d : yValues[pos] / total * 2d * 180d;
            // The explosion pushes labels outward by a fraction of space, not of radius.
            double offset = space * explosion;
            double middle = (labelAngle - sweep / 2d) % 360d;
            double phase = middle * Math.PI / 180d;
            double distance;
            double idTitleX;
            double idTitleY;
            LabelPosition position = labels.GetAnchor();
            switch (position)
            {
                // Centre labels sit at half the radius; subtracting half the width and adding half
                // the height centres the rectangle once y is flipped below.
                case LabelPosition.Center:
                    distance = offset + radius * 0.5;
                    idTitleX = distance * Math.Cos(phase);
                    idTitleY = distance * Math.Sin(phase);
                    idTitleX -= titleSize1.Width / 2f;
                    idTitleY += titleSize1.Height / 2f;
                    break;
                // InsideEnd places the label just inside the rim at 0.97 of the radius.
                case LabelPosition.InsideEnd:
                    distance = offset + radius * 0.97;
                    idTitleX = distance * Math.Cos(phase);
                    idTitleY = distance * Math.Sin(phase);
                    OffsetPointByInnerAngle(ref idTitleX, ref idTitleY, middle, titleSize1);
                    break;
                // OutsideEnd and every other anchor place the label just outside the rim at 1.03
                // of the radius.
                case LabelPosition.OutsideEnd:
                default:
                    distance = offset + radius * 1.03;
                    idTitleX = distance * Math.Cos(phase);
                    idTitleY = distance * Math.Sin(phase);
                    OffsetPointByAngle(ref idTitleX, ref idTitleY, middle, titleSize1);
                    if (position == LabelPosition.BestFit)
                    {
                        // BestFit also rotates the phase by BoundsLeft degrees when the text is
                        // not wrapped, pushes outward by radius * lineCount / 500 when not
                        // visible, then re-offsets the point.
                        if (!labels.GetDocument().IsWrapped())
                        {
                            phase -= labels.GetDocument().BoundsLeft() * Math.PI / 180d;
                            phase %= 2d * Math.PI;
                        }
                        if (!labels.GetDocument().IsVisible())
                        {
                            distance += radius * labels.GetDocument().GetLineCount() / 500d;
                        }
                        idTitleX = distance * Math.Cos(phase);
                        idTitleY = distance * Math.Sin(phase);
                        OffsetPointByAngle(ref idTitleX, ref idTitleY, middle, titleSize1);
                    }
                    break;
            }
            // Centre-relative y-up coordinates are converted to screen space by adding x to pieX
            // and subtracting y from pieY.
            idTitleX = pieX + idTitleX;
            idTitleY = pieY - idTitleY;
            RectangleF labelRect = new RectangleF((float)idTitleX, (float)idTitleY, titleSize1.Width, titleSize1.Height);
            RenderCell(g, view, groupIndex, pos - 1, valueForLabel1, labelRect, yValues[0]);
            // The next slice's middle is measured from where this slice ends.
            labelAngle -= sweep;
        }

        //
        // data labels of the bar
        //
        double labelTop = pieBottom - markerSize;
        // Bar labels start from the series overlay again, and labelTop walks the same segments as
        // the bar drawing.
        labels = data.GetOverlay();
        for (int i = 0; i < xValues.Length; i++)
        {
            if (xValues[i] == 0d)
            {
                continue;
            }
            ShapeElement bar = null;
            int pointIndex = yValues.Length + i - 1;
            // A shape is looked up only when the index is within the point count; otherwise the
            // current overlay is kept.
            if (pointIndex < data.GetPoints().Count)
            {
                bar = sc.GetShape(pointIndex);
            }
            if (bar != null)
            {
                labels = bar.ChildShapes();
            }
            float maxWidth;
            if (labels.GetDocument().GetFormatSettings().HasMode())
            {
                maxWidth = view.GetWidth() * 0.175f;
            }
            else
            {
                maxWidth = view.GetWidth() * 0.2f;
            }
            double barHeight = Math.Abs(xValues[i]) / totalW * 2d * markerSize;
            double labelX = pieRight;
            double labelY = labelTop;
            labelTop += barHeight;
            double percent = subTotal == 0d ? 0.01 : xValues[i] / subTotal;
            SizeF labelSize = MeasureCell(g, view.GetDataSeries(), groupIndex, pointIndex, percent, maxWidth, chartHeight, yValues[0]);
            // Center centres the label on the segment in both directions; InsideEnd centres it
            // horizontally at the segment's top; OutsideEnd and other anchors put it 1 pixel right
            // of the bar, vertically centred.
            switch (labels.GetAnchor())
            {
                case LabelPosition.Center:
                    labelX += (markerSize - labelSize.Width) / 2f;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition.InsideEnd:
                    labelX += (markerSize - labelSize.Width) / 2f;
                    break;
                case LabelPosition.OutsideEnd:
                default:
                    labelX = labelX + markerSize + 1d;
                    labelY += (barHeight - labelSize.Height) / 2d;
                    break;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            RenderCell(g, view, groupIndex, pointIndex, percent, labelRect, yValues[0]);
        }
    }
}
