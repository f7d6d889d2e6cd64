/*
 * Turns a chart series' samples into screen points inside a bounds rectangle and passes them, with
 * the indices of missing samples, to DrawFilledArea, which fills the returned list.
 * BuildLinePoints spaces samples evenly by position. When the category axis orientation is Date,
 * it hands off to BuildBarPoints, which places each sample by the integer unit parsed from its
 * category and keeps the points sorted by X. Both methods choose the axis pair from the preview
 * according to the series' AxisKind. Both scale values against the value axis range and register
 * error-bar extents for each point with the series' FillFormat object.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartPointBuilder
{
	/// <summary>
	/// Returns an empty list when count is below two; otherwise the result list is filled only by
	/// DrawFilledArea at the end.
	/// </summary>
	internal static ArrayList BuildLinePoints(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle bounds, float baseline, double baseValue, int count)
	{
		ArrayList result = new ArrayList();
		if (count < 2)
		{
			return result;
		}
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		// Col series use HorizontalBar with RulerTopHost; every other kind uses VerticalBar with
		// RulerLeftHost.
		if (kind == AxisKind.Col)
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		else
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		if (categoryAxis.Orientation() == Orientation2.Date)
		{
			return BuildBarPoints(canvas, preview, series, bounds, baseline, (float)baseValue);
		}
		// On an auto-scaled value axis the limits and baseValue are passed through ToLog before
		// scaling.
		double maximum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minimum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		if (valueAxis.IsAutoScaled())
		{
			baseValue = valueAxis.ToLog(baseValue);
		}
		bool isHidden = series.IsHidden();
		LineFormat lineFormat = series.LineFormat();
		int intervals;
		int pointCount = count;
		// A selectable category axis takes its point count for spacing from LeftMargin, but the
		// loop below still runs over count samples.
		if (categoryAxis.isSelectable)
		{
			pointCount = (int)categoryAxis.LeftMargin();
		}
		// Example with width 300 and 4 points: between categories gives 4 intervals, step 75, and
		// each x is shifted by 37.5 to the slot centre; otherwise 3 intervals, step 100, with x at
		// 1, 101, 201, 301.
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			intervals = pointCount;
		}
		else
		{
			intervals = pointCount - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double step = (double)bounds.Width / (double)intervals;
		series.SeriesIndex();
		ArrayList points = new ArrayList();
		ArrayList indices = new ArrayList();
		SampleCollection2 samples = series.Points();
		for (int index = 0; index < count; index++)
		{
			LayoutNode sample = samples.GetSample(index);
			double x = (float)step * index + 1f;
			if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
			{
				x += (float)(step / 2.0);
			}
			if (categoryAxis.FitToPage())
			{
				// FitToPage on the category axis measures x back from the right edge, reversing
				// the order.
				x = bounds.X + bounds.Width - x;
			}
			else
			{
				x = bounds.X + x;
			}
			// Null or expanded samples sit on the baseline, and their index is recorded so
			// DrawFilledArea knows which positions are missing.
			if (sample == null || sample.GetIsExpanded())
			{
				points.Add(new PointF((float)x, baseline));
				indices.Add(index);
				continue;
			}
			double y = baseline;
			double value = sample.GetWidthValue();
			// Example: value 50, base 0, range 0 to 100, height 200 gives an offset of 100. y
			// moves up from the baseline, or down when the value axis is FitToPage.
			double offset = (value - baseValue) / (maximum - minimum) * bounds.Height;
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
			ChartSeries4 errorBars = series.FillFormat();
			if (errorBars != null)
			{
				double plus = 0.0;
				double minus = 0.0;
				// Custom reads per-index plus and minus amounts from Items and Values, using 0
				// past their ends. FixedValue uses Weight both ways, and Percentage takes Weight
				// percent of |value| (Weight 10, value -40 gives 4). Any other kind leaves both at
				// 0.
				switch (errorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0.0;
						minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0.0;
						break;
					case StepKind2.FixedValue:
						plus = errorBars.Weight();
						minus = plus;
						break;
					case StepKind2.Percentage:
						plus = errorBars.Weight() * Math.Abs(value) / 100.0;
						minus = plus;
						break;
				}
				// Error amounts are converted to pixels with the same scale as the sample offsets.
				float plusHeight = (float)plus / (float)(maximum - minimum) * bounds.Height;
				float minusHeight = (float)minus / (float)(maximum - minimum) * bounds.Height;
				errorBars.AddPoint(point, plusHeight, minusHeight);
			}
		}
		DrawFilledArea(canvas, series, points, indices, baseline, isHidden, lineFormat, result, categoryAxis, bounds);
		return result;
	}

	private static ArrayList BuildBarPoints(Canvas canvas, PagePreview preview, ChartSeries2 series, Rectangle bounds, float baseline, float baseValue)
	{
		ArrayList result = new ArrayList();
		AxisKind kind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		ArrayList categories;
		if (kind == AxisKind.Col)
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
			// Categories are flattened from the primary or the secondary page list, matching the
			// axis pair.
			categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().PrimaryList, preview.IsDirty());
		}
		else
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
			categories = ArrayConstantReader.FlattenNodes(preview.PageListHost().SecondaryList, preview.IsDirty());
		}
		double minimum = valueAxis.BottomMargin();
		double maximum = valueAxis.LeftMargin();
		bool isHidden = series.IsHidden();
		LineFormat lineFormat = series.LineFormat();
		int categoryCount = categories.Count;
		ValueRange range = categoryAxis.Kind();
		int firstUnit = (int)categoryAxis.BottomMargin();
		int lastUnit = (int)categoryAxis.LeftMargin();
		int intervals;
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			// Spacing counts axis units between the first and last unit, adding one slot when
			// centring between categories.
			intervals = LabelRenderer.GetUnitDifference(range, lastUnit, firstUnit, preview.IsDirty()) + 1;
		}
		else
		{
			intervals = LabelRenderer.GetUnitDifference(range, lastUnit, firstUnit, preview.IsDirty());
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double step = (double)bounds.Width / (double)intervals;
		series.SeriesIndex();
		ArrayList points = new ArrayList();
		ArrayList indices = new ArrayList();
		// Iterates over the categories rather than a sample count, reading the sample at the same
		// index.
		for (int index = 0; index < categoryCount; index++)
		{
			LayoutNode sample = series.Points().GetSample(index);
			// Each category must parse as an integer; int.Parse throws on any other text.
			int unit = int.Parse(categories[index].ToString());
			unit = LabelRenderer.TruncateToUnit(range, unit, preview.IsDirty());
			// Example: first unit 10, category unit 13 and step 20 place the point 60 pixels
			// along, plus 10 when centred.
			int unitOffset = LabelRenderer.GetUnitDifference(range, unit, firstUnit, preview.IsDirty());
			float offset = (float)(step * unitOffset);
			if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
			{
				offset += (float)(step / 2.0);
			}
			float x;
			if (categoryAxis.FitToPage())
			{
				x = bounds.X + bounds.Width - offset;
			}
			else
			{
				x = bounds.X + offset;
			}
			if (sample == null || sample.GetIsExpanded())
			{
				points.Add(new PointF(x, baseline));
				indices.Add(index);
				continue;
			}
			float y = baseline;
			float value = (float)sample.GetWidthValue();
			float height = (value - baseValue) / (float)(maximum - minimum) * bounds.Height;
			if (valueAxis.FitToPage())
			{
				y += height;
			}
			else
			{
				y -= height;
			}
			PointF point = new PointF(x, y);
			// Inserts the point before the first existing point with a larger X, so the list stays
			// ordered by X. Baseline placeholders also take part in the comparison, and an equal X
			// goes after the existing point.
			int position = 0;
			while (position < points.Count)
			{
				if (points[position] != null && point.X < ((PointF)points[position]).X)
				{
					points.Insert(position, point);
					break;
				}
				position++;
			}
			if (position == points.Count)
			{
				points.Add(point);
			}
			ChartSeries4 errorBars = series.FillFormat();
			if (errorBars != null)
			{
				double plus = 0.0;
				double minus = 0.0;
				switch (errorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0.0;
						minus = errorBars.Values().Count > index ? errorBars.ConvertToDouble(errorBars.Values()[index]) : 0.0;
						break;
					case StepKind2.FixedValue:
						plus = errorBars.Weight();
						minus = plus;
						break;
					case StepKind2.Percentage:
						plus = errorBars.Weight() * Math.Abs(value) / 100.0;
						minus = plus;
						break;
				}
				// The pixel scale is recomputed here from the category-free value axis limits,
				// matching minimum and maximum above.
				float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
				float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
				errorBars.AddPoint(point, plusHeight, minusHeight);
			}
		}
		DrawFilledArea(canvas, series, points, indices, baseline, isHidden, lineFormat, result, categoryAxis, bounds);
		return result;
	}
}
