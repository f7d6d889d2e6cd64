/// <summary>
/// Builds the numeric tick values for a chart axis. InitializeRange derives a minimum, a maximum
/// and a step from the chart's fixed scaling values or from the first and last points. The main
/// override then snaps each free end to a multiple of the step and creates one value per step. It
/// makes up to four passes: if the ticks don't fit the layout and the step isn't fixed, NextStep
/// widens the step and the next pass re-rounds. The fields carry state from InitializeRange into
/// every pass, so it must run first.
/// </summary>
internal class AxisTickGenerator : ChartAxis
{
	private bool minimumFixed;

	private bool maximumFixed;

	private bool stepFixed;

	private double minimum;

	private double maximum;

	private double step;

	private double dataMaximum;

	internal AxisTickGenerator(ChartAxis2 axis)
		: base(axis)
	{
	}

	protected override DataPoint[] __n5feceb66ffc86f38d952786c(DataPoint[] points)
	{
		InitializeRange(points);
		DataPoint[] result = null;
		for (int attempt = 0; attempt < 4; attempt++)
		{
			// Only the first pass on a chart without HasNoFill rounds loosely, leaving a
			// quarter-step margin past the data; later passes round exactly.
			bool exact = attempt != 0 || chart.HasNoFill();
			minimum = (minimumFixed ? minimum : RoundDown(minimum, step, exact));
			maximum = (maximumFixed ? maximum : RoundUp(maximum, step, exact));
			// A positive data maximum that is no larger than one step makes the top tick exactly
			// one step.
			if (!maximumFixed && chart.HasNoFill() && dataMaximum > 0.0 && dataMaximum <= step)
			{
				maximum = step;
			}
			// For example, a minimum of 0, a maximum of 100 and a step of 20 give 100/20 + 1 = 6
			// ticks.
			int count = (int)System.Math.Round(System.Math.Abs(maximum - minimum) / step) + 1;
			result = new DataPoint[count];
			// Each tick is rounded to the step's decimal places so that repeated float addition
			// doesn't leave long fractions.
			int decimals = GetDecimals(step);
			for (int i = 0; i < count; i++)
			{
				result[i] = new ChartNumericValue(i, System.Math.Round(minimum + step * i, decimals), chart.GetTitleText(), chart.GetScale());
			}
			if (maximum > result[result.Length - 1].wbs())
			{
				SetMaximum((float)maximum);
			}
			if (minimum < result[0].wbs())
			{
				SetMinimum((float)minimum);
			}
			// If no condition holds, the step grows and the loop re-rounds from the current
			// bounds; after four passes the last result is returned even if it doesn't fit.
			if (stepFixed || chart.IsSuppressed() || chart.FitsInLayout(result))
			{
				return result;
			}
			step = NextStep(step);
		}
		return result;
	}

	private void InitializeRange(DataPoint[] points)
	{
		minimumFixed = !double.IsNaN(chart.Scaling().agwg());
		maximumFixed = !double.IsNaN(chart.Scaling().agwh());
		stepFixed = !double.IsNaN(chart.MajorUnit());
		minimum = (minimumFixed ? chart.Scaling().agwg() : points[0].wbs());
		maximum = (maximumFixed ? chart.Scaling().agwh() : points[points.Length - 1].wbs());
		dataMaximum = maximum;
		if (chart.IsCrossed() && MathHelper2.aiza(maximum, 1.0))
		{
			maximumFixed = true;
		}
		// A positive range is anchored at zero when the maximum is more than 20% above the
		// minimum: 10..15 becomes 0..15 because 15 > 12, while 10..11 stays.
		if (!minimumFixed && minimum > 0.0 && maximum > minimum * 1.2)
		{
			minimum = 0.0;
			minimumFixed = true;
		}
		// This mirrors the positive case for all-negative data and pins the top of the range at
		// zero.
		if (!maximumFixed && maximum < 0.0 && minimum < maximum * 1.2)
		{
			maximum = 0.0;
			maximumFixed = true;
		}
		if (MathHelper2.aiza(minimum, maximum))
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
		if (MathHelper2.aiza(maximum) && MathHelper2.aiza(minimum))
		{
			maximum = 1.0;
			maximumFixed = true;
			minimumFixed = true;
		}
		// A fixed MajorUnit is narrowed to float precision before it becomes the step.
		step = (stepFixed ? (float)chart.MajorUnit() : ChooseStep(minimum, maximum, maximumFixed || (chart.HasNoFill() && !chart.IsSuppressed())));
	}

	private static int GetDecimals(double value)
	{
		if (value == System.Math.Floor(value))
		{
			return 0;
		}
		// Converting through float keeps at most 7 significant digits, so 0.1 counts 1 decimal and
		// 0.25 counts 2.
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
	/// For value 23 and unit 10 the first guess drops to 10, and the loop climbs to 30. With a 2.5
	/// margin, 28 climbs past 30.5 to 40; an exact multiple such as 20 stays 20 when exact.
	/// </summary>
	private static double RoundUp(double value, double unit, bool exact)
	{
		int count = (int)(value / unit);
		double result = unit * (double)count;
		if (value % unit > 0.0)
		{
			result += ((value < 0.0) ? unit : (0.0 - unit));
		}
		double margin = (exact ? 0.0 : (unit * 0.25));
		while (result < value + margin)
		{
			result += unit;
		}
		return result;
	}

	/// <summary>
	/// For value 23 and unit 10 the first guess rises to 30, and the loop descends to 20; with a
	/// 2.5 margin, 21 descends below 18.5 to 10. The input is kept when aiza(value) holds.
	/// </summary>
	private static double RoundDown(double value, double unit, bool exact)
	{
		int count = (int)(value / unit);
		double result = unit * (double)count;
		if (value % unit > 0.0)
		{
			result += ((value > 0.0) ? unit : (0.0 - unit));
		}
		double margin = (exact ? 0.0 : (unit * 0.25));
		while (result > value - margin)
		{
			result -= unit;
		}
		return MathHelper2.aiza(value) ? value : result;
	}

	/// <summary>
	/// Steps through a 1-2-5 sequence by leading digit: 10 gives 20, 20 gives 50, and 50 gives 100.
	/// </summary>
	private static double NextStep(double value)
	{
		int exponent = (int)System.Math.Floor(System.Math.Log10(value));
		double magnitude = System.Math.Pow(10.0, exponent);
		int leading = (int)(value / magnitude);
		if (leading == 1)
		{
			return 2.0 * magnitude;
		}
		if (leading == 2)
		{
			return 5.0 * magnitude;
		}
		return 10.0 * magnitude;
	}

	/// <summary>
	/// For a range of 100, the magnitude is 100 and the ratio is 1: exact gives 10, otherwise 20.
	/// For 35, the magnitude is 10 and the ratio is 3.5, which gives 5. For 0.5, the exponent drops
	/// to -1 and the ratio is 5, which gives 0.1.
	/// </summary>
	private static double ChooseStep(double from, double to, bool exact)
	{
		double range = System.Math.Abs(to - from);
		int exponent = (int)System.Math.Log10(range);
		if (range * System.Math.Pow(10.0, exponent) < 1.0)
		{
			exponent--;
		}
		double magnitude = System.Math.Pow(10.0, exponent);
		double ratio = range / magnitude;
		if (exact && (MathHelper2.aiza(ratio, 1.0) || MathHelper2.aiza(ratio, 2.0) || MathHelper2.aiza(ratio, 5.0)))
		{
			return range / 10.0;
		}
		if (ratio >= 1.0 && ratio < 2.0)
		{
			return 2.0 * (magnitude / 10.0);
		}
		if (ratio >= 2.0 && ratio < 4.0)
		{
			return 5.0 * (magnitude / 10.0);
		}
		if (ratio >= 4.0 && ratio < 10.0)
		{
			return 10.0 * (magnitude / 10.0);
		}
		return range / 10.0;
	}
}
