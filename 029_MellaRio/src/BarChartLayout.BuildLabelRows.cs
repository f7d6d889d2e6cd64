/*
 * Lays out a line or line-with-markers chart along a horizontal category axis and returns
 * data-label anchors for the selected series; a vertical category axis goes to
 * CollectLabelPositions instead. BuildLabelRows maps each sample to a point per slot and draws
 * error bars, drop lines and the series line for the selected series. It then walks the collected
 * rows column by column to draw high-low lines and up/down bars. Each label entry it returns is an
 * object array that DrawLabelRows unpacks in the same order and passes to PlaceLabel.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static ArrayList BuildLabelRows(Canvas canvas, ChartSeries2 series, Rectangle bounds, float baseline, double origin, int pointCount)
	{
		PagePreview preview = series.Workbook();
		PatternKind2[] kinds = { PatternKind2.Line, PatternKind2.LineMarkers };
		AxisKind axisKind = series.Visibility();
		LogarithmicAxis categoryAxis;
		LogarithmicAxis valueAxis;
		// The secondary axis group uses the HorizontalBar/RulerTopHost pair and every other kind
		// uses VerticalBar/RulerLeftHost.
		if (axisKind == AxisKind.Secondary)
		{
			categoryAxis = preview.HorizontalBar();
			valueAxis = preview.RulerTopHost();
		}
		else
		{
			categoryAxis = preview.VerticalBar();
			valueAxis = preview.RulerLeftHost();
		}
		if (categoryAxis.Orientation() == Orientation2.Vertical)
			return CollectLabelPositions(canvas, series, bounds, baseline, (float)origin);

		SegmentCollection segments = preview.PageListHost();
		float gapRatio = series.GapWidth() / 100f;
		// On an auto-scaled value axis the bounds and the origin go through ToLog, so that offsets
		// are measured in the axis's transformed units.
		double maximum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minimum = valueAxis.IsAutoScaled() ? valueAxis.ToLog(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		origin = valueAxis.IsAutoScaled() ? valueAxis.ToLog(origin) : origin;

		bool drawDropLines = series.IsHidden();
		LineFormat dropLine = series.LineFormat();
		LineFormat highLowLine = series.LabelFormat();
		CellViewport categoryBar = series.CategoryLabels();
		CellViewport valueBar = series.ValueLabels();
		ArrayList labels = new ArrayList();
		int slotCount;
		int categoryCount = pointCount;
		if (categoryAxis.isSelectable)
			categoryCount = (int)categoryAxis.LeftMargin();
		// Points sit in slot centres when the axis is between categories or when printing.
		// Otherwise they sit on slot edges, so n categories span n-1 gaps. A single category would
		// give zero slots, so it is forced to one to avoid dividing by zero.
		if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
				slotCount = 1;
		}

		double slotWidth = bounds.Width / (double)slotCount;
		ArrayList rows = new ArrayList();
		ArrayList dropPoints = new ArrayList();
		IList lineSeries = segments.FilterByKeyAndMarkers(axisKind, kinds);
		for (int seriesIdx = 0; seriesIdx < lineSeries.Count; seriesIdx++)
		{
			ChartSeries2 current = (ChartSeries2)lineSeries[seriesIdx];
			// While a render is pending only the selected series is laid out. Other series are
			// only needed when the high-low lines or up/down bars compare columns across series.
			if (preview.IsRenderPending() && !current.Equals(series))
				continue;
			if (!series.IsPlotOrderFixed() && !series.IsExploded() && !current.Equals(series))
				continue;

			segments.IndexOfFiltered(current, axisKind, kinds);
			int seriesIndex = current.SeriesIndex();
			ArrayList points = new ArrayList();
			SampleCollection2 samples = current.Points();
			for (int pointIdx = 0; pointIdx < pointCount; pointIdx++)
			{
				LayoutNode sample = samples.GetSample(pointIdx);
				// A missing or expanded sample still adds a null, so that every row keeps one
				// entry per column and the column pass below can line up points across series.
				if (sample == null || sample.GetIsExpanded())
				{
					points.Add(null);
					if (current.Equals(series))
						dropPoints.Add(null);
					continue;
				}

				// For example, slotWidth 50 and pointIdx 2 give 101, or 126 with centring.
				// FitToPage mirrors this from the right edge of bounds.
				double px = (float)slotWidth * pointIdx + 1f;
				if (categoryAxis.IsBetweenCategories() || preview.IsPrinting())
					px += (float)(slotWidth / 2d);
				if (categoryAxis.FitToPage())
					px = bounds.X + bounds.Width - px;
				else
					px = bounds.X + px;

				double py = baseline;
				double value = sample.GetWidthValue();
				// The offset is the value's distance from the origin scaled to pixels. For
				// example, value 30, origin 0, range 0 to 60 and height 200 give 100 pixels from
				// the baseline.
				double offset = (value - origin) / (maximum - minimum) * bounds.Height;
				ChartSeries4 errorBars = series.FillFormat();
				// Error bars are only computed for the selected series and only when their kind is
				// not None.
				if (errorBars != null && current.Equals(series) && errorBars.Kind() != ChartKind.None)
				{
					PointF center = new PointF((float)px, baseline);
					double plus = 0d;
					double minus = 0d;
					switch (errorBars.Bounds())
					{
						case StepKind2.Custom:
							// Custom amounts are read by point index, and a list shorter than the
							// point count yields 0 for the missing entries.
							plus = errorBars.Items().Count > pointIdx ? errorBars.ConvertToDouble(errorBars.Items()[pointIdx]) : 0d;
							minus = errorBars.Values().Count > pointIdx ? errorBars.ConvertToDouble(errorBars.Values()[pointIdx]) : 0d;
							break;
						case StepKind2.Fixed:
							plus = errorBars.Weight();
							minus = plus;
							break;
						case StepKind2.Percentage:
							// A percentage is taken of the absolute value: weight 5 on value -40
							// gives 2 both ways.
							plus = errorBars.Weight() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					float plusHeight = (float)plus / (float)(maximum - minimum) * bounds.Height;
					float minusHeight = (float)minus / (float)(maximum - minimum) * bounds.Height;
					// The same FitToPage choice flips the direction of the error-bar centre and of
					// the point below, so the bars stay on the plotted point.
					if (valueAxis.FitToPage())
						center.Y += (float)offset;
					else
						center.Y -= (float)offset;
					errorBars.AddPoint(center, plusHeight, minusHeight);
				}

				if (valueAxis.FitToPage())
					py += offset;
				else
					py -= offset;

				PointF location = new PointF((float)px, (float)py);
				points.Add(location);
				// Only the selected series produces drop lines, drop points and label entries; the
				// other series only contribute their points to rows.
				if (!current.Equals(series))
					continue;

				if (drawDropLines)
					dropLine.DrawLine((float)px, (float)py, (float)px, baseline);
				dropPoints.Add(location);
				labels.Add(new object[] { seriesIndex, pointIdx, location, categoryAxis });
			}

			// The count includes null placeholders, so this checks the slot count, not how many
			// values are real.
			if (current.Equals(series) && points.Count > 1)
				DrawSeriesLines(canvas, series, points, bounds);
			rows.Add(points);
		}

		if (!preview.IsRenderPending())
		{
			for (int column = 0; column < pointCount; column++)
			{
				bool hasMax = false;
				bool hasMin = false;
				float maxY = 0f;
				float minY = 0f;
				float lineX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int row = 0; row < rows.Count; row++)
				{
					ArrayList rowPoints = (ArrayList)rows[row];
					if (rowPoints.Count <= column || rowPoints[column] == null)
						continue;

					PointF point = (PointF)rowPoints[column];
					lineX = point.X;
					// The first point seeds maxY. The second decides which of the two is larger.
					// Later points only widen the range, so hasMin means at least two series have
					// a value in this column.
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
							maxY = point.Y;
						if (minY > point.Y)
							minY = point.Y;
					}

					// The first and last rows are tracked separately. With a single row, row 0
					// takes the first branch, so hasLast stays false and no bar is drawn.
					if (row == 0)
					{
						firstY = point.Y;
						hasFirst = true;
					}
					else if (row == rows.Count - 1)
					{
						lastY = point.Y;
						hasLast = true;
					}
				}

				if (series.IsExploded() && hasMax && hasMin)
					highLowLine.DrawLine(lineX, maxY, lineX, minY);

				if (series.IsPlotOrderFixed() && hasFirst && hasLast)
				{
					// For example, slotWidth 60 and gap width 150 give 60 / 2.5 = 24 pixels.
					int barWidth = (int)(slotWidth / (1f + gapRatio));
					RectangleF bar = new RectangleF();
					// Screen Y grows downward, so a first-row point at or above the last-row point
					// uses the valueBar fill and the opposite case uses categoryBar.
					if (firstY <= lastY)
					{
						bar.Width = barWidth;
						bar.Height = lastY - firstY;
						bar.X = lineX - bar.Width / 2f;
						bar.Y = firstY;
						ClipCell(canvas, valueBar, bar);
					}
					else
					{
						bar.Width = barWidth;
						bar.Height = firstY - lastY;
						bar.X = lineX - bar.Width / 2f;
						bar.Y = lastY;
						ClipCell(canvas, categoryBar, bar);
					}
				}
			}

			PolylineBuilder.ClipPointsToRect(canvas, series, dropPoints, bounds);
		}
		return labels;
	}

	internal static void PlaceLabel(Canvas canvas, LogarithmicAxis axis, int seriesIndex, int pointIndex, PointF anchor, int scale)
	{
		SegmentCollection segments = axis.Owner2().PageListHost();
		ChartSeries2 series = segments.SegmentAt(seriesIndex);
		LayoutNode point = series.Points().GetSample(pointIndex);
		DataLabelRenderer label = point.GetFooterElement();
		SizeF size = CellTextRenderer.MeasureContent(canvas, axis, segments, seriesIndex, pointIndex, scale);
		float left = 0f;
		float top = 0f;
		float distance = 4f;

		// The 4-pixel gap grows by half the bubble width for bubble series, or by half the marker
		// size when a marker shape is set.
		if (series.NextToken() == PatternKind2.Bubble || series.NextToken() == PatternKind2.Bubble3D)
			distance += point.measuredWidth / 2f;
		else if (point.GetSecondaryHandler().GetShape() != ImageFormat2.None)
			distance += (int)(point.GetSecondaryHandler().Scale() / 2f);

		LabelPosition position = label.GetAnchor();
		if (position == LabelPosition.Default)
			position = CellTextRenderer.GetDataCategory(segments.SegmentAt(seriesIndex).NextToken());

		// For example, anchor (100, 50) with a 40 by 10 label placed Above gives left 80 and top
		// 50 - 10 - distance - Padding. Right and any unlisted position use the default branch.
		switch (position)
		{
			case LabelPosition.Center:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y - size.Height / 2f;
				break;
			case LabelPosition.Above:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y - size.Height - distance;
				top -= CellTextRenderer.Padding;
				break;
			case LabelPosition.Below:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y + distance;
				top += CellTextRenderer.Padding;
				break;
			case LabelPosition.Left:
				left = anchor.X - size.Width - distance;
				top = anchor.Y - size.Height / 2f;
				if (label.GetIsExpanded())
					left -= CellTextRenderer.Padding;
				break;
			default:
				left = anchor.X + distance;
				top = anchor.Y - size.Height / 2f;
				if (label.GetIsExpanded())
					left += CellTextRenderer.Padding;
				break;
		}

		// Rounding the corner but taking the ceiling of the size keeps the box at least as large
		// as the measured text. The text is then drawn into the recomputed Bounds, not the raw
		// rectangle.
		label.Source().OriginalBounds = new Rectangle(RenderHelpers.RoundToInt(left), RenderHelpers.RoundToInt(top), RenderHelpers.CeilingToInt(size.Width), RenderHelpers.CeilingToInt(size.Height));
		label.Source().UpdateBounds();
		CellTextRenderer.DrawContentInRectangle(canvas, axis, segments, seriesIndex, pointIndex, label.Source().Bounds);
	}

	internal static void DrawLabelRows(Canvas canvas, PagePreview preview, ArrayList labels)
	{
		for (int i = 0; i < labels.Count; i++)
		{
			// Entries are unpacked in the order BuildLabelRows writes them: series index, point
			// index, anchor, axis.
			object[] label = (object[])labels[i];
			int seriesIndex = (int)label[0];
			int pointIndex = (int)label[1];
			PointF location = (PointF)label[2];
			LogarithmicAxis axis = (LogarithmicAxis)label[3];
			// The scale is the preview factor times BarGapRatio, truncated to an int.
			int scale = (int)(preview.ScaleFactor() * DrawingUtils.BarGapRatio);
			PlaceLabel(canvas, axis, seriesIndex, pointIndex, location, scale);
		}
	}
}
