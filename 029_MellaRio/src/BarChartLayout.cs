/*
 * Lays out the bars of one chart series: it builds one row per visible bar and can draw a filled,
 * outlined cell. BuildRows chooses the category and value axes from the series' axis kind and
 * passes vertically oriented category axes to CollectLabelPlacements. Otherwise it splits the
 * bounds into category slots, offsets each bar by its position among the bar series, and scales
 * the point value against the value-axis range. It then registers error-bar extents, clips the bar
 * to the bounds and calls FitCellContent. ClipCell fills a rectangle and adds an outline only when
 * the cell has a visible line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static ArrayList BuildRows(Canvas canvas, ChartSeries2 series, Rectangle bounds, float baseline, double value, int count)
	{
		PagePreview preview = series.Workbook();
		SegmentCollection segments = preview.PageListHost();
		AxisKind axisKind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		int seriesCount;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
			seriesCount = segments.CountByKey(AxisKind.Primary);
		}
		else
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
			seriesCount = segments.CountByKey(AxisKind.Secondary);
		}
		if (categoryAxis.Orientation() == Orientation2.Vertical)
		{
			return CollectLabelPlacements(canvas, series, bounds, baseline, value);
		}
		// On an auto-scaled axis the range ends and the incoming value all pass through ToLog, so
		// the height ratio below is computed in one space.
		double maximum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minimum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		value = valueAxis.IsAutoScaled() ? valueAxis.ToLog(value) : value;
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeries2 first = preview.PageListHost().FindFirst(axisKind);
		if (first != null)
		{
			overlap = first.Overlap() / 100f;
			gapWidth = first.GapWidth() / 100f;
		}
		ArrayList rows = new ArrayList();
		int categoryCount;
		int maxCategories = count;
		if (categoryAxis.isSelectable)
		{
			maxCategories = (int)categoryAxis.LeftMargin();
		}
		// Between categories, or when printing, each category gets a full slot. Otherwise points
		// sit on slot edges, so 5 categories give 4 slots. The minimum of 1 keeps a single
		// category from dividing by zero.
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			categoryCount = maxCategories;
		}
		else
		{
			categoryCount = maxCategories - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		double categoryWidth = (double)bounds.Width / (double)categoryCount;
		// -1 means the series is not among this axis's bar series, so no rows are produced.
		int barIndex = segments.IndexOfFiltered(series, axisKind, new PatternKind2[] { PatternKind2.Bar });
		if (barIndex == -1)
		{
			return rows;
		}
		int seriesIndex = series.SeriesIndex();
		SampleCollection2 points = series.Points();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			LayoutNode point = points.GetSample(pointIndex);
			// Example: categoryWidth 100, 2 series, overlap 0 and gap 1.5 give barWidth 100/3.5 ≈
			// 28.57 and gapSpace ≈ 42.86. The second bar shifts by 28.57, so its left edge is
			// 100·i + 21.43 + 28.57.
			float barWidth = (float)categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			float shift = barIndex * (barWidth - overlapWidth);
			float left = (float)categoryWidth * pointIndex + gapSpace / 2f + shift;
			if (!categoryAxis.IsBetweenCategories() && !preview.IsPrinting())
			{
				// The half-slot shift centres bars on slot edges, matching the one-fewer-slot
				// count above.
				left -= (float)(categoryWidth / 2d);
			}
			if (categoryAxis.FitToPage())
			{
				// FitToPage mirrors the bar horizontally within the bounds.
				left = bounds.X + bounds.Width - left - barWidth;
			}
			else
			{
				left = bounds.X + left;
			}
			// Skipped points still use up their index, so later bars keep their slots.
			if (point == null || point.GetIsExpanded())
			{
				continue;
			}
			double pointValue = point.GetWidthValue();
			// Height is signed. Its sign decides which side of the baseline the bar extends to.
			float height = (float)(value - pointValue) / (float)(maximum - minimum) * bounds.Height;
			bool isFlat = false;
			if (height == 0f)
			{
				isFlat = true;
			}
			ChartSeries4 errorBars = series.FillFormat();
			if (errorBars != null && errorBars.Kind() != ChartKind.None)
			{
				PointF center = new PointF(left + barWidth / 2f, baseline);
				double plus = 0d;
				double minus = 0d;
				switch (errorBars.Bounds())
				{
				case StepKind2.Custom:
					// If a custom list is shorter than the point count, the missing entries count
					// as zero.
					plus = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
					minus = errorBars.Values().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Values()[pointIndex]) : 0d;
					break;
				case StepKind2.Fixed:
					plus = errorBars.Weight();
					minus = plus;
					break;
				case StepKind2.Percentage:
					// Example: weight 10 and a value of -40 give an extent of 4 in each direction.
					plus = errorBars.Weight() * Math.Abs(pointValue) / 100d;
					minus = plus;
					break;
				}
				float plusHeight = (float)plus / (float)(maximum - minimum) * bounds.Height;
				float minusHeight = (float)minus / (float)(maximum - minimum) * bounds.Height;
				// The error-bar centre moves to the bar's far end, in the same direction the bar
				// grows.
				if (valueAxis.FitToPage())
				{
					center.Y -= height;
				}
				else
				{
					center.Y += height;
				}
				errorBars.AddPoint(center, plusHeight, minusHeight);
			}
			float top = baseline;
			// After this block the height is non-negative and top is the upper edge.
			if (valueAxis.FitToPage())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}
			// The unclipped rectangle, one pixel taller, is kept for the row.
			RectangleF barBounds = new RectangleF(left, top, barWidth, height + 1f);
			RectangleF original = new RectangleF(barBounds.X, barBounds.Y, barBounds.Width, barBounds.Height);
			if (barBounds.Y < bounds.Y)
			{
				barBounds.Height -= bounds.Y - barBounds.Y;
				barBounds.Y = bounds.Y;
			}
			if (barBounds.Bottom > bounds.Bottom + 1)
			{
				barBounds.Height -= barBounds.Bottom - bounds.Bottom;
			}
			if (!(barBounds.Right >= bounds.X) || !(barBounds.Left <= bounds.Right))
			{
				continue;
			}
			if (barBounds.X < bounds.X)
			{
				barBounds.Width -= bounds.X - barBounds.X;
				barBounds.X = bounds.X;
			}
			else if (barBounds.Right > bounds.Right)
			{
				barBounds.Width -= barBounds.Right - bounds.Right;
			}
			// Bars clipped below roughly a third of their nominal width are dropped. For example,
			// barWidth 28 needs a clipped width of at least 8.
			if (!(barBounds.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			if (!isFlat)
			{
				FitCellContent(canvas, point, barBounds, baseline, valueAxis, bounds);
			}
			bool isBelow;
			if (barBounds.Y < baseline)
			{
				isBelow = true;
			}
			else if (pointValue == 0d)
			{
				isBelow = !valueAxis.FitToPage();
			}
			else
			{
				isBelow = false;
			}
			// Each row holds the series index, point index, unclipped rectangle, category axis and
			// below flag.
			rows.Add(new object[5] { seriesIndex, pointIndex, original, categoryAxis, isBelow });
		}
		return rows;
	}

	private static void ClipCell(Canvas canvas, CellViewport cell, RectangleF bounds)
	{
		cell.Fill().FillArea(bounds);
		if (!cell.Line.HasVisibleLine())
		{
			return;
		}
		// Height is forced to at least 1 so that a zero-height bar still gets an outline.
		if (bounds.Width > cell.Line.ComputeWidth() / 2f)
		{
			bounds.Width -= cell.Line.ComputeWidth() / 2f;
		}
		if (bounds.Height < 1f)
		{
			bounds.Height = 1f;
		}
		cell.Line.DrawRectangle(bounds);
	}
}
