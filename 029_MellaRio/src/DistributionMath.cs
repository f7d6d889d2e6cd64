/*
 * Computes probability-distribution values and descriptive statistics over double arrays. Results
 * come back either as a double with an out error flag or as an object holding a double or an
 * ErrorValue2 code. Distribution methods check their arguments first and return a fallback such as
 * 0 or NaN for rejected input, then call SpecialFunctions, the Romberg integrator or the root
 * finders inherited from NumericalMethodBase. The Student t, chi-square and F quantiles invert
 * their tail or cumulative methods through nested objective classes. The static
 * convergenceTolerance is shared by the series and continued-fraction routines behind
 * RegularizedGammaLower.
 */
using System;

internal class DistributionMath
{
	/// <summary>
	/// Relative stopping threshold of 2^-52 (about 2.22e-16), read by both GammaContinuedFraction
	/// and GammaSeries.
	/// </summary>
	private static double convergenceTolerance = Math.Pow(2.0, -52);

	/// <summary>
	/// Overwrites x with scale times shape, where shape is
	/// (x-lower)^(alpha-1)(upper-x)^(beta-1)/(upper-lower)^(alpha+beta-1). It returns false if any
	/// step throws, and x is then left unchanged because it is only assigned after both factors are
	/// computed.
	/// </summary>
	private static bool TryBetaDensity(ref double x, double alpha, double beta, double lower, double upper)
	{
		try
		{
			double scale = SpecialFunctions.amgp(alpha + beta) / SpecialFunctions.amgp(alpha) / SpecialFunctions.amgp(beta);
			double shape = Math.Pow(x - lower, alpha - 1.0) * Math.Pow(upper - x, beta - 1.0) / Math.Pow(upper - lower, alpha + beta - 1.0);
			x = scale * shape;
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fixes the interval to [0, 1], so x is passed to amgn without rescaling.
	/// </summary>
	public static double BetaCdf(double x, double alpha, double beta, out bool error)
	{
		return BoundedBetaCdf(x, alpha, beta, 0.0, 1.0, out error);
	}

	/// <summary>
	/// Rejects x outside [lower, upper], an empty or reversed interval, and negative alpha or beta,
	/// returning 0 with error still true. Otherwise it maps x onto [0, 1] and passes it to amgn.
	/// </summary>
	public static double BoundedBetaCdf(double x, double alpha, double beta, double lower, double upper, out bool error)
	{
		error = true;
		if (x < lower)
		{
			return 0.0;
		}
		if (x > upper)
		{
			return 0.0;
		}
		if (upper <= lower)
		{
			return 0.0;
		}
		if (alpha < 0.0)
		{
			return 0.0;
		}
		if (beta < 0.0)
		{
			return 0.0;
		}
		// Linear rescale onto [0, 1]; for example lower 2, upper 6 and x 3 give (3-2)/4 = 0.25.
		x = (x - lower) / (upper - lower);
		double result;
		try
		{
			// Error is cleared before the call, so only an exception from amgn sets it back to
			// true, and the result is then 0.
			error = false;
			result = SpecialFunctions.amgn(x, alpha, beta);
		}
		catch (Exception)
		{
			error = true;
			result = 0.0;
		}
		return result;
	}

	public static double BetaQuantile(double probability, double alpha, double beta, out bool error)
	{
		return BoundedBetaQuantile(probability, alpha, beta, 0.0, 1.0, out error);
	}

	/// <summary>
	/// Needs probability in (0, 1], positive alpha and beta, and upper &gt; lower; any other input
	/// returns 0 with error true. Unlike BoundedBetaCdf, the amgo call is not wrapped in try, so an
	/// exception from it reaches the caller.
	/// </summary>
	public static double BoundedBetaQuantile(double probability, double alpha, double beta, double lower, double upper, out bool error)
	{
		error = true;
		if (probability <= 0.0)
		{
			return 0.0;
		}
		if (probability > 1.0)
		{
			return 0.0;
		}
		if (alpha <= 0.0)
		{
			return 0.0;
		}
		if (beta <= 0.0)
		{
			return 0.0;
		}
		if (upper <= lower)
		{
			return 0.0;
		}
		error = false;
		double result = SpecialFunctions.amgo(probability, alpha, beta);
		// Maps the unit-interval answer back onto [lower, upper]; for example 0.25 on [2, 6]
		// becomes 0.25*4 + 2 = 3.
		return result * (upper - lower) + lower;
	}

	/// <summary>
	/// Returns scale times (1 + x²/ν)^(-(ν+1)/2), where scale is built from amgp.
	/// StudentTDensityFunction integrates it, and QuantileObjective uses it as the slope. At x = 0
	/// the shape factor is 1, so the result equals scale.
	/// </summary>
	private static double StudentTDensity(double x, double degreesOfFreedom)
	{
		double scale = SpecialFunctions.amgp((degreesOfFreedom + 1.0) / 2.0) / Math.Sqrt(degreesOfFreedom * Math.PI) / SpecialFunctions.amgp(degreesOfFreedom / 2.0);
		double shape = Math.Pow(1.0 + x * x / degreesOfFreedom, -(degreesOfFreedom + 1.0) / 2.0);
		return scale * shape;
	}

	/// <summary>
	/// Accepts ν &gt;= 1, tails of 1 or 2, and x &gt;= 0; anything else gives NaN with error true.
	/// It integrates the density from 0 to x, subtracts that from 0.5 to get one upper tail, and
	/// multiplies by tails. For example, an area of 0.45 gives 0.05 for one tail or 0.10 for two.
	/// </summary>
	public static double StudentTTail(double x, double degreesOfFreedom, int tails, out bool error)
	{
		double result = 0.0;
		error = true;
		if (degreesOfFreedom < 1.0)
		{
			return double.NaN;
		}
		if (tails > 2)
		{
			return double.NaN;
		}
		if (tails < 1)
		{
			return double.NaN;
		}
		if (x < 0.0)
		{
			return double.NaN;
		}
		try
		{
			StudentTDensityFunction density = new StudentTDensityFunction(degreesOfFreedom);
			double area;
			// When x is 5 or more, the range is integrated as two pieces, [0, 5] and [5, x], whose
			// areas are added. Both calls use the same 1E-20 argument.
			if (x < 5.0)
			{
				area = density.Romberg(0.0, x, 1E-20);
			}
			else
			{
				area = density.Romberg(0.0, 5.0, 1E-20) + density.Romberg(5.0, x, 1E-20);
			}
			error = false;
			// Subtracting from 0.5 relies on half the density's mass lying above zero; the density
			// is symmetric in x.
			area = 0.5 - area;
			result = area * tails;
		}
		catch (Exception)
		{
			error = true;
			result = double.NaN;
		}
		return result;
	}

	/// <summary>
	/// Finds the x whose two-tailed value from StudentTTail equals probability, using the secant
	/// step in QuantileObjective. Input outside [0, 1] or ν &lt; 1 returns 0 with error true. The
	/// endpoints are answered directly: 0 maps to 1E+07 and 1 maps to 0, both with error false.
	/// </summary>
	public static double StudentTQuantile(double probability, double degreesOfFreedom, out bool error)
	{
		double result = 0.0;
		error = true;
		if (degreesOfFreedom < 1.0)
		{
			return 0.0;
		}
		if (probability < 0.0)
		{
			return 0.0;
		}
		if (probability > 1.0)
		{
			return 0.0;
		}
		if (probability == 0.0)
		{
			error = false;
			return 1E+07;
		}
		if (probability == 1.0)
		{
			error = false;
			return 0.0;
		}
		try
		{
			QuantileObjective objective = new QuantileObjective(degreesOfFreedom);
			// Resolution holds the target that EvaluateWithDerivative subtracts, so the root is
			// where the tail equals probability.
			objective.Resolution = probability;
			double root = 1.0;
			// Starts from root 1.0 and passes 100 and 1E-12. Only a true return clears error; a
			// false return yields 0 with error still true.
			if (objective.TrySecantStep(ref root, 100, 1E-12))
			{
				error = false;
				result = root;
			}
			else
			{
				result = 0.0;
			}
		}
		catch (Exception)
		{
			error = true;
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Accepts x &gt;= 0 and ν in [1, 1E+10], returning 0 with error true otherwise. The result is
	/// 1 - amgp(ν/2, x/2); for example ν 4 and x 6 evaluate amgp(2, 3).
	/// </summary>
	public static double ChiSquareUpperTail(double x, double degreesOfFreedom, out bool error)
	{
		error = true;
		if (x < 0.0)
		{
			return 0.0;
		}
		if (degreesOfFreedom < 1.0)
		{
			return 0.0;
		}
		if (degreesOfFreedom > 1E+10)
		{
			return 0.0;
		}
		double result;
		try
		{
			result = 1.0 - SpecialFunctions.amgp(degreesOfFreedom / 2.0, x / 2.0);
			// Error is cleared only after amgp returns, so a throw leaves it true and the catch
			// returns 0.
			error = false;
		}
		catch (Exception)
		{
			return 0.0;
		}
		return result;
	}

	/// <summary>
	/// Bisects ChiSquareUpperTailFunction for the x whose upper tail equals probability.
	/// probability is passed to TryBisect as the target, with 0.5ν and ν as the other arguments; ν
	/// 10 gives 5 and 10. A false return gives NaN and an exception gives 0, both with error still
	/// true.
	/// </summary>
	public static double ChiSquareQuantile(double probability, double degreesOfFreedom, out bool error)
	{
		double root = 0.0;
		double result = 0.0;
		error = true;
		if (probability <= 0.0)
		{
			return 0.0;
		}
		if (probability > 1.0)
		{
			return 0.0;
		}
		if (degreesOfFreedom > 1E+10)
		{
			return 0.0;
		}
		if (degreesOfFreedom < 1.0)
		{
			return 0.0;
		}
		try
		{
			ChiSquareUpperTailFunction function = new ChiSquareUpperTailFunction(degreesOfFreedom);
			if (function.TryBisect(ref root, probability, 0.5 * degreesOfFreedom, degreesOfFreedom))
			{
				error = false;
				result = root;
			}
			else
			{
				result = double.NaN;
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Works in log space: the exponent sums d1·ln(d1x) + d2·ln d2 - (d1+d2)·ln(d1x + d2), and
	/// Math.Sqrt halves it before dividing by x and by amgo(d1/2, d2/2). For d1 = d2 = 2 and x = 1,
	/// the exponent is 4·ln2 - 8·ln2, so num = 1/16 and its square root is 0.25. Zero or negative x
	/// returns 0.
	/// </summary>
	public static double FDensity(double x, double degreesOfFreedom1, double degreesOfFreedom2)
	{
		if (x <= 0.0)
		{
			return 0.0;
		}
		double num = Math.Exp(degreesOfFreedom1 * Math.Log(degreesOfFreedom1 * x) + degreesOfFreedom2 * Math.Log(degreesOfFreedom2) - (degreesOfFreedom1 + degreesOfFreedom2) * Math.Log(degreesOfFreedom1 * x + degreesOfFreedom2));
		return Math.Sqrt(num) / x / SpecialFunctions.amgo(degreesOfFreedom1 / 2.0, degreesOfFreedom2 / 2.0);
	}

	/// <summary>
	/// Accepts x &gt;= 0 and both degrees of freedom in [1, 1E+10); otherwise it returns 0 with
	/// error true. For x = 0 it returns 1 with error false, and the transform below would also give
	/// an argument of 1 at that point.
	/// </summary>
	public static double FCdf(double x, double degreesOfFreedom1, double degreesOfFreedom2, out bool error)
	{
		error = true;
		if (x < 0.0)
		{
			return 0.0;
		}
		if (degreesOfFreedom1 < 1.0)
		{
			return 0.0;
		}
		if (degreesOfFreedom2 < 1.0)
		{
			return 0.0;
		}
		if (degreesOfFreedom1 >= 1E+10)
		{
			return 0.0;
		}
		if (degreesOfFreedom2 >= 1E+10)
		{
			return 0.0;
		}
		if (x == 0.0)
		{
			error = false;
			return 1.0;
		}
		double result;
		try
		{
			// Converts to a BetaCdf argument d2/(d2 + d1·x), with shapes d2/2 and d1/2, and lets
			// BetaCdf set error. For example d1 2, d2 4 and x 1 give 4/6 ≈ 0.667 with shapes 2 and
			// 1.
			result = BetaCdf(degreesOfFreedom2 / (degreesOfFreedom2 + degreesOfFreedom1 * x), degreesOfFreedom2 / 2.0, degreesOfFreedom1 / 2.0, out error);
		}
		catch (Exception)
		{
			error = true;
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Invalid probability or degrees of freedom outside [1, 1E+10) return NaN with error true.
	/// Probability 0 returns 1E+09 and probability 1 returns 0, both with error false. All other
	/// values run the secant search on FDistributionObjective.
	/// </summary>
	public static double FQuantile(double probability, double degreesOfFreedom1, double degreesOfFreedom2, out bool error)
	{
		double root = 0.0;
		double result = 0.0;
		error = true;
		if (probability < 0.0)
		{
			return double.NaN;
		}
		if (probability > 1.0)
		{
			return double.NaN;
		}
		if (degreesOfFreedom1 < 1.0)
		{
			return double.NaN;
		}
		if (degreesOfFreedom2 < 1.0)
		{
			return double.NaN;
		}
		if (degreesOfFreedom1 >= 1E+10)
		{
			return double.NaN;
		}
		if (degreesOfFreedom2 >= 1E+10)
		{
			return double.NaN;
		}
		if (probability == 0.0)
		{
			error = false;
			return 1E+09;
		}
		if (probability == 1.0)
		{
			error = false;
			return 0.0;
		}
		try
		{
			FDistributionObjective objective = new FDistributionObjective(degreesOfFreedom1, degreesOfFreedom2);
			objective.Resolution = probability;
			// Very small targets, below 1E-05, start the search at 2000 rather than 1.0.
			if (probability < 1E-05)
			{
				root = 2000.0;
			}
			else
			{
				root = 1.0;
			}
			// A false return gives NaN with error true; an exception gives 0, also with error
			// true.
			if (objective.TrySecantStep(ref root, 100, 1E-10))
			{
				error = false;
				result = root;
			}
			else
			{
				result = double.NaN;
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Zero or negative x gives 0, and ratio is x/beta. The direct form divides by amgp(alpha),
	/// while the other forms work through amgf(alpha). Any exception also returns 0.
	/// </summary>
	private static double GammaDensity(double x, double alpha, double beta)
	{
		double limit = 171.624376956302;
		double density = 0.0;
		if (x <= 0.0)
		{
			return 0.0;
		}
		try
		{
			double ratio = x / beta;
			if (ratio > 1.0)
			{
				double maxLog = Math.Log(double.MaxValue);
				// The power term stays below double.MaxValue only while (alpha-1)·ln(ratio) is
				// under ln(MaxValue), about 709.78. Ratio 2 with alpha 3 gives about 1.386, so it
				// takes the direct branch.
				if (Math.Log(ratio) * (alpha - 1.0) < maxLog && alpha < limit)
				{
					density = Math.Pow(ratio, alpha - 1.0) * Math.Exp(-ratio) / beta / SpecialFunctions.amgp(alpha);
				}
				else
				{
					// Whole density computed as one exponent: (alpha-1)·ln(ratio) - ratio -
					// ln(beta) - amgf(alpha).
					density = Math.Exp((alpha - 1.0) * Math.Log(ratio) - ratio - Math.Log(beta) - SpecialFunctions.amgf(alpha));
				}
			}
			else if (alpha < limit)
			{
				density = Math.Pow(ratio, alpha - 1.0) * Math.Exp(-ratio) / beta / SpecialFunctions.amgp(alpha);
			}
			else
			{
				// At or above limit, with ratio <= 1, the divisor comes from exp(amgf(alpha))
				// rather than amgp(alpha).
				density = Math.Pow(ratio, alpha - 1.0) * Math.Exp(-ratio) / beta / Math.Exp(SpecialFunctions.amgf(alpha));
			}
		}
		catch (Exception)
		{
			density = 0.0;
		}
		return density;
	}

	/// <summary>
	/// Unscaled cumulative value: x &lt;= 0 gives 0 and any exception gives 0; alpha is not
	/// range-checked.
	/// </summary>
	public static double GammaCdf(double x, double alpha)
	{
		double result;
		try
		{
			if (x <= 0.0)
			{
				result = 0.0;
			}
			else
			{
				result = RegularizedGammaLower(alpha, x);
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Same as GammaCdf but divides x by beta first; for example x 6 and beta 2 evaluate
	/// RegularizedGammaLower(alpha, 3).
	/// </summary>
	public static double GammaCdfScaled(double x, double alpha, double beta)
	{
		double result;
		try
		{
			if (x <= 0.0)
			{
				result = 0.0;
			}
			else
			{
				result = RegularizedGammaLower(alpha, x / beta);
			}
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Evaluates a continued fraction with a three-term recurrence on numerators and denominators,
	/// comparing successive convergents. For a 2 and x 5, ap becomes 0, so an is 0. The first
	/// convergent 6/25 = 0.24 then repeats, and the loop stops after one pass with 0.24.
	/// </summary>
	private static double GammaContinuedFraction(double a, double x)
	{
		double tiny = Math.Pow(2.0, -52);
		double big = 1.0 / tiny;
		double iteration = 0.0;
		double an = 0.0;
		double ap = 1.0 - a;
		double b = x + 2.0 - a;
		double numerator = 0.0;
		double previousNumerator = x + 1.0;
		double olderNumerator = 1.0;
		double denominator = 1.0;
		double previousDenominator = b * x;
		double olderDenominator = x;
		double fraction = previousNumerator / previousDenominator;
		bool converged = false;
		double next = 0.0;
		do
		{
			iteration += 1.0;
			ap += 1.0;
			an = ap * iteration;
			b += 2.0;
			numerator = previousNumerator * b - olderNumerator * an;
			denominator = previousDenominator * b - olderDenominator * an;
			// A zero denominator skips the convergent update, but the recurrence terms still
			// shift.
			if (denominator != 0.0)
			{
				next = numerator / denominator;
				// Converged when the relative change between convergents is at most 2^-52.
				converged = Math.Abs((fraction - next) / next) <= convergenceTolerance;
				fraction = next;
			}
			olderNumerator = previousNumerator;
			previousNumerator = numerator;
			olderDenominator = previousDenominator;
			previousDenominator = denominator;
			// Once a numerator exceeds 2^52, all four stored terms are multiplied by 2^-52. The
			// ratios the convergents depend on are unchanged, and the magnitudes stay bounded.
			if (Math.Abs(numerator) > big)
			{
				olderNumerator *= tiny;
				previousNumerator *= tiny;
				olderDenominator *= tiny;
				previousDenominator *= tiny;
			}
		}
		while (!converged && iteration < 10000.0);
		// After 10000 passes without convergence it returns 0, which makes RegularizedGammaLower
		// return 1.
		return converged ? fraction : 0.0;
	}

	/// <summary>
	/// Sums terms x^n/(a(a+1)…(a+n)), each built from the previous one by multiplying by x/ap. It
	/// stops when a term falls to 2^-52 of the running sum and returns 0 if more than 10000 terms
	/// are needed. For a 1 and x 1 the terms are 1, 1/2, 1/6 and so on.
	/// </summary>
	private static double GammaSeries(double a, double x)
	{
		double ap = a;
		double term = 1.0 / a;
		double sum = term;
		int iteration = 1;
		do
		{
			ap += 1.0;
			term = term * x / ap;
			sum += term;
			iteration++;
		}
		while (term / sum > convergenceTolerance && iteration <= 10000);
		return iteration <= 10000 ? sum : 0.0;
	}

	/// <summary>
	/// prefix is exp(a·ln x - x - amgf(a)), so x must be positive; the callers return early for x
	/// &lt;= 0. x &gt; a+1 uses the continued fraction, giving 1 - prefix·fraction; otherwise the
	/// series gives prefix·sum. For a 2, x 5 takes the fraction path, giving 1 - 25e^-5·0.24 = 1 -
	/// 6e^-5, while x 2 takes the series.
	/// </summary>
	private static double RegularizedGammaLower(double a, double x)
	{
		double logPrefix = a * Math.Log(x) - x - SpecialFunctions.amgf(a);
		double prefix = Math.Exp(logPrefix);
		if (x > a + 1.0)
		{
			return 1.0 - prefix * GammaContinuedFraction(a, x);
		}
		return prefix * GammaSeries(a, x);
	}

	/// <summary>
	/// Uses the same prefix and the same x &gt; a+1 split as RegularizedGammaLower, but returns the
	/// complementary quantity from each branch.
	/// </summary>
	private double RegularizedGammaUpper(double a, double x)
	{
		double logPrefix = a * Math.Log(x) - x - SpecialFunctions.amgf(a);
		double prefix = Math.Exp(logPrefix);
		if (x > a + 1.0)
		{
			return prefix * GammaContinuedFraction(a, x);
		}
		return 1.0 - prefix * GammaSeries(a, x);
	}

	/// <summary>
	/// Negative x or non-positive alpha or beta returns NaN. Otherwise cumulative selects
	/// RegularizedGammaLower on x/beta, or GammaDensity, and an exception in the cumulative path
	/// gives NaN.
	/// </summary>
	public static double ScaledGammaDensity(double x, double alpha, double beta, bool cumulative)
	{
		if (x < 0.0)
		{
			return double.NaN;
		}
		if (alpha <= 0.0)
		{
			return double.NaN;
		}
		if (beta <= 0.0)
		{
			return double.NaN;
		}
		if (!cumulative)
		{
			return GammaDensity(x, alpha, beta);
		}
		double result;
		try
		{
			if (x <= 0.0)
			{
				result = 0.0;
			}
			else
			{
				result = RegularizedGammaLower(alpha, x / beta);
			}
		}
		catch (Exception)
		{
			result = double.NaN;
		}
		return result;
	}

	/// <summary>
	/// Requires probability in [0, 1] and positive alpha and beta, or returns NaN; otherwise it
	/// returns amgj of the three arguments, or 0 if that throws.
	/// </summary>
	public static double GeneralizedGammaDensity(double probability, double alpha, double beta)
	{
		if (probability < 0.0)
		{
			return double.NaN;
		}
		if (probability > 1.0)
		{
			return double.NaN;
		}
		if (alpha <= 0.0)
		{
			return double.NaN;
		}
		if (beta <= 0.0)
		{
			return double.NaN;
		}
		double result;
		try
		{
			result = SpecialFunctions.amgj(probability, alpha, beta);
		}
		catch (Exception)
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// Returns λe^(-λx), or 1 - e^(-λx) when cumulative. For λ 2 and x 0.5 these are about 0.7358
	/// and 0.6321. Negative x or non-positive λ returns NaN with error true.
	/// </summary>
	public static double ExponentialFunction(double x, double lambda, bool cumulative, out bool error)
	{
		error = true;
		if (x < 0.0)
		{
			return double.NaN;
		}
		if (lambda <= 0.0)
		{
			return double.NaN;
		}
		double result;
		try
		{
			if (!cumulative)
			{
				result = lambda * Math.Exp(-lambda * x);
			}
			else
			{
				result = 1.0 - Math.Exp(-lambda * x);
			}
			error = false;
		}
		catch (Exception)
		{
			return double.NaN;
		}
		return result;
	}

	/// <summary>
	/// Requires 0 &lt;= successes &lt;= trials and probability in [0, 1]; a negative trials value
	/// already fails the second check. Each term is amgo(trials, k)·p^k·(1-p)^(trials-k). The
	/// cumulative form adds the terms for k from successes down to 0, which is successes + 1 terms.
	/// </summary>
	public static double BinomialProbability(int successes, int trials, double probability, bool cumulative, out bool error)
	{
		error = true;
		if (successes < 0)
		{
			return double.NaN;
		}
		if (successes > trials)
		{
			return double.NaN;
		}
		if (probability < 0.0)
		{
			return double.NaN;
		}
		if (probability > 1.0)
		{
			return double.NaN;
		}
		double result = 0.0;
		try
		{
			if (!cumulative)
			{
				result = SpecialFunctions.amgo(trials, successes) * Math.Pow(probability, (double)successes) * Math.Pow(1.0 - probability, (double)(trials - successes));
			}
			else
			{
				for (int k = successes; k >= 0; k--)
				{
					result += SpecialFunctions.amgo(trials, k) * Math.Pow(probability, (double)k) * Math.Pow(1.0 - probability, (double)(trials - k));
				}
			}
			error = false;
		}
		catch (Exception)
		{
			return double.NaN;
		}
		return result;
	}

	/// <summary>
	/// Sorts both arrays in place, so the caller's arrays are reordered, and returns bins.Length +
	/// 1 rows with one count each. Row i counts the values &lt;= bins[i] that earlier bins did not
	/// take, and the last row holds the values above the largest edge. Data {1, 2, 5, 9} with bins
	/// {2, 6} gives 2, 1 and 1. With no bins, the only row gets every value.
	/// </summary>
	internal static double[][] BuildFrequencyTable(double[] data, double[] bins, out bool error)
	{
		Array.Sort(data);
		Array.Sort(bins);
		double[][] table = new double[bins.Length + 1][];
		for (int i = 0; i < table.Length; i++)
		{
			table[i] = new double[1];
		}
		int dataIndex = 0;
		int counted = 0;
		for (int binIndex = 0; binIndex < bins.Length; binIndex++)
		{
			// counted and dataIndex move together, so each bin resumes at the first value not yet
			// counted.
			dataIndex = counted;
			while (dataIndex < data.Length && data[dataIndex] <= bins[binIndex])
			{
				table[binIndex][0]++;
				dataIndex++;
				counted++;
			}
		}
		table[bins.Length][0] = data.Length - dataIndex;
		error = false;
		return table;
	}

	/// <summary>
	/// Least-squares line through the sums, evaluated at x. The loop runs over knownYs.Length, so
	/// knownXs needs at least that many entries. For Xs {1, 2, 3}, Ys {2, 4, 6} and x 4, the
	/// denominator is 6, the slope 2, the intercept 0, and the result 8.
	/// </summary>
	internal static object LinearFit(double x, double[] knownYs, double[] knownXs)
	{
		double sumX = 0.0;
		double sumXX = 0.0;
		double sumXY = 0.0;
		double sumY = 0.0;
		for (int i = 0; i < knownYs.Length; i++)
		{
			sumX += knownXs[i];
			sumXX += knownXs[i] * knownXs[i];
			sumXY += knownXs[i] * knownYs[i];
			sumY += knownYs[i];
		}
		double denominator = knownYs.Length * sumXX - sumX * sumX;
		// double.Epsilon is the smallest positive double, so this catches only a denominator of
		// zero or a subnormal one.
		if (Math.Abs(denominator) < double.Epsilon)
		{
			return ErrorValue2.DivisionByZero;
		}
		double slope = (knownYs.Length * sumXY - sumX * sumY) / denominator;
		double intercept = (sumY - slope * sumX) / knownYs.Length;
		return slope * x + intercept;
	}

	/// <summary>
	/// Plain running total; an empty array gives 0.
	/// </summary>
	internal static double Sum(double[] values)
	{
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
		}
		return sum;
	}

	/// <summary>
	/// Empty input returns DivisionByZero rather than dividing by zero.
	/// </summary>
	internal static object Mean(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue2.DivisionByZero;
		}
		return Sum(values) / values.Length;
	}

	/// <summary>
	/// Empty input returns 0 rather than an error.
	/// </summary>
	internal static double Minimum(double[] values)
	{
		if (values.Length == 0)
		{
			return 0.0;
		}
		double result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] < result)
			{
				result = values[i];
			}
		}
		return result;
	}

	internal static double Maximum(double[] values)
	{
		if (values.Length == 0)
		{
			return 0.0;
		}
		double result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] > result)
			{
				result = values[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Empty input returns 0, not the multiplicative identity 1.
	/// </summary>
	internal static double Product(double[] values)
	{
		if (values.Length == 0)
		{
			return 0.0;
		}
		double result = 1.0;
		for (int i = 0; i < values.Length; i++)
		{
			result *= values[i];
		}
		return result;
	}

	/// <summary>
	/// Computes (nΣx² - (Σx)²)/(n(n-1)), then takes the square root. For {2, 4, 6} that is (168 -
	/// 144)/6 = 4, so the result is 2. Fewer than two values return DivisionByZero.
	/// </summary>
	internal static object SampleStandardDeviation(double[] values)
	{
		if (values.Length < 2)
		{
			return ErrorValue2.DivisionByZero;
		}
		double sumOfSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumOfSquares += values[i] * values[i];
		}
		return Math.Sqrt((values.Length * sumOfSquares - sum * sum) / (values.Length * (values.Length - 1)));
	}

	/// <summary>
	/// Same formula as SampleStandardDeviation without the square root; {2, 4, 6} gives 4.
	/// </summary>
	internal static object SampleVariance(double[] values)
	{
		if (values.Length < 2)
		{
			return ErrorValue2.DivisionByZero;
		}
		double sumOfSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumOfSquares += values[i] * values[i];
		}
		return (values.Length * sumOfSquares - sum * sum) / (values.Length * (values.Length - 1));
	}

	/// <summary>
	/// Divides by n² instead of n(n-1); {2, 4, 6} gives sqrt(24/9) ≈ 1.633.
	/// </summary>
	internal static object PopulationStandardDeviation(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue2.DivisionByZero;
		}
		double sumOfSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumOfSquares += values[i] * values[i];
		}
		return Math.Sqrt((values.Length * sumOfSquares - sum * sum) / (values.Length * values.Length));
	}

	/// <summary>
	/// Population form of the variance; {2, 4, 6} gives 24/9 ≈ 2.667.
	/// </summary>
	internal static object PopulationVariance(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue2.DivisionByZero;
		}
		double sumOfSquares = 0.0;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
			sumOfSquares += values[i] * values[i];
		}
		return (values.Length * sumOfSquares - sum * sum) / (values.Length * values.Length);
	}

	/// <summary>
	/// The exponential factor is shared by both forms; at x = beta it equals e^-1, so the
	/// cumulative value is about 0.632.
	/// </summary>
	internal static object WeibullFunction(double x, double alpha, double beta, bool cumulative)
	{
		if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		double num = Math.Exp(-Math.Pow(x / beta, alpha));
		if (!cumulative)
		{
			return alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1.0) * num;
		}
		return 1.0 - num;
	}

	/// <summary>
	/// Empty or unequal-length input, or a denominator of exactly zero (all x equal), returns
	/// NotAvailable. Unlike LinearFit, it compares the denominator directly with 0.0.
	/// </summary>
	internal static object RegressionSlope(double[] knownYs, double[] knownXs)
	{
		double sumXY = 0.0;
		double sumXX = 0.0;
		double sumX = 0.0;
		double sumY = 0.0;
		int count = knownXs.Length;
		if (knownXs.Length == 0)
		{
			return ErrorValue2.NotAvailable;
		}
		if (knownYs.Length == 0)
		{
			return ErrorValue2.NotAvailable;
		}
		if (knownXs.Length != knownYs.Length)
		{
			return ErrorValue2.NotAvailable;
		}
		for (int i = 0; i < count; i++)
		{
			sumXY += knownXs[i] * knownYs[i];
			sumXX += knownXs[i] * knownXs[i];
			sumX += knownXs[i];
			sumY += knownYs[i];
		}
		if (count * sumXX - sumX * sumX == 0.0)
		{
			return ErrorValue2.NotAvailable;
		}
		double slope = (count * sumXY - sumX * sumY) / (count * sumXX - sumX * sumX);
		return slope;
	}

	/// <summary>
	/// Divides the falling product of number by the product of chosen down to 1; (5, 2) gives 20/2
	/// = 10.
	/// </summary>
	internal static double BinomialCoefficientRatio(double number, double chosen)
	{
		return BinomialCoefficient(number, chosen) / BinomialCoefficient(chosen, chosen);
	}

	/// <summary>
	/// Floors both arguments, then multiplies number, number-1 and so on, using chosen factors.
	/// (5.7, 2.2) becomes 5·4 = 20, and chosen 0 gives 1.
	/// </summary>
	internal static double BinomialCoefficient(double number, double chosen)
	{
		double result = 1.0;
		number = Math.Floor(number);
		chosen = Math.Floor(chosen);
		for (double factor = number; factor > number - chosen; factor -= 1.0)
		{
			result *= factor;
		}
		return result;
	}

	/// <summary>
	/// Non-positive standardDeviation returns InvalidNumber; x 7, mean 5 and sd 2 give 1.
	/// </summary>
	internal static object StandardizeValue(double x, double mean, double standardDeviation)
	{
		if (standardDeviation <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		return (x - mean) / standardDeviation;
	}

	/// <summary>
	/// Returns the falling product from BinomialCoefficient, not the ratio; (5, 2) gives 20.
	/// </summary>
	internal static object CompareAndCompute(double number, double chosen)
	{
		if (number < 0.0 || chosen < 0.0 || number < chosen)
		{
			return ErrorValue2.InvalidNumber;
		}
		double result = BinomialCoefficient(number, chosen);
		return result;
	}

	internal static object RegressionStandardError(double[] knownYs, double[] knownXs)
	{
		// The means are computed before the length checks; StridedMean returns 0 for an empty
		// array, so this cannot throw.
		double yMean = StridedMean(knownYs, 1, knownYs.Length);
		double xMean = StridedMean(knownXs, 1, knownXs.Length);
		double sumXX = 0.0;
		double sumYY = 0.0;
		double sumXY = 0.0;
		if (knownXs.Length == 0)
		{
			return ErrorValue2.NotAvailable;
		}
		if (knownYs.Length == 0)
		{
			return ErrorValue2.NotAvailable;
		}
		if (knownXs.Length != knownYs.Length)
		{
			return ErrorValue2.NotAvailable;
		}
		int count = knownXs.Length;
		for (int i = 0; i < count; i++)
		{
			sumXX += (knownXs[i] - xMean) * (knownXs[i] - xMean);
			sumYY += (knownYs[i] - yMean) * (knownYs[i] - yMean);
			sumXY += (knownXs[i] - xMean) * (knownYs[i] - yMean);
		}
		if (count < 3)
		{
			return ErrorValue2.DivisionByZero;
		}
		// Residual sum of squares Syy - Sxy²/Sxx over n-2 degrees of freedom. Perfectly linear
		// data gives 0.
		double residual = sumYY - sumXY * sumXY / sumXX;
		residual /= count - 2;
		return Math.Sqrt(residual);
	}

	/// <summary>
	/// Running mean updated as result += (v - result)/(i+1), reading every stride-th element. {2,
	/// 4, 6} steps through 2, 3 and 4, and count 0 gives 0.
	/// </summary>
	internal static double StridedMean(double[] values, int stride, int count)
	{
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			result += (values[i * stride] - result) / (i + 1);
		}
		return result;
	}

	/// <summary>
	/// Seeds the total with values[0], so an empty array makes that read throw
	/// IndexOutOfRangeException.
	/// </summary>
	internal static double SumIndexed(double[] values)
	{
		double result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			result += values[i];
		}
		return result;
	}

	/// <summary>
	/// Sorts values in place and drops n·percent values, rounded down, split evenly between the two
	/// ends. For {1, 2, 3, 4, 100} at 0.4, 2 are excluded and 1 per end, leaving (2 + 3 + 4)/3 = 3.
	/// percent must lie in [0, 1).
	/// </summary>
	internal static object SampleQuantile(double[] values, double percent)
	{
		if (percent < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (percent >= 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		Array.Sort(values);
		double result = 0.0;
		int count = values.Length;
		int excluded = (int)(values.Length * percent);
		if (excluded == 0)
		{
			result = StridedMean(values, 1, values.Length);
		}
		else
		{
			int trimmed = excluded / 2;
			for (int i = 0; i < trimmed; i++)
			{
				// Trimmed entries are zeroed in the caller's sorted array so that Sum skips them;
				// the divisor removes them from the count.
				values[i] = 0.0;
				values[count - 1 - i] = 0.0;
			}
			// If only one value is excluded, trimmed is 0, and this becomes the plain mean of all
			// values.
			result = Sum(values) / (count - trimmed * 2);
		}
		return result;
	}

	/// <summary>
	/// ȳ - slope·x̄. For the data {1, 2, 3} against {2, 4, 6}, the means 2 and 4 with slope 2 give
	/// 0. A NotAvailable slope is passed through unchanged.
	/// </summary>
	internal static object RegressionIntercept(double[] knownYs, double[] knownXs)
	{
		double yMean = StridedMean(knownYs, 1, knownYs.Length);
		double xMean = StridedMean(knownXs, 1, knownXs.Length);
		object slope = RegressionSlope(knownYs, knownXs);
		if (slope.Equals(ErrorValue2.NotAvailable))
		{
			return ErrorValue2.NotAvailable;
		}
		return yMean - (double)slope * xMean;
	}

	/// <summary>
	/// Needs at least four values and a non-zero spread. Each value is standardized with the square
	/// root of BiasedVariance. Kurtosis is n(n+1)/((n-1)(n-2)(n-3))·Σz⁴ - 3(n-1)²/((n-2)(n-3)).
	/// </summary>
	internal static object Kurtosis(double[] values)
	{
		int count = values.Length;
		if (count < 4)
		{
			return ErrorValue2.DivisionByZero;
		}
		double mean = StridedMean(values, 1, count);
		double deviation = Math.Sqrt(BiasedVariance(values, 1, count));
		if (deviation == 0.0)
		{
			return ErrorValue2.DivisionByZero;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double standardized = (values[i] - mean) / deviation;
			sum += standardized * standardized * standardized * standardized;
		}
		double result = (double)(count * (count + 1)) / (double)((count - 1) * (count - 2) * (count - 3)) * sum - (double)(3 * ((count - 1) * (count - 1))) / (double)((count - 2) * (count - 3));
		return result;
	}

	/// <summary>
	/// Needs at least three values and a non-zero spread; the result is n/((n-1)(n-2))·Σz³, with z
	/// standardized as in Kurtosis.
	/// </summary>
	internal static object Skewness(double[] values)
	{
		int count = values.Length;
		if (count < 3)
		{
			return ErrorValue2.DivisionByZero;
		}
		double mean = StridedMean(values, 1, count);
		double deviation = Math.Sqrt(BiasedVariance(values, 1, count));
		if (deviation == 0.0)
		{
			return ErrorValue2.DivisionByZero;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double standardized = (values[i] - mean) / deviation;
			sum += standardized * standardized * standardized;
		}
		double result = (double)count / (double)((count - 1) * (count - 2)) * sum;
		return result;
	}

	/// <summary>
	/// Mean of squared deviations rescaled by n/(n-1); {2, 4, 6} gives 8/3·3/2 = 4.
	/// </summary>
	internal static double BiasedVariance(double[] values, int stride, int count)
	{
		double mean = StridedMean(values, stride, count);
		return UnbiasedVariance(values, stride, count, mean);
	}

	/// <summary>
	/// Multiplies by count/(count-1); with one value the deviation mean is 0 and the factor is
	/// infinite, so the result is NaN.
	/// </summary>
	internal static double UnbiasedVariance(double[] values, int stride, int count, double mean)
	{
		double num = SumSquaredDeviationsFrom(values, stride, count, mean);
		return num * ((double)count / (double)(count - 1));
	}

	/// <summary>
	/// Returns the running mean, not the sum, of squared deviations from the given mean. For {2, 4,
	/// 6} about 4, the steps are 4, 2 and 8/3.
	/// </summary>
	internal static double SumSquaredDeviationsFrom(double[] values, int stride, int count, double mean)
	{
		double result = 0.0;
		for (int i = 0; i < count; i++)
		{
			double deviation = values[i * stride] - mean;
			result += (deviation * deviation - result) / (i + 1);
		}
		return result;
	}

	/// <summary>
	/// Each probability must be in (0, 1] and their total at most 1. The result adds the
	/// probabilities whose value falls inside [lowerLimit, upperLimit], bounds included. Values {1,
	/// 2, 3} with probabilities {0.2, 0.3, 0.5} and range [2, 3] give 0.8.
	/// </summary>
	internal static object CountInRange(double[] values, double[] probabilities, double lowerLimit, double upperLimit)
	{
		int valueCount = values.Length;
		int probabilityCount = probabilities.Length;
		if (valueCount != probabilityCount)
		{
			return ErrorValue2.NotAvailable;
		}
		double result = 0.0;
		for (int i = 0; i < probabilityCount; i++)
		{
			if (probabilities[i] <= 0.0)
			{
				return ErrorValue2.InvalidNumber;
			}
			if (probabilities[i] > 1.0)
			{
				return ErrorValue2.InvalidNumber;
			}
		}
		if (Sum(probabilities) > 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		for (int i = 0; i < valueCount; i++)
		{
			if (values[i] <= upperLimit && values[i] >= lowerLimit)
			{
				result += probabilities[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Runs the same probability checks as CountInRange, then returns the probability paired with
	/// the first value equal to target, or 0 if none matches.
	/// </summary>
	internal static object ConditionalMean(double[] values, double[] probabilities, double target)
	{
		int valueCount = values.Length;
		int probabilityCount = probabilities.Length;
		if (valueCount != probabilityCount)
		{
			return ErrorValue2.NotAvailable;
		}
		double result = 0.0;
		for (int i = 0; i < probabilityCount; i++)
		{
			if (probabilities[i] <= 0.0)
			{
				return ErrorValue2.InvalidNumber;
			}
			if (probabilities[i] > 1.0)
			{
				return ErrorValue2.InvalidNumber;
			}
		}
		if (Sum(probabilities) > 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		for (int i = 0; i < valueCount; i++)
		{
			if (values[i] == target)
			{
				result = probabilities[i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns exp(mean + sd·NormalQuantile(probability)) for probability in [0, 1] and positive
	/// sd.
	/// </summary>
	internal static object AtanhInverse(double probability, double mean, double standardDeviation)
	{
		if (probability < 0.0 || probability > 1.0 || standardDeviation <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		double quantile = StatisticsFunctions.NormalQuantile(probability);
		return Math.Exp(mean + standardDeviation * quantile);
	}

	/// <summary>
	/// Standardizes ln x with mean and sd, then passes it to NormalCdf; x and sd must be positive.
	/// </summary>
	internal static object LogNormalCdf(double x, double mean, double standardDeviation)
	{
		if (x <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (standardDeviation <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		double num = (Math.Log(x) - mean) / standardDeviation;
		return StatisticsFunctions.NormalCdf(num);
	}

	/// <summary>
	/// NormalQuantile(1 - alpha/2)·sd/√size. For alpha 0.05, sd 2 and size 16, this is
	/// NormalQuantile(0.975) times 0.5.
	/// </summary>
	internal static object ConfidenceInterval(double alpha, double standardDeviation, int size)
	{
		if (alpha <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (alpha >= 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (standardDeviation <= 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (size < 1)
		{
			return ErrorValue2.InvalidNumber;
		}
		double num = StatisticsFunctions.NormalQuantile(1.0 - alpha / 2.0);
		return num * standardDeviation / Math.Sqrt((double)size);
	}

	/// <summary>
	/// Population covariance dividing by n. {1, 2, 3} against {2, 4, 6} gives (2 + 0 + 2)/3 ≈
	/// 1.333.
	/// </summary>
	internal static object Covariance(double[] first, double[] second)
	{
		if (first.Length == 0)
		{
			return ErrorValue2.DivisionByZero;
		}
		if (second.Length == 0)
		{
			return ErrorValue2.DivisionByZero;
		}
		if (first.Length != second.Length)
		{
			return ErrorValue2.NotAvailable;
		}
		double firstMean = StridedMean(first, 1, first.Length);
		double secondMean = StridedMean(second, 1, second.Length);
		double sum = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			double firstDeviation = first[i] - firstMean;
			double secondDeviation = second[i] - secondMean;
			sum += firstDeviation * secondDeviation;
		}
		return sum / first.Length;
	}

	/// <summary>
	/// Adds single-term binomial probabilities from k = 0 upward and returns the first k whose
	/// running total reaches alpha. The out error of each term is not inspected.
	/// </summary>
	internal static object BinomialCriterion(int trials, double probability, double alpha)
	{
		if (trials < 0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (probability < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (probability > 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (alpha < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (alpha > 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		int successes = 0;
		double cumulative = 0.0;
		bool error = false;
		while (successes <= trials)
		{
			cumulative += BinomialProbability(successes, trials, probability, false, out error);
			if (cumulative >= alpha)
			{
				break;
			}
			successes++;
		}
		// If the loop exhausts all terms, successes ends at trials + 1, so it is clamped back to
		// trials.
		int result = successes > trials ? trials : successes;
		return (double)result;
	}

	/// <summary>
	/// Mean absolute deviation from the mean; {2, 4, 6} gives (2 + 0 + 2)/3 ≈ 1.333.
	/// </summary>
	internal static object AverageDeviation(double[] values)
	{
		if (values.Length == 0)
		{
			return ErrorValue2.InvalidNumber;
		}
		object mean = Mean(values);
		if (!(mean is double))
		{
			return ErrorValue2.InvalidNumber;
		}
		double average = (double)mean;
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += Math.Abs(values[i] - average);
		}
		return sum / values.Length;
	}

	/// <summary>
	/// Unlike SumSquaredDeviationsFrom, this sums rather than averages; {2, 4, 6} gives 8, and
	/// empty input gives 0.
	/// </summary>
	internal static object SumSquaredDeviations(double[] values)
	{
		int count = values.Length;
		double mean = StridedMean(values, 1, count);
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double square = (values[i] - mean) * (values[i] - mean);
			sum += square;
		}
		return sum;
	}

	/// <summary>
	/// Open interval (-1, 1) only; x 0.5 gives ln(3)/2 ≈ 0.549.
	/// </summary>
	internal static object FisherZ(double x)
	{
		if (x <= -1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (x >= 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		return Math.Log((1.0 + x) / (1.0 - x)) / 2.0;
	}

	internal static object Tanh(double x)
	{
		return Math.Tanh(x);
	}

	/// <summary>
	/// Adds (O-E)²/E over every cell of observed and converts the total to a p-value with
	/// ChiSquareUpperTail. Degrees of freedom are (rows-1)(cols-1), or cells-1 when there is a
	/// single row or column. A 2x3 table gives 2 and a 1x4 table gives 3. A 1x1 table gives 0,
	/// which ChiSquareUpperTail rejects, so the result is NotAvailable.
	/// </summary>
	internal static object ChiSquareStatistic(double[][] observed, double[][] expected)
	{
		int rowCount = observed.Length;
		if (rowCount != expected.Length)
		{
			return ErrorValue2.NotAvailable;
		}
		double statistic = 0.0;
		bool error = false;
		int degreesOfFreedom = (rowCount - 1) * (observed[0].Length - 1);
		if (rowCount == 1 || observed[0].Length == 1)
		{
			degreesOfFreedom = rowCount * observed[0].Length - 1;
		}
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < observed[row].Length; column++)
			{
				statistic += (observed[row][column] - expected[row][column]) * (observed[row][column] - expected[row][column]) / expected[row][column];
			}
		}
		// The variable is reused, so the returned value is the upper-tail probability, not the raw
		// sum.
		statistic = ChiSquareUpperTail(statistic, (double)degreesOfFreedom, out error);
		if (error)
		{
			return ErrorValue2.NotAvailable;
		}
		return statistic;
	}

	/// <summary>
	/// Negative input returns InvalidNumber; any other input returns amgf(x).
	/// </summary>
	internal static object LogGammaOrError(double x)
	{
		if (x < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		return SpecialFunctions.amgf(x);
	}

	/// <summary>
	/// Every value must be positive; {1, 2, 4} gives 3/1.75 ≈ 1.714.
	/// </summary>
	internal static object HarmonicMean(double[] values)
	{
		int count = values.Length;
		if (count <= 0)
		{
			return ErrorValue2.InvalidNumber;
		}
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			if (values[i] <= 0.0)
			{
				return ErrorValue2.InvalidNumber;
			}
			sum += 1.0 / values[i];
		}
		return count / sum;
	}

	internal static object HypergeometricProbability(double sampleSuccesses, double sampleSize, double populationSuccesses, double populationSize)
	{
		if (sampleSuccesses < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		// sampleSuccesses may not exceed the smaller of sampleSize and populationSuccesses. These
		// checks use the values before flooring.
		double bound = sampleSize < populationSuccesses ? sampleSize : populationSuccesses;
		if (sampleSuccesses > bound)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (sampleSize < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (sampleSize > populationSize)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (populationSuccesses < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (populationSuccesses > populationSize)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (populationSize < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		sampleSuccesses = Math.Floor(sampleSuccesses);
		sampleSize = Math.Floor(sampleSize);
		populationSuccesses = Math.Floor(populationSuccesses);
		populationSize = Math.Floor(populationSize);
		// Each BinomialCoefficientRatio is a choose count. For a population of 10 with 4 successes
		// and a sample of 3 holding 1 success, this gives 4·15/120 = 0.5.
		double result = BinomialCoefficientRatio(populationSuccesses, sampleSuccesses) * BinomialCoefficientRatio(populationSize - populationSuccesses, sampleSize - sampleSuccesses) / BinomialCoefficientRatio(populationSize, sampleSize);
		return result;
	}

	/// <summary>
	/// Starts from p^successes and, for each k below failures, multiplies by
	/// (k+successes)/(k+1)·(1-p). With failures 2, successes 1 and p 0.5 this steps 0.5, 0.25,
	/// 0.125. A fractional failures value runs the loop for its ceiling.
	/// </summary>
	internal static object BetaBinomialTerms(double failures, double successes, double probability)
	{
		if (failures < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (successes < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (probability < 0.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		if (probability > 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		double complement = 1.0 - probability;
		double result = Math.Pow(probability, successes);
		for (double k = 0.0; k < failures; k += 1.0)
		{
			result *= (k + successes) / (k + 1.0) * complement;
		}
		return result;
	}

	/// <summary>
	/// Sorts values in place and finds x's relative rank. An exact match uses the first equal index
	/// over n-1; otherwise the rank interpolates between the neighbouring values. For {1, 2, 4, 8},
	/// x 3 gives (1 + 0.5)/3 = 0.5 and x 5 gives (2 + 0.25)/3 = 0.75.
	/// </summary>
	internal static object InterpolatedQuantile(double[] values, double x, double significance)
	{
		if (significance < 1.0)
		{
			return ErrorValue2.InvalidNumber;
		}
		int lastSmaller = -1;
		bool exact = false;
		double rank = 0.0;
		int count = values.Length;
		Array.Sort(values);
		int index;
		for (index = 0; index < count; index++)
		{
			if (values[index] < x)
			{
				lastSmaller++;
			}
			else if (values[index] == x)
			{
				exact = true;
				break;
			}
		}
		if (exact)
		{
			rank = (double)index / (double)(count - 1);
		}
		else
		{
			// lastSmaller stays -1 when x is below the smallest value and reaches n-1 when x is
			// above the largest, so no pair brackets x.
			if (lastSmaller < 0 || lastSmaller >= count - 1)
			{
				return ErrorValue2.NotAvailable;
			}
			rank = (lastSmaller + (double)(x - values[lastSmaller]) / (double)(values[lastSmaller + 1] - values[lastSmaller])) / (count - 1);
		}
		// Truncates rather than rounds to significance decimal places; a rank of 2/3 with 3 digits
		// becomes 0.666.
		double scale = Math.Pow(10.0, significance);
		return (int)(scale * rank) / scale;
	}

	internal static object Quantile(double[] values, double x)
	{
		return InterpolatedQuantile(values, x, 3.0);
	}

	/// <summary>
	/// Upper-tail p-value 1 - NormalCdf(z) with z = (mean - μ₀)/(σ/√n). Mean 5.5, μ₀ 5, σ 2 and n
	/// 16 give z = 1.
	/// </summary>
	internal static object OneSampleZTestPValue(double[] values, double hypothesizedMean, double standardDeviation)
	{
		if (values.Length == 0)
		{
			return ErrorValue2.NotAvailable;
		}
		double mean = StridedMean(values, 1, values.Length);
		double z = (mean - hypothesizedMean) / (standardDeviation / Math.Sqrt((double)values.Length));
		double result = 1.0 - StatisticsFunctions.NormalCdf(z);
		return result;
	}

	internal static object OneSampleTTestPValue(double[] values, double hypothesizedMean)
	{
		if (values.Length == 0)
		{
			return ErrorValue2.NotAvailable;
		}
		double mean = StridedMean(values, 1, values.Length);
		// Uses BiasedVariance, which divides by n-1, and then the normal CDF rather than a t
		// distribution.
		double variance = BiasedVariance(values, 1, values.Length);
		double z = (mean - hypothesizedMean) / Math.Sqrt(variance / values.Length);
		double result = 1.0 - StatisticsFunctions.NormalCdf(z);
		return result;
	}

	/// <summary>
	/// Adapts StudentTDensity to NumericalIntegrator so that StudentTTail can run Romberg over it
	/// with a fixed ν.
	/// </summary>
	private class StudentTDensityFunction : NumericalIntegrator
	{
		private double degreesOfFreedom;

		public StudentTDensityFunction(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		public override double Integrand(double x)
		{
			return DistributionMath.StudentTDensity(x, degreesOfFreedom);
		}
	}

	/// <summary>
	/// For the secant search in StudentTQuantile, values[0] is the two-tailed value minus
	/// Resolution. values[1] is -2 times the density, the slope of that two-tailed value for x
	/// &gt;= 0. A negative x makes StudentTTail return NaN.
	/// </summary>
	private class QuantileObjective : NumericalMethodBase
	{
		private double degreesOfFreedom;

		public QuantileObjective(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		protected override void EvaluateWithDerivative(double x, double[] values)
		{
			bool error = true;
			values[0] = DistributionMath.StudentTTail(x, degreesOfFreedom, 2, out error) - Resolution;
			values[1] = -2.0 * DistributionMath.StudentTDensity(x, degreesOfFreedom);
		}
	}

	/// <summary>
	/// Evaluate returns the raw upper tail; TryBisect receives the target probability separately,
	/// not through Resolution.
	/// </summary>
	private class ChiSquareUpperTailFunction : NumericalMethodBase
	{
		private double degreesOfFreedom;

		public ChiSquareUpperTailFunction(double degreesOfFreedom)
		{
			this.degreesOfFreedom = degreesOfFreedom;
		}

		protected override double Evaluate(double x)
		{
			bool error = true;
			double result = DistributionMath.ChiSquareUpperTail(x, degreesOfFreedom, out error);
			return result;
		}
	}

	/// <summary>
	/// values[0] is FCdf minus Resolution, and values[1] is the negated FDensity, supplied as the
	/// derivative for the search in FQuantile.
	/// </summary>
	private class FDistributionObjective : NumericalMethodBase
	{
		private double degreesOfFreedom1;

		private double degreesOfFreedom2;

		public FDistributionObjective(double degreesOfFreedom1, double degreesOfFreedom2)
		{
			this.degreesOfFreedom1 = degreesOfFreedom1;
			this.degreesOfFreedom2 = degreesOfFreedom2;
		}

		protected override void EvaluateWithDerivative(double x, double[] values)
		{
			bool error = true;
			values[0] = DistributionMath.FCdf(x, degreesOfFreedom1, degreesOfFreedom2, out error) - Resolution;
			values[1] = -DistributionMath.FDensity(x, degreesOfFreedom1, degreesOfFreedom2);
		}
	}

	/// <summary>
	/// Adapts GammaDensity, with alpha and beta fixed at construction, to NumericalIntegrator's
	/// Integrand.
	/// </summary>
	private class GammaDensityFunction : NumericalIntegrator
	{
		private double alpha;

		private double beta;

		public GammaDensityFunction(double alpha, double beta)
		{
			this.alpha = alpha;
			this.beta = beta;
		}

		public override double Integrand(double x)
		{
			return DistributionMath.GammaDensity(x, alpha, beta);
		}
	}
}
