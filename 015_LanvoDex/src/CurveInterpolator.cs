 class CurveInterpolator : IRangeCheck
 {
	private double[] xValues;

	private double[] yValues;

	private double domainStart;

	private double domainEnd;

	public CurveInterpolator(double[] xs, double[] ys, double start, double end)
	{
		if (xs != null)
		{
			xValues = (double[])xs.Clone();
		}
		if (ys != null)
		{
			yValues = (double[])ys.Clone();
		}
		domainStart = start;
		domainEnd = end;
	}

	public double[] XValues()
	{
		return xValues;
	}

	public double[] YValues()
	{
		return yValues;
	}

	public double DomainStart()
	{
		return domainStart;
	}

	public double DomainEnd()
	{
		return domainEnd;
	}

	public bool IsNearValue(double value)
	{
		for (int i = 0; i < xValues.Length; i += 2)
		{
			double first = xValues[i];
			double second = xValues[i + 1];
			if ((value >= first - ComparisonTolerance.hue().hul() && value <= second + ComparisonTolerance.hue().hul()) || (value <= first + ComparisonTolerance.hue().hul() && value >= second - ComparisonTolerance.hue().hul()))
			{
				return true;
			}
		}
		for (int j = 0; j < yValues.Length; j += 2)
		{
			double first = yValues[j];
			double second = yValues[j + 1];
			if ((value >= first - ComparisonTolerance.hue().hul() && value <= second + ComparisonTolerance.hue().hul()) || (value <= first + ComparisonTolerance.hue().hul() && value >= second - ComparisonTolerance.hue().hul()))
			{
				return true;
			}
		}
		return false;
	}

	public double Adjust(double value)
	{
		return value;
	}
}
