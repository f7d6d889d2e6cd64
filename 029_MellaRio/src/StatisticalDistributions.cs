/*
 * Distribution and descriptive-statistics routines. Most public methods first check their
 * arguments and return 0, NaN or an ErrorValue3 member on bad input, then compute in closed form
 * or through SpecialFunctions and AggregateFunctions calls. Methods with an out error flag set it
 * to true on entry and clear it only after the inputs pass their checks, so callers must test the
 * flag, because 0 is also an ordinary result. The quantile methods invert a CDF from this class
 * through the nested RootFinderBase subclasses; some of these read the target probability from
 * cachedValue. TieGroupCounts, TrimmedMean and SampleQuantile sort the caller's array in place.
 */
using System;

internal class StatisticalDistributions
{
    /// <summary>
    /// Relative stopping threshold shared by the continued-fraction and series loops. 2^-52, about
    /// 2.22e-16, is the spacing of doubles near 1, so a loop stops once a new term no longer
    /// changes the result at double precision.
    /// </summary>
    private static double tolerance = Math.Pow(2.0, -52);

    /// <summary>
    /// Unit-interval form: with bounds 0 and 1 the rescaling in BoundedBetaCdf leaves x unchanged.
    /// </summary>
    public static double BetaCdf(double x, double alpha, double beta, out bool error)
    {
        return BoundedBetaCdf(x, alpha, beta, 0, 1, out error);
    }

    /// <summary>
    /// Maps x from [lowerBound, upperBound] onto [0, 1] and passes it with alpha and beta to
    /// SpecialFunctions.aift. Every rejected input returns 0 with error still true. An exception
    /// from aift is also turned into 0 with error set, so a 0 result is meaningful only when error
    /// is false.
    /// </summary>
    public static double BoundedBetaCdf(double x, double alpha, double beta, double lowerBound, double upperBound, out bool error)
    {
        // Starts out as failure; each guard below returns while this is still true.
        error = true;
        if (x < lowerBound)
        {
            return 0;
        }
        if (x > upperBound)
        {
            return 0;
        }
        if (upperBound <= lowerBound)
        {
            return 0;
        }
        if (alpha < 0)
        {
            return 0;
        }
        if (beta < 0)
        {
            return 0;
        }
        // Example: x = 3 on bounds 2 and 6 becomes (3 - 2) / 4 = 0.25. The earlier upperBound >
        // lowerBound check keeps this divisor positive.
        x = (x - lowerBound) / (upperBound - lowerBound);
        double result;
        try
        {
            // Cleared before the call, so that only the catch block can mark failure from here on.
            error = false;
            result = SpecialFunctions.aift(x, alpha, beta);
        }
        catch (Exception)
        {
            error = true;
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Unit-interval form of BoundedBetaQuantile.
    /// </summary>
    public static double BetaQuantile(double probability, double alpha, double beta, out bool error)
    {
        return BoundedBetaQuantile(probability, alpha, beta, 0, 1, out error);
    }

    /// <summary>
    /// Requires a probability in (0, 1], strictly positive shapes and a non-empty interval. It
    /// takes a unit-interval value from SpecialFunctions.aifu and scales it back onto the requested
    /// bounds. There is no try block here, so an exception from aifu reaches the caller.
    /// </summary>
    public static double BoundedBetaQuantile(double probability, double alpha, double beta, double lowerBound, double upperBound, out bool error)
    {
        error = true;
        if (probability <= 0)
        {
            return 0;
        }
        if (probability > 1)
        {
            return 0;
        }
        if (alpha <= 0)
        {
            return 0;
        }
        if (beta <= 0)
        {
            return 0;
        }
        if (upperBound <= lowerBound)
        {
            return 0;
        }
        error = false;
        double result = SpecialFunctions.aifu(probability, alpha, beta);
        // Reverses the rescaling done in BoundedBetaCdf. Example: 0.25 on bounds 2 and 6 gives
        // 0.25 * 4 + 2 = 3.
        result = result * (upperBound - lowerBound) + lowerBound;
        return result;
    }

    /// <summary>
    /// The kernel (1 + x²/df)^(-(df + 1)/2) is scaled by aifv at (df + 1)/2, divided by sqrt(df·π)
    /// and by aifv at df/2. StudentTDensityFunction integrates this, and StudentTQuantileEquation
    /// uses it as a derivative.
    /// </summary>
    private static double StudentTDensity(double x, double degreesOfFreedom)
    {
        double factor = SpecialFunctions.aifv((degreesOfFreedom + 1) / 2) / Math.Sqrt(degreesOfFreedom * Math.PI) / SpecialFunctions.aifv(degreesOfFreedom / 2);
        // Example: df = 1, x = 1 gives (1 + 1)^-1 = 0.5.
        double kernel = Math.Pow(1 + (x * x) / degreesOfFreedom, -(degreesOfFreedom + 1) / 2);
        return factor * kernel;
    }

    /// <summary>
    /// Integrates StudentTDensity from 0 to x with StudentTDensityFunction, subtracts that area
    /// from 0.5 and multiplies the remainder by tails. Rejected inputs and exceptions return NaN
    /// with error true.
    /// </summary>
    public static double StudentRangeProbability(double x, double degreesOfFreedom, int tails, out bool error)
    {
        error = true;
        if (degreesOfFreedom < 1)
        {
            return double.NaN;
        }
        // Only tails of 1 or 2 get past this check and the next.
        if (tails > 2)
        {
            return double.NaN;
        }
        if (tails < 1)
        {
            return double.NaN;
        }
        // The integral starts at 0, so x must not be negative.
        if (x < 0)
        {
            return double.NaN;
        }
        double result;
        try
        {
            StudentTDensityFunction density = new StudentTDensityFunction(degreesOfFreedom);
            double area;
            // Past 5 the range is split at 5 and the two pieces are integrated separately.
            // Example: x = 12 adds the integrals over [0, 5] and [5, 12].
            if (x < 5)
            {
                area = density.__n5feceb66ffc86f38d952786c(0, x, 1e-20);
            }
            else
            {
                area = density.__n5feceb66ffc86f38d952786c(0, 5, 1e-20) + density.__n5feceb66ffc86f38d952786c(5, x, 1e-20);
            }
            error = false;
            // Example: an integral of 0.45 from 0 to x leaves 0.05, so one tail gives 0.05 and two
            // tails give 0.10.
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
    /// Finds the x at which StudentRangeProbability with two tails equals the given probability. It
    /// runs TryMinimize on a StudentTQuantileEquation starting from x = 1; that equation supplies
    /// both the residual and its derivative. Probability 0 and probability 1 are answered without
    /// iterating, both with error false.
    /// </summary>
    public static double StudentTQuantile(double probability, double degreesOfFreedom, out bool error)
    {
        error = true;
        if (degreesOfFreedom < 1)
        {
            return 0;
        }
        if (probability < 0)
        {
            return 0;
        }
        if (probability > 1)
        {
            return 0;
        }
        // Returns the fixed value 10000000.0 for probability 0.
        if (probability == 0)
        {
            error = false;
            return 10000000.0;
        }
        // At x = 0 the two-tailed formula is (0.5 - area) * 2, which is 1 when the zero-width
        // integral is 0, so x = 0 is returned directly.
        if (probability == 1)
        {
            error = false;
            return 0;
        }
        double result;
        try
        {
            StudentTQuantileEquation equation = new StudentTQuantileEquation(degreesOfFreedom);
            // The target reaches the equation only through cachedValue, which its evaluation
            // subtracts from the tail probability. It must be set before TryMinimize runs.
            equation.cachedValue = probability;
            // Starting guess; TryMinimize updates it in place through ref.
            double root = 1;
            // When TryMinimize reports failure the result is 0 and error stays true.
            if (!equation.TryMinimize(ref root, 100, 0.000000000001))
            {
                result = 0;
            }
            else
            {
                error = false;
                result = root;
            }
        }
        catch (Exception)
        {
            error = true;
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Returns one minus SpecialFunctions.aifv evaluated at half the degrees of freedom and half of
    /// x. Negative x, degrees of freedom outside [1, 1e10], and exceptions all give 0 with error
    /// true. ChiSquareCdfEquation and ChiSquareTest both call this.
    /// </summary>
    public static double ChiSquareCdf(double x, double degreesOfFreedom, out bool error)
    {
        try
        {
            error = true;
            if (x < 0)
            {
                return 0;
            }
            if (degreesOfFreedom < 1)
            {
                return 0;
            }
            if (degreesOfFreedom > 10000000000)
            {
                return 0;
            }
            // Example: df = 4 and x = 6 make the call aifv(2, 3).
            double result = 1 - SpecialFunctions.aifv(degreesOfFreedom / 2, x / 2);
            error = false;
            return result;
        }
        catch (Exception)
        {
            error = true;
            return 0;
        }
    }

    /// <summary>
    /// Solves for x through ChiSquareCdfEquation's search method. It passes a root starting at 0,
    /// the target probability, half the degrees of freedom, and the degrees of freedom. A failed
    /// search gives NaN and a rejected input gives 0. An exception gives 0 too; error stays true in
    /// all three cases because it is cleared only after a successful search.
    /// </summary>
    public static double ChiSquareQuantile(double probability, double degreesOfFreedom, out bool error)
    {
        error = true;
        if (probability <= 0)
        {
            return 0;
        }
        if (probability > 1)
        {
            return 0;
        }
        if (degreesOfFreedom > 10000000000)
        {
            return 0;
        }
        if (degreesOfFreedom < 1)
        {
            return 0;
        }
        double root = 0;
        double result;
        try
        {
            ChiSquareCdfEquation equation = new ChiSquareCdfEquation(degreesOfFreedom);
            // Example: df = 6 passes 0.5 * 6 = 3 and 6 as the last two arguments.
            if (!equation.__n5feceb66ffc86f38d952786c(ref root, probability, 0.5 * degreesOfFreedom, degreesOfFreedom))
            {
                result = double.NaN;
            }
            else
            {
                error = false;
                result = root;
            }
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Works in logs: the exponent is d1·ln(d1·x) + d2·ln(d2) − (d1 + d2)·ln(d1·x + d2). The square
    /// root of its exponential is then divided by x and by SpecialFunctions.aifu(d1/2, d2/2).
    /// Non-positive x returns 0; the degrees are not checked and there is no error flag.
    /// </summary>
    public static double FDistributionDensity(double x, double numeratorDegrees, double denominatorDegrees)
    {
        if (x <= 0)
        {
            return 0;
        }
        // The power form (d1·x)^d1·d2^d2 / (d1·x + d2)^(d1+d2) is at most 1, but its separate
        // factors can exceed double range, so it is combined as one exponent. Example: d1 = d2 = 2
        // and x = 1 give 4 ln 2 − 8 ln 2 = −4 ln 2, so the exponential is 1/16 and its root is
        // 0.25.
        double ratio = Math.Exp(numeratorDegrees * Math.Log(numeratorDegrees * x) + denominatorDegrees * Math.Log(denominatorDegrees) - (numeratorDegrees + denominatorDegrees) * Math.Log(numeratorDegrees * x + denominatorDegrees));
        double result = Math.Sqrt(ratio) / x / SpecialFunctions.aifu(numeratorDegrees / 2, denominatorDegrees / 2);
        return result;
    }

    /// <summary>
    /// Maps x to d2 / (d2 + d1·x) and evaluates BetaCdf there with shapes d2/2 and d1/2; BetaCdf's
    /// error flag becomes this method's flag. Negative x and degrees outside [1, 1e10) return 0
    /// with error true.
    /// </summary>
    public static double FDistributionCdf(double x, double numeratorDegrees, double denominatorDegrees, out bool error)
    {
        error = true;
        if (x < 0)
        {
            return 0;
        }
        if (numeratorDegrees < 1)
        {
            return 0;
        }
        if (denominatorDegrees < 1)
        {
            return 0;
        }
        if (numeratorDegrees >= 10000000000.0)
        {
            return 0;
        }
        if (denominatorDegrees >= 10000000000.0)
        {
            return 0;
        }
        // Answered directly with 1 and error false, without calling BetaCdf.
        if (x == 0)
        {
            error = false;
            return 1;
        }
        double result;
        try
        {
            // Example: d1 = 2, d2 = 4, x = 1 gives 4 / (4 + 2) ≈ 0.667 with shapes 2 and 1. For
            // positive x and degrees of at least 1 the mapped value lies strictly between 0 and 1.
            result = BetaCdf(denominatorDegrees / (denominatorDegrees + numeratorDegrees * x), denominatorDegrees / 2, numeratorDegrees / 2, out error);
        }
        catch (Exception)
        {
            error = true;
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Inverts FDistributionCdf with a BetaCdfEquation. The target is stored in cachedValue, and
    /// TryMinimize moves root until FDistributionCdf(root) − target is zero, using the negated
    /// density as slope. Invalid input returns NaN. Probability 0 returns 1000000000.0 and
    /// probability 1 returns 0, both with error false. A failed search gives NaN and an exception
    /// gives 0, both with error true.
    /// </summary>
    public static double FDistributionQuantile(double probability, double numeratorDegrees, double denominatorDegrees, out bool error)
    {
        error = true;
        if (probability < 0)
        {
            return double.NaN;
        }
        if (probability > 1)
        {
            return double.NaN;
        }
        if (numeratorDegrees < 1)
        {
            return double.NaN;
        }
        if (denominatorDegrees < 1)
        {
            return double.NaN;
        }
        if (numeratorDegrees >= 10000000000.0)
        {
            return double.NaN;
        }
        if (denominatorDegrees >= 10000000000.0)
        {
            return double.NaN;
        }
        if (probability == 0)
        {
            error = false;
            return 1000000000.0;
        }
        if (probability == 1)
        {
            error = false;
            return 0;
        }
        double result;
        try
        {
            BetaCdfEquation equation = new BetaCdfEquation(numeratorDegrees, denominatorDegrees);
            equation.cachedValue = probability;
            double root = 1;
            // Very small targets start the search at 2000 instead of 1. Example: p = 0.000001
            // starts at 2000, p = 0.01 at 1.
            if (probability < 0.00001)
            {
                root = 2000;
            }
            if (!equation.TryMinimize(ref root, 100, 0.0000000001))
            {
                result = double.NaN;
            }
            else
            {
                error = false;
                result = root;
            }
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Evaluates s^(α−1)·e^(−s)/β/aifv(α) with s = x/β, which is the same as
    /// x^(α−1)·e^(−x/β)/(β^α·aifv(α)). The branches choose between direct powers and a logarithmic
    /// form. Math.Exp of SpecialFunctions.aifl(α) replaces aifv(α) once α reaches MaxGammaArgument
    /// or the power would leave double range. Non-positive x and exceptions give 0.
    /// </summary>
    private static double GammaDensity(double x, double alpha, double beta)
    {
        const double MaxGammaArgument = 171.624376956302;
        if (x <= 0)
        {
            return 0;
        }
        double result;
        try
        {
            double scaled = x / beta;
            // For s > 1 the power s^(α−1) can overflow, so its log is compared with
            // ln(double.MaxValue), about 709.78. Example: s = 10 and α = 400 give 399·2.303 ≈
            // 918.7, which takes the log branch.
            if (scaled > 1)
            {
                double maxLog = Math.Log(double.MaxValue);
                if (Math.Log(scaled) * (alpha - 1) < maxLog && alpha < MaxGammaArgument)
                {
                    result = Math.Pow(scaled, alpha - 1) * Math.Exp(-scaled) / beta / SpecialFunctions.aifv(alpha);
                }
                else
                {
                    // The exponent is built entirely from logs and exponentiated once, so neither
                    // the power nor the divisor has to be representable on its own.
                    result = Math.Exp((alpha - 1) * Math.Log(scaled) - scaled - Math.Log(beta) - SpecialFunctions.aifl(alpha));
                }
            }
            else if (alpha < MaxGammaArgument)
            {
                result = Math.Pow(scaled, alpha - 1) * Math.Exp(-scaled) / beta / SpecialFunctions.aifv(alpha);
            }
            else
            {
                result = Math.Pow(scaled, alpha - 1) * Math.Exp(-scaled) / beta / Math.Exp(SpecialFunctions.aifl(alpha));
            }
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// For positive x this returns RegularizedLowerGamma(alpha, x), since the division by 1 leaves
    /// x unchanged; it is the same computation as GammaCdf with β = 1. Non-positive x and
    /// exceptions give 0.
    /// </summary>
    public static double ChiSquareDensity(double x, double alpha)
    {
        double result;
        try
        {
            if (x <= 0)
            {
                result = 0;
            }
            else
            {
                result = RegularizedLowerGamma(alpha, x / 1);
            }
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Regularized lower gamma at x/β via RegularizedLowerGamma. Unlike GammaCdfScaled it does not
    /// check α or β, and it turns any exception into 0.
    /// </summary>
    public static double GammaCdf(double x, double alpha, double beta)
    {
        double result;
        try
        {
            if (x <= 0)
            {
                result = 0;
            }
            else
            {
                result = RegularizedLowerGamma(alpha, x / beta);
            }
        }
        catch (Exception)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Evaluates a continued fraction by forward recurrence on numerator and denominator sequences.
    /// Each step applies next = current·d − previous·t to both, with t = i·(i + 1 − a) and d
    /// growing by 2 from x + 2 − a. It returns the newest ratio once two successive ratios agree to
    /// within tolerance, and 0 if that has not happened after 10000 steps.
    /// </summary>
    private static double UpperGammaContinuedFraction(double a, double x)
    {
        const double MaxIterations = 10000;
        double tiny = Math.Pow(2.0, -52);
        double huge = 1 / tiny;
        double iteration = 0;
        double factor = 1 - a;
        double denominatorTerm = x + 2 - a;
        double numerator = x + 1;
        double previousNumerator = 1;
        double denominator = denominatorTerm * x;
        double previousDenominator = x;
        // Example: a = 1, x = 3 starts at 4 / (4·3) = 1/3. The first step gives (4·6 − 1·1) /
        // (12·6 − 3·1) = 23/69 = 1/3, so the loop returns 1/3 after one step.
        double fraction = numerator / denominator;
        bool converged = false;
        while (true)
        {
            iteration++;
            factor++;
            double term = factor * iteration;
            denominatorTerm += 2;
            double nextNumerator = numerator * denominatorTerm - previousNumerator * term;
            double nextDenominator = denominator * denominatorTerm - previousDenominator * term;
            // A zero denominator skips the ratio update for this step, and converged stays false,
            // so the loop continues.
            if (nextDenominator != 0)
            {
                double estimate = nextNumerator / nextDenominator;
                converged = Math.Abs((fraction - estimate) / estimate) <= tolerance;
                fraction = estimate;
            }
            previousNumerator = numerator;
            numerator = nextNumerator;
            previousDenominator = denominator;
            denominator = nextDenominator;
            // Scaling all four recurrence values by 2^-52 keeps them finite. The ratio is
            // unchanged because numerator and denominator are scaled alike.
            if (Math.Abs(nextNumerator) > huge)
            {
                previousNumerator *= tiny;
                numerator *= tiny;
                previousDenominator *= tiny;
                denominator *= tiny;
            }
            if (converged)
            {
                return fraction;
            }
            if (iteration >= MaxIterations)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Sums 1/a + x/(a(a+1)) + x²/(a(a+1)(a+2)) + …, each term being the previous one times x/(a +
    /// k). It stops when the newest term is at most tolerance times the running sum, and returns 0
    /// if 10000 iterations pass first. Example: a = 1, x = 1 gives 1 + 1/2 + 1/6 + …, which tends
    /// to e − 1 ≈ 1.718.
    /// </summary>
    private static double LowerGammaSeries(double a, double x)
    {
        const int MaxIterations = 10000;
        double denominator = a;
        double term = 1 / a;
        double sum = term;
        int iteration = 1;
        while (true)
        {
            denominator++;
            term = term * x / denominator;
            sum += term;
            iteration++;
            if (iteration > MaxIterations)
            {
                return 0;
            }
            if (term / sum <= tolerance)
            {
                return sum;
            }
        }
    }

    /// <summary>
    /// Both branches share the prefix e^(a·ln x − x − aifl(a)). The series terms shrink once a + k
    /// exceeds x, so the series is used for x ≤ a + 1 and the continued fraction, as a complement
    /// subtracted from 1, beyond that. Example: a = 1, x = 3 takes the first branch with a fraction
    /// of 1/3.
    /// </summary>
    private static double RegularizedLowerGamma(double a, double x)
    {
        // Callers in this class pass only positive x; Math.Log gives −Infinity at 0 and NaN for
        // negatives.
        double logPrefix = a * Math.Log(x) - x - SpecialFunctions.aifl(a);
        double prefix = Math.Exp(logPrefix);
        if (x > a + 1)
        {
            return 1 - prefix * UpperGammaContinuedFraction(a, x);
        }
        return prefix * LowerGammaSeries(a, x);
    }

    /// <summary>
    /// Dispatches on cumulative: false returns GammaDensity and true returns the regularized lower
    /// gamma at x/β. Negative x and non-positive α or β give NaN. x = 0 passes the checks and
    /// yields 0 in both modes, because GammaDensity also returns 0 for x ≤ 0.
    /// </summary>
    public static double GammaCdfScaled(double x, double alpha, double beta, bool cumulative)
    {
        if (x < 0)
        {
            return double.NaN;
        }
        if (alpha <= 0)
        {
            return double.NaN;
        }
        if (beta <= 0)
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
            if (x <= 0)
            {
                result = 0;
            }
            else
            {
                result = RegularizedLowerGamma(alpha, x / beta);
            }
        }
        catch (Exception)
        {
            result = double.NaN;
        }
        return result;
    }

    /// <summary>
    /// After the range checks it returns SpecialFunctions.aifp(probability, α, β); an exception
    /// gives 0 rather than NaN.
    /// </summary>
    public static double InverseGammaCdf(double probability, double alpha, double beta)
    {
        if (probability < 0)
        {
            return double.NaN;
        }
        if (probability > 1)
        {
            return double.NaN;
        }
        if (alpha <= 0)
        {
            return double.NaN;
        }
        if (beta <= 0)
        {
            return double.NaN;
        }
        try
        {
            double result = SpecialFunctions.aifp(probability, alpha, beta);
            return result;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the density λe^(−λx) when cumulative is false, and 1 − e^(−λx) otherwise. Example: λ
    /// = 2 and x = 0.5 give a density of 2/e ≈ 0.736 and a CDF of 1 − 1/e ≈ 0.632. Negative x or
    /// non-positive λ return NaN with error true.
    /// </summary>
    public static double ExponentialDistribution(double x, double lambda, bool cumulative, out bool error)
    {
        error = true;
        if (x < 0)
        {
            return double.NaN;
        }
        if (lambda <= 0)
        {
            return double.NaN;
        }
        if (!cumulative)
        {
            try
            {
                double density = lambda * Math.Exp(-lambda * x);
                error = false;
                return density;
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }
        try
        {
            double probability = 1 - Math.Exp(-lambda * x);
            error = false;
            return probability;
        }
        catch (Exception)
        {
            return double.NaN;
        }
    }

    /// <summary>
    /// Each term is SpecialFunctions.aifu(trials, k)·p^k·(1 − p)^(trials − k). Non-cumulative mode
    /// returns the single term at k = successes; cumulative mode sums the terms from k = successes
    /// down to 0. Because 0 ≤ successes ≤ trials is required, trials cannot be negative here.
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
        if (probability < 0)
        {
            return double.NaN;
        }
        if (probability > 1)
        {
            return double.NaN;
        }
        double result = 0;
        if (!cumulative)
        {
            try
            {
                result = SpecialFunctions.aifu(trials, successes) * Math.Pow(probability, successes) * Math.Pow(1 - probability, trials - successes);
                error = false;
                return result;
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }
        try
        {
            int count = successes;
            // Counting down runs successes + 1 times and includes k = 0. Example: successes = 1
            // and trials = 2 with p = 0.5 add the terms at k = 1 and k = 0, each with the factor
            // 0.25.
            while (count >= 0)
            {
                result = result + SpecialFunctions.aifu(trials, count) * Math.Pow(probability, count) * Math.Pow(1 - probability, trials - count);
                count = count - 1;
            }
            error = false;
            return result;
        }
        catch (Exception)
        {
            return double.NaN;
        }
    }

    /// <summary>
    /// Sorts both arrays in place and returns bins.Length + 1 one-element arrays. Slot i counts the
    /// values above edge i − 1 and at or below edge i, and the last slot counts the values above
    /// the largest edge; error is always false. Example: data {1, 2, 3, 7} and bins {2, 5} give 2,
    /// 1 and 1.
    /// </summary>
    internal static double[][] TieGroupCounts(double[] data, double[] bins, out bool error)
    {
        Array.Sort(data);
        Array.Sort(bins);
        double[][] counts = new double[bins.Length + 1][];
        for (int i = 0; i < counts.Length; i++)
        {
            counts[i] = new double[1];
        }
        int dataIndex = 0;
        int binIndex = 0;
        int counted = 0;
        while (binIndex < bins.Length)
        {
            // Resumes where the previous bin stopped; since data is sorted, values already counted
            // are never revisited.
            dataIndex = counted;
            while (dataIndex < data.Length && data[dataIndex] <= bins[binIndex])
            {
                counts[binIndex][0]++;
                dataIndex++;
                counted++;
            }
            binIndex++;
        }
        // After the loop dataIndex equals counted, so this is the number of values above the
        // largest edge; with no bins, every value lands here.
        counts[bins.Length][0] = data.Length - dataIndex;
        error = false;
        return counts;
    }

    /// <summary>
    /// Fits a least-squares line through the points and evaluates it at x. slope = (n·Σxy −
    /// Σx·Σy)/(n·Σx² − (Σx)²), intercept = (Σy − slope·Σx)/n. Example: points (1,2), (2,4), (3,6)
    /// give denominator 42 − 36 = 6, slope (84 − 72)/6 = 2 and intercept 0, so x = 4 predicts 8.
    /// </summary>
    internal static object LinearRegressionPredict(double x, double[] knownY, double[] knownX)
    {
        double sumX = 0;
        double sumXSquared = 0;
        double sumXY = 0;
        double sumY = 0;
        // The loop length comes from knownY, so knownX must hold at least as many elements.
        for (int i = 0; i < knownY.Length; i++)
        {
            sumX = sumX + knownX[i];
            sumXSquared = sumXSquared + (knownX[i] * knownX[i]);
            sumXY = sumXY + (knownX[i] * knownY[i]);
            sumY = sumY + knownY[i];
        }
        double denominator = knownY.Length * sumXSquared - sumX * sumX;
        // The denominator is 0 when every x is equal, which gives DivisionByZero.
        if (Math.Abs(denominator) < double.Epsilon)
        {
            return ErrorValue3.DivisionByZero;
        }
        double slope = (knownY.Length * sumXY - sumX * sumY) / denominator;
        double intercept = (sumY - slope * sumX) / knownY.Length;
        return slope * x + intercept;
    }

    /// <summary>
    /// Left-to-right total; an empty array gives 0.
    /// </summary>
    internal static double Sum(double[] values)
    {
        double sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum = sum + values[i];
        }
        return sum;
    }

    /// <summary>
    /// Returns object so that an empty array can yield ErrorValue3.DivisionByZero instead of a
    /// number.
    /// </summary>
    internal static object Mean(double[] values)
    {
        if (values.Length == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        return Sum(values) / values.Length;
    }

    /// <summary>
    /// An empty array returns 0, not an error value.
    /// </summary>
    internal static double Minimum(double[] values)
    {
        if (values.Length == 0)
        {
            return 0;
        }
        double minimum = values[0];
        for (int i = 1; i < values.Length; i++)
        {
            if (values[i] < minimum)
            {
                minimum = values[i];
            }
        }
        return minimum;
    }

    /// <summary>
    /// An empty array returns 0, not an error value.
    /// </summary>
    internal static double Maximum(double[] values)
    {
        if (values.Length == 0)
        {
            return 0;
        }
        double maximum = values[0];
        for (int i = 1; i < values.Length; i++)
        {
            if (values[i] > maximum)
            {
                maximum = values[i];
            }
        }
        return maximum;
    }

    /// <summary>
    /// An empty array returns 0; otherwise the product starts from 1.
    /// </summary>
    internal static double Product(double[] values)
    {
        if (values.Length == 0)
        {
            return 0;
        }
        double product = 1;
        for (int i = 0; i < values.Length; i++)
        {
            product = product * values[i];
        }
        return product;
    }

    /// <summary>
    /// Uses the one-pass form sqrt((n·Σx² − (Σx)²)/(n(n − 1))). Example: {2, 4, 6} has Σx = 12 and
    /// Σx² = 56, so (168 − 144)/6 = 4 and the result is 2. Fewer than two values give
    /// DivisionByZero.
    /// </summary>
    internal static object SampleStandardDeviation(double[] values)
    {
        if (values.Length < 2)
        {
            return ErrorValue3.DivisionByZero;
        }
        double sumSquares = 0;
        double sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum = sum + values[i];
            sumSquares = sumSquares + (values[i] * values[i]);
        }
        // The cast makes n·(n − 1) a double product, so large counts do not overflow int.
        return Math.Sqrt((values.Length * sumSquares - sum * sum) / ((double)values.Length * (values.Length - 1)));
    }

    /// <summary>
    /// The same expression as SampleStandardDeviation without the square root: {2, 4, 6} gives 4.
    /// </summary>
    internal static object SampleVariance(double[] values)
    {
        if (values.Length < 2)
        {
            return ErrorValue3.DivisionByZero;
        }
        double sumSquares = 0;
        double sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum = sum + values[i];
            sumSquares = sumSquares + (values[i] * values[i]);
        }
        return (values.Length * sumSquares - sum * sum) / ((double)values.Length * (values.Length - 1));
    }

    /// <summary>
    /// Divides by n² instead of n(n − 1): {2, 4, 6} gives sqrt(24/9) ≈ 1.633.
    /// </summary>
    internal static object PopulationStandardDeviation(double[] values)
    {
        if (values.Length == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        double sumSquares = 0;
        double sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum = sum + values[i];
            sumSquares = sumSquares + (values[i] * values[i]);
        }
        return Math.Sqrt((values.Length * sumSquares - sum * sum) / ((double)values.Length * values.Length));
    }

    /// <summary>
    /// Divides by n²: {2, 4, 6} gives 24/9 ≈ 2.667.
    /// </summary>
    internal static object PopulationVariance(double[] values)
    {
        if (values.Length == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        double sumSquares = 0;
        double sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum = sum + values[i];
            sumSquares = sumSquares + (values[i] * values[i]);
        }
        return (values.Length * sumSquares - sum * sum) / ((double)values.Length * values.Length);
    }

    /// <summary>
    /// Computes e^(−(x/β)^α) once. It returns 1 minus that for the CDF, or (α/β^α)·x^(α−1) times it
    /// for the density. Example: α = 1, β = 2, x = 2 give e^(−1) ≈ 0.368, so the CDF is ≈ 0.632 and
    /// the density is 0.5·1·0.368 ≈ 0.184.
    /// </summary>
    internal static object WeibullDistribution(double x, double alpha, double beta, bool cumulative)
    {
        if (x < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (alpha <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (beta <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        double survival = Math.Pow(x / beta, alpha);
        survival = Math.Exp(-survival);
        if (cumulative)
        {
            return 1 - survival;
        }
        return alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1) * survival;
    }

    /// <summary>
    /// Uses the same slope formula as LinearRegressionPredict. Empty or unequal-length inputs
    /// return NotAvailable.
    /// </summary>
    internal static object RegressionSlope(double[] knownY, double[] knownX)
    {
        if (knownX.Length == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        if (knownY.Length == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        if (knownX.Length != knownY.Length)
        {
            return ErrorValue3.NotAvailable;
        }
        double sumXY = 0;
        double sumXSquared = 0;
        double sumX = 0;
        double sumY = 0;
        int count = knownX.Length;
        for (int i = 0; i < count; i++)
        {
            sumXY = sumXY + (knownX[i] * knownY[i]);
            sumXSquared = sumXSquared + (knownX[i] * knownX[i]);
            sumX = sumX + knownX[i];
            sumY = sumY + knownY[i];
        }
        // Exact comparison with zero, which holds when every x is equal. Example: x = {3, 3} gives
        // 2·18 − 36 = 0.
        if (count * sumXSquared - sumX * sumX == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        double slope = (count * sumXY - sumX * sumY) / (count * sumXSquared - sumX * sumX);
        return slope;
    }

    /// <summary>
    /// Divides BinomialCoefficient(n, k) by BinomialCoefficient(k, k), which is k·(k − 1)·…·1.
    /// Example: n = 5, k = 2 gives 20/2 = 10.
    /// </summary>
    internal static double BetaFunctionRatio(double n, double k)
    {
        double result = BinomialCoefficient(n, k) / BinomialCoefficient(k, k);
        return result;
    }

    /// <summary>
    /// Floors both arguments, then multiplies n, n − 1, … while the factor stays above n − k,
    /// giving the product of the top k terms. Example: (5, 2) gives 5·4 = 20. A k of 0 or below
    /// skips the loop and gives 1.
    /// </summary>
    internal static double BinomialCoefficient(double n, double k)
    {
        double result = 1;
        n = Math.Floor(n);
        k = Math.Floor(k);
        double factor = n;
        while (factor > n - k)
        {
            result = result * factor;
            factor = factor - 1;
        }
        return result;
    }

    /// <summary>
    /// Returns (x − mean)/standardDeviation. Example: x = 7, mean 5, standardDeviation 2 give 1.
    /// </summary>
    internal static object ZScore(double x, double mean, double standardDeviation)
    {
        if (standardDeviation <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        return (x - mean) / standardDeviation;
    }

    /// <summary>
    /// After the range checks it returns BinomialCoefficient(n, k) unchanged, so (5, 2) yields 20.
    /// </summary>
    internal static object Combination(double n, double k)
    {
        if (n < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (k < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (n < k)
        {
            return ErrorValue3.InvalidNumber;
        }
        double result = BinomialCoefficient(n, k);
        return result;
    }

    /// <summary>
    /// Computes √((Σ(y − ȳ)² − (Σ(x − x̄)(y − ȳ))²/Σ(x − x̄)²)/(n − 2)) from deviations about the
    /// means. The arrays must be equal-length and non-empty, with at least three points. Example:
    /// (1,1), (2,3), (3,2) give 2 − 1/2 = 1.5, so the result is ≈ 1.225.
    /// </summary>
    internal static object PooledStandardError(double[] knownY, double[] knownX)
    {
        double variance = 0;
        // The means are taken before the length checks; RangeMean returns 0 for an empty array, so
        // this order does not throw.
        double meanY = RangeMean(knownY, 1, knownY.Length);
        double meanX = RangeMean(knownX, 1, knownX.Length);
        double sumXX = 0;
        double sumYY = 0;
        double sumXY = 0;
        if (knownX.Length == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        if (knownY.Length == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        if (knownX.Length != knownY.Length)
        {
            return ErrorValue3.NotAvailable;
        }
        int count = knownX.Length;
        for (int i = 0; i < count; i++)
        {
            sumXX = sumXX + (knownX[i] - meanX) * (knownX[i] - meanX);
            sumYY = sumYY + (knownY[i] - meanY) * (knownY[i] - meanY);
            sumXY = sumXY + (knownX[i] - meanX) * (knownY[i] - meanY);
        }
        if (count < 3)
        {
            return ErrorValue3.DivisionByZero;
        }
        variance = sumYY - sumXY * sumXY / sumXX;
        variance = variance / (count - 2);
        return Math.Sqrt(variance);
    }

    /// <summary>
    /// Keeps a running mean m += (v − m)/(i + 1) over count elements taken every stride positions
    /// from index 0, without forming a total. Example: {2, 4, 9} gives 2, then 3, then 3 + 6/3 = 5.
    /// A count of 0 returns 0.
    /// </summary>
    internal static double RangeMean(double[] values, int stride, int count)
    {
        double mean = 0;
        for (int i = 0; i < count; i++)
        {
            mean = mean + (values[i * stride] - mean) / (i + 1);
        }
        return mean;
    }

    /// <summary>
    /// Starts from values[0], so the array must hold at least one element.
    /// </summary>
    internal static double RunningSum(double[] values)
    {
        double sum = values[0];
        for (int i = 1; i < values.Length; i++)
        {
            sum = sum + values[i];
        }
        return sum;
    }

    /// <summary>
    /// Sorts values in place and computes excluded = ⌊n·percent⌋. It zeroes half of that, rounded
    /// down, at each end, then divides the total by the count of untouched elements. Example: 10
    /// values at percent 0.2 give excluded = 2, one zeroed slot per end, and the middle eight
    /// summed and divided by 8. An excluded of 1 trims nothing.
    /// </summary>
    internal static object TrimmedMean(double[] values, double percent)
    {
        if (percent < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (percent >= 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        Array.Sort(values);
        int count = values.Length;
        int excluded = (int)(values.Length * percent);
        if (excluded == 0)
        {
            // With nothing to exclude, including an empty array, this is the plain running mean.
            return RangeMean(values, 1, values.Length);
        }
        int trimEachSide = excluded / 2;
        for (int i = 0; i < trimEachSide; i++)
        {
            // Zeroed slots add nothing to Sum, which removes them from the total, but the caller's
            // array keeps these zeros.
            values[i] = 0;
            values[count - 1 - i] = 0;
        }
        return Sum(values) / (count - trimEachSide * 2);
    }

    /// <summary>
    /// Returns ȳ − slope·x̄, reusing RegressionSlope and passing its NotAvailable through. Example:
    /// (1,2), (2,4), (3,6) give 4 − 2·2 = 0.
    /// </summary>
    internal static object RegressionIntercept(double[] knownY, double[] knownX)
    {
        double meanY = RangeMean(knownY, 1, knownY.Length);
        double meanX = RangeMean(knownX, 1, knownX.Length);
        object slope = RegressionSlope(knownY, knownX);
        if (slope.Equals(ErrorValue3.NotAvailable))
        {
            return ErrorValue3.NotAvailable;
        }
        return meanY - (double)slope * meanX;
    }

    /// <summary>
    /// Sums the fourth powers of values standardized by the mean and √UnbiasedVariance. It then
    /// returns n(n + 1)/((n − 1)(n − 2)(n − 3))·Σz⁴ − 3(n − 1)²/((n − 2)(n − 3)). Fewer than four
    /// values would zero the (n − 3) factor, so they return DivisionByZero.
    /// </summary>
    internal static object Skewness(double[] values)
    {
        int count = values.Length;
        if (count < 4)
        {
            return ErrorValue3.DivisionByZero;
        }
        double mean = RangeMean(values, 1, count);
        double standardDeviation = Math.Sqrt(UnbiasedVariance(values, 1, count));
        // All-equal values give zero spread, which would make every standardized value a division
        // by zero.
        if (standardDeviation == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            double standardized = (values[i] - mean) / standardDeviation;
            sum = sum + standardized * standardized * standardized * standardized;
        }
        double n = count;
        double result = n * (n + 1) / ((n - 1) * (n - 2) * (n - 3)) * sum - 3 * ((n - 1) * (n - 1)) / ((n - 2) * (n - 3));
        return result;
    }

    /// <summary>
    /// Returns n/((n − 1)(n − 2))·Σz³, with z standardized by √UnbiasedVariance, and needs three
    /// values so that n − 2 is not 0. Example: {1, 2, 6} has mean 3, variance 7 and Σz³ = 18/7^1.5
    /// ≈ 0.972, so the result is 1.5·0.972 ≈ 1.458.
    /// </summary>
    internal static object SampleSkewness(double[] values)
    {
        int count = values.Length;
        if (count < 3)
        {
            return ErrorValue3.DivisionByZero;
        }
        double mean = RangeMean(values, 1, count);
        double standardDeviation = Math.Sqrt(UnbiasedVariance(values, 1, count));
        if (standardDeviation == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            double standardized = (values[i] - mean) / standardDeviation;
            sum = sum + standardized * standardized * standardized;
        }
        double n = count;
        double result = n / ((n - 1) * (n - 2)) * sum;
        return result;
    }

    /// <summary>
    /// RangeMean followed by UnbiasedVarianceAround, with the same stride and count.
    /// </summary>
    internal static double UnbiasedVariance(double[] values, int stride, int count)
    {
        double mean = RangeMean(values, stride, count);
        return UnbiasedVarianceAround(values, stride, count, mean);
    }

    /// <summary>
    /// SumSquaredDeviations returns Σd²/count; multiplying by count/(count − 1) gives Σd²/(count −
    /// 1). With count 1 the factor is 1.0/0.0, which is infinity, and its product with the zero
    /// deviation is NaN.
    /// </summary>
    internal static double UnbiasedVarianceAround(double[] values, int stride, int count, double mean)
    {
        double variance = SumSquaredDeviations(values, stride, count, mean);
        return variance * ((double)count / (double)(count - 1));
    }

    /// <summary>
    /// Keeps a running average r += (d² − r)/(i + 1), so the result is Σd²/count. Example: {2, 4,
    /// 6} about mean 4 give 4, then 2, then 2 + (4 − 2)/3 = 8/3.
    /// </summary>
    internal static double SumSquaredDeviations(double[] values, int stride, int count, double mean)
    {
        double result = 0;
        for (int i = 0; i < count; i++)
        {
            double deviation = values[i * stride] - mean;
            result = result + (((deviation * deviation) - result) / (i + 1));
        }
        return result;
    }

    /// <summary>
    /// Requires every probability to lie in (0, 1] and their total to be at most 1. It then adds
    /// the probabilities whose paired values lie within [lowerLimit, upperLimit], both ends
    /// inclusive. Example: values {1, 2, 3} with probabilities {0.2, 0.3, 0.5} and limits 2 and 3
    /// give 0.8.
    /// </summary>
    internal static object KolmogorovSmirnovSup(double[] values, double[] probabilities, double lowerLimit, double upperLimit)
    {
        int valueCount = values.Length;
        int probabilityCount = probabilities.Length;
        if (valueCount != probabilityCount)
        {
            return ErrorValue3.NotAvailable;
        }
        double result = 0;
        for (int i = 0; i < probabilityCount; i++)
        {
            if (probabilities[i] <= 0)
            {
                return ErrorValue3.InvalidNumber;
            }
            if (probabilities[i] > 1)
            {
                return ErrorValue3.InvalidNumber;
            }
        }
        if (Sum(probabilities) > 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        for (int i = 0; i < valueCount; i++)
        {
            if (values[i] > upperLimit)
            {
                continue;
            }
            if (values[i] < lowerLimit)
            {
                continue;
            }
            result = result + probabilities[i];
        }
        return result;
    }

    /// <summary>
    /// Runs the same checks as KolmogorovSmirnovSup, then returns the probability paired with the
    /// first value exactly equal to value, or 0 when no value matches.
    /// </summary>
    internal static object ContingencyStatistic(double[] values, double[] probabilities, double value)
    {
        int valueCount = values.Length;
        int probabilityCount = probabilities.Length;
        if (valueCount != probabilityCount)
        {
            return ErrorValue3.NotAvailable;
        }
        double result = 0;
        for (int i = 0; i < probabilityCount; i++)
        {
            if (probabilities[i] <= 0)
            {
                return ErrorValue3.InvalidNumber;
            }
            if (probabilities[i] > 1)
            {
                return ErrorValue3.InvalidNumber;
            }
        }
        if (Sum(probabilities) > 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        for (int i = 0; i < valueCount; i++)
        {
            if (values[i] != value)
            {
                continue;
            }
            result = probabilities[i];
            return result;
        }
        return result;
    }

    /// <summary>
    /// Returns e^(mean + standardDeviation·AggregateFunctions.awds(probability)); the probability
    /// must lie in [0, 1] and standardDeviation must be positive.
    /// </summary>
    internal static object LogNormalQuantile(double probability, double mean, double standardDeviation)
    {
        if (probability < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (probability > 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (standardDeviation <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        double quantile = AggregateFunctions.awds(probability);
        return Math.Exp(mean + standardDeviation * quantile);
    }

    /// <summary>
    /// Standardizes ln x as (ln x − mean)/standardDeviation and passes it to
    /// AggregateFunctions.awdv. Example: x = e, mean 0, deviation 1 pass 1. x must be positive for
    /// the log.
    /// </summary>
    internal static object LogNormalCdf(double x, double mean, double standardDeviation)
    {
        if (standardDeviation <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (x <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        double standardized = (Math.Log(x) - mean) / standardDeviation;
        return AggregateFunctions.awdv(standardized);
    }

    /// <summary>
    /// Returns awds(1 − α/2)·standardDeviation/√size. Example: α = 0.05 passes 0.975, and size 25
    /// divides the deviation by 5.
    /// </summary>
    internal static object ConfidenceHalfWidth(double alpha, double standardDeviation, int size)
    {
        if (alpha >= 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (alpha <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (standardDeviation <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (size < 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        double result = AggregateFunctions.awds(1 - alpha / 2) * standardDeviation / Math.Sqrt((double)size);
        return result;
    }

    /// <summary>
    /// Sums the products of paired deviations and divides by n. Example: {1, 2, 3} and {2, 4, 6}
    /// have deviations (−1, 0, 1) and (−2, 0, 2), so the sum is 4 and the result 4/3.
    /// </summary>
    internal static object PopulationCovariance(double[] first, double[] second)
    {
        if (first.Length == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        if (second.Length == 0)
        {
            return ErrorValue3.DivisionByZero;
        }
        if (first.Length != second.Length)
        {
            return ErrorValue3.NotAvailable;
        }
        double firstMean = RangeMean(first, 1, first.Length);
        double secondMean = RangeMean(second, 1, second.Length);
        double sum = 0;
        for (int i = 0; i < first.Length; i++)
        {
            double firstDeviation = first[i] - firstMean;
            double secondDeviation = second[i] - secondMean;
            sum = sum + firstDeviation * secondDeviation;
        }
        return sum / first.Length;
    }

    /// <summary>
    /// Adds non-cumulative BinomialProbability terms from 0 upward and returns the first successes
    /// count at which the total reaches alpha. Example: trials 2, p 0.5, alpha 0.6 give 0.25 &lt;
    /// 0.6, then 0.75 ≥ 0.6, so 1 is returned.
    /// </summary>
    internal static object BinomialCdf(int trials, double probability, double alpha)
    {
        if (trials < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (probability < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (probability > 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (alpha < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (alpha > 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        int successes = 0;
        double cumulative = 0;
        bool error = false;
        while (successes <= trials)
        {
            cumulative = cumulative + BinomialProbability(successes, trials, probability, false, out error);
            if (cumulative >= alpha)
            {
                break;
            }
            successes++;
        }
        // When alpha is never reached the loop exits with trials + 1, and this clamps the answer
        // to trials.
        if (successes > trials)
        {
            successes = trials;
        }
        return (double)successes;
    }

    /// <summary>
    /// Averages |v − mean|, with the mean taken from Mean. Example: {1, 2, 6} has mean 3 and
    /// deviations 2, 1 and 3, so the result is 2.
    /// </summary>
    internal static object MeanAbsoluteDeviation(double[] values)
    {
        if (values.Length == 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        object mean = Mean(values);
        // Mean returns object, so its result is checked before unboxing even though empty input
        // was already rejected.
        if (!(mean is double))
        {
            return ErrorValue3.InvalidNumber;
        }
        double average = (double)mean;
        double sum = 0;
        for (int i = 0; i < values.Length; i++)
        {
            sum = sum + Math.Abs(values[i] - average);
        }
        return sum / values.Length;
    }

    /// <summary>
    /// Returns the plain total Σ(v − mean)², unlike SumSquaredDeviations, which averages. Example:
    /// {2, 4, 6} gives 8, and an empty array gives 0.
    /// </summary>
    internal static object SumOfSquaredDeviations(double[] values)
    {
        int count = values.Length;
        double mean = RangeMean(values, 1, count);
        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            double squared = (values[i] - mean) * (values[i] - mean);
            sum = sum + squared;
        }
        return sum;
    }

    /// <summary>
    /// Returns ½·ln((1 + x)/(1 − x)); the bounds −1 &lt; x &lt; 1 keep both factors positive.
    /// Example: x = 0.5 gives ½·ln 3 ≈ 0.549.
    /// </summary>
    internal static object FisherZ(double x)
    {
        if (x <= -1)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (x >= 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        double logRatio = Math.Log((1 + x) / (1 - x));
        return logRatio / 2;
    }

    /// <summary>
    /// Math.Tanh reverses FisherZ, so tanh(0.549) ≈ 0.5; any real y is accepted.
    /// </summary>
    internal static object FisherZInverse(double y)
    {
        double result = Math.Tanh(y);
        return result;
    }

    /// <summary>
    /// Sums (actual − expected)²/expected over every cell and returns the value ChiSquareCdf gives
    /// for that statistic. It returns NotAvailable when the row counts differ or ChiSquareCdf sets
    /// error.
    /// </summary>
    internal static object ChiSquareTest(double[][] actual, double[][] expected)
    {
        int actualRows = actual.Length;
        int expectedRows = expected.Length;
        if (actualRows != expectedRows)
        {
            return ErrorValue3.NotAvailable;
        }
        double statistic = 0;
        bool error = false;
        // The column count comes from the first row. Example: a 2×3 table gives (2 − 1)(3 − 1) =
        // 2, and a single row or column of 4 cells gives 4 − 1 = 3.
        int degreesOfFreedom = (actualRows - 1) * (actual[0].Length - 1);
        if (actualRows == 1 || actual[0].Length == 1)
        {
            degreesOfFreedom = actualRows * actual[0].Length - 1;
        }
        for (int row = 0; row < actualRows; row++)
        {
            // Iterates each actual row's own length, so the expected rows must be at least that
            // long.
            for (int column = 0; column < actual[row].Length; column++)
            {
                statistic = statistic + (actual[row][column] - expected[row][column]) * (actual[row][column] - expected[row][column]) / expected[row][column];
            }
        }
        statistic = ChiSquareCdf(statistic, (double)degreesOfFreedom, out error);
        if (error)
        {
            return ErrorValue3.NotAvailable;
        }
        return statistic;
    }

    /// <summary>
    /// Returns SpecialFunctions.aifl(x) for non-negative x.
    /// </summary>
    internal static object LogGamma(double x)
    {
        if (x < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        return SpecialFunctions.aifl(x);
    }

    /// <summary>
    /// Returns n/Σ(1/v), with every value required to be positive. Example: {1, 2, 4} give 3/(1 +
    /// 0.5 + 0.25) ≈ 1.714.
    /// </summary>
    internal static object HarmonicMean(double[] values)
    {
        int count = values.Length;
        if (count <= 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            if (values[i] <= 0)
            {
                return ErrorValue3.InvalidNumber;
            }
            sum = sum + (1 / values[i]);
        }
        return count / sum;
    }

    /// <summary>
    /// Floors the four counts and returns ratio(K, k)·ratio(N − K, n − k)/ratio(N, n), each ratio
    /// built by BetaFunctionRatio. Example: k = 1, n = 2, K = 3, N = 5 give 3·2/10 = 0.6.
    /// </summary>
    internal static object HypergeometricProbability(double sampleSuccesses, double sampleSize, double populationSuccesses, double populationSize)
    {
        if (sampleSuccesses < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        // Takes the smaller of sampleSize and populationSuccesses; a tie takes
        // populationSuccesses, which is the same number.
        double limit = sampleSize;
        if (!(sampleSize < populationSuccesses))
        {
            limit = populationSuccesses;
        }
        if (sampleSuccesses > limit)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (sampleSize < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (sampleSize > populationSize)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (populationSuccesses < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (populationSuccesses > populationSize)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (populationSize < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        // Flooring happens after the checks, so a fractional argument is checked at its original
        // value. Example: 2.7 passes a bound of 2.7 and is then used as 2.
        sampleSuccesses = Math.Floor(sampleSuccesses);
        sampleSize = Math.Floor(sampleSize);
        populationSuccesses = Math.Floor(populationSuccesses);
        populationSize = Math.Floor(populationSize);
        double result = BetaFunctionRatio(populationSuccesses, sampleSuccesses) * BetaFunctionRatio(populationSize - populationSuccesses, sampleSize - sampleSuccesses) / BetaFunctionRatio(populationSize, sampleSize);
        return result;
    }

    /// <summary>
    /// Starts from p^r and multiplies by (i + r)/(i + 1)·(1 − p) for i = 0 … f − 1, which avoids
    /// factorials. Example: f = 2, r = 1, p = 0.5 give 0.5, then 0.25, then 0.125.
    /// </summary>
    internal static object NegativeBinomialProbability(double failures, double successes, double probability)
    {
        if (failures < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (successes < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (probability < 0)
        {
            return ErrorValue3.InvalidNumber;
        }
        if (probability > 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        double failureProbability = 1 - probability;
        double result = Math.Pow(probability, successes);
        double count = 0;
        while (count < failures)
        {
            result *= (count + successes) / (count + 1) * failureProbability;
            count++;
        }
        return result;
    }

    /// <summary>
    /// Sorts values in place and finds x in them. An exact match at index i gives rank i/(n − 1);
    /// otherwise the rank is interpolated between the largest value below x and the next value.
    /// Example: {1, 2, 4, 8} with x = 3 give (1 + 1/2)/3 = 0.5. An x outside the data range gives
    /// NotAvailable.
    /// </summary>
    internal static object SampleQuantile(double[] values, double x, double significance)
    {
        if (significance < 1)
        {
            return ErrorValue3.InvalidNumber;
        }
        int index;
        int below = -1;
        bool found = false;
        double rank;
        int count = values.Length;
        Array.Sort(values);
        for (index = 0; index < count; index++)
        {
            if (values[index] < x)
            {
                below++;
                continue;
            }
            // Since the array is sorted, the loop stops at the lowest index that equals x.
            if (values[index] == x)
            {
                found = true;
                break;
            }
        }
        if (found)
        {
            rank = (double)index / (double)(count - 1);
        }
        else
        {
            // below < 0 means x is under the smallest value; below ≥ n − 1 means every value is
            // under x.
            if (below < 0 || below >= count - 1)
            {
                return ErrorValue3.NotAvailable;
            }
            rank = (below + ((double)(x - values[below]) / (double)(values[below + 1] - values[below]))) / (count - 1);
        }
        // The (int) cast truncates rather than rounds. Example: with significance 3, an x of 2 in
        // {1, 2, 4, 8} gives 1/3, which becomes 333/1000 = 0.333.
        double scale = Math.Pow(10, significance);
        return (int)(scale * rank) / scale;
    }

    /// <summary>
    /// SampleQuantile truncated to three decimal digits.
    /// </summary>
    internal static object Percentile(double[] values, double x)
    {
        return SampleQuantile(values, x, 3);
    }

    /// <summary>
    /// Forms z = (x̄ − mean)/(sigma/√n) and returns 1 minus AggregateFunctions.awdv(z); sigma is
    /// not checked. Example: {4, 6} with mean 4 and sigma 2 give z = 1/(2/√2) ≈ 0.707.
    /// </summary>
    internal static object OneSampleZPValue(double[] values, double mean, double sigma)
    {
        if (values.Length == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        double average = RangeMean(values, 1, values.Length);
        double z = (average - mean) / (sigma / Math.Sqrt((double)values.Length));
        double result = 1 - AggregateFunctions.awdv(z);
        return result;
    }

    /// <summary>
    /// Same as OneSampleZPValue with sigma replaced by the square root of UnbiasedVariance; the
    /// statistic still goes to awdv. A single value makes the variance NaN.
    /// </summary>
    internal static object OneSampleTPValue(double[] values, double mean)
    {
        if (values.Length == 0)
        {
            return ErrorValue3.NotAvailable;
        }
        double average = RangeMean(values, 1, values.Length);
        double variance = UnbiasedVariance(values, 1, values.Length);
        double z = (average - mean) / Math.Sqrt(variance / (values.Length));
        double result = 1 - AggregateFunctions.awdv(z);
        return result;
    }

    /// <summary>
    /// Integrand for StudentRangeProbability: Evaluate returns StudentTDensity for the degrees of
    /// freedom fixed at construction.
    /// </summary>
    private class StudentTDensityFunction : NumericalQuadrature
    {
        private double degreesOfFreedom;

        public StudentTDensityFunction(double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        public override double Evaluate(double x)
        {
            return StudentTDensity(x, degreesOfFreedom);
        }
    }

    /// <summary>
    /// Equation for StudentTQuantile. The residual is the two-tailed probability at x minus
    /// cachedValue, and its derivative is −2·StudentTDensity(x), since raising x removes area from
    /// both tails at the density's rate.
    /// </summary>
    private class StudentTQuantileEquation : RootFinderBase
    {
        private double degreesOfFreedom;

        public StudentTQuantileEquation(double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        protected override void __n5feceb66ffc86f38d952786c(double x, double[] values)
        {
            bool error = true;
            values[0] = StudentRangeProbability(x, degreesOfFreedom, 2, out error) - cachedValue;
            values[1] = -2 * StudentTDensity(x, degreesOfFreedom);
        }
    }

    /// <summary>
    /// Equation for ChiSquareQuantile; it evaluates only ChiSquareCdf(x). The target probability
    /// arrives as an argument of the search call, not through cachedValue.
    /// </summary>
    private class ChiSquareCdfEquation : RootFinderBase
    {
        private double degreesOfFreedom;

        public ChiSquareCdfEquation(double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        protected override double __n5feceb66ffc86f38d952786c(double x)
        {
            bool error = true;
            double result = ChiSquareCdf(x, degreesOfFreedom, out error);
            return result;
        }
    }

    /// <summary>
    /// Equation for FDistributionQuantile. values[0] is FDistributionCdf(x) minus cachedValue, and
    /// values[1] is the negated FDistributionDensity, used as its derivative.
    /// </summary>
    private class BetaCdfEquation : RootFinderBase
    {
        private double numeratorDegrees;
        private double denominatorDegrees;

        public BetaCdfEquation(double numeratorDegrees, double denominatorDegrees)
        {
            this.numeratorDegrees = numeratorDegrees;
            this.denominatorDegrees = denominatorDegrees;
        }

        protected override void __n5feceb66ffc86f38d952786c(double x, double[] values)
        {
            bool error = true;
            values[0] = FDistributionCdf(x, numeratorDegrees, denominatorDegrees, out error) - cachedValue;
            values[1] = -FDistributionDensity(x, numeratorDegrees, denominatorDegrees);
        }
    }
}
