/*
 * Builds evenly spaced numeric axis labels. InitializeRange sets the minimum (aste), maximum
 * (astf) and step (astg), and flags which of them the axis settings pin. GenerateLabels then snaps
 * the unpinned ends to multiples of the step and builds the labels. If the labels are rejected,
 * NextStep widens the step and the build repeats, for at most four passes.
 */
using System;

internal partial class AxisTickGenerator : TickGeneratorBase
{
	internal AxisTickGenerator(Axis axis)
		: base(axis)
	{
	}
	protected override AxisLabel[] GenerateLabels(AxisLabel[] labels)
	{
		this.InitializeRange(labels);
		AxisLabel[] result = null;
		for (int attempt = 0; attempt < 4; attempt++)
		{
			// The first pass leaves a quarter-step margin beyond the data unless reb.uln() holds.
			// Later passes snap with no margin.
			bool tight = attempt != 0 || reb.uln();
			aste = astb ? aste : RoundDownToStep(aste, astg, tight);
			astf = astc ? astf : RoundUpToStep(astf, astg, tight);
			if (!astc && reb.uln() && asth > 0 && asth <= astg)
			{
				astf = astg;
			}
			int count = (int)Math.Round(Math.Abs(astf - aste) / astg) + 1;
			result = new AxisLabel[count];
			int decimals = GetDecimals(astg);
			for (int index = 0; index < count; index++)
			{
				// Rounding to the step's decimal count makes products such as 3 × 0.1 land on 0.3.
				result[index] = new ChartValue(index, Math.Round(aste + astg * index, decimals), reb.uls(), reb.ult());
			}
			if (astf > result[result.Length - 1].wfb())
			{
				this.rec((float)astf);
			}
			if (aste < result[0].wfb())
			{
				reh((float)aste);
			}
			// The search stops when the step is pinned (astd), reb.ulo() holds or reb.uko accepts
			// the labels. Otherwise the next pass grows the step and rounds again from the current
			// ends.
			if (astd || reb.ulo() || reb.uko(result))
			{
				break;
			}
			astg = NextStep(astg);
		}
		return result;
	}
	/// <summary>
	/// Each end comes from the axis settings when that setting is not NaN, and from the first or
	/// last label otherwise. asth keeps the unrounded maximum for GenerateLabels.
	/// </summary>
	private void InitializeRange(AxisLabel[] labels)
	{
		astb = !double.IsNaN(reb.uky().ahbw());
		astc = !double.IsNaN(reb.uky().ahbx());
		astd = !double.IsNaN(reb.ukt());
		aste = astb ? reb.uky().ahbw() : labels[0].wfb();
		astf = astc ? reb.uky().ahbx() : labels[labels.Length - 1].wfb();
		asth = astf;
		if (reb.ulm() && MathUtil.ajer(astf, 1))
		{
			astc = true;
		}
		// A positive range whose maximum exceeds 1.2 × minimum is anchored at zero, so 10..13
		// becomes 0..13 while 10..11 stays as it is.
		if (!astb)
		{
			if (aste > 0 && astf > aste * 1.2)
			{
				aste = 0;
				astb = true;
			}
		}
		if (!astc)
		{
			if (astf < 0 && aste < astf * 1.2)
			{
				astf = 0;
				astc = true;
			}
		}
		if (MathUtil.ajer(aste, astf))
		{
			if (aste >= 0)
			{
				aste = 0;
				astb = true;
			}
			else
			{
				astf = 0;
				astc = true;
			}
		}
		if (MathUtil.ajer(astf) && MathUtil.ajer(aste))
		{
			astf = 1;
			astc = true;
			astb = true;
		}
		astg = astd ? (float)reb.ukt() : CalculateStep(aste, astf, astc || reb.uln() && !reb.ulo());
	}
	private static int GetDecimals(double step)
	{
		if (step == Math.Floor(step))
		{
			return 0;
		}
		decimal scaled = new decimal((float)step);
		int decimals = 0;
		while (scaled != decimal.Truncate(scaled))
		{
			scaled *= 10m;
			decimals++;
		}
		return decimals;
	}
	/// <summary>
	/// 7.3 with step 1 truncates to 7 and drops to 6 because of the remainder. It then climbs past
	/// 7.3 + 0.25 to end at 8.
	/// </summary>
	private static double RoundUpToStep(double value, double step, bool tight)
	{
		int count = (int)(value / step);
		double result = step * count;
		if ((value % step) > 0)
		{
			result += value < 0 ? step : -step;
		}
		double margin = tight ? 0 : step * 0.25;
		while (result < value + margin)
		{
			result += step;
		}
		return result;
	}
	private static double RoundDownToStep(double value, double step, bool tight)
	{
		int count = (int)(value / step);
		double result = step * count;
		if ((value % step) > 0)
		{
			result += value > 0 ? step : -step;
		}
		double margin = tight ? 0 : step * 0.25;
		while (result > value - margin)
		{
			result -= step;
		}
		if (MathUtil.ajer(value))
		{
			return value;
		}
		return result;
	}
	/// <summary>
	/// Goes to the next step in the 1-2-5 sequence: 1→2, 2.5→5, 5→10, 0.5→1.
	/// </summary>
	private static double NextStep(double step)
	{
		double next = 0;
		int exponent = (int)Math.Floor(Math.Log10(step));
		double magnitude = Math.Pow(10, exponent);
		int leadingDigit = (int)(step / magnitude);
		if (leadingDigit == 1)
		{
			next = 2 * magnitude;
		}
		else
		{
			if (leadingDigit == 2)
			{
				next = 5 * magnitude;
			}
			else
			{
				next = 10 * magnitude;
			}
		}
		return next;
	}
	/// <summary>
	/// Maps the range's ratio to its power of ten as [1,2)→a fifth of that power, [2,4)→half and
	/// [4,10)→the power itself. For example 150 gives 20 and 7.3 gives 1.
	/// </summary>
	private static double CalculateStep(double minimum, double maximum, bool tight)
	{
		double step = 0;
		double range = Math.Abs(maximum - minimum);
		int exponent = (int)Math.Log10(range);
		if (range * Math.Pow(10, exponent) < 1)
		{
			exponent--;
		}
		double magnitude = Math.Pow(10, exponent);
		double ratio = range / magnitude;
		if (tight && (MathUtil.ajer(ratio, 1) || MathUtil.ajer(ratio, 2) || MathUtil.ajer(ratio, 5)))
		{
			step = range / 10;
		}
		else
		{
			if (ratio >= 1 && ratio < 2)
			{
				step = 2 * (magnitude / 10);
			}
			else
			{
				if (ratio >= 2 && ratio < 4)
				{
					step = 5 * (magnitude / 10);
				}
				else
				{
					if (ratio >= 4 && ratio < 10)
					{
						step = 10 * (magnitude / 10);
					}
					else
					{
						step = range / 10;
					}
				}
			}
		}
		return step;
	}
}
