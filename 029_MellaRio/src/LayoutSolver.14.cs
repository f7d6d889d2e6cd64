/*
 * Builds the descending list of tick values for a value axis, measures how much room the tick
 * labels need, and turns a magnitude into a rounded step and bound. CollectAxisTicks clears the
 * caller's ArrayList and fills it by stepping from the maximum, from the minimum, or outward from
 * zero. It then adds or drops ticks at the ends by comparing them with the data range.
 * MeasureLabelWidth formats every tick held in the scale's aowv list and sizes the longest text.
 * ToScientificParts brings a value into range for ParseScaleBounds and scales the result back.
 * These methods are static and keep no state between calls.
 */
using System;
using System.Collections;
using System.Globalization;

#region LayoutSolver
/// <summary>
/// Computes tick values, label extents and rounded bounds for value axes.
/// </summary>
internal partial struct LayoutSolver
{
	#region Methods

	/// <summary>
	/// Fills the values list with the tick values of the axis, from the largest to the smallest.
	/// </summary>
	private static void CollectAxisTicks(AxisScale3 scale, int direction, double step,
		double minimum, double maximum, ArrayList values, double dataMaximum,
		double dataMinimum, bool trimTop, bool trimBottom, bool alwaysTrim)
	{
		// Read once here and used only by the final trimming checks after the walk.
		PageRenderer2 textFormat = scale.Renderer();

		values.Clear();

		// Direction 1 steps downward, so ticks are appended largest first and need no reversal,
		// unlike direction 2 and the zero-based walk.
		if (direction == 1)
		{
			// Walks down from the maximum.
			double value = maximum;
			// One precision from the step is applied to every tick through acfm, so all values are
			// processed the same way.
			int precision = GeometryHelper2.acfq(step);

			while (value >= minimum
				|| GeometryHelper2.acfr(minimum, value) < step
				|| (minimum == step && value > 0)
				|| minimum == value)
			{
				value = GeometryHelper2.acfm(value, precision);
				// When the scale flag is off, a tick below the scale's own Minimum is replaced by
				// that Minimum instead of being added as is.
				if (!scale.__n670671cd97404156226e5079() && value < scale.Minimum())
				{
					values.Add(scale.Minimum());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}

			// If the walk produced nothing, last keeps int.MaxValue and is treated like any other
			// value below. When last lies more than a step past dataMinimum, the ratio is
			// recomputed one step back and the tick is removed if that ratio is at or below the
			// threshold. Otherwise a ratio above the threshold appends one more tick beyond it.
			if (trimBottom)
			{
				double last = int.MaxValue;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}

				if (GeometryHelper2.acfr(dataMinimum, last) > step && last != 0)
				{
					last += step;
					if ((dataMinimum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - maximum) / (last - maximum) > 0.9523809523809523 && last != 0)
				{
					values.Add(GeometryHelper2.acfm(last - step, precision));
				}
			}
		}
		else if (direction == 2)
		{
			// Walks up from the minimum.
			double value = minimum;
			int precision = GeometryHelper2.acfq(step);

			while (value <= maximum
				|| value < maximum + step
				|| (value == step && maximum > 0)
				|| value == maximum)
			{
				value = GeometryHelper2.acfm(value, precision);
				if (!scale.__n59e19706d51d39f66711c265() && value > scale.Maximum())
				{
					values.Add(scale.Maximum());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}

			// Mirrors the bottom trim on the largest tick, which is still last because the list is
			// reversed only afterwards.
			if (trimTop)
			{
				double last = int.MinValue;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}

				if (GeometryHelper2.acfr(last, dataMaximum) > step && last != 0)
				{
					last -= step;
					if ((dataMaximum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - minimum) / (last - minimum) > 0.9523809523809523 && last != 0)
				{
					values.Add(GeometryHelper2.acfm(last + step, precision));
				}
			}

			// Restores largest-first order to match the other directions.
			values.Reverse();
		}
		else
		{
			// Walks up from zero, then down from zero.
			double value = 0;
			int precision = GeometryHelper2.acfq(step);

			while (value <= maximum
				|| GeometryHelper2.acfr(value, maximum) < step
				|| (value == step && maximum > 0)
				|| value == maximum)
			{
				value = GeometryHelper2.acfm(value, precision);
				if (!scale.__n59e19706d51d39f66711c265() && value > scale.Maximum())
				{
					values.Add(scale.Maximum());
				}
				else
				{
					values.Add(value);
				}
				value += step;
			}

			// Example with step 10 and ticks 0..40, dataMinimum 0: if dataMaximum is 39, then 40 -
			// 39 is not more than 10, and 39/40 = 0.975 is above the threshold, so 50 is added. If
			// dataMaximum is 35, then 35/40 = 0.875 and nothing changes.
			if (trimTop)
			{
				double last = int.MinValue;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}

				if (last - dataMaximum > step)
				{
					last -= step;
					if ((dataMaximum - dataMinimum) / (last - dataMinimum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - dataMinimum) / (last - dataMinimum) > 0.9523809523809523)
				{
					values.Add(GeometryHelper2.acfm(last + step, precision));
				}
			}

			// The non-negative ticks become largest-first, so the negative walk below can append
			// smaller values after them.
			values.Reverse();

			// Starts one step below zero so zero is not listed twice.
			value = 0 - step;
			while (value >= minimum
				|| GeometryHelper2.acfr(minimum, value) < step
				|| (minimum == step && value > 0)
				|| minimum == value)
			{
				value = GeometryHelper2.acfm(value, precision);
				if (!scale.__n670671cd97404156226e5079() && value < scale.Minimum())
				{
					values.Add(scale.Minimum());
				}
				else
				{
					values.Add(value);
				}
				value -= step;
			}

			if (trimBottom)
			{
				double last = int.MaxValue;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}

				if (dataMinimum - last > step)
				{
					last += step;
					if ((dataMinimum - dataMaximum) / (last - dataMaximum) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - dataMaximum) / (last - dataMaximum) > 0.9523809523809523)
				{
					values.Add(GeometryHelper2.acfm(last - step, precision));
				}
			}
		}

		// The end trims below apply only when there are at least two ticks.
		if (values.Count < 2)
		{
			return;
		}

		// Drops a superfluous first tick.
		if (alwaysTrim || IsNumericToken(textFormat))
		{
			double first = (double)values[0];
			// Requiring three ticks means each removal leaves at least two.
			if (first >= dataMaximum + step && first != 0 && trimTop && values.Count >= 3)
			{
				values.RemoveAt(0);
			}
		}

		// Drops a superfluous last tick.
		if (alwaysTrim || IsNumericToken(textFormat))
		{
			double last = (double)values[values.Count - 1];
			if (last <= GeometryHelper2.acfr(dataMinimum, step) && last != 0 && trimBottom && values.Count >= 3)
			{
				values.RemoveAt(values.Count - 1);
			}
		}
	}

	/// <summary>
	/// Returns the space taken by the labels of the axis, measured on the widest label.
	/// </summary>
	internal static int MeasureLabelWidth(Canvas context, AxisScale3 scale, bool horizontal, DataSeries2 series, System.Drawing.Rectangle bounds)
	{
		// An axis with no orientation shows no labels and takes no room.
		if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.None)
		{
			return 0;
		}

		TokenKind5 tfAlign = series.aeht();
		PageRenderer2 textFormat = scale.Renderer();
		LabelStyle displayOptions = scale.__ne7f6c011776e8db7cd330b54();

		DataPoint featureData = series.aehh().fxb(0);
		string format = featureData.__n4523540f1504cd17100c4835();
		bool useSeparator = featureData.__n4ec9599fc203d176a301536c();
		bool foundSpr = false;

		// The first data point's format and separator setting are used only when this display
		// option is set. Otherwise each value goes through AxisGridPainter.FormatCellValue.
		if (displayOptions.__n4e07408562bedb8b60ce05c1() && featureData != null)
		{
			foundSpr = true;
		}

		string longestText = "";

		for (int i = 0; i < scale.aowv.Count; i++)
		{
			double objectValue = (double)scale.aowv[i];
			// Stacked percent values are divided by 100 and get their own format string before
			// formatting.
			if (tfAlign == TokenKind5.StackedPercent || tfAlign == TokenKind5.StackedPercentBar)
			{
				objectValue /= 100;
				format = RecordTableEnumerator.b("", 17);
			}

			objectValue *= Math.Pow(10, (int)scale.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());

			string textResult;
			if (foundSpr)
			{
				textResult = CellTextRenderer.FormatValue(textFormat.PrintOptions(), (object)objectValue, format, useSeparator);
			}
			else
			{
				textResult = AxisGridPainter.FormatCellValue(scale, (object)objectValue);
			}

			// Longest is judged by character count, so only that one string is measured.
			if (textResult.Length > longestText.Length)
			{
				longestText = textResult;
			}
		}

		System.Drawing.Size showingRectangle = new System.Drawing.Size(bounds.Width, bounds.Height);
		System.Drawing.Size textObjSize = TextMeasurer2.aedy(scale.Renderer().__nd59eced1ded07f84c145592f(), longestText, displayOptions.__nef2d127de37b942baad06145(), displayOptions.__n19581e27de7ced00ff1ce50b(), showingRectangle, Alignment4.Center, Alignment4.Center);

		float total;
		// Example: five ticks with a measured label width of 12 on a horizontal axis give 12 * 4 =
		// 48.
		int gaps = scale.aowv.Count - 1;
		if (horizontal)
		{
			total = textObjSize.Width * gaps;
		}
		else
		{
			total = textObjSize.Height * gaps;
		}
		// Adding 0.5 before the int cast rounds a non-negative total to the nearest whole number.
		return (int)(total + 0.5);
	}

	/// <summary>
	/// Computes the rounded step and bound for a value of any magnitude and sign.
	/// </summary>
	private static void ToScientificParts(double value, out double step, out double bound)
	{
		bool positive = true;

		if (value < 0)
		{
			positive = false;
		}

		value = Math.Abs(value);
		step = 0;
		bound = 0;

		// Exactly 1.0 takes the second branch.
		if (value > 1.0)
		{
			ParseScaleBounds(value, out step, out bound);
		}
		else
		{
			// Zero leaves step and bound at 0.
			if (value == 0)
			{
				return;
			}

			int exponent = GeometryHelper2.acfq(value);
			// The value is multiplied by 10 to the acfq exponent before parsing, and both results
			// are divided by the same power afterwards.
			double mantissa = value * Math.Pow(10, exponent);
			ParseScaleBounds(mantissa, out step, out bound);
			step = step / Math.Pow(10, exponent);
			bound = bound / Math.Pow(10, exponent);
		}

		// The sign is restored on both results, so negative input gives a negative step and bound.
		if (!positive)
		{
			step = -step;
			bound = -bound;
		}
	}

	/// <summary>
	/// Rounds the leading digits of a positive value up to a tidy bound and picks the matching step.
	/// </summary>
	private static void ParseScaleBounds(double value, out double step, out double bound)
	{
		// value.ToString also uses the current culture, so this separator is the one the digit
		// scan will meet.
		char punto = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = Math.Abs(value);
		step = 1.0;
		bound = 1.0;

		string valorRedondo = value.ToString();
		string decimales = "";

		// For exponent notation, only the text before 'E' is scanned, and the exponent part is
		// appended back onto the results at the end.
		if (valorRedondo.IndexOf(RecordTableEnumerator.b("", 0)) > 0)
		{
			string[] parts = valorRedondo.Split('E');
			valorRedondo = parts[0];
			decimales = RecordTableEnumerator.b("", 0) + parts[1];
		}

		int leadingDigit = int.Parse(valorRedondo[0].ToString());
		int nextDigit = 0;

		if (valorRedondo.Length > 1)
		{
			// Skips the decimal separator so a value such as 7.3 reads 3 as its second digit.
			if (valorRedondo[1] == punto)
			{
				nextDigit = int.Parse(valorRedondo[2].ToString());
			}
			else
			{
				nextDigit = int.Parse(valorRedondo[1].ToString());
			}
		}

		// Example: 145 gives digits 1 and 4. The second digit becomes (4 / 2 + 1) * 2 = 6, with
		// step 2.
		if (leadingDigit == 1)
		{
			int temporal = nextDigit / 2;
			temporal = temporal + 1;
			nextDigit = temporal * 2;
			step = 2.0;
		}
		else if (leadingDigit >= 5)
		{
			leadingDigit++;
			step = 10.0;
			nextDigit = 0;
		}
		else
		{
			// Example: 37 gives 3 and 7. Since 7 % 5 is not zero, the bound rises to 40 with step
			// 5, while 25 stays at 25.
			if (nextDigit % 5 <= 0)
			{
				nextDigit = 5;
			}
			else
			{
				leadingDigit++;
				nextDigit = 0;
			}
			step = 5.0;
		}

		// sidePos counts the digits before the separator, which sets the power of ten for the
		// two-digit bound.
		int sidePos = valorRedondo.Length;
		int sidePos2 = valorRedondo.IndexOf(punto, 0);
		if (sidePos2 > 0)
		{
			sidePos = sidePos2;
		}

		step = step * Math.Pow(10, sidePos - 2);
		// Example: 145 has sidePos 3, giving step 2 * 10 = 20 and bound 16 * 10 = 160. For 7.3,
		// sidePos is 1, giving step 10 * 0.1 = 1 and bound 80 * 0.1 = 8.
		bound = ((leadingDigit * 10) + nextDigit) * Math.Pow(10, sidePos - 2);

		if (decimales == "")
		{
			return;
		}

		// The stored exponent text is appended to each result's string and parsed back into a
		// double.
		step = Convert.ToDouble(step.ToString() + decimales);
		bound = Convert.ToDouble(bound.ToString() + decimales);
	}
	#endregion
}
#endregion
