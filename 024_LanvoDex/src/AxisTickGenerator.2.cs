/*
 * Works out the tick values for a numeric chart axis. InitializeRange first fixes the lower bound,
 * upper bound and step, taking each from the axis settings (NaN means unset) or from the first and
 * last incoming segments. The main override then makes up to four passes. Each pass rounds the
 * unfixed bounds onto step multiples, builds evenly spaced labels and either stops or widens the
 * step through NextStep. Every method shares the bound, step and fixed flags held in the fields,
 * so InitializeRange must run before the pass loop.
 */
using System;

internal class AxisTickGenerator : AxisBase
{
	private bool minimumFixed;

	private bool maximumFixed;

	private bool stepFixed;

	private double minimum;

	private double maximum;

	private double step;

	/// <summary>
	/// Upper bound as read before any rounding or zero snapping, used to decide whether the axis
	/// can be a single step tall.
	/// </summary>
	private double dataMaximum;

	internal AxisTickGenerator(ChartAxis A_0)
		: base(A_0)
	{
	}

	protected override AxisSegment[] __n5feceb66ffc86f38d952786c(AxisSegment[] A_0)
	{
		InitializeRange(A_0);
		AxisSegment[] ticks = null;
		// At most four passes; if none is accepted, the labels from the last pass are returned.
		for (int i = 0; i < 4; i++)
		{
			// Passes after the first always round without the quarter-step margin; the first pass
			// leaves the choice to rso.uzz().
			bool flag = i != 0 || rso.uzz();
			minimum = (minimumFixed ? minimum : RoundDownToStep(minimum, step, flag));
			maximum = (maximumFixed ? maximum : RoundUpToStep(maximum, step, flag));
			// Data that fits inside one step, for example 3 with step 5, gets an axis of exactly 0
			// to 5 rather than a larger rounded bound.
			if (!maximumFixed && rso.uzz() && dataMaximum > 0.0 && dataMaximum <= step)
			{
				maximum = step;
			}
			// Tick count includes both ends: 0 to 40 with step 5 gives 40/5 + 1 = 9 labels.
			int num = (int)Math.Round(Math.Abs(maximum - minimum) / step) + 1;
			ticks = new AxisSegment[num];
			int num2 = GetDecimalPlaces(step);
			for (int j = 0; j < num; j++)
			{
				// Rounding to the step's decimal places removes drift from repeated addition, so
				// 0.1 * 3 is shown as 0.3.
				ticks[j] = new ChartDataLabel(j, Math.Round(minimum + step * (double)j, num2), rso.vae(), rso.vaf());
			}
			if (maximum > ticks[ticks.Length - 1].__n6b86b273ff34fce19d6b804e())
			{
				this.rsp((float)maximum);
			}
			if (minimum < ticks[0].__n6b86b273ff34fce19d6b804e())
			{
				rss((float)minimum);
			}
			if (stepFixed || rso.vaa() || rso.uzb(ticks))
			{
				break;
			}
			// Widens the step for the next pass, which recomputes bounds from the already rounded
			// values.
			step = NextStep(step);
		}
		return ticks;
	}

	private void InitializeRange(AxisSegment[] A_0)
	{
		minimumFixed = !double.IsNaN(rso.uzj().ahop());
		maximumFixed = !double.IsNaN(rso.uzj().ahoq());
		stepFixed = !double.IsNaN(rso.uzf());
		minimum = (minimumFixed ? rso.uzj().ahop() : A_0[0].__n6b86b273ff34fce19d6b804e());
		maximum = (maximumFixed ? rso.uzj().ahoq() : A_0[A_0.Length - 1].__n6b86b273ff34fce19d6b804e());
		dataMaximum = maximum;
		if (rso.uzy() && AngleMath.ajrg(maximum, 1.0))
		{
			maximumFixed = true;
		}
		// A positive range whose top is more than 1.2 times its bottom is pulled down to start at
		// zero; for example 10 to 50 becomes 0 to 50.
		if (!minimumFixed && minimum > 0.0 && maximum > minimum * 1.2)
		{
			minimum = 0.0;
			minimumFixed = true;
		}
		// Mirror rule for ranges that lie wholly below zero: the top becomes zero.
		if (!maximumFixed && maximum < 0.0 && minimum < maximum * 1.2)
		{
			maximum = 0.0;
			maximumFixed = true;
		}
		if (AngleMath.ajrg(minimum, maximum))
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
		if (AngleMath.ajrg(maximum) && AngleMath.ajrg(minimum))
		{
			maximum = 1.0;
			maximumFixed = true;
			minimumFixed = true;
		}
		// Callers read the step back as a float only when it comes from the axis settings.
		step = (stepFixed ? ((float)rso.uzf()) : ComputeStep(minimum, maximum, maximumFixed || (rso.uzz() && !rso.vaa())));
	}

	private static int GetDecimalPlaces(double A_0)
	{
		if (A_0 == Math.Floor(A_0))
		{
			return 0;
		}
		// The float cast keeps about seven significant digits, so 0.05 gives 2 and the loop stops
		// after a few multiplications.
		decimal scaled = new decimal((float)A_0);
		int decimals = 0;
		while (scaled != decimal.Truncate(scaled))
		{
			scaled *= 10m;
			decimals++;
		}
		return decimals;
	}

	private static double RoundUpToStep(double A_0, double A_1, bool A_2)
	{
		int i = (int)(A_0 / A_1);
		double d = A_1 * (double)i;
		// Uses truncating division, then moves one step. With a margin of 0.25 * 5, 37 with step 5
		// starts at 35, drops to 30, and the loop climbs to 40. With the same margin, 39 goes to
		// 45, because 40 is less than 39 + 1.25.
		if (A_0 % A_1 > 0.0)
		{
			d += ((A_0 < 0.0) ? A_1 : (0.0 - A_1));
		}
		double num2 = (A_2 ? 0.0 : (A_1 * 0.25));
		while (d < A_0 + num2)
		{
			d += A_1;
		}
		return d;
	}

	private static double RoundDownToStep(double A_0, double A_1, bool A_2)
	{
		int i = (int)(A_0 / A_1);
		double d = A_1 * (double)i;
		if (A_0 % A_1 > 0.0)
		{
			d += ((A_0 > 0.0) ? A_1 : (0.0 - A_1));
		}
		double num2 = (A_2 ? 0.0 : (A_1 * 0.25));
		while (d > A_0 - num2)
		{
			d -= A_1;
		}
		// A value that passes AngleMath.ajrg is returned as given instead of the stepped result.
		if (AngleMath.ajrg(A_0))
		{
			return A_0;
		}
		return d;
	}

	private static double NextStep(double A_0)
	{
		// Moves along the 1, 2, 5 sequence by leading digit: 20 becomes 50, 50 becomes 100 and 10
		// becomes 20.
		int num2 = (int)Math.Floor(Math.Log10(A_0));
		double num = Math.Pow(10.0, (double)num2);
		int num3 = (int)(A_0 / num);
		if (num3 == 1)
		{
			return 2.0 * num;
		}
		if (num3 == 2)
		{
			return 5.0 * num;
		}
		return 10.0 * num;
	}

	private static double ComputeStep(double A_0, double A_1, bool A_2)
	{
		double range = Math.Abs(A_1 - A_0);
		int i = (int)Math.Log10(range);
		// The check can move the exponent down by one: for a range of 0.37 it goes from 0 to -1,
		// giving num3 = 3.7 and a step of 0.05.
		if (range * Math.Pow(10.0, (double)i) < 1.0)
		{
			i--;
		}
		double num = Math.Pow(10.0, (double)i);
		double num3 = range / num;
		// When the upper bound is fixed, a range that is one, two or five times a power of ten is
		// split into ten equal steps; for example 50 gives a step of 5.
		if (A_2 && (AngleMath.ajrg(num3, 1.0) || AngleMath.ajrg(num3, 2.0) || AngleMath.ajrg(num3, 5.0)))
		{
			return range / 10.0;
		}
		if (num3 >= 1.0 && num3 < 2.0)
		{
			return 2.0 * (num / 10.0);
		}
		if (num3 >= 2.0 && num3 < 4.0)
		{
			// For example, a range of 37 gives num3 = 3.7 and a step of 5.
			return 5.0 * (num / 10.0);
		}
		if (num3 >= 4.0 && num3 < 10.0)
		{
			return 10.0 * (num / 10.0);
		}
		return range / 10.0;
	}
}
