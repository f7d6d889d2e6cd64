/*
 * Static helpers for chart layout. DrawErrorBars turns each marker's point and plus/minus amounts
 * into segments clipped to a rectangle. RemoveOutOfRangeLabels and AddAxisEndLabels/AddEndLabels
 * prune labels and same-index data points that fall outside a time axis's limits.
 * ApplyLogarithmicScale, the precision-aware Add and Subtract, and the two ClipStackedRange
 * overloads work on point values and axis limits. The rest are small rectangle, size, date-serial
 * and font helpers. AddAxisEndLabels passes its running index by ref so that a removal in
 * AddEndLabels decrements it and the loop's increment revisits the same slot.
 */
#pragma warning disable 0109
#pragma warning disable 1591

using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

internal struct GeometryHelper2
{
	internal static int DefaultWidth;
	internal static int DefaultSpacing;
	internal static int DefaultPadding;
	internal static int DefaultMargin;
	internal static float DefaultRatio;

	/// <summary>
	/// Assigns the shared defaults once, when the type is first used; they are plain static fields,
	/// so any caller can overwrite them afterwards.
	/// </summary>
	static GeometryHelper2()
	{
		DefaultWidth = 80;
		DefaultSpacing = 10;
		DefaultPadding = 4;
		DefaultMargin = 5;
		DefaultRatio = 0.2f;
	}

	/// <summary>
	/// Returns at once for an empty bounds or a null surface. Otherwise each marker can produce up
	/// to two segments starting at its point, one toward plus and one toward minus, both clipped to
	/// bounds. A short perpendicular cap is added at each end that lies inside bounds when ShowGrid
	/// is true.
	/// </summary>
	internal static void DrawErrorBars(Canvas context, DrawingSurface surface, TokenKind5 kind, Rectangle bounds)
	{
		if (IsEmpty(bounds))
		{
			return;
		}
		if (surface == null)
		{
			return;
		}
		for (int index = 0; index < surface.Shapes.Count; index++)
		{
			// Every shape is cast to Marker, so the collection must hold only markers or the cast
			// throws InvalidCastException.
			Marker marker = (Marker)surface.Shapes[index];
			PointF point = marker.kwz;
			float minus = marker.kxa;
			float plus = marker.kxb;
			// Markers with an empty point are skipped, and so is every marker when the position
			// setting is None.
			if (point.IsEmpty || surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.None)
			{
				continue;
			}
			// Half-length of the cap, so a cap spans 6 units across the bar's end.
			int cap = 3;
			bool vertical = surface.Enabled();
			// Special kinds force horizontal bars even when the surface reports vertical.
			if (LayoutSolver.IsSpecialKind(kind))
			{
				vertical = false;
			}
			float x1 = point.X;
			float y1 = point.Y;
			float x2;
			float y2;
			if (vertical)
			{
				// A vertical bar whose x lies outside bounds is dropped entirely, while its start
				// y is only clamped into the band.
				if (x1 < bounds.Left || x1 > bounds.Right)
				{
					continue;
				}
				if (y1 < bounds.Top)
				{
					y1 = bounds.Top;
				}
				if (y1 > bounds.Bottom)
				{
					y1 = bounds.Bottom;
				}
				if (surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Plus)
				{
					x2 = point.X;
					// Plus extends toward smaller y. Point (50,100) with plus 30 ends at (50,70);
					// if Top is 80, the end is clamped to 80 and the cap at y 70 is skipped.
					y2 = point.Y - plus;
					if (y2 < bounds.Top)
					{
						y2 = bounds.Top;
					}
					if (y2 > bounds.Bottom)
					{
						y2 = bounds.Bottom;
					}
					// A zero length is not passed to aeiu, but the cap can still be emitted at the
					// point itself.
					if (plus != 0f)
					{
						surface.Canvas().aeiu(x1, y1, x2, y2);
					}
					if (surface.ShowGrid() && point.Y - plus >= bounds.Top && point.Y - plus <= bounds.Bottom)
					{
						surface.Canvas().aeiu(point.X - cap, point.Y - plus, point.X + cap, point.Y - plus);
					}
				}
				if (surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Minus)
				{
					x2 = point.X;
					y2 = point.Y + minus;
					if (y2 < bounds.Top)
					{
						y2 = bounds.Top;
					}
					if (y2 > bounds.Bottom)
					{
						y2 = bounds.Bottom;
					}
					if (minus != 0f)
					{
						surface.Canvas().aeiu(x1, y1, x2, y2);
					}
					if (surface.ShowGrid() && point.Y + minus >= bounds.Top && point.Y + minus <= bounds.Bottom)
					{
						surface.Canvas().aeiu(point.X - cap, point.Y + minus, point.X + cap, point.Y + minus);
					}
				}
			}
			else
			{
				// The horizontal case mirrors the vertical one: x is clamped, and a marker whose y
				// is outside the band is skipped.
				if (x1 < bounds.Left)
				{
					x1 = bounds.Left;
				}
				if (x1 > bounds.Right)
				{
					x1 = bounds.Right;
				}
				if (y1 < bounds.Top || y1 > bounds.Bottom)
				{
					continue;
				}
				if (surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Plus)
				{
					// Plus extends to the right and minus to the left, so point x 50 with plus 20
					// and minus 10 gives ends at 70 and 40.
					x2 = point.X + plus;
					y2 = point.Y;
					if (x2 < bounds.Left)
					{
						x2 = bounds.Left;
					}
					if (x2 > bounds.Right)
					{
						x2 = bounds.Right;
					}
					if (plus != 0f)
					{
						surface.Canvas().aeiu(x1, y1, x2, y2);
					}
					if (surface.ShowGrid() && point.X + plus >= bounds.Left && point.X + plus <= bounds.Right)
					{
						surface.Canvas().aeiu(point.X + plus, point.Y - cap, point.X + plus, point.Y + cap);
					}
				}
				if (surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Both || surface.__n4e07408562bedb8b60ce05c1() == LabelPosition3.Minus)
				{
					x2 = point.X - minus;
					y2 = point.Y;
					if (x2 < bounds.Left)
					{
						x2 = bounds.Left;
					}
					if (x2 > bounds.Right)
					{
						x2 = bounds.Right;
					}
					if (minus != 0f)
					{
						surface.Canvas().aeiu(x1, y1, x2, y2);
					}
					if (surface.ShowGrid() && point.X - minus >= bounds.Left && point.X - minus <= bounds.Right)
					{
						surface.Canvas().aeiu(point.X - minus, point.Y - cap, point.X - minus, point.Y + cap);
					}
				}
			}
		}
	}

	/// <summary>
	/// Acts only on a time axis with labels and series present. It returns when both limit flags
	/// are set, since then neither check below would run. Each label's value comes from
	/// LayoutSolver.ConvertToInt and is compared with Maximum or Minimum. An out-of-range label is
	/// removed together with the point at the same index in every series, and the index steps back
	/// so the label that shifts into the slot is checked next.
	/// </summary>
	internal static void RemoveOutOfRangeLabels(AxisScale3 axis, ArrayList labels, SegmentCollection seriesList)
	{
		if (axis.__n4e07408562bedb8b60ce05c1() != Orientation2.Time)
		{
			return;
		}
		if (labels.Count <= 0)
		{
			return;
		}
		if (seriesList.Count <= 0)
		{
			return;
		}
		if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
		{
			return;
		}
		for (int index = 0; index < labels.Count; index++)
		{
			double value = LayoutSolver.ConvertToInt(((LabelItem)labels[index]).__n5feceb66ffc86f38d952786c(), axis.Renderer().IsPrintable());
			if (!axis.__n59e19706d51d39f66711c265() && value > axis.Maximum())
			{
				// The points are removed before the label, using the same index, so the series
				// stay aligned with the label list.
				RemovePointAt(seriesList, index);
				labels.RemoveAt(index);
				index--;
			}
			if (!axis.__n670671cd97404156226e5079() && value < axis.Minimum())
			{
				RemovePointAt(seriesList, index);
				labels.RemoveAt(index);
				index--;
			}
		}
	}

	/// <summary>
	/// Removes the point only when at least one point follows it, so a series' last point is kept.
	/// With 3 points, index 1 is removed but index 2 is not.
	/// </summary>
	private static void RemovePointAt(SegmentCollection seriesList, int index)
	{
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries2 series = seriesList.mzn(seriesIndex);
			PointCollection points = series.aehh();
			if (points.Count - 1 > index)
			{
				points.RemoveAt(index);
			}
		}
	}

	/// <summary>
	/// Walks each series' points and hands every position to AddEndLabels. Primary series use
	/// LeftMargin with label list mzk, and others use RightMargin with mzm, but only when that axis
	/// is a time axis.
	/// </summary>
	internal static void AddAxisEndLabels(PageRenderer2 renderer)
	{
		SegmentCollection seriesList = renderer.Sheets();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries2 series = seriesList.mzn(seriesIndex);
			PointCollection points = series.aehh();
			// ordinal counts visited positions and is never reduced by removals; it sets the value
			// of any label created for a missing slot.
			int ordinal = 0;
			int current = 0;
			// points.Count is re-read on every pass because AddEndLabels can shrink the collection
			// and step current back.
			while (current < points.Count)
			{
				if (series.aehs() == AxisKind.Primary)
				{
					if (renderer.LeftMargin().__n4e07408562bedb8b60ce05c1() == Orientation2.Time)
					{
						AddEndLabels(renderer.LeftMargin(), renderer.Sheets().mzk(), seriesList, ref current, points, ordinal);
					}
				}
				else
				{
					if (renderer.RightMargin().__n4e07408562bedb8b60ce05c1() == Orientation2.Time)
					{
						AddEndLabels(renderer.RightMargin(), renderer.Sheets().mzm(), seriesList, ref current, points, ordinal);
					}
				}
				ordinal++;
				current++;
			}
		}
	}

	/// <summary>
	/// Checks the entry at index against Maximum unless the first flag is set, then against Minimum
	/// unless the second is set. When labels has no entry at index, a LabelItem is appended first.
	/// Its value is ordinal + 1 (ordinal 4 gives 5), and its text is chosen by the axis's
	/// ScaleInfo. An out-of-range entry is removed from both points and labels, and index is
	/// decremented.
	/// </summary>
	private static void AddEndLabels(AxisScale3 axis, ArrayList labels, SegmentCollection seriesList, ref int index, PointCollection points, int ordinal)
	{
		PageRenderer2 renderer = axis.Renderer();
		if (!axis.__n59e19706d51d39f66711c265())
		{
			double value;
			// Add appends at the end, so the new label sits at index only when index equals
			// labels.Count.
			if (labels.Count <= index)
			{
				string text;
				if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				}
				else if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Years)
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				}
				else
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				}
				value = ordinal + 1;
				LabelItem label = new LabelItem(null, (object)value);
				label.__n5feceb66ffc86f38d952786c(text);
				labels.Add(label);
			}
			else
			{
				// An existing label's value is read back from the same property that is set to the
				// text for new labels, then converted by ConvertToInt.
				value = LayoutSolver.ConvertToInt(((IEntry)labels[index]).__n5feceb66ffc86f38d952786c(), renderer.IsPrintable());
			}
			if (value > axis.Maximum())
			{
				points.RemoveAt(index);
				labels.RemoveAt(index);
				index = index - 1;
			}
		}
		if (axis.__n670671cd97404156226e5079())
		{
			return;
		}
		// The minimum check repeats the same steps on index as the maximum check left it.
		double lowerValue;
		if (labels.Count <= index)
		{
			string lowerText;
			if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
			{
				lowerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			}
			else if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Years)
			{
				lowerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			}
			else
			{
				lowerText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
			}
			lowerValue = ordinal + 1;
			LabelItem lowerLabel = new LabelItem(null, (object)lowerValue);
			lowerLabel.__n5feceb66ffc86f38d952786c(lowerText);
			labels.Add(lowerLabel);
		}
		else
		{
			lowerValue = LayoutSolver.ConvertToInt(((LabelItem)labels[index]).__n5feceb66ffc86f38d952786c(), renderer.IsPrintable());
		}
		if (lowerValue < axis.Minimum())
		{
			points.RemoveAt(index);
			labels.RemoveAt(index);
			index = index - 1;
		}
	}

	/// <summary>
	/// Rounds up before converting to int: 2.1 gives 3 and -2.1 gives -2.
	/// </summary>
	internal static int Ceiling(double value)
	{
		return (int)Math.Ceiling(value);
	}

	/// <summary>
	/// Rounds down before converting to int: 2.9 gives 2 and -2.1 gives -3.
	/// </summary>
	internal static int Floor(double value)
	{
		return (int)Math.Floor(value);
	}

	/// <summary>
	/// Adds 0.5 and truncates, so 2.5 gives 3 and 2.49 gives 2.
	/// </summary>
	internal static int Round(double value)
	{
		return (int)(value + 0.5);
	}

	internal static bool IsValidPolygon(PointF[] points)
	{
		return true;
	}

	/// <summary>
	/// Centres a size-by-size square on (x, y) using integer halving, so size 5 starts 2 units
	/// before x and y.
	/// </summary>
	internal static void FillSquare(Canvas context, float x, float y, Color color, int size)
	{
		context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color), x - size / 2, y - size / 2, (float)size, (float)size);
	}

	/// <summary>
	/// Returns early when series flag aehz or aeib is set. When the category axis flag and series
	/// aeig are set, each point's category-side value is replaced by its logarithm in the axis's
	/// base; the value axis does the same for the value side. For example, 100 with base 10 becomes
	/// 2. A value of zero or below has no logarithm, so the point's __nef2d127de37b942baad06145
	/// flag is set to true instead.
	/// </summary>
	internal static void ApplyLogarithmicScale(AxisScale3 categoryAxis, AxisScale3 valueAxis, SegmentCollection seriesList, DataSeries2 series)
	{
		if (series.aehz())
		{
			return;
		}
		if (series.aeib())
		{
			return;
		}
		if (categoryAxis.__n3fdba35f04dc8c462986c992() && series.aeig())
		{
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				for (int pointIndex = 0; pointIndex < seriesList[seriesIndex].__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
				{
					DataPoint point = seriesList.mzn(seriesIndex).aehh().fxb(pointIndex);
					if (point == null)
					{
						continue;
					}
					if (point.__n19581e27de7ced00ff1ce50b() > 0d)
					{
						point.__nd4735e3a265e16eee03f5971(Math.Log(point.__n19581e27de7ced00ff1ce50b(), categoryAxis.__n7902699be42c8a8e46fbbb45()));
					}
					else
					{
						point.__nef2d127de37b942baad06145(true);
					}
				}
			}
		}
		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				for (int pointIndex = 0; pointIndex < seriesList[seriesIndex].__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
				{
					DataPoint point = seriesList.mzn(seriesIndex).aehh().fxb(pointIndex);
					if (point == null)
					{
						continue;
					}
					if (point.__n8527a891e224136950ff32ca() > 0d)
					{
						point.__n5feceb66ffc86f38d952786c(Math.Log(point.__n8527a891e224136950ff32ca(), valueAxis.__n7902699be42c8a8e46fbbb45()));
					}
					else
					{
						point.__nef2d127de37b942baad06145(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns one more than the number of characters after the decimal separator in
	/// value.ToString(), so 3 gives 1 and 2.25 gives 3. Exponent notation is first rewritten into a
	/// plain digit string by padding the mantissa and re-inserting the separator, and the count is
	/// taken from that string.
	/// </summary>
	internal static int GetPrecision(double value)
	{
		// Uses the current culture's separator to match the culture-dependent ToString below;
		// Convert.ToChar needs the separator to be exactly one character.
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int precision = 1;
		string digits = "";
		string text = value.ToString();
		int upperIndex = text.IndexOf("E");
		int lowerIndex = text.IndexOf("e");
		// Position 0 is excluded because a mantissa always precedes the exponent letter.
		if (upperIndex > 0 || lowerIndex > 0)
		{
			string[] parts;
			if (upperIndex > 0)
			{
				parts = text.Split('E');
			}
			else
			{
				parts = text.Split('e');
			}
			// A leading minus is stripped so that the positions below count digits only.
			if (parts[0][0] == '-')
			{
				parts[0] = parts[0].Substring(1);
			}
			int separatorIndex = parts[0].IndexOf(separator);
			int exponent = Math.Abs(Convert.ToInt32(parts[1]));
			if (separatorIndex <= 0)
			{
				digits = parts[0];
				if (parts[1][0] == '-')
				{
					// With no separator and a negative exponent, shift is the number of padding
					// strings put in front; mantissa "5" with exponent 3 gives shift 3.
					int shift = exponent - (digits.Length - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + digits;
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
						digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
						exponent--;
					}
				}
			}
			else
			{
				// Drops the separator from the mantissa, so "1.5" becomes "15", and separatorIndex
				// 1 records where it was.
				digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
				if (parts[1][0] == '-')
				{
					int shift = exponent - (separatorIndex - 1);
					if (shift > 0)
					{
						while (shift > 0)
						{
							digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + digits;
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
					while (exponent > 0)
					{
						digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
						exponent--;
					}
				}
			}
			text = digits;
		}
		// Counting starts at 1, so text without a separator yields 1 and each character after the
		// separator adds one.
		int index = text.IndexOf(separator, 0);
		if (index > 0)
		{
			for (int position = index + 1; position < text.Length; position++)
			{
				precision++;
			}
		}
		return precision;
	}

	/// <summary>
	/// Returns 0 when called with no arguments; otherwise it returns the largest GetPrecision,
	/// which is at least 1.
	/// </summary>
	internal static int GetMaxPrecision(params double[] values)
	{
		int maximum = 0;
		for (int index = 0; index < values.Length; index++)
		{
			int precision = GetPrecision(values[index]);
			if (precision > maximum)
			{
				maximum = precision;
			}
		}
		return maximum;
	}

	/// <summary>
	/// Rounds the raw difference to the larger operand precision to drop binary noise. 0.3 and 0.1
	/// both have precision 2, so 0.19999999999999998 rounds at 2 places to 0.2.
	/// </summary>
	internal static double Subtract(double first, double second)
	{
		int firstPrecision = GetPrecision(first);
		int secondPrecision = GetPrecision(second);
		int digits = firstPrecision > secondPrecision ? firstPrecision : secondPrecision;
		return RoundTo(first - second, digits);
	}

	/// <summary>
	/// Math.Round accepts at most 15 digits. For more, the value is multiplied by 10^(digits-16),
	/// rounded to 15 places and multiplied by 10^(16-digits); digits 17 multiplies by 10, rounds,
	/// then divides by 10.
	/// </summary>
	internal static double RoundTo(double value, int digits)
	{
		if (digits > 15)
		{
			double scaled = value * Math.Pow(10.0, digits - 15 - 1);
			double rounded = Math.Round(scaled, 15);
			return rounded * Math.Pow(10.0, 16 - digits);
		}
		return Math.Round(value, digits);
	}

	/// <summary>
	/// Same rounding as Subtract: 0.1 + 0.2 gives 0.30000000000000004, which rounds at 2 places to
	/// 0.3.
	/// </summary>
	internal static double Add(double first, double second)
	{
		int firstPrecision = GetPrecision(first);
		int secondPrecision = GetPrecision(second);
		int digits = firstPrecision > secondPrecision ? firstPrecision : secondPrecision;
		return RoundTo(first + second, digits);
	}

	/// <summary>
	/// Takes the ceiling of |log10(value)| and gives it the sign of the logarithm. So 500 (log 2.7)
	/// gives 3, 100 gives exactly 2, and 0.05 (log -1.3) gives -2.
	/// </summary>
	internal static int GetMagnitude(double value)
	{
		double logarithm = Math.Log10(value);
		bool positive = true;
		if (logarithm < 0.0)
		{
			positive = false;
		}
		logarithm = Math.Abs(logarithm);
		int magnitude = Floor(logarithm);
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
	/// Moves the rectangle, without resizing it, into 0 to the renderer's
	/// __n5feceb86ffc86f38d952786c value horizontally and 0 to ContentHeight vertically. The right
	/// and bottom checks run last, so a rectangle wider than the area ends with negative X: width
	/// 600 against 500 gives X -100.
	/// </summary>
	internal static void ClampToBounds(PageRenderer2 renderer, ref RectangleF rectangle)
	{
		if (rectangle.X < 0f)
		{
			rectangle.X = 0f;
		}
		if (rectangle.Right > renderer.__n5feceb66ffc86f38d952786c())
		{
			rectangle.X = renderer.__n5feceb66ffc86f38d952786c() - rectangle.Width;
		}
		if (rectangle.Y < 0f)
		{
			rectangle.Y = 0f;
		}
		if (rectangle.Bottom > renderer.ContentHeight())
		{
			rectangle.Y = renderer.ContentHeight() - rectangle.Height;
		}
	}

	/// <summary>
	/// Deletes null entries from the caller's own list, then unboxes the rest to PointF; any other
	/// entry type throws InvalidCastException.
	/// </summary>
	internal static PointF[] ToPointArray(ArrayList list)
	{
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
			points[index] = (PointF)list[index];
		}
		return points;
	}

	/// <summary>
	/// Sums the same-sign values of the earlier series at pointIndex into end, then clips the
	/// current segment to maximum (for start &gt;= 0) or minimum (for start &lt; 0). Returns false
	/// with start 0 when nothing is visible. Otherwise end is the segment's far edge and start its
	/// clipped length. Earlier values 30 and 40 with start 50 and maximum 100 give end 70; 120
	/// exceeds 100, so start becomes 30 and end 100.
	/// </summary>
	internal static bool ClipStackedRange(ref double start, out double end, IList series, int seriesIndex, int pointIndex, double maximum, double minimum)
	{
		end = 0.0;
		if (start >= 0.0)
		{
			// A positive segment cannot show when maximum is zero or below, and a zero segment
			// only when maximum is below zero.
			if ((start > 0.0 && maximum <= 0.0) || (start == 0.0 && maximum < 0.0))
			{
				start = 0.0;
				end = 0.0;
				return false;
			}
			for (int index = 0; index < seriesIndex; index++)
			{
				DataPoint point = ((DataSeries2)series[index]).aehh().fxb(pointIndex);
				if (point == null)
				{
					continue;
				}
				double value = point.__n8527a891e224136950ff32ca();
				if (value >= 0.0)
				{
					// The negated comparison also treats a NaN sum as out of range; end stops at
					// the limit and the segment is hidden.
					if (!(end + value <= maximum))
					{
						end = maximum;
						start = 0.0;
						return false;
					}
					end = end + value;
				}
			}
			if (!(start + end <= maximum))
			{
				start = maximum - end;
				end = maximum;
				return true;
			}
			end = end + start;
			return true;
		}
		// Negative segments mirror the positive branch against minimum, summing only negative
		// earlier values.
		if (start < 0.0 && minimum >= 0.0)
		{
			start = 0.0;
			end = 0.0;
			return false;
		}
		for (int index = 0; index < seriesIndex; index++)
		{
			DataPoint point = ((DataSeries2)series[index]).aehh().fxb(pointIndex);
			if (point == null)
			{
				continue;
			}
			double value = point.__n8527a891e224136950ff32ca();
			if (value < 0.0)
			{
				if (!(end + value >= minimum))
				{
					end = minimum;
					start = 0.0;
					return false;
				}
				end = end + value;
			}
		}
		if (!(start + end >= minimum))
		{
			start = minimum - end;
			end = minimum;
			return true;
		}
		end = end + start;
		return true;
	}

	/// <summary>
	/// Skips null points, so values 5 and -3 plus a missing point sum to 8; an empty list gives 0.
	/// </summary>
	internal static double SumAbsoluteValues(IList series, int pointIndex)
	{
		double sum = 0.0;
		for (int index = 0; index < series.Count; index++)
		{
			DataPoint point = ((DataSeries2)series[index]).aehh().fxb(pointIndex);
			if (point == null)
			{
				continue;
			}
			double value = point.__n8527a891e224136950ff32ca();
			sum += Math.Abs(value);
		}
		return sum;
	}

	/// <summary>
	/// Scales both axis limits by a percentage before clipping, so maximum 200 with scale 50
	/// becomes 100.
	/// </summary>
	internal static bool ClipStackedRange(ref double start, out double end, IList series, int seriesIndex, int pointIndex, AxisScale3 axis, double scale)
	{
		double maximum = axis.Maximum() * scale / 100.0;
		double minimum = axis.Minimum() * scale / 100.0;
		return ClipStackedRange(ref start, out end, series, seriesIndex, pointIndex, maximum, minimum);
	}

	/// <summary>
	/// Starts at 250 and subtracts how far the renderer's extent exceeds 480 (or 288 for
	/// ContentHeight), as a percentage of that base, with a floor of 100. An extent of 720 is 50%
	/// over 480 and gives 200; 1440 gives 50, which is raised to 100.
	/// </summary>
	internal static float GetScalePercent(PageRenderer2 renderer, bool byWidth)
	{
		SizeF size = new SizeF(480f, 288f);
		float percent = 250f;
		if (byWidth)
		{
			if (renderer.__n5feceb66ffc86f38d952786c() > size.Width)
			{
				percent -= (renderer.__n5feceb66ffc86f38d952786c() - size.Width) / size.Width * 100f;
			}
		}
		else
		{
			if (renderer.ContentHeight() > size.Height)
			{
				percent -= (renderer.ContentHeight() - size.Height) / size.Height * 100f;
			}
		}
		if (percent < 100f)
		{
			percent = 100f;
		}
		return percent;
	}

	/// <summary>
	/// Shrinks the longer side to match the shorter and centres it with integer halving, so 100 by
	/// 60 at X 0 becomes 60 by 60 at X 20.
	/// </summary>
	internal static void MakeSquare(ref Rectangle rectangle)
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
	/// Treats zero or negative width or height as empty, unlike Rectangle.IsEmpty, which requires
	/// every field to be zero.
	/// </summary>
	internal static bool IsEmpty(Rectangle rectangle)
	{
		if (rectangle.Width > 0 && rectangle.Height > 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only the sizes are clamped; X and Y are left unchanged.
	/// </summary>
	internal static void ClampSize(ref Rectangle rectangle)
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

	internal static Size CopySize(Size size)
	{
		return new Size(size.Width, size.Height);
	}

	internal static SizeF CopySizeF(SizeF size)
	{
		return new SizeF(size.Width, size.Height);
	}

	internal static RectangleF CopyRectangleF(RectangleF rectangle)
	{
		return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	internal static Rectangle CopyRectangle(Rectangle rectangle)
	{
		return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// Values past about the last day of year 9999 as an OLE Automation date return
	/// DateTime.MaxValue rather than letting DateTime.FromOADate throw. The 1904 system is shifted
	/// by 1462 days onto the 1900 count. Serials below 60 get one extra day because the 1900 system
	/// counts a leap day at serial 60 that OLE dates lack, so serial 1 becomes OLE day 2.
	/// </summary>
	internal static DateTime FromOADate(double value, bool date1904)
	{
		if (value > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (date1904)
		{
			value += 1462.0;
		}
		if (value < 60.0)
		{
			value++;
		}
		return DateTime.FromOADate(value);
	}

	/// <summary>
	/// In the 1904 system, returns the days since the constructed 1904 base, or -1 for earlier
	/// dates. In the 1900 system, dates after the constructed 1900,3,1 count from the standard OLE
	/// base, and others count from a base one day later, which reproduces the leap-day offset below
	/// serial 60. It returns -1 beyond the constructed maximum or before the base.
	/// </summary>
	internal static double ToOADate(DateTime date, bool date1904)
	{
		if (date1904)
		{
			TimeSpan span = date - new DateTime(1904, 1, 1);
			double days = span.TotalDays;
			if (days < 0.0)
			{
				return -1.0;
			}
			return days;
		}
		TimeSpan difference = date - new DateTime(1900, 3, 1);
		DateTime origin;
		if (difference.TotalDays > 0.0)
		{
			origin = new DateTime(1899, 12, 30);
		}
		else
		{
			origin = new DateTime(1899, 12, 31);
		}
		DateTime maximum = new DateTime(9999, 12, 31, 23, 59, 59, 999);
		difference = maximum - date;
		if (difference.TotalDays < 0.0)
		{
			return -1.0;
		}
		difference = date - origin;
		if (difference.TotalDays < 0.0)
		{
			return -1.0;
		}
		double result = difference.TotalDays;
		// That exact day has a zero difference, so it takes the later base; adding one gives it
		// the serial the standard base would give.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			result++;
		}
		return result;
	}

	/// <summary>
	/// Returns defaultValue for empty text or for text that does not match 1 to 9 digits followed
	/// by optional dot-and-digits groups; value must not be null because ToString is called first.
	/// </summary>
	internal static int ToInt(object value, int defaultValue)
	{
		string text = value.ToString();
		Regex pattern = new Regex("^[0-9]{1,9}([.]{0,1}[0-9]+)*$");
		if (text == "")
		{
			return defaultValue;
		}
		if (!pattern.IsMatch(text))
		{
			return defaultValue;
		}
		return int.Parse(text);
	}

	/// <summary>
	/// Returns value.ToString() unchanged when it contains an exponent, is at most 10 characters
	/// long, or has more than one digit before the separator.
	/// </summary>
	internal static string FormatNumber(double value)
	{
		string text = value.ToString();
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		if (text.IndexOf("E") >= 0)
		{
			return text;
		}
		if (text.Length <= 10)
		{
			return text;
		}
		if (text[1] != separator)
		{
			return text;
		}
		if (text.IndexOf("E") <= 2)
		{
			return text;
		}
		int index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		char digit = text[index + 7];
		if (Convert.ToInt32(digit.ToString()) < 5)
		{
			return text.Substring(0, index);
		}
		return text.Substring(0, index + 6) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
	}

	/// <summary>
	/// If the Font constructor throws, for example because the family lacks the requested style, a
	/// second, unguarded attempt uses the style from ImageUtil.GetFont.
	/// </summary>
	internal static Font CreateFont(string name, float size, FontStyle style)
	{
		Font font;
		try
		{
			font = new Font(name, size, style);
		}
		catch
		{
			TextMetrics metrics = ImageUtil.GetFont(name, style);
			font = new Font(name, size, metrics.Style());
		}
		return font;
	}

	/// <summary>
	/// Rebuilds the font from name, size and style through CreateFont, so other Font properties
	/// such as its unit are not carried over, and the fallback may change the style.
	/// </summary>
	internal static Font CopyFont(Font font)
	{
		return CreateFont(font.Name, font.Size, font.Style);
	}
}
