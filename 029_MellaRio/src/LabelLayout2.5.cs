/*
 * Lays out one series' bars in a horizontal percent-stacked bar chart: each point's length is its
 * share of the absolute total of all stacked series at that category, drawn past the same-sign
 * shares of earlier series. LayoutItems picks category and value scales by the series' axis kind
 * and finds the pixel x of value zero. Time-scale categories go to LayoutBars; otherwise it walks
 * the points row by row. Each visible bar is clipped to the plot rectangle and returned as a
 * [series number, point index, bounds, placeRight] entry. Every row, whether or not a bar was
 * made, then goes to DrawGuideLine, which builds up the shared guideLines list.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio;

internal partial struct LabelLayout2
{
	internal static ArrayList LayoutItems(Canvas A_0, PageRenderer2 A_1, DataSeries2 A_2, Rectangle A_3, int A_4)
	{
		AxisKind axisKind = A_2.aehs();
		TokenKind5 tokenKind = TokenKind5.RANGE_VALUE;
		SegmentCollection segments = A_1.Sheets();
		_ = segments.Count;
		AxisScale3 categoryScale;
		AxisScale3 valueScale;
		int categoryCount;
		// Any axis kind other than SERIES_X_VALUE uses the right and bottom scales and counts
		// stacked series on the Y axis.
		if (axisKind != AxisKind.SERIES_X_VALUE)
		{
			categoryScale = A_1.RightMargin();
			valueScale = A_1.BottomMargin();
			categoryCount = segments.mzn(AxisKind.SERIES_Y_VALUE, tokenKind);
		}
		else
		{
			categoryScale = A_1.LeftMargin();
			valueScale = A_1.TopMargin();
			categoryCount = segments.mzn(AxisKind.SERIES_X_VALUE, tokenKind);
		}
		float origin = 0f;
		if (!valueScale.IsReversed())
		{
			// Example: min -50, max 150, X 0, width 200, not reversed gives origin = 200 -
			// 150/200*200 = 50.
			origin = A_3.Right - (float)valueScale.Maximum() / (float)(valueScale.Maximum() - valueScale.Minimum()) * A_3.Width;
		}
		else
		{
			origin = A_3.X + (float)valueScale.Maximum() / (float)(valueScale.Maximum() - valueScale.Minimum()) * A_3.Width;
		}
		if (categoryScale.__n4e07408562bedb8b60ce05c1() == Orientation2.TimeScale)
		{
			return LayoutBars(A_0, A_1, A_2, A_3, origin);
		}
		valueScale.Minimum();
		valueScale.Maximum();
		float spacing = A_2.__n4ec9599fc203d176a301536c() / 100f;
		float padding = A_2.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int rowCount = 0;
		// With the category flag or a dirty layout there are A_4 rows; otherwise one fewer (at
		// least 1), and the half-row shift further down centres bars on the row lines. Example:
		// A_4 5 and height 400 give 4 rows of 100.
		if (categoryScale.__n5feceb66ffc86f38d952786c() || A_1.IsLayoutDirty())
		{
			rowCount = A_4;
		}
		else
		{
			rowCount = A_4 - 1;
			if (rowCount == 0)
			{
				rowCount = 1;
			}
		}
		double rowHeight = (double)A_3.Height / (double)rowCount;
		float offset = 0f;
		IList seriesList = segments.mzl(axisKind, new TokenKind5[1] { tokenKind });
		int seriesIndex = segments.mzl(A_2, axisKind, new TokenKind5[1] { tokenKind });
		// -1 means this series is not among the stacked series, so nothing is laid out.
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}
		int seriesNumber = A_2.aehv();
		PointCollection points = A_2.aehh();
		ArrayList guideLines = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint point = points.fxb(index);
			// Example: rowHeight 100, two series, spacing 0.5, padding 0.2 gives barHeight =
			// 100/(2 - 0.5 + 0.2) ≈ 58.8.
			float barHeight = (float)rowHeight / (categoryCount - spacing * (categoryCount - 1) + padding);
			float spacingHeight = barHeight * spacing;
			float paddingHeight = barHeight * padding;
			// Each earlier series moves this bar by one bar height less the overlap.
			offset = seriesIndex * (barHeight - spacingHeight);
			float top = (float)rowHeight * index + paddingHeight / 2f + offset;
			if (!categoryScale.__n5feceb66ffc86f38d952786c() && !A_1.IsLayoutDirty())
			{
				top -= (float)(rowHeight / 2d);
			}
			// A reversed category scale counts rows down from the top; otherwise rows count up
			// from the bottom edge.
			if (categoryScale.IsReversed())
			{
				top = A_3.Y + top;
			}
			else
			{
				top = A_3.Y + A_3.Height - top - barHeight;
			}
			ArrayList cellEntries = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double start = value;
				double total = 0d;
				// start becomes the far end of the stack: this value plus earlier series of the
				// same sign, where zero counts with the negatives. Example: earlier 30, this 20
				// gives start 50.
				if (value >= 0d)
				{
					for (int prior = 0; prior < seriesIndex; prior++)
					{
						DataPoint priorPoint = ((DataSeries2)seriesList[prior]).aehh().fxb(index);
						if (priorPoint != null)
						{
							double priorValue = priorPoint.__n8527a891e224136950ff32ca();
							if (priorValue > 0d)
							{
								start += priorValue;
							}
						}
					}
				}
				else
				{
					for (int prior = 0; prior < seriesIndex; prior++)
					{
						DataPoint priorPoint = ((DataSeries2)seriesList[prior]).aehh().fxb(index);
						if (priorPoint != null)
						{
							double priorValue = priorPoint.__n8527a891e224136950ff32ca();
							if (priorValue <= 0d)
							{
								start += priorValue;
							}
						}
					}
				}
				// The total sums absolute values of all stacked series; a zero total skips the
				// point, including its DrawGuideLine call.
				for (int column = 0; column < seriesList.Count; column++)
				{
					DataPoint other = ((DataSeries2)seriesList[column]).aehh().fxb(index);
					if (other != null)
					{
						double otherValue = other.__n8527a891e224136950ff32ca();
						total += Math.Abs(otherValue);
					}
				}
				if (total == 0d)
				{
					continue;
				}
				// Example: range 0..100, width 200, total 100, value 20, start 50 gives barLength
				// 40 and barLeft 100.
				float barLength = (float)Math.Abs(value) * 100f / (float)total / (float)(valueScale.Maximum() - valueScale.Minimum()) * A_3.Width;
				float barLeft = (float)Math.Abs(start) * 100f / (float)total / (float)(valueScale.Maximum() - valueScale.Minimum()) * A_3.Width;
				bool isEmpty = false;
				if (barLength == 0f)
				{
					isEmpty = true;
				}
				DrawingSurface surface = A_2.aehb();
				PointF labelLocation = new PointF(origin, top + barHeight / 2f);
				double lowerExtent = 0d;
				double upperExtent = 0d;
				float lowerLength = 0f;
				float upperLength = 0f;
				if (surface != null)
				{
					// Only these three modes set extents; any other mode leaves both at zero.
					switch (surface.Tool())
					{
					case LabelPosition.Angle45:
						if (surface.Items().Count > index)
						{
							lowerExtent = surface.ConvertToDouble(surface.Items()[index]);
						}
						else
						{
							lowerExtent = 0d;
						}
						if (surface.__nef2d127de37b942baad06145().Count > index)
						{
							upperExtent = surface.ConvertToDouble(surface.__nef2d127de37b942baad06145()[index]);
						}
						else
						{
							upperExtent = 0d;
						}
						break;
					case LabelPosition.Vertical:
						lowerExtent = surface.Scale();
						upperExtent = lowerExtent;
						break;
					case LabelPosition.Horizontal:
						lowerExtent = surface.Scale() * Math.Abs(value) / 100d;
						upperExtent = lowerExtent;
						break;
					}
					// Extents are scaled to percent of total, then to pixels, the same way as the
					// bar.
					upperExtent = upperExtent * 100d / total;
					lowerExtent = lowerExtent * 100d / total;
					lowerLength = (float)lowerExtent / (float)(valueScale.Maximum() - valueScale.Minimum()) * A_3.Width;
					upperLength = (float)upperExtent / (float)(valueScale.Maximum() - valueScale.Minimum()) * A_3.Width;
					// The label point moves from the origin to the stack end, mirrored when the
					// value scale is reversed.
					if (valueScale.IsReversed())
					{
						if (value < 0d)
						{
							labelLocation.X += barLeft;
						}
						else
						{
							labelLocation.X -= barLeft;
						}
					}
					else if (value < 0d)
					{
						labelLocation.X -= barLeft;
					}
					else
					{
						labelLocation.X += barLeft;
					}
					surface.AddShape(labelLocation, lowerLength, upperLength);
				}
				// barLeft turns from a distance into a left edge; in the example, origin + 100 -
				// 40 = origin + 60.
				if (valueScale.IsReversed())
				{
					if (value >= 0d)
					{
						barLeft = origin - barLeft;
					}
					else
					{
						barLeft = origin + barLeft - barLength;
					}
				}
				else if (value >= 0d)
				{
					barLeft = origin + barLeft - barLength;
				}
				else
				{
					barLeft = origin - barLeft;
				}
				RectangleF bounds = new RectangleF(barLeft, top, barLength, barHeight);
				// Clips horizontally; the right edge tolerates one pixel of overhang.
				if (bounds.X < A_3.X)
				{
					bounds.Width -= A_3.X - bounds.X;
					bounds.X = (float)A_3.X;
				}
				if (bounds.Right > A_3.Right + 1)
				{
					bounds.Width -= bounds.Right - A_3.Right;
				}
				// Bars wholly outside vertically are dropped; a clipped bar is kept only if about
				// a third of its height remains.
				if (bounds.Bottom >= A_3.Y && bounds.Y <= A_3.Bottom)
				{
					if (bounds.Y < A_3.Y)
					{
						bounds.Height -= A_3.Y - bounds.Y;
						bounds.Y = (float)A_3.Y;
					}
					else if (bounds.Bottom > A_3.Bottom)
					{
						bounds.Height -= bounds.Bottom - A_3.Bottom;
					}
					if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							FitCellBounds(A_0, point, bounds, origin, valueScale);
						}
						object[] entry = new object[4];
						bool placeRight;
						// A bar centred left of the origin labels to the left; a zero value falls
						// back on the scale direction.
						if (bounds.X + bounds.Width / 2f < origin)
						{
							placeRight = false;
						}
						else if (value != 0d)
						{
							placeRight = true;
						}
						else if (!valueScale.IsReversed())
						{
							placeRight = true;
						}
						else
						{
							placeRight = false;
						}
						entry[0] = seriesNumber;
						entry[1] = index;
						entry[2] = bounds;
						entry[3] = placeRight;
						// Zero-length bars are left out of the result but can still feed
						// cellEntries.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (A_2.__nc6f3ac57944a531490cd3990())
						{
							cellEntries.Add(bounds);
							cellEntries.Add(placeRight);
						}
					}
				}
			}
			// Runs for null points too, with an empty cellEntries.
			DrawGuideLine(A_0, A_2, ref guideLines, cellEntries);
		}
		return result;
	}
}
