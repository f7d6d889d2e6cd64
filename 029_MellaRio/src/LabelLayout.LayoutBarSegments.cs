/*
 * Lays out one chart series group as pixel points inside a plot rectangle and returns label
 * anchors for its non-pinned points. Each matching group's values are stacked onto same-signed
 * values of groups earlier in the match list and turned into points. Only the given group draws
 * its path, drop lines and error-bar data; the points of all processed groups are then used per
 * column to draw high-low lines and up/down boxes. The result holds object[4] records of series
 * index, point index, point and axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	private static ArrayList LayoutBarSegments(Canvas canvas, ChartSeriesGroup group, Rectangle bounds, float lineEndY)
	{
		ArrayList result = new ArrayList();
		ChartView chartView = group.lcm();
		PatternKind2[] patterns = new PatternKind2[2];
		patterns[0] = (PatternKind2)38;
		patterns[1] = (PatternKind2)41;
		AxisKind axisKind = group.GetLayoutMode();
		ElementList elements = chartView.GetDataSeries();
		int elementCount = elements.Count;
		// GapWidth is a percentage, so 150 becomes 1.5; the box width further down is divided by 1
		// + gapRatio.
		float gapRatio = group.GapWidth() / 100f;

		ChartLayout axis;
		ChartLayout layout;
		ArrayList columns;
		// The layout mode chooses which axis supplies the category columns and which layout
		// supplies the value scale.
		if (axisKind != (AxisKind)1)
		{
			axis = chartView.GetYAxis();
			layout = chartView.GetLegend();
			columns = AxisScaleSolver.CollectChildLayouts(chartView.GetDataSeries().SecondGroups(), group.lcm().IsDirty());
		}
		else
		{
			axis = chartView.GetXAxis();
			layout = chartView.GetTitleBox();
			columns = AxisScaleSolver.CollectChildLayouts(chartView.GetDataSeries().FirstGroups(), group.lcm().IsDirty());
		}

		float origin;
		// origin is the pixel position of value zero, with LeftMargin minus BottomMargin as the
		// value span: LeftMargin 100, BottomMargin -50, Y 0 and Height 300 give 0 + 100/150*300 =
		// 200, or Bottom 300 - 200 = 100 when FitToPage flips the scale.
		if (layout.FitToPage())
		{
			origin = bounds.Bottom - (float)layout.LeftMargin() / (float)(layout.LeftMargin() - layout.BottomMargin()) * bounds.Height;
		}
		else
		{
			origin = bounds.Y + (float)layout.LeftMargin() / (float)(layout.LeftMargin() - layout.BottomMargin()) * bounds.Height;
		}

		layout.BottomMargin();
		layout.LeftMargin();
		bool showDropLines = group.IsHidden();
		ElementStyle dropLineStyle = group.GetLineStyle();
		ElementStyle highLowStyle = group.GetSeriesLineStyle();
		TextBoxLayout upFrame = group.GetCategoryLabels();
		TextBoxLayout downFrame = group.GetValueLabels();
		int columnCount = columns.Count;
		ValueRange valueRange = axis.PrimaryUnit();
		int startColumn = (int)axis.BottomMargin();
		int endColumn = (int)axis.LeftMargin();

		int divisions;
		// Between-categories or printing adds one slot so points sit in slot centres; otherwise
		// the count is forced to at least 1 so the column width below never divides by zero.
		if (axis.IsBetweenCategories() || chartView.IsPrinting())
		{
			divisions = CellRenderer3.GetUnitDifference(valueRange, endColumn, startColumn, group.lcm().IsDirty()) + 1;
		}
		else
		{
			divisions = CellRenderer3.GetUnitDifference(valueRange, endColumn, startColumn, group.lcm().IsDirty());
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		// For example, width 400 over 8 divisions gives 50 pixels per slot.
		double columnWidth = (double)bounds.Width / (double)divisions;
		float barWidth = 0f;
		ArrayList groupPoints = new ArrayList();
		ArrayList connectorPoints = new ArrayList();
		IList matches = elements.CollectMatches(axisKind, patterns);

		for (int groupIndex = 0; groupIndex < matches.Count; groupIndex++)
		{
			ChartSeriesGroup current = (ChartSeriesGroup)matches[groupIndex];
			// Other groups are only needed for high-low lines or up/down boxes, so without those
			// options, or while a redraw is pending, only the given group is processed.
			if (chartView.get_IsRedrawPending() && !current.Equals(group))
			{
				continue;
			}
			if (!group.IsPlotOrderFixed() && !group.IsExploded() && !current.Equals(group))
			{
				continue;
			}

			// The number of matches ahead of this group, used as the stacking depth below.
			int precedingCount = elements.IndexOfMatch(current, axisKind, patterns);
			int seriesIndex = current.GetIndex();
			Pen pen = null;
			ArrayList points = new ArrayList();

			for (int pointIndex = 0; pointIndex < columnCount; pointIndex++)
			{
				ShapeElement item = current.lcu().ncx(pointIndex);
				if (item == null)
				{
					// A null keeps each list index equal to its column index, which the per-column
					// pass below relies on.
					points.Add(null);
					if (current.Equals(group))
					{
						connectorPoints.Add(null);
					}
					continue;
				}

				// Each non-null item gets a fresh pen and the previous one is disposed, so only
				// the last item's pen reaches the path drawing.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineStyleRenderer.CreateDashedPen(item.CommandQueue());

				int column = int.Parse(columns[pointIndex].ToString());
				column = CellRenderer3.TruncateToUnit(valueRange, column, group.lcm().IsDirty());
				int columnPosition = CellRenderer3.GetUnitDifference(valueRange, column, startColumn, group.lcm().IsDirty());
				float offset = (float)(columnWidth * columnPosition);
				// barWidth spans one axis unit step from this column; it lives outside the loops,
				// so the boxes use the last value computed.
				barWidth = (float)(columnWidth * CellRenderer3.GetUnitDifference(valueRange, CellRenderer3.AddUnits(axis.PrimaryUnit(), axis.PaperSize(), (int)axis.TopMargin(), column, group.lcm().IsDirty()), column, group.lcm().IsDirty()));
				if (axis.IsBetweenCategories() || chartView.IsPrinting())
				{
					offset += (float)(columnWidth / 2d);
				}

				float x;
				// With FitToPage on the axis, positions are measured leftwards from the right
				// edge.
				if (!axis.FitToPage())
				{
					x = bounds.X + offset;
				}
				else
				{
					x = bounds.X + bounds.Width - offset;
				}

				double value = item.GetWidthValue();
				double stacked = value;
				// Positive values stack only on positive earlier values and negative ones only on
				// non-positive values: with earlier 3, -2, 5, a value of 4 becomes 12 and -1
				// becomes -3.
				if (value >= 0d)
				{
					for (int i = 0; i < precedingCount; i++)
					{
						ShapeElement below = ((ChartSeriesGroup)matches[i]).lcu().ncx(pointIndex);
						if (below == null)
						{
							continue;
						}
						double belowValue = below.GetWidthValue();
						if (belowValue > 0d)
						{
							stacked += belowValue;
						}
					}
				}
				else
				{
					for (int i = 0; i < precedingCount; i++)
					{
						ShapeElement below = ((ChartSeriesGroup)matches[i]).lcu().ncx(pointIndex);
						if (below == null)
						{
							continue;
						}
						double belowValue = below.GetWidthValue();
						if (belowValue <= 0d)
						{
							stacked += belowValue;
						}
					}
				}

				// Pixel length of the stacked magnitude, on the same scale as origin.
				float height = (float)Math.Abs(stacked) / (float)(layout.LeftMargin() - layout.BottomMargin()) * bounds.Height;
				ChartSeries3 trend = group.GetFillSeries();
				// The error-bar anchor is the stacked bar end; the bar heights are worked out for
				// every matching group but are added only for the given group.
				if (trend != null && trend.Kind() != (ChartKind)2)
				{
					PointF anchor = new PointF(x, origin);
					double lowerError = 0d;
					double upperError = 0d;
					if (!item.GetIsPinned())
					{
						StepKind2 errorKind = trend.Bounds();
						switch (errorKind)
						{
						// Case 0 takes per-point lists with 0 past their ends, case 1 a fixed
						// amount, and case 2 a percentage of the unstacked value, so Weight 10 on
						// 40 gives 4.
						case 0:
							lowerError = trend.Items().Count > pointIndex ? trend.ToDouble(trend.Items()[pointIndex]) : 0d;
							upperError = trend.Values().Count > pointIndex ? trend.ToDouble(trend.Values()[pointIndex]) : 0d;
							break;
						case (StepKind2)1:
							lowerError = trend.Weight();
							upperError = lowerError;
							break;
						case (StepKind2)2:
							lowerError = trend.Weight() * Math.Abs(value) / 100d;
							upperError = lowerError;
							break;
						}

						float lowerHeight = (float)lowerError / (float)(layout.LeftMargin() - layout.BottomMargin()) * bounds.Height;
						float upperHeight = (float)upperError / (float)(layout.LeftMargin() - layout.BottomMargin()) * bounds.Height;
						if (layout.FitToPage())
						{
							if (value < 0d)
							{
								anchor.Y -= height;
							}
							else
							{
								anchor.Y += height;
							}
						}
						else
						{
							if (value < 0d)
							{
								anchor.Y += height;
							}
							else
							{
								anchor.Y -= height;
							}
						}

						if (current.Equals(group))
						{
							trend.AddPoint(anchor, lowerHeight, upperHeight);
						}
					}
				}

				float y;
				if (layout.FitToPage())
				{
					y = value < 0d ? origin - height : origin + height;
				}
				else
				{
					y = value < 0d ? origin + height : origin - height;
				}

				PointF point = new PointF(x, y);
				// The first point is added directly, and later ones go through InsertByX with the
				// axis direction.
				if (points.Count != 0)
				{
					InsertByX(point, points, axis.FitToPage());
				}
				else
				{
					points.Add(point);
				}

				// Drop lines, connector points and label records belong to the given group only.
				if (!current.Equals(group))
				{
					continue;
				}
				if (showDropLines)
				{
					LineStyleRenderer.DrawLineCoords(canvas, x, y, x, lineEndY, dropLineStyle);
				}
				connectorPoints.Add(point);
				if (!item.GetIsPinned())
				{
					object[] record = new object[4];
					record[0] = seriesIndex;
					record[1] = pointIndex;
					record[2] = point;
					record[3] = axis;
					result.Add(record);
				}
			}

			if (current.Equals(group))
			{
				// The pen is still null when every item was null, so the group's marker format is
				// used instead.
				if (pen == null)
				{
					pen = LineStyleRenderer.CreateDashedPen(current.GetMarkerFormat());
				}
				DrawSmoothedPath(canvas, current, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			// groupPoints keeps the order of the filtered groups.
			groupPoints.Add(points);
		}

		for (int rowIndex = 0; rowIndex < columnCount; rowIndex++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float pointX = 0f;
			bool hasStart = false;
			bool hasEnd = false;
			float startY = 0f;
			float endY = 0f;

			for (int seriesNo = 0; seriesNo < groupPoints.Count; seriesNo++)
			{
				ArrayList series = (ArrayList)groupPoints[seriesNo];
				if (series.Count <= rowIndex || series[rowIndex] == null)
				{
					continue;
				}

				PointF point = (PointF)series[rowIndex];
				pointX = point.X;
				// The first point seeds maxY and the second fills the pair, after which both only
				// widen; larger Y is lower on screen.
				if (!hasMax)
				{
					maxY = point.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < point.Y)
					{
						minY = maxY;
						maxY = point.Y;
					}
					else
					{
						minY = point.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < point.Y)
					{
						maxY = point.Y;
					}
					if (minY > point.Y)
					{
						minY = point.Y;
					}
				}

				// startY comes from the first stored group; endY only from the entry whose index
				// equals the total data series count minus one.
				if (seriesNo == 0)
				{
					startY = point.Y;
					hasStart = true;
				}
				else if (seriesNo == elementCount - 1)
				{
					endY = point.Y;
					hasEnd = true;
				}
			}

			// The high-low line needs at least two points in the column and is drawn only if
			// TryPlaceLabel, which takes the coordinates by ref, returns true.
			if (group.IsExploded() && hasMax && hasMin && TryPlaceLabel(layout.LabelPrecision(), bounds, ref pointX, ref maxY, ref pointX, ref minY))
			{
				LineStyleRenderer.DrawLineCoords(canvas, pointX, maxY, pointX, minY, highLowStyle);
			}

			if (group.IsPlotOrderFixed() && hasStart && hasEnd)
			{
				// Box width example: barWidth 50 with gapRatio 1.5 gives 20, centred on pointX.
				// downFrame is used when startY is at or above endY on screen, and upFrame
				// otherwise.
				int frameWidth = (int)(barWidth / (1f + gapRatio));
				RectangleF frame = default(RectangleF);
				if (startY <= endY)
				{
					frame.Width = frameWidth;
					frame.Height = endY - startY;
					frame.X = pointX - frame.Width / 2f;
					frame.Y = startY;
					DrawAxisFrame(canvas, downFrame, frame);
				}
				else
				{
					frame.Width = frameWidth;
					frame.Height = startY - endY;
					frame.X = pointX - frame.Width / 2f;
					frame.Y = endY;
					DrawAxisFrame(canvas, upFrame, frame);
				}
			}
		}

		// The connector list keeps nulls for missing items, so gaps stay aligned with columns.
		DrawClippedPoints(canvas, group, connectorPoints, bounds);
		return result;
	}
}
