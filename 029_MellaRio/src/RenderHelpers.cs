/*
 * Static helpers for a chart renderer. They draw error-bar style lines around markers and drop
 * samples and axis labels that fall outside an axis's margins. They apply log scaling to layout
 * nodes, stack values against positive and negative limits, and convert between spreadsheet date
 * serials and DateTime. They also do digit-aware addition and subtraction and build fonts with a
 * fallback style. ProcessCellGrid drives AppendBoundaryLabels per sample, PruneEmptyItems drives
 * RemoveSampleAt, and the precision arithmetic rests on CountSignificantDigits feeding
 * RoundToDigits. Most methods change their arguments in place (lists, ref rectangles, ref values)
 * rather than returning copies.
 */
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System;

/// <summary>
/// Declares only static members, so an instance of this struct carries no state.
/// </summary>
internal struct RenderHelpers
{
	/// <summary>
	/// These are public mutable statics, so a change here is seen by every caller in the process.
	/// </summary>
	internal static int DefaultLength = 80;
	internal static int DefaultSpacing = 10;
	internal static int DefaultOffset = 4;
	internal static int DefaultGap = 5;
	internal static float DefaultRatio = 0.2f;

	internal static void DrawVisibleItems(Canvas canvas, ChartSeries4 series, PatternKind2 pattern, Rectangle bounds)
	{
		// HasPositiveSize returns true when the width or height is zero or negative, so nothing is
		// drawn into an empty or inverted area.
		if (HasPositiveSize(bounds))
		{
			return;
		}
		if (series == null)
		{
			return;
		}
		for (int index = 0; index < series.points.Count; index++)
		{
			Marker marker = (Marker)series.points[index];
			PointF location = marker.Location;
			float minusLength = marker.OffsetX;
			float plusLength = marker.OffsetY;
			if (location.IsEmpty)
			{
				continue;
			}
			if (series.Kind() == ChartKind.None)
			{
				continue;
			}
			int capSize = 3;
			// The orientation comes from series.IsEmpty(), but frame-kind patterns always use the
			// horizontal branch.
			bool isVertical = series.IsEmpty();
			if (ArrayConstantReader.IsFrameKind(pattern))
			{
				isVertical = false;
			}
			float startX = location.X;
			float startY = location.Y;
			float endX;
			float endY;
			// Vertical bars: a marker whose X lies outside the bounds is skipped entirely, while
			// its Y is clamped so the bar starts on the edge.
			if (isVertical)
			{
				if (startX < bounds.Left || startX > bounds.Right)
				{
					continue;
				}
				if (startY < bounds.Top)
				{
					startY = bounds.Top;
				}
				if (startY > bounds.Bottom)
				{
					startY = bounds.Bottom;
				}
				if (series.Kind() == ChartKind.Both || series.Kind() == ChartKind.Plus)
				{
					endX = location.X;
					// The plus bar is drawn upward by subtracting from Y. For example, a marker at
					// Y 20 with plusLength 30 and Top 0 gives endY -10, which is clamped to 0.
					endY = location.Y - plusLength;
					if (endY < bounds.Top)
					{
						endY = bounds.Top;
					}
					if (endY > bounds.Bottom)
					{
						endY = bounds.Bottom;
					}
					// A zero length draws no bar, but the cap below can still be drawn at the
					// marker itself.
					if (plusLength != 0f)
					{
						series.GetLayer().DrawLine(startX, startY, endX, endY);
					}
					// The cap uses the unclamped end, so it appears only when the true bar end
					// lies inside the bounds. In the example above, -10 is above Top and no cap is
					// drawn. Caps span 2 * capSize = 6 pixels.
					if (series.IsLocked() && location.Y - plusLength >= bounds.Top && location.Y - plusLength <= bounds.Bottom)
					{
						series.GetLayer().DrawLine(location.X - capSize, location.Y - plusLength, location.X + capSize, location.Y - plusLength);
					}
				}
				if (series.Kind() == ChartKind.Both || series.Kind() == ChartKind.Minus)
				{
					endX = location.X;
					endY = location.Y + minusLength;
					if (endY < bounds.Top)
					{
						endY = bounds.Top;
					}
					if (endY > bounds.Bottom)
					{
						endY = bounds.Bottom;
					}
					if (minusLength != 0f)
					{
						series.GetLayer().DrawLine(startX, startY, endX, endY);
					}
					if (series.IsLocked() && location.Y + minusLength >= bounds.Top && location.Y + minusLength <= bounds.Bottom)
					{
						series.GetLayer().DrawLine(location.X - capSize, location.Y + minusLength, location.X + capSize, location.Y + minusLength);
					}
				}
			}
			else
			{
				// Horizontal bars mirror the vertical case: X is clamped, and a marker whose Y is
				// outside the bounds is skipped.
				if (startX < bounds.Left)
				{
					startX = bounds.Left;
				}
				if (startX > bounds.Right)
				{
					startX = bounds.Right;
				}
				if (startY < bounds.Top || startY > bounds.Bottom)
				{
					continue;
				}
				if (series.Kind() == ChartKind.Both || series.Kind() == ChartKind.Plus)
				{
					// Plus extends to the right and minus to the left, each clamped to Left and
					// Right in the same way as the vertical ends.
					endX = location.X + plusLength;
					endY = location.Y;
					if (endX < bounds.Left)
					{
						endX = bounds.Left;
					}
					if (endX > bounds.Right)
					{
						endX = bounds.Right;
					}
					if (plusLength != 0f)
					{
						series.GetLayer().DrawLine(startX, startY, endX, endY);
					}
					if (series.IsLocked() && location.X + plusLength >= bounds.Left && location.X + plusLength <= bounds.Right)
					{
						series.GetLayer().DrawLine(location.X + plusLength, location.Y - capSize, location.X + plusLength, location.Y + capSize);
					}
				}
				if (series.Kind() == ChartKind.Both || series.Kind() == ChartKind.Minus)
				{
					endX = location.X - minusLength;
					endY = location.Y;
					if (endX < bounds.Left)
					{
						endX = bounds.Left;
					}
					if (endX > bounds.Right)
					{
						endX = bounds.Right;
					}
					if (minusLength != 0f)
					{
						series.GetLayer().DrawLine(startX, startY, endX, endY);
					}
					if (series.IsLocked() && location.X - minusLength >= bounds.Left && location.X - minusLength <= bounds.Right)
					{
						series.GetLayer().DrawLine(location.X - minusLength, location.Y - capSize, location.X - minusLength, location.Y + capSize);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies only to value-oriented axes. For each item, it removes the item and the sample at
	/// the same index in every segment when the item's value is above LeftMargin or below
	/// BottomMargin.
	/// </summary>
	internal static void PruneEmptyItems(LogarithmicAxis axis, ArrayList items, SegmentCollection segments)
	{
		if (axis.Orientation() != Orientation2.Value)
		{
			return;
		}
		if (items.Count <= 0)
		{
			return;
		}
		if (segments.Count <= 0)
		{
			return;
		}
		// When both flags are set, neither removal test below can fire, so the loop is skipped.
		if (axis.CenterVertically() && axis.PrintComments())
		{
			return;
		}
		for (int index = 0; index < items.Count; index++)
		{
			double value = ArrayConstantReader.ToNumericValue(((ModelNode)items[index]).GetValue(), axis.Owner2().IsDirty());
			if (!axis.CenterVertically() && value > axis.LeftMargin())
			{
				// Samples are removed before the item so both lists are cut at the same position.
				// The index is then decremented so the element that slid into this slot is visited
				// next.
				RemoveSampleAt(segments, index);
				items.RemoveAt(index);
				index--;
			}
			if (!axis.PrintComments() && value < axis.BottomMargin())
			{
				RemoveSampleAt(segments, index);
				items.RemoveAt(index);
				index--;
			}
		}
	}

	/// <summary>
	/// Removes the sample at sampleIndex from every segment that has a later element. With 5
	/// samples, index 3 is removed, but index 4 (the last one) is left in place.
	/// </summary>
	private static void RemoveSampleAt(SegmentCollection segments, int sampleIndex)
	{
		for (int index = 0; index < segments.Count; index++)
		{
			ChartSeries2 series = segments.SegmentAt(index);
			SampleCollection2 samples = series.Points();
			if (samples.Count - 1 > sampleIndex)
			{
				samples.RemoveAt(sampleIndex);
			}
		}
	}

	/// <summary>
	/// Walks every sample of every segment. Primary-axis series are checked against the horizontal
	/// bar and PrimaryList, the rest against the vertical bar and SecondaryList, and only when that
	/// bar is value-oriented.
	/// </summary>
	internal static void ProcessCellGrid(PagePreview preview)
	{
		SegmentCollection segments = preview.PageListHost();
		for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
		{
			ChartSeries2 series = segments.SegmentAt(segmentIndex);
			SampleCollection2 samples = series.Points();
			int position = 0;
			for (int index = 0; index < samples.Count; index++)
			{
				if (series.Visibility() == AxisKind.Primary)
				{
					if (preview.HorizontalBar().Orientation() == Orientation2.Value)
					{
						// index is passed by ref because a removal inside decrements it, which
						// keeps this loop aligned with the shrunken sample list.
						AppendBoundaryLabels(preview.HorizontalBar(), preview.PageListHost().PrimaryList, segments, ref index, samples, position);
					}
				}
				else if (preview.VerticalBar().Orientation() == Orientation2.Value)
				{
					AppendBoundaryLabels(preview.VerticalBar(), preview.PageListHost().SecondaryList, segments, ref index, samples, position);
				}
				// position advances once per loop pass even when a sample was removed, so it
				// counts passes rather than surviving samples.
				position++;
			}
		}
	}

	/// <summary>
	/// Two independent checks run against the same index: the upper one when CenterVertically is
	/// false, and the lower one when PrintComments is false. Both share one label list.
	/// </summary>
	private static void AppendBoundaryLabels(LogarithmicAxis axis, ArrayList labels, SegmentCollection segments, ref int index, SampleCollection2 samples, int position)
	{
		PagePreview preview = axis.Owner2();
		if (!axis.CenterVertically())
		{
			double upperValue;
			// When there is no label yet for this index, one is created with the numeric value
			// position + 1 (position 4 gives 5), given text chosen by the axis kind, and appended.
			if (labels.Count > index)
			{
				upperValue = ArrayConstantReader.ToNumericValue(((IValueHolder)labels[index]).GetValue(), preview.IsDirty());
			}
			else
			{
				string upperText;
				if (axis.Kind() == ValueRange.Date)
				{
					upperText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				else if (axis.Kind() == ValueRange.Time)
				{
					upperText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				else
				{
					upperText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				upperValue = position + 1;
				ModelNode upperNode = new ModelNode(null, upperValue);
				upperNode.SetValue(upperText);
				labels.Add(upperNode);
			}
			// A label above LeftMargin removes both the sample and the label and steps the
			// caller's index back by one.
			if (upperValue > axis.LeftMargin())
			{
				samples.RemoveAt(index);
				labels.RemoveAt(index);
				index--;
			}
		}
		if (!axis.PrintComments())
		{
			double lowerValue;
			if (labels.Count > index)
			{
				lowerValue = ArrayConstantReader.ToNumericValue(((ModelNode)labels[index]).GetValue(), preview.IsDirty());
			}
			else
			{
				string lowerText;
				if (axis.Kind() == ValueRange.Date)
				{
					lowerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				else if (axis.Kind() == ValueRange.Time)
				{
					lowerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				else
				{
					lowerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
				}
				lowerValue = position + 1;
				ModelNode lowerNode = new ModelNode(null, lowerValue);
				lowerNode.SetValue(lowerText);
				labels.Add(lowerNode);
			}
			// Same removal rule as above for values under BottomMargin. It uses the index after
			// any upper-bound decrement.
			if (lowerValue < axis.BottomMargin())
			{
				samples.RemoveAt(index);
				labels.RemoveAt(index);
				index--;
			}
		}
	}

	internal static int CeilingToInt(double value)
	{
		return (int)Math.Ceiling(value);
	}

	internal static int FloorToInt(double value)
	{
		return (int)Math.Floor(value);
	}

	internal static int RoundToInt(double value)
	{
		// Adds 0.5 and truncates toward zero: 2.5 gives 3, and -2.7 gives (int)-2.2 = -2.
		return (int)(value + 0.5);
	}

	internal static bool IsPolygonValid(PointF[] points)
	{
		return true;
	}

	internal static void FillDot(Canvas canvas, float x, float y, Color color, int size)
	{
		SolidBrush solidBrush = new SolidBrush(color);
		// size / 2 is integer division, so a size of 5 offsets by 2 and the 5-pixel ellipse sits
		// one pixel right of and below true centre.
		canvas.FillEllipse(solidBrush, x - size / 2, y - size / 2, (float)size, (float)size);
	}

	/// <summary>
	/// Replaces node values with their logarithm in the axis Zoom() base. X uses scale factors and
	/// Y uses widths. Series flagged as function start or unary operator are left alone.
	/// </summary>
	internal static void ApplyLogTransform(LogarithmicAxis xAxis, LogarithmicAxis yAxis, SegmentCollection segments, ChartSeries2 series)
	{
		if (series.IsFunctionStart())
		{
			return;
		}
		if (series.IsUnaryOperator())
		{
			return;
		}
		if (xAxis.IsAutoScaled() && series.IsLogicalOperator())
		{
			for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
			{
				// The bound reads the count through GetSeries(...).PointsRef(), while the nodes
				// are fetched through SegmentAt(...).Points().
				for (int pointIndex = 0; pointIndex < segments.GetSeries(segmentIndex).PointsRef().Count; pointIndex++)
				{
					LayoutNode node = segments.SegmentAt(segmentIndex).Points().GetSample(pointIndex);
					if (node == null)
					{
						continue;
					}
					if (node.GetScaleFactor() > 0.0)
					{
						// A scale factor of 100 with a Zoom of 10 becomes 2. Zero or negative
						// values have no logarithm, so the node is instead flagged as expanded.
						node.SetScaleFactor(Math.Log(node.GetScaleFactor(), xAxis.Zoom()));
					}
					else
					{
						node.SetIsExpanded(true);
					}
				}
			}
		}
		if (yAxis.IsAutoScaled())
		{
			for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
			{
				for (int pointIndex = 0; pointIndex < segments.GetSeries(segmentIndex).PointsRef().Count; pointIndex++)
				{
					LayoutNode node = segments.SegmentAt(segmentIndex).Points().GetSample(pointIndex);
					if (node == null)
					{
						continue;
					}
					if (node.GetWidthValue() > 0.0)
					{
						node.SetWidthValue(Math.Log(node.GetWidthValue(), yAxis.Zoom()));
					}
					else
					{
						node.SetIsExpanded(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts digits after the decimal separator plus one. An exponent form is first rewritten in
	/// positional form, so its fractional digits can be counted.
	/// </summary>
	internal static int CountSignificantDigits(double value)
	{
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int count = 1;
		string expanded = "";
		string text = value.ToString();
		int upperIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		int lowerIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		if (upperIndex > 0 || lowerIndex > 0)
		{
			string[] parts;
			if (upperIndex > 0)
			{
				// The split character follows which exponent marker was found. parts[0] is the
				// mantissa and parts[1] is the signed exponent.
				parts = text.Split(new char[] { 'E' });
			}
			else
			{
				parts = text.Split(new char[] { 'e' });
			}
			if (parts[0][0] == '-')
			{
				parts[0] = parts[0].Substring(1);
			}
			int separatorIndex = parts[0].IndexOf(separator);
			// Only the magnitude is kept here. The sign is read separately from the first
			// character of parts[1].
			int exponent = Math.Abs(Convert.ToInt32(parts[1]));
			if (separatorIndex <= 0)
			{
				expanded = parts[0];
				if (parts[1][0] != '-')
				{
					while (exponent > 0)
					{
						expanded += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
						exponent--;
					}
				}
				else
				{
					// The mantissa has no separator. shift is how far the separator must move left
					// past the existing digits; a positive shift pads the front before placing the
					// separator after the first character.
					int shift = exponent - (expanded.Length - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							expanded = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + expanded;
							shift--;
						}
						expanded = expanded[0].ToString() + separator + expanded.Substring(1);
					}
					else if (shift < 0)
					{
						expanded = expanded.Substring(0, expanded.Length + shift) + separator + expanded.Substring(expanded.Length + shift);
					}
				}
			}
			else
			{
				// The separator is removed first. It is then either pushed right by appending one
				// padding piece per exponent step, or reinserted further left for negative
				// exponents.
				expanded = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
				if (parts[1][0] != '-')
				{
					while (exponent > 0)
					{
						expanded += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
						exponent--;
					}
				}
				else
				{
					int shift = exponent - (separatorIndex - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							expanded = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + expanded;
							shift--;
						}
						expanded = expanded[0].ToString() + separator + expanded.Substring(1);
					}
					else if (shift < 0)
					{
						expanded = expanded.Substring(0, separatorIndex + shift) + separator + expanded.Substring(separatorIndex + shift);
					}
				}
			}
			text = expanded;
		}
		// The count starts at 1, so text without a separator yields 1. For text 1.25, the
		// separator is at 1, three characters follow, and the result is 4.
		int separatorPosition = text.IndexOf(separator, 0);
		if (separatorPosition > 0)
		{
			for (int index = separatorPosition + 1; index < text.Length; index++)
			{
				count++;
			}
		}
		return count;
	}

	internal static int MaxDigitCount(params double[] values)
	{
		int maximum = 0;
		for (int index = 0; index < values.Length; index++)
		{
			int digits = CountSignificantDigits(values[index]);
			if (digits > maximum)
			{
				maximum = digits;
			}
		}
		return maximum;
	}

	/// <summary>
	/// The difference is rounded to the larger digit count of the two operands, which trims binary
	/// noise such as a trailing ...0000001.
	/// </summary>
	internal static double SubtractWithPrecision(double first, double second)
	{
		int firstDigits = CountSignificantDigits(first);
		int secondDigits = CountSignificantDigits(second);
		int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
		return RoundToDigits(first - second, digits);
	}

	internal static double RoundToDigits(double value, int digits)
	{
		// Math.Round accepts at most 15 decimals, so larger counts are scaled first. For 17
		// digits: multiply by 10^1, round to 15, then multiply by 10^-1.
		if (digits > 15)
		{
			double scaled = value * Math.Pow(10.0, digits - 15 - 1);
			double rounded = Math.Round(scaled, 15);
			return rounded * Math.Pow(10.0, 16 - digits);
		}
		return Math.Round(value, digits);
	}

	internal static double AddWithPrecision(double first, double second)
	{
		int firstDigits = CountSignificantDigits(first);
		int secondDigits = CountSignificantDigits(second);
		int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
		return RoundToDigits(first + second, digits);
	}

	/// <summary>
	/// Returns the base-10 logarithm rounded away from zero, keeping its sign. 250 gives log 2.397,
	/// which becomes 3. 0.05 gives -1.301, which becomes -2. Exact powers such as 100 stay at 2.
	/// </summary>
	internal static int GetOrderOfMagnitude(double value)
	{
		double logarithm = Math.Log10(value);
		bool isPositive = true;
		if (logarithm < 0.0)
		{
			isPositive = false;
		}
		logarithm = Math.Abs(logarithm);
		int order = FloorToInt(logarithm);
		if (order != logarithm)
		{
			order++;
		}
		if (!isPositive)
		{
			order = -order;
		}
		return order;
	}

	/// <summary>
	/// Moves the rectangle without resizing it. The right and bottom checks run last, so they win
	/// when the rectangle is larger than the preview, leaving X or Y negative.
	/// </summary>
	internal static void ClampRectangleToBounds(PagePreview preview, ref RectangleF rectangle)
	{
		if (rectangle.X < 0f)
		{
			rectangle.X = 0f;
		}
		if (rectangle.Right > preview.Width())
		{
			rectangle.X = preview.Width() - rectangle.Width;
		}
		if (rectangle.Y < 0f)
		{
			rectangle.Y = 0f;
		}
		if (rectangle.Bottom > preview.Height())
		{
			rectangle.Y = preview.Height() - rectangle.Height;
		}
	}

	internal static PointF[] ToPointArray(ArrayList list)
	{
		// Null entries are removed from the caller's list itself. The index step back keeps
		// adjacent nulls from being skipped.
		for (int index = 0; index < list.Count; index++)
		{
			if (list[index] == null)
			{
				list.RemoveAt(index);
				index--;
			}
		}
		PointF[] points = new PointF[list.Count];
		for (int index = 0; index < list.Count; index++)
		{
			// The unbox requires every remaining entry to be a boxed PointF, or an
			// InvalidCastException is thrown.
			points[index] = (PointF)list[index];
		}
		return points;
	}

	/// <summary>
	/// Stacks value on top of the same-sign widths of the first seriesCount series at pointIndex.
	/// Returns false with value 0 when the stack already breaks the limit, and otherwise clips
	/// value to the room left.
	/// </summary>
	internal static bool TryDistributeValue(ref double value, out double total, IList seriesList, int seriesCount, int pointIndex, double positiveLimit, double negativeLimit)
	{
		total = 0.0;
		if (value >= 0.0)
		{
			if (value > 0.0 && positiveLimit <= 0.0)
			{
				value = 0.0;
				total = 0.0;
				return false;
			}
			// A zero value passes when positiveLimit is exactly 0; only a negative limit rejects
			// it.
			if (value == 0.0 && positiveLimit < 0.0)
			{
				value = 0.0;
				total = 0.0;
				return false;
			}
			for (int index = 0; index < seriesCount; index++)
			{
				LayoutNode node = ((ChartSeries2)seriesList[index]).Points().GetSample(pointIndex);
				if (node == null)
				{
					continue;
				}
				double width = node.GetWidthValue();
				if (width >= 0.0)
				{
					// Only non-negative widths count toward the positive stack, so negative
					// neighbours do not free up room.
					if (total + width <= positiveLimit)
					{
						total += width;
					}
					else
					{
						total = positiveLimit;
						value = 0.0;
						return false;
					}
				}
			}
			if (value + total <= positiveLimit)
			{
				total += value;
			}
			else
			{
				// With limit 100, widths 30 and 50, and value 40: total is 80, so value is cut to
				// 20 and total becomes 100. The result is true.
				value = positiveLimit - total;
				total = positiveLimit;
			}
			return true;
		}
		if (value < 0.0 && negativeLimit >= 0.0)
		{
			value = 0.0;
			total = 0.0;
			return false;
		}
		// The negative side mirrors the positive one: limits are compared with >=, and only
		// negative widths accumulate.
		for (int index = 0; index < seriesCount; index++)
		{
			LayoutNode node = ((ChartSeries2)seriesList[index]).Points().GetSample(pointIndex);
			if (node == null)
			{
				continue;
			}
			double width = node.GetWidthValue();
			if (width < 0.0)
			{
				if (total + width >= negativeLimit)
				{
					total += width;
				}
				else
				{
					total = negativeLimit;
					value = 0.0;
					return false;
				}
			}
		}
		if (value + total >= negativeLimit)
		{
			total += value;
		}
		else
		{
			value = negativeLimit - total;
			total = negativeLimit;
		}
		return true;
	}

	/// <summary>
	/// Adds the magnitudes of every series' width at pointIndex, skipping missing nodes. Widths 3
	/// and -4 give 7.
	/// </summary>
	internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
	{
		double sum = 0.0;
		for (int index = 0; index < seriesList.Count; index++)
		{
			LayoutNode node = ((ChartSeries2)seriesList[index]).Points().GetSample(pointIndex);
			if (node != null)
			{
				double width = node.GetWidthValue();
				sum += Math.Abs(width);
			}
		}
		return sum;
	}

	internal static bool TryDistributeByPercent(ref double value, out double total, IList seriesList, int seriesCount, int pointIndex, LogarithmicAxis axis, double percentBase)
	{
		// Limits are margins scaled by percentBase. For example, a LeftMargin of 50 with
		// percentBase 200 allows a positive total of 100.
		double positiveLimit = axis.LeftMargin() * percentBase / 100.0;
		double negativeLimit = axis.BottomMargin() * percentBase / 100.0;
		return TryDistributeValue(ref value, out total, seriesList, seriesCount, pointIndex, positiveLimit, negativeLimit);
	}

	/// <summary>
	/// Starts at 250 and subtracts the percentage by which the chosen preview dimension exceeds 480
	/// by 288. The result never goes below 100.
	/// </summary>
	internal static float ComputeScaleFactor(PagePreview preview, bool useWidth)
	{
		SizeF sizeF = new SizeF(480f, 288f);
		float num = 250f;
		float scale = num;
		if (useWidth)
		{
			if (preview.Width() > sizeF.Width)
			{
				// A width of 960 is 100% over 480, giving 150. A width of 1440 would give 50,
				// which the floor raises to 100.
				scale -= (preview.Width() - sizeF.Width) / sizeF.Width * 100f;
			}
		}
		else if (preview.Height() > sizeF.Height)
		{
			scale -= (preview.Height() - sizeF.Height) / sizeF.Height * 100f;
		}
		if (scale < 100f)
		{
			scale = 100f;
		}
		return scale;
	}

	/// <summary>
	/// Shrinks the longer side to the shorter one and centres the result. 100 by 60 moves X by 20
	/// and becomes 60 by 60. An odd difference rounds the shift down.
	/// </summary>
	internal static void MakeRectangleSquare(ref Rectangle rectangle)
	{
		if (rectangle.Width > rectangle.Height)
		{
			rectangle.X += (rectangle.Width - rectangle.Height) / 2;
			rectangle.Width = rectangle.Height;
			return;
		}
		if (rectangle.Height > rectangle.Width)
		{
			rectangle.Y += (rectangle.Height - rectangle.Width) / 2;
			rectangle.Height = rectangle.Width;
		}
	}

	internal static bool HasPositiveSize(Rectangle rectangle)
	{
		return rectangle.Width <= 0 || rectangle.Height <= 0;
	}

	internal static void ClampNegativeSize(ref Rectangle rectangle)
	{
		if (rectangle.Width < 0)
		{
			rectangle.Width = 0;
		}
		if (rectangle.Height < 0)
		{
			rectangle.Height = 0;
		}
	}

	internal static RectangleF ToRectangleF(Rectangle A_0)
	{
		return new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static SizeF ToSizeF(Size A_0)
	{
		return new SizeF(A_0.Width, A_0.Height);
	}

	internal static Size CloneSize(Size A_0)
	{
		return new Size(A_0.Width, A_0.Height);
	}

	internal static SizeF CloneSizeF(SizeF A_0)
	{
		return new SizeF(A_0.Width, A_0.Height);
	}

	internal static RectangleF CloneRectangleF(RectangleF A_0)
	{
		return new RectangleF(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static Rectangle CloneRectangle(Rectangle A_0)
	{
		return new Rectangle(A_0.X, A_0.Y, A_0.Width, A_0.Height);
	}

	internal static DateTime FromExcelSerial(double serial, bool use1904)
	{
		// Serials past the largest value accepted here map to DateTime.MaxValue instead of
		// reaching FromOADate.
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (use1904)
		{
			// 1462 is the day count between the 1904 and 1900 serial origins, so 1904-based input
			// is moved onto the 1900 scale.
			serial += 1462.0;
		}
		// FromOADate's day numbering runs one day ahead of 1900-system serials below 60, so those
		// serials are shifted. Serial 1 is converted as 2.
		if (serial < 60.0)
		{
			serial++;
		}
		return DateTime.FromOADate(serial);
	}

	/// <summary>
	/// Returns -1 for dates the serial scale cannot express: before the 1904 origin, after the
	/// DateTime limit, or before the 1900 base.
	/// </summary>
	internal static double ToExcelSerial(DateTime date, bool use1904)
	{
		if (use1904)
		{
			TimeSpan timeSpan = date - new DateTime(1904, 1, 1);
			double days = timeSpan.TotalDays;
			if (days < 0.0)
			{
				return -1.0;
			}
			return days;
		}
		DateTime baseDate;
		TimeSpan span = date - new DateTime(1900, 3, 1);
		// The base is one day earlier for dates after the March boundary. This reproduces the
		// extra leap day in the 1900 serial scale, and the boundary day itself is bumped by one
		// below.
		if (span.TotalDays > 0.0)
		{
			baseDate = new DateTime(1899, 12, 30);
		}
		else
		{
			baseDate = new DateTime(1899, 12, 31);
		}
		DateTime maxDate = new DateTime(9999, 12, 31, 23, 59, 59, 999);
		span = maxDate - date;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		span = date - baseDate;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		double serial = span.TotalDays;
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			serial++;
		}
		return serial;
	}

	internal static int ParseIntOrDefault(object value, int defaultValue)
	{
		// value must not be null, because ToString is called before any check. int.Parse can still
		// throw if the matched text is out of int range.
		string text = value.ToString();
		Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		if (text == "")
		{
			return defaultValue;
		}
		if (regex.IsMatch(text))
		{
			return int.Parse(text);
		}
		return defaultValue;
	}

	internal static string FormatDecimalText(double value)
	{
		string text = value.ToString();
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) >= 0)
		{
			return text;
		}
		// Text of ten characters or fewer, or text whose second character is not the decimal
		// separator, is returned as is.
		if (text.Length <= 10)
		{
			return text;
		}
		if (text[1] != separator)
		{
			return text;
		}
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)) <= 2)
		{
			return text;
		}
		int index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		// The character seven places past the marker decides between cutting the text at the
		// marker and keeping six characters plus the marker text. A non-digit there throws a
		// FormatException.
		char digit = text[index + 7];
		if (Convert.ToInt32(digit.ToString()) < 5)
		{
			return text.Substring(0, index);
		}
		return text.Substring(0, index + 6) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
	}

	internal static Font CreateFontSafe(string familyName, float size, FontStyle style)
	{
		Font font;
		try
		{
			// The constructor throws when the family cannot take the requested style. The catch
			// then retries with the style reported by the measurer, and an exception from that
			// retry propagates.
			font = new Font(familyName, size, style);
		}
		catch
		{
			TextMeasurer measurer = GraphicsUtilities.CreateTextFont(familyName, style);
			font = new Font(familyName, size, measurer.Style);
		}
		return font;
	}

	internal static Font CloneFont(Font font)
	{
		// Only name, size and style are carried over, so the copy uses the constructor's defaults
		// for unit and character set.
		return CreateFontSafe(font.Name, font.Size, font.Style);
	}
}
