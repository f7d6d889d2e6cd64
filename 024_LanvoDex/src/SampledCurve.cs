/*
 * Keeps copies of x and y sample arrays plus a minimum and maximum. IsInRange tests a value
 * against sample pairs widened by the configured step size.
 */
using System.Drawing.Drawing2D;

internal class SampledCurve : INumericRange
{
	private double[] xs;

	private double[] ys;

	private double minimum;

	private double maximum;

	public SampledCurve(double[] xs, double[] ys, double minimum, double maximum)
	{
		if (xs != null)
		{
			// The array is cloned so later changes to the caller's array do not reach the curve.
			this.xs = (double[])xs.Clone();
		}
		if (ys != null)
		{
			this.ys = (double[])ys.Clone();
		}
		this.minimum = minimum;
		this.maximum = maximum;
	}

	public double[] Xs()
	{
		return xs;
	}

	public double[] Ys()
	{
		return ys;
	}

	public double Minimum()
	{
		return minimum;
	}

	public double Maximum()
	{
		return maximum;
	}

	public bool IsInRange(double value)
	{
		for (int i = 0; i < xs.Length; i++)
		{
			int start = i;
			// The extra ++i makes the pairs (0,1), (2,3) and so on, with either order allowed, so
			// lengths must be even. With xs {1, 3} and step 0.1, the value 3.05 lies within [0.9,
			// 3.1].
			int end = ++i;
			if ((value >= xs[start] - AppSettings.Instance().StepSize() && value <= xs[end] + AppSettings.Instance().StepSize()) || (value <= xs[start] + AppSettings.Instance().StepSize() && value >= xs[end] - AppSettings.Instance().StepSize()))
			{
				return true;
			}
		}
		for (int j = 0; j < ys.Length; j++)
		{
			int start = j;
			int end = ++j;
			if ((value >= ys[start] - AppSettings.Instance().StepSize() && value <= ys[end] + AppSettings.Instance().StepSize()) || (value <= ys[start] + AppSettings.Instance().StepSize() && value >= ys[end] - AppSettings.Instance().StepSize()))
			{
				return true;
			}
		}
		return false;
	}

	public double Normalize(double value)
	{
		return value;
	}
}
