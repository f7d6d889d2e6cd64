internal partial struct LayoutEngine
{

/// <summary>
/// Returns early, changing nothing, when the alignment is Justify or alfz has two or fewer entries.
/// An all-zero range instead passes 1 and 0 to the two range methods and clears both has-flags.
/// After that, only autoScale plus applyTicks go on. The mode says where the rebuilt series starts:
/// 1 from the top value going down, 2 from the bottom value going up, 3 from zero both ways.
/// RefineTickValues rewrites alfz and the step, and this method then writes the new ends and step
/// back to the axis.
/// </summary>
internal static void BuildTickValues(AxisRange axis, double maximum, double minimum, TokenKind kind, float length, bool autoScale, DataPoint point, bool hasMaximum, bool hasMinimum, bool applyTicks)
{
	SheetPreview preview;
	System.Collections.ArrayList values;
	bool specialKind;
	int mode;
	double lastValue;
	double firstValue;
	double tickStep;
	preview = axis.algu();
	values = axis.alfz;
	if (axis.__n6f4b6612125fb3a0daecd279() == Alignment.Justify)
	{
		return;
	}
	if (values.Count <= 2)
	{
		return;
	}
	if (maximum == minimum && maximum == 0)
	{
		axis.__n6b86b273ff34fce19d6b804e(1d);
		maximum = 1;
		axis.__nef2d127de37b942baad06145(0d);
		hasMaximum = false;
		hasMinimum = false;
	}
	if (!autoScale || !applyTicks)
	{
		return;
	}
	specialKind = false;
	// Text2Columns and ParseA kinds, or a Percent or Fraction view, enable the ±100 snapping below
	// and the end trimming at the end of AdjustTickSeries.
	if (kind == TokenKind.Text2Columns || kind == TokenKind.ParseA || preview.ViewMode() == TokenKind.Percent || preview.ViewMode() == TokenKind.Fraction)
	{
		specialKind = true;
	}
	if (specialKind)
	{
		if (maximum == 100 && hasMaximum)
		{
			axis.__n6b86b273ff34fce19d6b804e(100d);
		}
		if (minimum == -100 && hasMinimum)
		{
			axis.__nef2d127de37b942baad06145(-100d);
		}
	}
	// alfz is held highest first, so index 0 is the top tick and the last index the bottom tick.
	lastValue = (double)axis.alfz[axis.alfz.Count - 1];
	firstValue = (double)axis.alfz[0];
	// With both bounds fixed, a zero end wins over mode 3: a zero top gives mode 1 even when the
	// bottom is also zero.
	if (hasMaximum && hasMinimum)
	{
		mode = 3;
		if (lastValue == 0)
		{
			mode = 2;
		}
		if (firstValue == 0)
		{
			mode = 1;
		}
	}
	else if (hasMinimum)
	{
		mode = 1;
	}
	else
	{
		mode = 2;
	}
	tickStep = axis.__n8527a891e224136950ff32ca();
	RefineTickValues(ref tickStep, axis, point, length, mode, lastValue, firstValue, maximum, minimum, hasMaximum, hasMinimum, specialKind);
	// AdjustTickSeries may leave fewer than two ticks; then the axis keeps its old ends and step.
	if (values.Count < 2)
	{
		return;
	}
	axis.__n6b86b273ff34fce19d6b804e((double)values[0]);
	axis.__nef2d127de37b942baad06145((double)values[values.Count - 1]);
	axis.__ne7f6c011776e8db7cd330b54(tickStep);
	// When this flag is set, algt gets a fifth of the stored step, e.g. step 10 gives 2.
	if (axis.__n624b60c58c9d8bfb6ff1886c())
	{
		axis.algt(axis.__n8527a891e224136950ff32ca() / 5d);
	}
}

/// <summary>
/// Changes step through ref, so BuildTickValues stores whatever the last call left.
/// </summary>
private static void RefineTickValues(ref double step, AxisRange axis, DataPoint point, float length, int mode, double lastValue, double firstValue, double maximum, double minimum, bool hasMaximum, bool hasMinimum, bool specialKind)
{
	SheetPreview preview;
	System.Collections.ArrayList values;
	float scale;
	float density;
	preview = axis.algu();
	values = axis.alfz;
	if (axis.__n6f4b6612125fb3a0daecd279() == Alignment.Justify)
	{
		return;
	}
	if (values.Count <= 2)
	{
		return;
	}
	scale = axis.__ne7f6c011776e8db7cd330b54().afyy();
	// Screen length per gap between ticks, e.g. length 300 with 6 ticks gives 60.
	density = length / (axis.alfz.Count - 1);
	// Wide gaps are handled only when the token test passes or a bound is free.
	if (density / scale > 9f && (IsDelimiterToken(preview) || !hasMaximum || !hasMinimum))
	{
		NormalizeUpward(ref step);
		// If the new step would give more than eleven steps over the current span, the step is
		// changed back and the series is left as it was.
		if ((double)values[0] - (double)values[values.Count - 1] > 11d * step)
		{
			NormalizeDownward(ref step);
			return;
		}
		AdjustTickSeries(axis, mode, step, lastValue, firstValue, values, maximum, minimum, hasMaximum, hasMinimum, specialKind);
		return;
	}
	// Crowded gaps: the step changes, the series is rebuilt, and the method calls itself on the
	// new count. This repeats until the ratio reaches 3 or two or fewer ticks remain.
	if (density / scale < 3f)
	{
		NormalizeDownward(ref step);
		AdjustTickSeries(axis, mode, step, lastValue, firstValue, values, maximum, minimum, hasMaximum, hasMinimum, specialKind);
		RefineTickValues(ref step, axis, point, length, mode, lastValue, firstValue, maximum, minimum, hasMaximum, hasMinimum, specialKind);
	}
}

private static float MeasureLabelWidth(AxisRange axis, DataPoint point, float length)
{
	TokenKind kind;
	SheetPreview preview;
	CellMetrics metrics;
	DrawingElement element;
	string format;
	bool flag;
	bool useRenderer;
	float narrowest;
	int index;
	double value;
	string text;
	System.Drawing.Size bounds;
	System.Drawing.Size measured;
	kind = point.alcz();
	preview = axis.algu();
	metrics = axis.__ne7f6c011776e8db7cd330b54();
	element = point.alco().afzb(0);
	format = element.__n4523540f1504cd17100c4835();
	flag = element.__n4ec9599fc203d176a301536c();
	useRenderer = false;
	if (metrics.__n4e07408562bedb8b60ce05c1() && element != null)
	{
		useRenderer = true;
	}
	// Starts at int.MaxValue as a float, so an empty tick list returns that value.
	narrowest = 2147483647;
	for (index = 0; index < axis.alfz.Count; index++)
	{
		value = (double)axis.alfz[index];
		// For these kinds a value of 250 is divided down to 2.5 before formatting, and a fixed
		// format replaces the element's.
		if (kind == TokenKind.Text2Columns || kind == TokenKind.ParseA)
		{
			value /= 100;
			format = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6);
		}
		// The exponent is cut to an int, so a value of 2.7 scales by 10 squared.
		value *= System.Math.Pow(10d, (int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
		if (useRenderer)
		{
			text = LabelRenderer.xpu(preview.PrintSetup(), value, format, flag);
		}
		else
		{
			text = NumberFormatter5.aaqp(axis, value);
		}
		bounds = new System.Drawing.Size(axis.algu().__n5feceb66ffc86f38d952786c(), axis.algu().Height());
		// Each label is measured within the preview's size, centred both ways; the smallest width
		// found is kept.
		measured = TextMeasurer.akzp(axis.algu().__nd59eced1ded07f84c145592f(), text, metrics.__nef2d127de37b942baad06145(), metrics.__n19581e27de7ced00ff1ce50b(), bounds, TextAlignment.Center, TextAlignment.Center);
		if (measured.Width < narrowest)
		{
			narrowest = measured.Width;
		}
	}
	return narrowest;
}

/// <summary>
/// Clears values and rebuilds it highest first, with every tick rounded to the digit count of step.
/// </summary>
private static void AdjustTickSeries(AxisRange axis, int mode, double step, double lastValue, double firstValue, System.Collections.ArrayList values, double maximum, double minimum, bool hasMaximum, bool hasMinimum, bool specialKind)
{
	SheetPreview preview;
	double current;
	double edge;
	int digits;
	preview = axis.algu();
	IsDelimiterToken(axis.algu());
	System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
	values.Clear();
	if (mode == 1)
	{
		current = firstValue;
		digits = DrawingUtils.CountSignificantDigits(step);
		// Stops at the first tick one full step below lastValue. Example: first 10, last −2, step
		// 5 gives 10, 5, 0, −5, since −5 is still within one step of −2.
		while (current >= lastValue || lastValue - current < step)
		{
			current = DrawingUtils.RoundToSignificantDigits(current, digits);
			// With a free minimum, a tick below __nf5ca38f748a1d6eaf726b8a4 is replaced by that
			// value.
			if (!hasMinimum && current < axis.__nf5ca38f748a1d6eaf726b8a4())
			{
				values.Add(axis.__nf5ca38f748a1d6eaf726b8a4());
			}
			else
			{
				values.Add(current);
			}
			current -= step;
		}
		if (hasMinimum)
		{
			// If no tick was added, edge stays int.MaxValue and the tests below use it.
			edge = int.MaxValue;
			if (values.Count > 0)
			{
				edge = (double)values[values.Count - 1];
			}
			// A bottom tick more than a step past minimum is dropped when the fixed ratio test
			// fails. A bottom tick close to minimum gets one more tick below it when the ratio
			// exceeds the threshold.
			if (minimum - edge > step && edge != 0)
			{
				edge += step;
				if ((minimum - firstValue) / (edge - firstValue) <= 0.95238095238095233)
				{
					values.RemoveAt(values.Count - 1);
				}
			}
			else if ((minimum - firstValue) / (edge - firstValue) > 0.95238095238095233 && edge != 0)
			{
				values.Add(DrawingUtils.RoundToSignificantDigits(edge - step, digits));
			}
		}
	}
	else if (mode == 2)
	{
		current = lastValue;
		digits = DrawingUtils.CountSignificantDigits(step);
		// Mirror of mode 1: builds upward from lastValue, clamps to __nb17ef6d19c7a5b1ee83b907c
		// when the maximum is free, and then reverses the list to keep it highest first.
		while (current <= firstValue || current < firstValue + step)
		{
			current = DrawingUtils.RoundToSignificantDigits(current, digits);
			if (!hasMaximum && current > axis.__nb17ef6d19c7a5b1ee83b907c())
			{
				values.Add(axis.__nb17ef6d19c7a5b1ee83b907c());
			}
			else
			{
				values.Add(current);
			}
			current += step;
		}
		if (hasMaximum)
		{
			edge = int.MinValue;
			if (values.Count > 0)
			{
				edge = (double)values[values.Count - 1];
			}
			if (edge - maximum > step && edge != 0)
			{
				edge -= step;
				if ((maximum - lastValue) / (edge - lastValue) <= 0.95238095238095233)
				{
					values.RemoveAt(values.Count - 1);
				}
			}
			else if ((maximum - lastValue) / (edge - lastValue) > 0.95238095238095233 && edge != 0)
			{
				values.Add(DrawingUtils.RoundToSignificantDigits(edge + step, digits));
			}
		}
		values.Reverse();
	}
	else
	{
		// Mode 3 builds upward from zero and reverses that part. It then adds ticks from −step
		// downward, so zero appears once and the order stays descending. Unlike modes 1 and 2, its
		// trimming has no edge != 0 guard.
		current = 0;
		digits = DrawingUtils.CountSignificantDigits(step);
		while (current <= firstValue || current - firstValue < step)
		{
			current = DrawingUtils.RoundToSignificantDigits(current, digits);
			values.Add(current);
			current += step;
		}
		if (hasMaximum)
		{
			edge = int.MinValue;
			if (values.Count > 0)
			{
				edge = (double)values[values.Count - 1];
			}
			if (edge - maximum > step)
			{
				edge -= step;
				if ((maximum - minimum) / (edge - minimum) <= 0.95238095238095233)
				{
					values.RemoveAt(values.Count - 1);
				}
			}
			else if ((maximum - minimum) / (edge - minimum) > 0.95238095238095233)
			{
				values.Add(DrawingUtils.RoundToSignificantDigits(edge + step, digits));
			}
		}
		values.Reverse();
		current = 0 - step;
		while (current >= lastValue || lastValue - current < step)
		{
			current = DrawingUtils.RoundToSignificantDigits(current, digits);
			values.Add(current);
			current -= step;
		}
		if (hasMinimum)
		{
			edge = int.MaxValue;
			if (values.Count > 0)
			{
				edge = (double)values[values.Count - 1];
			}
			if (minimum - edge > step)
			{
				edge += step;
				if ((minimum - maximum) / (edge - maximum) <= 0.95238095238095233)
				{
					values.RemoveAt(values.Count - 1);
				}
			}
			else if ((minimum - maximum) / (edge - maximum) > 0.95238095238095233)
			{
				values.Add(DrawingUtils.RoundToSignificantDigits(edge - step, digits));
			}
		}
	}
	if (values.Count < 2)
	{
		return;
	}
	// The top and bottom ticks are each dropped only if they are nonzero, lie a full step past a
	// fixed bound, and more than three ticks remain.
	if (specialKind || IsDelimiterToken(preview))
	{
		if ((double)values[0] >= maximum + step && (double)values[0] != 0 && hasMaximum && values.Count > 3)
		{
			values.RemoveAt(0);
		}
	}
	if (specialKind || IsDelimiterToken(preview))
	{
		if ((double)values[values.Count - 1] <= minimum - step && (double)values[values.Count - 1] != 0 && hasMinimum && values.Count > 3)
		{
			values.RemoveAt(values.Count - 1);
		}
	}
}
}
