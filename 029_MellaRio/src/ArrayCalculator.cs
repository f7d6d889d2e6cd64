/*
 * Finds the rate at which dated cash flows discount to a zero total. CalculateYield stores the
 * flows and dates in fields, and FindRoot reads them through Evaluate and EvaluateDerivative.
 * FindRoot first halves the guess while the discounted total's sign opposes the sum of the flows,
 * then runs Newton steps. A failed search from the caller's guess is retried once from 0.1, then
 * an error value is returned.
 */
using System;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class ArrayCalculator
{

	
	private double[] dates;

	
	private double[] values;

	
	public double FindRoot(double guess, double tolerance, int maxIterations, out bool found)
	{
		double sum = 0.0;
		for (int i = 0; i < this.values.Length; i++)
		{
			sum += this.values[i];
		}
		if (sum == 0.0)
		{
			found = true;
			return 0.0;
		}
		for (int i = 0; i < maxIterations; i++)
		{
			double value = this.Evaluate(guess);
			if (value == 0.0)
			{
				found = true;
				return guess;
			}
			// With flows summing to 10, a guess of 0.8 that yields a negative total drops to 0.4,
			// and so on, until the signs agree.
			if ((sum > 0.0 && value < 0.0) || (sum < 0.0 && value > 0.0))
			{
				guess /= 2.0;
				continue;
			}
			break;
		}
		found = false;
		for (int i = 0; i < maxIterations; i++)
		{
			double previous = guess;
			// Runs Newton steps until one moves by at most the tolerance; otherwise the last guess
			// returns with found false.
			guess = previous - this.Evaluate(previous) / this.EvaluateDerivative(previous);
			if (Math.Abs(guess - previous) <= tolerance)
			{
				found = true;
				return guess;
			}
		}
		return guess;
	}

	
	public double EvaluateDerivative(double rate)
	{
		double total = 0.0;
		rate += 1.0;
		for (int i = 0; i < this.values.Length; i++)
		{
			// Days count from the first date's whole day, so dates 0 and 730 give 2 years.
			double years = ((int)this.dates[i] - (int)this.dates[0]) / 365.0;
			if (rate >= 0.0)
			{
				total = total - years * this.values[i] * ApproximateMath.Power(rate, -years - 1.0);
			}
			else if ((int)years % 2 == 0)
			{
				total = total - years * this.values[i] * ApproximateMath.Power(-rate, -years - 1.0);
			}
			else
			{
				total = total + years * this.values[i] * ApproximateMath.Power(-rate, -years - 1.0);
			}
		}
		return total;
	}

	
	public double Evaluate(double rate)
	{
		double total = 0.0;
		rate += 1.0;
		for (int i = 0; i < this.values.Length; i++)
		{
			double years = ((int)this.dates[i] - (int)this.dates[0]) / 365.0;
			// A negative base is negated, and the term's sign flips when the whole-year count is
			// odd.
			if (rate >= 0.0)
			{
				total += this.values[i] * ApproximateMath.Power(rate, -years);
			}
			else if ((int)years % 2 == 0)
			{
				total += this.values[i] * ApproximateMath.Power(-rate, -years);
			}
			else
			{
				total -= this.values[i] * ApproximateMath.Power(-rate, -years);
			}
		}
		return total;
	}

	
	internal object CalculateYield(double[] cashFlows, double[] flowDates, double guess)
	{
		this.values = cashFlows;
		this.dates = flowDates;
		bool flag = false;
		double result = this.FindRoot(guess, 1E-08, 100, out flag);
		if (flag)
		{
			return result;
		}
		// A second failure from 0.1 ends the retries.
		if (guess == 0.1)
		{
			return ErrorValue2.Number;
		}
		return this.CalculateYield(cashFlows, flowDates, 0.1);
	}
}
