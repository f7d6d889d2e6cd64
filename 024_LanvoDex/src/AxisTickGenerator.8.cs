internal partial class AxisTickGenerator : AxisTickBase
{
	internal AxisTickGenerator(AxisModel value)
		: base(value)
	{
	}

	/// <summary>
	/// Builds evenly spaced ticks and makes up to four passes. Each failed pass enlarges the major
	/// unit asty, and after the fourth pass the last ticks are returned whatever their quality.
	/// </summary>
	protected override AxisTick[] __n5feceb66ffc86f38d952786c(AxisTick[] value)
	{
		InitializeRange(value);

		AxisTick[] ticks = null;

		for (int i = 0; i < 4; i++)
		{
			// Only the first pass pads the ends by a quarter unit, unless umx() holds; later
			// passes round to the nearest enclosing multiple only.
			bool minimumOnly = i != 0 || AxisScale.umx();
			// Ends fixed by the scale (astt, astu) are kept as given and are never rounded.
			astw = astt ? astw : RoundMinimum(astw, asty, minimumOnly);
			astx = astu ? astx : RoundMaximum(astx, asty, minimumOnly);

			// When the maximum is free, umx() holds and the data maximum astz lies in (0, asty],
			// the axis ends at exactly one major unit.
			if (!astu && AxisScale.umx() && astz > 0.0 && astz <= asty)
			{
				astx = asty;
			}

			// For example, astw 0, astx 50 and asty 10 give 6 ticks.
			int countTicks = (int)System.Math.Round(System.Math.Abs(astx - astw) / asty) + 1;
			ticks = new AxisTick[countTicks];

			// Rounding each tick value to the unit's decimal places removes accumulated error such
			// as 0.30000000000000004.
			int round = GetRoundingDigits(asty);
			for (int j = 0; j < countTicks; j++)
			{
				ticks[j] = new DateValueRange(j, System.Math.Round(astw + asty * j, round), AxisScale.unc(), AxisScale.und());
			}

			// When a tick falls short of the rounded ends, those ends are passed on through rfm
			// and rfp.
			if (astx > ticks[ticks.Length - 1].wgk())
			{
				this.rfm((float)astx);
			}

			if (astw < ticks[0].wgk())
			{
				rfp((float)astw);
			}

			// A fixed unit (astv), umy(), or ticks accepted by ulw stop the search. Otherwise the
			// unit grows, for example 10 to 20 to 50.
			if (astv || AxisScale.umy() || AxisScale.ulw(ticks))
			{
				break;
			}

			asty = NextMajorUnit(asty);
		}

		return ticks;
	}

	/// <summary>
	/// A NaN in the scale's minimum, maximum or unit means that value is free to be chosen; any
	/// other value fixes it.
	/// </summary>
	private void InitializeRange(AxisTick[] ticks)
	{
		astt = !double.IsNaN((AxisScale.umi().ahdc()));
		astu = !double.IsNaN((AxisScale.umi().ahdd()));
		astv = !double.IsNaN((AxisScale.umd()));

		astw = astt ? (AxisScale.umi().ahdc()) : ticks[0].wgk();
		astx = astu ? (AxisScale.umi().ahdd()) : ticks[ticks.Length - 1].wgk();
		astz = astx;

		if (AxisScale.umw() && MathHelper2.ajfw(astx, 1.0))
		{
			astu = true;
		}

		// Positive data spanning more than 20% above its minimum starts at zero: 10..50 becomes
		// 0..50, but 45..50 is left alone.
		if (!astt && astw > 0 && astx > astw * 1.2)
		{
			astw = 0;
			astt = true;
		}

		// This mirrors the previous rule for all-negative data, which then ends at zero.
		if (!astu && astx < 0 && astw < astx * 1.2)
		{
			astx = 0;
			astu = true;
		}

		// Equal ends would give a zero span, so zero becomes one end: 5..5 becomes 0..5 and −3..−3
		// becomes −3..0.
		if (MathHelper2.ajfw(astw, astx))
		{
			if (astw >= 0)
			{
				astw = 0;
				astt = true;
			}
			else
			{
				astx = 0;
				astu = true;
			}
		}

		// When both ends are zero, the range falls back to 0..1 with both ends fixed.
		if (MathHelper2.ajfw(astx) && MathHelper2.ajfw(astw))
		{
			astx = 1;
			astu = true;
			astt = true;
		}

		asty = astv ? (float)AxisScale.umd() : CalculateMajorUnit(astw, astx, astu || AxisScale.umx() && !AxisScale.umy());
	}

	/// <summary>
	/// Counts decimal places by scaling until the value is whole, for example 0.25 gives 2 and 5
	/// gives 0.
	/// </summary>
	private static int GetRoundingDigits(double majorUnit)
	{
		if (majorUnit == System.Math.Floor(majorUnit))
		{
			return 0;
		}
		else
		{
			decimal scaled = new decimal((float)majorUnit);
			int decimals = 0;
			while (scaled != decimal.Truncate(scaled))
			{
				scaled *= 10m;
				decimals++;
			}
			return decimals;
		}
	}

	/// <summary>
	/// For total 47 and interval 10, the start is 30 and the loop stops at 50. Without minimumOnly,
	/// total 50 gives 60 because of the 2.5 padding, and with it total 50 gives 50.
	/// </summary>
	private static double RoundMaximum(double total, double interval, bool minimumOnly)
	{
		int multiplier = (int)(total / interval);
		double remainder = interval * multiplier;

		if ((total % interval) > 0)
		{
			remainder += total < 0 ? interval : -interval;
		}

		double delta = minimumOnly ? 0.0 : interval * 0.25;

		while (remainder < (total + delta))
		{
			remainder += interval;
		}

		total = remainder;

		return total;
	}

	/// <summary>
	/// For total 12 and interval 10, the start is 20, which steps down to 10 with no padding or to
	/// 0 with the 2.5 padding. When MathHelper2.ajfw(total) holds, total is returned unchanged.
	/// </summary>
	private static double RoundMinimum(double total, double interval, bool maximumOnly)
	{
		int multiplier = (int)(total / interval);
		double remainder = interval * multiplier;

		if ((total % interval) > 0)
		{
			remainder += total > 0 ? interval : -interval;
		}

		double delta = maximumOnly ? 0.0 : interval * 0.25;

		while (remainder > (total - delta))
		{
			remainder -= interval;
		}

		if (!MathHelper2.ajfw(total))
		{
			total = remainder;
		}

		return total;
	}

	/// <summary>
	/// Steps through the 1, 2, 5 sequence by the leading digit: 10 gives 20, 20 gives 50, and 50 or
	/// 30 give 100.
	/// </summary>
	private static double NextMajorUnit(double minimum)
	{
		int powerOfTenRounded = (int)System.Math.Floor(System.Math.Log10(minimum));
		double powerOfTen = System.Math.Pow(10, powerOfTenRounded);

		int multiplier = (int)(minimum / powerOfTen);

		double majorUnit;

		if (multiplier == 1)
		{
			majorUnit = 2 * powerOfTen;
		}
		else if (multiplier == 2)
		{
			majorUnit = 5 * powerOfTen;
		}
		else
		{
			majorUnit = 10 * powerOfTen;
		}

		return majorUnit;
	}

	/// <summary>
	/// For a span of 47 the multiplier is 4.7, so the unit is 10. A span of 15 gives 2, and a span
	/// of 0.3 gives 0.05. With minimumOnly set, exact multipliers 1, 2 or 5 give a tenth of the
	/// span instead.
	/// </summary>
	private static double CalculateMajorUnit(double minimum, double maximum, bool minimumOnly)
	{
		double interval = System.Math.Abs(maximum - minimum);
		int power = (int)System.Math.Log10(interval);
		if (interval * System.Math.Pow(10, power) < 1)
		{
			power--;
		}

		double tenPower = System.Math.Pow(10, power);

		double multiplier = interval / tenPower;

		if (minimumOnly && (MathHelper2.ajfw(multiplier, 1) || MathHelper2.ajfw(multiplier, 2) || MathHelper2.ajfw(multiplier, 5)))
		{
			return interval / 10.0;
		}

		double majorUnit;
		if (multiplier >= 1 && multiplier < 2)
		{
			majorUnit = 2 * (tenPower / 10.0);
		}
		else if (multiplier >= 2 && multiplier < 4)
		{
			majorUnit = 5 * (tenPower / 10.0);
		}
		else if (multiplier >= 4 && multiplier < 10)
		{
			majorUnit = 10 * (tenPower / 10.0);
		}
		else
		{
			majorUnit = interval / 10.0;
		}

		return majorUnit;
	}
}
