using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	/// <summary>
	/// Returns one object[5] per drawn point of this series: series index, category index, the
	/// unclipped column rectangle, the value axis and whether the column sits above start_y. Empty
	/// points and columns that are clipped away produce no entry.
	/// </summary>
	internal static ArrayList BuildColumnRegions(Canvas context,
		DataSeries2 chart,
		Rectangle rect,
		float start_y,
		double crossValue,
		int pointCount)
	{
		PageRenderer2 XArae = chart.GetRenderer();
		SegmentCollection XInterManager = XArae.Sheets();
		AxisKind groupInter = chart.GetAxisKind();
		AxisScale3 valueAxis;
		AxisScale3 categoryAxis;
		int categorys;
		// Any non-primary series measures against the right and bottom axes and counts only
		// secondary series when sharing a slot.
		if (groupInter != AxisKind.Primary)
		{
			valueAxis = XArae.RightMargin();
			categoryAxis = XArae.BottomMargin();
			categorys = XInterManager.CountByAxis(AxisKind.Secondary);
		}
		else
		{
			valueAxis = XArae.LeftMargin();
			categoryAxis = XArae.TopMargin();
			categorys = XInterManager.CountByAxis(AxisKind.Primary);
		}

		// A horizontal value axis means bars rather than columns, so the layout is handed to
		// BuildChartItems.
		if (valueAxis.Orientation() == Orientation2.Horizontal)
			return BuildChartItems(context, chart, rect, start_y, crossValue);

		// On a log scale, max, min and crossValue are all converted, so heights stay linear in log
		// space.
		double max;
		if (categoryAxis.IsLogScale())
			max = categoryAxis.ToLogValue(categoryAxis.MaxValue());
		else
			max = categoryAxis.MaxValue();
		double min;
		if (categoryAxis.IsLogScale())
			min = categoryAxis.ToLogValue(categoryAxis.MinValue());
		else
			min = categoryAxis.MinValue();
		if (categoryAxis.IsLogScale())
			crossValue = categoryAxis.ToLogValue(crossValue);

		// Overlap and gap arrive as percentages, so 150 becomes 1.5. With no group, there is no
		// overlap and a 150% gap.
		float w1 = 0.0f;
		float w2 = 1.5f;
		DataSeries2 group = XArae.Sheets().FindGroup(groupInter);
		if (group != null)
		{
			w1 = group.Overlap() / 100f;
			w2 = group.GapWidth() / 100f;
		}

		ArrayList areaCollection = new ArrayList();
		int slots;
		int count = pointCount;
		if (valueAxis.IsDateAxis)
			count = (int)valueAxis.MaxValue();
		// Columns placed on ticks use count-1 slots, so 5 points give 4 slots. One point still
		// gets one slot.
		if (valueAxis.IsBetweenCategories() || XArae.IsLayoutDirty())
		{
			slots = count;
		}
		else
		{
			slots = count - 1;
			if (slots == 0)
				slots = 1;
		}

		double bar_width = (double)rect.Width / (double)slots;
		int seriesPosition = XInterManager.IndexOfSeries(chart, groupInter, new TokenKind5[] { TokenKind5.Excluded });
		if (seriesPosition == -1)
			return areaCollection;

		int serieses = chart.GetSeriesIndex();
		PointCollection z_val = chart.GetPoints();
		for (int cat = 0; cat < z_val.Count; cat++)
		{
			DataPoint point = z_val.GetAt(cat);
			// For example, bar_width 100 with two series, no overlap and gap 1.5 gives 100/3.5 ≈
			// 28.6. The second series then starts 21.4 + 28.6 = 50 into the slot.
			float cat_width = (float)bar_width / (categorys - w1 * (categorys - 1) + w2);
			float w1_width = cat_width * w1;
			float w2_width = cat_width * w2;
			float w_pad = seriesPosition * (cat_width - w1_width);
			float xPos = (float)bar_width * cat + w2_width / 2f + w_pad;
			// On-tick placement shifts left by half a slot so the group centres on its tick.
			if (!valueAxis.IsBetweenCategories() && !XArae.IsLayoutDirty())
				xPos -= (float)(bar_width / 2d);
			// Mirroring also subtracts cat_width, so the left edge of the column stays its left
			// edge.
			if (valueAxis.IsReversed())
				xPos = rect.X + rect.Width - xPos - cat_width;
			else
				xPos = rect.X + xPos;

			if (point == null || point.IsEmpty())
				continue;

			double value = point.Value();
			// The result is signed. With cross 0, value 50, range 100 and rect height 200, it is
			// -100, so the column rises 100 above start_y.
			float height = (float)(crossValue - value) / (float)(max - min) * rect.Height;
			bool flat = height == 0f;

			DrawingSurface errorBars = chart.ErrorBars();
			if (errorBars != null && errorBars.Mode() != LabelPosition3.Horizontal)
			{
				PointF anchor = new PointF(xPos + cat_width / 2f, start_y);
				double plus = 0d;
				double minus = 0d;
				switch (errorBars.Tool())
				{
					case LabelPosition.Custom:
						if (errorBars.Items().Count > cat)
							plus = errorBars.ConvertToDouble(errorBars.Items()[cat]);
						else
							plus = 0d;
						if (errorBars.MinusItems().Count > cat)
							minus = errorBars.ConvertToDouble(errorBars.MinusItems()[cat]);
						else
							minus = 0d;
						break;
					case LabelPosition.Fixed:
						plus = errorBars.Scale();
						minus = plus;
						break;
					case LabelPosition.Percentage:
						plus = errorBars.Scale() * Math.Abs(value) / 100d;
						minus = plus;
						break;
				}
				float plusHeight = (float)plus / (float)(max - min) * rect.Height;
				float minusHeight = (float)minus / (float)(max - min) * rect.Height;
				// The signed height moves the anchor from the cross line to the value end of the
				// column.
				if (categoryAxis.IsReversed())
					anchor.Y -= height;
				else
					anchor.Y += height;
				errorBars.AddShape(anchor, plusHeight, minusHeight);
			}

			// Height is made positive here, and top is shifted, so the rectangle grows the right
			// way for each axis direction.
			float top = start_y;
			if (categoryAxis.IsReversed())
			{
				if (height < 0f)
					height = -height;
				else
					top -= height;
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}

			RectangleF dbl = new RectangleF(xPos, top, cat_width, height + 1f);
			// dot keeps the unclipped rectangle for the result. dbl is clipped for visibility
			// tests and label fitting.
			RectangleF dot = new RectangleF(dbl.X, dbl.Y, dbl.Width, dbl.Height);

			if (dbl.Y < rect.Y)
			{
				dbl.Height -= rect.Y - dbl.Y;
				dbl.Y = rect.Y;
			}
			// The bottom may overhang by one pixel before it is trimmed.
			if (dbl.Bottom > rect.Bottom + 1)
				dbl.Height -= dbl.Bottom - rect.Bottom;

			if (!(dbl.Right >= rect.X) || !(dbl.Left <= rect.Right))
				continue;

			if (dbl.X < rect.X)
			{
				dbl.Width -= rect.X - dbl.X;
				dbl.X = rect.X;
			}
			if (dbl.Right > rect.Right)
				dbl.Width -= dbl.Right - rect.Right;

			// For example, with cat_width 28, a clipped width of 7 fails (8 < 9) and is skipped.
			if (!(dbl.Width + 1f >= (cat_width - 1f) / 3f))
				continue;

			if (!flat)
				FitLabelToBounds(context, point, dbl, start_y, categoryAxis, rect);

			object[] item = new object[5];
			bool above;
			if (dbl.Y < start_y)
				above = true;
			else if (value == 0d)
				above = !categoryAxis.IsReversed();
			else
				above = false;

			item[0] = serieses;
			item[1] = cat;
			item[2] = dot;
			item[3] = valueAxis;
			item[4] = above;
			areaCollection.Add(item);
		}
		return areaCollection;
	}

	/// <summary>
	/// Editor bounds get the full rect. An adjustable layout instead gets the width less half its
	/// line width, when wider than that, and a height of at least 1. RectangleF is a struct, so the
	/// caller's rectangle is not changed.
	/// </summary>
	private static void ApplyItemBounds(Canvas context, CellEditor serie, RectangleF rect)
	{
		serie.Editor().SetBounds(rect);
		if (serie.Layout().IsAdjustable())
		{
			if (rect.Width > serie.Layout().LineWidth() / 2f)
				rect.Width -= serie.Layout().LineWidth() / 2f;
			if (rect.Height < 1f)
				rect.Height = 1f;
			serie.Layout().Apply(rect);
		}
	}
}
