/*
 * Computes the tick values for a chart axis and the space their labels need. BuildTickSequence
 * steps from a bound, or outward from zero, in fixed steps and clamps to fixed axis limits. It may
 * add or drop an edge tick depending on how close the data comes, and leaves the highest tick
 * first. MeasureTextWidth formats each entry of axis.TickValues, measures the longest label and
 * multiplies by the number of gaps. SplitMantissaExponent and ComputeNiceSteps snap a magnitude to
 * a value built from its first two digits and return a matching step.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Fills values with ticks, highest first. Mode 1 steps down from upperBound and mode 2 steps
	/// up from lowerBound. Any other mode steps up from zero, then down from minus one step. Each
	/// loop may add one tick past its bound, and adjustTop or adjustBottom then decides whether
	/// that tick stays.
	/// </summary>
	private static void BuildTickSequence(AxisRange axis, int mode, double step, double lowerBound, double upperBound, ArrayList values, double dataMaximum, double dataMinimum, bool adjustTop, bool adjustBottom, bool alwaysTrim)
	{
		SheetPreview preview = axis.GetPreview();
		IsDelimiterToken(axis.GetPreview());
		Convert.ToChar(global::System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		values.Clear();
		if (mode == 1)
		{
			double current = upperBound;
			// Each tick is rounded to the step's significant digits, so error built up by repeated
			// subtraction does not reach the labels.
			int decimals = DrawingUtils.CountSignificantDigits(step);
			while (current >= lowerBound || DrawingUtils.SubtractWithPrecision(lowerBound, current) < step || (lowerBound == step && current > 0.0))
			{
				current = DrawingUtils.RoundToSignificantDigits(current, decimals);
				// When the axis minimum is fixed, a tick below it is replaced by the minimum
				// itself.
				if (!axis.IsMinimumAuto() && current < axis.GetMinimum())
				{
					values.Add(axis.GetMinimum());
				}
				else
				{
					values.Add(current);
				}
				current -= step;
			}
			// If the bottom tick lies more than a step below dataMinimum, it is removed when the
			// data covers no more than 0.9523809523809523 of the span down to the tick above. If
			// the data comes closer than that ratio, one more tick is added below. The 2147483647
			// start only matters for an empty list.
			if (adjustBottom)
			{
				double last = 2147483647.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (DrawingUtils.SubtractWithPrecision(dataMinimum, last) > step && last != 0.0)
				{
					last += step;
					if ((dataMinimum - upperBound) / (last - upperBound) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMinimum - upperBound) / (last - upperBound) > 0.9523809523809523 && last != 0.0)
				{
					values.Add(DrawingUtils.RoundToSignificantDigits(last - step, decimals));
				}
			}
		}
		else if (mode == 2)
		{
			double current = lowerBound;
			int decimals = DrawingUtils.CountSignificantDigits(step);
			// Example: lowerBound 0, upperBound 10 and step 2 give 0, 2, ..., 10. At 12 both 12 <=
			// 10 and 12 < 12 fail, so the loop stops.
			while (current <= upperBound || current < upperBound + step || (current == step && upperBound > 0.0))
			{
				current = DrawingUtils.RoundToSignificantDigits(current, decimals);
				if (!axis.IsMaximumAuto() && current > axis.GetMaximum())
				{
					values.Add(axis.GetMaximum());
				}
				else
				{
					values.Add(current);
				}
				current += step;
			}
			// Example: with ticks 0 to 10 and dataMaximum 9.8, the gap of 0.2 is under a step and
			// 9.8 / 10 = 0.98 is above the threshold, so 12 is appended.
			if (adjustTop)
			{
				double last = -2147483648.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				if (DrawingUtils.SubtractWithPrecision(last, dataMaximum) > step && last != 0.0)
				{
					last -= step;
					if ((dataMaximum - lowerBound) / (last - lowerBound) <= 0.9523809523809523)
					{
						values.RemoveAt(values.Count - 1);
					}
				}
				else if ((dataMaximum - lowerBound) / (last - lowerBound) > 0.9523809523809523 && last != 0.0)
				{
					values.Add(DrawingUtils.RoundToSignificantDigits(last + step, decimals));
				}
			}
			// Reversing puts the highest tick first, the same order mode 1 produces.
			values.Reverse();
		}
		else
		{
			// The ticks are built outward from zero: the positive run first, then the negative
			// run.
			double current = 0.0;
			int decimals = DrawingUtils.CountSignificantDigits(step);
			while (current <= upperBound || DrawingUtils.SubtractWithPrecision(current, upperBound) < step || (current == step && upperBound > 0.0))
			{
				current = DrawingUtils.RoundToSignificantDigits(current, decimals);
				if (!axis.IsMaximumAuto() && current > axis.GetMaximum())
				{
					values.Add(axis.GetMaximum());
				}
				else
				{
					values.Add(current);
				}
				current += step;
			}
			if (adjustTop)
			{
				double last = -2147483648.0;
				if (values.Count > 0)
				{
					last = (double)values[values.Count - 1];
				}
				// Here plain subtraction is used, and the ratios are taken against dataMinimum or
				// dataMaximum rather than the bounds.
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
					values.Add(DrawingUtils.RoundToSignificantDigits(last + step, decimals));
				}
			}
			// After reversing, the positive run ends at zero, so the negative ticks appended next
			// keep the descending order.
			values.Reverse();
			// Starting at minus one step keeps zero from being added twice.
			current = 0.0 - step;
			while (current >= lowerBound || DrawingUtils.SubtractWithPrecision(lowerBound, current) < step || (lowerBound == step && current > 0.0))
			{
				current = DrawingUtils.RoundToSignificantDigits(current, decimals);
				if (!axis.IsMinimumAuto() && current < axis.GetMinimum())
				{
					values.Add(axis.GetMinimum());
				}
				else
				{
					values.Add(current);
				}
				current -= step;
			}
			if (adjustBottom)
			{
				double last = 2147483647.0;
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
					values.Add(DrawingUtils.RoundToSignificantDigits(last - step, decimals));
				}
			}
		}
		// With fewer than two ticks there is nothing to trim.
		if (values.Count < 2)
		{
			return;
		}
		// The top tick is dropped when it sits a whole step or more above dataMaximum and is not
		// zero. At least two ticks always remain. In the example above, 12 >= 9.8 + 2, so the 12
		// added earlier is removed here.
		if (alwaysTrim || IsDelimiterToken(preview))
		{
			if ((double)values[0] >= dataMaximum + step && (double)values[0] != 0.0 && adjustTop && values.Count >= 3)
			{
				values.RemoveAt(0);
			}
		}
		// The same rule applies to the bottom tick against dataMinimum. The count is checked again
		// after the top trim.
		if (alwaysTrim || IsDelimiterToken(preview))
		{
			double last = (double)values[values.Count - 1];
			if (last <= DrawingUtils.SubtractWithPrecision(dataMinimum, step) && last != 0.0 && adjustBottom && values.Count >= 3)
			{
				values.RemoveAt(values.Count - 1);
			}
		}
	}

	/// <summary>
	/// Returns the label extent along the axis: the longest formatted tick label, measured with the
	/// label font and rotation, times the number of gaps. Returns 0 when labels are hidden.
	/// </summary>
	internal static int MeasureTextWidth(Canvas context, AxisRange axis, bool horizontal, DataPoint point, Rectangle bounds)
	{
		if (axis.GetLabelAlignment() == Alignment.None)
		{
			return 0;
		}
		TokenKind kind = point.GetKind();
		SheetPreview preview = axis.GetPreview();
		CellMetrics metrics = axis.GetLabelMetrics();
		DrawingElement element = point.GetElements().GetAt(0);
		string text = element.GetNumberFormat();
		bool thousandsSeparator = element.IsSeparatorShown();
		bool flag = false;
		// Labels linked to the source use the first element's number format and separator setting.
		// Other labels use the axis formatter.
		if (metrics.IsLinkedToSource() && element != null)
		{
			flag = true;
		}
		string text2 = "";
		for (int num = 0; num < axis.TickValues.Count; num++)
		{
			double value = (double)axis.TickValues[num];
			// For 100% stacked kinds the value is divided by 100, and a fixed format string
			// replaces the element's format.
			if (kind == TokenKind.ColumnStacked100 || kind == TokenKind.BarStacked100)
			{
				value /= 100.0;
				text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("䝶屸", 13);
			}
			// The value is scaled by ten to the display-unit exponent before formatting.
			value *= System.Math.Pow(10.0, (double)(int)axis.GetDisplayUnit().GetUnit());
			string text3;
			if (flag)
			{
				text3 = LabelRenderer.FormatNumber(preview.PrintSetup(), value, text, thousandsSeparator);
			}
			else
			{
				text3 = NumberFormatter5.Format(axis, value);
			}
			// The longest label is chosen by character count, not by measured width.
			if (text3.Length > text2.Length)
			{
				text2 = text3;
			}
		}
		Size available = new Size(bounds.Width, bounds.Height);
		Size textSize = TextMeasurer.MeasureText(axis.GetPreview().GetGraphics(), text2, metrics.GetRotation(), metrics.GetFont(), available, TextAlignment.Center, TextAlignment.Center);
		float extent = 0f;
		// Example: 6 ticks with labels 30 pixels wide give 5 gaps and 150. Adding 0.5 rounds to
		// the nearest pixel.
		int gaps = axis.TickValues.Count - 1;
		if (horizontal)
		{
			extent = textSize.Width * gaps;
		}
		else
		{
			extent = textSize.Height * gaps;
		}
		return (int)(extent + 0.5);
	}

	/// <summary>
	/// Runs ComputeNiceSteps on the magnitude of value and restores the sign on both outputs; zero
	/// gives 0 and 0. Values of 1 or less are first multiplied by ten to
	/// CountSignificantDigits(value), and the results are divided back.
	/// </summary>
	private static void SplitMantissaExponent(double value, out double lower, out double upper)
	{
		bool flag = true;
		if (value < 0.0)
		{
			flag = false;
		}
		value = System.Math.Abs(value);
		lower = 0.0;
		upper = 0.0;
		if (value > 1.0)
		{
			ComputeNiceSteps(value, out lower, out upper);
		}
		else
		{
			if (value == 0.0)
			{
				return;
			}
			int num = DrawingUtils.CountSignificantDigits(value);
			double scaled = value * System.Math.Pow(10.0, (double)num);
			ComputeNiceSteps(scaled, out lower, out upper);
			lower = lower / System.Math.Pow(10.0, (double)num);
			upper = upper / System.Math.Pow(10.0, (double)num);
		}
		if (!flag)
		{
			lower = -lower;
			upper = -upper;
		}
	}

	/// <summary>
	/// Reads the first two digits of the value's text, skipping the decimal separator, and snaps
	/// them to a two-digit upper with lower as the matching step. Both are then scaled by ten to
	/// the power of the integer digit count minus 2.
	/// </summary>
	private static void ComputeNiceSteps(double value, out double lower, out double upper)
	{
		char decimalSeparator = Convert.ToChar(global::System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		value = System.Math.Abs(value);
		lower = 1.0;
		upper = 1.0;
		string text = value.ToString();
		string exponentPart = "";
		// When the text has the exponent marker, only the mantissa is processed, and the exponent
		// suffix is reattached at the end.
		if (text.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("⭭", 4)) > 0)
		{
			string[] array = text.Split(new char[]
			{
				'E'
			});
			text = array[0];
			exponentPart = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("⭭", 4) + array[1];
		}
		int firstDigit = int.Parse(text[0].ToString());
		int secondDigit = 0;
		if (text.Length > 1)
		{
			if (text[1] == decimalSeparator)
			{
				secondDigit = int.Parse(text[2].ToString());
			}
			else
			{
				secondDigit = int.Parse(text[1].ToString());
			}
		}
		// When the first digit is 1, the second digit moves to the next even number above it and
		// the step is 2, so 13 becomes 14 and 14 becomes 16.
		if (firstDigit == 1)
		{
			int half = secondDigit / 2;
			half++;
			secondDigit = half * 2;
			lower = 2.0;
		}
		else if (firstDigit >= 5)
		{
			firstDigit++;
			lower = 10.0;
			secondDigit = 0;
		}
		else
		{
			// When the first digit is 2 to 4, the step is 5. A second digit of 0 or 5 becomes 5
			// (30 to 35); any other moves to the next leading digit (32 to 40).
			if (secondDigit % 5 <= 0)
			{
				secondDigit = 5;
			}
			else
			{
				firstDigit++;
				secondDigit = 0;
			}
			lower = 5.0;
		}
		// digits counts the integer digits. For 347, upper is 40 × 10 = 400 and lower is 5 × 10 =
		// 50. For 1.3, upper is 14 × 0.1 = 1.4 and lower is 2 × 0.1 = 0.2.
		int digits = text.Length;
		int separatorIndex = text.IndexOf(decimalSeparator, 0);
		if (separatorIndex > 0)
		{
			digits = separatorIndex;
		}
		lower = lower * System.Math.Pow(10.0, (double)(digits - 2));
		upper = (firstDigit * 10 + secondDigit) * System.Math.Pow(10.0, (double)(digits - 2));
		if (exponentPart != "")
		{
			// Appending the saved exponent text and parsing it back restores the value's
			// magnitude.
			lower = Convert.ToDouble(lower.ToString() + exponentPart);
			upper = Convert.ToDouble(upper.ToString() + exponentPart);
		}
	}
}
