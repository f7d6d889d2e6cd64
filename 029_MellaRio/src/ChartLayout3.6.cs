internal partial struct ChartLayout3
{
	/// <summary>
	/// Nothing is drawn for fewer than two categories, because a stacked area needs at least two
	/// category positions to span.
	/// </summary>
	internal static void DrawSeries(Canvas canvas, ChartView view, float baseLine, double extent, int count, bool percentStacked)
	{
		if (count < 2)
		{
			return;
		}
		ElementList dataSeries = view.GetDataSeries();
		ChartLayout titleBox = view.GetTitleBox();
		ChartLayout xAxis = view.GetXAxis();
		// When the x axis reports a vertical primary scale, the whole layout is delegated to
		// LayoutStackedSeries and none of the steps below run.
		if (xAxis.PrimaryScale() == Orientation2.Vertical)
		{
			LayoutStackedSeries(canvas, view, baseLine, extent, percentStacked);
			return;
		}
		float widthRatio = view.ZoomWidth() / 100f;
		float heightRatio = view.ZoomHeight() / 100f;
		float zeroLine;
		if (titleBox.FitToPage())
		{
			// zeroLine is the grid coordinate of value zero: the fraction
			// LeftMargin/(LeftMargin-BottomMargin) of the grid Margin, measured from OffsetX here
			// and from OffsetX minus Margin in the other branch.
			zeroLine = (float)view.GetGridStyle().OffsetX() - (float)titleBox.LeftMargin() / (float)(titleBox.LeftMargin() - titleBox.BottomMargin()) * view.GetGridStyle().Margin();
		}
		else
		{
			zeroLine = (float)(view.GetGridStyle().OffsetX() - view.GetGridStyle().Margin()) + (float)titleBox.LeftMargin() / (float)(titleBox.LeftMargin() - titleBox.BottomMargin()) * view.GetGridStyle().Margin();
		}
		System.Collections.ArrayList labels = new System.Collections.ArrayList();
		int slots;
		// With betweenTicks each category gets its own slot and sits at the slot centre. For
		// example, count 5 gives step OffsetY/5 and x = Zoom + step/2, Zoom + 1.5 step, and so on.
		// Otherwise count 5 gives 4 slots, running from Zoom to Zoom + 4 step.
		bool betweenTicks = xAxis.IsBetweenCategories() || view.IsPrinting();
		if (betweenTicks)
		{
			slots = count;
		}
		else
		{
			slots = count - 1;
			if (slots == 0)
			{
				slots = 1;
			}
		}
		float step = view.GetGridStyle().OffsetY() / slots;
		// For example, step 40 with ZoomWidth 50 and ZoomHeight 100 gives 40 * 0.5 / 2 = 10.
		float halfWidth = step * widthRatio / (1f + heightRatio);
		System.Collections.ArrayList rows = new System.Collections.ArrayList();
		System.Collections.ArrayList baseRow = new System.Collections.ArrayList();
		for (int column = 0; column < count; column++)
		{
			float x = view.GetGridStyle().Zoom() + step * column;
			if (betweenTicks)
			{
				x += step / 2f;
			}
			System.Drawing.PointF[] basePoints = ComputeSpanPoints(view, x, halfWidth, baseLine, canvas);
			baseRow.Add(basePoints);
		}
		// rows[0] is the baseline row, and every series row follows it in sorted order, so each
		// series row has the row below it at the previous index.
		rows.Add(baseRow);
		System.Collections.IList sortedSeries = dataSeries.SortedCopy();
		ShapeElement[] lastPoints = new ShapeElement[sortedSeries.Count];
		System.Collections.ArrayList previousRow = null;
		for (int seriesIndex = 0; seriesIndex < sortedSeries.Count; seriesIndex++)
		{
			ChartSeriesGroup series = (ChartSeriesGroup)sortedSeries[seriesIndex];
			int seriesId = series.GetIndex();
			int lowerCount = seriesIndex;
			SampleCollection samples = series.GetSamples();
			System.Collections.ArrayList currentRow = new System.Collections.ArrayList();
			if (seriesIndex == 0)
			{
				previousRow = baseRow;
			}
			for (int column = 0; column < count; column++)
			{
				int slot = column;
				float left = step * slot;
				left = view.GetGridStyle().Zoom() + left;
				if (betweenTicks)
				{
					left += step / 2f;
				}
				int pointIndex = slot;
				// A reversed axis reads the samples back to front, so with count 5 column 0 uses
				// point 4.
				if (xAxis.FitToPage())
				{
					pointIndex = count - 1 - slot;
				}
				ShapeElement point = samples.GetPoint(pointIndex);
				double stacked = 0d;
				double total = 0d;
				// A missing or pinned point keeps stacked at 0, so its outline lies on the zero
				// line and lastPoints keeps its earlier entry.
				if (point != null && !point.GetIsPinned())
				{
					lastPoints[seriesIndex] = point;
					double value = System.Math.Abs(point.GetWidthValue());
					stacked = value;
					// The stacked height adds the absolute values of every series sorted before
					// this one at the same point, including pinned ones.
					for (int lower = 0; lower < lowerCount; lower++)
					{
						ShapeElement lowerPoint = ((ChartSeriesGroup)sortedSeries[lower]).GetSamples().GetPoint(pointIndex);
						if (lowerPoint != null)
						{
							double lowerValue = System.Math.Abs(lowerPoint.GetWidthValue());
							stacked += System.Math.Abs(lowerValue);
						}
					}
				}
				for (int other = 0; other < sortedSeries.Count; other++)
				{
					ShapeElement otherPoint = ((ChartSeriesGroup)sortedSeries[other]).GetSamples().GetPoint(pointIndex);
					if (otherPoint != null)
					{
						double otherValue = otherPoint.GetWidthValue();
						total += System.Math.Abs(otherValue);
					}
				}
				float offset;
				if (percentStacked)
				{
					if (total == 0d)
					{
						// A category whose total is zero gets its outline on the zero line, so the
						// row keeps one outline per category.
						offset = 0f;
					}
					else
					{
						// For example, stacked 30 over total 120 is 25 percent, which is then
						// scaled into grid units by Margin/(LeftMargin-BottomMargin).
						offset = (float)stacked * 100f / (float)total / (float)(titleBox.LeftMargin() - titleBox.BottomMargin()) * view.GetGridStyle().Margin();
					}
				}
				else
				{
					offset = (float)stacked / (float)(titleBox.LeftMargin() - titleBox.BottomMargin()) * view.GetGridStyle().Margin();
				}
				if (titleBox.FitToPage())
				{
					offset = -offset;
				}
				// The outline is added before the skip below, so every row holds exactly count
				// entries, indexed by column.
				System.Drawing.PointF[] topPoints = ComputeSpanPoints(view, left, halfWidth, zeroLine - offset, canvas);
				currentRow.Add(topPoints);
				if (point == null || point.GetIsPinned())
				{
					continue;
				}
				// The point label is anchored halfway between this outline and the one below it. A
				// ShadowSize under 90 or at least 270 picks point 0 of the span, and any other
				// value picks point 1.
				if (!series.HasVisibleSeries() && previousRow.Count > slot)
				{
					System.Drawing.PointF anchor = new System.Drawing.PointF(0f, 0f);
					System.Drawing.PointF[] lowerPoints = (System.Drawing.PointF[])previousRow[slot];
					if (view.ShadowSize() < 90 || view.ShadowSize() >= 270)
					{
						anchor.X = topPoints[0].X;
						anchor.Y = (lowerPoints[0].Y + topPoints[0].Y) / 2f;
					}
					else
					{
						anchor.X = topPoints[1].X;
						anchor.Y = (lowerPoints[1].Y + topPoints[1].Y) / 2f;
					}
					object[] label = new object[3];
					label[0] = seriesId;
					label[1] = pointIndex;
					label[2] = anchor;
					labels.Add(label);
				}
				// This runs only when the last column's point exists and is not pinned. For count
				// 4 it averages columns 1 and 2. For count 5 it averages columns 1 and 3, which
				// centres on column 2.
				if (column == count - 1)
				{
					System.Drawing.PointF[] topLeft = (System.Drawing.PointF[])currentRow[count / 2 - 1];
					System.Drawing.PointF[] topRight = (System.Drawing.PointF[])currentRow[count / 2];
					System.Drawing.PointF[] bottomLeft = (System.Drawing.PointF[])previousRow[count / 2 - 1];
					System.Drawing.PointF[] bottomRight = (System.Drawing.PointF[])previousRow[count / 2];
					if (count % 2 != 0)
					{
						topRight = (System.Drawing.PointF[])currentRow[count / 2 + 1];
						bottomRight = (System.Drawing.PointF[])previousRow[count / 2 + 1];
					}
					System.Drawing.PointF center = new System.Drawing.PointF(0f, 0f);
					if (view.ShadowSize() < 90 || view.ShadowSize() >= 270)
					{
						center.X = (topLeft[0].X + bottomLeft[0].X + topRight[0].X + bottomRight[0].X) / 4f;
						center.Y = (topLeft[0].Y + bottomLeft[0].Y + topRight[0].Y + bottomRight[0].Y) / 4f;
					}
					else
					{
						center.X = (topLeft[1].X + bottomLeft[1].X + topRight[1].X + bottomRight[1].X) / 4f;
						center.Y = (topLeft[1].Y + bottomLeft[1].Y + topRight[1].Y + bottomRight[1].Y) / 4f;
					}
					object[] seriesLabel = new object[3];
					seriesLabel[0] = seriesId;
					// Point index 0 in the label marks it as the series-level label rather than a
					// point label.
					seriesLabel[1] = 0;
					seriesLabel[2] = center;
					labels.Add(seriesLabel);
				}
			}
			rows.Add(currentRow);
			// The next series anchors its labels against this row.
			previousRow = currentRow;
		}
		// lastPoints holds, for each sorted series, its last present unpinned point, or null if it
		// has none.
		PaintSegments(canvas, view, lastPoints, rows);
		LabelLayout.ApplyLabelPositions(canvas, view, labels);
	}
}
