// Written from its caller (AxisScaleSolver.RenderLayout.RenderLayout, the area-type group it names Column: one row of points per
// series, then the filled area drawn by ChartLayout3.LayoutChart.DrawSeries) after its twin in the PagePreview rendering,
// ChartPointBuilder.BuildLinePoints / BuildBarPoints (the same place in the twin dispatch ArrayConstantReader.PaintLayout, beside
// BuildSeriesPoints = ComputeStackedPoints and BuildPointList = LayoutSeries), with this rendering's members as
// ChartLayout3.cs/.LayoutChart.cs name them (GetXAxis/GetTitleBox, IsUpdating + Log10Value, isPrinting, GetIsPinned, GetFillSeries,
// CollectChildLayouts, CellRenderer3 units).
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	internal static ArrayList LayoutPoints(Canvas canvas, ChartView view, ChartSeriesGroup series, Rectangle bounds, float baseline, double baseValue, int count)
	{
		ArrayList result = new ArrayList();
		if (count < 2)
		{
			return result;
		}
		AxisKind kind = series.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (kind == AxisKind.Primary)
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
		}
		else
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
		}
		// A date category axis places points by date unit rather than by index, so that layout is
		// handed to the date overload below.
		if (categoryAxis.PrimaryScale() == Orientation2.Date)
		{
			return LayoutPoints(canvas, view, series, bounds, baseline, (float)baseValue);
		}
		// On an auto-scaled axis the limits and the base value are mapped through Log10Value, so
		// all three sit on the same scale before the offsets are taken.
		double maximum = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minimum = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		if (valueAxis.IsUpdating())
		{
			baseValue = DrawingUtils.Log10Value(baseValue);
		}
		bool isHidden = series.IsHidden();
		ElementStyle lineFormat = series.GetLineStyle();
		int intervals;
		int pointCount = count;
		if (categoryAxis.isPrinting)
		{
			pointCount = (int)categoryAxis.LeftMargin();
		}
		// With points between categories, each category gets a full slot and the point sits in its
		// middle; otherwise the first and last points touch the edges. Example: width 400 with 5
		// points gives step 80 between categories, and 100 with edges.
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			intervals = pointCount;
		}
		else
		{
			intervals = pointCount - 1;
			// A single point would divide by zero, so at least one interval is kept.
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double step = (double)bounds.Width / (double)intervals;
		int seriesIndex = series.GetIndex();
		ArrayList points = new ArrayList();
		ArrayList indices = new ArrayList();
		SampleCollection samples = series.GetSamples();
		for (int index = 0; index < count; index++)
		{
			ShapeElement sample = samples.GetPoint(index);
			double x = (float)step * index + 1f;
			if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
			{
				x += (float)(step / 2.0);
			}
			// A reversed category axis measures from the right edge.
			if (categoryAxis.FitToPage())
			{
				x = bounds.X + bounds.Width - x;
			}
			else
			{
				x = bounds.X + x;
			}
			// An empty sample is drawn on the baseline, and its index is recorded so the fill can
			// treat it apart.
			if (sample == null || sample.GetIsPinned())
			{
				points.Add(new PointF((float)x, baseline));
				indices.Add(index);
				continue;
			}
			double y = baseline;
			double value = sample.GetWidthValue();
			// Scales the distance from the base value to pixels. Example: value 30, base 0, range
			// 0 to 100, height 200 gives 60 pixels. An axis whose maximum equals its minimum
			// divides by zero here.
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
			ChartSeries3 errorBars = series.GetFillSeries();
			if (errorBars != null)
			{
				double plus = 0.0;
				double minus = 0.0;
				switch (errorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0.0;
						minus = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0.0;
						break;
					case StepKind2.Fixed:
						plus = errorBars.Weight();
						minus = plus;
						break;
					case StepKind2.Percentage:
						plus = errorBars.Weight() * Math.Abs(value) / 100.0;
						minus = plus;
						break;
				}
				// Error extents use the same value-to-pixel ratio as the point, so the bars line
				// up with the data scale.
				float plusHeight = (float)plus / (float)(maximum - minimum) * bounds.Height;
				float minusHeight = (float)minus / (float)(maximum - minimum) * bounds.Height;
				errorBars.AddPoint(point, plusHeight, minusHeight);
			}
		}
		DrawSeries(canvas, series, points, indices, baseline, isHidden, lineFormat, result, categoryAxis, bounds, seriesIndex);
		return result;
	}

	/// <summary>
	/// Places points by the date unit of each category, counted from the first unit of the axis, so
	/// gaps between dates keep their real spacing.
	/// </summary>
	private static ArrayList LayoutPoints(Canvas canvas, ChartView view, ChartSeriesGroup series, Rectangle bounds, float baseline, float baseValue)
	{
		ArrayList result = new ArrayList();
		AxisKind kind = series.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		ArrayList categories;
		if (kind == AxisKind.Primary)
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
			categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
		}
		else
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
			categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), view.IsDirty());
		}
		double minimum = valueAxis.BottomMargin();
		double maximum = valueAxis.LeftMargin();
		bool isHidden = series.IsHidden();
		ElementStyle lineFormat = series.GetLineStyle();
		int categoryCount = categories.Count;
		ValueRange range = categoryAxis.PrimaryUnit();
		int firstUnit = (int)categoryAxis.BottomMargin();
		int lastUnit = (int)categoryAxis.LeftMargin();
		int intervals;
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			intervals = CellRenderer3.GetUnitDifference(range, lastUnit, firstUnit, view.IsDirty()) + 1;
		}
		else
		{
			intervals = CellRenderer3.GetUnitDifference(range, lastUnit, firstUnit, view.IsDirty());
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double step = (double)bounds.Width / (double)intervals;
		int seriesIndex = series.GetIndex();
		ArrayList points = new ArrayList();
		ArrayList indices = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			ShapeElement sample = series.GetSamples().GetPoint(index);
			// Each category must parse as an integer date serial, or int.Parse throws.
			int unit = int.Parse(categories[index].ToString());
			unit = CellRenderer3.TruncateToUnit(range, unit, view.IsDirty());
			int unitOffset = CellRenderer3.GetUnitDifference(range, unit, firstUnit, view.IsDirty());
			float offset = (float)(step * unitOffset);
			if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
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
			if (sample == null || sample.GetIsPinned())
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
			// Points are inserted in ascending X order, because categories may be out of date
			// order and the fill needs a left-to-right outline. Empty samples are added at the end
			// without this ordering.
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
			ChartSeries3 errorBars = series.GetFillSeries();
			if (errorBars != null)
			{
				double plus = 0.0;
				double minus = 0.0;
				switch (errorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0.0;
						minus = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0.0;
						break;
					case StepKind2.Fixed:
						plus = errorBars.Weight();
						minus = plus;
						break;
					case StepKind2.Percentage:
						plus = errorBars.Weight() * Math.Abs(value) / 100.0;
						minus = plus;
						break;
				}
				// Unlike the overload above, the raw axis limits are used here with no Log10Value
				// mapping.
				float plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
				float minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
				errorBars.AddPoint(point, plusHeight, minusHeight);
			}
		}
		DrawSeries(canvas, series, points, indices, baseline, isHidden, lineFormat, result, categoryAxis, bounds, seriesIndex);
		return result;
	}
}
