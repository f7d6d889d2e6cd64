/*
 * Lays out one stacked-bar series group: for each sample it sizes a bar from the category and
 * value axes and stacks it on the same-sign values of the groups before it. It then clips the bar
 * to the plot area, draws it and collects a label entry. Consecutive kept bars can be joined by
 * leader lines through DrawConnector, which carries the last kept bar between iterations in the
 * caller's previous list. InsertByX is a separate helper that puts a point into a list ordered by
 * X, scanning from either end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	/// <summary>
	/// A forward scan skips null entries and inserts before the first X that is greater than or
	/// equal, else appends. A backward scan inserts after the first entry that is null or has a
	/// smaller or equal X, else inserts at 0. For existing X values {1,3,5} and a new X of 3,
	/// forward inserts at index 1 (before the 3) and backward inserts at index 2 (after it).
	/// </summary>
	private static void InsertByX(PointF point, ArrayList points, bool searchForward)
	{
		bool inserted = false;
		if (searchForward)
		{
			for (int index = 0; index <= points.Count - 1; index++)
			{
				if (points[index] == null)
				{
					continue;
				}
				PointF current = (PointF)points[index];
				if (point.X <= current.X)
				{
					points.Insert(index, point);
					inserted = true;
					break;
				}
			}
			if (!inserted)
			{
				points.Add(point);
			}
			return;
		}
		for (int index = points.Count - 1; index >= 0; index--)
		{
			if (points[index] != null)
			{
				PointF current = (PointF)points[index];
				if (!(point.X >= current.X))
				{
					continue;
				}
			}
			// Inserting at Count would also append, so both branches place the point right after
			// the matched index.
			if (index != points.Count - 1)
			{
				points.Insert(index + 1, point);
			}
			else
			{
				points.Add(point);
			}
			inserted = true;
			break;
		}
		if (!inserted)
		{
			points.Insert(0, point);
		}
	}

	internal static ArrayList BuildStackedBarLabels(Canvas canvas, ChartSeriesGroup group, Rectangle plotArea, int pointCount)
	{
		ChartView view = group.lcm();
		PatternKind2 tag = (PatternKind2)15;
		ElementList elements = view.GetDataSeries();
		AxisKind axisKind = group.GetLayoutMode();
		ChartLayout categoryAxis;
		ChartLayout valueAxis;
		int seriesCount;
		if (axisKind == (AxisKind)1)
		{
			categoryAxis = view.GetXAxis();
			valueAxis = view.GetTitleBox();
			seriesCount = elements.CountByKindAndTag((AxisKind)1, tag);
		}
		else
		{
			categoryAxis = view.GetYAxis();
			valueAxis = view.GetLegend();
			seriesCount = elements.CountByKindAndTag((AxisKind)2, tag);
		}
		// When the category axis reports scale value 2, layout goes to BuildSegments and none of
		// the code below runs.
		if (categoryAxis.PrimaryScale() == (Orientation2)2)
		{
			return BuildSegments(canvas, group, plotArea);
		}
		double maxValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.LeftMargin()) : valueAxis.LeftMargin();
		double minValue = valueAxis.IsUpdating() ? DrawingUtils.Log10Value(valueAxis.BottomMargin()) : valueAxis.BottomMargin();
		float valueRange = (float)(maxValue - minValue);
		float baseline;
		// Baseline is the Y of value zero. With max 100, min -50, a 300-high plot area and Y 0, it
		// is 200, or 300 - 200 = 100 when FitToPage flips the axis.
		if (valueAxis.FitToPage())
		{
			baseline = plotArea.Bottom - (float)maxValue / valueRange * plotArea.Height;
		}
		else
		{
			baseline = plotArea.Y + (float)maxValue / valueRange * plotArea.Height;
		}
		float overlap = group.Overlap() / 100f;
		float gapWidth = group.GapWidth() / 100f;
		ArrayList result = new ArrayList();
		if (categoryAxis.isPrinting)
		{
			pointCount = (int)categoryAxis.LeftMargin();
		}
		int categoryCount;
		// Unless categories sit between ticks or the view is printing, bars centre on ticks, so n
		// points span n - 1 intervals. The count is clamped to 1 so one point never divides by
		// zero.
		if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
		{
			categoryCount = pointCount;
		}
		else
		{
			categoryCount = pointCount - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		double categoryWidth = (double)plotArea.Width / (double)categoryCount;
		float offset = 0f;
		IList groups = elements.CollectMatches(axisKind, new PatternKind2[] { tag });
		// Position selects which earlier groups stack below this one and how far the bar is
		// offset. A group absent from the match list yields no bars.
		int position = elements.IndexOfMatch(group, axisKind, new PatternKind2[] { tag });
		if (position == -1)
		{
			return new ArrayList();
		}
		int seriesIndex = group.GetIndex();
		SampleCollection samples = group.lcu();
		ArrayList previous = new ArrayList();
		for (int pointIndex = 0; pointIndex < samples.Count; pointIndex++)
		{
			ShapeElement point = samples.ncx(pointIndex);
			// With Overlap 100, GapWidth 150 and three series, the divisor is 3 - 2 + 1.5 = 2.5. A
			// 100-wide category then gives 40-wide bars and an offset of position * (40 - 40) = 0,
			// so every series shares one slot.
			float barWidth = (float)categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			offset = position * (barWidth - overlapWidth);
			float left = (float)categoryWidth * pointIndex + gapSpace / 2f + offset;
			if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
			{
				left -= (float)(categoryWidth / 2d);
			}
			if (categoryAxis.FitToPage())
			{
				left = plotArea.X + plotArea.Width - left - barWidth;
			}
			else
			{
				left = plotArea.X + left;
			}
			ArrayList current = new ArrayList();
			double value = point.GetWidthValue();
			double stackedValue = value;
			// Positive values stack only on earlier positive values, and negative ones only on
			// earlier values at or below zero. Earlier values 5 and -3 under a 4 give 9. Missing
			// samples are skipped.
			if (value >= 0d)
			{
				for (int other = 0; other < position; other++)
				{
					ShapeElement below = ((ChartSeriesGroup)groups[other]).lcu().ncx(pointIndex);
					if (below != null)
					{
						double belowValue = below.GetWidthValue();
						if (belowValue > 0d)
						{
							stackedValue += belowValue;
						}
					}
				}
			}
			else
			{
				for (int other = 0; other < position; other++)
				{
					ShapeElement below = ((ChartSeriesGroup)groups[other]).lcu().ncx(pointIndex);
					if (below != null)
					{
						double belowValue = below.GetWidthValue();
						if (belowValue <= 0d)
						{
							stackedValue += belowValue;
						}
					}
				}
			}
			// Height is this bar's own pixel extent, and top is the cumulative extent from the
			// baseline that is converted to a Y coordinate further down.
			float height = (float)Math.Abs(value) / valueRange * plotArea.Height;
			float top = (float)Math.Abs(stackedValue) / valueRange * plotArea.Height;
			bool isEmpty = height == 0f;
			ChartSeries3 series = group.GetFillSeries();
			// The error-bar anchor sits at the centre of the stack's far end. Bounds 0 reads
			// per-point lists, with 0 past their end, 1 uses Weight directly, and 2 takes Weight
			// percent of |value|, so Weight 10 on value 50 gives 5.
			if (series != null && series.Kind() != (ChartKind)2)
			{
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				double upper = 0d;
				double lower = 0d;
				switch (series.Bounds())
				{
				case 0:
					upper = series.Items().Count > pointIndex ? series.ToDouble(series.Items()[pointIndex]) : 0d;
					lower = series.Values().Count > pointIndex ? series.ToDouble(series.Values()[pointIndex]) : 0d;
					break;
				case (StepKind2)1:
					upper = series.Weight();
					lower = upper;
					break;
				case (StepKind2)2:
					upper = series.Weight() * Math.Abs(value) / 100d;
					lower = upper;
					break;
				}
				float upperLength = (float)upper / valueRange * plotArea.Height;
				float lowerLength = (float)lower / valueRange * plotArea.Height;
				if (valueAxis.FitToPage())
				{
					if (value < 0d)
					{
						anchor.Y -= top;
					}
					else
					{
						anchor.Y += top;
					}
				}
				else if (value < 0d)
				{
					anchor.Y += top;
				}
				else
				{
					anchor.Y -= top;
				}
				series.AddPoint(anchor, upperLength, lowerLength);
			}
			// With baseline 200, two pixels per unit, value 30 and stacked 50, height is 60 and
			// top becomes 200 - 100 = 100. The bar spans 100 to 160, sitting on the 20 units below
			// it.
			if (valueAxis.FitToPage())
			{
				top = value < 0d ? baseline - top : baseline + top - height;
			}
			else
			{
				top = value < 0d ? baseline + top - height : baseline - top;
			}
			// The one pixel removed here is added back by the +1 in the rectangle height.
			if (point.CommandQueue().HasMode())
			{
				height--;
			}
			RectangleF bounds = new RectangleF(left, top, barWidth, height + 1f);
			if (bounds.Y < plotArea.Y)
			{
				bounds.Height -= plotArea.Y - bounds.Y;
				bounds.Y = plotArea.Y;
			}
			if (bounds.Bottom > plotArea.Bottom + 1)
			{
				bounds.Height -= bounds.Bottom - plotArea.Bottom;
			}
			// Bars entirely outside the plot area horizontally are neither drawn nor reported,
			// though the connector step still runs.
			if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
			{
				if (bounds.X < plotArea.X)
				{
					bounds.Width -= plotArea.X - bounds.X;
					bounds.X = plotArea.X;
				}
				else if (bounds.Right > plotArea.Right)
				{
					bounds.Width -= bounds.Right - plotArea.Right;
				}
				// Bars clipped narrower than about a third of barWidth are dropped: with barWidth
				// 40 the width must reach 12. Dropped bars leave current empty, so no leader line
				// reaches them.
				if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
				{
					// Zero-height bars skip drawing but still produce an entry and a leader-line
					// endpoint.
					if (!isEmpty)
					{
						DrawLabelCell(canvas, point, bounds, view.GetPalette(group.IsSelected()).GetColor(seriesIndex), baseline, valueAxis);
					}
					object[] entry = new object[5];
					bool connectAtTop;
					// The connection side is the top when the bar's centre lies above the
					// baseline. A zero value falls back to the value axis direction.
					if (bounds.Y + bounds.Height / 2f < baseline)
					{
						connectAtTop = true;
					}
					else if (value != 0d)
					{
						connectAtTop = false;
					}
					else
					{
						connectAtTop = !valueAxis.FitToPage();
					}
					entry[0] = seriesIndex;
					entry[1] = pointIndex;
					entry[2] = bounds;
					entry[3] = categoryAxis;
					entry[4] = connectAtTop;
					// Pinned points are left out of the returned entries but can still take leader
					// lines.
					if (!point.GetIsPinned())
					{
						result.Add(entry);
					}
					if (group.ShowLeaderLines())
					{
						current.Add(bounds);
						current.Add(connectAtTop);
					}
				}
			}
			// This runs for every point, and previous only changes when current is non-empty, so
			// lines bridge over skipped points.
			DrawConnector(canvas, group, ref previous, current);
		}
		return result;
	}

	private static void DrawConnector(Canvas canvas, ChartSeriesGroup group, ref ArrayList previous, ArrayList current)
	{
		// Both lists hold the bounds followed by the connect-at-top flag.
		if (previous.Count > 0 && current.Count > 0 && group.ShowLeaderLines())
		{
			RectangleF previousBounds = (RectangleF)previous[0];
			bool previousAtTop = (bool)previous[1];
			RectangleF currentBounds = (RectangleF)current[0];
			bool currentAtTop = (bool)current[1];
			PointF start;
			PointF end;
			// The line joins the facing edges: previous right to current left when previous lies
			// further left, otherwise previous left to current right, as on a reversed category
			// axis.
			if (previousBounds.X < currentBounds.X)
			{
				start = previousAtTop ? new PointF(previousBounds.Right, previousBounds.Top) : new PointF(previousBounds.Right, previousBounds.Bottom);
				end = currentAtTop ? new PointF(currentBounds.Left, currentBounds.Top) : new PointF(currentBounds.Left, currentBounds.Bottom);
			}
			else
			{
				start = previousAtTop ? new PointF(previousBounds.Left, previousBounds.Top) : new PointF(previousBounds.Left, previousBounds.Bottom);
				end = currentAtTop ? new PointF(currentBounds.Right, currentBounds.Top) : new PointF(currentBounds.Right, currentBounds.Bottom);
			}
			LineStyleRenderer.DrawLineBetween(canvas, start, end, group.GetSurfaceFormat());
		}
		// Previous is passed by reference so the caller's list becomes this bar for the next
		// point.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
