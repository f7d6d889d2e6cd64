/*
 * Lays out one bar series group across its categories: it picks the category and value axes from
 * the group's layout mode, derives slot and bar widths from overlap and gap settings, then places
 * one rectangle per sample relative to the baseline. Each rectangle is clipped to plotArea, passed
 * to DrawLabelCell unless its height is zero, and recorded as a five-element object array in the
 * returned list. Error-bar anchors and lengths are added to the group's fill series along the way,
 * and a vertical category axis hands the whole job to the other overload.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static ArrayList BuildLabelRows(Canvas canvas, ChartSeriesGroup group, Rectangle plotArea, float baseline, double origin, int categoryCount)
	{
		ArrayList arrayList = new ArrayList();
		ChartView view = group.GetChartView();
		ElementList series = view.GetDataSeries();
		_ = series.Count;
		AxisKind kind = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		int groupCount;
		if (kind == AxisKind.Primary)
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
			groupCount = series.CountOfKind(AxisKind.Primary);
		}
		else
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
			groupCount = series.CountOfKind(AxisKind.Secondary);
		}
		if (categoryAxis.PrimaryScale() == Orientation2.Vertical)
		{
			return BuildLabelRows(canvas, group, plotArea, baseline, origin);
		}
		// With IsUpdating set, the range limits and origin all go through Log10Value, so the
		// height ratio below is taken on one scale.
		double maximum = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minimum = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		if (valueAxis.IsUpdating())
		{
			origin = DrawingUtils.Log10Value(origin);
		}
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeriesGroup firstGroup = view.GetDataSeries().FindFirstOfKind(kind);
		if (firstGroup != null)
		{
			overlap = firstGroup.Overlap() / 100f;
			gapWidth = firstGroup.GapWidth() / 100f;
		}
		int categories = categoryCount;
		if (categoryAxis.isPrinting)
		{
			categories = (int)categoryAxis.LeftMargin();
		}
		int slotCount;
		// With 5 categories on tick marks, slotCount is 4 and a 400-wide plot gives 100 per slot;
		// one category would give 0, so it is raised to 1 to avoid a zero divisor.
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			slotCount = categories;
		}
		else
		{
			slotCount = categories - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		// Zero-based place of this group among bar groups of the same kind; -1 means it is not
		// such a bar group, and an empty list is returned.
		int position = series.IndexOfMatch(group, kind, new PatternKind2[1] { PatternKind2.Bar });
		if (position == -1)
		{
			return arrayList;
		}
		int groupIndex = group.GetIndex();
		SampleCollection samples = group.GetSamples();
		for (int i = 0; i < samples.Count; i++)
		{
			ShapeElement sample = samples.ItemAt(i);
			// With slotWidth 100, groupCount 2, overlap 0 and gapWidth 1.5, barWidth is 100 / 3.5
			// ≈ 28.57 and gapSpace ≈ 42.86, half of it before the first bar.
			float barWidth = (float)slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			float offset = position * (barWidth - overlapWidth);
			float left = (float)slotWidth * i + gapSpace / 2f + offset;
			if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
			{
				// On tick marks the slot is centred on the tick, so the bar moves back half a
				// slot.
				left -= (float)(slotWidth / 2.0);
			}
			if (categoryAxis.FitToPage())
			{
				// Mirrors the bar horizontally within the plot area.
				left = plotArea.X + plotArea.Width - left - barWidth;
			}
			else
			{
				left = plotArea.X + left;
			}
			if (sample == null || sample.GetIsPinned())
			{
				continue;
			}
			double value = sample.GetWidthValue();
			// Signed, in pixels: positive when value lies below origin; zero height is still
			// recorded but not drawn.
			float height = (float)(origin - value) / (float)(maximum - minimum) * plotArea.Height;
			bool skipCell = false;
			if (height == 0f)
			{
				skipCell = true;
			}
			ChartSeries3 errorBars = group.GetFillSeries();
			if (errorBars != null && errorBars.Kind() != ChartKind.None)
			{
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				double plus = 0.0;
				double minus = 0.0;
				// Custom reads per-sample amounts, using 0 when a list is too short; Fixed uses
				// Weight on both sides; Percentage takes Weight percent of |value|; any other kind
				// leaves both at 0.
				switch (errorBars.Bounds())
				{
					case StepKind2.Custom:
						plus = ((errorBars.Items().Count > i) ? errorBars.ToDouble(errorBars.Items()[i]) : 0.0);
						minus = ((errorBars.Values().Count > i) ? errorBars.ToDouble(errorBars.Values()[i]) : 0.0);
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
				float plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Height;
				float minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Height;
				if (valueAxis.FitToPage())
				{
					anchor.Y -= height;
				}
				else
				{
					anchor.Y += height;
				}
				errorBars.AddPoint(anchor, plusLength, minusLength);
			}
			float top = baseline;
			// After this, height is non-negative and top is the rectangle's upper edge in either
			// direction.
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
			RectangleF rectangleF = new RectangleF(left, top, barWidth, height + 1f);
			// Clips to the plot area vertically; the bottom may run one pixel past it.
			if (rectangleF.Y < plotArea.Y)
			{
				rectangleF.Height -= plotArea.Y - rectangleF.Y;
				rectangleF.Y = plotArea.Y;
			}
			if (rectangleF.Bottom > (plotArea.Bottom + 1))
			{
				rectangleF.Height -= rectangleF.Bottom - plotArea.Bottom;
			}
			// Bars lying wholly outside the plot horizontally are dropped.
			if (!(rectangleF.Right >= (float)plotArea.X) || !(rectangleF.Left <= (float)plotArea.Right))
			{
				continue;
			}
			if (rectangleF.X < plotArea.X)
			{
				rectangleF.Width -= plotArea.X - rectangleF.X;
				rectangleF.X = plotArea.X;
			}
			else if (rectangleF.Right > plotArea.Right)
			{
				rectangleF.Width -= rectangleF.Right - plotArea.Right;
			}
			// Drops bars clipped to less than about a third of their width.
			if (!(rectangleF.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			if (!skipCell)
			{
				DrawLabelCell(canvas, sample, rectangleF, view.GetPalette(group.IsSelected()).GetColor(groupIndex), baseline, valueAxis);
			}
			object[] array = new object[5];
			bool extendsUp;
			if (rectangleF.Y < baseline)
			{
				extendsUp = true;
			}
			else if (value != 0.0)
			{
				extendsUp = false;
			}
			else
			{
				// A zero value gives no direction, so it follows the value axis's FitToPage
				// setting.
				extendsUp = !valueAxis.FitToPage();
			}
			// Entries are group index, sample index, clipped rectangle, category axis and
			// extendsUp.
			array[0] = groupIndex;
			array[1] = i;
			array[2] = rectangleF;
			array[3] = categoryAxis;
			array[4] = extendsUp;
			arrayList.Add(array);
		}
		return arrayList;
	}
}
