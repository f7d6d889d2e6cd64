internal partial struct ChartLayout3
{
	/// <summary>
	/// Lays out one line series whose points are stacked as percentages of each category's total,
	/// and returns one entry per plotted point as {series index, category index, location, category
	/// axis}. A date category axis is handed to LayoutSeries instead. Other line series on the same
	/// axis group are also laid out when high-low lines or up/down bars need them.
	/// </summary>
	internal static System.Collections.ArrayList LayoutPlotRegions(Canvas context, DataSeries2 series, System.Drawing.Rectangle bounds, float bottom, int count)
	{
		PageRenderer2 chart = series.GetChart();
		TokenKind5[] types = new TokenKind5[] { TokenKind5.Line, TokenKind5.LineMarkers };
		AxisKind axisGroup = series.GetAxisGroup();
		AxisScale3 categoryAxis;
		AxisScale3 valueAxis;
		// The primary group takes its axes from LeftMargin and TopMargin, and any other group
		// takes them from RightMargin and BottomMargin.
		if (axisGroup == AxisKind.Primary)
		{
			categoryAxis = chart.LeftMargin();
			valueAxis = chart.TopMargin();
		}
		else
		{
			categoryAxis = chart.RightMargin();
			valueAxis = chart.BottomMargin();
		}
		if (categoryAxis.GetAxisType() == Orientation2.Date)
		{
			return LayoutSeries(context, series, bounds, bottom);
		}
		float zeroY;
		if (valueAxis.IsReversed())
		{
			// The zero line sits max/(max-min) of the height away from the top edge, or from the
			// bottom edge when the axis is reversed. With min -50, max 150, height 200 and Y 0,
			// that gives zeroY = 150.
			zeroY = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
		}
		SegmentCollection allSeries = chart.Sheets();
		float gapWidth = series.GetGapWidth() / 100f;
		bool hasDropLines = series.HasDropLines();
		CanvasSurface dropLines = series.GetDropLines();
		CanvasSurface highLowLines = series.GetHighLowLines();
		CellEditor upBars = series.GetUpBars();
		CellEditor downBars = series.GetDownBars();
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int slotCount = 0;
		int categoryCount = count;
		// An explicit axis maximum replaces the passed category count when the slot width is
		// worked out.
		if (categoryAxis.HasMaximum)
		{
			categoryCount = (int)categoryAxis.Maximum();
		}
		// Between categories, each category gets its own slot. Otherwise points sit on slot edges,
		// so n categories need n-1 slots, with a floor of 1 to avoid dividing by zero. For 5
		// categories across 400 px that gives 80 px slots between categories, or 100 px slots on
		// edges.
		if (categoryAxis.IsBetweenCategories() || chart.IsLayoutDirty())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
		System.Collections.ArrayList clipPoints = new System.Collections.ArrayList();
		System.Collections.IList groupSeries = allSeries.GetSeries(axisGroup, types);
		// Once the chart is drawn, only the target series is processed. Otherwise another series
		// is processed only when the target has up/down bars or high-low lines.
		for (int s = 0; s < groupSeries.Count; s++)
		{
			DataSeries2 current = (DataSeries2)groupSeries[s];
			if (chart.IsDrawn() && !current.Equals(series))
			{
				continue;
			}
			if (!series.HasUpDownBars() && !series.HasHighLowLines() && !current.Equals(series))
			{
				continue;
			}
			int seriesIndex = allSeries.IndexOfSeries(current, axisGroup, types);
			int seriesNumber = current.GetIndex();
			System.Collections.ArrayList points = new System.Collections.ArrayList();
			PointCollection values = current.GetPoints();
			for (int i = 0; i < count; i++)
			{
				DataPoint point = values.Get(i);
				// Empty points add null placeholders so that list positions stay aligned with
				// category indices.
				if (point == null || point.IsEmpty())
				{
					points.Add(null);
					if (current.Equals(series))
					{
						clipPoints.Add(null);
					}
					continue;
				}
				// The point is placed one pixel into its slot, moved to the slot centre when
				// between categories, and mirrored from the right edge when the category axis is
				// reversed.
				double x = (float)slotWidth * i + 1f;
				if (categoryAxis.IsBetweenCategories() || chart.IsLayoutDirty())
				{
					x += (float)(slotWidth / 2d);
				}
				if (categoryAxis.IsReversed())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double value = point.Value();
				double stacked = value;
				double total = 0d;
				// A positive value is stacked on the positive values of earlier group series, and
				// a negative value on their zero or negative values.
				if (value >= 0d)
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint other = ((DataSeries2)groupSeries[k]).GetPoints().Get(i);
						if (other != null)
						{
							double otherValue = other.Value();
							if (otherValue > 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint other = ((DataSeries2)groupSeries[k]).GetPoints().Get(i);
						if (other != null)
						{
							double otherValue = other.Value();
							if (otherValue <= 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				// The total sums absolute values across every group series. For values 30, 20 and
				// -50 the total is 100, and the second series stacks to 50, so on a 200-unit axis
				// and 200 px height its offset is 50*100/100/200*200 = 50 px.
				for (int k = 0; k < groupSeries.Count; k++)
				{
					DataPoint other = ((DataSeries2)groupSeries[k]).GetPoints().Get(i);
					if (other != null)
					{
						double otherValue = other.Value();
						total += System.Math.Abs(otherValue);
					}
				}
				float offset = 0f;
				if (total != 0d)
				{
					offset = (float)System.Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
				}
				DrawingSurface errorBars = series.GetErrorBars();
				// Error bars are built only for the target series. They start at the zero line and
				// are shifted by the same offset as the point.
				if (errorBars != null && errorBars.Mode() != LabelPosition3.None && current.Equals(series))
				{
					System.Drawing.PointF barPoint = new System.Drawing.PointF((float)x, zeroY);
					double plus = 0d;
					double minus = 0d;
					switch (errorBars.Tool())
					{
					case LabelPosition.Custom:
						if (errorBars.Items().Count > i)
						{
							plus = errorBars.ConvertToDouble(errorBars.Items()[i]);
						}
						else
						{
							plus = 0d;
						}
						if (errorBars.MinusItems().Count > i)
						{
							minus = errorBars.ConvertToDouble(errorBars.MinusItems()[i]);
						}
						else
						{
							minus = 0d;
						}
						break;
					case LabelPosition.Fixed:
						plus = errorBars.Scale();
						minus = plus;
						break;
					case LabelPosition.Percentage:
						plus = errorBars.Scale() * System.Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
					// Error amounts are converted to the same percentage-of-total scale as the
					// values so the bar heights match.
					if (total != 0d)
					{
						minus = minus * 100d / total;
						plus = plus * 100d / total;
					}
					float plusHeight = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
					float minusHeight = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							barPoint.Y -= offset;
						}
						else
						{
							barPoint.Y += offset;
						}
					}
					else if (value < 0d)
					{
						barPoint.Y += offset;
					}
					else
					{
						barPoint.Y -= offset;
					}
					errorBars.AddShape(barPoint, plusHeight, minusHeight);
				}
				float y;
				// Pixel Y grows downward, so a non-reversed axis draws positive values above the
				// zero line.
				if (valueAxis.IsReversed())
				{
					y = (value < 0d) ? (zeroY - offset) : (zeroY + offset);
				}
				else
				{
					y = (value < 0d) ? (zeroY + offset) : (zeroY - offset);
				}
				System.Drawing.PointF location = new System.Drawing.PointF((float)x, y);
				points.Add(location);
				// Only the target series adds drop lines down to bottom, clip points and result
				// entries.
				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						dropLines.DrawLine((float)x, y, (float)x, bottom);
					}
					clipPoints.Add(location);
					result.Add(new object[] { seriesNumber, i, location, categoryAxis });
				}
			}
			if (current.Equals(series))
			{
				RenderPaths(context, current, points, bounds);
			}
			seriesPoints.Add(points);
		}
		if (!chart.IsDrawn())
		{
			for (int i = 0; i < count; i++)
			{
				bool hasMax = false;
				bool hasMin = false;
				float maxY = 0f;
				float minY = 0f;
				float centerX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int k = 0; k < seriesPoints.Count; k++)
				{
					System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[k];
					if (points.Count <= i || points[i] == null)
					{
						continue;
					}
					System.Drawing.PointF location = (System.Drawing.PointF)points[i];
					centerX = location.X;
					// The first visible point seeds maxY, the second orders the pair, and later
					// points widen the range, where maxY is the larger pixel Y.
					if (!hasMax)
					{
						maxY = location.Y;
						hasMax = true;
					}
					else if (!hasMin)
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
						hasMin = true;
					}
					else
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
					// firstY comes only from the first collected series and lastY only from the
					// last one, so up/down bars need at least two series with points at this
					// category.
					if (k == 0)
					{
						firstY = location.Y;
						hasFirst = true;
					}
					else if (k == seriesPoints.Count - 1)
					{
						lastY = location.Y;
						hasLast = true;
					}
				}
				if (series.HasHighLowLines() && hasMax && hasMin)
				{
					highLowLines.DrawLine(centerX, maxY, centerX, minY);
				}
				if (series.HasUpDownBars() && hasFirst && hasLast)
				{
					// Bar width is the slot shrunk by the gap ratio, so a 100 px slot with a gap
					// width of 150 gives 100/2.5 = 40 px.
					int barWidth = (int)(slotWidth / (1f + gapWidth));
					System.Drawing.RectangleF bar = default(System.Drawing.RectangleF);
					// When the first series sits at or above the last one on screen, the span is
					// drawn with the down-bar style, and otherwise with the up-bar style.
					if (firstY <= lastY)
					{
						bar.Width = (float)barWidth;
						bar.Height = lastY - firstY;
						bar.X = centerX - bar.Width / 2f;
						bar.Y = firstY;
						DrawBar(context, downBars, bar);
					}
					else
					{
						bar.Width = (float)barWidth;
						bar.Height = firstY - lastY;
						bar.X = centerX - bar.Width / 2f;
						bar.Y = lastY;
						DrawBar(context, upBars, bar);
					}
				}
			}
			// Clip points still hold null placeholders for empty categories.
			PlotLayout2.ClipPoints(context, series, (System.Collections.IList)clipPoints, bounds);
		}
		return result;
	}
}
