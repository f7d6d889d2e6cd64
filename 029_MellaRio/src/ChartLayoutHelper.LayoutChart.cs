/*
 * Lays out and draws every bar of a horizontal bar chart on a canvas, then places each bar's
 * label. LayoutChart walks the categories of the primary list and gives each one a vertical band.
 * For every series point in that category it turns the point's value into a start and a length
 * along the value axis, measured as a percentage of the point's total across all series. The bars
 * of one category are kept in a list sorted by PlaceEntry and drawn through LayoutSeries, which
 * picks a cylinder, cone, box or pyramid shape and its tip scales. Anchor points from GetBarAnchor
 * are collected for all categories, and ResizeLabels uses them only after every bar has been
 * drawn.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper
{
    private static void LayoutChart(Canvas canvas, PagePreview preview, float baseline, double total)
    {
        var segments = preview.PageListHost();
        var valueAxis = preview.RulerTopHost();
        var categoryAxis = preview.HorizontalBar();
        var anchors = new ArrayList();
        var maximum = (int)categoryAxis.LeftMargin();
        var minimum = (int)categoryAxis.BottomMargin();
        var range = categoryAxis.Kind();
        // The number of category bands is one more than the unit difference between the axis
        // maximum and minimum. For example, a difference of 4 gives 5 bands, each a fifth of the
        // band inset.
        var categoryCount = LabelRenderer.GetUnitDifference(range, maximum, minimum, preview.IsDirty()) + 1;
        float bandSize = preview.HeaderBandHost().Inset() / categoryCount;
        float barSize = preview.HeaderBandHost().ComputeOffset(true, categoryCount, 1);
        float depth = preview.HeaderBandHost().ScaledHeight();
        // GapVertical is a percentage of the bar size. With a bar size of 20 and a gap of 50, the
        // gap is 10, so the bar sits 5 units inside its band.
        float gap = barSize * preview.GapVertical() / 100f;
        var categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
        var count = categories.Count;
        for (var categoryIndex = 0; categoryIndex < count; categoryIndex++)
        {
            var entries = new ArrayList();
            // The category is read back from its string form, so text that is not an integer makes
            // int.Parse throw.
            var category = int.Parse(categories[categoryIndex].ToString());
            category = LabelRenderer.TruncateToUnit(range, category, preview.IsDirty());
            // The band position is counted from the axis minimum after the category has been
            // truncated to the axis unit.
            var position = LabelRenderer.GetUnitDifference(range, category, (int)categoryAxis.BottomMargin(), preview.IsDirty());
            float offset = (float)(bandSize * position);
            float location = offset + gap / 2f;
            // Locations grow upward from the band's top edge, so the offset is subtracted rather
            // than added.
            location = preview.HeaderBandHost().Top() - location;
            var series = segments.GetSortedCopy();
            for (var seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                var item = (ChartSeries2)series[seriesIndex];
                int itemIndex = item.SeriesIndex();
                var points = item.Points();
                int pointIndex = categoryIndex;
                // When the category axis is reversed, the points are read in reverse order. With a
                // count of 4, category 0 uses point 3.
                if (categoryAxis.FitToPage())
                {
                    pointIndex = count - 1 - pointIndex;
                }

                var node = points.GetSample(pointIndex);
                // Missing points and expanded points produce no bar and no label anchor.
                if (node == null || node.GetIsExpanded())
                {
                    continue;
                }

                double sum = RenderHelpers.SumAbsoluteValues(series, pointIndex);
                // A zero total would cause a division by zero in the percentage scaling below, so
                // the point is skipped.
                if (sum == 0.0)
                {
                    continue;
                }

                double value = node.GetWidthValue();
                double previous = value;
                // This call may rewrite value and sets previous; the two values then become the
                // bar's start and its end along the value axis. If it returns false, the point is
                // skipped.
                if (!RenderHelpers.TryDistributeByPercent(ref value, out previous, series, seriesIndex, pointIndex, valueAxis, sum))
                {
                    continue;
                }

                // The value becomes a percentage of the sum, divided by the span between the value
                // axis margins and scaled to the band width. For value 25, sum 100, a span of 100
                // and width 400: 25*100/100/100*400 = 100.
                float start = (float)value * 100f / (float)sum / (float)(valueAxis.LeftMargin() -
                                                                        valueAxis.BottomMargin()) *
                              preview.HeaderBandHost().Width();
                float end = (float)previous * 100f / (float)sum / (float)(valueAxis.LeftMargin() -
                                                                         valueAxis.BottomMargin()) *
                            preview.HeaderBandHost().Width();
                float center;
                // The bar's center is the baseline moved by its length. On a reversed value axis
                // the bar is mirrored, and its start is negated to match.
                if (!valueAxis.FitToPage())
                {
                    center = baseline + (end - start);
                }
                else
                {
                    center = baseline - (end - start);
                    start = -start;
                }

                // The element order is node, location, center, start and previous. PlaceEntry and
                // the drawing loop below read the elements by these indices.
                var entry = new object[] {node, location, center, start, previous};
                PlaceEntry(value, entry, entries, valueAxis);
                // The anchors collect across all categories; label sizing waits until every bar
                // has been drawn.
                var point = GetBarAnchor(preview, location, barSize, depth, center, start);
                var anchor = new object[]
                {
                    itemIndex,
                    pointIndex,
                    point
                };
                anchors.Add(anchor);
            }

            for (var entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                var entry = (object[])entries[entryIndex];
                var entryNode = (LayoutNode)entry[0];
                LayoutSeries(canvas, entryNode, preview, (float)entry[1], barSize, depth, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            // The sorted list holds only the current category's bars, so it is emptied before the
            // next band.
            entries.Clear();
        }
        ResizeLabels(canvas, preview, anchors);
    }

    /// <summary>
    /// Keeps the entries sorted in ascending order by center plus start, so bars are drawn from the
    /// lowest key to the highest. For keys 10 and 30, a new key of 20 is inserted at index 1. On a
    /// tie with the first equal entry, the sign of value decides the order. On a reversed axis,
    /// positive values go before that entry and the rest go after it. Otherwise, negative values go
    /// before it and the rest go after it. A key larger than all others is appended.
    /// </summary>
    private static void PlaceEntry(double value, object[] entry, ArrayList entries, LogarithmicAxis axis)
    {
        var index = 0;
        float otherKey = default(float);
        object[] other = default(object[]);
        axis.Owner2();
        var key = (float) entry[2] + (float) entry[3];
        // An empty list needs no comparison, so the first entry is simply added.
        if (entries.Count == 0)
        {
            entries.Add(entry);
            return;
        }

        for (index = 0; index < entries.Count; index++)
        {
            other = (object[]) entries[index];
            otherKey = (float) other[2] + (float) other[3];
            if (key < otherKey)
            {
                entries.Insert(index, entry);
                return;
            }

            if (key != otherKey)
            {
                continue;
            }

            if (axis.FitToPage())
            {
                if (value > 0.0)
                {
                    entries.Insert(index, entry);
                }
                else
                {
                    entries.Insert(index + 1, entry);
                }
            }
            else
            {
                if (value < 0.0)
                {
                    entries.Insert(index, entry);
                }
                else
                {
                    entries.Insert(index + 1, entry);
                }
            }
            return;
        }
        entries.Add(entry);
    }

    /// <summary>
    /// Returns a label point at the bar's far corner. The distance is twice the gap between the
    /// bar's far end (center plus offset) and the band's horizontal center. The corner is chosen
    /// from which side of that center the end lies on and which way the bar runs. Corner 0 or 3 is
    /// used at or left of the middle, and corner 1 or 2 to the right. The Y value comes from the
    /// corner-0 point at distance 1, raised by half the bar length plus the depth projected through
    /// the border angle. The border size is treated as degrees.
    /// </summary>
    private static PointF ComputeLabelPoint(PagePreview preview, float location, float length, float depth, float center, float offset)
    {
        var corner = default(int);
        float distance = default(float);
        float top = center + offset;
        float middle = preview.HeaderBandHost().CenterX();
        if (top <= middle)
        {
            distance = 2f * (middle - top);
            corner = center > top ? 0 : 3;
        }
        else
        {
            distance = 2f * (top - middle);
            corner = center > top ? 1 : 2;
        }
        var result = BarChartLayout.GetCornerPoint(preview, location, distance, depth, corner);
        var pointF = BarChartLayout.GetCornerPoint(preview, location, 1f, depth, 0);
        // The border size is converted from degrees to radians, so a depth of 10 at 30 degrees
        // adds a shift of 5.
        var shift = depth * (float) Math.Sin(preview.BorderSize() * Math.PI / 180.0);
        return new PointF(result.X, pointF.Y - (length + shift) / 2f);
    }

    /// <summary>
    /// Anchors a label at the midpoint of the bar: half the offset is added to the center. The
    /// location is moved down by half the bar length to the bar's centre line. The point is then
    /// taken from corner 0 or 1, depending on which side of the band's horizontal center the
    /// midpoint falls.
    /// </summary>
    private static PointF GetBarAnchor(PagePreview preview, float location, float length, float depth, float center, float offset)
    {
        PointF result = default(PointF);
        float distance = default(float);
        center += offset / 2f;
        float middle = preview.HeaderBandHost().CenterX();
        if (center <= middle)
        {
            distance = 2f * (middle - center);
            result = BarChartLayout.GetCornerPoint(preview, location - length / 2f, distance, depth, 0);
        }
        else
        {
            distance = 2f * (center - middle);
            result = BarChartLayout.GetCornerPoint(preview, location - length / 2f, distance, depth, 1);
        }
        return result;
    }

    /// <summary>
    /// For each anchor, the label text is measured with the band width as the limit, and its
    /// rectangle is centered on the anchor point. The bounds are updated and the text is rendered
    /// into them. The int casts truncate fractional sizes and positions.
    /// </summary>
    private static void ResizeLabels(Canvas canvas, PagePreview preview, ArrayList anchors)
    {
        var segments = preview.PageListHost();
        var index = 0;
        for (index = 0; index < anchors.Count; index++)
        {
            var anchor = (object[]) anchors[index];
            var seriesIndex = (int) anchor[0];
            var pointIndex = (int) anchor[1];
            var point = (PointF) anchor[2];
            var label = segments.SegmentAt(seriesIndex).Points().GetSample(pointIndex).GetFooterElement();
            var sizeF = CellTextRenderer.MeasureContent(canvas, preview.HorizontalBar(), segments, seriesIndex, pointIndex, (int) preview.HeaderBandHost().Width());
            label.Source().Bounds = new Rectangle((int) (point.X - sizeF.Width / 2f), (int) (point.Y - sizeF.Height / 2f),
                (int) sizeF.Width, (int) sizeF.Height);
            label.Source().UpdateBounds();
            CellTextRenderer.RenderContent(canvas, preview.HorizontalBar(), segments, seriesIndex, pointIndex, label.Source().Bounds);
        }
    }

    /// <summary>
    /// Draws one bar in the shape its series requests. Cylinder and box shapes use a scale of 1 at
    /// both ends. For cone and pyramid shapes that end in a point, stacked series scale each end by
    /// (total - value) / total. The total comes from the first sum for a positive width value and
    /// from the second sum otherwise. For total 100, value 60 and width 20, the start scale is 0.4
    /// and the end scale is (100 - 40)/100 = 0.6. A zero total keeps the scale at 1. Unknown shapes
    /// draw nothing.
    /// </summary>
    private static void LayoutSeries(Canvas canvas, LayoutNode node, PagePreview preview, float location, float barSize, float depth, float center, float offset,
        double value)
    {
        var series = node.GetParentHost().Axis;
        double startScale = 1.0;
        double endScale = 1.0;
        switch (series.DataSource())
        {
            case DataSourceInfo.Cylinder:
                DrawArcSegments(canvas, node, preview, location, barSize, depth, center, offset, (float) startScale, (float) endScale);
                return;
            case DataSourceInfo.ConeToPoint:
            {
                if (series.IsFunctionStart() || series.IsUnaryOperator())
                {
                    BarChartLayout.ComputeSums(series.Chart(), node.IndexInParent(), out var first, out var second);
                    var total = node.GetWidthValue() > 0.0 ? first : second;
                    startScale = ((total == 0.0)
                        ? 1.0
                        : ((total - value) / total));
                    endScale = ((total == 0.0)
                        ? 1.0
                        : ((total - (value - node.GetWidthValue())) / total));
                }
                else
                {
                    // Without stacking, the shape narrows from full size at the end to a point at
                    // the start.
                    startScale = 0.0;
                }
                DrawArcSegments(canvas, node, preview, location, barSize, depth, center, offset, (float) startScale, (float) endScale);
                break;
            }
            case DataSourceInfo.ConeToMax:
            {
                if (series.IsFunctionStart())
                {
                    // The shapes that run to the maximum use the chart's extents instead of its
                    // sums when the series starts a function.
                    BarChartLayout.ComputeExtents(series.Chart(), node.IndexInParent(), out var first, out var second);
                    var total = node.GetWidthValue() > 0.0 ? first : second;
                    startScale = ((total == 0.0)
                        ? 1.0
                        : ((total - value) / total));
                    endScale = ((total == 0.0)
                        ? 1.0
                        : ((total - (value - node.GetWidthValue())) / total));
                }
                else if (series.IsUnaryOperator())
                {
                    BarChartLayout.ComputeSums(series.Chart(), node.IndexInParent(), out var first, out var second);
                    var total = node.GetWidthValue() > 0.0 ? first : second;
                    startScale = ((total == 0.0)
                        ? 1.0
                        : ((total - value) / total));
                    endScale = ((total == 0.0)
                        ? 1.0
                        : ((total - (value - node.GetWidthValue())) / total));
                }
                else
                {
                    // In this case the start size comes from the node's overlap ratio, and the end
                    // stays at full size.
                    startScale = (float) BarChartLayout.ComputeOverlapRatio(node);
                    endScale = 1.0;
                }
                DrawArcSegments(canvas, node, preview, location, barSize, depth, center, offset, (float) startScale, (float) endScale);
                break;
            }
            case DataSourceInfo.Box:
                DrawArcOutline(canvas, node, preview, location, barSize, depth, center, offset, (float) startScale, (float) endScale);
                return;
            case DataSourceInfo.PyramidToPoint:
            {
                if (series.IsFunctionStart() || series.IsUnaryOperator())
                {
                    BarChartLayout.ComputeSums(series.Chart(), node.IndexInParent(), out var first, out var second);
                    var total = node.GetWidthValue() > 0.0 ? first : second;
                    startScale = ((total == 0.0)
                        ? 1.0
                        : ((total - value) / total));
                    endScale = ((total == 0.0)
                        ? 1.0
                        : ((total - (value - node.GetWidthValue())) / total));
                }
                else
                {
                    startScale = 0.0;
                }
                DrawArcOutline(canvas, node, preview, location, barSize, depth, center, offset, (float) startScale, (float) endScale);
                break;
            }
            case DataSourceInfo.PyramidToMax:
            {
                if (series.IsFunctionStart())
                {
                    // This repeats the cone rule for pyramids: the function-start case scales by
                    // the extents, and the unary-operator case scales by the sums.
                    BarChartLayout.ComputeExtents(series.Chart(), node.IndexInParent(), out var first, out var second);
                    var total = node.GetWidthValue() > 0.0 ? first : second;
                    startScale = ((total == 0.0)
                        ? 1.0
                        : ((total - value) / total));
                    endScale = ((total == 0.0)
                        ? 1.0
                        : ((total - (value - node.GetWidthValue())) / total));
                }
                else if (series.IsUnaryOperator())
                {
                    BarChartLayout.ComputeSums(series.Chart(), node.IndexInParent(), out var first, out var second);
                    var total = node.GetWidthValue() > 0.0 ? first : second;
                    startScale = ((total == 0.0)
                        ? 1.0
                        : ((total - value) / total));
                    endScale = ((total == 0.0)
                        ? 1.0
                        : ((total - (value - node.GetWidthValue())) / total));
                }
                else
                {
                    // The start of the pyramid also uses the overlap ratio, and its end stays at
                    // full size, as in the cone case.
                    startScale = (float) BarChartLayout.ComputeOverlapRatio(node);
                    endScale = 1.0;
                }
                DrawArcOutline(canvas, node, preview, location, barSize, depth, center, offset, (float) startScale, (float) endScale);
                break;
            }
            default:
                break;
        }
    }
}
