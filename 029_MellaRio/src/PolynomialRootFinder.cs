/// <summary>
/// Finds the rate at which initialValue plus each values[i] divided by (1+rate)^(i+1) sums to zero,
/// using the inherited Newton solver; FindRate must set both fields before Solve calls Value and
/// Derivative.
/// </summary>
internal class PolynomialRootFinder : NewtonRootSolver
{
	private double initialValue;

	private double[] values;

	public override double Derivative(double rate)
	{
		double sum = 0.0;
		double divisor = (1.0 + rate) * (1.0 + rate);
		for (int i = 0; i < values.Length; i++)
		{
			// Term i contributes −(i+1)·values[i]/(1+rate)^(i+2), the derivative of
			// values[i]/(1+rate)^(i+1).
			sum -= (i + 1) * values[i] / divisor;
			divisor *= 1.0 + rate;
		}
		return sum;
	}

	public override double Value(double rate)
	{
		double sum = initialValue;
		double divisor = 1.0 + rate;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i] / divisor;
			divisor *= 1.0 + rate;
		}
		return sum;
	}

	internal object FindRate(double firstValue, double[] otherValues, double guess)
	{
		initialValue = firstValue;
		values = otherValues;
		double total = firstValue;
		for (int i = 0; i < otherValues.Length; i++)
		{
			total += otherValues[i];
		}
		// A zero undiscounted sum returns rate 0 without iterating; a positive sum with a negative
		// guess restarts at 0.1.
		if (total == 0.0)
		{
			return 0.0;
		}
		if (total > 0.0 && guess < 0.0)
		{
			guess = 0.1;
		}
		int status = 1;
		double result = Solve(guess, 1E-05, 60, out status);
		// Status 2 triggers one retry from half the guess; any remaining failure, or a rate below
		// −1, returns ErrorValue2.Num.
		if (status == 2)
		{
			result = Solve(guess / 2.0, 1E-05, 60, out status);
		}
		if (status != 0 || result + 1.0 < 0.0)
		{
			return ErrorValue2.Num;
		}
		return result;
	}
}
