/*
 * Builds the evenly spaced numeric labels for a value axis. Initialize takes bounds and major unit
 * from the axis options when they are set, or from the first and last incoming label, then applies
 * the zero-anchoring and empty-range rules and picks a step. CreateLabels rounds each unfixed
 * bound outward to that step and emits one label per step. Unless the step is fixed, the axis is
 * logarithmic or the labels fit, it widens the step along the 1-2-5 sequence and retries. The
 * bounds, step and their fixed flags are fields shared by these methods, so Initialize must run
 * before the loop uses them.
 */
using System;

internal partial class AxisTickGenerator : CategoryAxisRenderer
{
	#region Constructors

	internal AxisTickGenerator(AxisLine axis)
		: base(axis)
	{
	}

	#endregion

	#region Methods

	protected override AxisLabel[] CreateLabels(AxisLabel[] labels)
	{
		Initialize(labels);
		AxisLabel[] result = null;
		int attempt = 0;
		while (attempt < 4)
		{
			// Only the first attempt honours the option; retries always round exactly, with no
			// quarter-step margin.
			bool exact = attempt != 0 || AxisOptions.UseExactBounds;
			_minimum = _minimumFixed ? _minimum : RoundMinimum(_minimum, _majorUnit, exact);
			_maximum = _maximumFixed ? _maximum : RoundMaximum(_maximum, _majorUnit, exact);
			// When the data maximum lies within one step, the maximum becomes exactly one step,
			// e.g. data maximum 0.8 with step 1 gives maximum 1.
			if (!_maximumFixed && AxisOptions.UseExactBounds && _dataMaximum > 0d && _dataMaximum <= _majorUnit)
			{
				_maximum = _majorUnit;
			}

			// One label per step including both ends, e.g. 0 to 10 by 2 gives 6 labels.
			int count = (int)Math.Round(Math.Abs(_maximum - _minimum) / _majorUnit) + 1;
			result = new AxisLabel[count];
			// Rounding each value to the step's decimals trims floating drift such as
			// 0.30000000000000004 to 0.3.
			int decimals = GetDecimalPlaces(_majorUnit);
			for (int i = 0; i < count; i++)
			{
				result[i] = new ChartPointValue(i, Math.Round(_minimum + _majorUnit * i, decimals), AxisOptions.NumberFormat, AxisOptions.SourceLinked);
			}

			if (_maximum > result[result.Length - 1].Value)
			{
				SetMaximum((float)_maximum);
			}
			if (_minimum < result[0].Value)
			{
				SetMinimum((float)_minimum);
			}

			// When all four attempts fail to fit, the loop exits and the last labels are returned
			// anyway.
			if (_majorUnitFixed || AxisOptions.IsLogarithmic || AxisOptions.FitsLabels(result))
			{
				return result;
			}

			// Moves to the next coarser 1-2-5 step, e.g. 2 to 5, 5 to 10.
			_majorUnit = GetNextStep(_majorUnit);
			attempt++;
		}
		return result;
	}

	private void Initialize(AxisLabel[] labels)
	{
		_minimumFixed = !double.IsNaN(AxisOptions.Scaling.Minimum);
		_maximumFixed = !double.IsNaN(AxisOptions.Scaling.Maximum);
		_majorUnitFixed = !double.IsNaN(AxisOptions.MajorUnit);

		_minimum = _minimumFixed ? AxisOptions.Scaling.Minimum : labels[0].Value;
		_maximum = _maximumFixed ? AxisOptions.Scaling.Maximum : labels[labels.Length - 1].Value;
		_dataMaximum = _maximum;

		if (AxisOptions.IsPercent && AngleMath.AreEqual(_maximum, 1d))
		{
			_maximumFixed = true;
		}

		// Positive data spanning more than 20% is anchored at zero, e.g. 10..15 becomes 0..15,
		// while 10..11 keeps 10.
		if (!_minimumFixed && _minimum > 0d && _maximum > _minimum * 1.2)
		{
			_minimum = 0d;
			_minimumFixed = true;
		}

		// Mirror rule for all-negative data, which is anchored at a maximum of zero.
		if (!_maximumFixed && _maximum < 0d && _minimum < _maximum * 1.2)
		{
			_maximum = 0d;
			_maximumFixed = true;
		}

		// A single value is widened to include zero on its side.
		if (AngleMath.AreEqual(_minimum, _maximum))
		{
			if (_minimum >= 0d)
			{
				_minimum = 0d;
				_minimumFixed = true;
			}
			else
			{
				_maximum = 0d;
				_maximumFixed = true;
			}
		}

		// When both bounds are zero, the range becomes 0..1 so that the step is never computed
		// from an empty range.
		if (AngleMath.IsZero(_maximum) && AngleMath.IsZero(_minimum))
		{
			_maximum = 1d;
			_maximumFixed = true;
			_minimumFixed = true;
		}

		_majorUnit = _majorUnitFixed
			? (float)AxisOptions.MajorUnit
			: CalculateStep(_minimum, _maximum, _maximumFixed || AxisOptions.UseExactBounds && !AxisOptions.IsLogarithmic);
	}

	/// <summary>
	/// Counts decimals by multiplying by ten until integral; the float conversion limits the
	/// digits, e.g. 0.25 gives 2.
	/// </summary>
	private static int GetDecimalPlaces(double step)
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
	/// Example 7.3 by step 2: truncation gives 6, the remainder steps back to 4, then the loop
	/// climbs to 8; with the 0.5 margin, 7.9 climbs to 10.
	/// </summary>
	private static double RoundMaximum(double value, double step, bool exact)
	{
		int count = (int)(value / step);
		double result = step * count;
		if (value % step > 0d)
		{
			result += value < 0d ? step : -step;
		}
		double margin = exact ? 0d : step * 0.25;
		while (result < value + margin)
		{
			result += step;
		}
		return result;
	}

	/// <summary>
	/// Example 3 by step 2: truncation gives 2, the remainder moves it to 4, and the loop drops to
	/// 2; a zero input is returned unchanged.
	/// </summary>
	private static double RoundMinimum(double value, double step, bool exact)
	{
		int count = (int)(value / step);
		double result = step * count;
		if (value % step > 0d)
		{
			result += value > 0d ? step : -step;
		}
		double margin = exact ? 0d : step * 0.25;
		while (result > value - margin)
		{
			result -= step;
		}
		if (AngleMath.IsZero(value))
		{
			return value;
		}
		return result;
	}

	/// <summary>
	/// Leading digit 1 becomes 2 and 2 becomes 5, and any other digit becomes the next power of
	/// ten, e.g. 0.2 gives 0.5.
	/// </summary>
	private static double GetNextStep(double step)
	{
		int exponent = (int)Math.Floor(Math.Log10(step));
		double magnitude = Math.Pow(10d, exponent);
		int digit = (int)(step / magnitude);
		if (digit == 1)
		{
			return 2d * magnitude;
		}
		if (digit == 2)
		{
			return 5d * magnitude;
		}
		return 10d * magnitude;
	}

	/// <summary>
	/// Example range 15: exponent 1, magnitude 10, ratio 1.5, so the step is 2; range 30 gives 5,
	/// and range 70 gives 10.
	/// </summary>
	private static double CalculateStep(double minimum, double maximum, bool exact)
	{
		double range = Math.Abs(maximum - minimum);
		int exponent = (int)Math.Log10(range);
		// Lowers the exponent for ranges below one, e.g. 0.5 gives exponent -1 and ratio 5.
		if (range * Math.Pow(10d, exponent) < 1d)
		{
			exponent--;
		}
		double magnitude = Math.Pow(10d, exponent);
		double ratio = range / magnitude;

		// When exact, a ratio of exactly 1, 2 or 5 splits the range into ten steps, e.g. range 1
		// gives 0.1.
		if (exact && (AngleMath.AreEqual(ratio, 1d) || AngleMath.AreEqual(ratio, 2d) || AngleMath.AreEqual(ratio, 5d)))
		{
			return range / 10d;
		}
		if (ratio >= 1d && ratio < 2d)
		{
			return 2d * (magnitude / 10d);
		}
		if (ratio >= 2d && ratio < 4d)
		{
			return 5d * (magnitude / 10d);
		}
		if (ratio >= 4d && ratio < 10d)
		{
			return 10d * (magnitude / 10d);
		}
		return range / 10d;
	}

	#endregion
}
