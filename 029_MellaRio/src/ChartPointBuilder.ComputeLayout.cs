/*
 * Lays out a stacked area chart by building one row of curve control points per series on top of a
 * base row at the given offset, then hands the rows to DrawPatchGrid and the collected labels to
 * BarChartLayout.DrawNodes. Each point's height is this series' value plus the values of the
 * series before it in sorted order, optionally as a percentage of the category's absolute total.
 * Each row is paired with the row before it, so a label sits between two stacked edges. A vertical
 * category axis takes the BuildPaths route instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartPointBuilder
{
    //Methods
    internal static void ComputeLayout(Canvas canvas, PagePreview preview, float offset, double scale, int pointCount, bool isPercent)
    {
	    // With fewer than two points there is no area to span, so nothing is drawn.
	    if (pointCount < 2)
	    {
		    return;
	    }
	    SegmentCollection segments = preview.PageListHost();
	    LogarithmicAxis valueAxis = preview.RulerTopHost();
	    LogarithmicAxis categoryAxis = preview.HorizontalBar();
	    if (categoryAxis.Orientation() == Orientation2.Vertical)
	    {
		    BuildPaths(canvas, preview, offset, scale, isPercent);
		    return;
	    }
	    float zoomWidth = preview.ZoomWidth() / 100f;
	    float zoomHeight = preview.ZoomHeight() / 100f;
	    float baseline;
	    if (valueAxis.FitToPage())
	    {
		    // Places the zero line in proportion to LeftMargin over the axis span. With Top 400,
		    // Inset 300, LeftMargin 100 and BottomMargin -50, this gives 400 - 100/150*300 = 200,
		    // and the else branch gives 100 + 200 = 300.
		    baseline = (float)preview.HeaderBandHost().Top() - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
	    }
	    else
	    {
		    baseline = (float)(preview.HeaderBandHost().Top() - preview.HeaderBandHost().Inset()) + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
	    }
	    ArrayList labels = new ArrayList();
	    bool centered;
	    if (categoryAxis.IsBetweenCategories())
	    {
		    centered = true;
	    }
	    else
	    {
		    centered = preview.IsPrinting();
	    }
	    int slotCount;
	    // Centered points need one slot each, while edge-aligned points span the gaps between
	    // them. With a width of 400 and 5 points, slots are 80 wide (points at 40, 120, …) or 100
	    // wide (points at 0, 100, …).
	    if (centered)
	    {
		    slotCount = pointCount;
	    }
	    else
	    {
		    slotCount = pointCount - 1;
		    if (slotCount == 0)
		    {
			    slotCount = 1;
		    }
	    }
	    float slotWidth = preview.HeaderBandHost().Width() / slotCount;
	    // With slotWidth 100, ZoomWidth 50 and ZoomHeight 25, this gives 100*0.5/1.25 = 40.
	    float radius = slotWidth * zoomWidth / (1f + zoomHeight);
	    ArrayList rows = new ArrayList();
	    ArrayList baseRow = new ArrayList();
	    // The base row sits at the given offset and is the lower edge of the first series.
	    for (int index = 0; index < pointCount; index++)
	    {
		    float x = preview.HeaderBandHost().Left() + slotWidth * index;
		    if (centered)
		    {
			    x += slotWidth / 2f;
		    }
		    PointF[] controls = ComputeCurveControls(preview, x, radius, offset, canvas);
		    baseRow.Add(controls);
	    }
	    rows.Add(baseRow);
	    // The sorted order decides which series stack on which, and rows follows this same order.
	    IList seriesList = segments.GetSortedCopy();
	    LayoutNode[] nodes = new LayoutNode[seriesList.Count];
	    ArrayList previousRow = null;
	    for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
	    {
		    ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
		    int seriesId = series.SeriesIndex();
		    SampleCollection2 samples = series.Points();
		    ArrayList row = new ArrayList();
		    if (seriesIndex == 0)
		    {
			    previousRow = baseRow;
		    }
		    for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		    {
			    float pointX = preview.HeaderBandHost().Left() + slotWidth * pointIndex;
			    if (centered)
			    {
				    pointX += slotWidth / 2f;
			    }
			    int sampleIndex = pointIndex;
			    if (categoryAxis.FitToPage())
			    {
				    // A fitted category axis reads samples in reverse, so screen position 0 shows
				    // the last sample.
				    sampleIndex = pointCount - 1 - pointIndex;
			    }
			    LayoutNode node = samples.GetSample(sampleIndex);
			    double stacked = 0d;
			    double total = 0d;
			    if (node != null && !node.GetIsExpanded())
			    {
				    nodes[seriesIndex] = node;
				    stacked = node.GetWidthValue();
				    // The stack height is this series' value plus every earlier series' value at
				    // the same sample, including samples that are expanded.
				    for (int below = 0; below < seriesIndex; below++)
				    {
					    LayoutNode belowNode = ((ChartSeries2)seriesList[below]).Points().GetSample(sampleIndex);
					    if (belowNode != null)
					    {
						    stacked += belowNode.GetWidthValue();
					    }
				    }
			    }
			    // The total adds absolute values across all series, so negative values still
			    // enlarge the percentage base.
			    for (int other = 0; other < seriesList.Count; other++)
			    {
				    LayoutNode otherNode = ((ChartSeries2)seriesList[other]).Points().GetSample(sampleIndex);
				    if (otherNode != null)
				    {
					    total += Math.Abs(otherNode.GetWidthValue());
				    }
			    }
			    float extent;
			    if (isPercent)
			    {
				    if (total == 0d)
				    {
					    // A zero total in percent mode puts the point on the zero line, so the row
					    // keeps one point per category.
					    extent = 0f;
				    }
				    else
				    {
					    // With stacked 30, total 120 and an axis span of 150 over Inset 300, this
					    // gives 25% and an extent of 25/150*300 = 50.
					    extent = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
				    }
			    }
			    else
			    {
				    extent = (float)Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * preview.HeaderBandHost().Inset();
			    }
			    float pointY;
			    if (valueAxis.FitToPage())
			    {
				    // A fitted value axis flips direction, so positive stacks grow downward from
				    // the baseline there.
				    if (!(stacked <= 0d))
				    {
					    pointY = baseline + extent;
				    }
				    else
				    {
					    pointY = baseline - extent;
				    }
			    }
			    else
			    {
				    if (!(stacked <= 0d))
				    {
					    pointY = baseline - extent;
				    }
				    else
				    {
					    pointY = baseline + extent;
				    }
			    }
			    PointF[] points = ComputeCurveControls(preview, pointX, radius, pointY, canvas);
			    row.Add(points);
			    // Missing or expanded samples still add a point so the row stays aligned by index,
			    // but they get no label or node.
			    if (node == null || node.GetIsExpanded())
			    {
				    continue;
			    }
			    if (!series.AllFormatsDefault())
			    {
				    PointF labelPoint = new PointF(0f, 0f);
				    PointF[] belowPoints = (PointF[])previousRow[pointIndex];
				    // The shadow angle picks which of the two control points the label follows.
				    // Its Y is the midpoint between this row and the row below it.
				    if (preview.ShadowSize() < 90 || preview.ShadowSize() >= 270)
				    {
					    labelPoint.X = points[0].X;
					    labelPoint.Y = (belowPoints[0].Y + points[0].Y) / 2f;
				    }
				    else
				    {
					    labelPoint.X = points[1].X;
					    labelPoint.Y = (belowPoints[1].Y + points[1].Y) / 2f;
				    }
				    labels.Add(new object[] { seriesId, sampleIndex, labelPoint });
			    }
			    else if (pointIndex == pointCount - 1)
			    {
				    // With default formats, one label per series is placed at the last point, at
				    // the average of four corners around the middle. For 4 points it uses indices
				    // 1 and 2, and for 5 points it uses indices 1 and 3.
				    PointF[] upperLeft = (PointF[])row[pointCount / 2 - 1];
				    PointF[] upperRight = (PointF[])row[pointCount / 2];
				    PointF[] lowerLeft = (PointF[])previousRow[pointCount / 2 - 1];
				    PointF[] lowerRight = (PointF[])previousRow[pointCount / 2];
				    if (pointCount % 2 != 0)
				    {
					    upperRight = (PointF[])row[pointCount / 2 + 1];
					    lowerRight = (PointF[])previousRow[pointCount / 2 + 1];
				    }
				    PointF center = new PointF(0f, 0f);
				    if (preview.ShadowSize() < 90 || preview.ShadowSize() >= 270)
				    {
					    center.X = (upperLeft[0].X + lowerLeft[0].X + upperRight[0].X + lowerRight[0].X) / 4f;
					    center.Y = (upperLeft[0].Y + lowerLeft[0].Y + upperRight[0].Y + lowerRight[0].Y) / 4f;
				    }
				    else
				    {
					    center.X = (upperLeft[1].X + lowerLeft[1].X + upperRight[1].X + lowerRight[1].X) / 4f;
					    center.Y = (upperLeft[1].Y + lowerLeft[1].Y + upperRight[1].Y + lowerRight[1].Y) / 4f;
				    }
				    labels.Add(new object[] { seriesId, 0, center });
			    }
		    }
		    rows.Add(row);
		    // The next series stacks on this row, so its labels are centred between the two.
		    previousRow = row;
	    }
	    // nodes holds, for each series, the last sample that was not expanded, or null if there
	    // was none.
	    DrawPatchGrid(canvas, preview, nodes, rows);
	    BarChartLayout.DrawNodes(canvas, preview, labels);
    }
}
