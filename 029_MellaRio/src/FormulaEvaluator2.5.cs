/*
 * Spreadsheet-style functions that each evaluate their argument text through EvaluateFormula,
 * parse the results as doubles and return the answer as a string. When the argument count or
 * parsing fails, they return an entry of ErrorMessages instead of throwing.
 */
using System;
partial class FormulaEvaluator2 : IDisposable
{
	public string ComputeAdjustedTotal(string A_0)
	{
		string[] args = SplitArguments(A_0);
		int count = args.GetLength(0);
		// Four arguments keep the default factor of 2 set below. Any count other than four or five
		// is rejected.
		if (count != 5 && count != 4)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		double factor = 2.0;
		double depreciation = 0.0;
		for (int index = 0; index < count; index++)
		{
			args[index] = EvaluateFormula(args[index]);
		}
		double cost;
		double salvage;
		double life;
		double period;
		if (!double.TryParse(args[0], System.Globalization.NumberStyles.Any, null, out cost))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(args[1], System.Globalization.NumberStyles.Any, null, out salvage))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(args[2], System.Globalization.NumberStyles.Any, null, out life))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (!double.TryParse(args[3], System.Globalization.NumberStyles.Any, null, out period))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		if (count != 4)
		{
			if (!double.TryParse(args[4], System.Globalization.NumberStyles.Any, null, out factor))
			{
				return ErrorMessages[InvalidValueIndex];
			}
		}
		double rate = factor / life;
		double total = 0.0;
		// Each pass depreciates the remaining book value by rate: cost 1000, salvage 100, life 5
		// and period 2 give 400, then 600*0.4 = 240, which is returned. A period below 1 skips the
		// loop and returns 0.
		for (int current = 1; current <= period; current++)
		{
			// Only in the period equal to life is the rest down to salvage taken instead, so a
			// fractional life never reaches this branch.
			if (current != life)
			{
				depreciation = (cost - total) * rate;
			}
			else
			{
				depreciation = cost - salvage - total;
			}
			total += depreciation;
		}
		return depreciation.ToString();
	}

	public string ConvertRadiansToDegrees(string A_0)
	{
		double radians;
		double degrees = 0.0;
		if (!double.TryParse(EvaluateFormula(A_0), System.Globalization.NumberStyles.Any, null, out radians))
		{
			return ErrorMessages[InvalidValueIndex];
		}
		degrees = 180.0 * radians / Math.PI;
		return degrees.ToString();
	}

	public string ComputeSumOfSquaredDeviations(string A_0)
	{
		double[] values = ParseNumericValues(A_0);
		int count = values.GetLength(0);
		if (count <= 0)
		{
			return ErrorMessages[DefaultErrorIndex];
		}
		double mean = 0.0;
		// The mean is found first and then squared distances from it are summed, so values 1, 2
		// and 3 give mean 2 and sum 2.
		for (int index = 0; index < count; index++)
		{
			mean += values[index];
		}
		mean /= (double)count;
		double sum = 0.0;
		for (int index = 0; index < count; index++)
		{
			double deviation = values[index] - mean;
			sum += deviation * deviation;
		}
		return sum.ToString();
	}

	public string FormatCurrencyValue(string A_0)
	{
		double value;
		double decimals;
		int key = 18;
		string[] args = SplitArguments(A_0);
		string valueText = args[0];
		string decimalsText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("h", key);
		// Without a second argument, the decimals text comes from the same call with key 18 that
		// also yields the pattern.
		if (args.GetLength(0) == 2)
		{
			decimalsText = args[1];
		}
		valueText = EvaluateFormula(valueText);
		decimalsText = EvaluateFormula(decimalsText);
		// A value that fails to parse leaves value at 0 rather than returning an error.
		double.TryParse(valueText, System.Globalization.NumberStyles.Any, null, out value);
		if (!double.TryParse(decimalsText, System.Globalization.NumberStyles.Any, null, out decimals))
		{
			decimals = 2.0;
		}
		// The culture's format is cloned so the digit change affects only this call. The (int)
		// cast truncates, so 2.7 decimals gives 2.
		System.Globalization.NumberFormatInfo format = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
		format.CurrencyDecimalDigits = (int)decimals;
		System.IFormatProvider provider = format;
		string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("h", key);
		object[] formatArgs = new object[1];
		formatArgs[0] = value;
		return string.Format(provider, pattern, formatArgs);
	}
}
