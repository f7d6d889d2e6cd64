/*
 * Static helpers for chart rendering. They draw plus and minus bars with optional end caps clipped
 * to a plot rectangle, drop category entries and their samples that fall outside the limits of a
 * logarithmic axis, replace point values with base-10 logarithms, and clamp stacked segments
 * against upper and lower limits. The numeric helpers round sums and differences to the decimal
 * places of their operands and convert between DateTime and the 1900 and 1904 serial date systems.
 * BuildSeriesEntries calls TrimEntry for each sample, and RemoveInvalidEntries calls
 * RemoveSampleAt, so a removed entry takes the sample at the same index with it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only static members, so no instance of this struct carries state.
/// </summary>
internal struct DrawingUtils
{
	internal static int DefaultWidth = 80;

	internal static int DefaultSpacing = 10;

	internal static int MarkerSize = 4;

	internal static int LabelOffset = 5;

	internal static float BarGapRatio = 0.2f;

	internal static int DefaultHeight = 34;

	/// <summary>
	/// Draws each point's bars from its anchor towards and up to the edges of bounds, in the
	/// series' line style. A degenerate rectangle or a null series draws nothing.
	/// </summary>
	internal static void DrawSeriesPoints(Canvas canvas, ChartSeries3 series, PatternKind2 pattern, Rectangle bounds)
	{
		if (IsDegenerate(bounds))
		{
			return;
		}
		if (series == null)
		{
			return;
		}
		for (int index = 0; index < series.points.Count; index++)
		{
			// The anchor is the box location, its Height is the minus length and its Width is the
			// plus length.
			LayoutBox box = (LayoutBox)series.points[index];
			PointF point = box.Location;
			float minusLength = box.Height;
			float plusLength = box.Width;
			if (point.IsEmpty)
			{
				continue;
			}
			// A series of kind None draws nothing for any point, but the check still runs once per
			// point.
			if (series.Kind() == ChartKind.None)
			{
				continue;
			}
			int capHalfWidth = 3;
			// Bars are vertical when series.IsEmpty() is true, unless the pattern passes
			// AxisScaleSolver.IsNavigationKey, which forces horizontal bars.
			bool vertical = series.IsEmpty();
			if (AxisScaleSolver.IsNavigationKey(pattern))
			{
				vertical = false;
			}
			float startX = point.X;
			float startY = point.Y;
			float endX;
			float endY;
			if (vertical)
			{
				// For vertical bars, a point left or right of bounds is skipped entirely, while
				// its start Y is pulled into the top–bottom range.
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
					endX = point.X;
					// Screen Y grows downward, so the plus bar runs up by subtracting the length.
					// Its end is clamped to the rectangle.
					endY = point.Y - plusLength;
					if (endY < bounds.Top)
					{
						endY = bounds.Top;
					}
					if (endY > bounds.Bottom)
					{
						endY = bounds.Bottom;
					}
					// A zero length draws no bar, but the cap below can still be drawn.
					if (plusLength != 0f)
					{
						LineStyleRenderer.DrawLineCoords(canvas, startX, startY, endX, endY, series.GetStyle());
					}
					// The cap is 6 pixels wide (3 on each side) and is drawn only when the
					// unclamped end lies inside bounds. For example, a point at Y 100 with plus
					// length 30 and top 80 draws a bar clamped to 80 but no cap, because 70 is
					// above 80.
					if (series.IsLocked() && point.Y - plusLength >= bounds.Top && point.Y - plusLength <= bounds.Bottom)
					{
						LineStyleRenderer.DrawLineCoords(canvas, point.X - capHalfWidth, point.Y - plusLength, point.X + capHalfWidth, point.Y - plusLength, series.GetStyle());
					}
				}
				if (series.Kind() == ChartKind.Both || series.Kind() == ChartKind.Minus)
				{
					endX = point.X;
					// The minus bar runs downward by adding its length, mirroring the plus case.
					endY = point.Y + minusLength;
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
						LineStyleRenderer.DrawLineCoords(canvas, startX, startY, endX, endY, series.GetStyle());
					}
					if (series.IsLocked() && point.Y + minusLength >= bounds.Top && point.Y + minusLength <= bounds.Bottom)
					{
						LineStyleRenderer.DrawLineCoords(canvas, point.X - capHalfWidth, point.Y + minusLength, point.X + capHalfWidth, point.Y + minusLength, series.GetStyle());
					}
				}
			}
			else
			{
				// Horizontal bars mirror the vertical rules: start X is clamped, and a point above
				// or below bounds is skipped.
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
					// The plus bar extends to the right and its cap is a vertical tick at the
					// unclamped end.
					endX = point.X + plusLength;
					endY = point.Y;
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
						LineStyleRenderer.DrawLineCoords(canvas, startX, startY, endX, endY, series.GetStyle());
					}
					if (series.IsLocked() && point.X + plusLength >= bounds.Left && point.X + plusLength <= bounds.Right)
					{
						LineStyleRenderer.DrawLineCoords(canvas, point.X + plusLength, point.Y - capHalfWidth, point.X + plusLength, point.Y + capHalfWidth, series.GetStyle());
					}
				}
				if (series.Kind() == ChartKind.Both || series.Kind() == ChartKind.Minus)
				{
					// The minus bar extends to the left, with the same clamping and cap rule.
					endX = point.X - minusLength;
					endY = point.Y;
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
						LineStyleRenderer.DrawLineCoords(canvas, startX, startY, endX, endY, series.GetStyle());
					}
					if (series.IsLocked() && point.X - minusLength >= bounds.Left && point.X - minusLength <= bounds.Right)
					{
						LineStyleRenderer.DrawLineCoords(canvas, point.X - minusLength, point.Y - capHalfWidth, point.X - minusLength, point.Y + capHalfWidth, series.GetStyle());
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs only for a logarithmic primary scale with at least one entry and one series. It removes
	/// each entry whose converted value exceeds LeftMargin or falls below BottomMargin, together
	/// with the matching sample of every series.
	/// </summary>
	internal static void RemoveInvalidEntries(ChartLayout layout, ArrayList entries, ElementList series)
	{
		if (layout.PrimaryScale() != Orientation2.Logarithmic)
		{
			return;
		}
		if (entries.Count <= 0)
		{
			return;
		}
		if (series.Count <= 0)
		{
			return;
		}
		// CenterVertically switches off the upper check and PrintComments the lower one, so when
		// both are set there is nothing to check.
		if (layout.CenterVertically() && layout.PrintComments())
		{
			return;
		}
		for (int index = 0; index < entries.Count; index++)
		{
			// Each entry's Value is converted through AxisScaleSolver.ConvertToInt, passing the
			// model's IsDirty flag.
			double value = AxisScaleSolver.ConvertToInt(((TreeNode3)entries[index]).Value, layout.Model().IsDirty());
			if (!layout.CenterVertically() && value > layout.LeftMargin())
			{
				RemoveSampleAt(series, index);
				entries.RemoveAt(index);
				// RemoveAt shifts the next entry into this slot. Stepping the index back keeps the
				// loop's increment from skipping it.
				index--;
			}
			// This check reuses the value read before any removal in this iteration.
			if (!layout.PrintComments() && value < layout.BottomMargin())
			{
				RemoveSampleAt(series, index);
				entries.RemoveAt(index);
				index--;
			}
		}
	}

	/// <summary>
	/// Removes the sample at index from each group in the list. A group is left alone unless it
	/// holds more than index + 1 samples.
	/// </summary>
	private static void RemoveSampleAt(ElementList series, int index)
	{
		for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
		{
			ChartSeriesGroup group = series.ElementAt(seriesIndex);
			SampleCollection samples = group.GetSamples();
			if (samples.Count - 1 > index)
			{
				samples.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Walks every sample of every series group and trims entries against the logarithmic axis that
	/// the group belongs to. samples.Count is re-read on each pass because TrimEntry can shrink it.
	/// </summary>
	internal static void BuildSeriesEntries(ChartView view)
	{
		ElementList seriesList = view.GetDataSeries();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			ChartSeriesGroup group = seriesList.ElementAt(seriesIndex);
			SampleCollection samples = group.GetSamples();
			int position = 0;
			int sampleIndex = 0;
			// position counts every step taken, while sampleIndex is passed by reference and can
			// be stepped back by TrimEntry after a removal, so the shifted-in sample is examined
			// next.
			for (; sampleIndex < samples.Count; position++, sampleIndex++)
			{
				// Primary-layout groups are checked against the X axis and its first groups, and
				// all others against the Y axis and its second groups, each only when that axis is
				// logarithmic.
				if (group.GetLayoutMode() == AxisKind.Primary)
				{
					if (view.GetXAxis().PrimaryScale() == Orientation2.Logarithmic)
					{
						TrimEntry(view.GetXAxis(), view.GetDataSeries().FirstGroups(), seriesList, ref sampleIndex, samples, position);
					}
				}
				else if (view.GetYAxis().PrimaryScale() == Orientation2.Logarithmic)
				{
					TrimEntry(view.GetYAxis(), view.GetDataSeries().SecondGroups(), seriesList, ref sampleIndex, samples, position);
				}
			}
		}
	}

	/// <summary>
	/// Checks the entry at index against the axis limits, removing the sample and the entry
	/// together when the value is out of range and stepping index back by one. The upper check runs
	/// unless CenterVertically is set, and the lower check runs unless PrintComments is set.
	/// </summary>
	private static void TrimEntry(ChartLayout layout, ArrayList entries, ElementList series, ref int index, SampleCollection samples, int position)
	{
		int key = 19;
		double value;
		string label;
		TreeNode3 node;
		if (!layout.CenterVertically())
		{
			// When there is no entry at index yet, a new TreeNode3 is appended, named by
			// RecordTableEnumerator.b, so entries keep growing along with the samples.
			if (entries.Count <= index)
			{
				if (layout.PrimaryUnit() == ValueRange.Months)
				{
					label = RecordTableEnumerator.b("", key);
				}
				else if (layout.PrimaryUnit() == ValueRange.Years)
				{
					label = RecordTableEnumerator.b("", key);
				}
				else
				{
					label = RecordTableEnumerator.b("", key);
				}
				// Appended entries take the 1-based ordinal of the step, so position 0 yields
				// value 1.
				value = position + 1;
				node = new TreeNode3(null, value);
				node.SetName(label);
				entries.Add(node);
			}
			else
			{
				value = AxisScaleSolver.ConvertToInt(((TreeNode3)entries[index]).Value, layout.Model().IsDirty());
			}
			// Values above LeftMargin are removed, as in RemoveInvalidEntries.
			if (value > layout.LeftMargin())
			{
				samples.RemoveAt(index);
				entries.RemoveAt(index);
				index = index - 1;
			}
		}
		// Returning here skips the lower-limit check entirely.
		if (layout.PrintComments())
		{
			return;
		}
		if (entries.Count <= index)
		{
			if (layout.PrimaryUnit() == ValueRange.Months)
			{
				label = RecordTableEnumerator.b("", key);
			}
			else if (layout.PrimaryUnit() == ValueRange.Years)
			{
				label = RecordTableEnumerator.b("", key);
			}
			else
			{
				label = RecordTableEnumerator.b("", key);
			}
			value = position + 1;
			node = new TreeNode3(null, value);
			node.SetName(label);
			entries.Add(node);
		}
		else
		{
			value = AxisScaleSolver.ConvertToInt(((TreeNode3)entries[index]).Value, layout.Model().IsDirty());
		}
		// Values below BottomMargin are removed from both the samples and the entries.
		if (value < layout.BottomMargin())
		{
			samples.RemoveAt(index);
			entries.RemoveAt(index);
			index = index - 1;
		}
	}

	/// <summary>
	/// Takes the ceiling before the cast, so 2.1 becomes 3 and -2.9 becomes -2.
	/// </summary>
	internal static int RoundUp(double value)
	{
		return (int)Math.Ceiling(value);
	}

	/// <summary>
	/// Takes the floor before the cast, so 2.9 becomes 2 and -2.1 becomes -3.
	/// </summary>
	internal static int RoundDown(double value)
	{
		return (int)Math.Floor(value);
	}

	/// <summary>
	/// The cast truncates toward zero, so 2.5 gives 3 but -2.7 gives -2, because -2.2 truncates to
	/// -2.
	/// </summary>
	internal static int RoundHalfUp(double value)
	{
		return (int)(value + 0.5);
	}

	internal static bool IsValidPolygon(PointF[] points)
	{
		return true;
	}

	/// <summary>
	/// size / 2 is integer division, so a size of 5 offsets the ellipse by 2 and not 2.5 from the
	/// centre.
	/// </summary>
	internal static void DrawMarkerDot(Canvas canvas, float x, float y, Color color, int size)
	{
		canvas.FillEllipse(new SolidBrush(color), x - size / 2, y - size / 2, (float)size, (float)size);
	}

	/// <summary>
	/// Replaces point values with their base-10 logarithms for layouts that are updating.
	/// Formula-type groups are left untouched.
	/// </summary>
	internal static void LayoutDataLabels(ChartLayout primaryLayout, ChartLayout secondaryLayout, ElementList series, ChartSeriesGroup group)
	{
		if (group.IsFormulaType())
		{
			return;
		}
		int logBase = 10;
		// The scale-factor pass runs only for a percent-type group when the primary layout is
		// updating.
		if (primaryLayout.IsUpdating() && group.IsPercentType())
		{
			for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
			{
				for (int pointIndex = 0; pointIndex < series.ElementAt(seriesIndex).PointsRef().Count; pointIndex++)
				{
					ShapeElement element = series.ElementAt(seriesIndex).GetSamples().GetItem(pointIndex);
					if (element == null)
					{
						continue;
					}
					// The logarithm is undefined for zero or negative values, so those points are
					// pinned instead. A scale factor of 1000 passes 1000 to Margin and 3 to
					// Height.
					if (element.GetScaleFactor() > 0d)
					{
						element.Margin(element.GetScaleFactor());
						element.Height(Math.Log(element.GetScaleFactor(), logBase));
					}
					else
					{
						element.SetIsPinned(true);
					}
				}
			}
		}
		// The width pass runs for any non-formula group whenever the secondary layout is updating.
		// The raw width goes to Padding and its logarithm to Width.
		if (!secondaryLayout.IsUpdating())
		{
			return;
		}
		for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
		{
			for (int pointIndex = 0; pointIndex < series.ElementAt(seriesIndex).PointsRef().Count; pointIndex++)
			{
				ShapeElement element = series.ElementAt(seriesIndex).GetSamples().GetItem(pointIndex);
				if (element == null)
				{
					continue;
				}
				if (element.GetWidthValue() > 0d)
				{
					element.Padding(element.GetWidthValue());
					element.Width(Math.Log(element.GetWidthValue(), logBase));
				}
				else
				{
					element.SetIsPinned(true);
				}
			}
		}
	}

	internal static double Log10Value(double value)
	{
		return Math.Log10(value);
	}

	internal static double PowerOfTen(double exponent)
	{
		return Math.Pow(10d, exponent);
	}

	/// <summary>
	/// Returns 1 plus the number of characters after the current culture's decimal separator in the
	/// value's text, or 1 when there is no separator. Exponent notation is first expanded into
	/// plain digits.
	/// </summary>
	internal static int CountSignificantDigits(double value)
	{
		int key = 14;
		// Convert.ToChar throws when the culture's decimal separator is not exactly one character
		// long.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int count = 1;
		string digits = "";
		string text = value.ToString();
		int upperIndex = text.IndexOf(RecordTableEnumerator.b("", key));
		int lowerIndex = text.IndexOf(RecordTableEnumerator.b("", key));
		// The exponent branch runs only if one of the two lookups finds its marker after the first
		// character. The text is split on 'E' when the first lookup hit, otherwise on 'e'.
		if (upperIndex > 0 || lowerIndex > 0)
		{
			string[] parts;
			if (upperIndex > 0)
			{
				parts = text.Split(new char[] { 'E' });
			}
			else
			{
				parts = text.Split(new char[] { 'e' });
			}
			// The sign is dropped from the mantissa, so that separator positions count only
			// digits.
			if (parts[0][0] == '-')
			{
				parts[0] = parts[0].Substring(1);
			}
			int separatorIndex = parts[0].IndexOf(separator);
			int exponent = Math.Abs(Convert.ToInt32(parts[1]));
			if (separatorIndex > 0)
			{
				// The mantissa's digits are joined without their separator before the exponent
				// shifts them.
				digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
				if (parts[1][0] == '-')
				{
					// With a negative exponent, shift compares the exponent to the digits before
					// the separator. A positive shift pads the front with the string from
					// RecordTableEnumerator.b and puts the separator after the first character,
					// while a negative shift moves the separator left.
					int shift = exponent - (separatorIndex - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = RecordTableEnumerator.b("", key) + digits;
							shift--;
						}
						digits = digits[0].ToString() + separator + digits.Substring(1);
					}
					else if (shift < 0)
					{
						digits = digits.Substring(0, separatorIndex + shift) + separator + digits.Substring(separatorIndex + shift);
					}
				}
				else
				{
					// With a positive exponent, the string from RecordTableEnumerator.b is
					// appended once per unit of exponent.
					while (exponent > 0)
					{
						digits += RecordTableEnumerator.b("", key);
						exponent--;
					}
				}
			}
			else
			{
				digits = parts[0];
				if (parts[1][0] == '-')
				{
					int shift = exponent - (digits.Length - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = RecordTableEnumerator.b("", key) + digits;
							shift--;
						}
						digits = digits[0].ToString() + separator + digits.Substring(1);
					}
					else if (shift < 0)
					{
						digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
					}
				}
				else
				{
					while (exponent > 0)
					{
						digits += RecordTableEnumerator.b("", key);
						exponent--;
					}
				}
			}
			text = digits;
		}
		// Traced with a '.' separator: 2.5 has one character after the separator, giving 2, and 3
		// has no separator, giving 1.
		int separatorPosition = text.IndexOf(separator, 0);
		if (separatorPosition > 0)
		{
			for (int position = separatorPosition + 1; position < text.Length; position++)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Rounds the difference to the larger decimal count of the operands. 0.3 - 0.1 gives counts 2
	/// and 2, so the raw 0.19999999999999998 is rounded to 0.2.
	/// </summary>
	internal static double SubtractWithPrecision(double left, double right)
	{
		int leftDigits = CountSignificantDigits(left);
		int rightDigits = CountSignificantDigits(right);
		int digits = leftDigits > rightDigits ? leftDigits : rightDigits;
		return RoundToSignificantDigits(left - right, digits);
	}

	/// <summary>
	/// Rounds to digits decimal places, despite the method's name.
	/// </summary>
	internal static double RoundToSignificantDigits(double value, int digits)
	{
		// Math.Round accepts at most 15 decimals, so larger counts scale first. With digits 17 the
		// value is multiplied by 10, rounded at 15 places, then multiplied by 0.1.
		if (digits > 15)
		{
			double scaled = value * Math.Pow(10d, (digits - 15 - 1));
			double rounded = Math.Round(scaled, 15);
			return rounded * Math.Pow(10d, (16 - digits));
		}
		return Math.Round(value, digits);
	}

	/// <summary>
	/// 0.1 + 0.2 gives counts 2 and 2, so the raw 0.30000000000000004 is rounded to 0.3.
	/// </summary>
	internal static double AddWithPrecision(double left, double right)
	{
		int leftDigits = CountSignificantDigits(left);
		int rightDigits = CountSignificantDigits(right);
		int digits = leftDigits > rightDigits ? leftDigits : rightDigits;
		return RoundToSignificantDigits(left + right, digits);
	}

	/// <summary>
	/// Returns the ceiling of the absolute base-10 logarithm, carrying the log's sign. 250 gives
	/// log 2.398, which becomes 3. 0.05 gives log -1.301, which becomes -2. 100 gives exactly 2.
	/// </summary>
	internal static int GetMagnitude(double value)
	{
		double logarithm = Log10Value(value);
		bool positive = true;
		if (logarithm < 0d)
		{
			positive = false;
		}
		logarithm = Math.Abs(logarithm);
		int magnitude = RoundDown(logarithm);
		if (magnitude != logarithm)
		{
			magnitude++;
		}
		if (!positive)
		{
			magnitude = -magnitude;
		}
		return magnitude;
	}

	/// <summary>
	/// Fits value on top of the stack formed by the first count groups at index. Non-negative
	/// values stack on the non-negative widths up to upperLimit, and negative values stack on the
	/// negative widths down to lowerLimit. offset returns the stack's end and the result is false
	/// when nothing of value fits.
	/// </summary>
	internal static bool ClampSegment(ref double value, out double offset, IList groups, int count, int index, double upperLimit, double lowerLimit)
	{
		offset = 0d;
		if (value >= 0d)
		{
			// There is no room on the positive side, so the segment collapses to zero at offset 0.
			if ((value > 0d && upperLimit <= 0d) || (value == 0d && upperLimit < 0d))
			{
				value = 0d;
				offset = 0d;
				return false;
			}
			// Null elements and widths of the other sign are skipped. If the existing stack
			// already passes the limit, offset is pinned to the limit and value becomes zero.
			for (int groupIndex = 0; groupIndex < count; groupIndex++)
			{
				ShapeElement element = ((ChartSeriesGroup)groups[groupIndex]).GetSamples().GetItem(index);
				if (element == null)
				{
					continue;
				}
				double width = element.GetWidthValue();
				if (!(width >= 0d))
				{
					continue;
				}
				if (!(offset + width <= upperLimit))
				{
					offset = upperLimit;
					value = 0d;
					return false;
				}
				offset = offset + width;
			}
			// With upperLimit 100, widths 30 and 50 and value 40, offset is 80. Since 120 exceeds
			// 100, value becomes 20 and offset 100.
			if (!(value + offset <= upperLimit))
			{
				value = upperLimit - offset;
				offset = upperLimit;
				return true;
			}
			offset = offset + value;
			return true;
		}
		// Negative values mirror the positive case against lowerLimit, using only the negative
		// widths.
		if (value < 0d && lowerLimit >= 0d)
		{
			value = 0d;
			offset = 0d;
			return false;
		}
		for (int groupIndex = 0; groupIndex < count; groupIndex++)
		{
			ShapeElement element = ((ChartSeriesGroup)groups[groupIndex]).GetSamples().GetItem(index);
			if (element == null)
			{
				continue;
			}
			double width = element.GetWidthValue();
			if (!(width < 0d))
			{
				continue;
			}
			if (!(offset + width >= lowerLimit))
			{
				offset = lowerLimit;
				value = 0d;
				return false;
			}
			offset = offset + width;
		}
		if (!(value + offset >= lowerLimit))
		{
			value = lowerLimit - offset;
			offset = lowerLimit;
			return true;
		}
		offset = offset + value;
		return true;
	}

	/// <summary>
	/// Sums the magnitudes of all groups' widths at index, ignoring nulls, so widths 3 and -2 give
	/// 5.
	/// </summary>
	internal static double SumAbsoluteValues(IList groups, int index)
	{
		double sum = 0d;
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ShapeElement element = ((ChartSeriesGroup)groups[groupIndex]).GetSamples().GetItem(index);
			if (element == null)
			{
				continue;
			}
			double width = element.GetWidthValue();
			sum += Math.Abs(width);
		}
		return sum;
	}

	/// <summary>
	/// The limits are LeftMargin and BottomMargin scaled by percent. A LeftMargin of 200 at 50
	/// percent gives an upper limit of 100.
	/// </summary>
	internal static bool ClampSegmentByPercent(ref double value, out double offset, IList groups, int count, int index, ChartLayout layout, double percent)
	{
		double upperLimit = layout.LeftMargin() * percent / 100d;
		double lowerLimit = layout.BottomMargin() * percent / 100d;
		return ClampSegment(ref value, out offset, groups, count, index, upperLimit, lowerLimit);
	}

	/// <summary>
	/// Starts at 250 and subtracts the percentage by which the view's width (or height) exceeds 480
	/// (or 288), with a floor of 100. A width of 720 is 50 percent over, giving 200, and a width of
	/// 1200 hits the floor.
	/// </summary>
	internal static float ComputeScaleFactor(ChartView view, bool useWidth)
	{
		SizeF baseSize = new SizeF(480f, 288f);
		float maximum = 250f;
		float factor = maximum;
		if (useWidth)
		{
			if (view.Width > baseSize.Width)
			{
				factor -= (view.Width - baseSize.Width) / baseSize.Width * 100f;
			}
		}
		else if (view.get_Height() > baseSize.Height)
		{
			factor -= (view.get_Height() - baseSize.Height) / baseSize.Height * 100f;
		}
		if (factor < 100f)
		{
			factor = 100f;
		}
		return factor;
	}

	/// <summary>
	/// Shrinks the longer side to the shorter and centres it. A 100×60 rectangle moves X by 20 and
	/// becomes 60×60, and odd differences round down.
	/// </summary>
	internal static void CenterSquare(ref Rectangle rectangle)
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

	/// <summary>
	/// A zero or negative width or height counts as degenerate.
	/// </summary>
	internal static bool IsDegenerate(Rectangle rectangle)
	{
		if (rectangle.Width > 0 && rectangle.Height > 0)
		{
			return false;
		}
		return true;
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

	internal static RectangleF ToRectangleF(Rectangle rectangle)
	{
		return new RectangleF((float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height);
	}

	internal static SizeF ToSizeF(Size size)
	{
		return new SizeF((float)size.Width, (float)size.Height);
	}

	internal static Size CloneSize(Size size)
	{
		return new Size(size.Width, size.Height);
	}

	internal static SizeF CloneSizeF(SizeF size)
	{
		return new SizeF(size.Width, size.Height);
	}

	internal static RectangleF CloneRectangleF(RectangleF rectangle)
	{
		return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	internal static Rectangle CloneRectangle(Rectangle rectangle)
	{
		return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// Serials above 2958465.99 lie beyond the last day FromOADate accepts, so they return
	/// DateTime.MaxValue.
	/// </summary>
	internal static DateTime ConvertFromSerialDate(double serial, bool date1904)
	{
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (date1904)
		{
			// 1462 days separate the 1904 and 1900 date origins.
			serial += 1462d;
		}
		// The 1900 system counts a 29 February 1900 that does not exist. Serials before it are
		// shifted by one day to line up with OLE Automation dates, whose day 0 is 30 December
		// 1899.
		if (serial < 60d)
		{
			serial++;
		}
		return DateTime.FromOADate(serial);
	}

	/// <summary>
	/// Returns -1 for dates that cannot be expressed. In the 1904 system the result is simply days
	/// since 1 January 1904.
	/// </summary>
	internal static double ConvertToSerialDate(DateTime date, bool date1904)
	{
		if (date1904)
		{
			TimeSpan elapsed = date - new DateTime(1904, 1, 1);
			double days = elapsed.TotalDays;
			if (days < 0d)
			{
				return -1d;
			}
			return days;
		}
		DateTime origin;
		// Dates after 1 March 1900 count from 30 December 1899 and earlier dates from 31 December,
		// which absorbs the counted 29 February. This makes 1 January 1900 serial 1 and 2 March
		// 1900 serial 62.
		TimeSpan difference = date - new DateTime(1900, 3, 1);
		if (difference.TotalDays > 0d)
		{
			origin = new DateTime(1899, 12, 30);
		}
		else
		{
			origin = new DateTime(1899, 12, 31);
		}
		difference = new DateTime(9999, 12, 31, 23, 59, 59, 999) - date;
		if (difference.TotalDays < 0d)
		{
			return -1d;
		}
		difference = date - origin;
		if (difference.TotalDays < 0d)
		{
			return -1d;
		}
		double serial = difference.TotalDays;
		// Midnight on 1 March falls in the earlier branch and gives 60, so one is added to reach
		// 61.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			serial++;
		}
		return serial;
	}

	/// <summary>
	/// A null value throws at ToString. Empty text or text that fails the pattern from
	/// RecordTableEnumerator.b returns defaultValue.
	/// </summary>
	internal static int ParseIntOrDefault(object value, int defaultValue)
	{
		int key = 8;
		string text = value.ToString();
		Regex pattern = new Regex(RecordTableEnumerator.b("", key));
		if (text == "")
		{
			return defaultValue;
		}
		if (!pattern.IsMatch(text))
		{
			return defaultValue;
		}
		// int.Parse throws if the matched text is not a complete Int32 within range.
		return int.Parse(text);
	}

	/// <summary>
	/// If the Font constructor throws for any reason, such as a family lacking the requested style,
	/// it retries with the style taken from GraphicsUtilities.CreateTextFont.
	/// </summary>
	internal static Font CreateFontSafe(string name, float size, FontStyle style)
	{
		Font font;
		try
		{
			font = new Font(name, size, style);
		}
		catch
		{
			TextMeasurer measurer = GraphicsUtilities.CreateTextFont(name, style);
			font = new Font(name, size, measurer.Style);
		}
		return font;
	}

	/// <summary>
	/// The copy is rebuilt from name, size and style only, going through the same fallback.
	/// </summary>
	internal static Font CloneFont(Font font)
	{
		return CreateFontSafe(font.Name, font.Size, font.Style);
	}
}
