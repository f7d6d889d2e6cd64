/*
 * Worksheet functions for a formula evaluator, each taking raw argument text and returning its
 * answer as a string. Most split the text with SplitArguments, resolve each piece through
 * EvaluateFormula and parse the result as a double. Bad input is mostly reported by returning an
 * entry from ErrorMessages: DefaultErrorIndex for a wrong argument count, InvalidValueIndex for
 * values that do not parse. Arguments containing ':' are expanded into cells with ExpandRange.
 * Some functions pass rebuilt argument text to ComputePercentile or RoundToDigits, and the random
 * generator is kept in a field between calls.
 */
using System;
using System.Resources;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet;

internal partial class FormulaEvaluator2 : System.IDisposable
{
		public string MultiplyParsedValues(string arguments)
		{
			double product = 1;
			bool isEmpty = true;
			// arguments is passed by ref, so the text that gets split is whatever UnquoteName
			// leaves in it.
			this.UnquoteName(ref arguments);
			string[] values = this.SplitArguments(arguments);
			string[] items = values;

			for (int index = 0; index < items.Length; index++)
			{
				string item = items[index];

				if (item.IndexOf(':') > -1)
				{
					string[] cells = this.ExpandRange(item);

					for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
					{
						string cell = cells[cellIndex];

						try
						{
							cell = this.EvaluateFormula(cell);
						}
						catch (Exception ex)
						{
							// The first evaluation exception stops the whole product and its
							// message becomes the result.
							return ex.Message;
						}

						// Empty or non-numeric cells are skipped rather than treated as zero, so
						// A1:A3 holding 2, blank, 5 yields 10.
						if (cell.Length > 0 && double.TryParse(cell, NumberStyles.Any, null, out double cellValue))
						{
							product *= cellValue;
							isEmpty = false;
						}
					}
				}
				else
				{
					string value;

					try
					{
						value = this.EvaluateFormula(item);
					}
					catch (Exception ex)
					{
						return ex.Message;
					}

					if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out double itemValue))
					{
						product *= itemValue;
						isEmpty = false;
					}
				}
			}

			// Without this flag, input with no numeric value would return the neutral starting
			// product 1.
			if (isEmpty)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
			}

			return product.ToString();
		}

		public string ComputeRate2(string arguments)
		{
			string[] values = this.SplitArguments(arguments);
			int count = values.GetLength(0);

			if (count != 3 && count != 4 && count != 5)
			{
				// Accepts rate, periods, payment, and optionally a future value and a 0/1 type.
				return this.ErrorMessages[this.DefaultErrorIndex];
			}

			double futureValue = 0;
			double type = 0;

			for (int index = 0; index < count; index++)
			{
				// Every argument is evaluated before any parsing; there is no try here, so an
				// evaluation exception leaves this method.
				values[index] = this.EvaluateFormula(values[index]);
			}

			if (!double.TryParse(values[0], NumberStyles.Any, null, out double rate))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			if (!double.TryParse(values[1], NumberStyles.Any, null, out double periods))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			if (!double.TryParse(values[2], NumberStyles.Any, null, out double payment))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			// count is 4 or 5 here, so a fourth value exists.
			if (count != 3 && !double.TryParse(values[3], NumberStyles.Any, null, out futureValue))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			if (count > 4 && !double.TryParse(values[4], NumberStyles.Any, null, out type))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			// Type is collapsed to 0 or 1, so -0.7 counts as 1 and 0.3 as 0.
			if (Math.Abs(type) > 0.5)
			{
				type = 1;
			}
			else
			{
				type = 0;
			}

			double Q = Math.Pow(1 + rate, periods);
			// Closed-form present value: with rate 0.1, periods 2, payment 100, fv 0, type 0, Q is
			// 1.21 and the result is 100·(1−1.21)/0.121 ≈ -173.55.
			double result = (payment * (1 + rate * type) * (1 - Q) - rate * futureValue) / (rate * Q);
			return result.ToString();
		}

		public string FormatQuarterValue(string arguments)
		{
			string[] values = this.SplitArguments(arguments);
			int count = values.GetLength(0);

			if (count != 2)
			{
				return this.ErrorMessages[this.DefaultErrorIndex];
			}

			string option = this.EvaluateFormula(values[1]);

			// NumberStyles.Integer rejects text such as "1.5", so only whole quartile numbers
			// pass.
			if (!double.TryParse(option, NumberStyles.Integer, null, out double quart))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			if (!(quart >= 0) || !(quart <= 4))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			string data = values[0];
			// Quartile q becomes fraction q·0.25 (3 gives 0.75), appended to the data with the
			// list separator and forwarded as percentile arguments.
			return this.ComputePercentile(data + this.GetListSeparator() + (quart * 0.25).ToString());
		}

		public string ToRadians(string arguments)
		{
			if (!double.TryParse(this.EvaluateFormula(arguments), NumberStyles.Any, null, out double num))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			// Degrees to radians: 180 gives π.
			double radians = Math.PI * num / 180;
			return radians.ToString();
		}

		public string NextRandomNumber(string arguments)
		{
			// The generator is created once and reused, so successive calls continue one sequence;
			// arguments are ignored.
			if (this.randomGenerator == null)
			{
				this.randomGenerator = new Random();
			}

			double value = this.randomGenerator.NextDouble();
			return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}

		public string CountSearchSteps(string arguments)
		{
			string[] values = this.SplitArguments(arguments);
			int count = values.GetLength(0);

			if (count != 2 && count != 3)
			{
				return this.ErrorMessages[this.DefaultErrorIndex];
			}

			int rank = 0;
			string number = this.EvaluateFormula(values[0]);

			if (!double.TryParse(number, NumberStyles.Any, null, out double target))
			{
				// A non-numeric target yields rank 0, not an error.
				return rank.ToString();
			}

			double order = 0;

			if (count == 3)
			{
				number = this.EvaluateFormula(values[2]);
				// If the order does not parse it stays 0; only exactly 1 selects ascending, any
				// other value descending.
				double.TryParse(number, NumberStyles.Integer, null, out order);
			}

			string numbers = values[1];
			bool found = false;

			// Without a ':' range the rank stays 0.
			if (numbers.IndexOf(':') > -1)
			{
				string[] cells = this.ExpandRange(numbers);

				for (int i = 0; i < cells.Length; ++i)
				{
					try
					{
						number = this.EvaluateFormula(cells[i]);
					}
					catch (Exception ex)
					{
						// With propagateErrors set, the stored last error is rethrown instead of
						// returning the message.
						if (this.propagateErrors && this.GetLastError() != null)
						{
							throw this.GetLastError();
						}

						return ex.Message;
					}

					if (!double.TryParse(number, NumberStyles.Any, null, out double value))
					{
						continue;
					}

					// Descending counts larger values, ascending counts smaller ones; equal values
					// only mark the target as found.
					if (order != 1)
					{
						if (value > target)
						{
							++rank;
						}
						else if (value == target)
						{
							found = true;
						}
					}
					else
					{
						if (value < target)
						{
							++rank;
						}
						else if (value == target)
						{
							found = true;
						}
					}
				}

				// The target's own position adds one: target 5 in {9,5,3} descending gives 1
				// larger value plus 1, so 2; an absent target gets no extra step.
				if (found)
				{
					++rank;
				}
			}

			return rank.ToString();
		}

		public string SolveByNewtonIteration(string arguments)
		{
			string[] values = this.SplitArguments(arguments);
			int count = values.GetLength(0);

			if (count < 3 || count > 6)
			{
				return this.ErrorMessages[this.DefaultErrorIndex];
			}

			double futureValue = 0;
			double type = 0;
			// Arguments are periods, payment, present value, and optional future value, type and
			// starting guess, which defaults to 0.1.
			double guess = 0.1;

			for (int counter = 0; counter < count; ++counter)
			{
				values[counter] = this.EvaluateFormula(values[counter]);
			}

			if (!double.TryParse(values[0], NumberStyles.Any, null, out double periods))
				return this.ErrorMessages[this.InvalidValueIndex];

			if (!double.TryParse(values[1], NumberStyles.Any, null, out double payment))
				return this.ErrorMessages[this.InvalidValueIndex];

			if (!double.TryParse(values[2], NumberStyles.Any, null, out double presentValue))
				return this.ErrorMessages[this.InvalidValueIndex];

			if (count > 3 && !double.TryParse(values[3], NumberStyles.Any, null, out futureValue))
				return this.ErrorMessages[this.InvalidValueIndex];

			if (count > 4 && !double.TryParse(values[4], NumberStyles.Any, null, out type))
				return this.ErrorMessages[this.InvalidValueIndex];

			if (count > 5 && !double.TryParse(values[5], NumberStyles.Any, null, out guess))
				return this.ErrorMessages[this.InvalidValueIndex];

			if (Math.Abs(type) > 0.5)
			{
				type = 1;
			}
			else
			{
				type = 0;
			}

			// Newton iteration on the rate, at most 20 steps, stopping once a step is under 1e-7.
			for (int iteration = 0; iteration < 20; iteration++)
			{
				// Pow receives |guess+1|, since a negative base with a fractional exponent would
				// give NaN.
				double absolute = Math.Abs(guess + 1);
				double eps = Math.Pow(absolute, periods);
				double epsq = Math.Pow(absolute, periods - 1);
				double firstVal = guess * (futureValue + presentValue * eps);
				double firstDer = (1 + guess * type) * (1 - eps);
				double secondVal = futureValue + presentValue * (eps + guess * periods * epsq);
				double secondDer = (1 + guess * type) * -periods * epsq + (1 - eps) * type;
				// firstVal/firstDer is the payment implied by the current rate; div is its
				// derivative by the quotient rule, with secondVal and secondDer the derivatives of
				// numerator and denominator.
				double div = (secondVal * firstDer - firstVal * secondDer) / (firstDer * firstDer);
				double dif = payment - firstVal / firstDer;
				// The step equals (payment − implied)/derivative, moving the guess toward the rate
				// whose implied payment matches.
				double increment = dif / div;

				guess += increment;

				if (Math.Abs(increment) < 1e-07)
				{
					return guess.ToString();
				}
			}

			// No convergence within 20 steps is reported as an invalid value.
			return this.ErrorMessages[this.InvalidValueIndex];
		}

		public string ApplyPrefixRule(string arguments)
		{
			string[] elements = this.SplitArguments(arguments);
			int numberOfElements = elements.GetLength(0);

			if (numberOfElements != 1 && numberOfElements != 2)
			{
				return this.ErrorMessages[this.DefaultErrorIndex];
			}

			string option = elements[0];
			option = this.EvaluateFormula(option);

			// A value wrapped in Delimiter on both sides is kept wrapped after cutting.
			bool quoted = option.StartsWith(this.Delimiter) && option.EndsWith(this.Delimiter);

			string length;

			if (numberOfElements == 2)
			{
				length = elements[1];
			}
			else
			{
				length = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
			}

			if (length.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) > -1)
			{
				// If the length text contains the same string used as the default, that string is
				// returned unchanged.
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
			}

			length = this.EvaluateExpression(length);
			// int.Parse throws if the evaluated length is not an integer; a quoted value gets one
			// extra character for its closing delimiter.
			int numChars = int.Parse(length) + (quoted ? 1 : 0);

			int startIndex = 0;

			// Keeps the last numChars characters; if the value is shorter, it stays whole.
			if (option.Length >= numChars)
			{
				startIndex = option.Length - numChars;
			}

			option = option.Substring(startIndex);

			// With " as delimiter, "hello" and length 3 keep llo plus the closing quote, and the
			// opening quote is put back.
			if (quoted && !option.StartsWith(this.Delimiter))
			{
				option = this.Delimiter + option;
			}

			return option;
		}

		public string RoundToDigits(string arguments)
		{
			string[] values = this.SplitArguments(arguments);
			int count = values.GetLength(0);

			if (count == 1)
			{
				// One argument rounds to a whole number through Math.Round's default mode, which
				// takes 2.5 to 2.
				return this.ApplyNumericFunction(arguments, new FormulaEvaluator2.UnaryFunction(Math.Round)).ToString();
			}

			if (count != 2)
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			double number = 0;
			double digits = 0;
			double result;
			string any1 = this.EvaluateFormula(values[0]);
			string any2 = this.EvaluateFormula(values[1]);

			// Blank arguments leave number or digits at 0 instead of failing.
			if (any1.Length != 0 && !double.TryParse(any1, NumberStyles.Any, null, out number))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			if (any2.Length != 0 && !double.TryParse(any2, NumberStyles.Any, null, out digits))
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			if (digits > 0)
			{
				// Positive digits round halves away from zero; a fractional count is truncated by
				// the cast, so 2.7 digits means 2.
				result = Math.Round(number, (int) digits, MidpointRounding.AwayFromZero);
			}
			else
			{
				// Zero or negative digits round to a power of ten: 1234 with -2 gives factor 100,
				// 12.34 rounds to 12, result 1200.
				double factor = Math.Pow(10, -digits);
				result = Math.Round(number / factor) * factor;
			}

			return result.ToString();
		}

		public string RoundHalfAwayFromZero(string arguments)
		{
			double number = 0;
			string[] values = this.SplitArguments(arguments);
			int count = values.GetLength(0);

			if (count == 1)
			{
				double.TryParse(this.EvaluateFormula(arguments), NumberStyles.Any, null, out number);
				// Moving the value toward zero by just under half a unit before rounding: 2.7
				// becomes 2.2000000001 and rounds to 2, and -2.7 gives -2.
				number -= 0.4999999999 * Math.Sign(number);
				return this.RoundToDigits(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), number));
			}

			if (count != 2)
			{
				return this.ErrorMessages[this.InvalidValueIndex];
			}

			double digits = 0;
			double.TryParse(this.EvaluateFormula(values[0]), NumberStyles.Any, null, out number);
			// Unparsable inputs are not reported; they leave number or digits at 0.
			double.TryParse(this.EvaluateFormula(values[1]), NumberStyles.Any, null, out digits);
			// The unit scales with digits: 3.14159 with 2 digits loses 0.004999999999, giving
			// 3.136590000001, which rounds to 3.14.
			number -= 0.4999999999 * Math.Pow(10, -digits) * Math.Sign(number);
			// The adjusted number and digits are written back into argument text joined by the
			// list separator and rounded by RoundToDigits.
			return this.RoundToDigits(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), number, this.GetListSeparator(), digits));
		}
}
