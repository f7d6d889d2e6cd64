/*
 * Maps each sample of a series into pixel coordinates inside the plot area, using the category
 * axis for X and the value axis for Y. It can pass error-bar origins and lengths to two optional
 * error-bar objects. The points list keeps one entry per sample index, with null for skipped
 * samples. ClipPointsToRect relies on that alignment to draw symbols, and lines are then drawn
 * through the list. The method returns label entries only for samples that can render a label and
 * fall inside both axis ranges.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct PolylineBuilder
{
	internal static ArrayList BuildPolylines(Canvas canvas, ChartSeries2 series, Rectangle plotArea, float baseY, double crossValue, int pointCount)
	{
		PagePreview chart = series.Workbook();
		AxisKind axisKind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		if (axisKind == AxisKind.Secondary)
		{
			categoryAxis = chart.HorizontalBar();
			valueAxis = chart.RulerTopHost();
		}
		else
		{
			categoryAxis = chart.VerticalBar();
			valueAxis = chart.RulerLeftHost();
		}

		// On auto-scaled axes the bounds and the cross value pass through ToLog, so the arithmetic
		// below works in that transformed space.
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		crossValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(crossValue) : crossValue;
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		series.IsHidden();
		series.LineFormat();
		series.LabelFormat();
		series.CategoryLabels();
		series.ValueLabels();

		ArrayList result = new ArrayList();
		// This is pixels per category unit: a width of 400 over the range 0..8 gives 50 px.
		double step = plotArea.Width / (categoryMax - categoryMin);
		int count = pointCount;
		// In this case the loop count comes from the axis maximum, not pointCount. Between
		// categories the range widens by one: 400 / 9 is about 44.4 px.
		if (categoryAxis.isSelectable)
		{
			count = (int)categoryAxis.LeftMargin();
			if (categoryAxis.IsBetweenCategories())
			{
				step = plotArea.Width / (categoryMax - categoryMin + 1d);
			}
		}

		ArrayList points = new ArrayList();
		SampleCollection2 samples = series.Points();
		for (int x = 0; x < count; x++)
		{
			LayoutNode node = samples.GetSample(x);
			// Adding null instead of skipping keeps the list index equal to the sample index,
			// which ClipPointsToRect needs.
			if (node == null || node.GetIsExpanded() || node.GetIsDirty())
			{
				points.Add(null);
				continue;
			}

			// With step 50, scale factor 3 and categoryMin 1 this gives 100 px, and the
			// between-categories shift makes it 125.
			double posX = (float)step * (node.GetScaleFactor() - categoryMin);
			if (categoryAxis.IsBetweenCategories())
			{
				posX += (float)step / 2f;
			}

			// FitToPage measures from the right edge: with X 10 and width 400, 125 maps to 285
			// instead of 135.
			if (categoryAxis.FitToPage())
			{
				posX = plotArea.X + plotArea.Width - posX;
			}
			else
			{
				posX = plotArea.X + posX;
			}

			double posY = baseY;
			double value = node.GetWidthValue();
			// Gives the pixel distance from baseY: value 5 and cross 0 on range 0..10 with height
			// 200 gives 100 px.
			double offset = (value - crossValue) / (valueMax - valueMin) * plotArea.Height;
			ChartSeries4 xErrorBars = series.BorderFormat();
			PointF origin = new PointF((float)posX, baseY);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			// Custom reads per-index plus and minus values, using 0 past the end of either list.
			// FixedValue uses Weight for both, Percentage takes Weight percent of the absolute
			// category value, and any other kind leaves both at 0.
			if (xErrorBars != null)
			{
				switch (xErrorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = xErrorBars.Items().Count > x ? xErrorBars.ConvertToDouble(xErrorBars.Items()[x]) : 0d;
						minus = xErrorBars.Values().Count > x ? xErrorBars.ConvertToDouble(xErrorBars.Values()[x]) : 0d;
						break;
					case StepKind2.FixedValue:
						plus = xErrorBars.Weight();
						minus = plus;
						break;
					case StepKind2.Percentage:
						plus = xErrorBars.Weight() * Math.Abs(node.GetScaleFactor()) / 100d;
						minus = plus;
						break;
				}

				// The category range is scaled without the between-categories +1: plus 2 over
				// range 8 and width 400 gives 100 px.
				plusLength = (float)(plus / (categoryMax - categoryMin) * plotArea.Width);
				minusLength = (float)(minus / (categoryMax - categoryMin) * plotArea.Width);
				// Moves the origin by the same offset as the plotted point, so the bar is anchored
				// on it.
				if (valueAxis.FitToPage())
				{
					origin.Y += (float)offset;
				}
				else
				{
					origin.Y -= (float)offset;
				}

				xErrorBars.AddPoint(origin, plusLength, minusLength);
			}

			ChartSeries4 yErrorBars = series.FillFormat();
			plus = 0d;
			minus = 0d;
			plusLength = 0f;
			minusLength = 0f;
			if (yErrorBars != null)
			{
				switch (yErrorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = yErrorBars.Items().Count > x ? yErrorBars.ConvertToDouble(yErrorBars.Items()[x]) : 0d;
						minus = yErrorBars.Values().Count > x ? yErrorBars.ConvertToDouble(yErrorBars.Values()[x]) : 0d;
						break;
					case StepKind2.FixedValue:
						plus = yErrorBars.Weight();
						minus = plus;
						break;
					case StepKind2.Percentage:
						plus = yErrorBars.Weight() * Math.Abs(node.GetWidthValue()) / 100d;
						minus = plus;
						break;
				}

				plusLength = (float)plus / (float)(valueMax - valueMin) * plotArea.Height;
				minusLength = (float)minus / (float)(valueMax - valueMin) * plotArea.Height;
				// Recomputed from baseY, so an earlier shift applied by the first error-bar block
				// is not added twice.
				origin.Y = valueAxis.FitToPage() ? baseY + (float)offset : baseY - (float)offset;
				yErrorBars.AddPoint(origin, plusLength, minusLength);
			}

			// Screen Y grows downward, so subtracting places values above the cross value higher
			// up; FitToPage reverses this.
			if (valueAxis.FitToPage())
			{
				posY += offset;
			}
			else
			{
				posY -= offset;
			}

			PointF point = new PointF((float)posX, (float)posY);
			points.Add(point);
			DataLabelRenderer label = node.GetFooterElement();
			// On auto-scaled axes the range checks convert back through FromLog and round both
			// sides to these digit counts, so values differing only beyond them compare equal.
			int xDigits = categoryAxis.IsAutoScaled() ? RenderHelpers.CountSignificantDigits((double)node.GetCachedValue()) : 0;
			int yDigits = valueAxis.IsAutoScaled() ? RenderHelpers.CountSignificantDigits((double)node.GetTagObject()) : 0;
			bool outsideX = true;
			bool outsideY = true;
			if (categoryAxis.IsAutoScaled())
			{
				if (Math.Round(categoryAxis.FromLog(node.GetScaleFactor()), xDigits) <= Math.Round(categoryAxis.FromLog(categoryMax), xDigits)
					&& Math.Round(categoryAxis.FromLog(node.GetScaleFactor()), xDigits) >= Math.Round(categoryAxis.FromLog(categoryMin), xDigits))
				{
					outsideX = false;
				}
			}
			else if (node.GetScaleFactor() <= categoryMax && node.GetScaleFactor() >= categoryMin)
			{
				outsideX = false;
			}

			if (valueAxis.IsAutoScaled())
			{
				if (Math.Round(valueAxis.FromLog(node.GetWidthValue()), yDigits) <= Math.Round(valueAxis.FromLog(valueMax), yDigits)
					&& Math.Round(valueAxis.FromLog(node.GetWidthValue()), yDigits) >= Math.Round(valueAxis.FromLog(valueMin), yDigits))
				{
					outsideY = false;
				}
			}
			else if (node.GetWidthValue() <= valueMax && node.GetWidthValue() >= valueMin)
			{
				outsideY = false;
			}

			// Points are plotted whatever this check decides; only label entries are filtered.
			if (label.CanRender() && !outsideX && !outsideY)
			{
				result.Add(new object[] { series.SeriesIndex(), x, point, categoryAxis });
			}
		}

		ClipPointsToRect(canvas, series, points, plotArea);
		// Nulls count toward this total, so lines are requested whenever the list has at least two
		// entries.
		if (points.Count > 1)
		{
			BarChartLayout.DrawSeriesLines(canvas, series, points, plotArea);
		}

		return result;
	}

	internal static void ClipPointsToRect(Canvas canvas, ChartSeries2 series, IList points, Rectangle bounds)
	{
		bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		// Widening by one pixel accepts points on the edge: 10,10,400,200 becomes 9,9,402,202,
		// allowing X from 9 to 411.
		bounds.Inflate(1, 1);
		for (int i = 0; i < points.Count; i++)
		{
			object item = points[i];
			if (item == null)
			{
				continue;
			}

			// Looks up the sample by list position, which holds only because BuildPolylines adds
			// one entry per index.
			LayoutNode node = series.Points().GetSample(i);
			PointF pointF = (PointF)item;
			if (!(pointF.X < (float)bounds.X) && !(pointF.Y < (float)bounds.Y) && !(pointF.X > (float)bounds.Right) && !(pointF.Y > (float)bounds.Bottom) && node.GetSecondaryHandler().HasShape())
			{
				node.GetSecondaryHandler().DrawSymbol(pointF.X, pointF.Y);
			}
		}
	}
}
