/*
 * Lays out a line-style series inside the chart bounds and returns label entries for its points.
 * LayoutLabels maps each sample of the matching series groups to a pixel point. It draws the own
 * series' path and drop lines, then lines or bars that span groups for each category. Each entry
 * is an object[4] of series index, point index, point and category axis. DrawLabels later unpacks
 * it in that order and hands it to PlaceLabel with a scale derived from the zoom. TryPlaceLabel
 * clips a segment to the bounds widened by a margin and reports whether any of it remains.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	/// <summary>
	/// Label entries are produced only for the given series; other groups add points only to the
	/// lines and bars that span groups.
	/// </summary>
	internal static ArrayList LayoutLabels(Canvas canvas, ChartSeriesGroup series, Rectangle bounds, float baseY, double baseValue, int pointCount)
	{
		ArrayList labels = new ArrayList();
		ChartView view = series.GetChartView();
		PatternKind2[] kinds = new PatternKind2[2]
		{
			(PatternKind2)37,
			(PatternKind2)40
		};
		AxisKind axisKind = series.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		// Layout mode 1 takes the X axis and title box, and any other mode takes the Y axis and
		// legend.
		if (axisKind != (AxisKind)1)
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
		}
		else
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
		}
		// Scale kind 2 skips point layout entirely and returns CollectSegments' result, with
		// baseValue narrowed to float.
		if (categoryAxis.PrimaryScale() == (Orientation2)2)
		{
			return CollectSegments(canvas, series, bounds, baseY, (double)(float)baseValue);
		}
		ElementList elements = view.GetDataSeries();
		float gapRatio = series.GapWidth() / 100f;
		// When IsUpdating holds on the value axis, the range ends and baseValue all move to log10,
		// so the offsets below are linear in the logged values.
		double maxValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		if (valueAxis.IsUpdating())
		{
			baseValue = DrawingUtils.Log10Value(baseValue);
		}
		bool showDropLines = series.IsHidden();
		ElementStyle dropLineStyle = series.GetLineStyle();
		ElementStyle highLowStyle = series.GetSeriesLineStyle();
		TextBoxLayout upBars = series.GetCategoryLabels();
		TextBoxLayout downBars = series.GetValueLabels();
		int categoryCount = pointCount;
		if (categoryAxis.isPrinting)
		{
			categoryCount = (int)categoryAxis.LeftMargin();
		}
		int divisions;
		// Between categories, n points fill n slots; otherwise points sit on edges, so n points
		// span n-1 gaps, e.g. 5 points over width 400 give step 100. A single point keeps
		// divisions at 1 so the division cannot be by zero.
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)bounds.Width / (double)divisions;
		ArrayList groupPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList groups = elements.CollectMatches(axisKind, kinds);
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)groups[groupIndex];
			bool isOwn = group.Equals(series);
			// Other groups take part only when no redraw is pending and the series has plot order
			// fixed or exploded set.
			if (view.get_IsRedrawPending() && !isOwn)
			{
				continue;
			}
			if (!series.IsPlotOrderFixed() && !series.IsExploded() && !isOwn)
			{
				continue;
			}
			int seriesIndex = group.GetIndex();
			Pen pen = null;
			ArrayList points = new ArrayList();
			SampleCollection samples = group.GetSamples();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				ShapeElement sample = samples.GetItem(pointIndex);
				// A skipped sample still adds a null, so each group's list stays index-aligned
				// with pointIndex, which the second loop relies on.
				if (sample == null || sample.GetIsPinned() || sample.HasContent())
				{
					points.Add(null);
					if (isOwn)
					{
						ownPoints.Add(null);
					}
					continue;
				}
				// Only one pen is alive at a time; the one from the last usable sample is the one
				// used for the path.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineStyleRenderer.CreateDashedPen(sample.CommandQueue());
				// Example: step 100 and index 2 give x 201, plus 50 when between categories;
				// FitToPage on the category axis mirrors x from the right edge.
				double x = (float)step * pointIndex + 1f;
				if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
				{
					x += (float)(step / 2d);
				}
				if (!categoryAxis.FitToPage())
				{
					x = bounds.X + x;
				}
				else
				{
					x = bounds.X + bounds.Width - x;
				}
				double y = baseY;
				double value = sample.GetWidthValue();
				// Example: value 30, base 0, range 0..100 and height 200 give an offset of 60
				// pixels, which is subtracted from baseY unless the value axis has FitToPage.
				double offset = (value - baseValue) / (maxValue - minValue) * bounds.Height;
				ChartSeries3 errorBars = series.GetFillSeries();
				if (errorBars != null && errorBars.Kind() != (ChartKind)2)
				{
					PointF origin = new PointF((float)x, baseY);
					double plus = 0d;
					double minus = 0d;
					// Bounds 0 reads per-point plus and minus lists, falling back to 0 past their
					// end; 1 uses Weight for both; 2 uses Weight as a percent of |value|, e.g. 10
					// and 50 give 5.
					switch (errorBars.Bounds())
					{
						case 0:
							plus = errorBars.Items().Count > pointIndex ? errorBars.ToDouble(errorBars.Items()[pointIndex]) : 0d;
							minus = errorBars.Values().Count > pointIndex ? errorBars.ToDouble(errorBars.Values()[pointIndex]) : 0d;
							break;
						case (StepKind2)1:
							plus = errorBars.Weight();
							minus = plus;
							break;
						case (StepKind2)2:
							plus = errorBars.Weight() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					float plusHeight = (float)plus / (float)(maxValue - minValue) * bounds.Height;
					float minusHeight = (float)minus / (float)(maxValue - minValue) * bounds.Height;
					if (valueAxis.FitToPage())
					{
						origin.Y += (float)offset;
					}
					else
					{
						origin.Y -= (float)offset;
					}
					// The plus and minus heights are computed for every group but recorded only
					// for the own series.
					if (isOwn)
					{
						errorBars.AddPoint(origin, plusHeight, minusHeight);
					}
				}
				if (valueAxis.FitToPage())
				{
					y += offset;
				}
				else
				{
					y -= offset;
				}
				PointF point = new PointF((float)x, (float)y);
				points.Add(point);
				if (!isOwn)
				{
					continue;
				}
				if (showDropLines)
				{
					LineStyleRenderer.DrawLineCoords(canvas, (float)x, (float)y, (float)x, baseY, dropLineStyle);
				}
				ownPoints.Add(point);
				labels.Add(new object[4] { seriesIndex, pointIndex, point, categoryAxis });
			}
			if (isOwn)
			{
				// If every sample was skipped, no pen exists yet, so the group's line style
				// supplies one.
				if (pen == null)
				{
					pen = LineStyleRenderer.CreateDashedPen(group.GetLineStyle());
				}
				DrawSmoothedPath(canvas, series, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			groupPoints.Add(points);
		}
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			// Scans the groups for this category to find the largest and smallest Y and the Y of
			// the first and last group. The min needs a second valid point, so a single valid
			// group draws no high-low line.
			for (int groupIndex = 0; groupIndex < groupPoints.Count; groupIndex++)
			{
				ArrayList points = (ArrayList)groupPoints[groupIndex];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}
				PointF point = (PointF)points[pointIndex];
				lineX = point.X;
				if (!hasMax)
				{
					maxY = point.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < point.Y)
					{
						minY = maxY;
						maxY = point.Y;
					}
					else
					{
						minY = point.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < point.Y)
					{
						maxY = point.Y;
					}
					if (minY > point.Y)
					{
						minY = point.Y;
					}
				}
				// Because of the else-if, a lone group sets only firstY, so no bar is drawn.
				if (groupIndex == 0)
				{
					firstY = point.Y;
					hasFirst = true;
				}
				else if (groupIndex == groupPoints.Count - 1)
				{
					lastY = point.Y;
					hasLast = true;
				}
			}
			// lineX is passed twice by ref, so both x clamps act on the same variable.
			if (series.IsExploded() && hasMax && hasMin && TryPlaceLabel(valueAxis.LabelPrecision(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				LineStyleRenderer.DrawLineCoords(canvas, lineX, maxY, lineX, minY, highLowStyle);
			}
			if (series.IsPlotOrderFixed() && hasFirst && hasLast)
			{
				// Example: step 100 and GapWidth 50 give gapRatio 0.5 and barWidth 66.
				int barWidth = (int)(step / (1f + gapRatio));
				RectangleF barRect = default(RectangleF);
				// A smaller Y is higher on screen; if the first group is above or level with the
				// last, the downBars style is used, otherwise upBars.
				if (firstY <= lastY)
				{
					barRect.Width = barWidth;
					barRect.Height = lastY - firstY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = firstY;
					DrawAxisFrame(canvas, downBars, barRect);
				}
				else
				{
					barRect.Width = barWidth;
					barRect.Height = firstY - lastY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = lastY;
					DrawAxisFrame(canvas, upBars, barRect);
				}
			}
		}
		DrawClippedPoints(canvas, series, ownPoints, bounds);
		return labels;
	}

	/// <summary>
	/// The margin is 1.5 times lineWidth. Returns false when both endpoints lie past the same edge
	/// by the margin; otherwise each coordinate is clamped into the bounds widened by the margin,
	/// e.g. lineWidth 2, X 10 and x1 0 give x1 7.
	/// </summary>
	private static bool TryPlaceLabel(int lineWidth, Rectangle bounds, ref float x1, ref float y1, ref float x2, ref float y2)
	{
		float margin = lineWidth * 1.5f;
		if (x1 + margin <= bounds.X && x2 + margin <= bounds.X)
		{
			return false;
		}
		if (x1 - margin >= bounds.Right && x2 - margin >= bounds.Right)
		{
			return false;
		}
		if (y1 + margin <= bounds.Y && y2 + margin <= bounds.Y)
		{
			return false;
		}
		if (y1 - margin >= bounds.Bottom && y2 - margin >= bounds.Bottom)
		{
			return false;
		}
		if (x1 + margin < bounds.X)
		{
			x1 = bounds.X - margin;
		}
		if (x1 - margin > bounds.Right)
		{
			x1 = bounds.Right + margin;
		}
		if (x2 + margin < bounds.X)
		{
			x2 = bounds.X - margin;
		}
		if (x2 - margin > bounds.Right)
		{
			x2 = bounds.Right + margin;
		}
		if (y1 + margin < bounds.Y)
		{
			y1 = bounds.Y - margin;
		}
		if (y1 - margin > bounds.Bottom)
		{
			y1 = bounds.Bottom + margin;
		}
		if (y2 + margin < bounds.Y)
		{
			y2 = bounds.Y - margin;
		}
		if (y2 - margin > bounds.Bottom)
		{
			y2 = bounds.Bottom + margin;
		}
		return true;
	}

	internal static void DrawLabels(Canvas canvas, ChartView view, ArrayList labels)
	{
		for (int index = 0; index < labels.Count; index++)
		{
			object[] entry = (object[])labels[index];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF location = (PointF)entry[2];
			ChartLayout axis = (ChartLayout)entry[3];
			// The scale is zoom times BarGapRatio truncated to int, and comes out the same on
			// every iteration.
			int scale = (int)(view.get_ZoomFactor() * DrawingUtils.BarGapRatio);
			PlaceLabel(canvas, axis, seriesIndex, pointIndex, location, scale);
		}
	}
}
