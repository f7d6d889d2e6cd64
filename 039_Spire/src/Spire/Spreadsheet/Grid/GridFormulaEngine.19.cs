/*
 * Statistical spreadsheet functions that each take the raw argument text of a formula call, split
 * it on ArgumentSeparator2, and turn the pieces into numbers through EvaluateFormulaText or
 * ParseNumericValues. Each returns its result as a string formatted with the current culture. Bad
 * input mostly comes back as an ErrorMessages entry rather than an exception. Some functions build
 * on others: Quartile rewrites its arguments and calls Percentile, RSquared squares the output of
 * Correlation, and Skewness uses the private StandardDeviation helper, which also returns the mean
 * through an out parameter.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
	internal partial class GridFormulaEngine : FormulaEngineBase
	{
		/// <summary>
		/// Computes Pearson correlation from the means and from the sums of deviation products and
		/// squared deviations. For example, x 1,2,3 against y 2,4,6 gives deviations -1,0,1 and
		/// -2,0,2, so the covariance sum is 4, the squares are 2 and 8, and 4 / sqrt(16) = 1.
		/// </summary>
		public string Correlation(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			string result;
			if (count == 2)
			{
				double[] firstValues = this.ParseNumericValues(parts[0]);
				double[] secondValues = this.ParseNumericValues(parts[1]);
				int valueCount = secondValues.GetLength(0);
				// Both series need at least two values and the same length. If either series is
				// constant, the root is zero and the double division yields NaN instead of an
				// error message.
				if (valueCount < 2)
				{
					result = this.ErrorMessages[this.ArgumentCountIndex];
				}
				else if (valueCount != firstValues.GetLength(0))
				{
					result = this.ErrorMessages[this.ArgumentCountIndex];
				}
				else
				{
					double secondMean = 0.0;
					double firstMean = 0.0;
					for (int i = 0; i < valueCount; i++)
					{
						secondMean += secondValues[i];
						firstMean += firstValues[i];
					}
					secondMean /= (double)valueCount;
					firstMean /= (double)valueCount;
					double covariance = 0.0;
					double secondSquares = 0.0;
					double firstSquares = 0.0;
					for (int j = 0; j < valueCount; j++)
					{
						double secondDeviation = secondValues[j] - secondMean;
						double firstDeviation = firstValues[j] - firstMean;
						covariance += secondDeviation * firstDeviation;
						secondSquares += secondDeviation * secondDeviation;
						firstSquares += firstDeviation * firstDeviation;
					}
					double correlation = covariance / Math.Sqrt(secondSquares * firstSquares);
					result = correlation.ToString();
				}
			}
			else
			{
				result = this.ErrorMessages[this.ArgumentCountIndex];
			}
			return result;
		}

		/// <summary>
		/// Interpolates linearly between sorted values placed at equal steps of 1/(n-1) across
		/// 0..1. For values 10,20,30,40 and fraction 0.5, the step is 1/3, the first segment end
		/// above 0.5 is at i = 1, the local fraction is (0.5 - 1/3) / (1/3) = 0.5, and the result
		/// is 20 + 0.5 * 10 = 25.
		/// </summary>
		public string Percentile(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			string result;
			if (count == 2)
			{
				string text = this.EvaluateFormulaText(parts[1]);
				double fraction;
				if (!double.TryParse(text, NumberStyles.Any, null, out fraction))
				{
					result = this.ErrorMessages[this.AltResultIndex];
				}
				else
				{
					if (fraction > 1.0 || fraction < 0.0)
					{
						result = this.ErrorMessages[this.AltResultIndex];
					}
					else
					{
						double[] values = this.ParseNumericValues(parts[0]);
						int valueCount = values.GetLength(0);
						Array.Sort<double>(values);
						double step = 1.0 / (double)(valueCount - 1);
						// Defaults to the largest value, which is kept when the fraction is 1 and
						// no segment end exceeds it. With a single value the step is infinite, the
						// loop does not run, and that value is returned.
						double value = values[valueCount - 1];
						for (int i = 0; i < valueCount - 1; i++)
						{
							if ((double)(i + 1) * step > fraction)
							{
								fraction = (fraction - (double)i * step) / step;
								value = values[i] + fraction * (values[i + 1] - values[i]);
								break;
							}
						}
						result = value.ToString();
					}
				}
			}
			else
			{
				result = this.ErrorMessages[this.ArgumentCountIndex];
			}
			return result;
		}

		/// <summary>
		/// Returns where a target falls within the sorted data as a fraction between 0 and 1,
		/// interpolating when the target lies between two data points.
		/// </summary>
		public string PercentRank(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			if (count != 2 && count != 3)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			// Without a third argument, the significance defaults to 3.
			double significance = 3.0;
			string text = this.EvaluateFormulaText(parts[1]);
			double target;
			if (!double.TryParse(text, NumberStyles.Any, null, out target))
			{
				return this.ErrorMessages[this.AltResultIndex];
			}
			if (count == 3)
			{
				text = this.EvaluateFormulaText(parts[2]);
				if (!double.TryParse(text, NumberStyles.Integer, null, out significance) || significance < 1.0)
				{
					return this.ErrorMessages[this.AltResultIndex];
				}
			}
			double[] values = this.ParseNumericValues(parts[0]);
			int valueCount = values.GetLength(0);
			Array.Sort<double>(values);
			// Stays at 1 when no value exceeds the target, that is, when the target is at or above
			// the maximum.
			double rank = 1.0;
			for (int i = 0; i < valueCount; i++)
			{
				if (values[i] > target)
				{
					int duplicates = 0;
					while (duplicates + i < valueCount && values[duplicates + i] == target)
					{
						duplicates++;
					}
					// The first value above the target is at i. For data 1..5 and target 3, i = 3,
					// so the rank is 2/4 = 0.5. Because values[2] is not below 3, no interpolation
					// follows.
					rank = (double)(i - 1) / (double)(valueCount - duplicates - 1);
					if (i > 0 && values[i - 1] < target)
					{
						double upperRank = (double)i / (double)(valueCount - 1);
						// Blends from the rank of the value below the target toward this lower
						// rank. For data 1..5 and target 2.5, the base rank is 1/4 = 0.25 and
						// upperRank is 0.5, giving 0.5 + (0.25 - 0.5) * (1 - 0.5) = 0.375.
						rank = upperRank + (rank - upperRank) * (1.0 - (target - values[i - 1]) / (values[i] - values[i - 1]));
					}
					break;
				}
			}
			// The format ends with one more '#' than the significance, and the last character of
			// the formatted text is then dropped.
			string format = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6) + new string('#', (int)(significance + 1.0));
			string formatted = rank.ToString(format);
			return formatted.Substring(0, formatted.Length - 1);
		}

		/// <summary>
		/// Both inputs are made integers by adding 0.1 and truncating, so 4.98 becomes 5 while 4.8
		/// becomes 4. The result is the product of the chosen count of largest integers up to the
		/// total: 5 and 2 give 4 * 5 = 20. A chosen count of zero or less leaves the product at 1.
		/// </summary>
		public string Combinations(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			string result;
			if (count == 2)
			{
				string text = this.EvaluateFormulaText(parts[0]);
				double number;
				if (!double.TryParse(text, NumberStyles.Any, null, out number))
				{
					result = this.ErrorMessages[this.AltResultIndex];
				}
				else
				{
					text = this.EvaluateFormulaText(parts[1]);
					double chosen;
					if (!double.TryParse(text, NumberStyles.Any, null, out chosen))
					{
						result = this.ErrorMessages[this.AltResultIndex];
					}
					else
					{
						int chosenCount = (int)(chosen + 0.1);
						int totalCount = (int)(number + 0.1);
						double product = 1.0;
						for (int i = totalCount - chosenCount + 1; i <= totalCount; i++)
						{
							product *= (double)i;
						}
						result = product.ToString();
					}
				}
			}
			else
			{
				// Wrong arity here reports ArgumentErrorIndex2, not ArgumentCountIndex.
				result = this.ErrorMessages[this.ArgumentErrorIndex2];
			}
			return result;
		}

		public string PoissonDistribution(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			if (count != 3)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			double probability = 0.0;
			for (int i = 0; i < count; i++)
			{
				parts[i] = this.EvaluateFormulaText(parts[i]);
			}
			double events;
			double mean;
			if (!double.TryParse(parts[0], NumberStyles.Any, null, out events) || !double.TryParse(parts[1], NumberStyles.Any, null, out mean))
			{
				// If either of the first two arguments is not numeric, "0" is returned instead of
				// an error message.
				return probability.ToString();
			}
			// The third argument selects the cumulative form when it equals DateBasisToken or the
			// second token; any other text gives the single-point form.
			bool cumulative = parts[2] == this.DateBasisToken || parts[2] == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 17);
			// The event count is truncated toward zero.
			int eventCount = (int)events;
			if (cumulative)
			{
				double factorial = 1.0;
				probability = 0.0;
				double power = 1.0;
				// Each term uses k! and mean^k, both updated after they are added. With mean 2 and
				// one event, the sum is 1 + 2 = 3, times e^-2, about 0.406.
				for (int k = 0; k <= eventCount; k++)
				{
					probability += power / factorial;
					factorial *= (double)(k + 1);
					power *= mean;
				}
				probability = Math.Exp(-mean) * probability;
			}
			else
			{
				double factorial = 1.0;
				// Starting at 2 makes 0! and 1! equal 1. With mean 2 and two events, the result is
				// e^-2 * 4 / 2, about 0.271.
				for (int k = 2; k <= eventCount; k++)
				{
					factorial *= (double)k;
				}
				probability = Math.Exp(-mean) * Math.Pow(mean, (double)eventCount) / factorial;
			}
			return probability.ToString();
		}

		/// <summary>
		/// Sums entries of the second range whose partner in the first range lies between the
		/// bounds, inclusive. Without a fourth argument, only criteria equal to the lower bound
		/// count. Criteria 1,2,3, sums 10,20,30 and bounds 2..3 give 50.
		/// </summary>
		public string ConditionalSum(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			if (count != 3 && count != 4)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			string text = this.EvaluateFormulaText(parts[2]);
			double lowerBound = 0.0;
			if (!double.TryParse(text, NumberStyles.Any, null, out lowerBound))
			{
				return this.ErrorMessages[this.AltResultIndex];
			}
			double upperBound = lowerBound;
			if (count == 4)
			{
				text = this.EvaluateFormulaText(parts[3]);
				// The parse result is ignored. A non-numeric upper bound becomes 0, because
				// TryParse sets its out value to zero on failure.
				double.TryParse(text, NumberStyles.Any, null, out upperBound);
			}
			double[] sumValues = this.ParseNumericValues(parts[1]);
			double[] criteriaValues = this.ParseNumericValues(parts[0]);
			int valueCount = criteriaValues.GetLength(0);
			if (valueCount != sumValues.GetLength(0))
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			double sum = 0.0;
			for (int i = 0; i < valueCount; i++)
			{
				double criterion = criteriaValues[i];
				if (criterion >= lowerBound && criterion <= upperBound)
				{
					sum += sumValues[i];
				}
			}
			return sum.ToString();
		}

		public string Quartile(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			if (count != 2)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			string text = this.EvaluateFormulaText(parts[1]);
			double quart;
			if (!double.TryParse(text, NumberStyles.Integer, null, out quart) || quart < 0.0 || quart > 4.0)
			{
				return this.ErrorMessages[this.AltResultIndex];
			}
			double fraction = quart * 0.25;
			// The quartile number 0..4 becomes a fraction in steps of 0.25. It is then turned back
			// into text and passed to Percentile, which parses it again.
			return this.Percentile(parts[0] + GridFormulaEngine.ArgumentSeparator2 + fraction.ToString());
		}

		/// <summary>
		/// Counts the numeric cells in the range that lie above the first argument, or below it
		/// when the third argument is 1. It adds one more if any cell equals the first argument:
		/// for cells 10,20,30 and 20, one value is above and one is equal, so the result is 2.
		/// </summary>
		public string CountIf(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			if (count != 2 && count != 3)
			{
				return this.ErrorMessages[this.ArgumentCountIndex];
			}
			int matches = 0;
			string text = this.EvaluateFormulaText(parts[0]);
			double criterion;
			if (!double.TryParse(text, NumberStyles.Any, null, out criterion))
			{
				// A non-numeric first argument gives "0".
				return matches.ToString();
			}
			double order = 0.0;
			if (count == 3)
			{
				text = this.EvaluateFormulaText(parts[2]);
				double.TryParse(text, NumberStyles.Integer, null, out order);
			}
			string range = parts[1];
			double value = 0.0;
			bool found = false;
			if (range.IndexOf(':') <= -1)
			{
				// Only a range written with ':' is examined; anything else gives "0".
				return matches.ToString();
			}
			string[] cells = this.ExpandRangeReferences2(range);
			for (int i = 0; i < cells.Length; i++)
			{
				string cell = cells[i];
				try
				{
					text = this.EvaluateFormulaText(cell);
				}
				catch (Exception ex)
				{
					// An evaluation failure in any cell ends the count and returns that
					// exception's message as the result.
					return ex.Message;
				}
				if (!double.TryParse(text, NumberStyles.Any, null, out value))
				{
					continue;
				}
				if (order != 1.0)
				{
					if (value > criterion)
					{
						matches++;
					}
					else if (value == criterion)
					{
						found = true;
					}
				}
				else
				{
					if (value < criterion)
					{
						matches++;
					}
					else if (value == criterion)
					{
						found = true;
					}
				}
			}
			// Any number of cells equal to the first argument adds only one.
			if (found)
			{
				matches++;
			}
			return matches.ToString();
		}

		public string RSquared(string arguments)
		{
			string text = this.Correlation(arguments);
			double value = 0.0;
			// If Correlation returned an error message, parsing fails, the value is left at 0, and
			// "0" is returned.
			bool parsed = double.TryParse(text, NumberStyles.Any, null, out value);
			if (parsed)
			{
				value *= value;
			}
			return value.ToString();
		}

		public string Skewness(string arguments)
		{
			// The sum of cubed standardized deviations is scaled by n / ((n-1)(n-2)), so at least
			// three values are required. For 1,2,6 the mean is 3 and the standard deviation is
			// sqrt(7); the cubes sum to 18 / 7^1.5 ≈ 0.972, and 0.972 * 1.5 ≈ 1.458.
			double[] values = this.ParseNumericValues(arguments);
			int valueCount = values.GetLength(0);
			string result;
			if (valueCount < 3)
			{
				result = this.ErrorMessages[this.AltResultIndex];
			}
			else
			{
				double mean = 0.0;
				double deviation = this.StandardDeviation(values, out mean);
				double cubedSum = 0.0;
				for (int i = 0; i < valueCount; i++)
				{
					cubedSum += Math.Pow((values[i] - mean) / deviation, 3.0);
				}
				double skewness = (double)valueCount * cubedSum / (double)(valueCount - 1) / (double)(valueCount - 2);
				result = skewness.ToString();
			}
			return result;
		}

		/// <summary>
		/// Uses the n-1 divisor. It also hands back the mean so that callers can standardize
		/// deviations without summing again.
		/// </summary>
		private double StandardDeviation(double[] values, out double mean)
		{
			int valueCount = values.GetLength(0);
			mean = 0.0;
			int index = 0;
			while (index < valueCount)
			{
				mean += values[index];
				index++;
			}
			mean /= (double)valueCount;
			double squaredSum = 0.0;
			for (int i = 0; i < valueCount; i++)
			{
				double deviation = values[i] - mean;
				squaredSum += deviation * deviation;
			}
			return Math.Sqrt(squaredSum / (double)(valueCount - 1));
		}

		/// <summary>
		/// Least-squares slope of the first series against the second, which needs more than two
		/// points. For x 1,2,3 and y 2,4,7, the means are 2 and 13/3, the covariance sum is 5, the
		/// x squares sum to 2, and the slope is 2.5.
		/// </summary>
		public string Slope(string arguments)
		{
			string[] parts = arguments.Split(new char[]
			{
				GridFormulaEngine.ArgumentSeparator2
			});
			int count = parts.GetLength(0);
			string result;
			if (count == 2)
			{
				double[] yValues = this.ParseNumericValues(parts[0]);
				double[] xValues = this.ParseNumericValues(parts[1]);
				int valueCount = xValues.GetLength(0);
				if (valueCount <= 2)
				{
					result = this.ErrorMessages[this.ArgumentCountIndex];
				}
				else if (valueCount != yValues.GetLength(0))
				{
					result = this.ErrorMessages[this.ArgumentCountIndex];
				}
				else
				{
					double xMean = 0.0;
					double yMean = 0.0;
					for (int i = 0; i < valueCount; i++)
					{
						xMean += xValues[i];
						yMean += yValues[i];
					}
					xMean /= (double)valueCount;
					yMean /= (double)valueCount;
					double covariance = 0.0;
					double xSquares = 0.0;
					for (int j = 0; j < valueCount; j++)
					{
						double xDeviation = xValues[j] - xMean;
						covariance += xDeviation * (yValues[j] - yMean);
						xSquares += xDeviation * xDeviation;
					}
					double slope = covariance / xSquares;
					result = slope.ToString();
				}
			}
			else
			{
				result = this.ErrorMessages[this.ArgumentCountIndex];
			}
			return result;
		}
	}
}
