/// <summary>
/// Keeps copies of two bound arrays plus a minimum and maximum, and checks whether a value falls
/// inside any interval formed by consecutive pairs in either array, widened by the current
/// tolerance.
/// </summary>
internal class ToleranceRange : ValueSpan
{
	private double[] lowerValues;

	private double[] upperValues;

	private double minimum;

	private double maximum;

	public double[] LowerValues
	{
		get
		{
			return lowerValues;
		}
	}

	public double[] UpperValues
	{
		get
		{
			return upperValues;
		}
	}

	public double Minimum
	{
		get
		{
			return minimum;
		}
	}

	public double Maximum
	{
		get
		{
			return maximum;
		}
	}

	public ToleranceRange(double[] lowerValues, double[] upperValues, double minimum, double maximum)
	{
		if (lowerValues != null)
		{
			this.lowerValues = (double[])lowerValues.Clone();
		}
		if (upperValues != null)
		{
			this.upperValues = (double[])upperValues.Clone();
		}
		this.minimum = minimum;
		this.maximum = maximum;
	}

	/// <summary>
	/// The index also advances inside the body, so pairs are (0,1), (2,3) and so on, and either
	/// order counts: pair 5, 2 with tolerance 0.1 accepts 1.9 to 5.1. Both arrays must be non-null
	/// and even in length.
	/// </summary>
	public bool Contains(double value)
	{
		for (int i = 0; i < lowerValues.Length; i++)
		{
			int start = i;
			int end = ++i;
			if (value >= lowerValues[start] - Services.Current().Tolerance() && value <= lowerValues[end] + Services.Current().Tolerance())
			{
				return true;
			}
			if (value <= lowerValues[start] + Services.Current().Tolerance() && value >= lowerValues[end] - Services.Current().Tolerance())
			{
				return true;
			}
		}
		for (int j = 0; j < upperValues.Length; j++)
		{
			int start = j;
			int end = ++j;
			if (value >= upperValues[start] - Services.Current().Tolerance() && value <= upperValues[end] + Services.Current().Tolerance())
			{
				return true;
			}
			if (value <= upperValues[start] + Services.Current().Tolerance() && value >= upperValues[end] - Services.Current().Tolerance())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns its argument unchanged.
	/// </summary>
	public double Identity(double value)
	{
		return value;
	}
}
