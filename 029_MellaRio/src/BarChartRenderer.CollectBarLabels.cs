/*
 * Lays out horizontal bars for one series group and returns, for each drawn data point, an object
 * array holding the group index, the point index, the clipped bar bounds and a flag for which side
 * the label goes on. Categories run vertically: each category gets a slot of the plot height,
 * which is split into bars using the group's overlap and gap percentages. The group's position
 * among bar groups on the same axis picks its bar within the slot. Bar length is the distance from
 * the cross value to the point's value, scaled by the value axis range to the plot width. Error
 * bar points and captions are produced as side effects during the loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartRenderer
{
	private static ArrayList CollectBarLabels(Canvas canvas, ChartView view, ChartSeriesGroup group, Rectangle plotArea, float originX, double crossValue)
	{
		AxisKind axisKind = group.GetLayoutMode();
		PatternKind2 pattern = PatternKind2.Bar;
		ElementList series = view.GetDataSeries();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		int barCount;
		ArrayList categories;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
			barCount = series.CountByKindAndTag(AxisKind.Primary, PatternKind2.Bar);
			categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
		}
		else
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
			barCount = series.CountByKindAndTag(AxisKind.Secondary, PatternKind2.Bar);
			categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), view.IsDirty());
		}
		// When the value axis reports IsUpdating, the limits and the cross value all go through
		// Log10Value, so the scaling below works in that converted space.
		double maxValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		crossValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(crossValue) : crossValue;
		float overlap = group.Overlap() / 100f;
		float gapWidth = group.GapWidth() / 100f;
		ArrayList labels = new ArrayList();
		int count = categories.Count;
		ValueRange unit = categoryAxis.PrimaryUnit();
		int minCategory = (int)categoryAxis.BottomMargin();
		int maxCategory = (int)categoryAxis.LeftMargin();
		int slotCount;
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			// Between-categories or printing mode adds one slot so the last category gets its own
			// slot. Otherwise the count is clamped to at least 1, which avoids dividing by zero
			// below.
			slotCount = CellRenderer3.GetUnitDifference(unit, maxCategory, minCategory, view.IsDirty()) + 1;
		}
		else
		{
			slotCount = CellRenderer3.GetUnitDifference(unit, maxCategory, minCategory, view.IsDirty());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)plotArea.Height / (double)slotCount;
		for (int index = 0; index < count; index++)
		{
			ShapeElement point = group.GetDataPoints().GetPoint(index);
			// Example: slotHeight 60, barCount 2, overlap 0 and gapWidth 1 (100%) give 60 / (2 - 0
			// + 1) = 20, so each bar is 20 high and a 20-high gap is shared half above and half
			// below.
			float barHeight = (float)(slotHeight / (barCount - overlap * (barCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[index].ToString());
			category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
			int offset = CellRenderer3.GetUnitDifference(unit, category, minCategory, view.IsDirty());
			float slotOffset = (float)(slotHeight * offset);
			if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
			{
				// In this mode categories sit on slot boundaries, so the bar is moved back half a
				// slot to centre it on its category.
				slotOffset -= (float)(slotHeight / 2d);
			}
			float top;
			// Without FitToPage, categories stack upward from the plot bottom; with it, they stack
			// downward from the top.
			if (!categoryAxis.FitToPage())
			{
				top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
			}
			else
			{
				top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
			}
			int position = series.IndexOfMatch(group, axisKind, new PatternKind2[1] { pattern });
			int groupIndex = group.GetIndex();
			if (!categoryAxis.FitToPage())
			{
				top -= position * (barHeight - overlapHeight);
			}
			else
			{
				top += position * (barHeight - overlapHeight);
			}
			if (point == null || point.GetIsPinned())
			{
				continue;
			}
			double value = point.GetWidthValue();
			// The result is positive when the value is below the cross value. Example: cross 0,
			// value 50, range 0..100 and plot width 200 give -100.
			float width = (float)(crossValue - value) / (float)(maxValue - minValue) * plotArea.Width;
			bool isZero = width == 0f;
			float left = originX;
			ChartSeries3 errorBars = group.GetFillSeries();
			PointF errorOrigin = new PointF(originX, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.Bounds())
				{
				case StepKind2.Custom:
					plus = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0d;
					minus = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0d;
					break;
				case StepKind2.FixedValue:
					plus = errorBars.Weight();
					minus = plus;
					break;
				case StepKind2.Percentage:
					plus = errorBars.Weight() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}
				// Error lengths use the same value-to-pixel scale as the bar itself.
				plusLength = (float)plus / (float)(maxValue - minValue) * plotArea.Width;
				minusLength = (float)minus / (float)(maxValue - minValue) * plotArea.Width;
				if (valueAxis.FitToPage())
				{
					errorOrigin.X += width;
				}
				else
				{
					errorOrigin.X -= width;
				}
				errorBars.AddPoint(errorOrigin, plusLength, minusLength);
			}
			// Width is made non-negative here, and left is moved so the rectangle spans the bar in
			// the direction set by the value axis.
			if (valueAxis.FitToPage())
			{
				if (width < 0f)
				{
					width = -width;
					left -= width;
				}
			}
			else if (width < 0f)
			{
				width = -width;
			}
			else
			{
				left -= width;
			}
			RectangleF bounds = new RectangleF(left, top, width + 1f, barHeight);
			// The bar is clipped vertically first, then skipped if it lies wholly outside the plot
			// horizontally, then clipped horizontally.
			if (bounds.Y < plotArea.Y)
			{
				bounds.Height -= plotArea.Y - bounds.Y;
				bounds.Y = plotArea.Y;
			}
			if (bounds.Bottom > plotArea.Bottom + 1)
			{
				bounds.Height -= bounds.Bottom - plotArea.Bottom;
			}
			if (!(bounds.Right >= plotArea.X) || !(bounds.Left <= plotArea.Right))
			{
				continue;
			}
			if (bounds.X < plotArea.X)
			{
				bounds.Width -= plotArea.X - bounds.X;
				bounds.X = plotArea.X;
			}
			if (bounds.Right > plotArea.Right)
			{
				bounds.Width -= bounds.Right - plotArea.Right;
			}
			// Bars clipped to under about a third of their height are dropped. For barHeight 20,
			// the clipped height must be at least about 5.33.
			if (!(bounds.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}
			// A zero-length bar still gets a label entry, but no caption is drawn for it.
			if (!isZero)
			{
				DrawCaption(canvas, point, bounds, view.GetPalette(group.IsSelected()).GetColor(groupIndex), originX, valueAxis);
			}
			object[] label = new object[4];
			bool labelAfter;
			// For a zero value the label side falls back to the value axis direction.
			if (bounds.X < originX)
			{
				labelAfter = false;
			}
			else if (value != 0d)
			{
				labelAfter = true;
			}
			else
			{
				labelAfter = !valueAxis.FitToPage();
			}
			label[0] = groupIndex;
			label[1] = index;
			label[2] = bounds;
			label[3] = labelAfter;
			labels.Add(label);
		}
		return labels;
	}
}
