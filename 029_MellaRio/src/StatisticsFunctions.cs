/*
 * Computes normal, exponential, negative binomial and F distribution values, plus depreciation,
 * period counts and dated net present values, all as static methods on doubles. The normal
 * functions share StandardNormalArea, a piecewise polynomial for the signed area between zero and
 * z, and NormalQuantile, a rational approximation of its inverse. The F path runs from
 * QuantileRatio or RootSearchQuantile through TolerantFloor on the degrees into
 * FDistributionUpperTail, which maps the ratio onto IncompleteBeta, whose continued fraction uses
 * LogGamma for the beta normaliser. RootSearchQuantile inverts that tail numerically in FindRoot.
 * No state is kept between calls.
 */
using System;

internal class StatisticsFunctions
{
	/// <summary>
	/// Returns z with standard normal CDF(z) equal to probability. A central rational polynomial is
	/// used for |p - 0.5| &lt;= 0.425; beyond that, r = sqrt(-ln(smaller tail)) selects one of two
	/// tail polynomials. Example: 0.5 gives q = 0 and returns 0. For 0.975, q = 0.475 takes the
	/// tail path with r near 1.92, and the result is near 1.96. At 0 or 1, r becomes infinite and
	/// the tail ratio becomes infinity over infinity.
	/// </summary>
	public static double NormalQuantile(double probability)
	{
		double q = probability - 0.5;
		double r;
		double result;
		if (Math.Abs(q) <= 0.425)
		{
			// 0.180625 is 0.425 squared, so r stays non-negative inside the central band.
			r = 0.180625 - q * q;
			return q * (((((((r * 2509.0809287301227 + 33430.57558358813) * r + 67265.7709270087) * r + 45921.95393154987) * r + 13731.69376550946) * r + 1971.5909503065513) * r + 133.14166789178438) * r + 3.3871328727963665) / (((((((r * 5226.495278852854 + 28729.085735721943) * r + 39307.89580009271) * r + 21213.794301586597) * r + 5394.196021424751) * r + 687.1870074920579) * r + 42.31333070160091) * r + 1.0);
		}
		// The tails are symmetric, so only the smaller tail probability is fed to the logarithm,
		// and the sign is restored at the end.
		if (q > 0.0)
		{
			r = 1.0 - probability;
		}
		else
		{
			r = probability;
		}
		r = Math.Sqrt(-Math.Log(r));
		if (r <= 5.0)
		{
			r -= 1.6;
			result = (((((((r * 0.0007745450142783414 + 0.022723844989269184) * r + 0.2417807251774506) * r + 1.2704582524523684) * r + 3.6478483247632045) * r + 5.769497221460691) * r + 4.630337846156546) * r + 1.4234371107496835) / (((((((r * 1.0507500716444169E-09 + 0.0005475938084995345) * r + 0.015198666563616457) * r + 0.14810397642748008) * r + 0.6897673349851) * r + 1.6763848301838038) * r + 2.053191626637759) * r + 1.0);
		}
		else
		{
			r -= 5.0;
			result = (((((((r * 2.0103343992922881E-07 + 2.7115555687434876E-05) * r + 0.0012426609473880784) * r + 0.026532189526576124) * r + 0.29656057182850487) * r + 1.7848265399172913) * r + 5.463784911164114) * r + 6.657904643501103) / (((((((r * 2.0442631033899397E-15 + 1.421511758316446E-07) * r + 1.8463183175100548E-05) * r + 0.0007868691311456133) * r + 0.014875361290850615) * r + 0.1369298809227358) * r + 0.599832206555888) * r + 1.0);
		}
		if (q < 0.0)
		{
			result = -result;
		}
		return result;
	}

	/// <summary>
	/// Shifts and scales the standard quantile, so probability 0.5 returns mean.
	/// </summary>
	public static double ScaledNormalQuantile(double probability, double mean, double standardDeviation)
	{
		return NormalQuantile(probability) * standardDeviation + mean;
	}

	/// <summary>
	/// The cumulative form adds 0.5 to the signed area from 0 to z. The density form divides the
	/// standard density by standardDeviation so that it integrates to one over the original scale.
	/// </summary>
	public static double NormalDistribution(double value, double mean, double standardDeviation, bool cumulative)
	{
		return (cumulative ? (0.5 + StandardNormalArea((value - mean) / standardDeviation)) : (StandardNormalDensity((value - mean) / standardDeviation) / standardDeviation));
	}

	public static double NormalCdf(double value)
	{
		return 0.5 + StandardNormalArea(value);
	}

	/// <summary>
	/// Despite the name, this returns the upper tail probability P(F &gt; value), not a quantile.
	/// The degrees are first snapped to integers, so 4.7 becomes 4.
	/// </summary>
	public static double QuantileRatio(double value, double numeratorDegrees, double denominatorDegrees)
	{
		double numeratorFreedom = TolerantFloor(numeratorDegrees);
		double denominatorFreedom = TolerantFloor(denominatorDegrees);
		double x = value;
		return FDistributionUpperTail(x, numeratorFreedom, denominatorFreedom);
	}

	/// <summary>
	/// Seeks the F value whose upper tail equals probability, starting from the bracket [d1/2, d1].
	/// With d1 = 4, that bracket is [2, 4].
	/// </summary>
	public static double RootSearchQuantile(double probability, double numeratorDegrees, double denominatorDegrees)
	{
		double numeratorFreedom = TolerantFloor(numeratorDegrees);
		double denominatorFreedom = TolerantFloor(denominatorDegrees);
		double target = probability;
		return FindRoot(target, numeratorFreedom, denominatorFreedom, numeratorFreedom * 0.5, numeratorFreedom);
	}

	/// <summary>
	/// A value of exactly 0 gives a CDF of 0 and a density of lambda. Negative values give 0 in
	/// both forms.
	/// </summary>
	public static double ExponentialDistribution(double value, double lambda, bool cumulative)
	{
		if (cumulative)
		{
			if (value > 0.0)
			{
				return 1.0 - Math.Exp(-lambda * value);
			}
			return 0.0;
		}
		if (value >= 0.0)
		{
			return lambda * Math.Exp(-lambda * value);
		}
		return 0.0;
	}

	/// <summary>
	/// Computes the probability of exactly failures failures before successes successes, C(f+s-1,
	/// f) p^s q^f, built as a running product. Example: f=2, s=3, p=0.5 gives 0.125 * 1.5 * 1 =
	/// 0.1875. A non-integer failures value runs the loop ceil(failures) times.
	/// </summary>
	public static double NegativeBinomialSum(double failures, double successes, double probability)
	{
		double successProbability = probability;
		double successCount = successes;
		double failureCount = failures;
		double failureProbability = 1.0 - successProbability;
		double result = Math.Pow(successProbability, successCount);
		for (double i = 0.0; i < failureCount; i += 1.0)
		{
			result *= (i + successCount) / (i + 1.0) * failureProbability;
		}
		return result;
	}

	public static double Standardize(double value, double mean, double standardDeviation)
	{
		return (value - mean) / standardDeviation;
	}

	/// <summary>
	/// Sum-of-years'-digits depreciation for one period. Example: cost 1000, salvage 100, life 5,
	/// period 1 gives 900 * 5 / 15 = 300.
	/// </summary>
	public static double RankWeight(double cost, double salvage, double life, double period)
	{
		double costValue = cost;
		double salvageValue = salvage;
		double lifeValue = life;
		double periodValue = period;
		return (costValue - salvageValue) * (lifeValue - periodValue + 1.0) / (lifeValue * (lifeValue + 1.0) / 2.0);
	}

	/// <summary>
	/// Solves the annuity equation for the number of periods. When type &gt; 0, each payment is
	/// grown by (1 + rate) because it falls at the start of the period. Example: rate 0.01, payment
	/// -100, present value 1000, future value 0 gives ln(100/90) / ln(1.01), about 10.59.
	/// </summary>
	public static double SolveLogRate(double rate, double payment, double presentValue, double futureValue, short type)
	{
		// With zero rate the logarithm formula divides by ln(1) = 0, so the linear count is used
		// instead: pv 1000, fv 0, payment -100 gives 10.
		if (rate == 0.0)
		{
			return -(presentValue + futureValue) / payment;
		}
		if (type > 0)
		{
			return Math.Log(-(rate * futureValue - payment * (1.0 + rate)) / (rate * presentValue + payment * (1.0 + rate))) / Math.Log(1.0 + rate);
		}
		return Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / Math.Log(1.0 + rate);
	}

	/// <summary>
	/// The same as SolveLogRate with payments at the end of each period.
	/// </summary>
	public static double SolveLogRateAlt(double rate, double payment, double presentValue, double futureValue)
	{
		if (rate == 0.0)
		{
			return -(presentValue + futureValue) / payment;
		}
		return Math.Log(-(rate * futureValue - payment) / (rate * presentValue + payment)) / Math.Log(1.0 + rate);
	}

	/// <summary>
	/// The end-of-period count with no future value, where -(0 - payment) reduces to payment.
	/// </summary>
	public static double SolveLogRateSimple(double rate, double payment, double presentValue)
	{
		if (rate == 0.0)
		{
			return -presentValue / payment;
		}
		return Math.Log(payment / (rate * presentValue + payment)) / Math.Log(1.0 + rate);
	}

	/// <summary>
	/// Each entry in values and dates must be a boxed double, or the unboxing casts throw.
	/// Exponents are measured from dates[0], not from the earliest date, and an empty list throws
	/// on that first read.
	/// </summary>
	public static double XirrNetPresentValue(double rate, System.Collections.ArrayList values, System.Collections.ArrayList dates)
	{
		int count = values.Count;
		double sum = 0.0;
		double firstDate = (double)dates[0];
		// Adding 1 here turns the rate into the growth factor, so each term divides by
		// (1+rate)^(days/365).
		rate += 1.0;
		for (int i = 0; i < count; i++)
		{
			sum += (double)values[i] / Math.Pow(rate, ((double)dates[i] - firstDate) / 365.0);
		}
		return sum;
	}

	/// <summary>
	/// The array form of XirrNetPresentValue. Dates are taken relative to the first element, and
	/// dates must be at least as long as values.
	/// </summary>
	public static double NetPresentValue(double rate, double[] values, double[] dates)
	{
		int count = values.Length;
		double sum = 0.0;
		double firstDate = dates[0];
		rate += 1.0;
		for (int i = 0; i < count; i++)
		{
			sum += values[i] / Math.Pow(rate, (dates[i] - firstDate) / 365.0);
		}
		return sum;
	}

	private static double StandardNormalDensity(double value)
	{
		return 0.3989422804014327 * Math.Exp(-(value * value) / 2.0);
	}

	/// <summary>
	/// Returns the signed area under the standard normal curve from 0 to value, so that 0.5 plus it
	/// gives the CDF. The band is floor(|value|). Band 0 uses an odd series in x. Bands 1 to 2
	/// expand around 2, and bands 3 to 4 expand around 4, whose constant terms are the areas at 2
	/// and 4. Band 5 and above uses 0.5 minus an asymptotic tail term. Example: 2.5 falls in band 2
	/// and evaluates the middle polynomial at 0.5.
	/// </summary>
	private static double StandardNormalArea(double value)
	{
		double[] smallCoefficients = new double[12]
		{
			0.3989422804014327, -0.06649038006690546, 0.00997355701003582, -0.00118732821548045, 0.00011543468761616, -9.4446562595E-06, 6.6596935163E-07, -4.122667415E-08, 2.27352982E-09, 1.1301172E-10,
			5.11243E-12, -2.1218E-13
		};
		double[] middleCoefficients = new double[24]
		{
			0.4772498680518208, 0.05399096651318805, -0.05399096651318805, 0.02699548325659403, -0.00449924720943234, -0.00224962360471617, 0.0013497741628297, -0.0001178374269137, -0.00011515930357476, 3.704737285544E-05,
			2.82690796889E-06, -3.54513195524E-06, 3.7669563126E-07, 1.9202407921E-07, -5.22690859E-08, -4.91799345E-09, 3.66377919E-09, -1.5981997E-10, -1.7381238E-10, 2.624031E-11,
			5.60919E-12, -1.72127E-12, -8.634E-14, 7.894E-14
		};
		double[] upperCoefficients = new double[21]
		{
			0.4999683287581669, 0.00013383022576489, -0.00026766045152977, 0.00033457556441221, -0.00028996548915725, 0.00018178605666397, -8.252863922168E-05, 2.551802519049E-05, -3.91665839292E-06, -7.4018205222E-07,
			6.4422023359E-07, -1.737015534E-07, 9.09595465E-09, 9.44943118E-09, -3.29957075E-09, 2.9492075E-10, 1.1874477E-10, -4.420396E-11, 3.61422E-12, 1.43638E-12,
			-4.5848E-13
		};
		double[] asymptoticCoefficients = new double[5] { -1.0, 1.0, -3.0, 15.0, -105.0 };
		double absolute = Math.Abs(value);
		double band = (short)TolerantFloor(absolute);
		double result;
		if (band == 0.0)
		{
			// Only even powers are summed in x squared, then multiplied by x, giving an odd
			// function of x.
			result = EvaluatePolynomial(smallCoefficients, 11, absolute * absolute) * absolute;
		}
		else if (band >= 1.0 && band <= 2.0)
		{
			result = EvaluatePolynomial(middleCoefficients, 23, absolute - 2.0);
		}
		else if (band >= 3.0 && band <= 4.0)
		{
			result = EvaluatePolynomial(upperCoefficients, 20, absolute - 4.0);
		}
		else
		{
			result = 0.5 + StandardNormalDensity(absolute) * EvaluatePolynomial(asymptoticCoefficients, 4, 1.0 / (absolute * absolute)) / absolute;
		}
		// The area is odd in value, so negative inputs reuse the positive result with its sign
		// flipped.
		if (value < 0.0)
		{
			return -result;
		}
		return result;
	}

	/// <summary>
	/// Floors value, but snaps up to the next integer when value is within a relative tolerance
	/// just below it. For example, 2.9999999999999996 gives 3 instead of 2.
	/// </summary>
	private static double TolerantFloor(double value)
	{
		double floor = Math.Floor(value);
		if (!NearlyEqual(value - 1.0, floor))
		{
			return floor;
		}
		if (NearlyEqual(value, floor))
		{
			return floor;
		}
		return floor + 1.0;
	}

	/// <summary>
	/// Compares with a tolerance relative to |first|, so a zero first value matches only an exactly
	/// equal second value.
	/// </summary>
	private static bool NearlyEqual(double first, double second)
	{
		double distance;
		if (first == second)
		{
			return true;
		}
		double difference = first - second;
		if (difference >= 0.0)
		{
			distance = difference;
		}
		else
		{
			distance = -difference;
		}
		return distance < ((first >= 0.0) ? first : (-first)) * 3.552713678800501E-15;
	}

	/// <summary>
	/// Horner evaluation: coefficients[0] is the constant term, and degree is the highest index
	/// read.
	/// </summary>
	private static double EvaluatePolynomial(double[] coefficients, int degree, double x)
	{
		double result = coefficients[degree];
		int index = degree - 1;
		while (index >= 0)
		{
			result = coefficients[index] + result * x;
			index--;
		}
		return result;
	}

	/// <summary>
	/// Shifts value in place so that the returned series corresponds to Gamma(value + 1). Inputs
	/// below 1 are replaced by 1 - value, and reflected is set so that the caller applies the
	/// reflection step.
	/// </summary>
	private static double LanczosSeries(ref double value, ref bool reflected)
	{
		double[] coefficients = new double[6] { 76.18009173, -86.50532033, 24.01409822, -1.231739516, 0.00120858003, -5.36382E-06 };
		if (value >= 1.0)
		{
			reflected = false;
			value -= 1.0;
		}
		else
		{
			reflected = true;
			value = 1.0 - value;
		}
		double sum = 1.0;
		double denominator = value;
		for (int i = 0; i < 6; i++)
		{
			denominator += 1.0;
			sum += coefficients[i] / denominator;
		}
		return sum * 2.506628275;
	}

	private static double LogGamma(double value)
	{
		bool reflected = false;
		double series = LanczosSeries(ref value, ref reflected);
		// The series gives log Gamma of the shifted value plus one, which for unreflected inputs
		// equals log Gamma of the original argument.
		double result = (value + 0.5) * Math.Log(value + 5.5) + Math.Log(series) - (value + 5.5);
		if (reflected)
		{
			// Reflection: ln(pi z) - ln Gamma(z+1) equals ln pi - ln Gamma(z). With z = 1 - x,
			// sin(pi z) equals sin(pi x), giving ln Gamma(x).
			result = Math.Log(Math.PI * value) - result - Math.Log(Math.Sin(Math.PI * value));
		}
		return result;
	}

	/// <summary>
	/// Maps P(F &gt; value) to the regularised incomplete beta at d2/(d2 + d1 * value) with
	/// parameters (d2/2, d1/2). A value of 0 gives a ratio of 1 and a tail of 1.
	/// </summary>
	private static double FDistributionUpperTail(double value, double numeratorDegrees, double denominatorDegrees)
	{
		double ratio = denominatorDegrees / (denominatorDegrees + numeratorDegrees * value);
		double alpha = denominatorDegrees / 2.0;
		double beta = numeratorDegrees / 2.0;
		return IncompleteBeta(ratio, alpha, beta);
	}

	/// <summary>
	/// Regularised incomplete beta I_x(alpha, beta). It uses closed forms when either parameter is
	/// 1, and otherwise a continued fraction capped at 100 terms with relative tolerance 1e-8.
	/// </summary>
	private static double IncompleteBeta(double x, double alpha, double beta)
	{
		if (beta == 1.0)
		{
			return Math.Pow(x, alpha);
		}
		if (alpha == 1.0)
		{
			return 1.0 - Math.Pow(1.0 - x, beta);
		}
		double tolerance = 1E-08;
		bool swapped;
		double a;
		double b;
		// Past this point the symmetry I_x(a,b) = 1 - I_(1-x)(b,a) is used, and the swapped result
		// is complemented at the end.
		if (x < (alpha + 1.0) / (alpha + beta + 1.0))
		{
			swapped = false;
			a = alpha;
			b = beta;
		}
		else
		{
			swapped = true;
			a = beta;
			b = alpha;
			x = 1.0 - x;
		}
		double result;
		// A tiny x is treated as zero mass, which yields 1 when the arguments were swapped.
		if (x < tolerance)
		{
			result = 0.0;
		}
		else
		{
			double evenNumerator = 1.0;
			double evenDenominator = 1.0;
			double denominator = 1.0 - (a + b) * x / (a + 1.0);
			double numerator;
			double scale;
			if (denominator != 0.0)
			{
				numerator = 1.0;
				scale = 1.0 / denominator;
				result = numerator * scale;
			}
			else
			{
				numerator = denominator;
				scale = 1.0;
				result = 1.0;
			}
			// Each pass applies one even and one odd continued-fraction term. Multiplying by
			// scale, the reciprocal of the last denominator, keeps the convergents from
			// overflowing.
			for (int m = 1; m <= 100; m++)
			{
				double step = a + 2.0 * m;
				double evenTerm = m * (b - m) * x / ((step - 1.0) * step);
				double oddTerm = -(a + m) * (a + b + m) * x / (step * (step + 1.0));
				evenNumerator = (numerator + evenTerm * evenNumerator) * scale;
				evenDenominator = (denominator + evenTerm * evenDenominator) * scale;
				numerator = evenNumerator + oddTerm * numerator * scale;
				denominator = evenDenominator + oddTerm * denominator * scale;
				// A zero denominator skips both the convergence test and the rescale, keeping the
				// previous scale.
				if (denominator != 0.0)
				{
					scale = 1.0 / denominator;
					double next = numerator * scale;
					if (Math.Abs(result - next) / result < tolerance)
					{
						break;
					}
					result = next;
				}
			}
			double logBeta;
			if (b < tolerance)
			{
				logBeta = 69.0;
			}
			else
			{
				logBeta = LogGamma(a) + LogGamma(b) - LogGamma(a + b);
			}
			// Multiplies by the prefactor x^a (1-x)^b / (a B(a,b)), computed in logs.
			result *= Math.Exp(Math.Log(x) * a + Math.Log(1.0 - x) * b - logBeta) / a;
		}
		if (swapped)
		{
			return 1.0 - result;
		}
		return result;
	}

	private static double FDistributionDifference(double value, double target, double numeratorDegrees, double denominatorDegrees)
	{
		return target - FDistributionUpperTail(value, numeratorDegrees, denominatorDegrees);
	}

	/// <summary>
	/// First widens [lower, upper] until the differences at its ends differ in sign, for at most
	/// 1000 steps. Each step moves the end with the smaller residual outward by twice the width,
	/// and lower is clamped at 0. Then it bisects for up to 100 steps. Once the end residuals
	/// differ by less than 1e-7, a secant step from the ends is tried. That step is kept only if it
	/// lies inside the widened bracket and beats the last midpoint residual. Otherwise the midpoint
	/// is returned.
	/// </summary>
	private static double FindRoot(double target, double numeratorDegrees, double denominatorDegrees, double lower, double upper)
	{
		double tolerance = 1E-07;
		double previous = 0.0;
		double lowerValue = FDistributionDifference(lower, target, numeratorDegrees, denominatorDegrees);
		double upperValue = FDistributionDifference(upper, target, numeratorDegrees, denominatorDegrees);
		for (int i = 0; i < 1000; i++)
		{
			if (!(lowerValue * upperValue > 0.0))
			{
				break;
			}
			if (Math.Abs(lowerValue) <= Math.Abs(upperValue))
			{
				previous = lower;
				// The old lower becomes the new upper, so the window slides outward and triples in
				// width without losing the point already evaluated.
				lower += 2.0 * (lower - upper);
				if (lower < 0.0)
				{
					lower = 0.0;
				}
				upper = previous;
				upperValue = lowerValue;
				lowerValue = FDistributionDifference(lower, target, numeratorDegrees, denominatorDegrees);
			}
			else
			{
				previous = upper;
				upper += 2.0 * (upper - lower);
				lower = previous;
				lowerValue = upperValue;
				upperValue = FDistributionDifference(upper, target, numeratorDegrees, denominatorDegrees);
			}
		}
		if (lowerValue == 0.0)
		{
			return lower;
		}
		if (upperValue == 0.0)
		{
			return upper;
		}
		double minimum = lower;
		double maximum = upper;
		double middleValue = 0.0;
		for (int i = 0; i < 100; i++)
		{
			double middle = 0.5 * (lower + upper);
			if (!(Math.Abs(upperValue - lowerValue) >= tolerance))
			{
				if (lower == upper)
				{
					return middle;
				}
				double slope = (upperValue - lowerValue) / (upper - lower);
				if (slope == 0.0)
				{
					return middle;
				}
				double candidate = upper - upperValue / slope;
				if (!(candidate >= minimum) || !(candidate <= maximum))
				{
					return middle;
				}
				double candidateValue = FDistributionDifference(candidate, target, numeratorDegrees, denominatorDegrees);
				if (!(Math.Abs(candidateValue) < Math.Abs(middleValue)))
				{
					return middle;
				}
				return candidate;
			}
			middleValue = FDistributionDifference(middle, target, numeratorDegrees, denominatorDegrees);
			// Keeps the half where the sign changes; a zero midpoint residual moves upper onto it.
			if (!(lowerValue * middleValue <= 0.0))
			{
				lower = middle;
				lowerValue = middleValue;
			}
			else
			{
				upper = middle;
				upperValue = middleValue;
			}
		}
		// This is reached only if 100 bisections never bring the residuals within tolerance.
		return 0.0;
	}
}
