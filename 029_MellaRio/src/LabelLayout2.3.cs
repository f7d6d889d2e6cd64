/*
 * Computes the rectangles for horizontal bar-chart bars, one per data point of a series, in a
 * given plot area. Each bar is stacked on earlier same-sign series and placed in its category
 * slot. Error-bar shapes and series connector lines are recorded along the way. Each bar that
 * survives clipping and has nonzero width becomes a key for later label placement, holding series
 * number, point index, rectangle and side. Date category axes are handed to LayoutLabels instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	/// <summary>
	/// Returns a list of object[4] keys: series number, point index, clipped bar rectangle, and
	/// whether the bar's label side is right of zero.
	/// </summary>
	internal static ArrayList BuildBarKeys(Canvas context, PageRenderer2 renderer, DataSeries2 series, Rectangle bounds, int categoryCount)
	{
		AxisKind axisKind = series.GetAxisKind();
		TokenKind5 chartType = TokenKind5.Bar;
		SegmentCollection allSeries = renderer.Sheets();
		AxisScale3 categoryAxis;
		AxisScale3 valueAxis;
		int groupCount;
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = renderer.RightMargin();
			valueAxis = renderer.BottomMargin();
			groupCount = allSeries.CountSeries(AxisKind.Secondary, chartType);
		}
		else
		{
			categoryAxis = renderer.LeftMargin();
			valueAxis = renderer.TopMargin();
			groupCount = allSeries.CountSeries(AxisKind.Primary, chartType);
		}

		// Screen x of value zero, measured from the far end of the value axis; e.g. min -50, max
		// 150, width 200, not reversed: zeroX = Right - 0.75*200 = X + 50.
		float zeroX;
		if (!valueAxis.IsReversed())
		{
			zeroX = bounds.Right - (float)valueAxis.MaxValue() / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * bounds.Width;
		}
		else
		{
			zeroX = bounds.X + (float)valueAxis.MaxValue() / (float)(valueAxis.MaxValue() - valueAxis.MinValue()) * bounds.Width;
		}

		if (categoryAxis.GetAxisType() == Orientation2.Date)
		{
			return LayoutLabels(context, renderer, series, bounds, zeroX);
		}

		valueAxis.MinValue();
		valueAxis.MaxValue();
		float overlap = series.Overlap() / 100f;
		float gapWidth = series.GapWidth() / 100f;
		ArrayList keys = new ArrayList();

		// When the category axis does not cross between categories (and layout is not dirty),
		// categories sit on tick marks, so there is one fewer slot; at least one slot keeps the
		// division below from being by zero.
		int slotCount;
		if (categoryAxis.CrossesBetween() || renderer.IsLayoutDirty())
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

		double slotHeight = (double)bounds.Height / (double)slotCount;
		IList stackedSeries = allSeries.FindSeries(axisKind, new TokenKind5[] { chartType });
		// A series not found among this axis's bar series yields no keys.
		int seriesIndex = allSeries.IndexOfSeries(series, axisKind, new TokenKind5[] { chartType });
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}

		int seriesNumber = series.GetSeriesIndex();
		PointCollection points = series.GetPoints();
		ArrayList previousBar = new ArrayList();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint point = points.GetPoint(pointIndex);
			// Bars of all grouped series share a slot together with one gap; e.g. slot 100, 2
			// series, overlap 0, gap width 1.5: 100 / 3.5 ≈ 28.6 per bar, gap ≈ 42.9 split evenly
			// above and below.
			float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesIndex * (barHeight - overlapHeight);
			float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
			// Shifting back half a slot centres the group on its category tick instead of inside a
			// slot.
			if (!categoryAxis.CrossesBetween() && !renderer.IsLayoutDirty())
			{
				top -= (float)(slotHeight / 2d);
			}
			if (categoryAxis.IsReversed())
			{
				top = bounds.Y + top;
			}
			else
			{
				// Unreversed category axes grow upward, so the top is measured from the bottom and
				// the bar's own height subtracted.
				top = bounds.Y + bounds.Height - top - barHeight;
			}

			ArrayList currentBar = new ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				// Stacked is this bar's outer end: its own value plus earlier series' values of
				// the same sign at this point; null points are skipped.
				double stacked = value;
				if (value >= 0d)
				{
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint other = ((DataSeries2)stackedSeries[i]).GetPoints().GetPoint(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.GetValue();
						if (otherValue > 0d)
						{
							stacked += otherValue;
						}
					}
				}
				else
				{
					for (int i = 0; i < seriesIndex; i++)
					{
						DataPoint other = ((DataSeries2)stackedSeries[i]).GetPoints().GetPoint(pointIndex);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.GetValue();
						if (otherValue <= 0d)
						{
							stacked += otherValue;
						}
					}
				}

				float valueRange = (float)(valueAxis.MaxValue() - valueAxis.MinValue());
				float barWidth = (float)Math.Abs(value) / valueRange * bounds.Width;
				float stackedWidth = (float)Math.Abs(stacked) / valueRange * bounds.Width;
				// Zero-width bars still feed error bars and connector lines but produce no key.
				bool isEmpty = barWidth == 0f;

				DrawingSurface errorBars = series.GetErrorBars();
				// Error bars are anchored at the outer end of the stack, at the bar's vertical
				// centre.
				PointF anchor = new PointF(zeroX, top + barHeight / 2f);
				if (errorBars != null)
				{
					double plus = 0d;
					double minus = 0d;
					switch (errorBars.Tool())
					{
					case LabelPosition.Custom:
						plus = errorBars.Items().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0d;
						minus = errorBars.MinusItems().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]) : 0d;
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

					// Any other error-bar type leaves plus and minus at zero.
					float plusWidth = (float)plus / valueRange * bounds.Width;
					float minusWidth = (float)minus / valueRange * bounds.Width;
					if (valueAxis.IsReversed())
					{
						if (value >= 0d)
						{
							anchor.X -= stackedWidth;
						}
						else
						{
							anchor.X += stackedWidth;
						}
					}
					else if (value >= 0d)
					{
						anchor.X += stackedWidth;
					}
					else
					{
						anchor.X -= stackedWidth;
					}
					errorBars.AddShape(anchor, plusWidth, minusWidth);
				}

				float left;
				if (valueAxis.IsReversed())
				{
					// The bar spans from the previous stack total to the new one, on the side of
					// zero matching the value's sign and axis direction.
					left = value >= 0d ? zeroX - stackedWidth : zeroX + stackedWidth - barWidth;
				}
				else
				{
					left = value >= 0d ? zeroX + stackedWidth - barWidth : zeroX - stackedWidth;
				}

				RectangleF bar = new RectangleF(left, top, barWidth, barHeight);
				if (bar.X < bounds.X)
				{
					bar.Width -= bounds.X - bar.X;
					bar.X = (float)bounds.X;
				}
				// One pixel of overshoot on the right is tolerated before trimming.
				if (bar.Right > bounds.Right + 1)
				{
					bar.Width -= bar.Right - bounds.Right;
				}

				if (bar.Bottom >= bounds.Y && bar.Y <= bounds.Bottom)
				{
					if (bar.Y < bounds.Y)
					{
						bar.Height -= bounds.Y - bar.Y;
						bar.Y = (float)bounds.Y;
					}
					else if (bar.Bottom > bounds.Bottom)
					{
						bar.Height -= bar.Bottom - bounds.Bottom;
					}

					// A bar clipped vertically to less than roughly a third of its height gets no
					// key and no connector point; e.g. height 28 needs a clipped height of at
					// least 8.
					if (bar.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							FitCellBounds(context, point, bar, zeroX, valueAxis);
						}

						// Label side follows where the bar's centre lies relative to zero; a zero
						// value falls back to the axis direction.
						bool onRight;
						if (bar.X + bar.Width / 2f < zeroX)
						{
							onRight = false;
						}
						else if (value != 0d)
						{
							onRight = true;
						}
						else
						{
							onRight = !valueAxis.IsReversed();
						}

						object[] key = new object[4];
						key[0] = seriesNumber;
						key[1] = pointIndex;
						key[2] = bar;
						key[3] = onRight;
						if (!isEmpty)
						{
							keys.Add(key);
						}

						if (series.HasSeriesLines())
						{
							currentBar.Add(bar);
							currentBar.Add(onRight);
						}
					}
				}
			}

			DrawGuideLine(context, series, ref previousBar, currentBar);
		}
		return keys;
	}

	/// <summary>
	/// Connects the previous drawn bar to the current one with a series line, joining the facing
	/// edges on the labelled side. Previous only advances when the current point produced a bar, so
	/// skipped points are bridged from the last drawn bar.
	/// </summary>
	private static void DrawGuideLine(Canvas context, DataSeries2 series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
		{
			RectangleF previousBar = (RectangleF)previous[0];
			bool previousOnRight = (bool)previous[1];
			RectangleF currentBar = (RectangleF)current[0];
			bool currentOnRight = (bool)current[1];
			PointF start;
			PointF end;
			if (previousBar.Y < currentBar.Y)
			{
				start = previousOnRight ? new PointF(previousBar.Right, previousBar.Bottom) : new PointF(previousBar.Left, previousBar.Bottom);
				end = currentOnRight ? new PointF(currentBar.Right, currentBar.Top) : new PointF(currentBar.Left, currentBar.Top);
			}
			else
			{
				start = previousOnRight ? new PointF(previousBar.Right, previousBar.Top) : new PointF(previousBar.Left, previousBar.Top);
				end = currentOnRight ? new PointF(currentBar.Right, currentBar.Bottom) : new PointF(currentBar.Left, currentBar.Bottom);
			}
			series.GetSeriesLines().AddLine(start, end);
		}
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
