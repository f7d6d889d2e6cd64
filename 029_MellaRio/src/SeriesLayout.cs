/*
 * Maps each sample of a series group to a screen point, draws the connecting path and point
 * markers, and returns label placements for the points that need them. The layout mode picks which
 * axis pair supplies category and value bounds, and both pairs may be put through Log10Value
 * first. Each point's x comes from its category position and its y from its value's offset from
 * the baseline. Two optional auxiliary series also receive minus/plus extents anchored at each
 * point. Skipped samples stay in the point list as null, so indices keep matching the samples.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    internal static ArrayList ComputeLabels(Canvas canvas, ChartSeriesGroup group, Rectangle plotArea, float baseline, double baseValue, int pointCount)
    {
        ChartView view = group.lcm();
        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        // Layout mode 1 takes categories from the X axis and values from the title box; any other
        // mode swaps in the Y axis and legend.
        if (group.GetLayoutMode() != (AxisKind)1)
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
        }
        else
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
        }

        // When IsUpdating is true, the bounds and the base value go through Log10Value, so all
        // later arithmetic runs in that transformed space.
        double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
        double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
        baseValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(baseValue) : baseValue;
        double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
        double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();

        group.IsHidden();
        group.GetLineStyle();
        group.GetSeriesLineStyle();
        group.GetCategoryLabels();
        group.GetValueLabels();
        ArrayList labels = new ArrayList();
        // Pixels per category unit: a width of 400 over a range of 0 to 8 gives 50.
        double step = plotArea.Width / (categoryMax - categoryMin);
        int count = pointCount;
        // In this mode the loop count comes from the axis maximum instead of pointCount, and
        // between-category spacing reserves one extra slot: 400/(8-0+1) is about 44.4.
        if (categoryAxis.isPrinting)
        {
            count = (int)categoryAxis.LeftMargin();
            if (categoryAxis.IsBetweenCategories())
            {
                step = plotArea.Width / (categoryMax - categoryMin + 1d);
            }
        }

        Pen pen = null;
        ArrayList points = new ArrayList();
        SampleCollection samples = group.lcu();
        for (int index = 0; index < count; index++)
        {
            ShapeElement point = samples.ncx(index);
            // Null is added rather than dropping the entry, so later points keep their index and
            // the drawing code sees the gap.
            if (point == null || point.GetIsPinned() || point.GetIsDirty() || point.HasContent())
            {
                points.Add(null);
                continue;
            }

            // Each visible point replaces the pen, so only the last visible point's pen survives
            // to draw the path.
            if (pen != null)
            {
                pen.Dispose();
            }
            pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue());

            // With scale factor 3, minimum 0 and step 50, left is 150; between-category spacing
            // adds 25 for 175. FitToPage measures that distance from the right edge instead of the
            // left.
            double left = (float)step * (point.GetScaleFactor() - categoryMin);
            if (categoryAxis.IsBetweenCategories())
            {
                left += (float)step / 2f;
            }
            if (!categoryAxis.FitToPage())
            {
                left = plotArea.X + left;
            }
            else
            {
                left = plotArea.X + plotArea.Width - left;
            }

            double top = baseline;
            double value = point.GetWidthValue();
            // A value of 30 over base 10, with range 0 to 100 and height 200, gives a 40 pixel
            // offset. FitToPage adds it and otherwise it is subtracted.
            double offset = (value - baseValue) / (valueMax - valueMin) * plotArea.Height;
            ChartSeries3 horizontalBars = group.GetSecondarySeries();
            PointF anchor = new PointF((float)left, baseline);
            double minus = 0d;
            double plus = 0d;
            float minusLength = 0f;
            float plusLength = 0f;
            if (horizontalBars != null)
            {
                // Mode 0 reads per-index extents and uses 0 when a list is too short. Mode 1 uses
                // Weight on both sides. Mode 2 takes Weight as a percentage of the category value:
                // weight 5 at 40 gives 2.
                switch (horizontalBars.Bounds())
                {
                    case 0:
                        minus = horizontalBars.Items().Count > index ? horizontalBars.ToDouble(horizontalBars.Items()[index]) : 0d;
                        plus = horizontalBars.Values().Count > index ? horizontalBars.ToDouble(horizontalBars.Values()[index]) : 0d;
                        break;
                    case (StepKind2)1:
                        minus = horizontalBars.Weight();
                        plus = minus;
                        break;
                    case (StepKind2)2:
                        minus = horizontalBars.Weight() * Math.Abs(point.GetScaleFactor()) / 100d;
                        plus = minus;
                        break;
                }
                // Extents are in category units, so they are scaled by width the same way as the
                // point's x.
                minusLength = (float)(minus / (categoryMax - categoryMin) * plotArea.Width);
                plusLength = (float)(plus / (categoryMax - categoryMin) * plotArea.Width);
                if (valueAxis.FitToPage())
                {
                    anchor.Y += (float)offset;
                }
                else
                {
                    anchor.Y -= (float)offset;
                }
                horizontalBars.AddPoint(anchor, minusLength, plusLength);
            }

            ChartSeries3 verticalBars = group.GetFillSeries();
            minus = 0d;
            plus = 0d;
            minusLength = 0f;
            plusLength = 0f;
            if (verticalBars != null)
            {
                switch (verticalBars.Bounds())
                {
                    case 0:
                        minus = verticalBars.Items().Count > index ? verticalBars.ToDouble(verticalBars.Items()[index]) : 0d;
                        plus = verticalBars.Values().Count > index ? verticalBars.ToDouble(verticalBars.Values()[index]) : 0d;
                        break;
                    case (StepKind2)1:
                        minus = verticalBars.Weight();
                        plus = minus;
                        break;
                    case (StepKind2)2:
                        minus = verticalBars.Weight() * Math.Abs(point.GetWidthValue()) / 100d;
                        plus = minus;
                        break;
                }
                minusLength = (float)minus / (float)(valueMax - valueMin) * plotArea.Height;
                plusLength = (float)plus / (float)(valueMax - valueMin) * plotArea.Height;
                // The anchor's y is recomputed from the baseline instead of adjusted, so the shift
                // already applied for the horizontal series is not applied twice.
                anchor.Y = valueAxis.FitToPage() ? baseline + (float)offset : baseline - (float)offset;
                verticalBars.AddPoint(anchor, minusLength, plusLength);
            }

            if (valueAxis.FitToPage())
            {
                top += offset;
            }
            else
            {
                top -= offset;
            }

            PointF location = new PointF((float)left, (float)top);
            points.Add(location);
            PageOverlay overlay = point.ChildShapes();
            // A label entry is made only when the overlay source is empty; it holds group index,
            // point index, location and category axis.
            if (overlay.IsSourceEmpty())
            {
                object[] label = new object[4];
                label[0] = group.GetIndex();
                label[1] = index;
                label[2] = location;
                label[3] = categoryAxis;
                labels.Add(label);
            }
        }

        // If every sample was skipped, no pen was created, so the group's marker format supplies
        // one for drawing.
        if (pen == null)
        {
            pen = LineStyleRenderer.CreateDashedPen(group.GetMarkerFormat());
        }
        LabelLayout.DrawSmoothedPath(canvas, group, points, pen, plotArea);
        LabelLayout.DrawClippedPoints(canvas, group, points, plotArea);
        if (pen != null)
        {
            pen.Dispose();
        }
        return labels;
    }
}
