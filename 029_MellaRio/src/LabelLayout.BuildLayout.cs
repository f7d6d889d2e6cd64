/*
 * Lays out a line-style chart group inside bounds, draws its lines, and returns anchors for its
 * data labels. It chooses a category axis and a value axis from the group's layout mode, or hands
 * off to LayoutBarSegments. For each matching series it stacks values, maps each point to pixels,
 * and draws drop lines, error bars and the group's own path. A second pass over categories uses
 * every series' positions to draw high-low lines and up/down bars. The group's own points then go
 * to DrawClippedPoints.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	internal static ArrayList BuildLayout(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float dropLineBottom, int categoryCount)
	{
		ArrayList labels = new ArrayList();
		ChartView view = group.GetChartView();
		PatternKind2[] patterns = new PatternKind2[2];
		patterns[0] = PatternKind2.Line;
		patterns[1] = PatternKind2.LineMarkers;
		AxisKind layoutMode = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		if (layoutMode != AxisKind.Horizontal)
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
		}
		else
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
		}
		if (categoryAxis.PrimaryScale() == Orientation2.Vertical)
		{
			return LayoutBarSegments(canvas, group, bounds, dropLineBottom);
		}
		float baseY;
		if (valueAxis.FitToPage())
		{
			// LeftMargin minus BottomMargin of the value axis is the value span. For example, with
			// 100 and -50 the span is 150, so on a 300 px area the zero line sits 200 px from the
			// bottom or top edge.
			baseY = bounds.Bottom - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
		}
		ElementList series = view.GetDataSeries();
		int seriesCount = series.Count;
		float gapRatio = group.GapWidth() / 100f;
		valueAxis.BottomMargin();
		valueAxis.LeftMargin();
		bool drawDropLines = group.IsHidden();
		ElementStyle dropLineStyle = group.GetLineStyle();
		ElementStyle highLowStyle = group.GetSeriesLineStyle();
		TextBoxLayout upBars = group.GetCategoryLabels();
		TextBoxLayout downBars = group.GetValueLabels();
		// Example: with width 400 and 5 points, not between categories, divisions is 4 and
		// slotWidth is 100. Between categories, divisions is 5 and slotWidth is 80. A single point
		// is forced to one division so the width is never divided by zero.
		int divisions = 0;
		int pointCount = categoryCount;
		if (categoryAxis.isPrinting)
		{
			pointCount = (int)categoryAxis.LeftMargin();
		}
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			divisions = pointCount;
		}
		else
		{
			divisions = pointCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)divisions;
		ArrayList seriesPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList lineSeries = series.CollectMatches(layoutMode, patterns);
		for (int seriesIndex = 0; seriesIndex < lineSeries.Count; seriesIndex++)
		{
			ChartSeriesGroup current = (ChartSeriesGroup)lineSeries[seriesIndex];
			// While a redraw is pending, only the group itself is laid out.
			if (view.get_IsRedrawPending() && !current.Equals(group))
			{
				continue;
			}
			// Other series only feed the high-low lines and up/down bars, and both need IsExploded
			// or IsPlotOrderFixed. Stacking reads lineSeries directly, so skipped series still
			// count there.
			if (!group.IsPlotOrderFixed() && !group.IsExploded() && !current.Equals(group))
			{
				continue;
			}
			int stackIndex = series.IndexOfMatch(current, layoutMode, patterns);
			int groupIndex = current.GetIndex();
			Pen pen = null;
			ArrayList points = new ArrayList();
			SampleCollection samples = current.GetSamples();
			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				ShapeElement point = samples.GetPoint(pointIndex);
				if (point == null)
				{
					// A null keeps each list index equal to the category index, which the second
					// pass relies on.
					points.Add(null);
					if (current.Equals(group))
					{
						ownPoints.Add(null);
					}
					continue;
				}
				// Only the pen from the last non-null point survives to draw the path. Earlier
				// ones are disposed as they are replaced.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue());
				// Example: slotWidth 100 and pointIndex 2 give x = 201, or 251 when centred
				// between categories.
				double x = (float)slotWidth * pointIndex + 1f;
				if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
				{
					x += (float)(slotWidth / 2d);
				}
				if (categoryAxis.FitToPage())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double value = point.GetWidthValue();
				double stacked = value;
				// Positive values stack only on earlier positive values, and negative values only
				// on earlier non-positive ones. Positive and negative stacks therefore grow away
				// from the zero line separately.
				if (value >= 0d)
				{
					for (int i = 0; i < stackIndex; i++)
					{
						ShapeElement below = ((ChartSeriesGroup)lineSeries[i]).GetSamples().GetPoint(pointIndex);
						if (below != null)
						{
							double belowValue = below.GetWidthValue();
							if (belowValue > 0d)
							{
								stacked += belowValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < stackIndex; i++)
					{
						ShapeElement below = ((ChartSeriesGroup)lineSeries[i]).GetSamples().GetPoint(pointIndex);
						if (below != null)
						{
							double belowValue = below.GetWidthValue();
							if (belowValue <= 0d)
							{
								stacked += belowValue;
							}
						}
					}
				}
				// Example: a stacked value of 30 over a span of 150 on a 300 px area gives a
				// height of 60 px.
				float height = (float)Math.Abs(stacked) / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
				ChartSeries3 errorBars = group.GetFillSeries();
				if (errorBars != null && errorBars.Kind() != ChartKind.Horizontal)
				{
					PointF origin = new PointF((float)x, baseY);
					double plus = 0d;
					double minus = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (!point.GetIsPinned())
					{
						switch (errorBars.Bounds())
						{
						case StepKind2.Custom:
							// Custom bars read per-index lists and fall back to 0 when a list is
							// too short.
							plus = errorBars.Items().Count > pointIndex ? errorBars.ToDouble(errorBars.Items()[pointIndex]) : 0d;
							minus = errorBars.Values().Count > pointIndex ? errorBars.ToDouble(errorBars.Values()[pointIndex]) : 0d;
							break;
						case StepKind2.FixedValue:
							plus = errorBars.Weight();
							minus = plus;
							break;
						case StepKind2.Percentage:
							// Example: weight 10 and value -40 give 4 above and below.
							plus = errorBars.Weight() * Math.Abs(value) / 100d;
							minus = plus;
							break;
						}
						plusHeight = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
						minusHeight = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * bounds.Height;
						// The bar origin moves from the zero line by the same height and in the
						// same direction as the point itself.
						if (valueAxis.FitToPage())
						{
							if (value < 0d)
							{
								origin.Y -= height;
							}
							else
							{
								origin.Y += height;
							}
						}
						else if (value < 0d)
						{
							origin.Y += height;
						}
						else
						{
							origin.Y -= height;
						}
					}
					if (current.Equals(group) && !point.GetIsPinned())
					{
						errorBars.AddPoint(origin, plusHeight, minusHeight);
					}
				}
				float y;
				if (valueAxis.FitToPage())
				{
					// FitToPage flips the value axis, so positive values grow downward from baseY.
					y = value < 0d ? baseY - height : baseY + height;
				}
				else
				{
					y = value < 0d ? baseY + height : baseY - height;
				}
				PointF location = new PointF((float)x, y);
				points.Add(location);
				if (current.Equals(group))
				{
					if (drawDropLines)
					{
						LineStyleRenderer.DrawLineCoords(canvas, (float)x, y, (float)x, dropLineBottom, dropLineStyle);
					}
					ownPoints.Add(location);
					if (!point.GetIsPinned())
					{
						// Each label entry is an object array of group index, category index,
						// pixel location and category axis. Pinned points get no entry.
						labels.Add(new object[] { groupIndex, pointIndex, location, categoryAxis });
					}
				}
			}
			if (current.Equals(group))
			{
				if (pen == null)
				{
					pen = LineStyleRenderer.CreateDashedPen(current.GetLineStyle());
				}
				DrawSmoothedPath(canvas, current, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			bool hasHigh = false;
			bool hasLow = false;
			float high = 0f;
			float low = 0f;
			float pointX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int i = 0; i < seriesPoints.Count; i++)
			{
				ArrayList points = (ArrayList)seriesPoints[i];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}
				PointF p = (PointF)points[pointIndex];
				pointX = p.X;
				// Screen Y values are kept, so high is the largest Y and low the smallest. The
				// first point seeds high, and the second splits into high and low.
				if (!hasHigh)
				{
					high = p.Y;
					hasHigh = true;
				}
				else if (hasLow)
				{
					if (high < p.Y)
					{
						high = p.Y;
					}
					if (low > p.Y)
					{
						low = p.Y;
					}
				}
				else if (high < p.Y)
				{
					low = high;
					high = p.Y;
					hasLow = true;
				}
				else
				{
					low = p.Y;
					hasLow = true;
				}
				// First and last series give up/down bar ends; the last is tested against the
				// number of laid-out series.
				if (i == 0)
				{
					firstY = p.Y;
					hasFirst = true;
				}
				else if (i == seriesPoints.Count - 1)
				{
					lastY = p.Y;
					hasLast = true;
				}
			}
			if (group.IsExploded() && hasHigh && hasLow && TryPlaceLabel(valueAxis.LabelPrecision(), bounds, ref pointX, ref high, ref pointX, ref low))
			{
				LineStyleRenderer.DrawLineCoords(canvas, pointX, high, pointX, low, highLowStyle);
			}
			if (group.IsPlotOrderFixed() && hasFirst && hasLast)
			{
				// Example: slotWidth 100 and GapWidth 150 give a bar width of 100 / 2.5 = 40.
				int barWidth = (int)(slotWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// When the first series' Y is not below the last's, the down-bar style is used.
				// Otherwise the up-bar style is used.
				if (firstY <= lastY)
				{
					bar.Width = barWidth;
					bar.Height = lastY - firstY;
					bar.X = pointX - bar.Width / 2f;
					bar.Y = firstY;
					DrawAxisFrame(canvas, downBars, bar);
				}
				else
				{
					bar.Width = barWidth;
					bar.Height = firstY - lastY;
					bar.X = pointX - bar.Width / 2f;
					bar.Y = lastY;
					DrawAxisFrame(canvas, upBars, bar);
				}
			}
		}
		// The group's own points, with their null gaps, are drawn after all lines and bars.
		DrawClippedPoints(canvas, group, ownPoints, bounds);
		return labels;
	}
}
