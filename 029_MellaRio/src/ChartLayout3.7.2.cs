internal partial struct ChartLayout3
{
	/// <summary>
	/// Returns one entry per plotted point of the given series, each an object array of series
	/// number, point index, screen point and category axis. Stacking and the high-low and up/down
	/// extras are drawn as side effects on the series' surfaces and on the canvas.
	/// </summary>
	internal static System.Collections.ArrayList DrawSeries(Canvas context, DataSeries2 series, System.Drawing.Rectangle bounds, float floorY, int pointCount)
	{
		PageRenderer2 renderer = series.Renderer();
		// These two chart types define the stacking group: FindSeries and IndexOf both filter by
		// them, so only series of these types add to each other's totals.
		TokenKind5[] chartTypes = new TokenKind5[2]
		{
			TokenKind5.StackedLine,
			TokenKind5.StackedLineWithMarkers
		};
		AxisKind axisGroup = series.AxisGroup();
		AxisScale3 categoryAxis;
		AxisScale3 valueAxis;
		// The primary group takes its axes from LeftMargin and TopMargin, any other group from
		// RightMargin and BottomMargin.
		if (axisGroup == AxisKind.Primary)
		{
			categoryAxis = renderer.LeftMargin();
			valueAxis = renderer.TopMargin();
		}
		else
		{
			categoryAxis = renderer.RightMargin();
			valueAxis = renderer.BottomMargin();
		}
		// A vertical category axis hands all work to DrawRotatedSeries, and its list is returned
		// unchanged.
		if (categoryAxis.Orientation() == Orientation2.Vertical)
		{
			return DrawRotatedSeries(context, series, bounds, floorY);
		}
		float baseY;
		// baseY is the screen Y of value zero. For example, with min -20, max 80, Y 0 and height
		// 100, baseY is 0 + 80/100*100 = 80; reversed, it is measured up from Bottom instead.
		if (valueAxis.IsReversed())
		{
			baseY = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		SegmentCollection sheets = renderer.Sheets();
		float gapRatio = series.GapWidth() / 100f;
		bool hasDropLines = series.HasDropLines();
		CanvasSurface dropLines = series.DropLines();
		CanvasSurface highLowLines = series.HighLowLines();
		CellEditor upBars = series.UpBars();
		CellEditor downBars = series.DownBars();
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int categoryCount = pointCount;
		if (categoryAxis.HasFixedMaximum)
		{
			categoryCount = (int)categoryAxis.Maximum();
		}
		int divisions;
		// Categories placed between ticks need one slot each; points on ticks need one fewer
		// interval. For example, 5 categories on a width of 400 give 4 divisions and a step of
		// 100. A single category is raised to 1 so the division below stays finite.
		if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)bounds.Width / (double)divisions;
		System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
		System.Collections.ArrayList clipPoints = new System.Collections.ArrayList();
		System.Collections.IList seriesList = sheets.FindSeries(axisGroup, chartTypes);
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries2 current = (DataSeries2)seriesList[seriesIndex];
			int stackIndex = sheets.IndexOf(current, axisGroup, chartTypes);
			int seriesNumber = current.Index();
			// Once the renderer is drawn, only the requested series is processed.
			if (renderer.IsDrawn() && !current.Equals(series))
			{
				continue;
			}
			// Other series are only computed when high-low lines or up/down bars need their
			// points.
			if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
			{
				continue;
			}
			System.Collections.ArrayList points = new System.Collections.ArrayList();
			PointCollection pointCollection = current.Points();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint dataPoint = pointCollection.GetPoint(pointIndex);
				if (dataPoint == null || dataPoint.IsEmpty())
				{
					// Null keeps each list index equal to the category index, which the summary
					// loop below relies on.
					points.Add(null);
					if (current.Equals(series))
					{
						clipPoints.Add(null);
					}
					continue;
				}
				// With a step of 100 and index 2, posX is 201, or 251 when between categories. It
				// is then mirrored from the right edge when the axis is reversed.
				double posX = (float)step * pointIndex + 1f;
				if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
				{
					posX += (float)(step / 2d);
				}
				if (categoryAxis.IsReversed())
				{
					posX = bounds.X + bounds.Width - posX;
				}
				else
				{
					posX = bounds.X + posX;
				}
				double value = dataPoint.Value();
				double total = value;
				// A positive value adds only the positive values of series stacked before it, and
				// a negative value adds only the zero or negative ones. For example, earlier
				// values 10 and -5 with a current 3 give a total of 13.
				if (value >= 0d)
				{
					for (int j = 0; j < stackIndex; j++)
					{
						DataPoint other = ((DataSeries2)seriesList[j]).Points().GetPoint(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.Value();
						if (otherValue > 0d)
						{
							total += otherValue;
						}
					}
				}
				else
				{
					for (int j = 0; j < stackIndex; j++)
					{
						DataPoint other = ((DataSeries2)seriesList[j]).Points().GetPoint(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.Value();
						if (otherValue <= 0d)
						{
							total += otherValue;
						}
					}
				}
				// This is only the pixel distance from baseY; its direction is applied further
				// down.
				float posY = (float)System.Math.Abs(total) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
				DrawingSurface errorBars = series.ErrorBars();
				// Error bars belong to the requested series alone and start from the stacked
				// position, not the raw value.
				if (errorBars != null && errorBars.Mode() != LabelPosition3.None && current.Equals(series))
				{
					System.Drawing.PointF errorPoint = new System.Drawing.PointF((float)posX, baseY);
					double plusAmount = 0d;
					double minusAmount = 0d;
					switch (errorBars.Tool())
					{
					case LabelPosition.Custom:
						// A missing custom entry counts as zero.
						plusAmount = (errorBars.Items().Count > pointIndex) ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
						minusAmount = (errorBars.MinusItems().Count > pointIndex) ? errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]) : 0d;
						break;
					case LabelPosition.FixedValue:
						plusAmount = errorBars.Scale();
						minusAmount = plusAmount;
						break;
					case LabelPosition.Percentage:
						// The percentage is taken of the point's own unstacked magnitude.
						plusAmount = errorBars.Scale() * System.Math.Abs(value) / 100d;
						minusAmount = plusAmount;
						break;
					}
					float plusHeight = (float)plusAmount / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
					float minusHeight = (float)minusAmount / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							errorPoint.Y -= posY;
						}
						else
						{
							errorPoint.Y += posY;
						}
					}
					else if (value < 0d)
					{
						errorPoint.Y += posY;
					}
					else
					{
						errorPoint.Y -= posY;
					}
					errorBars.AddShape(errorPoint, plusHeight, minusHeight);
				}
				// On a normal axis, non-negative totals rise above baseY (smaller Y), and a
				// reversed axis flips this.
				if (valueAxis.IsReversed())
				{
					posY = (value < 0d) ? (baseY - posY) : (baseY + posY);
				}
				else
				{
					posY = (value < 0d) ? (baseY + posY) : (baseY - posY);
				}
				System.Drawing.PointF point = new System.Drawing.PointF((float)posX, posY);
				points.Add(point);
				// Points of other series are kept only for the summary pass below.
				if (!current.Equals(series))
				{
					continue;
				}
				if (hasDropLines)
				{
					dropLines.DrawLine((float)posX, posY, (float)posX, floorY);
				}
				clipPoints.Add(point);
				result.Add(new object[4]
				{
					seriesNumber,
					pointIndex,
					point,
					categoryAxis
				});
			}
			// Count includes null placeholders, so this checks list length, not the number of
			// plotted points.
			if (current.Equals(series) && points.Count > 1)
			{
				RenderPaths(context, series, points, bounds);
			}
			seriesPoints.Add(points);
		}
		// This pass spans every collected series at each category, so it runs after the main loop
		// has filled all lists.
		if (!renderer.IsDrawn())
		{
			for (int categoryIndex = 0; categoryIndex < pointCount; categoryIndex++)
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
				for (int seriesPos = 0; seriesPos < seriesPoints.Count; seriesPos++)
				{
					System.Collections.ArrayList list = (System.Collections.ArrayList)seriesPoints[seriesPos];
					if (list.Count <= categoryIndex || list[categoryIndex] == null)
					{
						continue;
					}
					System.Drawing.PointF pt = (System.Drawing.PointF)list[categoryIndex];
					lineX = pt.X;
					// The first point seeds maxY and the second decides the order, so maxY ends as
					// the largest screen Y and minY as the smallest.
					if (!hasMax)
					{
						maxY = pt.Y;
						hasMax = true;
					}
					else if (!hasMin)
					{
						if (maxY < pt.Y)
						{
							minY = maxY;
							maxY = pt.Y;
						}
						else
						{
							minY = pt.Y;
						}
						hasMin = true;
					}
					else
					{
						if (maxY < pt.Y)
						{
							maxY = pt.Y;
						}
						if (minY > pt.Y)
						{
							minY = pt.Y;
						}
					}
					// First and last come from fixed list positions. With a single series, hasLast
					// stays false and no bar is drawn.
					if (seriesPos == 0)
					{
						firstY = pt.Y;
						hasFirst = true;
					}
					else if (seriesPos == seriesPoints.Count - 1)
					{
						lastY = pt.Y;
						hasLast = true;
					}
				}
				if (series.HasHighLowLines() && hasMax && hasMin)
				{
					highLowLines.DrawLine(lineX, maxY, lineX, minY);
				}
				if (series.HasUpDownBars() && hasFirst && hasLast)
				{
					// With a step of 100 and a gap of 150 percent, the bar is 100/2.5 = 40 pixels
					// wide.
					int barWidth = (int)(step / (1f + gapRatio));
					System.Drawing.RectangleF barRect = default(System.Drawing.RectangleF);
					// A first point at or above the last on screen uses the down-bar style, and
					// the opposite case uses the up-bar style; the rectangle spans the two Y
					// values.
					if (firstY <= lastY)
					{
						barRect.Width = barWidth;
						barRect.Height = lastY - firstY;
						barRect.X = lineX - barRect.Width / 2f;
						barRect.Y = firstY;
						DrawUpDownBar(context, downBars, barRect);
					}
					else
					{
						barRect.Width = barWidth;
						barRect.Height = firstY - lastY;
						barRect.X = lineX - barRect.Width / 2f;
						barRect.Y = lastY;
						DrawUpDownBar(context, upBars, barRect);
					}
				}
			}
			// clipPoints holds only the requested series' points, with nulls kept for its empty
			// points.
			PlotLayout2.ClipPoints(context, series, clipPoints, bounds);
		}
		return result;
	}
}
