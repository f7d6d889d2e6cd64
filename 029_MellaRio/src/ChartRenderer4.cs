/*
 * Fits trend curves to the series of a chart and draws them with their equation and R² labels.
 * RenderSeries runs first. For each visible entry of each series group it gathers (y, x) pairs
 * from the group's samples, fits the chosen model, and stores the coefficients with
 * SetColumnWidths and the R² with SetRatio. DrawVerticalLabels and DrawPointLabels read those
 * coefficients back and draw each trend as a straight segment, a sampled curve or a moving
 * average, with categories running across the width or, in the rotated variants, down the height.
 * The linear and curve drawers leave their last point in trendline.Origin, which RenderDataLabels
 * uses to anchor the label box, so labels must be rendered after the lines.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct ChartRenderer4
{
	/// <summary>
	/// Computes and stores the fit for every trend entry of every group; the drawing methods only
	/// read back what is stored here. Groups without entries are skipped before any axis lookup.
	/// </summary>
	internal static void RenderSeries(ChartView chart)
	{
		foreach (ChartSeriesGroup group in chart.GetDataSeries())
		{
			if (group.GetEntries().Count == 0)
			{
				continue;
			}
			ChartLayout axis;
			if (!group.IsSmooth())
			{
				axis = chart.GetXAxis();
			}
			else
			{
				axis = chart.GetYAxis();
			}
			for (int i = 0; i < group.GetEntries().Count; i++)
			{
				double[] yValues;
				double[] xValues;
				// Values are collected again for every entry because the Fit methods overwrite
				// both arrays in place, either by subtracting an intercept or by taking
				// logarithms. Reusing one pair of arrays would feed already transformed data into
				// the next entry's fit.
				CollectValues(group, axis, out yValues, out xValues);
				double rSquared = 0.0;
				PageView trendline = group.GetEntries().GetEntry(i);
				// A fit needs at least two usable points. Hidden entries and short series keep
				// whatever coefficients and ratio they already had.
				if (!trendline.GetViewOptions().IsVisible() || xValues.Length < 2 || yValues.Length < 2)
				{
					continue;
				}
				// IsModified() and GetOffsetY() are passed as the fixed-intercept flag and
				// intercept value to the exponential, linear and polynomial fits only; the
				// logarithmic and power fits always compute their own constant.
				switch (trendline.GetAlignment())
				{
					case TrendType.Exponential:
						trendline.SetColumnWidths(FitExponential(yValues, xValues, trendline.IsModified(), trendline.GetOffsetY(), out rSquared));
						break;
					case TrendType.Linear:
						trendline.SetColumnWidths(FitLinear(yValues, xValues, trendline.IsModified(), trendline.GetOffsetY(), out rSquared));
						break;
					case TrendType.Logarithmic:
						trendline.SetColumnWidths(FitLogarithmic(yValues, xValues, out rSquared));
						break;
					case TrendType.Polynomial:
						// GetRow() supplies the polynomial order, which FitPolynomial caps at one
						// less than the point count.
						trendline.SetColumnWidths(FitPolynomial(yValues, xValues, trendline.GetRow(), trendline.IsModified(), trendline.GetOffsetY(), out rSquared));
						break;
					case TrendType.Power:
						trendline.SetColumnWidths(FitPower(yValues, xValues, out rSquared));
						break;
				}
				// The ratio is stored even for a visible entry whose type has no case above, such
				// as MovingAverage, in which case it is 0.0.
				trendline.SetRatio(rSquared);
			}
		}
	}

	/// <summary>
	/// Draws every visible trend entry that has stored, NaN-free coefficients, with categories
	/// mapped across bounds.Width and values measured from baseline along the height. Exponential,
	/// logarithmic, polynomial and power trends share the sampled-curve drawer because each is
	/// evaluated point by point through EvaluateTrend. Nothing is drawn when
	/// DrawingUtils.IsDegenerate rejects the bounds.
	/// </summary>
	internal static void DrawVerticalLabels(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin)
	{
		if (DrawingUtils.IsDegenerate(bounds))
		{
			return;
		}
		for (int i = 0; i < group.GetEntries().Count; i++)
		{
			PageView trendline = group.GetEntries().GetEntry(i);
			// Moving-average entries do not use their coefficients for drawing, but they still
			// need a non-null, NaN-free array to pass this test.
			if (!trendline.GetViewOptions().IsVisible() || !HasValidCoefficients(trendline.GetColumnWidths()))
			{
				continue;
			}
			switch (trendline.GetAlignment())
			{
				case TrendType.Exponential:
				case TrendType.Logarithmic:
				case TrendType.Polynomial:
				case TrendType.Power:
					DrawCurveTrend(canvas, group, bounds, baseline, origin, trendline);
					break;
				case TrendType.Linear:
					DrawLinearTrend(canvas, group, bounds, baseline, origin, trendline);
					break;
				case TrendType.MovingAverage:
					DrawMovingAverage(canvas, group, bounds, baseline, origin, trendline);
					break;
			}
		}
	}

	/// <summary>
	/// A straight trend needs only its two end points. The fit is evaluated at the widened minimum
	/// and maximum X from GetXRange, both points are mapped to pixels, one segment is drawn, and
	/// the end point is recorded for label placement.
	/// </summary>
	private static void DrawLinearTrend(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, PageView trendline)
	{
		if (!trendline.GetViewOptions().IsVisible())
		{
			return;
		}
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		// Groups on the secondary layout measure against GetXAxis and GetTitleBox; all others use
		// GetYAxis and GetLegend. Every drawer in this file repeats the same pairing, so a change
		// to it has to be made in all six.
		if (layoutMode != AxisKind.Secondary)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		double minX;
		double maxX;
		GetXRange(group, trendline, out minX, out maxX);
		// When an axis reports IsUpdating(), its bounds and the origin are passed through
		// DrawingUtils.Log10Value, so pixel positions are computed from the transformed values.
		double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		origin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(origin) : origin;
		// TopMargin() acts as the category step unit, LeftMargin() as the upper bound and
		// BottomMargin() as the lower bound of the category axis.
		double unit = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		// On a time-scaled category axis the unit is replaced by the result of
		// CellRenderer3.AddUnits, applied to the axis's PaperSize() and TopMargin() with
		// ValueRange.Days.
		if (categoryAxis.PrimaryScale() == Orientation2.Time)
		{
			unit = CellRenderer3.AddUnits(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, group.GetChart().IsDirty());
		}
		double span;
		double startOffset;
		double endOffset;
		// When categories sit between tick marks, or while printing, the axis gains one extra unit
		// and every point moves half a unit along it. Example: categoryMin 1, categoryMax 5 and
		// unit 1 give span 5. minX 1 maps to offset 0.5 and maxX 5 to 4.5, so on a 500-pixel width
		// the line runs from pixel 50 to pixel 450.
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			span = categoryMax - categoryMin + unit;
			startOffset = minX - categoryMin + unit / 2.0;
			// unit - unit / 2.0 is half a unit, so the end point gets the same half-unit shift as
			// the start.
			endOffset = maxX - categoryMin + unit - unit / 2.0;
		}
		else
		{
			span = categoryMax - categoryMin;
			startOffset = minX - categoryMin;
			endOffset = maxX - categoryMin;
		}
		// Pixels per category unit, shared by both end points.
		double scale = bounds.Width / span;
		double startX = startOffset * scale;
		// FitToPage() on the category axis reverses direction: positions are measured leftward
		// from the right edge instead of rightward from the left edge.
		if (!categoryAxis.FitToPage())
		{
			startX = bounds.Left + startX;
		}
		else
		{
			startX = bounds.Right - startX;
		}
		double startY = baseline;
		// The trend value's distance from origin, as a fraction of the value range, scaled to the
		// height. Example: valueMin 0, valueMax 100, origin 0, a trend value of 25 and a 200-pixel
		// height give 50 pixels. Without FitToPage on the value axis, that point lands 50 pixels
		// above the baseline.
		double startDelta = (EvaluateTrend(trendline, minX) - origin) / (valueMax - valueMin) * bounds.Height;
		if (valueAxis.FitToPage())
		{
			startY += startDelta;
		}
		else
		{
			startY -= startDelta;
		}
		double endX = endOffset * scale;
		if (!categoryAxis.FitToPage())
		{
			endX = bounds.Left + endX;
		}
		else
		{
			endX = bounds.Right - endX;
		}
		double endY = baseline;
		double endDelta = (EvaluateTrend(trendline, maxX) - origin) / (valueMax - valueMin) * bounds.Height;
		if (valueAxis.FitToPage())
		{
			endY += endDelta;
		}
		else
		{
			endY -= endDelta;
		}
		LineStyleRenderer.DrawLineCoords(canvas, (float)startX, (float)startY, (float)endX, (float)endY, trendline.GetViewOptions());
		// RenderDataLabels anchors the label box at this point, so it has to be set before labels
		// are rendered.
		trendline.Origin = new PointF((float)endX, (float)endY);
	}

	/// <summary>
	/// Non-linear trends are drawn as a polyline sampled once per horizontal pixel. x starts at the
	/// larger of minX and categoryMin and advances by span / bounds.Width until it passes the
	/// smaller of maxX and categoryMax. Each sample goes through EvaluateTrend and the same value
	/// mapping as the linear drawer, and the resulting list is drawn smoothed.
	/// </summary>
	private static void DrawCurveTrend(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, PageView trendline)
	{
		if (!trendline.GetViewOptions().IsVisible())
		{
			return;
		}
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode != AxisKind.Secondary)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		origin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(origin) : origin;
		double minX;
		double maxX;
		GetXRange(group, trendline, out minX, out maxX);
		double unit = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.PrimaryScale() == Orientation2.Time)
		{
			unit = CellRenderer3.AddUnits(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, group.GetChart().IsDirty());
		}
		double span;
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			span = categoryMax - categoryMin + unit;
		}
		else
		{
			span = categoryMax - categoryMin;
		}
		ArrayList points = new ArrayList();
		// Example: a span of 5 over 500 pixels gives a step of 0.01 category units, so x running
		// from 1 to 5 yields about 400 samples.
		double step = span / bounds.Width;
		// Clamping to the axis bounds keeps the sampled curve inside the plot even when GetXRange
		// widened the range past them.
		double x = minX < categoryMin ? categoryMin : minX;
		double endX = maxX > categoryMax ? categoryMax : maxX;
		while (x <= endX)
		{
			double pointX;
			// This repeats the half-unit shift of the between-categories layout for every sample,
			// matching the offsets used by the linear drawer.
			if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
			{
				pointX = (x - categoryMin + unit / 2.0) * bounds.Width / span;
			}
			else
			{
				pointX = (x - categoryMin) * bounds.Width / span;
			}
			if (!categoryAxis.FitToPage())
			{
				pointX = bounds.Left + pointX;
			}
			else
			{
				pointX = bounds.Right - pointX;
			}
			double pointY = baseline;
			double delta = (EvaluateTrend(trendline, x) - origin) / (valueMax - valueMin) * bounds.Height;
			if (valueAxis.FitToPage())
			{
				pointY += delta;
			}
			else
			{
				pointY -= delta;
			}
			points.Add(new PointF((float)pointX, (float)pointY));
			x += step;
		}
		// true asks DrawPolyline for a smoothed curve rather than straight segments.
		DrawPolyline(canvas, points, trendline, true);
		// With no samples, for example when the clamped start lies beyond the clamped end, Origin
		// keeps its previous value.
		if (points.Count > 0)
		{
			trendline.Origin = (PointF)points[points.Count - 1];
		}
	}

	/// <summary>
	/// Draws a moving average of the samples' GetWidthValue() values. Each average is positioned at
	/// its sample's GetScaleFactor(), in the order returned by SortedByValue(). No fitted
	/// coefficients are evaluated here.
	/// </summary>
	private static void DrawMovingAverage(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, PageView trendline)
	{
		if (!trendline.GetViewOptions().IsVisible())
		{
			return;
		}
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode != AxisKind.Secondary)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		origin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(origin) : origin;
		double minX;
		double maxX;
		GetXRange(group, trendline, out minX, out maxX);
		double unit = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.PrimaryScale() == Orientation2.Time)
		{
			unit = CellRenderer3.AddUnits(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, group.GetChart().IsDirty());
		}
		double span;
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			span = categoryMax - categoryMin + unit;
		}
		else
		{
			span = categoryMax - categoryMin;
		}
		// Each point here comes from a real sample rather than a pixel step, so scale converts
		// that sample's X directly.
		double scale = bounds.Width / span;
		ArrayList points = new ArrayList();
		SampleCollection samples = group.GetSamples();
		ArrayList sorted = samples.SortedByValue();
		// Starting at index period - 1 gives every point a full window behind it. Example: a
		// period of 3 over 5 sorted samples produces points at indices 2, 3 and 4; a period larger
		// than the sample count produces none.
		for (int i = trendline.GetLevel() - 1; i < sorted.Count; i++)
		{
			ShapeElement point = (ShapeElement)sorted[i];
			double average;
			// A window in which every sample is null or pinned yields no point, so the line joins
			// its neighbours across the gap.
			if (IsAverageUndefined(i, trendline.GetLevel(), sorted, out average))
			{
				continue;
			}
			double pointX;
			if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
			{
				pointX = (point.GetScaleFactor() - categoryMin + unit / 2.0) * scale;
			}
			else
			{
				pointX = (point.GetScaleFactor() - categoryMin) * scale;
			}
			if (!categoryAxis.FitToPage())
			{
				pointX = bounds.Left + pointX;
			}
			else
			{
				pointX = bounds.Right - pointX;
			}
			double pointY = baseline;
			double delta = (average - origin) / (valueMax - valueMin) * bounds.Height;
			if (valueAxis.FitToPage())
			{
				pointY += delta;
			}
			else
			{
				pointY -= delta;
			}
			points.Add(new PointF((float)pointX, (float)pointY));
		}
		// Straight segments (false) are used for the averages, and this drawer does not update
		// trendline.Origin.
		DrawPolyline(canvas, points, trendline, false);
	}

	/// <summary>
	/// Rotated counterpart of DrawVerticalLabels. It selects entries the same way, but the category
	/// axis runs along bounds.Height and the trend value is measured horizontally from baseline.
	/// </summary>
	internal static void DrawPointLabels(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin)
	{
		if (DrawingUtils.IsDegenerate(bounds))
		{
			return;
		}
		for (int i = 0; i < group.GetEntries().Count; i++)
		{
			PageView trendline = group.GetEntries().GetEntry(i);
			if (!trendline.GetViewOptions().IsVisible() || !HasValidCoefficients(trendline.GetColumnWidths()))
			{
				continue;
			}
			switch (trendline.GetAlignment())
			{
				case TrendType.Exponential:
				case TrendType.Logarithmic:
				case TrendType.Polynomial:
				case TrendType.Power:
					DrawCurveTrendRotated(canvas, group, bounds, baseline, origin, trendline);
					break;
				case TrendType.Linear:
					DrawLinearTrendRotated(canvas, group, bounds, baseline, origin, trendline);
					break;
				case TrendType.MovingAverage:
					DrawMovingAverageRotated(canvas, group, bounds, baseline, origin, trendline);
					break;
			}
		}
	}

	/// <summary>
	/// Same two-point construction as DrawLinearTrend with the axes swapped: category offsets are
	/// scaled by bounds.Height and value deltas by bounds.Width.
	/// </summary>
	private static void DrawLinearTrendRotated(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, PageView trendline)
	{
		if (!trendline.GetViewOptions().IsVisible())
		{
			return;
		}
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode != AxisKind.Secondary)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		double minX;
		double maxX;
		GetXRange(group, trendline, out minX, out maxX);
		double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		origin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(origin) : origin;
		double unit = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.PrimaryScale() == Orientation2.Time)
		{
			unit = CellRenderer3.AddUnits(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, group.GetChart().IsDirty());
		}
		double span;
		double startOffset;
		double endOffset;
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			span = categoryMax - categoryMin + unit;
			startOffset = minX - categoryMin + unit / 2.0;
			endOffset = maxX - categoryMin + unit - unit / 2.0;
		}
		else
		{
			span = categoryMax - categoryMin;
			startOffset = minX - categoryMin;
			endOffset = maxX - categoryMin;
		}
		double scale = bounds.Height / span;
		double startY = startOffset * scale;
		// Here FitToPage() on the category axis measures down from the top edge; otherwise
		// positions rise from the bottom edge.
		if (categoryAxis.FitToPage())
		{
			startY = bounds.Top + startY;
		}
		else
		{
			startY = bounds.Bottom - startY;
		}
		double startX = baseline;
		double startDelta = (EvaluateTrend(trendline, minX) - origin) / (valueMax - valueMin) * bounds.Width;
		// The value direction is mirrored compared with the vertical layout: with FitToPage() the
		// delta moves left of baseline, otherwise right.
		if (valueAxis.FitToPage())
		{
			startX -= startDelta;
		}
		else
		{
			startX += startDelta;
		}
		double endY = endOffset * scale;
		if (categoryAxis.FitToPage())
		{
			endY = bounds.Top + endY;
		}
		else
		{
			endY = bounds.Bottom - endY;
		}
		double endX = baseline;
		double endDelta = (EvaluateTrend(trendline, maxX) - origin) / (valueMax - valueMin) * bounds.Width;
		if (valueAxis.FitToPage())
		{
			endX -= endDelta;
		}
		else
		{
			endX += endDelta;
		}
		LineStyleRenderer.DrawLineCoords(canvas, (float)startX, (float)startY, (float)endX, (float)endY, trendline.GetViewOptions());
		trendline.Origin = new PointF((float)endX, (float)endY);
	}

	/// <summary>
	/// Samples the trend once per vertical pixel, with step span / bounds.Height, over minX to maxX
	/// as returned by GetXRange, and draws a smoothed polyline. Category X maps to the vertical
	/// position and the evaluated value to a horizontal offset from baseline.
	/// </summary>
	private static void DrawCurveTrendRotated(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, PageView trendline)
	{
		if (!trendline.GetViewOptions().IsVisible())
		{
			return;
		}
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode != AxisKind.Secondary)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		origin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(origin) : origin;
		double minX;
		double maxX;
		GetXRange(group, trendline, out minX, out maxX);
		double unit = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.PrimaryScale() == Orientation2.Time)
		{
			unit = CellRenderer3.AddUnits(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, group.GetChart().IsDirty());
		}
		double span;
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			span = categoryMax - categoryMin + unit;
		}
		else
		{
			span = categoryMax - categoryMin;
		}
		ArrayList points = new ArrayList();
		double step = span / bounds.Height;
		double x = minX;
		while (x <= maxX)
		{
			double pointY;
			if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
			{
				pointY = (x - categoryMin + unit / 2.0) * bounds.Height / span;
			}
			else
			{
				pointY = (x - categoryMin) * bounds.Height / span;
			}
			if (categoryAxis.FitToPage())
			{
				pointY = bounds.Top + pointY;
			}
			else
			{
				pointY = bounds.Bottom - pointY;
			}
			double pointX = baseline;
			double delta = (EvaluateTrend(trendline, x) - origin) / (valueMax - valueMin) * bounds.Width;
			if (valueAxis.FitToPage())
			{
				pointX -= delta;
			}
			else
			{
				pointX += delta;
			}
			points.Add(new PointF((float)pointX, (float)pointY));
			x += step;
		}
		DrawPolyline(canvas, points, trendline, true);
		if (points.Count > 0)
		{
			// The last sample becomes the label anchor for RenderDataLabels.
			trendline.Origin = (PointF)points[points.Count - 1];
		}
	}

	/// <summary>
	/// Rotated moving average: sample X positions run along the height and averages are offset
	/// horizontally from baseline. The window rules are the same as in DrawMovingAverage.
	/// </summary>
	private static void DrawMovingAverageRotated(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float baseline, double origin, PageView trendline)
	{
		if (!trendline.GetViewOptions().IsVisible())
		{
			return;
		}
		ChartView chart = group.GetChart();
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode != AxisKind.Secondary)
		{
			categoryAxis = chart.GetYAxis();
			valueAxis = chart.GetLegend();
		}
		else
		{
			categoryAxis = chart.GetXAxis();
			valueAxis = chart.GetTitleBox();
		}
		double valueMin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		origin = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(origin) : origin;
		double minX;
		double maxX;
		GetXRange(group, trendline, out minX, out maxX);
		double unit = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsUpdating() ? DrawingUtils.Log10Value(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.PrimaryScale() == Orientation2.Time)
		{
			unit = CellRenderer3.AddUnits(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, group.GetChart().IsDirty());
		}
		double span;
		if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
		{
			span = categoryMax - categoryMin + unit;
		}
		else
		{
			span = categoryMax - categoryMin;
		}
		double scale = bounds.Height / span;
		ArrayList points = new ArrayList();
		SampleCollection samples = group.GetSamples();
		ArrayList sorted = samples.SortedByValue();
		for (int i = trendline.GetLevel() - 1; i < sorted.Count; i++)
		{
			ShapeElement point = (ShapeElement)sorted[i];
			double average;
			if (IsAverageUndefined(i, trendline.GetLevel(), sorted, out average))
			{
				continue;
			}
			double pointY;
			if (categoryAxis.IsBetweenCategories() || chart.IsPrinting())
			{
				pointY = (point.GetScaleFactor() - categoryMin + unit / 2.0) * scale;
			}
			else
			{
				pointY = (point.GetScaleFactor() - categoryMin) * scale;
			}
			if (categoryAxis.FitToPage())
			{
				pointY = bounds.Top + pointY;
			}
			else
			{
				pointY = bounds.Bottom - pointY;
			}
			double pointX = baseline;
			double delta = (average - origin) / (valueMax - valueMin) * bounds.Width;
			if (valueAxis.FitToPage())
			{
				pointX -= delta;
			}
			else
			{
				pointX += delta;
			}
			points.Add(new PointF((float)pointX, (float)pointY));
		}
		DrawPolyline(canvas, points, trendline, false);
	}

	/// <summary>
	/// Averages the window of period samples that ends at index, leaving out null and pinned
	/// samples and dividing only by the number actually used. It returns true, with average 0, only
	/// when every sample in the window was left out. Example: period 3 over the values 2, pinned, 6
	/// gives a sum of 8 from 2 samples, so the average is 4. Callers must pass index &gt;= period -
	/// 1 so that the window does not start before the list.
	/// </summary>
	private static bool IsAverageUndefined(int index, int period, ArrayList points, out double average)
	{
		double sum = 0.0;
		int skipped = 0;
		for (int i = index - period + 1; i <= index; i++)
		{
			ShapeElement point = (ShapeElement)points[i];
			if (point == null || point.GetIsPinned())
			{
				skipped++;
			}
			else
			{
				sum += point.GetWidthValue();
			}
		}
		if (period != skipped)
		{
			average = sum / (period - skipped);
			return false;
		}
		average = 0.0;
		return true;
	}

	/// <summary>
	/// Evaluates the stored fit at x in the coefficient order the Fit methods produce. Linear is c0
	/// * x + c1, exponential is c1 * e^(c0 * x), logarithmic is c0 * ln x + c1, and power is c1 *
	/// x^c0. Types without a formula, such as MovingAverage, give 0.
	/// </summary>
	private static double EvaluateTrend(PageView trendline, double x)
	{
		double[] coefficients = trendline.GetColumnWidths();
		switch (trendline.GetAlignment())
		{
			case TrendType.Exponential:
				return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
			case TrendType.Linear:
				return coefficients[0] * x + coefficients[1];
			case TrendType.Logarithmic:
				return coefficients[0] * Math.Log(x) + coefficients[1];
			case TrendType.Polynomial:
				// Polynomial coefficients are read from the highest power down to the constant.
				// Example: [2, 3, 1] at x = 2 gives 2*4 + 3*2 + 1 = 15.
				double sum = 0.0;
				for (int i = 0; i < coefficients.Length; i++)
				{
					sum += coefficients[i] * Math.Pow(x, (coefficients.Length - 1 - i));
				}
				return sum;
			case TrendType.Power:
				return coefficients[1] * Math.Pow(x, coefficients[0]);
			default:
				return 0.0;
		}
	}

	/// <summary>
	/// Copies the point list into an array because the canvas calls take PointF[]. Fewer than two
	/// points draw nothing. The dashed pen comes from the trend's view options and is disposed
	/// after the single draw call.
	/// </summary>
	internal static void DrawPolyline(Canvas canvas, IList points, PageView trendline, bool smooth)
	{
		PointF[] array = new PointF[points.Count];
		points.CopyTo(array, 0);
		if (array.Length <= 1)
		{
			return;
		}
		using (Pen pen = LineStyleRenderer.CreateDashedPen(trendline.GetViewOptions()))
		{
			if (smooth)
			{
				canvas.DrawCurve(pen, array);
			}
			else
			{
				canvas.DrawLines(pen, array);
			}
		}
	}

	/// <summary>
	/// Builds parallel arrays of y (GetWidthValue) and x (GetScaleFactor) from the group's samples.
	/// The first pass counts the samples that are not null, pinned or dirty, so the arrays can be
	/// sized exactly. The second pass applies the same test to fill them, so the two conditions
	/// must stay identical or the fill would overrun or leave trailing zeros.
	/// </summary>
	private static void CollectValues(ChartSeriesGroup group, ChartLayout axis, out double[] yValues, out double[] xValues)
	{
		int count = group.GetSamples().Count;
		for (int i = 0; i < group.GetSamples().Count; i++)
		{
			ShapeElement point = group.GetSamples().GetSample(i);
			if (point == null || point.GetIsPinned() || point.GetIsDirty())
			{
				count--;
			}
		}
		yValues = new double[count];
		xValues = new double[count];
		int index = 0;
		for (int i = 0; i < group.GetSamples().Count; i++)
		{
			ShapeElement point = group.GetSamples().GetSample(i);
			if (point == null || point.GetIsPinned() || point.GetIsDirty())
			{
				continue;
			}
			yValues[index] = point.GetWidthValue();
			xValues[index] = point.GetScaleFactor();
			index++;
		}
	}

	/// <summary>
	/// Finds the smallest and largest X among samples that are neither null nor dirty; pinned
	/// samples count here, unlike in CollectValues. The range falls back to 0..0 when no sample
	/// qualifies, and is then widened by subtracting GetZoom() from the minimum and adding
	/// GetOffsetX() to the maximum. Example: X values 2, 7 and 4 with GetZoom() 1 and GetOffsetX()
	/// 3 give the range 1..10.
	/// </summary>
	private static void GetXRange(ChartSeriesGroup group, PageView trendline, out double minX, out double maxX)
	{
		// These starting values never reach the caller: the first qualifying sample replaces both,
		// and with no qualifying sample the fallback below does.
		minX = 2147483647.0;
		maxX = -2147483648.0;
		SampleCollection samples = group.GetSamples();
		bool first = true;
		for (int i = 0; i < samples.Count; i++)
		{
			if (samples.PointAt(i) == null || samples.PointAt(i).GetIsDirty())
			{
				continue;
			}
			double x = samples.PointAt(i).GetScaleFactor();
			if (first)
			{
				minX = x;
				maxX = x;
				first = false;
			}
			if (x < minX)
			{
				minX = x;
			}
			if (x > maxX)
			{
				maxX = x;
			}
		}
		if (first)
		{
			minX = 0.0;
			maxX = 0.0;
		}
		minX -= trendline.GetZoom();
		maxX += trendline.GetOffsetX();
	}

	/// <summary>
	/// Rejects a missing coefficient array or one containing NaN, as the fits produce when a
	/// logarithm is taken of a negative value.
	/// </summary>
	private static bool HasValidCoefficients(double[] coefficients)
	{
		if (coefficients == null)
		{
			return false;
		}
		for (int i = 0; i < coefficients.Length; i++)
		{
			if (double.IsNaN(coefficients[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Fits y = c0 * x + c1 by giving NumericHelpers one single-column regressor row per point. The
	/// first row of the returned table holds the coefficients, and the first cell of its third row
	/// holds the R². With hasIntercept, intercept is subtracted from every y before
	/// ComputeClusterStatistics is called, and the last coefficient is then replaced by intercept
	/// so that evaluation adds it back.
	/// </summary>
	private static double[] FitLinear(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
	{
		double[][] columns = new double[yValues.Length][];
		for (int i = 0; i < yValues.Length; i++)
		{
			columns[i] = new double[] { xValues[i] };
		}
		object[][] statistics;
		if (!hasIntercept)
		{
			statistics = NumericHelpers.ComputeStatisticsTable(yValues, columns);
		}
		else
		{
			// This writes into the caller's yValues array.
			for (int i = 0; i < yValues.Length; i++)
			{
				yValues[i] = yValues[i] - intercept;
			}
			statistics = NumericHelpers.ComputeClusterStatistics(yValues, columns);
		}
		double[] coefficients = new double[statistics[0].Length];
		for (int i = 0; i < coefficients.Length; i++)
		{
			coefficients[i] = (double)statistics[0][i];
			if (i == coefficients.Length - 1 && hasIntercept)
			{
				coefficients[i] = intercept;
			}
		}
		rSquared = (double)statistics[2][0];
		return coefficients;
	}

	/// <summary>
	/// Builds the powers x, x^2, ..., x^order of each point as regressors and fits them the same
	/// way as FitLinear, including the fixed-intercept path. Example: order 4 with 3 points is
	/// reduced to order 2, giving the rows [x, x^2].
	/// </summary>
	private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool hasIntercept, double intercept, out double rSquared)
	{
		double[][] columns = new double[xValues.Length][];
		if (order > xValues.Length - 1)
		{
			order = xValues.Length - 1;
		}
		for (int i = 0; i < xValues.Length; i++)
		{
			// Each power is built from the previous one by a single multiplication, so column j
			// holds x^(j+1).
			columns[i] = new double[order];
			columns[i][0] = xValues[i];
			for (int j = 1; j < order; j++)
			{
				columns[i][j] = xValues[i] * columns[i][j - 1];
			}
		}
		object[][] statistics;
		if (!hasIntercept)
		{
			statistics = NumericHelpers.ComputeStatisticsTable(yValues, columns);
		}
		else
		{
			for (int i = 0; i < yValues.Length; i++)
			{
				yValues[i] = yValues[i] - intercept;
			}
			statistics = NumericHelpers.ComputeClusterStatistics(yValues, columns);
		}
		double[] coefficients = new double[statistics[0].Length];
		for (int i = 0; i < coefficients.Length; i++)
		{
			coefficients[i] = (double)statistics[0][i];
			if (i == coefficients.Length - 1 && hasIntercept)
			{
				coefficients[i] = intercept;
			}
		}
		rSquared = (double)statistics[2][0];
		return coefficients;
	}

	/// <summary>
	/// Fits y = a * x^b as a straight line in log-log space, ln y = b * ln x + ln a. The linear
	/// slope is b, and the linear constant is exponentiated back to a, giving [b, a] as
	/// EvaluateTrend expects. Both input arrays are replaced by their logarithms in place; a zero
	/// or negative value yields an infinite or NaN logarithm.
	/// </summary>
	private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
	{
		for (int i = 0; i < yValues.Length; i++)
		{
			yValues[i] = Math.Log(yValues[i]);
			xValues[i] = Math.Log(xValues[i]);
		}
		double[] coefficients = FitLinear(yValues, xValues, false, 0.0, out rSquared);
		coefficients[1] = Math.Exp(coefficients[1]);
		return coefficients;
	}

	/// <summary>
	/// Fits y = c0 * ln x + c1 by replacing every x with ln x in place and running an ordinary
	/// linear fit; y is left unchanged.
	/// </summary>
	private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
	{
		for (int i = 0; i < yValues.Length; i++)
		{
			xValues[i] = Math.Log(xValues[i]);
		}
		return FitLinear(yValues, xValues, false, 0.0, out rSquared);
	}

	/// <summary>
	/// Fits y = a * e^(b x) as the line ln y = b x + ln a. With a fixed intercept the line is
	/// forced through ln(intercept), and the stored constant is afterwards set to intercept itself
	/// rather than its logarithm. Example: points on y = 2e^(0.5x) give a line fit of [0.5, ln 2],
	/// which becomes [0.5, 2].
	/// </summary>
	private static double[] FitExponential(double[] yValues, double[] xValues, bool hasIntercept, double intercept, out double rSquared)
	{
		for (int i = 0; i < yValues.Length; i++)
		{
			yValues[i] = Math.Log(yValues[i]);
		}
		double logIntercept = 0.0;
		if (hasIntercept)
		{
			logIntercept = Math.Log(intercept);
		}
		double[] coefficients = FitLinear(yValues, xValues, hasIntercept, logIntercept, out rSquared);
		if (!hasIntercept)
		{
			coefficients[1] = Math.Exp(coefficients[1]);
		}
		else
		{
			coefficients[1] = intercept;
		}
		return coefficients;
	}

	/// <summary>
	/// Draws the label of each visible, validly fitted trend entry, anchored at the
	/// trendline.Origin left by the line drawers. A caption on the renderer takes over completely:
	/// it is drawn as rich text when the overlay has entries, or as plain framed text when it is
	/// non-empty. Otherwise the equation (when GetIsEnabled()) and the R² line (when GetHidden())
	/// are assembled from string parts, measured, framed and drawn.
	/// </summary>
	internal static void RenderDataLabels(Canvas canvas, ChartSeriesGroup group)
	{
		// Bar-type groups put the label centred 10 pixels below the anchor. Every other type puts
		// it 8 pixels to the left of the anchor, centred vertically on it.
		bool belowPoint = false;
		if (group.GetBaseType() == PatternKind2.Bar || group.GetBaseType() == PatternKind2.BarStacked || group.GetBaseType() == PatternKind2.BarStacked100)
		{
			belowPoint = true;
		}
		for (int index = 0; index < group.GetEntries().Count; index++)
		{
			PageView trendline = group.GetEntries().GetEntry(index);
			if (!trendline.GetViewOptions().IsVisible() || !HasValidCoefficients(trendline.GetColumnWidths()))
			{
				continue;
			}
			string text = null;
			if (trendline.GetRenderer().GetCaption() != null)
			{
				text = trendline.GetRenderer().GetCaption();
				if (trendline.GetRenderer().HasEntries())
				{
					PageOverlay richOverlay = trendline.GetRenderer();
					Size boxSize = new Size(richOverlay.GetDocument().ComputeWidth(), richOverlay.GetDocument().ComputeHeight());
					// Example: anchor (300, 120) and a 100x40 box give a rectangle at (192, 100)
					// for the left placement, or at (250, 130) below a bar point.
					Rectangle box = new Rectangle((int)trendline.Origin.X - boxSize.Width - 8, (int)trendline.Origin.Y - boxSize.Height / 2, boxSize.Width, boxSize.Height);
					if (belowPoint)
					{
						box = new Rectangle((int)trendline.Origin.X - boxSize.Width / 2, (int)trendline.Origin.Y + 10, boxSize.Width, boxSize.Height);
					}
					richOverlay.GetDocument().currentBounds = box;
					richOverlay.GetDocument().Layout();
					// The width is taken from ComputeWidth() again after Layout(), while the
					// position and height come from currentBounds as Layout() left them.
					RectangleF richBounds = new RectangleF((float)richOverlay.GetDocument().currentBounds.X, (float)richOverlay.GetDocument().currentBounds.Y, (float)richOverlay.GetDocument().ComputeWidth(), (float)richOverlay.GetDocument().currentBounds.Height);
					DrawRichText(canvas, richBounds, richOverlay);
				}
				else if (text != "")
				{
					PageOverlay textOverlay = trendline.GetRenderer();
					// The workbook's width and height form the page size passed to the rotated
					// text measurement.
					SizeF pageSize = new SizeF((float)trendline.GetWorkbook().GetWidth(), (float)trendline.GetWorkbook().get_Height());
					Size textSize = TextMeasure.MeasureRotatedSize(canvas, text, textOverlay.GetIndex(), textOverlay.GetDocument().CellFont(), pageSize, textOverlay.GetHorizontalAlign(), textOverlay.GetVerticalAlign());
					Rectangle textRect = new Rectangle((int)trendline.Origin.X - textSize.Width - 8, (int)trendline.Origin.Y - textSize.Height / 2, textSize.Width, textSize.Height);
					if (belowPoint)
					{
						textRect = new Rectangle((int)trendline.Origin.X - textSize.Width / 2, (int)trendline.Origin.Y + 10, textSize.Width, textSize.Height);
					}
					textOverlay.GetDocument().Bounds(textRect);
					textOverlay.GetDocument().Layout();
					RectangleF textBounds = new RectangleF((float)textOverlay.GetDocument().currentBounds.X, (float)textOverlay.GetDocument().currentBounds.Y, (float)textOverlay.GetDocument().currentBounds.Width, (float)textOverlay.GetDocument().currentBounds.Height);
					// The box is clipped to the page before the frame is drawn, and the frame is
					// padded by 4 pixels vertically only.
					CellRenderer2.ClipToPage(ref textBounds, trendline.GetWorkbook());
					RectangleF textFrame = textBounds;
					textFrame.Inflate(0f, 4f);
					BrushFactory3.FillRectangle(canvas, textFrame, textOverlay.GetDocument().GetTextFlow());
					LineStyleRenderer.DrawRectangleOutline(canvas, textFrame, textOverlay.GetDocument().GetFormatSettings());
					CellRenderer2.DrawCellText(canvas, textOverlay, Rectangle.Round(textBounds), text, textOverlay.GetIndex(), textOverlay.GetDocument().CellFont(), textOverlay.GetDocument().FontColor(), textOverlay.GetHorizontalAlign(), textOverlay.GetVerticalAlign());
				}
				// Any caption, even an empty one, ends processing of this entry. The generated
				// equation and R² are built only when GetCaption() returns null.
				continue;
			}
			ArrayList equationParts = new ArrayList();
			ArrayList rSquaredParts = new ArrayList();
			// Each case appends string pieces to equationParts. A single part is drawn as one
			// string; with several parts, the second is drawn raised in the small font between the
			// first and any third.
			if (trendline.GetIsEnabled())
			{
				double[] coefficients = trendline.GetColumnWidths();
				string[] formatted = FormatCoefficients(group.GetChart(), trendline.GetColumnWidths(), trendline);
				switch (trendline.GetAlignment())
				{
					// The exponential constant c1 and the rate c0 go into separate parts, so that
					// c0 is the one drawn in the raised small font.
					case TrendType.Exponential:
						text = RecordTableEnumerator.DecodeString("", 3);
						if (coefficients[1] < 0.0)
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						// A coefficient whose magnitude is exactly 1 is left out of the text; only
						// its sign piece and the surrounding literal are added.
						if (Math.Abs(coefficients[1]) != 1.0)
						{
							text = text + formatted[1] + RecordTableEnumerator.DecodeString("", 3);
						}
						else
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						equationParts.Add(text);
						text = "";
						if (coefficients[0] < 0.0)
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						if (Math.Abs(coefficients[0]) != 1.0)
						{
							text = text + formatted[0] + RecordTableEnumerator.DecodeString("", 3);
						}
						else
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						equationParts.Add(text);
						break;
					case TrendType.Linear:
						text = RecordTableEnumerator.DecodeString("", 3);
						if (coefficients[0] < 0.0)
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						if (Math.Abs(coefficients[0]) != 1.0)
						{
							text = text + formatted[0] + RecordTableEnumerator.DecodeString("", 3);
						}
						else
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						// A zero constant term is omitted entirely; otherwise a sign piece chosen
						// by its sign comes before the formatted value.
						if (coefficients[1] != 0.0)
						{
							if (coefficients[1] > 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							else if (coefficients[1] < 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							text += formatted[1];
						}
						equationParts.Add(text);
						break;
					case TrendType.Logarithmic:
						text = RecordTableEnumerator.DecodeString("", 3);
						if (coefficients[0] < 0.0)
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						if (Math.Abs(coefficients[0]) != 1.0)
						{
							text = text + formatted[0] + RecordTableEnumerator.DecodeString("", 3);
						}
						else
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						if (coefficients[1] != 0.0)
						{
							if (coefficients[1] > 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							else if (coefficients[1] < 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							text += formatted[1];
							equationParts.Add(text);
						}
						break;
					case TrendType.Polynomial:
						text = RecordTableEnumerator.DecodeString("", 3);
						// A zero leading coefficient drops the first two parts, so the polynomial
						// is then drawn as a single string.
						if (coefficients[0] != 0.0)
						{
							if (coefficients[0] < 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							if (Math.Abs(coefficients[0]) != 1.0)
							{
								text = text + formatted[0] + RecordTableEnumerator.DecodeString("", 3);
							}
							else
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							equationParts.Add(text);
							equationParts.Add(RecordTableEnumerator.DecodeString("", 3));
						}
						text = "";
						if (coefficients[1] != 0.0)
						{
							if (coefficients[1] < 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							else
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							if (Math.Abs(coefficients[1]) != 1.0)
							{
								text = text + formatted[1] + RecordTableEnumerator.DecodeString("", 3);
							}
							else
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
						}
						// The polynomial label reads only the first three coefficients.
						if (coefficients[2] != 0.0)
						{
							if (coefficients[2] > 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							else if (coefficients[2] < 0.0)
							{
								text += RecordTableEnumerator.DecodeString("", 3);
							}
							text += formatted[2];
						}
						equationParts.Add(text);
						break;
					// Power fits keep the constant c1 in the base part and put the exponent c0 in
					// the second, small-font part. The exponent is printed even when its magnitude
					// is 1.
					case TrendType.Power:
						text = RecordTableEnumerator.DecodeString("", 3);
						if (coefficients[1] < 0.0)
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						if (Math.Abs(coefficients[1]) != 1.0)
						{
							text = text + formatted[1] + RecordTableEnumerator.DecodeString("", 3);
						}
						else
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						equationParts.Add(text);
						text = "";
						if (coefficients[0] < 0.0)
						{
							text += RecordTableEnumerator.DecodeString("", 3);
						}
						text += formatted[0];
						equationParts.Add(text);
						break;
				}
			}
			// The R² line always has three parts: two literal pieces followed by the formatted
			// ratio that RenderSeries stored.
			if (trendline.GetHidden())
			{
				text = "";
				text += RecordTableEnumerator.DecodeString("", 3);
				rSquaredParts.Add(text);
				rSquaredParts.Add(RecordTableEnumerator.DecodeString("", 3));
				bool useGeneral = true;
				string format = RecordTableEnumerator.DecodeString("", 3);
				// A non-empty separator on the renderer is used as the number format. The
				// exception is "frequency" in any letter case, which falls back to the default
				// format and the zero-trimming path.
				if (trendline.GetRenderer().GetSeparator() != "")
				{
					format = trendline.GetRenderer().GetSeparator();
					useGeneral = false;
					if (format.ToLower().Equals("frequency"))
					{
						format = RecordTableEnumerator.DecodeString("", 3);
						useGeneral = true;
					}
				}
				text = RecordTableEnumerator.DecodeString("", 3);
				string value = NumberFormatter.FormatWithContext(group.GetChart().RendererHost(), trendline.GetRatio(), format);
				if (useGeneral)
				{
					// Non-zero results lose their trailing zeros, so 0.98500 becomes 0.985. A
					// result that formats as zero is formatted again with another format string.
					// When that output contains an 'E' exponent, the mantissa is trimmed and the
					// exponent text is appended after a literal piece.
					if (double.Parse(value) != 0.0)
					{
						value = TrimTrailingZeros(value);
					}
					else
					{
						double ratio = trendline.GetRatio();
						value = ratio.ToString(RecordTableEnumerator.DecodeString("", 3));
						string[] parts = value.Split('E');
						if (parts.Length > 1)
						{
							value = TrimTrailingZeros(parts[0]) + RecordTableEnumerator.DecodeString("", 3);
							for (int k = 1; k < parts.Length; k++)
							{
								value += parts[k];
							}
						}
					}
				}
				text += value;
				rSquaredParts.Add(text);
			}
			string equation = "";
			for (int k = 0; k < equationParts.Count; k++)
			{
				equation += (string)equationParts[k];
			}
			string rSquaredText = "";
			for (int k = 0; k < rSquaredParts.Count; k++)
			{
				rSquaredText += (string)rSquaredParts[k];
			}
			// With neither equation nor R² text there is no label to draw for this entry.
			if (equation == "" && rSquaredText == "")
			{
				continue;
			}
			PageOverlay overlay = trendline.GetRenderer();
			// Raised parts are drawn at 70% of the document view's font size.
			Font smallFont = new Font(overlay.GetDocumentView().GetFont().FontFamily, overlay.GetDocumentView().GetFont().Size * 0.7f);
			SizeF equationSize = new SizeF(0f, 0f);
			if (equationParts.Count > 0)
			{
				// A single part is measured whole. With several parts, the first sets the height,
				// and the widths of the small-font second part and any third part are added to the
				// total width.
				if (equationParts.Count == 1)
				{
					equationSize = TextMeasure.MeasureUnwrappedText(canvas, equation, overlay.GetDocumentView().GetFont());
				}
				else
				{
					SizeF firstSize = TextMeasure.MeasureUnwrappedText(canvas, (string)equationParts[0], overlay.GetDocumentView().GetFont());
					equationSize.Width += firstSize.Width;
					equationSize.Height += firstSize.Height;
					SizeF secondSize = TextMeasure.MeasureUnwrappedText(canvas, (string)equationParts[1], smallFont);
					equationSize.Width += secondSize.Width;
					if (equationParts.Count > 2)
					{
						SizeF thirdSize = TextMeasure.MeasureUnwrappedText(canvas, (string)equationParts[2], overlay.GetDocumentView().GetFont());
						equationSize.Width += thirdSize.Width;
					}
				}
			}
			SizeF rSquaredSize = new SizeF(0f, 0f);
			if (rSquaredParts.Count > 0)
			{
				SizeF firstSize = TextMeasure.MeasureUnwrappedText(canvas, (string)rSquaredParts[0], overlay.GetDocumentView().GetFont());
				rSquaredSize.Width += firstSize.Width;
				rSquaredSize.Height += firstSize.Height;
				SizeF secondSize = TextMeasure.MeasureUnwrappedText(canvas, (string)rSquaredParts[1], smallFont);
				rSquaredSize.Width += secondSize.Width;
				SizeF thirdSize = TextMeasure.MeasureUnwrappedText(canvas, (string)rSquaredParts[2], overlay.GetDocumentView().GetFont());
				rSquaredSize.Width += thirdSize.Width;
			}
			// A quarter of the line height is the vertical shift between the base and raised
			// parts. The box grows by that amount so that the shifted text still fits.
			float equationShift = equationSize.Height / 4f;
			if (equationParts.Count > 1)
			{
				equationSize.Height += equationShift;
			}
			float rSquaredShift = rSquaredSize.Height / 4f;
			if (equationParts.Count > 1)
			{
				rSquaredSize.Height += rSquaredShift;
			}
			// The equation sits above the R² line, so the box is as wide as the wider line and as
			// tall as both lines together.
			float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
			float height = equationSize.Height + rSquaredSize.Height;
			RectangleF labelBounds = new RectangleF(trendline.Origin.X - width - 8f, trendline.Origin.Y - height / 2f, width, height);
			if (belowPoint)
			{
				labelBounds = new RectangleF(trendline.Origin.X - width / 2f, trendline.Origin.Y + 10f, width, height);
			}
			overlay.GetDocument().Bounds(Rectangle.Round(labelBounds));
			overlay.GetDocument().Layout();
			RectangleF contentBounds = GraphicsUtilities.ToRectangleF(GraphicsUtilities.CloneRectangle(overlay.GetDocument().currentBounds));
			CellRenderer2.ClipToPage(ref contentBounds, trendline.GetWorkbook());
			RectangleF frame = GraphicsUtilities.CloneRectangleF(contentBounds);
			// The frame adds 2 pixels of horizontal and 4 pixels of vertical padding around the
			// clipped content.
			frame.Inflate(2f, 4f);
			BrushFactory3.FillRectangle(canvas, frame, overlay.GetDocument().GetTextFlow());
			LineStyleRenderer.DrawRectangleOutline(canvas, frame, overlay.GetDocument().GetFormatSettings());
			PointF position = contentBounds.Location;
			float equationIndent = 0f;
			float rSquaredIndent = 0f;
			// The narrower line is indented by half the width difference, which centres it under
			// or over the wider one. Example: widths of 120 and 80 indent the shorter line by 20.
			if (!(equationSize.Width > rSquaredSize.Width))
			{
				equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
			}
			else
			{
				rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
			}
			if (equationParts.Count > 0)
			{
				if (equationParts.Count == 1)
				{
					canvas.DrawString(equation, overlay.GetDocument().CellFont(), new SolidBrush(overlay.GetDocument().FontColor()), position);
				}
				else
				{
					// The base part is drawn lowered by the shift. The second part goes back up to
					// the top line in the small font, and any third part is lowered again after
					// it.
					position.X += equationIndent;
					position.Y += equationShift;
					string basePart = (string)equationParts[0];
					canvas.DrawString(basePart, overlay.GetDocument().CellFont(), new SolidBrush(overlay.GetDocument().FontColor()), position);
					SizeF baseSize = TextMeasure.MeasureUnwrappedText(canvas, basePart, overlay.GetDocument().CellFont());
					position.X += baseSize.Width;
					position.Y -= equationShift;
					string exponentPart = (string)equationParts[1];
					canvas.DrawString(exponentPart, smallFont, new SolidBrush(overlay.GetDocument().FontColor()), position);
					if (equationParts.Count > 2)
					{
						SizeF exponentSize = TextMeasure.MeasureUnwrappedText(canvas, exponentPart, smallFont);
						position.X += exponentSize.Width;
						position.Y += equationShift;
						string restPart = (string)equationParts[2];
						canvas.DrawString(restPart, overlay.GetDocument().CellFont(), new SolidBrush(overlay.GetDocument().FontColor()), position);
					}
				}
			}
			if (rSquaredParts.Count > 0)
			{
				// The R² line starts at the left of the content box, directly below the equation's
				// measured height, and uses the same lowered-base and raised-part pattern.
				position.X = contentBounds.X;
				position.Y = contentBounds.Y + equationSize.Height;
				position.X += rSquaredIndent;
				position.Y += rSquaredShift;
				string basePart = (string)rSquaredParts[0];
				canvas.DrawString(basePart, overlay.GetDocument().CellFont(), new SolidBrush(overlay.GetDocument().FontColor()), position);
				SizeF baseSize = TextMeasure.MeasureUnwrappedText(canvas, basePart, overlay.GetDocument().CellFont());
				position.X += baseSize.Width;
				position.Y -= rSquaredShift;
				string exponentPart = (string)rSquaredParts[1];
				canvas.DrawString(exponentPart, smallFont, new SolidBrush(overlay.GetDocument().FontColor()), position);
				if (rSquaredParts.Count > 2)
				{
					SizeF exponentSize = TextMeasure.MeasureUnwrappedText(canvas, exponentPart, smallFont);
					position.X += exponentSize.Width;
					position.Y += rSquaredShift;
					string restPart = (string)rSquaredParts[2];
					canvas.DrawString(restPart, overlay.GetDocument().CellFont(), new SolidBrush(overlay.GetDocument().FontColor()), position);
				}
			}
		}
	}

	/// <summary>
	/// Lays out the overlay's entries inside bounds, using the overlay's horizontal and vertical
	/// alignment and the document's cell font, and then draws them.
	/// </summary>
	private static void DrawRichText(Canvas canvas, RectangleF bounds, PageOverlay overlay)
	{
		TextAlignment alignment = new TextAlignment();
		alignment.Horizontal(TextMeasure.ToStringAlignment(overlay.GetHorizontalAlign()));
		alignment.Vertical(TextMeasure.ToStringAlignment(overlay.GetVerticalAlign()));
		TextBlockLayout layout = new TextBlockLayout(bounds, alignment, overlay.GetEntries(), overlay.GetDocument().CellFont());
		layout.Draw(canvas);
	}

	/// <summary>
	/// Removes trailing '0' characters and current-culture decimal separators from the end of the
	/// string. Example: "12.500" becomes "12.5" and "3.000" becomes "3". Null or empty input
	/// returns an empty string, and a string made only of those characters is trimmed to empty.
	/// </summary>
	private static string TrimTrailingZeros(string value)
	{
		if (value == null || value == "")
		{
			return "";
		}
		// The separator comes from the current culture, matching the culture that formatted the
		// value passed in.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int end = value.Length - 1;
		char current = value[end];
		while (current == '0' || current == separator)
		{
			end--;
			if (end < 0)
			{
				break;
			}
			current = value[end];
		}
		return value.Substring(0, end + 1);
	}
}
