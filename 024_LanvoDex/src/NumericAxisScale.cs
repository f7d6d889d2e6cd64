/*
 * Builds the tick values for a numeric chart axis. Calculate sets the bounds from the axis or the
 * data, pulls them toward zero, and picks a 1-2-5 style step. CreatePoints snaps the bounds to
 * that step and emits one point per step. If the labels don't fit and the step isn't fixed, it
 * retries with the next larger step, up to four attempts. The ...Auto flags are true when the axis
 * supplies that value, and such bounds are left unsnapped.
 */
using System;

internal partial class NumericAxisScale : AxisTextStyle
{
	internal NumericAxisScale(ChartAxis2 axis) : base(axis)
	{
	}

	protected override DataPoint[] CreatePoints(DataPoint[] values)
	{
		this.Calculate(values);
		DataPoint[] points = null;
		int attempt = 0;
		while (attempt < 4)
		{
			// The first pass allows a quarter-step margin unless the axis is mirrored. Retries and
			// mirrored axes snap with no margin.
			bool strict = attempt != 0 || this.Axis.IsMirrored;
			this.minimum = this.minAuto ? this.minimum : FloorToStep(this.minimum, this.majorUnit, strict);
			this.maximum = this.maxAuto ? this.maximum : CeilToStep(this.maximum, this.majorUnit, strict);
			// On a mirrored axis whose raw maximum lies in (0, majorUnit], the top becomes exactly
			// one step.
			if (!this.maxAuto && this.Axis.IsMirrored && this.rawMaximum > 0d && this.rawMaximum <= this.majorUnit)
			{
				this.maximum = this.majorUnit;
			}
			// Tick count includes both ends, e.g. 0 to 100 with step 20 gives 6.
			int count = (int)Math.Round(Math.Abs(this.maximum - this.minimum) / this.majorUnit) + 1;
			points = new DataPoint[count];
			// Tick values are rounded to the step's decimal places so floating sums don't print
			// long fractions.
			int decimals = GetDecimals(this.majorUnit);
			for (int i = 0; i < count; i++)
			{
				points[i] = new ChartPoint(i, Math.Round(this.minimum + this.majorUnit * i, decimals), this.Axis.TitleText, this.Axis.ScalingFactor);
			}
			// If rounding leaves the last or first tick inside the bound, the bound is passed on
			// through SetMaximum or SetMinimum.
			if (this.maximum > points[points.Length - 1].Value)
			{
				this.SetMaximum((float)this.maximum);
			}
			if (this.minimum < points[0].Value)
			{
				this.SetMinimum((float)this.minimum);
			}
			// Stop when the step came from the axis, the axis is reversed, or labels fit.
			// Otherwise widen the step and rebuild.
			if (this.stepAuto || this.Axis.IsReversed2 || this.Axis.FitsLabels(points))
			{
				return points;
			}
			this.majorUnit = NextStep(this.majorUnit);
			attempt++;
		}
		// After four attempts the last layout is returned even if labels still don't fit.
		return points;
	}

	private void Calculate(DataPoint[] values)
	{
		this.minAuto = !double.IsNaN(this.Axis.ScaleInfo.Minimum);
		this.maxAuto = !double.IsNaN(this.Axis.ScaleInfo.Maximum);
		this.stepAuto = !double.IsNaN(this.Axis.MinorUnit);
		// An unset bound falls back to the first or last data value, so values must be non-empty
		// in that case.
		this.minimum = this.minAuto ? this.Axis.ScaleInfo.Minimum : values[0].Value;
		this.maximum = this.maxAuto ? this.Axis.ScaleInfo.Maximum : values[values.Length - 1].Value;
		this.rawMaximum = this.maximum;
		if (this.Axis.IsDeleted && AngleMath.IsClose(this.maximum, 1d))
		{
			this.maxAuto = true;
		}
		// A positive range whose top exceeds 1.2 times its bottom starts at zero: 10..50 becomes
		// 0..50, while 45..50 keeps 45.
		if (!this.minAuto && this.minimum > 0d && this.maximum > this.minimum * 1.2)
		{
			this.minimum = 0d;
			this.minAuto = true;
		}
		// Mirror rule for negatives: -50..-10 becomes -50..0.
		if (!this.maxAuto && this.maximum < 0d && this.minimum < this.maximum * 1.2)
		{
			this.maximum = 0d;
			this.maxAuto = true;
		}
		// Equal bounds would give a zero range, so the side nearer zero is moved to zero.
		if (AngleMath.IsClose(this.minimum, this.maximum))
		{
			if (this.minimum >= 0d)
			{
				this.minimum = 0d;
				this.minAuto = true;
			}
			else
			{
				this.maximum = 0d;
				this.maxAuto = true;
			}
		}
		// Both bounds at zero become 0..1.
		if (AngleMath.IsClose(this.maximum) && AngleMath.IsClose(this.minimum))
		{
			this.maximum = 1d;
			this.maxAuto = true;
			this.minAuto = true;
		}
		// A step given by the axis is used directly. Otherwise it is derived, strictly when the
		// maximum is fixed or the axis is mirrored and not reversed.
		this.majorUnit = this.stepAuto ? (float)this.Axis.MinorUnit : ChooseStep(this.minimum, this.maximum, this.maxAuto || (this.Axis.IsMirrored && !this.Axis.IsReversed2));
	}

	private static int GetDecimals(double step)
	{
		if (step == Math.Floor(step))
		{
			return 0;
		}
		// Counts decimals by multiplying by 10 until the value is whole; 0.25 gives 2. Converting
		// through float limits the digits examined.
		decimal scaled = new decimal((float)step);
		int decimals = 0;
		while (scaled != decimal.Truncate(scaled))
		{
			scaled *= 10m;
			decimals++;
		}
		return decimals;
	}

	private static double CeilToStep(double value, double step, bool strict)
	{
		// Starts at the truncated multiple, steps back once on a remainder, then climbs past value
		// plus margin. E.g. 93 with step 20 and margin 5 goes 80, 60, 80, 100.
		int count = (int)(value / step);
		double result = step * count;
		if (value % step > 0d)
		{
			result += value < 0d ? step : -step;
		}
		double margin = strict ? 0d : step * 0.25;
		while (result < value + margin)
		{
			result += step;
		}
		return result;
	}

	private static double FloorToStep(double value, double step, bool strict)
	{
		int count = (int)(value / step);
		double result = step * count;
		if (value % step > 0d)
		{
			result += value > 0d ? step : -step;
		}
		double margin = strict ? 0d : step * 0.25;
		while (result > value - margin)
		{
			result -= step;
		}
		// A bound near zero stays put; otherwise 0 with step 20 and a non-strict margin would drop
		// to -20.
		return AngleMath.IsClose(value) ? value : result;
	}

	private static double NextStep(double step)
	{
		// Moves along 1, 2, 5, 10 times a power of ten, e.g. 20 gives 50 and 50 gives 100.
		int exponent = (int)Math.Floor(Math.Log10(step));
		double power = Math.Pow(10d, (double)exponent);
		int leading = (int)(step / power);
		if (leading == 1)
		{
			return 2d * power;
		}
		if (leading == 2)
		{
			return 5d * power;
		}
		return 10d * power;
	}

	private static double ChooseStep(double min, double max, bool strict)
	{
		double range = Math.Abs(max - min);
		int exponent = (int)Math.Log10(range);
		// Only ranges below 1 get here, where the truncated log is one exponent too high; 0.5 ends
		// up with power 0.1.
		if (range * Math.Pow(10d, (double)exponent) < 1d)
		{
			exponent--;
		}
		double power = Math.Pow(10d, (double)exponent);
		double ratio = range / power;
		if (strict && (AngleMath.IsClose(ratio, 1d) || AngleMath.IsClose(ratio, 2d) || AngleMath.IsClose(ratio, 5d)))
		{
			return range / 10d;
		}
		// Range 50 gives power 10 and ratio 5, so step 10. Range 100 gives ratio 1, so step 20, or
		// 10 when strict.
		if (ratio >= 1d && ratio < 2d)
		{
			return 2d * (power / 10d);
		}
		if (ratio >= 2d && ratio < 4d)
		{
			return 5d * (power / 10d);
		}
		if (ratio >= 4d && ratio < 10d)
		{
			return 10d * (power / 10d);
		}
		// A ratio of 10 or more falls back to a tenth of the range.
		return range / 10d;
	}
}
