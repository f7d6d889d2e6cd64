/*
 * Computes the on-screen rectangles of the horizontal bars in one series so that labels can be
 * placed on them. It picks the primary or secondary axis pair, splits the plot height into
 * category slots, places each bar by its category and by the series' position among the bar series
 * on that axis, and turns each value into a width measured from origin. It also records error bar
 * shapes, clips each bar to bounds, and returns one entry per kept point: series index, point
 * index, rectangle and a label-side flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	/// <summary>
	/// Returns an empty list if the series is not found among the bar series on its axis, and skips
	/// empty points, bars entirely outside bounds, and bars clipped below about a third of their
	/// height.
	/// </summary>
	private static ArrayList LayoutBars(Canvas context, PageRenderer2 renderer, DataSeries2 series, Rectangle bounds, float origin, double crossValue)
	{
		AxisKind axisKind = series.GetAxisKind();
		TokenKind5 chartKind = TokenKind5.Bar;
		SegmentCollection segments = renderer.Sheets();
		AxisScale3 categoryAxis;
		AxisScale3 valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = renderer.RightMargin();
			valueAxis = renderer.BottomMargin();
			seriesCount = segments.CountSeries(AxisKind.Secondary, TokenKind5.Bar);
			categories = LayoutSolver.CollectNodes(renderer.Sheets().SecondaryCategories(), renderer.IsPrintable());
		}
		else
		{
			categoryAxis = renderer.LeftMargin();
			valueAxis = renderer.TopMargin();
			seriesCount = segments.CountSeries(AxisKind.Primary, TokenKind5.Bar);
			categories = LayoutSolver.CollectNodes(renderer.Sheets().PrimaryCategories(), renderer.IsPrintable());
		}
		// On a logarithmic axis the limits and the cross value are converted together, so the
		// width ratio below uses one scale.
		double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(valueAxis.MaxValue()) : valueAxis.MaxValue();
		double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(valueAxis.MinValue()) : valueAxis.MinValue();
		crossValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogValue(crossValue) : crossValue;
		// Both settings are percentages, so 50 becomes 0.5.
		float overlap = series.Overlap() / 100f;
		float gapWidth = series.GapWidth() / 100f;
		ArrayList result = new ArrayList();
		int count = categories.Count;
		ScaleInfo baseUnit = categoryAxis.BaseUnit();
		int minimum = (int)categoryAxis.MinValue();
		int maximum = (int)categoryAxis.MaxValue();
		int slotCount;
		// Between-category axes need one more slot than the span. Otherwise the count is kept at
		// least 1 so slotHeight stays finite.
		if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
		{
			slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maximum, minimum, renderer.IsPrintable()) + 1;
		}
		else
		{
			slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maximum, minimum, renderer.IsPrintable());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		for (int i = 0; i < count; i++)
		{
			DataPoint point = series.Points().GetPoint(i);
			// The slot holds seriesCount bars minus their shared overlaps, plus one gap. With
			// slotHeight 60, two series, overlap 0 and gap 1, each bar is 60 / 3 = 20 and the gap
			// is 20.
			float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int category = int.Parse(categories[i].ToString());
			category = AxisGridPainter.TruncateDate(baseUnit, category, renderer.IsPrintable());
			int offset = AxisGridPainter.CountMonthsBetween(baseUnit, category, minimum, renderer.IsPrintable());
			float slotOffset = (float)(slotHeight * offset);
			// When categories sit on tick marks, the slot is centred on the tick by moving back
			// half a slot.
			if (!categoryAxis.IsBetweenCategories() && !renderer.IsLayoutDirty())
			{
				slotOffset -= (float)(slotHeight / 2d);
			}
			float top;
			// Screen y grows downward, so on a normal axis the first category is at the bottom and
			// bars are placed upward from bounds.Bottom.
			if (!categoryAxis.IsReversed())
			{
				top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
			}
			else
			{
				top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
			}
			int seriesPosition = segments.IndexOfSeries(series, axisKind, new TokenKind5[] { chartKind });
			if (seriesPosition == -1)
			{
				return new ArrayList();
			}
			int seriesIndex = series.SeriesIndex();
			// Each later series moves by one bar height less the overlap, in the same direction as
			// the categories run.
			if (!categoryAxis.IsReversed())
			{
				top -= seriesPosition * (barHeight - overlapHeight);
			}
			else
			{
				top += seriesPosition * (barHeight - overlapHeight);
			}
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			double value = point.Value();
			// The width is signed: it is positive when the value lies below crossValue. With cross
			// 0, value 5, a range of 10 and a width of 100, it is -50.
			float width = (float)(crossValue - value) / (float)(maxValue - minValue) * bounds.Width;
			bool zeroWidth = false;
			if (width == 0f)
			{
				zeroWidth = true;
			}
			float left = origin;
			DrawingSurface errorBars = series.GetErrorBars();
			PointF anchor = new PointF(origin, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.Tool())
				{
				case LabelPosition.Custom:
					plus = errorBars.Items().Count > i ? errorBars.ConvertToDouble(errorBars.Items()[i]) : 0d;
					minus = errorBars.MinusItems().Count > i ? errorBars.ConvertToDouble(errorBars.MinusItems()[i]) : 0d;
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
				plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Width;
				minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Width;
				// Moves the error bar anchor from origin to the far end of the bar.
				if (valueAxis.IsReversed())
				{
					anchor.X += width;
				}
				else
				{
					anchor.X -= width;
				}
				errorBars.AddShape(anchor, plusLength, minusLength);
			}
			// On a normal axis, a negative width extends right from origin, and a positive width
			// moves left so the bar ends at origin. On a reversed axis only negative widths are
			// moved.
			if (!valueAxis.IsReversed())
			{
				if (width < 0f)
				{
					width = -width;
				}
				else
				{
					left -= width;
				}
			}
			else if (width < 0f)
			{
				width = -width;
				left -= width;
			}
			// The extra pixel keeps a bar visible even when its width is zero.
			RectangleF barBounds = new RectangleF(left, top, width + 1f, barHeight);
			if (barBounds.Y < bounds.Y)
			{
				barBounds.Height -= bounds.Y - barBounds.Y;
				barBounds.Y = bounds.Y;
			}
			// A one-pixel overshoot past the bottom is tolerated before the height is trimmed.
			if (barBounds.Bottom > bounds.Bottom + 1)
			{
				barBounds.Height -= barBounds.Bottom - bounds.Bottom;
			}
			if (!(barBounds.Right >= bounds.X) || !(barBounds.Left <= bounds.Right))
			{
				continue;
			}
			if (barBounds.X < bounds.X)
			{
				barBounds.Width -= bounds.X - barBounds.X;
				barBounds.X = bounds.X;
			}
			if (barBounds.Right > bounds.Right)
			{
				barBounds.Width -= barBounds.Right - bounds.Right;
			}
			if (!(barBounds.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}
			if (!zeroWidth)
			{
				FitCellBounds(context, point, barBounds, origin, valueAxis);
			}
			object[] entry = new object[4];
			bool labelOutside;
			// Bars starting left of origin get an inside label. A zero value falls back to the
			// axis direction.
			if (barBounds.X < origin)
			{
				labelOutside = false;
			}
			else if (value != 0d)
			{
				labelOutside = true;
			}
			else
			{
				labelOutside = !valueAxis.IsReversed();
			}
			entry[0] = seriesIndex;
			entry[1] = i;
			entry[2] = barBounds;
			entry[3] = labelOutside;
			result.Add(entry);
		}
		return result;
	}
}
