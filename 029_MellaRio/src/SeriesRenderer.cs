/*
 * Fits trendlines to chart series data and draws those lines with their caption or equation and R²
 * labels. DrawChartSeries runs first: it reads each series' samples through GetSeriesData, fits
 * one model per trendline kind, and stores the coefficients in trendline.Values and the R² in
 * trendline.Scale. DrawPointLabels (category axis horizontal) and DrawSeriesPoints (category axis
 * vertical) read those stored coefficients back through EvaluateTrendline and turn them into pixel
 * positions using the same axis-range arithmetic. The linear and curve routines record the last
 * drawn point in trendline.Location. DrawSeriesLegend places its text beside that Location, so it
 * has to run after the drawing pass.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct SeriesRenderer
{
	/// <summary>
	/// Fitting pass. A series with no trendline items is skipped before any sample data is read.
	/// HorizontalBar is used as the axis unless the series is smooth, in which case VerticalBar is
	/// used.
	/// </summary>
	internal static void DrawChartSeries(PagePreview preview)
	{
		SegmentCollection seriesList = preview.PageListHost();
		IEnumerator enumerator = seriesList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ChartSeries2 series = (ChartSeries2)enumerator.Current;
				if (series.ValueItems().Count == 0)
				{
					continue;
				}
				LogarithmicAxis axis;
				if (!series.IsSmooth())
				{
					axis = preview.HorizontalBar();
				}
				else
				{
					axis = preview.VerticalBar();
				}
				for (int index = 0; index < series.ValueItems().Count; index++)
				{
					double[] yValues;
					double[] xValues;
					// The data is fetched again for each trendline because the Fit methods
					// overwrite yValues and xValues in place, through log transforms and intercept
					// subtraction. Sharing one pair of arrays between trendlines would feed
					// already transformed data into the next fit.
					GetSeriesData(series, axis, out yValues, out xValues);
					// Kinds without a case here, such as MovingAverage, keep their existing
					// Values, and their Scale is set to this initial 0.
					double rSquared = 0d;
					DrawingItem trendline = series.ValueItems().GetItem(index);
					if (!trendline.Style.HasVisibleLine())
					{
						continue;
					}
					// A fit needs at least two usable samples. With fewer, Values and Scale are
					// left untouched.
					if (xValues.Length < 2 || yValues.Length < 2)
					{
						continue;
					}
					switch (trendline.Kind)
					{
					// Exponential, Linear and Polynomial honour a fixed intercept: SizeChanged is
					// the flag and Height holds the value. Logarithmic and Power always fit the
					// intercept freely.
					case TrendType.Exponential:
						trendline.Values = FitExponential(yValues, xValues, trendline.SizeChanged, trendline.Height, out rSquared);
						break;
					case TrendType.Linear:
						trendline.Values = FitLinear(yValues, xValues, trendline.SizeChanged, trendline.Height, out rSquared);
						break;
					case TrendType.Logarithmic:
						trendline.Values = FitLogarithmic(yValues, xValues, out rSquared);
						break;
					case TrendType.Polynomial:
						// trendline.Row is the polynomial order. FitPolynomial caps it at one less
						// than the number of samples.
						trendline.Values = FitPolynomial(yValues, xValues, trendline.Row, trendline.SizeChanged, trendline.Height, out rSquared);
						break;
					case TrendType.Power:
						trendline.Values = FitPower(yValues, xValues, out rSquared);
						break;
					}
					trendline.Scale = rSquared;
				}
			}
		}
		finally
		{
			// Disposes the enumerator when it implements IDisposable, which is the same cleanup a
			// foreach loop performs.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Draws trendlines for layouts where the category axis runs horizontally. A trendline is
	/// skipped when its line style is hidden or its Values are null or contain NaN, which includes
	/// one that was never fitted. All four curve kinds share DrawCurveTrendline.
	/// </summary>
	internal static void DrawPointLabels(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue)
	{
		if (RenderHelpers.HasPositiveSize(plotBounds))
		{
			return;
		}
		for (int index = 0; index < series.ValueItems().Count; index++)
		{
			DrawingItem trendline = series.ValueItems().GetItem(index);
			if (!trendline.Style.HasVisibleLine() || !HasValidValues(trendline.Values))
			{
				continue;
			}
			switch (trendline.Kind)
			{
			case TrendType.Exponential:
			case TrendType.Logarithmic:
			case TrendType.Polynomial:
			case TrendType.Power:
				DrawCurveTrendline(canvas, series, plotBounds, origin, baseValue, trendline);
				break;
			case TrendType.Linear:
				DrawLinearTrendline(canvas, series, plotBounds, origin, baseValue, trendline);
				break;
			case TrendType.MovingAverage:
				DrawMovingAverageTrendline(canvas, series, plotBounds, origin, baseValue, trendline);
				break;
			}
		}
	}

	/// <summary>
	/// A linear fit is a straight line, so only the two ends of the x range are mapped to pixels
	/// and joined with a single segment.
	/// </summary>
	private static void DrawLinearTrendline(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue, DrawingItem trendline)
	{
		if (!trendline.Style.HasVisibleLine())
		{
			return;
		}
		PagePreview preview = series.Workbook();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		// Primary-axis series measure categories on VerticalBar and values on RulerLeftHost.
		// Secondary-axis series use HorizontalBar and RulerTopHost instead.
		if (kind != AxisKind.Secondary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		double startX;
		double endX;
		// startX and endX are the smallest and largest sample x values, extended backward by
		// trendline.Angle and forward by trendline.Width.
		GetXRange(series, trendline, out startX, out endX);
		// When an axis reports IsAutoScaled, its bounds and the baseline are passed through ToLog,
		// so every distance below is measured in the axis's transformed space. Here BottomMargin
		// is the minimum, LeftMargin the maximum and TopMargin the category interval.
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		double interval = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		// On date axes the interval is recomputed in days by LabelRenderer.AddInterval, and the
		// result replaces the TopMargin value.
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			interval = LabelRenderer.AddInterval(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, series.Workbook().IsDirty());
		}
		double range;
		double startOffset;
		double endOffset;
		// With between-category placement, or while printing, the axis spans one extra interval
		// and positions shift by half an interval. For example, with categoryMin 1, categoryMax 5
		// and interval 1, the range is 5. A startX of 1 then gives offset 0.5, which lands at 10%
		// of the plot width.
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			range = categoryMax - categoryMin + interval;
			startOffset = startX - categoryMin + interval / 2d;
			endOffset = endX - categoryMin + interval - interval / 2d;
		}
		else
		{
			range = categoryMax - categoryMin;
			startOffset = startX - categoryMin;
			endOffset = endX - categoryMin;
		}
		// Gives pixels per category unit. For example, a 500 px width over a range of 5 gives 100
		// px per unit.
		double scale = plotBounds.Width / range;
		double startLeft = startOffset * scale;
		// FitToPage on the category axis reverses the direction, so positions are measured
		// leftward from the right edge.
		if (!categoryAxis.FitToPage())
		{
			startLeft = plotBounds.Left + startLeft;
		}
		else
		{
			startLeft = plotBounds.Right - startLeft;
		}
		double startTop = origin;
		double startValue = EvaluateTrendline(trendline, startX);
		// The value's distance from baseValue is taken as a fraction of the value span and scaled
		// to the plot height. For example, with span 0..10, baseline 0, value 4 and a height of
		// 200, the point sits 80 px from origin. Screen y grows downward, so the height is
		// subtracted unless the value axis is reversed.
		double startHeight = (startValue - baseValue) / (valueMax - valueMin) * plotBounds.Height;
		if (valueAxis.FitToPage())
		{
			startTop += startHeight;
		}
		else
		{
			startTop -= startHeight;
		}
		double endLeft = endOffset * scale;
		if (!categoryAxis.FitToPage())
		{
			endLeft = plotBounds.Left + endLeft;
		}
		else
		{
			endLeft = plotBounds.Right - endLeft;
		}
		double endTop = origin;
		double endValue = EvaluateTrendline(trendline, endX);
		double endHeight = (endValue - baseValue) / (valueMax - valueMin) * plotBounds.Height;
		if (valueAxis.FitToPage())
		{
			endTop += endHeight;
		}
		else
		{
			endTop -= endHeight;
		}
		trendline.Style.DrawLine((float)startLeft, (float)startTop, (float)endLeft, (float)endTop);
		// The line's end point becomes the anchor where DrawSeriesLegend places this trendline's
		// label.
		trendline.Location = new PointF((float)endLeft, (float)endTop);
	}

	/// <summary>
	/// Samples the fitted curve about once per pixel column across the x range, clipped to the axis
	/// bounds, then draws the samples as a smoothed curve.
	/// </summary>
	private static void DrawCurveTrendline(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue, DrawingItem trendline)
	{
		if (!trendline.Style.HasVisibleLine())
		{
			return;
		}
		PagePreview preview = series.Workbook();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		if (kind != AxisKind.Secondary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		double startX;
		double endX;
		GetXRange(series, trendline, out startX, out endX);
		double interval = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			interval = LabelRenderer.AddInterval(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, series.Workbook().IsDirty());
		}
		double range;
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			range = categoryMax - categoryMin + interval;
		}
		else
		{
			range = categoryMax - categoryMin;
		}
		ArrayList points = new ArrayList();
		// Category units per pixel. For example, a range of 5 over 500 px gives a step of 0.01,
		// which yields about one sample per pixel.
		double step = range / plotBounds.Width;
		// Clamping keeps the samples inside the axis bounds even when the trendline's forward or
		// backward extension goes past them.
		double x = (startX < categoryMin) ? categoryMin : startX;
		double lastX = (endX > categoryMax) ? categoryMax : endX;
		// x grows by repeated addition, so the final sample can fall just short of lastX rather
		// than exactly on it.
		for (; x <= lastX; x += step)
		{
			double left;
			if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
			{
				left = (x - categoryMin + interval / 2d) * plotBounds.Width / range;
			}
			else
			{
				left = (x - categoryMin) * plotBounds.Width / range;
			}
			if (!categoryAxis.FitToPage())
			{
				left = plotBounds.Left + left;
			}
			else
			{
				left = plotBounds.Right - left;
			}
			double top = origin;
			double value = EvaluateTrendline(trendline, x);
			double height = (value - baseValue) / (valueMax - valueMin) * plotBounds.Height;
			if (valueAxis.FitToPage())
			{
				top += height;
			}
			else
			{
				top -= height;
			}
			points.Add(new PointF((float)left, (float)top));
		}
		// Passing true makes DrawPolyline build a cardinal spline through the samples instead of
		// straight segments.
		DrawPolyline(canvas, points, trendline, true);
		// Location is updated only when at least one sample was produced. Otherwise it keeps its
		// earlier value.
		if (points.Count > 0)
		{
			trendline.Location = (PointF)points[points.Count - 1];
		}
	}

	/// <summary>
	/// Draws one point per sorted sample, starting at the first full window. The point is placed at
	/// the sample's x, and its height is the average value of the last trendline.Column samples.
	/// This method does not set trendline.Location.
	/// </summary>
	private static void DrawMovingAverageTrendline(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue, DrawingItem trendline)
	{
		if (!trendline.Style.HasVisibleLine())
		{
			return;
		}
		PagePreview preview = series.Workbook();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		if (kind != AxisKind.Secondary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		double startX;
		double endX;
		GetXRange(series, trendline, out startX, out endX);
		double interval = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			interval = LabelRenderer.AddInterval(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, series.Workbook().IsDirty());
		}
		double range;
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			range = categoryMax - categoryMin + interval;
		}
		else
		{
			range = categoryMax - categoryMin;
		}
		double scale = plotBounds.Width / range;
		ArrayList points = new ArrayList();
		SampleCollection2 samples = series.Points();
		ArrayList sorted = samples.GetSortedSamples();
		// trendline.Column is the averaging period. Starting at index Column-1 keeps the window
		// start end-period+1 at zero or above. For example, with period 3 the first point is at
		// index 2 and averages indices 0 to 2.
		for (int index = trendline.Column - 1; index < sorted.Count; index++)
		{
			LayoutNode sample = (LayoutNode)sorted[index];
			double average;
			// A window in which every sample is missing produces no point at all, which leaves a
			// gap instead of a zero.
			if (IsMovingAverageEmpty(index, trendline.Column, sorted, out average))
			{
				continue;
			}
			double left;
			if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
			{
				left = (sample.GetScaleFactor() - categoryMin + interval / 2d) * scale;
			}
			else
			{
				left = (sample.GetScaleFactor() - categoryMin) * scale;
			}
			if (!categoryAxis.FitToPage())
			{
				left = plotBounds.Left + left;
			}
			else
			{
				left = plotBounds.Right - left;
			}
			double top = origin;
			double height = (average - baseValue) / (valueMax - valueMin) * plotBounds.Height;
			if (valueAxis.FitToPage())
			{
				top += height;
			}
			else
			{
				top -= height;
			}
			points.Add(new PointF((float)left, (float)top));
		}
		// Passing false draws straight segments between the averaged points instead of a spline.
		DrawPolyline(canvas, points, trendline, false);
	}

	/// <summary>
	/// Same dispatch as DrawPointLabels, but for layouts where the category axis runs vertically.
	/// Each trendline kind is therefore drawn by its rotated variant.
	/// </summary>
	internal static void DrawSeriesPoints(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue)
	{
		if (RenderHelpers.HasPositiveSize(plotBounds))
		{
			return;
		}
		for (int index = 0; index < series.ValueItems().Count; index++)
		{
			DrawingItem trendline = series.ValueItems().GetItem(index);
			if (!trendline.Style.HasVisibleLine() || !HasValidValues(trendline.Values))
			{
				continue;
			}
			switch (trendline.Kind)
			{
			case TrendType.Exponential:
			case TrendType.Logarithmic:
			case TrendType.Polynomial:
			case TrendType.Power:
				DrawRotatedCurveTrendline(canvas, series, plotBounds, origin, baseValue, trendline);
				break;
			case TrendType.Linear:
				DrawRotatedLinearTrendline(canvas, series, plotBounds, origin, baseValue, trendline);
				break;
			case TrendType.MovingAverage:
				DrawRotatedMovingAverageTrendline(canvas, series, plotBounds, origin, baseValue, trendline);
				break;
			}
		}
	}

	/// <summary>
	/// Mirrors DrawLinearTrendline with the axes swapped. Category offsets map to vertical pixels
	/// using the plot height, and values map to horizontal pixels using the plot width.
	/// </summary>
	private static void DrawRotatedLinearTrendline(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue, DrawingItem trendline)
	{
		if (!trendline.Style.HasVisibleLine())
		{
			return;
		}
		PagePreview preview = series.Workbook();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		if (kind != AxisKind.Secondary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		double startX;
		double endX;
		GetXRange(series, trendline, out startX, out endX);
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		double interval = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			interval = LabelRenderer.AddInterval(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, series.Workbook().IsDirty());
		}
		double range;
		double startOffset;
		double endOffset;
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			range = categoryMax - categoryMin + interval;
			startOffset = startX - categoryMin + interval / 2d;
			endOffset = endX - categoryMin + interval - interval / 2d;
		}
		else
		{
			range = categoryMax - categoryMin;
			startOffset = startX - categoryMin;
			endOffset = endX - categoryMin;
		}
		// Pixels per category unit, measured along the plot height instead of its width.
		double scale = plotBounds.Height / range;
		double startTop = startOffset * scale;
		// Unlike the horizontal variant, FitToPage here measures downward from Top. The default
		// measures upward from Bottom.
		if (categoryAxis.FitToPage())
		{
			startTop = plotBounds.Top + startTop;
		}
		else
		{
			startTop = plotBounds.Bottom - startTop;
		}
		double startLeft = origin;
		double startValue = EvaluateTrendline(trendline, startX);
		double startWidth = (startValue - baseValue) / (valueMax - valueMin) * plotBounds.Width;
		// Screen x grows rightward, so values extend to the right of origin unless the value axis
		// is reversed.
		if (valueAxis.FitToPage())
		{
			startLeft -= startWidth;
		}
		else
		{
			startLeft += startWidth;
		}
		double endTop = endOffset * scale;
		if (categoryAxis.FitToPage())
		{
			endTop = plotBounds.Top + endTop;
		}
		else
		{
			endTop = plotBounds.Bottom - endTop;
		}
		double endLeft = origin;
		double endValue = EvaluateTrendline(trendline, endX);
		double endWidth = (endValue - baseValue) / (valueMax - valueMin) * plotBounds.Width;
		if (valueAxis.FitToPage())
		{
			endLeft -= endWidth;
		}
		else
		{
			endLeft += endWidth;
		}
		trendline.Style.DrawLine((float)startLeft, (float)startTop, (float)endLeft, (float)endTop);
		trendline.Location = new PointF((float)endLeft, (float)endTop);
	}

	/// <summary>
	/// Rotated counterpart of DrawCurveTrendline, sampling once per pixel row. Unlike the
	/// horizontal version, it does not clamp the sampled x range to the axis bounds.
	/// </summary>
	private static void DrawRotatedCurveTrendline(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue, DrawingItem trendline)
	{
		if (!trendline.Style.HasVisibleLine())
		{
			return;
		}
		PagePreview preview = series.Workbook();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		if (kind != AxisKind.Secondary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		double startX;
		double endX;
		GetXRange(series, trendline, out startX, out endX);
		double interval = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			interval = LabelRenderer.AddInterval(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, series.Workbook().IsDirty());
		}
		double range;
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			range = categoryMax - categoryMin + interval;
		}
		else
		{
			range = categoryMax - categoryMin;
		}
		ArrayList points = new ArrayList();
		double step = range / plotBounds.Height;
		// Walks from startX to endX as given by GetXRange, including any backward and forward
		// extension.
		for (double x = startX; x <= endX; x += step)
		{
			double top;
			if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
			{
				top = (x - categoryMin + interval / 2d) * plotBounds.Height / range;
			}
			else
			{
				top = (x - categoryMin) * plotBounds.Height / range;
			}
			if (categoryAxis.FitToPage())
			{
				top = plotBounds.Top + top;
			}
			else
			{
				top = plotBounds.Bottom - top;
			}
			double left = origin;
			double value = EvaluateTrendline(trendline, x);
			double width = (value - baseValue) / (valueMax - valueMin) * plotBounds.Width;
			if (valueAxis.FitToPage())
			{
				left -= width;
			}
			else
			{
				left += width;
			}
			points.Add(new PointF((float)left, (float)top));
		}
		DrawPolyline(canvas, points, trendline, true);
		if (points.Count > 0)
		{
			trendline.Location = (PointF)points[points.Count - 1];
		}
	}

	/// <summary>
	/// Rotated counterpart of DrawMovingAverageTrendline. Each averaged point is placed vertically
	/// by its sample's x and horizontally by the average value.
	/// </summary>
	private static void DrawRotatedMovingAverageTrendline(Canvas canvas, ChartSeries2 series, Rectangle plotBounds, float origin, double baseValue, DrawingItem trendline)
	{
		if (!trendline.Style.HasVisibleLine())
		{
			return;
		}
		PagePreview preview = series.Workbook();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		if (kind != AxisKind.Secondary)
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		else
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		double valueMin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		double valueMax = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		baseValue = valueAxis.IsAutoScaled() ? valueAxis.ToLog(baseValue) : baseValue;
		double startX;
		double endX;
		GetXRange(series, trendline, out startX, out endX);
		double interval = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.TopMargin()) : categoryAxis.TopMargin();
		double categoryMax = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.LeftMargin()) : categoryAxis.LeftMargin();
		double categoryMin = categoryAxis.IsAutoScaled() ? categoryAxis.ToLog(categoryAxis.BottomMargin()) : categoryAxis.BottomMargin();
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			interval = LabelRenderer.AddInterval(ValueRange.Days, categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), 0, series.Workbook().IsDirty());
		}
		double range;
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			range = categoryMax - categoryMin + interval;
		}
		else
		{
			range = categoryMax - categoryMin;
		}
		double scale = plotBounds.Height / range;
		ArrayList points = new ArrayList();
		SampleCollection2 samples = series.Points();
		ArrayList sorted = samples.GetSortedSamples();
		for (int index = trendline.Column - 1; index < sorted.Count; index++)
		{
			LayoutNode sample = (LayoutNode)sorted[index];
			double average;
			if (IsMovingAverageEmpty(index, trendline.Column, sorted, out average))
			{
				continue;
			}
			double top;
			if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
			{
				top = (sample.GetScaleFactor() - categoryMin + interval / 2d) * scale;
			}
			else
			{
				top = (sample.GetScaleFactor() - categoryMin) * scale;
			}
			if (categoryAxis.FitToPage())
			{
				top = plotBounds.Top + top;
			}
			else
			{
				top = plotBounds.Bottom - top;
			}
			double left = origin;
			double width = (average - baseValue) / (valueMax - valueMin) * plotBounds.Width;
			if (valueAxis.FitToPage())
			{
				left -= width;
			}
			else
			{
				left += width;
			}
			points.Add(new PointF((float)left, (float)top));
		}
		DrawPolyline(canvas, points, trendline, false);
	}

	/// <summary>
	/// Averages the period entries ending at index end, counting null or expanded (GetIsExpanded)
	/// entries as missing. The sum is divided by the number of present entries only. For example,
	/// with period 3 and values 2, missing, 6, the sum is 8 over 2 present entries, so the average
	/// is 4 and the method returns false. It returns true with an average of 0 only when every
	/// entry is missing.
	/// </summary>
	private static bool IsMovingAverageEmpty(int end, int period, ArrayList points, out double average)
	{
		double sum = 0d;
		int missing = 0;
		for (int index = end - period + 1; index <= end; index++)
		{
			LayoutNode point = (LayoutNode)points[index];
			if (point == null || point.GetIsExpanded())
			{
				missing++;
			}
			else
			{
				sum += point.GetWidthValue();
			}
		}
		if (period != missing)
		{
			average = sum / (period - missing);
			return false;
		}
		average = 0d;
		return true;
	}

	/// <summary>
	/// Computes y from the stored coefficients using a fixed order for each kind. Exponential [b,
	/// a] gives a·e^(b·x). Linear [slope, intercept] gives slope·x + intercept. Logarithmic [a, b]
	/// gives a·ln x + b. Polynomial coefficients run from the highest power down. Power [b, a]
	/// gives a·x^b. Any other kind, including MovingAverage, returns 0.
	/// </summary>
	private static double EvaluateTrendline(DrawingItem trendline, double x)
	{
		double[] coefficients = trendline.Values;
		TrendType kind = trendline.Kind;
		switch (kind)
		{
		case TrendType.Exponential:
			return coefficients[1] * Math.Pow(2.718281828459045, coefficients[0] * x);
		case TrendType.Linear:
			return coefficients[0] * x + coefficients[1];
		case TrendType.Logarithmic:
			return coefficients[0] * Math.Log(x) + coefficients[1];
		case TrendType.Polynomial:
		{
			double sum = 0d;
			for (int index = 0; index < coefficients.Length; index++)
			{
				// The power is counted down from the array length. For example, coefficients [2,
				// 3, 1] at x = 2 give 2·4 + 3·2 + 1 = 15.
				sum += coefficients[index] * Math.Pow(x, coefficients.Length - 1 - index);
			}
			return sum;
		}
		case TrendType.Power:
			return coefficients[1] * Math.Pow(x, coefficients[0]);
		default:
			return 0d;
		}
	}

	/// <summary>
	/// Copies the PointF list into an array and draws nothing for fewer than two points. With
	/// smooth set, the path is a cardinal spline through the points (AddCurve); otherwise it is
	/// built with AddPolygon. The trendline's style strokes the resulting path.
	/// </summary>
	internal static void DrawPolyline(Canvas canvas, IList points, DrawingItem trendline, bool smooth)
	{
		PointF[] array = new PointF[points.Count];
		points.CopyTo(array, 0);
		if (array.Length <= 1)
		{
			return;
		}
		GraphicsPath path = new GraphicsPath();
		if (!smooth)
		{
			path.AddPolygon(array);
		}
		else
		{
			path.AddCurve(array);
		}
		trendline.Style.DrawPath(path);
	}

	/// <summary>
	/// Collects y (GetWidthValue) and x (GetScaleFactor) from the series samples, skipping null,
	/// expanded or dirty samples. The work is split into passes, and the arrays are sized exactly
	/// to the kept count so each y index lines up with its x.
	/// </summary>
	private static void GetSeriesData(ChartSeries2 series, LogarithmicAxis axis, out double[] yValues, out double[] xValues)
	{
		// Starts at the largest int value, held as a double, so the first kept sample's x replaces
		// it.
		double minimumX = 2147483647.0;
		for (int index = 0; index < series.Points().Count; index++)
		{
			LayoutNode point = series.Points().GetSample(index);
			if (point == null || point.GetIsExpanded() || point.GetIsDirty())
			{
				continue;
			}
			if (point.GetScaleFactor() < minimumX)
			{
				minimumX = point.GetScaleFactor();
			}
		}
		// The count starts at the total and drops once for each skipped sample. This filter must
		// match the fill loop below, or the arrays would be the wrong length and the fill would
		// run past their end.
		int count = series.Points().Count;
		for (int index = 0; index < series.Points().Count; index++)
		{
			LayoutNode point = series.Points().GetSample(index);
			if (point == null || point.GetIsExpanded() || point.GetIsDirty())
			{
				count--;
			}
		}
		yValues = new double[count];
		xValues = new double[count];
		int position = 0;
		for (int index = 0; index < series.Points().Count; index++)
		{
			LayoutNode point = series.Points().GetSample(index);
			if (point == null || point.GetIsExpanded() || point.GetIsDirty())
			{
				continue;
			}
			yValues[position] = point.GetWidthValue();
			if (!point.GetIsDirty())
			{
				xValues[position] = point.GetScaleFactor();
			}
			else
			{
				xValues[position] = minimumX;
			}
			position++;
		}
	}

	/// <summary>
	/// Finds the min and max x over non-null, non-dirty samples; unlike GetSeriesData, expanded
	/// samples are included here. It then extends the min by trendline.Angle and the max by
	/// trendline.Width. With no usable samples, both bounds start at 0 before the extension. For
	/// example, x values from 1 to 5 with Angle 0.5 and Width 2 give a range of 0.5 to 7.
	/// </summary>
	private static void GetXRange(ChartSeries2 series, DrawingItem trendline, out double minimum, out double maximum)
	{
		minimum = 2147483647.0;
		maximum = -2147483648.0;
		SampleCollection2 points = series.Points();
		bool first = true;
		for (int index = 0; index < points.Count; index++)
		{
			if (points.GetSample(index) == null || points.GetSample(index).GetIsDirty())
			{
				continue;
			}
			double x = points.GetSample(index).GetScaleFactor();
			// The first usable sample seeds both bounds, so the initial sentinel values never
			// survive when any sample exists.
			if (first)
			{
				minimum = x;
				maximum = x;
				first = false;
			}
			if (x < minimum)
			{
				minimum = x;
			}
			if (x > maximum)
			{
				maximum = x;
			}
		}
		if (first)
		{
			minimum = 0d;
			maximum = 0d;
		}
		minimum = minimum - trendline.Angle;
		maximum = maximum + trendline.Width;
	}

	/// <summary>
	/// Returns false for null or for any NaN entry. An empty array passes.
	/// </summary>
	private static bool HasValidValues(double[] values)
	{
		if (values == null)
		{
			return false;
		}
		for (int index = 0; index < values.Length; index++)
		{
			if (double.IsNaN(values[index]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Fits y against a one-column design matrix of x values using NumericHelpers. The coefficients
	/// come from row 0 of the statistics table, slope first and intercept last, which is the order
	/// EvaluateTrendline reads. R² is taken from statistics[2][0].
	/// </summary>
	private static double[] FitLinear(double[] yValues, double[] xValues, bool fixedIntercept, double intercept, out double rSquared)
	{
		double[][] matrix = new double[yValues.Length][];
		for (int index = 0; index < yValues.Length; index++)
		{
			matrix[index] = new double[1] { xValues[index] };
		}
		object[][] statistics = null;
		if (!fixedIntercept)
		{
			statistics = NumericHelpers.ComputeStatisticsTable(yValues, matrix);
		}
		else
		{
			// With a fixed intercept, the intercept is subtracted from the caller's y array in
			// place. ComputeClusterStatistics then fits the shifted data, and the last coefficient
			// is overwritten with the requested intercept. For example, intercept 2 turns y
			// [3,5,7] into [1,3,5].
			for (int index = 0; index < yValues.Length; index++)
			{
				yValues[index] = yValues[index] - intercept;
			}
			statistics = NumericHelpers.ComputeClusterStatistics(yValues, matrix);
		}
		double[] coefficients = new double[statistics[0].Length];
		for (int index = 0; index < coefficients.Length; index++)
		{
			coefficients[index] = (double)statistics[0][index];
			if (index == coefficients.Length - 1 && fixedIntercept)
			{
				coefficients[index] = intercept;
			}
		}
		rSquared = (double)statistics[2][0];
		return coefficients;
	}

	/// <summary>
	/// Fits y against a design matrix whose columns are x, x², up to x^order. The result is handled
	/// exactly as in FitLinear, including the fixed-intercept shift and the R² taken from
	/// statistics[2][0].
	/// </summary>
	private static double[] FitPolynomial(double[] yValues, double[] xValues, int order, bool fixedIntercept, double intercept, out double rSquared)
	{
		double[][] matrix = new double[xValues.Length][];
		// The order is capped at samples minus one. For example, 3 samples with order 4 give order
		// 2, so each row is [x, x²].
		if (order > xValues.Length - 1)
		{
			order = xValues.Length - 1;
		}
		for (int row = 0; row < xValues.Length; row++)
		{
			matrix[row] = new double[order];
			matrix[row][0] = xValues[row];
			for (int column = 1; column < order; column++)
			{
				// Each column is the previous column times x, so column c holds x^(c+1).
				matrix[row][column] = xValues[row] * matrix[row][column - 1];
			}
		}
		object[][] statistics = null;
		if (!fixedIntercept)
		{
			statistics = NumericHelpers.ComputeStatisticsTable(yValues, matrix);
		}
		else
		{
			for (int index = 0; index < yValues.Length; index++)
			{
				yValues[index] = yValues[index] - intercept;
			}
			statistics = NumericHelpers.ComputeClusterStatistics(yValues, matrix);
		}
		double[] coefficients = new double[statistics[0].Length];
		for (int index = 0; index < coefficients.Length; index++)
		{
			coefficients[index] = (double)statistics[0][index];
			if (index == coefficients.Length - 1 && fixedIntercept)
			{
				coefficients[index] = intercept;
			}
		}
		rSquared = (double)statistics[2][0];
		return coefficients;
	}

	/// <summary>
	/// Linearizes y = a·x^b as ln y = b·ln x + ln a, overwriting both input arrays with their logs.
	/// It then fits a line and exponentiates the fitted intercept, so the result is [b, a].
	/// </summary>
	private static double[] FitPower(double[] yValues, double[] xValues, out double rSquared)
	{
		for (int index = 0; index < yValues.Length; index++)
		{
			yValues[index] = Math.Log(yValues[index]);
			xValues[index] = Math.Log(xValues[index]);
		}
		double[] coefficients = FitLinear(yValues, xValues, false, 0d, out rSquared);
		coefficients[1] = Math.Exp(coefficients[1]);
		return coefficients;
	}

	/// <summary>
	/// Replaces x with ln x in place and fits a line, giving [a, b] for y = a·ln x + b.
	/// </summary>
	private static double[] FitLogarithmic(double[] yValues, double[] xValues, out double rSquared)
	{
		for (int index = 0; index < yValues.Length; index++)
		{
			xValues[index] = Math.Log(xValues[index]);
		}
		return FitLinear(yValues, xValues, false, 0d, out rSquared);
	}

	/// <summary>
	/// Linearizes y = a·e^(b·x) as ln y = b·x + ln a, overwriting y with its log. A fixed intercept
	/// a is passed on as ln a and then restored directly as coefficient[1]. A free intercept is
	/// exponentiated instead. Either way the result is [b, a].
	/// </summary>
	private static double[] FitExponential(double[] yValues, double[] xValues, bool fixedIntercept, double intercept, out double rSquared)
	{
		for (int index = 0; index < yValues.Length; index++)
		{
			yValues[index] = Math.Log(yValues[index]);
		}
		double lnIntercept = 0d;
		if (fixedIntercept)
		{
			lnIntercept = Math.Log(intercept);
		}
		double[] coefficients = FitLinear(yValues, xValues, fixedIntercept, lnIntercept, out rSquared);
		if (!fixedIntercept)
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
	/// For each visible, fitted trendline, draws either its caption or a built equation and R²
	/// block beside trendline.Location. The text sits left of the point with an 8 px gap and is
	/// centered vertically, except on bar charts, where it is centered 10 px below the point.
	/// Equation and R² text are split into parts; the second part of each is drawn in a 70% font,
	/// raised above the first.
	/// </summary>
	internal static void DrawSeriesLegend(Canvas canvas, ChartSeries2 series)
	{
		int key = 15;
		bool isBarChart = false;
		if (series.LastToken() == PatternKind2.BarClustered || series.LastToken() == PatternKind2.BarStacked || series.LastToken() == PatternKind2.BarStacked100)
		{
			isBarChart = true;
		}
		for (int index = 0; index < series.ValueItems().Count; index++)
		{
			DrawingItem trendline = series.ValueItems().GetItem(index);
			if (!trendline.Style.HasVisibleLine() || !HasValidValues(trendline.Values))
			{
				continue;
			}
			string text = null;
			// A caption takes the place of the equation and R² text entirely: after drawing it,
			// the loop moves on to the next trendline.
			if (trendline.Content.GetCaption() != null)
			{
				text = trendline.Content.GetCaption();
				// Paged content is sized from its source's pixel width and height and drawn
				// through DrawLabelText. A plain caption is measured with the label's rotation and
				// alignment instead.
				if (trendline.Content.HasPages())
				{
					DataLabelRenderer content = trendline.Content;
					Size contentSize = new Size(content.Source().GetPixelWidth(), content.Source().GetPixelHeight());
					Rectangle contentBounds = new Rectangle((int)trendline.Location.X - contentSize.Width - 8, (int)trendline.Location.Y - contentSize.Height / 2, contentSize.Width, contentSize.Height);
					if (isBarChart)
					{
						contentBounds = new Rectangle((int)trendline.Location.X - contentSize.Width / 2, (int)trendline.Location.Y + 10, contentSize.Width, contentSize.Height);
					}
					content.Source().Bounds = contentBounds;
					content.Source().UpdateBounds();
					RectangleF textBounds = new RectangleF(content.Source().Bounds.X, content.Source().Bounds.Y, content.Source().GetPixelWidth(), content.Source().Bounds.Height);
					DrawLabelText(canvas, textBounds, content);
				}
				else if (text != "")
				{
					DataLabelRenderer label = trendline.Content;
					SizeF area = new SizeF((float)trendline.Style.Context.Width(), (float)trendline.Style.Context.Height());
					Size textSize = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, label.GetIndex(), label.Source().Font(), area, label.GetHorizontalAlign(), label.GetVerticalAlign());
					Rectangle labelBounds = new Rectangle((int)trendline.Location.X - textSize.Width - 8, (int)trendline.Location.Y - textSize.Height / 2, textSize.Width, textSize.Height);
					if (isBarChart)
					{
						labelBounds = new Rectangle((int)trendline.Location.X - textSize.Width / 2, (int)trendline.Location.Y + 10, textSize.Width, textSize.Height);
					}
					label.Source().Bounds = labelBounds;
					label.Source().UpdateBounds();
					RectangleF actualBounds = new RectangleF(label.Source().Bounds.X, label.Source().Bounds.Y, label.Source().Bounds.Width, label.Source().Bounds.Height);
					trendline.Style.Context.AdjustRectBorderLimit(ref actualBounds);
					RectangleF frame = actualBounds;
					// Before the caption is drawn, its frame is grown 4 px above and below and
					// then filled and outlined.
					frame.Inflate(0f, 4f);
					label.Source().Fill().FillArea(frame);
					label.Source().Line.DrawRectangle(frame);
					CellTextRenderer.DrawRotatedText(canvas, label, Rectangle.Round(actualBounds), text, label.GetIndex(), label.Source().Font(), label.Source().Color(), label.GetHorizontalAlign(), label.GetVerticalAlign());
				}
				continue;
			}
			ArrayList equationLines = new ArrayList();
			ArrayList rSquaredLines = new ArrayList();
			// IsVisible controls whether the equation parts are built, and Locked controls whether
			// the R² parts are built. Either, both or neither can be present.
			if (trendline.IsVisible)
			{
				double[] values = trendline.Values;
				string[] coefficients = FormatCoefficients(series.Workbook(), trendline.Values, trendline);
				switch (trendline.Kind)
				{
				case TrendType.Exponential:
					text = RecordTableEnumerator.Decrypt("", key);
					// A negative value adds a sign fragment. A magnitude of exactly 1 uses a fixed
					// fragment instead of the formatted coefficient, so for example −1 shows only
					// a sign and no number.
					if (values[1] < 0d)
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					if (Math.Abs(values[1]) != 1d)
					{
						text = string.Concat(text, coefficients[1], RecordTableEnumerator.Decrypt("", key));
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					// The exponential equation becomes two parts: the base with coefficient a,
					// then the exponent with coefficient b, which is drawn small and raised.
					equationLines.Add(text);
					text = "";
					if (values[0] < 0d)
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					if (Math.Abs(values[0]) != 1d)
					{
						text = string.Concat(text, coefficients[0], RecordTableEnumerator.Decrypt("", key));
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					equationLines.Add(text);
					break;
				case TrendType.Linear:
					text = RecordTableEnumerator.Decrypt("", key);
					if (values[0] < 0d)
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					if (Math.Abs(values[0]) != 1d)
					{
						text = string.Concat(text, coefficients[0], RecordTableEnumerator.Decrypt("", key));
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					// A zero intercept is left out entirely. A positive or negative intercept gets
					// its own joining fragment before the formatted coefficient text.
					if (values[1] != 0d)
					{
						if (values[1] > 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						else if (values[1] < 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						text += coefficients[1];
					}
					equationLines.Add(text);
					break;
				case TrendType.Logarithmic:
					text = RecordTableEnumerator.Decrypt("", key);
					if (values[0] < 0d)
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					if (Math.Abs(values[0]) != 1d)
					{
						text = string.Concat(text, coefficients[0], RecordTableEnumerator.Decrypt("", key));
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					if (values[1] != 0d)
					{
						if (values[1] > 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						else if (values[1] < 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						text += coefficients[1];
					}
					equationLines.Add(text);
					break;
				case TrendType.Polynomial:
					// The polynomial text reads the first three coefficients. A non-zero leading
					// term contributes a base part and a raised exponent part. The second and
					// third terms are then joined into one trailing part, drawn at the normal
					// font.
					text = RecordTableEnumerator.Decrypt("", key);
					if (values[0] != 0d)
					{
						if (values[0] < 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						if (Math.Abs(values[0]) != 1d)
						{
							text = string.Concat(text, coefficients[0], RecordTableEnumerator.Decrypt("", key));
						}
						else
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						equationLines.Add(text);
						equationLines.Add(RecordTableEnumerator.Decrypt("", key));
					}
					text = "";
					if (values[1] != 0d)
					{
						if (values[1] < 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						else
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						if (Math.Abs(values[1]) != 1d)
						{
							text = string.Concat(text, coefficients[1], RecordTableEnumerator.Decrypt("", key));
						}
						else
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
					}
					if (values[2] != 0d)
					{
						if (values[2] > 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						else if (values[2] < 0d)
						{
							text += RecordTableEnumerator.Decrypt("", key);
						}
						text += coefficients[2];
					}
					equationLines.Add(text);
					break;
				// The power equation becomes two parts: the base with coefficient a, and the
				// raised exponent with b, which gets a sign fragment only when it is negative.
				case TrendType.Power:
					text = RecordTableEnumerator.Decrypt("", key);
					if (values[1] < 0d)
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					if (Math.Abs(values[1]) != 1d)
					{
						text = string.Concat(text, coefficients[1], RecordTableEnumerator.Decrypt("", key));
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					equationLines.Add(text);
					text = "";
					if (values[0] < 0d)
					{
						text += RecordTableEnumerator.Decrypt("", key);
					}
					text += coefficients[0];
					equationLines.Add(text);
					break;
				}
			}
			// The R² block always gets exactly three parts: a label, a raised small part and the
			// value. The measuring and drawing code below reads indices 0 to 2.
			if (trendline.Locked)
			{
				text = "";
				text += RecordTableEnumerator.Decrypt("", key);
				rSquaredLines.Add(text);
				rSquaredLines.Add(RecordTableEnumerator.Decrypt("", key));
				bool useDefaultFormat = true;
				string format = RecordTableEnumerator.Decrypt("", key);
				// Content.GetText supplies a custom number format. A case-insensitive match with
				// one specific keyword switches back to the default format.
				if (trendline.Content.GetText() != "")
				{
					format = trendline.Content.GetText();
					useDefaultFormat = false;
					if (format.ToLower().Equals(RecordTableEnumerator.Decrypt("gec", key)))
					{
						format = RecordTableEnumerator.Decrypt("", key);
						useDefaultFormat = true;
					}
				}
				text = RecordTableEnumerator.Decrypt("", key);
				string valueText = NumberFormatter.FormatWithContext(series.Workbook().RendererHost(), trendline.Scale, format);
				// With the default format, a non-zero result has its trailing zeros trimmed. A
				// result that parses as zero is re-formatted with another format; if that text
				// contains 'E', the mantissa is trimmed and rejoined with the exponent.
				if (useDefaultFormat)
				{
					// double.Parse uses the current culture, the same culture TrimTrailingZeros
					// uses for its separator.
					if (double.Parse(valueText) != 0d)
					{
						valueText = TrimTrailingZeros(valueText);
					}
					else
					{
						double rSquared = trendline.Scale;
						valueText = rSquared.ToString(RecordTableEnumerator.Decrypt("MAM0ZQ==", key));
						string[] parts = valueText.Split(new char[1] { 'E' });
						if (parts.Length > 1)
						{
							valueText = string.Concat(TrimTrailingZeros(parts[0]), RecordTableEnumerator.Decrypt("", key));
							for (int part = 1; part < parts.Length; part++)
							{
								valueText += parts[part];
							}
						}
					}
				}
				text += valueText;
				rSquaredLines.Add(text);
			}
			string equation = "";
			for (int line = 0; line < equationLines.Count; line++)
			{
				equation += (string)equationLines[line];
			}
			string rSquaredText = "";
			for (int line = 0; line < rSquaredLines.Count; line++)
			{
				rSquaredText += (string)rSquaredLines[line];
			}
			// Nothing is drawn when both the equation and the R² text are empty.
			if (equation == "" && rSquaredText == "")
			{
				continue;
			}
			DataLabelRenderer labelContent = trendline.Content;
			Font smallFont = new Font(labelContent.Source().Font().FontFamily, labelContent.Source().Font().Size * 0.7f);
			SizeF equationSize = new SizeF(0f, 0f);
			// For a multi-part equation, the width is the sum of the part widths, and the height
			// comes from the first part in the main font.
			if (equationLines.Count > 0)
			{
				if (equationLines.Count == 1)
				{
					equationSize = RotatedTextHelper.MeasureUnwrappedText(canvas, equation, labelContent.Source().Font());
				}
				else
				{
					SizeF partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, (string)equationLines[0], labelContent.Source().Font());
					equationSize.Width += partSize.Width;
					equationSize.Height += partSize.Height;
					partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, (string)equationLines[1], smallFont);
					equationSize.Width += partSize.Width;
					if (equationLines.Count > 2)
					{
						partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, (string)equationLines[2], labelContent.Source().Font());
						equationSize.Width += partSize.Width;
					}
				}
			}
			SizeF rSquaredSize = new SizeF(0f, 0f);
			if (rSquaredLines.Count > 0)
			{
				SizeF partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, (string)rSquaredLines[0], labelContent.Source().Font());
				rSquaredSize.Width += partSize.Width;
				rSquaredSize.Height += partSize.Height;
				partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, (string)rSquaredLines[1], smallFont);
				rSquaredSize.Width += partSize.Width;
				partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, (string)rSquaredLines[2], labelContent.Source().Font());
				rSquaredSize.Width += partSize.Width;
			}
			// The raise offset is a quarter of the text height; for example, 16 px text rises 4
			// px. That offset is added to the block height so the raised part stays inside the
			// box.
			float equationRise = equationSize.Height / 4f;
			if (equationLines.Count > 1)
			{
				equationSize.Height += equationRise;
			}
			float rSquaredRise = rSquaredSize.Height / 4f;
			if (equationLines.Count > 1)
			{
				rSquaredSize.Height += rSquaredRise;
			}
			// The box is as wide as the wider block and as tall as both blocks stacked.
			float boxWidth = (equationSize.Width > rSquaredSize.Width) ? equationSize.Width : rSquaredSize.Width;
			float boxHeight = equationSize.Height + rSquaredSize.Height;
			RectangleF box = new RectangleF(trendline.Location.X - boxWidth - 8f, trendline.Location.Y - boxHeight / 2f, boxWidth, boxHeight);
			if (isBarChart)
			{
				box = new RectangleF(trendline.Location.X - boxWidth / 2f, trendline.Location.Y + 10f, boxWidth, boxHeight);
			}
			// The box is rounded to whole pixels and passed through UpdateBounds, then the
			// resulting bounds are read back. The text is placed from that adjusted rectangle.
			labelContent.Source().Bounds = Rectangle.Round(box);
			labelContent.Source().UpdateBounds();
			RectangleF labelBox = new RectangleF(labelContent.Source().Bounds.X, labelContent.Source().Bounds.Y, labelContent.Source().Bounds.Width, labelContent.Source().Bounds.Height);
			trendline.Style.Context.AdjustRectBorderLimit(ref labelBox);
			RectangleF labelFrame = labelBox;
			// The background frame is grown by 2 px horizontally and 4 px vertically around the
			// text box.
			labelFrame.Inflate(2f, 4f);
			labelContent.Source().Fill().FillArea(labelFrame);
			labelContent.Source().Line.DrawRectangle(labelFrame);
			PointF position = labelBox.Location;
			float equationIndent = 0f;
			float rSquaredIndent = 0f;
			// The narrower block is centered by half the width difference. For example, an
			// equation 120 px wide over an R² 80 px wide indents the R² by 20 px.
			if (equationSize.Width > rSquaredSize.Width)
			{
				rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
			}
			else
			{
				equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
			}
			if (equationLines.Count > 0)
			{
				if (equationLines.Count == 1)
				{
					canvas.DrawString(equation, labelContent.Source().Font(), new SolidBrush(labelContent.Source().Color()), position);
				}
				else
				{
					// The first part is drawn lowered by the rise offset. The small second part
					// goes back up by the rise, so it appears raised. The third part, if any,
					// returns to the lowered baseline.
					position.X += equationIndent;
					position.Y += equationRise;
					string firstPart = (string)equationLines[0];
					canvas.DrawString(firstPart, labelContent.Source().Font(), new SolidBrush(labelContent.Source().Color()), position);
					SizeF partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, firstPart, labelContent.Source().Font());
					position.X += partSize.Width;
					position.Y -= equationRise;
					string secondPart = (string)equationLines[1];
					canvas.DrawString(secondPart, smallFont, new SolidBrush(labelContent.Source().Color()), position);
					if (equationLines.Count > 2)
					{
						partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, secondPart, smallFont);
						position.X += partSize.Width;
						position.Y += equationRise;
						string thirdPart = (string)equationLines[2];
						canvas.DrawString(thirdPart, labelContent.Source().Font(), new SolidBrush(labelContent.Source().Color()), position);
					}
				}
			}
			if (rSquaredLines.Count > 0)
			{
				// The R² block starts at the box's left edge, directly below the equation's
				// height, shifted by its own indent.
				position.X = labelBox.X;
				position.Y = labelBox.Y + equationSize.Height;
				position.X += rSquaredIndent;
				position.Y += rSquaredRise;
				string firstPart = (string)rSquaredLines[0];
				canvas.DrawString(firstPart, labelContent.Source().Font(), new SolidBrush(labelContent.Source().Color()), position);
				SizeF partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, firstPart, labelContent.Source().Font());
				position.X += partSize.Width;
				position.Y -= rSquaredRise;
				string secondPart = (string)rSquaredLines[1];
				canvas.DrawString(secondPart, smallFont, new SolidBrush(labelContent.Source().Color()), position);
				if (rSquaredLines.Count > 2)
				{
					partSize = RotatedTextHelper.MeasureUnwrappedText(canvas, secondPart, smallFont);
					position.X += partSize.Width;
					position.Y += rSquaredRise;
					string thirdPart = (string)rSquaredLines[2];
					canvas.DrawString(thirdPart, labelContent.Source().Font(), new SolidBrush(labelContent.Source().Color()), position);
				}
			}
		}
	}

	/// <summary>
	/// Turns the label's horizontal and vertical alignment into a TextAlignment and lays out the
	/// label's pages inside the given bounds using the label's font.
	/// </summary>
	private static void DrawLabelText(Canvas canvas, RectangleF bounds, DataLabelRenderer label)
	{
		TextAlignment alignment = new TextAlignment();
		alignment.Horizontal(RotatedTextHelper.ToStringAlignment(label.GetHorizontalAlign()));
		alignment.Vertical(RotatedTextHelper.ToStringAlignment(label.GetVerticalAlign()));
		TextBlockLayout layout = new TextBlockLayout(bounds, alignment, label.Pages(), label.Source().Font());
		layout.Draw(canvas);
	}

	/// <summary>
	/// Strips trailing '0' characters and the current culture's decimal separator from the end of
	/// the text. For example, "0.8500" becomes "0.85" and "12.000" becomes "12".
	/// </summary>
	private static string TrimTrailingZeros(string text)
	{
		if (text == null)
		{
			return "";
		}
		if (text == "")
		{
			return "";
		}
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int end = text.Length - 1;
		char current = text[end];
		while (current == '0' || current == separator)
		{
			end--;
			// Stops once every character has been consumed, so the substring below gets a length
			// of zero instead of a negative index.
			if (end < 0)
			{
				break;
			}
			current = text[end];
		}
		return text.Substring(0, end + 1);
	}
}
