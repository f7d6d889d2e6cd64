internal partial struct LabelLayout
{
	/// <summary>
	/// Computes where one data label goes and commits it. The label's top-left corner is derived
	/// from the anchor, the measured label size and the resolved position, then stored as the
	/// rounded initialBounds. Layout runs next, and only after it does the resulting currentBounds
	/// go to PaintCellBounds; painting before Layout would use stale bounds.
	/// </summary>
	internal static void PlaceLabel(Canvas canvas, ChartLayout layout, int seriesIndex, int pointIndex, System.Drawing.PointF anchor, int labelMode)
	{
		ElementList seriesList = layout.Model().GetDataSeries();
		ChartSeriesGroup series = seriesList.ElementAt(seriesIndex);
		ShapeElement point = series.lcu().ncx(pointIndex);
		PageOverlay label = point.ChildShapes();
		System.Drawing.SizeF labelSize = CellRenderer2.MeasureCell(canvas, layout, seriesList, seriesIndex, pointIndex, labelMode);
		float dataLabelRectX = 0f;
		float dataLabelRectY = 0f;
		// The gap between anchor and label starts at 4. Bubble kinds add half of point.zoom.
		// Otherwise, when a marker image format is set, half the marker Scale is added, truncated
		// to int; for example, Scale 7 gives 3.5, truncated to 3, so the offset is 7.
		float offset = 4f;
		if (series.NextToken() == PatternKind2.Bubble || series.NextToken() == PatternKind2.Bubble3D)
		{
			offset += point.zoom / 2f;
		}
		else if (point.FormatCache().ImageFormat != ImageFormat2.None)
		{
			offset += (int)(point.FormatCache().Scale / 2f);
		}
		LabelPosition position = label.GetAnchor();
		// A Default anchor is replaced by the position that GetValueGroup returns for the series
		// kind.
		if (position == LabelPosition.Default)
		{
			position = CellRenderer2.GetValueGroup(seriesList.ElementAt(seriesIndex).NextToken());
		}
		// Center centres the label on the anchor. Top and Bottom centre it horizontally and push
		// it past the offset plus CellMargin. Left and the fallback centre it vertically, and add
		// CellMargin only when GetIsCollapsed is true. For example, with anchor (100,50), size
		// 40x10 and offset 4, Top gives X=80 and Y=36 minus CellMargin.
		switch (position)
		{
		case LabelPosition.Center:
			dataLabelRectX = anchor.X - labelSize.Width / 2f;
			dataLabelRectY = anchor.Y - labelSize.Height / 2f;
			break;
		case LabelPosition.Top:
			dataLabelRectX = anchor.X - labelSize.Width / 2f;
			dataLabelRectY = anchor.Y - labelSize.Height - offset;
			dataLabelRectY -= CellRenderer2.CellMargin;
			break;
		case LabelPosition.Bottom:
			dataLabelRectX = anchor.X - labelSize.Width / 2f;
			dataLabelRectY = anchor.Y + offset;
			dataLabelRectY += CellRenderer2.CellMargin;
			break;
		case LabelPosition.Left:
			dataLabelRectX = anchor.X - labelSize.Width - offset;
			dataLabelRectY = anchor.Y - labelSize.Height / 2f;
			if (label.GetIsCollapsed())
			{
				dataLabelRectX -= CellRenderer2.CellMargin;
			}
			break;
		// Every position other than the four listed cases puts the label to the right of the
		// anchor.
		default:
			dataLabelRectX = anchor.X + offset;
			dataLabelRectY = anchor.Y - labelSize.Height / 2f;
			if (label.GetIsCollapsed())
			{
				dataLabelRectX += CellRenderer2.CellMargin;
			}
			break;
		}
		// The position is rounded half up, but the size is rounded up so the rectangle is never
		// smaller than the measurement; a width of 40.2 becomes 41.
		label.GetDocument().initialBounds = new System.Drawing.Rectangle(DrawingUtils.RoundHalfUp(dataLabelRectX), DrawingUtils.RoundHalfUp(dataLabelRectY), DrawingUtils.RoundUp(labelSize.Width), DrawingUtils.RoundUp(labelSize.Height));
		label.GetDocument().Layout();
		CellRenderer2.PaintCellBounds(canvas, layout, seriesList, seriesIndex, pointIndex, label.GetDocument().currentBounds);
	}

	/// <summary>
	/// Handles the Line and LineMarkers series on the group's axis orientation. It converts each
	/// point to pixels, draws the group's own path and drop lines, and gathers other series' points
	/// only so it can draw high-low lines and up/down bars. It returns one {seriesNumber,
	/// categoryIndex, location, categoryAxis} entry for each plotted point of the group.
	/// </summary>
	private static System.Collections.ArrayList CollectSegments(Canvas canvas, ChartSeriesGroup group, System.Drawing.Rectangle plotArea, float baseY, double minValue)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		ChartView view = group.lcm();
		PatternKind2[] kinds = new PatternKind2[2]
		{
			PatternKind2.Line,
			PatternKind2.LineMarkers
		};
		AxisKind axisKind = group.GetLayoutMode();
		ElementList seriesList = view.GetDataSeries();
		int seriesCount = seriesList.Count;
		float gapRatio = group.GapWidth() / 100f;
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		System.Collections.ArrayList categories;
		// Row orientation takes the X axis and title box as category and value axes, with
		// categories from FirstGroups. Otherwise it uses the Y axis and legend, with categories
		// from SecondGroups.
		if (axisKind == AxisKind.Row)
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
			categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), group.lcm().IsDirty());
		}
		else
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
			categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), group.lcm().IsDirty());
		}
		// When the value axis reports IsUpdating, the maximum, the minimum and minValue all pass
		// through Log10Value, so heights are computed in that space.
		double maxValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minAxisValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		minValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(minValue) : minValue;
		bool drawDropLines = group.IsHidden();
		ElementStyle dropLineStyle = group.GetLineStyle();
		ElementStyle highLowStyle = group.GetSeriesLineStyle();
		TextBoxLayout downBar = group.GetCategoryLabels();
		TextBoxLayout upBar = group.GetValueLabels();
		int categoryCount = categories.Count;
		ValueRange unit = categoryAxis.PrimaryUnit();
		int axisMin = (int)categoryAxis.BottomMargin();
		int axisMax = (int)categoryAxis.LeftMargin();
		int slotCount;
		// In between-categories or printing mode, each category gets its own slot (unit difference
		// plus one) and points sit mid-slot. Otherwise the count is forced to at least 1 so the
		// division below never divides by zero. For example, an axis from 0 to 4 gives 5 slots of
		// 100 pixels each on a 500-pixel plot.
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			slotCount = CellRenderer3.GetUnitDifference(unit, axisMax, axisMin, group.lcm().IsDirty()) + 1;
		}
		else
		{
			slotCount = CellRenderer3.GetUnitDifference(unit, axisMax, axisMin, group.lcm().IsDirty());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		float barWidth = 0f;
		System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
		System.Collections.ArrayList visiblePoints = new System.Collections.ArrayList();
		System.Collections.IList groups = seriesList.CollectMatches(axisKind, kinds);
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ChartSeriesGroup current = (ChartSeriesGroup)groups[groupIndex];
			// While a redraw is pending, or when the group has neither fixed plot order nor
			// exploded set, only the group's own series is processed.
			if (view.get_IsRedrawPending() && !current.Equals(group))
			{
				continue;
			}
			if (!group.IsPlotOrderFixed() && !group.IsExploded() && !current.Equals(group))
			{
				continue;
			}
			int seriesNumber = current.GetIndex();
			System.Drawing.Pen pen = null;
			System.Collections.ArrayList points = new System.Collections.ArrayList();
			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				ShapeElement point = current.lcu().ncx(categoryIndex);
				// Skipped points leave a null placeholder, so the index in points always equals
				// the category index that the second pass reads.
				if (point == null || point.GetIsPinned() || point.HasContent())
				{
					points.Add(null);
					if (current.Equals(group))
					{
						visiblePoints.Add(null);
					}
					continue;
				}
				// A fresh pen comes from each point's CommandQueue and the previous one is
				// disposed. The last pen is kept for the path, with the series marker format as
				// the fallback when no point made one.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue());
				int category = int.Parse(categories[categoryIndex].ToString());
				category = CellRenderer3.TruncateToUnit(unit, category, group.lcm().IsDirty());
				int slot = CellRenderer3.GetUnitDifference(unit, category, axisMin, group.lcm().IsDirty());
				float offsetX = (float)(slotWidth * slot);
				// Holds the width of one category step in pixels. Only the value from the last
				// processed point survives, and it later sizes the up/down bars.
				barWidth = (float)(slotWidth * CellRenderer3.GetUnitDifference(unit, CellRenderer3.AddUnits(categoryAxis.PrimaryUnit(), categoryAxis.PaperSize(), (int)categoryAxis.TopMargin(), category, group.lcm().IsDirty()), category, group.lcm().IsDirty()));
				if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
				{
					offsetX += (float)(slotWidth / 2d);
				}
				float x;
				// FitToPage on the category axis measures x from the right edge; on the value axis
				// it makes heights grow downward.
				if (categoryAxis.FitToPage())
				{
					x = plotArea.X + plotArea.Width - offsetX;
				}
				else
				{
					x = plotArea.X + offsetX;
				}
				float y = baseY;
				float value = (float)point.GetWidthValue();
				// Maps the value onto the plot height; for example, value 30, minValue 0, an axis
				// span of 100 and a height of 200 give 60 pixels.
				float height = (float)((value - minValue) / (maxValue - minAxisValue) * plotArea.Height);
				ChartSeries3 errorBars = group.GetFillSeries();
				if (errorBars != null && errorBars.Kind() != ChartKind.Hidden)
				{
					System.Drawing.PointF errorPoint = new System.Drawing.PointF(x, baseY);
					double plusValue = 0d;
					double minusValue = 0d;
					// Custom reads per-category plus and minus amounts, using 0 when a list is too
					// short. FixedValue uses Weight for both, and Percentage takes Weight percent
					// of |value|, so Weight 10 and value -40 give 4. Any other kind leaves both
					// amounts at 0.
					switch (errorBars.Bounds())
					{
					case StepKind2.Custom:
						plusValue = errorBars.Items().Count > categoryIndex ? errorBars.ToDouble(errorBars.Items()[categoryIndex]) : 0d;
						minusValue = errorBars.Values().Count > categoryIndex ? errorBars.ToDouble(errorBars.Values()[categoryIndex]) : 0d;
						break;
					case StepKind2.FixedValue:
						plusValue = errorBars.Weight();
						minusValue = plusValue;
						break;
					case StepKind2.Percentage:
						plusValue = errorBars.Weight() * System.Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}
					float plusLength = (float)plusValue / (float)(maxValue - minAxisValue) * plotArea.Height;
					float minusLength = (float)minusValue / (float)(maxValue - minAxisValue) * plotArea.Height;
					if (valueAxis.FitToPage())
					{
						errorPoint.Y += height;
					}
					else
					{
						errorPoint.Y -= height;
					}
					// Only the group's own series registers error bars, though their lengths use
					// the same pixel scale as height.
					if (current.Equals(group))
					{
						errorBars.AddPoint(errorPoint, plusLength, minusLength);
					}
				}
				if (valueAxis.FitToPage())
				{
					y += height;
				}
				else
				{
					y -= height;
				}
				System.Drawing.PointF location = new System.Drawing.PointF(x, y);
				if (points.Count != 0)
				{
					InsertByX(location, points, categoryAxis.FitToPage());
				}
				else
				{
					points.Add(location);
				}
				// Other series stop here; only the group's points get drop lines and go into
				// visiblePoints and result.
				if (!current.Equals(group))
				{
					continue;
				}
				if (drawDropLines)
				{
					LineStyleRenderer.DrawLineCoords(canvas, x, y, x, baseY, dropLineStyle);
				}
				visiblePoints.Add(location);
				result.Add(new object[4] { seriesNumber, categoryIndex, location, categoryAxis });
			}
			if (current.Equals(group))
			{
				if (pen == null)
				{
					pen = LineStyleRenderer.CreateDashedPen(current.GetMarkerFormat());
				}
				DrawSmoothedPath(canvas, group, points, pen, plotArea);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			// Holds one list per included series in loop order, which the first/last logic below
			// depends on.
			seriesPoints.Add(points);
		}
		// For each category, scans every series with a point there. It tracks the largest and
		// smallest pixel Y, plus the Y of the first and last series in seriesPoints.
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			bool hasValue = false;
			bool hasRange = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
			{
				System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[seriesIndex];
				if (points.Count <= categoryIndex || points[categoryIndex] == null)
				{
					continue;
				}
				System.Drawing.PointF location = (System.Drawing.PointF)points[categoryIndex];
				lineX = location.X;
				// The first value only seeds maxY, the second orders the pair and sets hasRange,
				// and later values widen the range, so a range needs at least two series.
				if (!hasValue)
				{
					maxY = location.Y;
					hasValue = true;
				}
				else if (hasRange)
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}
				else
				{
					if (maxY < location.Y)
					{
						minY = maxY;
						maxY = location.Y;
					}
					else
					{
						minY = location.Y;
					}
					hasRange = true;
				}
				// Up/down bars use the first and the last series collected for this group, found
				// by position in the list.
				if (seriesIndex == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (seriesIndex == seriesPoints.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// The high-low line needs an exploded group and two values, and is drawn only when
			// TryPlaceLabel, which may adjust the endpoints by ref, returns true.
			if (group.IsExploded() && hasValue && hasRange && TryPlaceLabel(valueAxis.LabelPrecision(), plotArea, ref lineX, ref maxY, ref lineX, ref minY))
			{
				LineStyleRenderer.DrawLineCoords(canvas, lineX, maxY, lineX, minY, highLowStyle);
			}
			// With only one series, index 0 always takes the first branch, so hasLast stays false
			// and no bar is drawn.
			if (group.IsPlotOrderFixed() && hasFirst && hasLast)
			{
				// The bar is the category step narrowed by the gap ratio; for example, 60 with a
				// 50% gap gives 40. It spans from the first to the last Y, is centred on lineX,
				// and is drawn with upBar when firstY <= lastY and downBar otherwise.
				int barSize = (int)(barWidth / (1f + gapRatio));
				System.Drawing.RectangleF bar = default(System.Drawing.RectangleF);
				if (firstY <= lastY)
				{
					bar.Width = barSize;
					bar.Height = lastY - firstY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = firstY;
					DrawAxisFrame(canvas, upBar, bar);
				}
				else
				{
					bar.Width = barSize;
					bar.Height = firstY - lastY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = lastY;
					DrawAxisFrame(canvas, downBar, bar);
				}
			}
		}
		// The group's visible points, with nulls kept in place, are handed to DrawClippedPoints
		// after every line and bar has been drawn.
		DrawClippedPoints(canvas, group, visiblePoints, plotArea);
		return result;
	}
}
