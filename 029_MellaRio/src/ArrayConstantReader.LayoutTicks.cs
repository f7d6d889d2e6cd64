/*
 * Lays out the major ticks of a linear chart axis by rebuilding the axis's `values` list. The
 * public `LayoutTicks` handles a few special cases first: all-zero data, percent-stacked series,
 * and which end of the axis is anchored. It then hands the current step to the private recursive
 * `LayoutTicks`. That method compares label size with tick spacing and may adjust the step before
 * calling `BuildTickSequence`. When ticks remain, the public method writes the outer ticks and the
 * step back to the axis.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct ArrayConstantReader
{
	internal static void LayoutTicks(LogarithmicAxis axis, double maximum, double minimum, PatternKind2 seriesKind, float length, bool isEnabled, ChartSeries2 series, bool autoMaximum, bool autoMinimum, bool autoMajorUnit)
	{
		PagePreview owner = axis.Owner2();
		ArrayList ticks = axis.values;
		// Logarithmic axes and axes with at most two ticks are left untouched.
		if (axis.Scaling() == Alignment6.Logarithmic)
		{
			return;
		}
		if (ticks.Count <= 2)
		{
			return;
		}

		double tickMaximum = maximum;
		double tickMinimum = minimum;
		// When the data is all zero, the range is forced to 0..1 with both ends fixed, so the
		// later code does not work on an empty span.
		if (maximum == minimum && maximum == 0d)
		{
			axis.Offset(1d);
			maximum = 1d;
			tickMaximum = 1d;
			axis.BottomMargin(0d);
			autoMaximum = false;
			autoMinimum = false;
		}

		// Every adjustment below needs automatic major units, so a fixed step ends the layout
		// here.
		if (!isEnabled || !autoMajorUnit)
		{
			return;
		}

		bool isPercent = seriesKind == PatternKind2.ColumnPercentStacked
			|| seriesKind == PatternKind2.BarPercentStacked
			|| owner.ViewModeValue() == PatternKind2.LinePercentStacked
			|| owner.ViewModeValue() == PatternKind2.AreaPercentStacked;

		// A percent axis that reached exactly 100 or -100 is pinned there, so the outer tick does
		// not go beyond it.
		if (isPercent)
		{
			if (maximum == 100d && autoMaximum)
			{
				axis.Offset(100d);
			}
			if (minimum == -100d && autoMinimum)
			{
				axis.BottomMargin(-100d);
			}
		}

		// The code picks which end the sequence grows from. With both ends automatic, mode 3
		// builds outward from zero. A zero last tick gives 2 and a zero first tick gives 1, and
		// the first-tick test runs last, so it wins. With only the minimum automatic the mode
		// stays 1. Any other pair gives 2.
		int signMode = 1;
		double lastValue = (double)axis.values[axis.values.Count - 1];
		double firstValue = (double)axis.values[0];
		if (autoMaximum && autoMinimum)
		{
			signMode = 3;
			if (lastValue == 0d)
			{
				signMode = 2;
			}
			if (firstValue == 0d)
			{
				signMode = 1;
			}
		}
		else if (autoMaximum || !autoMinimum)
		{
			signMode = 2;
		}

		// `TopMargin()` supplies the starting step, which the recursive call may replace.
		double step = axis.TopMargin();
		LayoutTicks(ref step, axis, series, length, signMode, lastValue, firstValue, tickMaximum, tickMinimum, autoMaximum, autoMinimum, isPercent);

		if (ticks.Count < 2)
		{
			return;
		}
		// The list runs from the first tick to the last, and its two ends become the axis bounds
		// written back here.
		axis.Offset((double)ticks[0]);
		axis.BottomMargin((double)ticks[ticks.Count - 1]);
		axis.Interval(step);
		// In draft quality, the minor step is one fifth of the major step.
		if (axis.DraftQuality())
		{
			axis.Step(axis.TopMargin() / 5d);
		}
	}

	private static void LayoutTicks(ref double step, LogarithmicAxis axis, ChartSeries2 series, float length, int signMode, double lowValue, double highValue, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool isPercent)
	{
		PagePreview owner = axis.Owner2();
		ArrayList ticks = axis.values;
		if (axis.Scaling() == Alignment6.Logarithmic)
		{
			return;
		}
		if (ticks.Count <= 2)
		{
			return;
		}

		// The spacing is the axis length divided by the number of gaps between ticks. For example,
		// length 300 with 4 ticks gives 100, and a label size of 10 gives a ratio of 10.
		float labelSize = axis.Painter().GetPointSize();
		float spacing = length / (axis.values.Count - 1);

		// When the spacing is more than nine label sizes, the step is reduced. If the span then
		// exceeds eleven steps, the code only normalizes the step and keeps the current ticks.
		if (spacing / labelSize > 9f && (IsOperandEnd(owner) || !autoMaximum || !autoMinimum))
		{
			ReduceToRange(ref step);
			if ((double)ticks[0] - (double)ticks[ticks.Count - 1] > 11d * step)
			{
				NormalizeMagnitude(ref step);
				return;
			}
			BuildTickSequence(axis, signMode, step, lowValue, highValue, ticks, maximum, minimum, autoMaximum, autoMinimum, isPercent);
			return;
		}

		// When labels are crowded (ratio under 3), the step is normalized and the ticks rebuilt.
		// The method then calls itself again, because the rebuilt list changes the spacing.
		// Recursion stops once the ratio is at least 3 or two or fewer ticks remain.
		if (spacing / labelSize < 3f)
		{
			NormalizeMagnitude(ref step);
			BuildTickSequence(axis, signMode, step, lowValue, highValue, ticks, maximum, minimum, autoMaximum, autoMinimum, isPercent);
			LayoutTicks(ref step, axis, series, length, signMode, lowValue, highValue, maximum, minimum, autoMaximum, autoMinimum, isPercent);
		}
	}

	private static float MeasureLabelWidth(LogarithmicAxis axis, ChartSeries2 series, float length)
	{
		PatternKind2 seriesKind = series.LastToken();
		PagePreview owner = axis.Owner2();
		ItemTextFormat textFormat = axis.Painter();
		LayoutNode labelNode = series.Points().GetSample(0);
		string numberFormat = labelNode != null ? labelNode.GetSubtitleText() : "";
		bool linkedToSource = labelNode != null ? labelNode.GetIsEnabled() : false;
		bool useNumberFormat = false;
		if (textFormat.IsAutoText && labelNode != null)
		{
			useNumberFormat = true;
		}

		// The large starting value ensures that the first measured label width replaces it, so the
		// loop returns the narrowest label.
		float minimumWidth = 2.1474836e+09f;
		for (int index = 0; index < axis.values.Count; index++)
		{
			double value = (double)axis.values[index];
			// Percent-stacked values are divided by 100 before formatting.
			if (seriesKind == PatternKind2.ColumnPercentStacked || seriesKind == PatternKind2.BarPercentStacked)
			{
				value /= 100d;
				numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
			}
			// Each value is scaled by a power of ten taken from `axis.Cursor().Status`.
			value *= Math.Pow(10d, (int)axis.Cursor().Status);

			string text;
			if (useNumberFormat)
			{
				text = CellTextRenderer.FormatValue(owner.RendererHost(), value, numberFormat, linkedToSource);
			}
			else
			{
				text = LabelRenderer.FormatAxisValue(axis, value);
			}

			Size available = new Size(axis.Owner2().Width(), axis.Owner2().Height());
			Size textSize = RotatedTextHelper.MeasureRotatedSize(axis.Owner2().Canvas, text, textFormat.Depth(), textFormat.Font(), available, PatternKind.Center, PatternKind.Center);
			if (textSize.Width < minimumWidth)
			{
				minimumWidth = textSize.Width;
			}
		}
		return minimumWidth;
	}

	private static void BuildTickSequence(LogarithmicAxis axis, int signMode, double step, double lowValue, double highValue, ArrayList ticks, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool isPercent)
	{
		PagePreview owner = axis.Owner2();
		IsOperandEnd(axis.Owner2());
		Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		// The tick list is rebuilt from scratch in every mode.
		ticks.Clear();

		// Mode 1 walks down from `highValue`, allowing one step past `lowValue`. Each value is
		// rounded to the step's significant digits. When the minimum is fixed, values below
		// `BottomMargin()` are clamped to it.
		if (signMode == 1)
		{
			double value = highValue;
			int digits = RenderHelpers.CountSignificantDigits(step);
			while (value >= lowValue || lowValue - value < step)
			{
				value = RenderHelpers.RoundToDigits(value, digits);
				if (!autoMinimum && value < axis.BottomMargin())
				{
					ticks.Add(axis.BottomMargin());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}

			// If the last tick overshoots `minimum` by more than a step, the code tests one step
			// back. It removes the last tick when `minimum` covers no more than the threshold
			// ratio of that reduced span. If it does not overshoot but the ratio exceeds the
			// threshold, one more tick is appended. A zero last tick is never touched.
			if (autoMinimum)
			{
				double last = 2.147483647e+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (minimum - last > step && last != 0d)
				{
					last += step;
					if ((minimum - highValue) / (last - highValue) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((minimum - highValue) / (last - highValue) > 0.9523809523809523 && last != 0d)
				{
					ticks.Add(RenderHelpers.RoundToDigits(last - step, digits));
				}
			}
		}
		else if (signMode == 2)
		{
			// Mode 2 mirrors mode 1, walking up from `lowValue` and clamping to `LeftMargin()`. It
			// then reverses the list so that it descends.
			double value = lowValue;
			int digits = RenderHelpers.CountSignificantDigits(step);
			while (value <= highValue || value < highValue + step)
			{
				value = RenderHelpers.RoundToDigits(value, digits);
				if (!autoMaximum && value > axis.LeftMargin())
				{
					ticks.Add(axis.LeftMargin());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}

			if (autoMaximum)
			{
				double last = -2.147483648e+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - maximum > step && last != 0d)
				{
					last -= step;
					if ((maximum - lowValue) / (last - lowValue) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((maximum - lowValue) / (last - lowValue) > 0.9523809523809523 && last != 0d)
				{
					ticks.Add(RenderHelpers.RoundToDigits(last + step, digits));
				}
			}
			ticks.Reverse();
		}
		else
		{
			// Mode 3 builds the positive ticks up from zero and trims the top end. After the list
			// is reversed, negative ticks from `-step` downward are appended. The result descends
			// with zero in the interior.
			double value = 0d;
			int digits = RenderHelpers.CountSignificantDigits(step);
			while (value <= highValue || value - highValue < step)
			{
				value = RenderHelpers.RoundToDigits(value, digits);
				ticks.Add(value);
				value += step;
			}

			if (autoMaximum)
			{
				double last = -2.147483648e+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (last - maximum > step)
				{
					last -= step;
					if ((maximum - minimum) / (last - minimum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((maximum - minimum) / (last - minimum) > 0.9523809523809523)
				{
					ticks.Add(RenderHelpers.RoundToDigits(last + step, digits));
				}
			}
			ticks.Reverse();

			value = 0d - step;
			while (value >= lowValue || lowValue - value < step)
			{
				value = RenderHelpers.RoundToDigits(value, digits);
				ticks.Add(value);
				value -= step;
			}

			if (autoMinimum)
			{
				double last = 2.147483647e+09;
				if (ticks.Count > 0)
				{
					last = (double)ticks[ticks.Count - 1];
				}
				if (minimum - last > step)
				{
					last += step;
					if ((minimum - maximum) / (last - maximum) <= 0.9523809523809523)
					{
						ticks.RemoveAt(ticks.Count - 1);
					}
				}
				else if ((minimum - maximum) / (last - maximum) > 0.9523809523809523)
				{
					ticks.Add(RenderHelpers.RoundToDigits(last - step, digits));
				}
			}
		}

		if (ticks.Count < 2)
		{
			return;
		}

		// For percent axes or when `IsOperandEnd` holds, an outer tick at least one step past the
		// data is dropped. This happens only at an automatic end, when more than three ticks
		// remain and the tick is not zero.
		if ((isPercent || IsOperandEnd(owner))
			&& (double)ticks[0] >= maximum + step
			&& (double)ticks[0] != 0d
			&& autoMaximum
			&& ticks.Count > 3)
		{
			ticks.RemoveAt(0);
		}

		if ((isPercent || IsOperandEnd(owner))
			&& (double)ticks[ticks.Count - 1] <= minimum - step
			&& (double)ticks[ticks.Count - 1] != 0d
			&& autoMinimum
			&& ticks.Count > 3)
		{
			ticks.RemoveAt(ticks.Count - 1);
		}
	}
}
