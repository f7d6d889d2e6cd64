/*
 * Implements statistical spreadsheet functions: harmonic mean, hypergeometric and binomial
 * probabilities, regression intercept, and chi-squared tail, inverse and goodness-of-fit tests,
 * plus a normal density helper. Each public function receives its argument text and splits it on
 * ArgumentSeparator2. It evaluates the parts through EvaluateFormulaText or ParseNumericValues and
 * parses them with the current culture. It returns the result as a string, or an ErrorMessages
 * entry for a wrong argument count (where checked) or invalid values. BinomialCoefficient is
 * shared by the hypergeometric and exact binomial calculations. ChiSquareCdf serves the p-value,
 * the goodness-of-fit test and the inverse search, which calls it repeatedly while narrowing in on
 * x.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// In deze class worden de berekeningen verricht
	/// </summary>
	internal partial class GridFormulaEngine:FormulaEngineBase
	{
		/// <summary>
		/// Calculates the harmonic mean of the arguments; empty and zero values are skipped
		/// </summary>
		public string HarmonicMean(string arguments)
		{
			string value = null;
			double number = 0.0;
			double sum = 0.0;
			int count = 0;
			// A part containing ':' is treated as a range and expanded to its cells; any other
			// part is evaluated on its own.
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partIndex = 0;
			while (partIndex < parts.Length)
			{
				string part = parts[partIndex];
				if (part.IndexOf(':') > -1)
				{
					string[] cells = this.ExpandRangeReferences2(part);
					int cellIndex = 0;
					while (cellIndex < cells.Length)
					{
						string cell = cells[cellIndex];
						try
						{
							// An evaluation error stops the whole calculation, and its message is
							// returned as the result text.
							value = this.EvaluateFormulaText(cell);
						}
						catch (Exception ex)
						{
							return ex.Message;
						}
						// Only non-empty text that parses as a nonzero number counts; zeros are
						// skipped because their reciprocal is undefined, and non-numeric text is
						// ignored rather than reported.
						if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, (IFormatProvider)null, out number) && number != 0.0)
						{
							count++;
							sum += 1.0/number;
						}
						++cellIndex;
					}
				}
				else
				{
					try
					{
						value = this.EvaluateFormulaText(part);
					}
					catch (Exception ex)
					{
						return ex.Message;
					}
					if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, (IFormatProvider)null, out number) && number != 0.0)
					{
						count++;
						sum += 1.0/number;
					}
				}
				++partIndex;
			}
			// The mean is count divided by the sum of reciprocals, e.g. 1, 2 and 4 give 3/1.75 ≈
			// 1.714; with no accepted values sum stays 0 and "0" is returned.
			if (count > 0)
			{
				sum = count/sum;
			}
			return sum.ToString();
		}
		
		/// <summary>
		/// Calculates the number of combinations of k items out of n
		/// </summary>
		private double BinomialCoefficient(int k, int n)
		{
			// numerator is the product k+1..n, i.e. n!/k!, and denominator the product 2..n-k,
			// i.e. (n-k)!, so the result is n over k; for k=2, n=5 that is 60/6 = 10. When k ≥ n
			// both loops are skipped and 1 is returned.
			double numerator = 1.0;
			int factor = k + 1;
			while (factor <= n)
			{
				numerator *= factor;
				factor++;
			}
			double denominator = 1.0;
			int divisor = 2;
			while (divisor <= n - k)
			{
				denominator *= divisor;
				divisor++;
			}
			return numerator/denominator;
		}
		
		/// <summary>
		/// Calculates the hypergeometric distribution: the probability of a given number
		/// of successes in a sample taken from a finite population
		/// </summary>
		public string HypergeometricProbability(string arguments)
		{
			double parsedSuccesses = 0.0;
			double parsedSampleSize = 0.0;
			double parsedPopulationSuccesses = 0.0;
			double parsedPopulationSize = 0.0;
			double result = 0.0;
			int index = 0;

			// Exactly four arguments are required: successes in the sample, sample size, successes
			// in the population and population size.
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partCount = parts.GetLength(0);
			if (partCount != 4)
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			while (index < partCount)
			{
				parts[index] = this.EvaluateFormulaText(parts[index]);
				++index;
			}
			// Parsing with NumberStyles.Integer rejects fractional or exponent text; if any
			// argument fails, result stays 0 and "0" is returned rather than an error.
			if (double.TryParse(parts[0], NumberStyles.Integer, (IFormatProvider)null, out parsedSuccesses) && double.TryParse(parts[1], NumberStyles.Integer, (IFormatProvider)null, out parsedSampleSize) && double.TryParse(parts[2], NumberStyles.Integer, (IFormatProvider)null, out parsedPopulationSuccesses) && double.TryParse(parts[3], NumberStyles.Integer, (IFormatProvider)null, out parsedPopulationSize))
			{
				int successes = (int)parsedSuccesses;
				int sampleSize = (int)parsedSampleSize;
				int populationSuccesses = (int)parsedPopulationSuccesses;
				int populationSize = (int)parsedPopulationSize;
				// Rejects counts that cannot occur: negative successes, more successes than the
				// sample or the population holds, or a sample larger than the population.
				if (successes < 0 || sampleSize < successes || populationSuccesses < 0 || populationSize < populationSuccesses || successes > populationSuccesses || sampleSize > populationSize)
				{
					return ErrorMessages[ArgumentErrorIndex];
				}
				// Ways to pick the successes times ways to pick the failures, over all possible
				// samples; e.g. arguments 1, 2, 3, 5 give 3·2/10 = 0.6.
				result = this.BinomialCoefficient(successes, populationSuccesses)*this.BinomialCoefficient(sampleSize - successes, populationSize - populationSuccesses)/this.BinomialCoefficient(sampleSize, populationSize);
			}
			return result.ToString();
		}
		/// <summary>
		/// Calculates the intercept of the linear regression line of y-values on x-values
		/// </summary>
		public string LinearRegressionIntercept(string arguments)
		{
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partCount = parts.GetLength(0);
			if (partCount != 2)
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			// The first argument holds the y-values and the second the x-values; both must yield
			// the same, positive number of values.
			double[] yValues = this.ParseNumericValues(parts[0]);
			double[] xValues = this.ParseNumericValues(parts[1]);
			int count = xValues.GetLength(0);
			if (count <= 0 || count != yValues.GetLength(0))
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			double meanX = 0.0;
			double meanY = 0.0;
			int index = 0;
			while (index < count)
			{
				meanX += xValues[index];
				meanY += yValues[index];
				++index;
			}
			meanX /= (double)count;
			meanY /= (double)count;
			double covariance = 0.0;
			double varianceX = 0.0;
			index = 0;
			while (index < count)
			{
				double deviation = xValues[index] - meanX;
				covariance += deviation*(yValues[index] - meanY);
				varianceX += deviation*deviation;
				++index;
			}
			// The slope is covariance/varianceX, and the line passes through the means, so
			// intercept = meanY − slope·meanX; x = {1,2,3}, y = {2,4,7} give slope 5/2 = 2.5 and
			// intercept 13/3 − 5 ≈ −0.667.
			double intercept = meanY - covariance/varianceX*meanX;
			return intercept.ToString();
		}
		/// <summary>
		/// Calculates the binomial distribution, either for an exact number of successes
		/// or cumulative up to that number
		/// </summary>
		public string BinomialProbability(string arguments)
		{
			double successes = 0.0;
			double trials = 0.0;
			double probability = 0.0;
			double result = 0.0;
			int index = 0;
			// Arguments are successes, trials, probability of success and a cumulative flag.
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partCount = parts.GetLength(0);
			// Passed as the key to DecryptString for the second text accepted as the cumulative
			// flag.
			int cumulativeKey = 13;
			if (partCount != 4)
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			while (index < partCount)
			{
				parts[index] = this.EvaluateFormulaText(parts[index]);
				++index;
			}
			// The flag is only compared as text, never parsed; if one of the three numbers fails
			// to parse, "0" is returned.
			if (double.TryParse(parts[0], NumberStyles.Any, (IFormatProvider)null, out successes) && double.TryParse(parts[1], NumberStyles.Any, (IFormatProvider)null, out trials) && double.TryParse(parts[2], NumberStyles.Any, (IFormatProvider)null, out probability))
			{
				// Any flag text other than DateBasisToken or the decrypted string selects the
				// exact probability.
				bool cumulative = parts[3] == DateBasisToken || parts[3] == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", cumulativeKey);
				if (cumulative)
				{
					result = this.BinomialCumulativeProbability((int)trials, (int)successes, probability);
				}
				else
				{
					// Exact probability is n over k times p^k times (1−p)^(n−k); for 2 successes
					// in 4 trials with p = 0.5 that is 6·0.25·0.25 = 0.375. Successes and trials
					// are truncated to int for the coefficient but used unrounded in the powers.
					result = this.BinomialCoefficient((int)successes, (int)trials) * Math.Pow(probability, successes) * Math.Pow(1.0 - probability, trials - successes);
				}
			}
			return result.ToString();
		}
		/// <summary>
		/// Sums the binomial probabilities of zero up to the given number of successes
		/// </summary>
		private double BinomialCumulativeProbability(int trials, int successes, double probability)
		{
			double coefficient = 1.0;
			double failure = 1.0 - probability;
			double sum = 0.0;
			// The first term is the probability of zero successes, (1−p)^n; if it is 0, as when p
			// = 1 or the power underflows, the recurrence cannot start and NaN is returned.
			double term = coefficient*Math.Pow(failure, (double)trials);
			if (term == 0.0)
			{
				return double.NaN;
			}
			int count = 0;
			while (count <= successes)
			{
				sum += term;
				// Each next term follows from the last by multiplying by p/(1−p)·(n−k)/(k+1),
				// avoiding explicit coefficients and powers; for n = 2, p = 0.5 and successes = 1
				// the terms are 0.25 and 0.5, so the sum is 0.75.
				term = term*probability/failure*(trials - count)/(count + 1);
				// term is computed one step past the last summed count, so an overflow in that
				// unused term also yields NaN.
				if (double.IsInfinity(term) || double.IsNaN(term))
				{
					return double.NaN;
				}
				count++;
			}
			return sum;
		}
		/// <summary>
		/// Calculates the right-tailed probability of the chi-squared distribution
		/// </summary>
		public string ChiSquarePValue(string arguments)
		{
			double value = 0.0;
			double degreesOfFreedom = 0.0;
			double result = 0.0;
			int index = 0;
			
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partCount = parts.GetLength(0);
			if (partCount != 2)
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			while (index < partCount)
			{
				parts[index] = this.EvaluateFormulaText(parts[index]);
				++index;
			}
			if (double.TryParse(parts[0], NumberStyles.Any, (IFormatProvider)null, out value) && double.TryParse(parts[1], NumberStyles.Any, (IFormatProvider)null, out degreesOfFreedom))
			{
				// The right tail is one minus the cumulative probability.
				result = 1.0 - this.ChiSquareCdf(value, degreesOfFreedom);
			}
			return result.ToString();
		}
		/// <summary>
		/// Calculates the cumulative chi-squared distribution by numerical integration
		/// </summary>
		private double ChiSquareCdf(double value, double degreesOfFreedom)
		{
			double exponent = degreesOfFreedom/2.0;
			// Normalising constant 1/(2^(k/2)·Γ(k/2)) of the chi-squared density, with Γ taken as
			// the exponential of LogGamma.
			double factor = 1.0/(Math.Pow(2.0, exponent)*Math.Exp(this.LogGamma(exponent)));
			// The density's power of x is k/2 − 1.
			exponent -= 1.0;

			double lower = 0.0;
			double upper = value;
			double midpoint = (lower + upper)/2.0;
			double halfWidth = (upper - lower)/2.0;
			double sum = 0.0;

			int index = 0;
			// Integrates over [0, value] with a symmetric rule: for each of the ConstantCount
			// entries, ScratchValues gives an offset as a fraction of the half width and
			// BaseValues the weight shared by the points midpoint ± offset.
			while (index < GridFormulaEngine.ConstantCount)
			{
				double offset = GridFormulaEngine.ScratchValues[index]*halfWidth;
				sum += GridFormulaEngine.BaseValues[index]*(Math.Pow(midpoint + offset, exponent)*Math.Exp(-(midpoint + offset)/2.0) + Math.Pow(midpoint - offset, exponent)*Math.Exp(-(midpoint - offset)/2.0));
				index++;
			}
			// Multiplying by halfWidth scales the rule from its unit half width to the interval
			// [0, value].
			sum = factor*sum*halfWidth;
			return sum;
		}
		/// <summary>
		/// Searches the value whose right-tailed chi-squared probability equals the given probability
		/// </summary>
		private double ChiSquareInverse(double probability, double degreesOfFreedom)
		{
			// guess is halved at the start of each run, so the first run starts at probability/2
			// and each restart starts at half of where the failed run ended.
			double guess = probability;
			double step = guess/2.0;
			double tail = 0.0;
			double tolerance = 1E-07;
			int iterations = 100;
			int restarts = 3;

			// iterations stays at 100 only when a run used all its iterations without reaching the
			// tolerance; a converged run breaks earlier and ends the outer loop, and after three
			// failed runs −1 is returned.
			while (iterations == 100)
			{
				if (restarts <= 0)
				{
					return -1.0;
				}
				restarts--;
				guess /= 2.0;
				step = guess/2.0;
				iterations = 0;
				while (iterations < 100)
				{
					tail = 1.0 - this.ChiSquareCdf(guess, degreesOfFreedom);
					// Convergence is tested relative to the target probability, to within 1E-07.
					if (System.Math.Abs((tail - probability)/probability) < tolerance)
					{
						break;
					}
					// The right tail falls as x grows, so a tail above the target means guess is
					// too small and it moves up by the current step; otherwise the step is halved
					// and guess moves back, never below zero.
					if (tail > probability)
					{
						guess += step;
					}
					else
					{
						step /= 2.0;
						if (guess - step < 0.0)
						{
							step = guess/2.0;
						}
						guess -= step;
					}
					iterations++;
				}
			}
			return guess;
		}
		
        /// <summary>
		/// This Excel function calculates the inverse cumulative 
		/// probability distribution function for degrees of freedom 
		/// - in other words, for a value of p it calculates a corresponding x.
		/// </summary>
		public string ChiSquareCriticalValue(string arguments)
		{
			double probability = 0.0;
			double degreesOfFreedom = 0.0;
			double result = 0.0;
			
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partCount = parts.GetLength(0);
			int index = 0;
			
			if (partCount != 2)
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			while (index < partCount)
			{
				parts[index] = this.EvaluateFormulaText(parts[index]);
				++index;
			}
			// If either argument fails to parse the result is "0"; a search that does not converge
			// gives "-1".
			if (double.TryParse(parts[0], NumberStyles.Any, (IFormatProvider)null, out probability) && double.TryParse(parts[1], NumberStyles.Any, (IFormatProvider)null, out degreesOfFreedom))
			{
				result = this.ChiSquareInverse(probability, degreesOfFreedom);
			}
			return result.ToString();
		}
		/// <summary>
		/// It is for determining the "goodness of fit" of observed data to the 
		/// expected distribution.
		/// </summary>
		public string ChiSquareGoodnessOfFit(string arguments)
		{
			string[] parts = arguments.Split(GridFormulaEngine.ArgumentSeparator2);
			int partCount = parts.GetLength(0);
			if (partCount != 2)
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			// Degrees of freedom come from the corners of the first range: corners at column 2,
			// row 2 and column 3, row 5 give |2−3|·|2−5| = 3, i.e. (columns − 1)·(rows − 1); a
			// single row or column gives 0 and is rejected.
			string range = parts[0];
			double degreesOfFreedom = 0.0;
			if (range.IndexOf(':') > -1)
			{
				string cell = range.Substring(0, range.IndexOf(':'));
				int firstColumn = ParseColumnNumber(cell);
				int firstRow = this.ParseRowNumber(cell);
				cell = range.Substring(range.IndexOf(':') + 1);
				int lastColumn = ParseColumnNumber(cell);
				int lastRow = this.ParseRowNumber(cell);
				degreesOfFreedom = (double)(Math.Abs(firstColumn - lastColumn)*Math.Abs(firstRow - lastRow));
				if (degreesOfFreedom < 1.0)
				{
					return ErrorMessages[ArgumentErrorIndex];
				}
			}
			// The first argument gives the observed values and the second the expected values,
			// paired by position.
			double[] actualValues = this.ParseNumericValues(parts[0]);
			double[] expectedValues = this.ParseNumericValues(parts[1]);
			int count = expectedValues.GetLength(0);
			if (count <= 0 || count != actualValues.GetLength(0))
			{
				return ErrorMessages[ArgumentCountIndex];
			}
			double statistic = 0.0;
			int index = 0;
			while (index < count)
			{
				double difference = actualValues[index] - expectedValues[index];
				// Sums (observed − expected)²/expected; observed {10, 20} against expected {15,
				// 15} gives 25/15 + 25/15 ≈ 3.33.
				statistic += difference*difference/expectedValues[index];
				index++;
			}
			double result = 1.0 - this.ChiSquareCdf(statistic, degreesOfFreedom);
			return result.ToString();
		}
		/// <summary>
		/// Calculates the density of the normal distribution
		/// </summary>
		private double NormalDensity(double value, double mean, double standardDeviation)
		{
			// The literal is 2π, so the leading factor is 1/(σ·√(2π)).
			return 1.0/(Math.Sqrt(6.2831853071795862)*standardDeviation)*Math.Exp(-(value - mean)*(value - mean)/(2.0*standardDeviation*standardDeviation));
		}
	}
}
