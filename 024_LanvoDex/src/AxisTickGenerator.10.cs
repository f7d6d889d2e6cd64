/*
 * Builds the numeric tick array for a chart axis. InitializeRange takes the minimum, maximum and
 * step from the axis scaling and major unit, or from the first and last incoming ticks.
 * GenerateTicks then snaps that range to step multiples and emits evenly spaced ticks. If the
 * labels do not fit, it retries with coarser steps. The range and step live in fields, so
 * InitializeRange must run at the start of each GenerateTicks call.
 */
using LanvoDex.Exporting.XPS.Schema;
using System;
internal class AxisTickGenerator : AxisBase
{
	private bool minimumFixed;

	private bool maximumFixed;

	private bool stepFixed;

	private double minimum;

	private double maximum;

	private double step;

	private double dataMaximum;

	internal AxisTickGenerator(ChartAxis axis)
		: base(axis)
	{
	}

	protected override AxisTick[] GenerateTicks(AxisTick[] ticks)
	{
		InitializeRange(ticks);
		AxisTick[] result = null;
		// After the first attempt, rounding is always tight, so the range already snapped on an
		// earlier pass gains no further quarter-step margin.
		for (int attempt = 0; attempt < 4; attempt++)
		{
			bool tight = attempt != 0 || Axis.IsTightFit();
			minimum = minimumFixed ? minimum : RoundDownToStep(minimum, step, tight);
			maximum = maximumFixed ? maximum : RoundUpToStep(maximum, step, tight);
			// With a tight fit and positive data no larger than one step, the axis ends exactly at
			// one step.
			if (!maximumFixed && Axis.IsTightFit() && dataMaximum > 0.0 && dataMaximum <= step)
			{
				maximum = step;
			}
			// For example, minimum 0, maximum 10 and step 2 give 5 + 1 = 6 ticks.
			int count = (int)Math.Round(Math.Abs(maximum - minimum) / step) + 1;
			result = new AxisTick[count];
			// Each tick value is rounded to the step's decimal places to drop floating-point
			// drift, so 0.1 * 3 becomes 0.3.
			int decimals = GetDecimalPlaces(step);
			for (int i = 0; i < count; i++)
			{
				result[i] = new DateSeriesPoint(i, Math.Round(minimum + step * i, decimals), Axis.GetNumberFormat(), Axis.GetSourceLinked());
			}
			if (maximum > result[result.Length - 1].GetValue())
			{
				SetMaximum((float)maximum);
			}
			if (minimum < result[0].GetValue())
			{
				SetMinimum((float)minimum);
			}
			// A fixed step, a discrete axis or labels that fit ends the loop. Otherwise the step
			// grows and the range is snapped again.
			if (stepFixed || Axis.IsDiscrete() || Axis.CanFitLabels(result))
			{
				return result;
			}
			step = NextStep(step);
		}
		// After four attempts, the last array is returned even if its labels still do not fit.
		return result;
	}

	private void InitializeRange(AxisTick[] ticks)
	{
		minimumFixed = !double.IsNaN(Axis.GetScaling().GetMinimum());
		maximumFixed = !double.IsNaN(Axis.GetScaling().GetMaximum());
		stepFixed = !double.IsNaN(Axis.GetMajorUnit());
		minimum = minimumFixed ? Axis.GetScaling().GetMinimum() : ticks[0].GetValue();
		maximum = maximumFixed ? Axis.GetScaling().GetMaximum() : ticks[ticks.Length - 1].GetValue();
		dataMaximum = maximum;
		if (Axis.IsPercent() && AngleConverter.AreEqual(maximum, 1.0))
		{
			maximumFixed = true;
		}
		// Positive data spread beyond 1.2 times its minimum starts at zero. For example, 10..50
		// becomes 0..50, while 10..11 keeps its minimum.
		if (!minimumFixed && minimum > 0.0 && maximum > minimum * 1.2)
		{
			minimum = 0.0;
			minimumFixed = true;
		}
		if (!maximumFixed && maximum < 0.0 && minimum < maximum * 1.2)
		{
			maximum = 0.0;
			maximumFixed = true;
		}
		// A single-valued range is widened by pinning the nearer end to zero. If both ends are
		// then zero, the range becomes 0..1.
		if (AngleConverter.AreEqual(minimum, maximum))
		{
			if (minimum >= 0.0)
			{
				minimum = 0.0;
				minimumFixed = true;
			}
			else
			{
				maximum = 0.0;
				maximumFixed = true;
			}
		}
		if (AngleConverter.IsZero(maximum) && AngleConverter.IsZero(minimum))
		{
			maximum = 1.0;
			maximumFixed = true;
			minimumFixed = true;
		}
		step = stepFixed ? ((float)Axis.GetMajorUnit()) : CalculateStep(minimum, maximum, maximumFixed || (Axis.IsTightFit() && !Axis.IsDiscrete()));
	}

	private static int GetDecimalPlaces(double value)
	{
		if (value == Math.Floor(value))
		{
			return 0;
		}
		// The step goes through float into decimal, and the scaled value is multiplied by ten
		// until it is whole. For example, 0.25 gives 2.
		decimal scaled = new decimal((float)value);
		int decimals = 0;
		while (scaled != decimal.Truncate(scaled))
		{
			scaled *= 10m;
			decimals++;
		}
		return decimals;
	}

	/// <summary>
	/// For example, value 47 with step 10 starts at 30 and then climbs while below 49.5 (the
	/// non-tight margin), giving 50. A value of 48 gives 60.
	/// </summary>
	private static double RoundUpToStep(double value, double stepSize, bool tight)
	{
		int quotient = (int)(value / stepSize);
		double result = stepSize * quotient;
		if (value % stepSize > 0.0)
		{
			result += (value < 0.0) ? stepSize : (-stepSize);
		}
		double margin = tight ? 0.0 : (stepSize * 0.25);
		while (result < value + margin)
		{
			result += stepSize;
		}
		return result;
	}

	private static double RoundDownToStep(double value, double stepSize, bool tight)
	{
		int quotient = (int)(value / stepSize);
		double result = stepSize * quotient;
		if (value % stepSize > 0.0)
		{
			result += (value > 0.0) ? stepSize : (-stepSize);
		}
		double margin = tight ? 0.0 : (stepSize * 0.25);
		while (result > value - margin)
		{
			result -= stepSize;
		}
		// A zero value stays at zero instead of dropping one step below it.
		if (AngleConverter.IsZero(value))
		{
			return value;
		}
		return result;
	}

	private static double NextStep(double stepSize)
	{
		// Moves to the next step in the 1, 2, 5 sequence of each decade. For example, 0.5 has
		// leading digit 5 and becomes 1.0.
		int exponent = (int)Math.Floor(Math.Log10(stepSize));
		double magnitude = Math.Pow(10.0, (double)exponent);
		int leadingDigit = (int)(stepSize / magnitude);
		if (leadingDigit == 1)
		{
			return 2.0 * magnitude;
		}
		if (leadingDigit == 2)
		{
			return 5.0 * magnitude;
		}
		return 10.0 * magnitude;
	}

	private static double CalculateStep(double min, double max, bool tight)
	{
		double range = Math.Abs(max - min);
		int exponent = (int)Math.Log10(range);
		// For a range below 1, the truncated logarithm is lowered. For example, range 0.5 gives
		// exponent -1, magnitude 0.1 and normalized value 5.
		if (range * Math.Pow(10.0, (double)exponent) < 1.0)
		{
			exponent--;
		}
		double magnitude = Math.Pow(10.0, (double)exponent);
		double normalized = range / magnitude;
		// For example, range 50 has normalized value 5. A tight fit returns 5, and otherwise the
		// 4..10 band returns 10.
		if (tight && (AngleConverter.AreEqual(normalized, 1.0) || AngleConverter.AreEqual(normalized, 2.0) || AngleConverter.AreEqual(normalized, 5.0)))
		{
			return range / 10.0;
		}
		if (normalized >= 1.0 && normalized < 2.0)
		{
			return 2.0 * (magnitude / 10.0);
		}
		if (normalized >= 2.0 && normalized < 4.0)
		{
			return 5.0 * (magnitude / 10.0);
		}
		if (normalized >= 4.0 && normalized < 10.0)
		{
			return 10.0 * (magnitude / 10.0);
		}
		return range / 10.0;
	}
}
