/*
 * Lays out percent-stacked area charts and draws their filled areas. LayoutChart finds the series
 * groups on one axis that use the percent-stacked pattern. For each category it turns a group's
 * running stacked sum, divided by the total of absolute values, into a pixel point, and records
 * error-bar extents for the requested group. It then passes the point lists and the labels list it
 * returns to DrawConnectors. InsertSortedByX keeps each point list ordered by X, and DrawSeries
 * fills baseline-closed polygons split at gap indices, using GetBounds to size the fill brush.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
	private static ArrayList LayoutChart(Canvas canvas, ChartView view, ChartSeriesGroup seriesGroup, Rectangle plotArea, float baseLine, AxisKind axisKind)
	{
		ArrayList labels = new ArrayList();
		PatternKind2 pattern = PatternKind2.PercentStacked;
		ElementList elements = view.GetDataSeries();
		// With no percent-stacked group on this axis, nothing is laid out and the empty labels
		// list is returned.
		ChartSeriesGroup firstGroup = view.GetDataSeries().FindFirstByKindAndTag(axisKind, pattern);
		if (firstGroup == null)
			return labels;

		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		ArrayList categories;
		if (axisKind == AxisKind.Primary)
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

		float origin = 0f;
		// The origin sits at the fraction LeftMargin / (LeftMargin - BottomMargin) of the plot
		// height, measured from the bottom when FitToPage is set and from the top otherwise. For
		// example, margins 25 and -75 give 0.25, so origin = Bottom - 0.25 * Height.
		if (valueAxis.FitToPage())
			origin = plotArea.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		else
			origin = plotArea.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
		valueAxis.BottomMargin();
		valueAxis.LeftMargin();

		bool hidden = firstGroup.IsHidden();
		ElementStyle lineStyle = firstGroup.GetLineStyle();
		int categoryCount = categories.Count;
		ValueRange unit = categoryAxis.PrimaryUnit();
		int minimum = (int)categoryAxis.BottomMargin();
		int maximum = (int)categoryAxis.LeftMargin();
		int slotCount = 0;
		// Between-categories or printing layouts reserve one extra slot so points can sit at slot
		// centres. Otherwise the slot count is floored at 1 to keep slotWidth finite. Example: a
		// unit difference of 3 gives 4 slots, and a width of 400 gives slotWidth 100.
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			slotCount = CellRenderer3.GetUnitDifference(unit, maximum, minimum, view.IsDirty()) + 1;
		}
		else
		{
			slotCount = CellRenderer3.GetUnitDifference(unit, maximum, minimum, view.IsDirty());
			if (slotCount == 0)
				slotCount = 1;
		}

		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		IList stackedGroups = elements.CollectMatches(axisKind, new PatternKind2[] { pattern });
		ArrayList drawnGroups = new ArrayList();
		// Only the group being drawn and the group directly before it in stacking order are
		// computed; the earlier group supplies the lower edge.
		int position = elements.IndexOfMatch(seriesGroup, axisKind, new PatternKind2[] { pattern });
		ChartSeriesGroup previousGroup = null;
		if (position > 0)
			previousGroup = elements.FindMatchAt(position - 1, axisKind, new PatternKind2[] { pattern });
		if (previousGroup != null)
			drawnGroups.Add(previousGroup);
		drawnGroups.Add(seriesGroup);

		for (int groupIndex = 0; groupIndex < drawnGroups.Count; groupIndex++)
		{
			ChartSeriesGroup group = (ChartSeriesGroup)drawnGroups[groupIndex];
			int groupPosition = elements.IndexOfMatch(group, axisKind, new PatternKind2[] { pattern });
			int elementIndex = group.GetIndex();
			ArrayList points = new ArrayList();
			for (int category = 0; category < categoryCount; category++)
			{
				ShapeElement dataPoint = elements.ElementAt(elementIndex).GetDataPoints().GetPoint(category);
				int categoryValue = int.Parse(categories[category].ToString());
				categoryValue = CellRenderer3.TruncateToUnit(unit, categoryValue, view.IsDirty());
				int offset = CellRenderer3.GetUnitDifference(unit, categoryValue, minimum, view.IsDirty());
				float distance = (float)(slotWidth * offset);
				CellRenderer3.GetUnitDifference(unit, CellRenderer3.AddUnits(categoryAxis.PrimaryUnit(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), categoryValue, view.IsDirty()), categoryValue, view.IsDirty());
				// Centred placement shifts each point half a slot to the right.
				if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
					distance += (float)(slotWidth / 2d);

				float pointX = 0f;
				// FitToPage mirrors the category axis, measuring distance from the right edge.
				if (!categoryAxis.FitToPage())
					pointX = plotArea.X + distance;
				else
					pointX = plotArea.X + plotArea.Width - distance;

				// A missing or pinned point falls back to the baseline, or to this category's
				// entry in the nearest earlier group whose entry is not null.
				if (dataPoint == null || dataPoint.GetIsPinned())
				{
					PointF point = new PointF(pointX, baseLine);
					int previous = groupIndex;
					while (previous > 0 && ((ArrayList)seriesPoints[previous - 1])[category] == null)
						previous--;
					if (previous > 0)
						point = (PointF)((ArrayList)seriesPoints[previous - 1])[category];
					InsertSortedByX(point, points);
					continue;
				}

				double value = dataPoint.GetWidthValue();
				double stackedValue = value;
				double total = 0d;
				// stackedValue adds the values of every group below this one in stacking order,
				// while total sums absolute values across the whole stack. Example: values 30 then
				// 20 give stackedValue 50 for the second group and total 50, which is 100 percent.
				for (int lowerIndex = 0; lowerIndex < groupPosition; lowerIndex++)
				{
					ShapeElement lower = ((ChartSeriesGroup)stackedGroups[lowerIndex]).GetDataPoints().GetPoint(category);
					if (lower != null)
						stackedValue += lower.GetWidthValue();
				}
				for (int memberIndex = 0; memberIndex < stackedGroups.Count; memberIndex++)
				{
					ShapeElement member = ((ChartSeriesGroup)stackedGroups[memberIndex]).GetDataPoints().GetPoint(category);
					if (member != null)
						total += Math.Abs(member.GetWidthValue());
				}

				float height = 0f;
				// A zero total leaves height 0, which puts the point on the origin and avoids
				// dividing by zero.
				if (total != 0d)
					height = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;

				float pointY;
				// Negative or zero sums go on the opposite side of the origin; FitToPage flips
				// both directions.
				if (valueAxis.FitToPage())
					pointY = stackedValue <= 0d ? origin - height : origin + height;
				else
					pointY = stackedValue <= 0d ? origin + height : origin - height;

				PointF location = new PointF(pointX, pointY);
				InsertSortedByX(location, points);

				// Error bars are recorded only for the requested group, not for the earlier one
				// drawn beneath it.
				if (group.Equals(seriesGroup))
				{
					ChartSeries3 errorBars = seriesGroup.GetFillSeries();
					if (errorBars != null)
					{
						double firstAmount = 0d;
						double secondAmount = 0d;
						switch (errorBars.Bounds())
						{
							case StepKind2.Custom:
								// Custom amounts are read by category index, and a missing entry
								// counts as 0.
								firstAmount = errorBars.Items().Count > category ? errorBars.ToDouble(errorBars.Items()[category]) : 0d;
								secondAmount = errorBars.Values().Count > category ? errorBars.ToDouble(errorBars.Values()[category]) : 0d;
								break;
							case StepKind2.Fixed:
								firstAmount = errorBars.Weight();
								secondAmount = firstAmount;
								break;
							case StepKind2.Percentage:
								// Example: weight 10 and value 20 give 2. With total 50 that
								// becomes 4 percent, and with a range of 100 and a height of 200
								// it becomes 8 pixels.
								firstAmount = errorBars.Weight() * Math.Abs(value) / 100d;
								secondAmount = firstAmount;
								break;
						}
						// Amounts are rescaled to percent of the stack total before being
						// converted to pixels, the same way as the point height.
						secondAmount = total != 0d ? secondAmount * 100d / total : 0d;
						firstAmount = total != 0d ? firstAmount * 100d / total : 0d;
						float firstHeight = (float)firstAmount / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
						float secondHeight = (float)secondAmount / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Height;
						errorBars.AddPoint(location, firstHeight, secondHeight);
					}
				}
			}
			seriesPoints.Add(points);
		}

		DrawConnectors(canvas, drawnGroups, seriesPoints, baseLine, hidden, lineStyle, labels, categoryAxis, plotArea);
		return labels;
	}

	/// <summary>
	/// Inserts before the first non-null item with a strictly larger X, so a point whose X equals
	/// existing points goes after them. An empty list, or a point with no larger X, gets appended.
	/// </summary>
	private static void InsertSortedByX(PointF point, IList list)
	{
		PointF item = default(PointF);
		if (list.Count != 0)
		{
			int index = 0;
			while (index < list.Count)
			{
				if (list[index] != null)
				{
					item = (PointF)list[index];
					if (point.X < item.X)
					{
						list.Insert(index, point);
						return;
					}
				}
				index++;
			}
			list.Add(point);
		}
		else
		{
			list.Add(point);
		}
	}

	/// <summary>
	/// An empty array yields a zero-sized rectangle at (0, 0).
	/// </summary>
	internal static RectangleF GetBounds(PointF[] points)
	{
		float minX = 0.0f;
		float maxX = 0.0f;
		float minY = 0.0f;
		float maxY = 0.0f;
		if (points.Length > 0)
		{
			minX = points[0].X;
			maxX = points[0].X;
			minY = points[0].Y;
			maxY = points[0].Y;
			for (int index = 1; index < points.Length; ++index)
			{
				PointF pointF = points[index];
				if (pointF.X < minX)
					minX = pointF.X;
				if (pointF.Y < minY)
					minY = pointF.Y;
				if (pointF.X > maxX)
					maxX = pointF.X;
				if (pointF.Y > maxY)
					maxY = pointF.Y;
			}
		}
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	private static void DrawSeries(Canvas canvas, ChartSeriesGroup seriesGroup, IList points, ArrayList gapIndices, float baseLine, bool drawDropLines, ElementStyle dropLineStyle, ArrayList labels, ChartLayout layout, Rectangle plotArea, int seriesIndex)
	{
		// With fewer than two points nothing is drawn and no labels are queued.
		if (points.Count < 2)
			return;
		// The clip is one pixel below the plot top and two pixels wider. The saved graphics state
		// is restored at the end.
		Rectangle rectangle = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width + 2, plotArea.Height);
		GraphicsState state = canvas.Save();
		canvas.ClipBounds();
		canvas.SetClip(rectangle);

		// Visible-series mode queues one label halfway between the baseline and the middle point,
		// averaging the two middle points for an even count. The label is queued only if data
		// point 0 exists. Otherwise each non-gap point with data gets its own label, placed
		// halfway down to the baseline.
		if (seriesGroup.HasVisibleSeries())
		{
			PointF labelPoint = PointF.Empty;
			if (points.Count % 2 != 0)
			{
				PointF middle = (PointF)points[points.Count / 2];
				labelPoint = new PointF(middle.X, (middle.Y + baseLine) / 2f);
			}
			else
			{
				PointF right = (PointF)points[points.Count / 2];
				PointF left = (PointF)points[points.Count / 2 - 1];
				labelPoint.X = (right.X + left.X) / 2f;
				labelPoint.Y = ((right.Y + baseLine) / 2f + (left.Y + baseLine) / 2f) / 2f;
			}
			if (seriesGroup.PointsRef().GetPoint(0) != null)
				labels.Add(new object[] { seriesGroup.GetIndex(), 0, labelPoint, layout });
		}
		else
		{
			for (int index = 0; index < points.Count; index++)
			{
				PointF point = (PointF)points[index];
				if (ContainsValue(index, gapIndices) || seriesGroup.PointsRef().GetPoint(index) == null)
					continue;
				labels.Add(new object[] { seriesGroup.GetIndex(), index, new PointF(point.X, (point.Y + baseLine) / 2f), layout });
			}
		}

		// Points accumulate until a gap index or the last point. A gap point is excluded and ends
		// the current run. The last point is added first when it is not a gap.
		ArrayList segment = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			PointF point = (PointF)points[index];
			bool isGap = ContainsValue(index, gapIndices);
			if (!isGap && index != points.Count - 1)
			{
				segment.Add(point);
				continue;
			}
			if (!isGap)
				segment.Add(point);

			if (segment.Count > 1)
			{
				// The polygon lists the top points forward, then their baseline projections
				// backward. For example, A, B, C become A, B, C, C', B', A'.
				PointF[] polygon = new PointF[2 * segment.Count];
				for (int corner = 0; corner < segment.Count; corner++)
				{
					PointF top = (PointF)segment[corner];
					polygon[corner] = top;
					polygon[polygon.Length - 1 - corner] = new PointF(top.X, baseLine);
				}
				RectangleF boundingBox = GetBounds(polygon);
				Brush brush = BrushFactory3.CreateBrush(seriesGroup.GetErrorBars(), boundingBox);
				try
				{
					canvas.FillPolygon(brush, polygon);
					using (Pen pen = LineStyleRenderer.CreateDashedPen(seriesGroup.GetLineStyle()))
						canvas.DrawPolygon(pen, polygon);
				}
				finally
				{
					// The brush is disposed in finally so it is released even if filling or
					// outlining throws.
					if (brush != null)
						brush.Dispose();
				}
				PointF first = polygon[0];
				// Draws a vertical edge from the first top point down to the baseline.
				LineStyleRenderer.DrawLineCoords(canvas, first.X, first.Y, first.X, baseLine, seriesGroup.GetLineStyle());
			}
			segment = new ArrayList();
		}

		if (drawDropLines)
		{
			// Drop lines skip the first and last points as well as gap indices.
			for (int index = 1; index < points.Count - 1; index++)
			{
				PointF point = (PointF)points[index];
				if (!ContainsValue(index, gapIndices))
					LineStyleRenderer.DrawLineCoords(canvas, point.X, point.Y, point.X, baseLine, dropLineStyle);
			}
		}

		seriesGroup.IsReversed();
		canvas.Restore(state);
	}
}
