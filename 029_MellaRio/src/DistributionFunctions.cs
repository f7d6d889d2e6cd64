/*
 * Computes probability densities, cumulative values and inverse searches for beta, Student t,
 * chi-square, F, gamma, exponential, binomial, Weibull, log-normal, hypergeometric and
 * negative-binomial forms, plus descriptive statistics and least-squares regression over double
 * arrays. Routines returning double mostly report bad input or failure through an out isError flag
 * or NaN, while routines returning object give either a double or an ErrorValue2 member.
 * SolveParameter and FDistributionQuantile wrap a function in a nested DifferentiableFunction
 * subclass, set its inherited pdl field to the target probability and call the base method with a
 * start value. ChiSquareQuantile instead passes the probability directly to its wrapper. The gamma
 * path runs GammaCdf or GammaCdfTail into RegularizedGammaP, which picks GammaSeries or
 * GammaContinuedFraction, both stopping at the shared tolerance field. BuildFrequencyTable,
 * TrimmedMean and RoundedQuantile sort or overwrite the caller's arrays in place.
 */
using System;

internal class DistributionFunctions
{
    /// <summary>
    /// 2^-52 is the gap between 1.0 and the next larger double; GammaSeries and
    /// GammaContinuedFraction stop once their relative change is no larger than this.
    /// </summary>
    private static double tolerance = System.Math.Pow(2.0, -52);

    /// <summary>
    /// Replaces x with the density at x on [lower, upper] and returns true. The assignment to x is
    /// the last step in the try, so if anything throws, x keeps its input value and the result is
    /// false. With lower 0 and upper 1 the shape reduces to x^(alpha-1)(1-x)^(beta-1); for alpha =
    /// beta = 2 and x = 0.5 the shape is 0.25.
    /// </summary>
    private static bool TryBetaDensityRanged(ref double x, double alpha, double beta, double lower, double upper)
    {
        try
        {
            double normalization = SpecialFunctions.amef(alpha + beta) / SpecialFunctions.amef(alpha) / SpecialFunctions.amef(beta);
            double shape = System.Math.Pow(x - lower, alpha - 1.0) * System.Math.Pow(upper - x, beta - 1.0) / System.Math.Pow(upper - lower, alpha + beta - 1.0);
            x = normalization * shape;
        }
        catch (System.Exception)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fixes the range to [0, 1], so x is passed to amed unchanged.
    /// </summary>
    public static double BetaCdf(double x, double alpha, double beta, out bool isError)
    {
        return DistributionFunctions.BetaCdfRanged(x, alpha, beta, 0.0, 1.0, out isError);
    }

    /// <summary>
    /// Rescales x linearly onto [0, 1] before calling amed, so the result depends only on where x
    /// sits inside the range. Out-of-range x, an empty or reversed range, or a negative shape
    /// returns 0.0 with isError true.
    /// </summary>
    public static double BetaCdfRanged(double x, double alpha, double beta, double lower, double upper, out bool isError)
    {
        isError = true;
        if (x < lower || x > upper || upper <= lower || alpha < 0.0 || beta < 0.0)
        {
            return 0.0;
        }
        // Example: x = 3 on [2, 6] becomes (3 - 2) / 4 = 0.25.
        x = (x - lower) / (upper - lower);
        double result;
        try
        {
            // Cleared before the call; the catch sets it back to true, so isError is false only
            // when amed returns normally.
            isError = false;
            result = SpecialFunctions.amed(x, alpha, beta);
        }
        catch (System.Exception)
        {
            isError = true;
            result = 0.0;
        }
        return result;
    }

    public static double BetaQuantile(double probability, double alpha, double beta, out bool isError)
    {
        return DistributionFunctions.BetaQuantileRanged(probability, alpha, beta, 0.0, 1.0, out isError);
    }

    /// <summary>
    /// Bounds differ from BetaCdfRanged: probability must lie in (0, 1] and both shapes must be
    /// strictly positive.
    /// </summary>
    public static double BetaQuantileRanged(double probability, double alpha, double beta, double lower, double upper, out bool isError)
    {
        isError = true;
        if (upper <= lower || probability <= 0.0 || alpha <= 0.0 || beta <= 0.0 || probability > 1.0)
        {
            return 0.0;
        }
        isError = false;
        // The amee result is mapped back from [0, 1] onto [lower, upper]: a value of 0.25 on [2,
        // 6] becomes 0.25 * 4 + 2 = 3, the inverse of the rescaling in BetaCdfRanged.
        return SpecialFunctions.amee(probability, alpha, beta) * (upper - lower) + lower;
    }

    /// <summary>
    /// Builds the density as a normalization factor from amef values times (1 + x²/ν)^(-(ν+1)/2),
    /// where ν is degreesOfFreedom and the literal is π. Example with ν = 1 and x = 1: the shape
    /// factor is 2^-1 = 0.5. IntegratedTailFunction uses this as the slope term of its residual,
    /// and StudentTDensityFunction supplies it for the area calculation.
    /// </summary>
    private static double StudentTDensity(double x, double degreesOfFreedom)
    {
        double normalization = SpecialFunctions.amef((degreesOfFreedom + 1.0) / 2.0) / System.Math.Sqrt(degreesOfFreedom * 3.1415926535897931) / SpecialFunctions.amef(degreesOfFreedom / 2.0);
        double shape = System.Math.Pow(1.0 + x * x / degreesOfFreedom, -(degreesOfFreedom + 1.0) / 2.0);
        return normalization * shape;
    }

    /// <summary>
    /// Returns tails times (0.5 minus the area under StudentTDensity from 0 to x), so one tail and
    /// two tails differ by a factor of two. x must be non-negative, tails must be 1 or 2, and
    /// degreesOfFreedom must be at least 1; otherwise the result is NaN with isError true.
    /// </summary>
    public static double IntegratedScaledTail(double x, double degreesOfFreedom, int tails, out bool isError)
    {
        isError = true;
        if (degreesOfFreedom < 1.0 || tails > 2 || tails < 1 || x < 0.0)
        {
            return double.NaN;
        }
        try
        {
            StudentTDensityFunction density = new StudentTDensityFunction(degreesOfFreedom);
            double area;
            // Below 5 one area call spans [0, x]; from 5 upward the range is split at 5 and the
            // two pieces are added, each with the same 1e-20 tolerance.
            if (x < 5.0)
            {
                area = density.__n5feceb66ffc86f38d952786c(0.0, x, 1.0E-20);
            }
            else
            {
                area = density.__n5feceb66ffc86f38d952786c(0.0, 5.0, 1.0E-20) + density.__n5feceb66ffc86f38d952786c(5.0, x, 1.0E-20);
            }
            isError = false;
            // Example: if the area from 0 to x is 0.45, one tail gives 0.05 and two tails give
            // 0.10.
            area = 0.5 - area;
            return area * (double)tails;
        }
        catch (System.Exception)
        {
            isError = true;
            return double.NaN;
        }
    }

    /// <summary>
    /// Finds x such that IntegratedScaledTail(x, degreesOfFreedom, 2) equals probability, through
    /// the IntegratedTailFunction wrapper. Probability 0 and 1 are answered directly, without the
    /// search.
    /// </summary>
    public static double SolveParameter(double probability, double degreesOfFreedom, out bool isError)
    {
        isError = true;
        if (degreesOfFreedom < 1.0 || probability < 0.0 || probability > 1.0)
        {
            return 0.0;
        }
        if (probability == 0.0)
        {
            isError = false;
            // A fixed large value is returned for probability 0, with isError false.
            return 1E+07;
        }
        if (probability == 1.0)
        {
            isError = false;
            return 0.0;
        }
        try
        {
            // Start value for the search; the base method updates it through ref.
            double result = 1.0;
            IntegratedTailFunction function = new IntegratedTailFunction(degreesOfFreedom);
            // pdl is the target the wrapper subtracts from the tail value, so it must be set
            // before the base method is called.
            function.pdl = probability;
            // Arguments are the start value, 100 and a 1e-12 tolerance. A false return leaves
            // isError true and yields 0.0.
            if (function.__n6b86b273ff34fce19d6b804e(ref result, 100, 1.0E-12))
            {
                isError = false;
                return result;
            }
            return 0.0;
        }
        catch (System.Exception)
        {
            isError = true;
        }
        return 0.0;
    }

    /// <summary>
    /// Returns 1 minus the two-argument amef at (ν/2, x/2). Negative x or ν outside [1, 1e10] gives
    /// 0.0 with isError true.
    /// </summary>
    public static double ChiSquareCdf(double x, double degreesOfFreedom, out bool isError)
    {
        isError = true;
        if (x < 0.0 || degreesOfFreedom < 1.0 || degreesOfFreedom > 1E+10)
        {
            return 0.0;
        }
        try
        {
            double result = 1.0 - SpecialFunctions.amef(degreesOfFreedom / 2.0, x / 2.0);
            isError = false;
            return result;
        }
        catch (System.Exception)
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Searches for x whose ChiSquareCdf matches probability through ChiSquareCdfFunction. A false
    /// result from the base method returns NaN with isError true; an exception returns 0.0 with
    /// isError true.
    /// </summary>
    public static double ChiSquareQuantile(double probability, double degreesOfFreedom, out bool isError)
    {
        isError = true;
        if (probability <= 0.0 || probability > 1.0 || degreesOfFreedom > 1E+10 || degreesOfFreedom < 1.0)
        {
            return 0.0;
        }
        double result = 0.0;
        try
        {
            ChiSquareCdfFunction function = new ChiSquareCdfFunction(degreesOfFreedom);
            // The probability is passed together with 0.5ν and ν; for ν = 4 these are 2.0 and 4.0.
            if (function.__n5feceb66ffc86f38d952786c(ref result, probability, 0.5 * degreesOfFreedom, degreesOfFreedom))
            {
                isError = false;
                return result;
            }
            return double.NaN;
        }
        catch (System.Exception)
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Works in logarithms so the large powers (nx)^n, d^d and (nx + d)^(n+d) are combined before
    /// exponentiating rather than formed one by one. Example n = d = 2, x = 1: ratio = exp(4 ln 2 -
    /// 4 ln 4) = 1/16, sqrt gives 0.25, and the result is 0.25 / amee(1, 1). Zero or negative x
    /// returns 0.0.
    /// </summary>
    public static double FDistributionDensity(double x, double numeratorDegrees, double denominatorDegrees)
    {
        if (x <= 0.0)
        {
            return 0.0;
        }
        double ratio = System.Math.Exp(numeratorDegrees * System.Math.Log(numeratorDegrees * x) + denominatorDegrees * System.Math.Log(denominatorDegrees) - (numeratorDegrees + denominatorDegrees) * System.Math.Log(numeratorDegrees * x + denominatorDegrees));
        return System.Math.Sqrt(ratio) / x / SpecialFunctions.amee(numeratorDegrees / 2.0, denominatorDegrees / 2.0);
    }

    /// <summary>
    /// Maps x onto d / (d + nx) and calls BetaCdf with shapes d/2 and n/2, passing isError straight
    /// through. The mapped argument falls from 1 at x = 0 toward 0 as x grows; n = 2, d = 4, x = 1
    /// gives 4 / 6 ≈ 0.667 with shapes 2 and 1. Both degrees must be in [1, 1e10).
    /// </summary>
    public static double FDistributionCdf(double x, double numeratorDegrees, double denominatorDegrees, out bool isError)
    {
        isError = true;
        if (x < 0.0 || numeratorDegrees < 1.0 || denominatorDegrees < 1.0 || numeratorDegrees >= 1E+10 || denominatorDegrees >= 1E+10)
        {
            return 0.0;
        }
        // x = 0 returns 1.0 directly; FDistributionQuantile relies on this pairing when it maps
        // probability 1 to 0.
        if (x == 0.0)
        {
            isError = false;
            return 1.0;
        }
        double result;
        try
        {
            result = DistributionFunctions.BetaCdf(denominatorDegrees / (denominatorDegrees + numeratorDegrees * x), denominatorDegrees / 2.0, numeratorDegrees / 2.0, out isError);
        }
        catch (System.Exception)
        {
            isError = true;
            result = 0.0;
        }
        return result;
    }

    /// <summary>
    /// Searches for x whose FDistributionCdf equals probability through FDistributionCdfFunction.
    /// Probability 0 returns a fixed large value and probability 1 returns 0, matching the 1.0 that
    /// FDistributionCdf gives at x = 0.
    /// </summary>
    public static double FDistributionQuantile(double probability, double numeratorDegrees, double denominatorDegrees, out bool isError)
    {
        isError = true;
        if (probability < 0.0 || probability > 1.0 || numeratorDegrees < 1.0 || denominatorDegrees < 1.0 || numeratorDegrees >= 1E+10 || denominatorDegrees >= 1E+10)
        {
            return double.NaN;
        }
        if (probability == 0.0)
        {
            isError = false;
            return 1E+09;
        }
        if (probability == 1.0)
        {
            isError = false;
            return 0.0;
        }
        try
        {
            FDistributionCdfFunction function = new FDistributionCdfFunction(numeratorDegrees, denominatorDegrees);
            function.pdl = probability;
            double result;
            // Very small targets start the search at 2000 instead of 1.
            if (probability < 1E-05)
            {
                result = 2000.0;
            }
            else
            {
                result = 1.0;
            }
            // Arguments are the start value, 100 and a 1e-10 tolerance. A false return gives NaN
            // with isError still true.
            if (function.__n6b86b273ff34fce19d6b804e(ref result, 100, 1E-10))
            {
                isError = false;
                return result;
            }
            return double.NaN;
        }
        catch (System.Exception)
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Evaluates (x/β)^(α-1) e^(-x/β) / β divided by an amef or amdv term. Which form is used
    /// depends on whether the power can overflow and on whether α is below maxGammaArgument.
    /// Non-positive x returns 0, and any exception returns 0.
    /// </summary>
    private static double GammaDensity(double x, double alpha, double beta)
    {
        double maxGammaArgument = 171.624376956302;
        if (x <= 0.0)
        {
            return 0.0;
        }
        try
        {
            double scaled = x / beta;
            // Only when scaled exceeds 1 can (scaled)^(α-1) grow with α, so the overflow check on
            // log(scaled)·(α-1) is made only on this branch.
            if (scaled > 1.0)
            {
                double logMaxValue = System.Math.Log(double.MaxValue);
                // log(double.MaxValue) is about 709.78. Example x = 6, β = 2, α = 2: scaled = 3
                // and ln 3 · 1 ≈ 1.10, so the direct form 3·e^-3 / 2 / amef(2) is used.
                if (System.Math.Log(scaled) * (alpha - 1.0) < logMaxValue && alpha < maxGammaArgument)
                {
                    return System.Math.Pow(scaled, alpha - 1.0) * System.Math.Exp(-scaled) / beta / SpecialFunctions.amef(alpha);
                }
                // Fallback when the power or α is too large: the whole density is assembled as one
                // exponent, using amdv(α) in place of dividing by amef(α).
                return System.Math.Exp((alpha - 1.0) * System.Math.Log(scaled) - scaled - System.Math.Log(beta) - SpecialFunctions.amdv(alpha));
            }
            // For scaled at most 1 only α picks the form; at or above maxGammaArgument, amef(α) is
            // replaced by exp(amdv(α)).
            if (alpha < maxGammaArgument)
            {
                return System.Math.Pow(scaled, alpha - 1.0) * System.Math.Exp(-scaled) / beta / SpecialFunctions.amef(alpha);
            }
            return System.Math.Pow(scaled, alpha - 1.0) * System.Math.Exp(-scaled) / beta / System.Math.Exp(SpecialFunctions.amdv(alpha));
        }
        catch (System.Exception)
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Unscaled form: the same as GammaCdfScaled with β = 1. Non-positive x and any exception both
    /// give 0.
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
                result = DistributionFunctions.RegularizedGammaP(alpha, x);
            }
        }
        catch (System.Exception)
        {
            result = 0.0;
        }
        return result;
    }

    /// <summary>
    /// Divides x by beta before RegularizedGammaP; non-positive x and any exception both give 0.
    /// Unlike GammaCdfTail, alpha and beta are not checked here.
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
                result = DistributionFunctions.RegularizedGammaP(alpha, x / beta);
            }
        }
        catch (System.Exception)
        {
            result = 0.0;
        }
        return result;
    }

    /// <summary>
    /// Evaluates a continued fraction in shape and x by the three-term recurrence on numerator and
    /// denominator convergents; the estimate is their ratio. It returns the estimate once two
    /// successive ratios differ relatively by at most tolerance, or 0.0 after 10000 iterations.
    /// Example shape = 1, x = 3: the start estimate is 4/12 and the first step gives 23/69, both
    /// 1/3, so 1/3 is returned at once.
    /// </summary>
    private static double GammaContinuedFraction(double shape, double x)
    {
        double tiny = 1.0 / System.Math.Sqrt(double.MaxValue);
        double big = 1.0 / tiny;
        double iteration = 0.0;
        double partialNumerator = 0.0;
        double factor = 1.0 - shape;
        double partialDenominator = x + 2.0 - shape;
        double numerator = 0.0;
        double previousNumerator = x + 1.0;
        double olderNumerator = 1.0;
        double denominator = 1.0;
        // The older and previous terms are shifted each pass so that each new convergent uses the
        // two before it.
        double previousDenominator = partialDenominator * x;
        double olderDenominator = x;
        double estimate = previousNumerator / previousDenominator;
        bool converged = false;
        while (true)
        {
            iteration += 1.0;
            factor += 1.0;
            partialNumerator = factor * iteration;
            partialDenominator += 2.0;
            numerator = previousNumerator * partialDenominator - olderNumerator * partialNumerator;
            denominator = previousDenominator * partialDenominator - olderDenominator * partialNumerator;
            // A zero denominator skips the ratio update. converged is still false here, because a
            // true value would already have returned, so the loop goes on to the next term.
            if (denominator != 0.0)
            {
                double next = numerator / denominator;
                converged = System.Math.Abs((estimate - next) / next) <= DistributionFunctions.tolerance;
                estimate = next;
            }
            olderNumerator = previousNumerator;
            previousNumerator = numerator;
            olderDenominator = previousDenominator;
            previousDenominator = denominator;
            // Once the numerator exceeds the square root of double.MaxValue, all four recurrence terms are scaled
            // down together. This keeps them finite, and the ratio numerator/denominator, which is
            // the estimate, is unchanged.
            if (System.Math.Abs(numerator) > big)
            {
                olderNumerator *= tiny;
                previousNumerator *= tiny;
                olderDenominator *= tiny;
                previousDenominator *= tiny;
            }
            if (converged)
            {
                return estimate;
            }
            if (iteration >= 10000.0)
            {
                return 0.0;
            }
        }
    }

    /// <summary>
    /// Sums 1/a + x/(a(a+1)) + x²/(a(a+1)(a+2)) + …, where a is shape, building each term from the
    /// previous one. It stops when a term is no more than tolerance times the running sum, or
    /// returns 0.0 after 10000 terms. Example a = 1, x = 0.5: terms 1, 0.25, 0.0417, …
    /// </summary>
    private static double GammaSeries(double shape, double x)
    {
        double denominator = shape;
        double term = 1.0 / shape;
        double sum = term;
        int count = 1;
        while (true)
        {
            denominator += 1.0;
            term = term * x / denominator;
            sum += term;
            count++;
            if (count > 10000)
            {
                return 0.0;
            }
            if (term / sum <= DistributionFunctions.tolerance)
            {
                return sum;
            }
        }
    }

    /// <summary>
    /// Multiplies the series or continued fraction by exp(shape·ln x - x - amdv(shape)), computed
    /// in logs. For x above shape + 1 the continued fraction is used and its product is subtracted
    /// from 1; otherwise the series product is returned. Example shape = 2: x = 2.5 uses the
    /// series, and x = 4 uses the fraction.
    /// </summary>
    private static double RegularizedGammaP(double shape, double x)
    {
        double logPrefactor = shape * System.Math.Log(x) - x - SpecialFunctions.amdv(shape);
        double prefactor = System.Math.Exp(logPrefactor);
        if (x > shape + 1.0)
        {
            return 1.0 - prefactor * DistributionFunctions.GammaContinuedFraction(shape, x);
        }
        return prefactor * DistributionFunctions.GammaSeries(shape, x);
    }

    /// <summary>
    /// Uses the same prefactor and the same split at shape + 1 as RegularizedGammaP but subtracts
    /// from 1 on the other branch, so for the same inputs the two results add to 1.
    /// </summary>
    private double RegularizedGammaQ(double shape, double x)
    {
        double logPrefactor = shape * System.Math.Log(x) - x - SpecialFunctions.amdv(shape);
        double prefactor = System.Math.Exp(logPrefactor);
        if (x > shape + 1.0)
        {
            return prefactor * DistributionFunctions.GammaContinuedFraction(shape, x);
        }
        return 1.0 - prefactor * DistributionFunctions.GammaSeries(shape, x);
    }

    /// <summary>
    /// With cumulative false, returns GammaDensity. Otherwise it returns RegularizedGammaP at
    /// x/beta, or 0 at x = 0. Negative x or non-positive parameters give NaN before either path,
    /// and an exception on the cumulative path also gives NaN.
    /// </summary>
    public static double GammaCdfTail(double x, double alpha, double beta, bool cumulative)
    {
        if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
        {
            return double.NaN;
        }
        if (!cumulative)
        {
            return DistributionFunctions.GammaDensity(x, alpha, beta);
        }
        try
        {
            double result;
            if (x <= 0.0)
            {
                result = 0.0;
            }
            else
            {
                result = DistributionFunctions.RegularizedGammaP(alpha, x / beta);
            }
            return result;
        }
        catch (System.Exception)
        {
            return double.NaN;
        }
    }

    /// <summary>
    /// Validates probability in [0, 1] and positive parameters, then delegates to amdz; an
    /// exception there returns 0.0.
    /// </summary>
    public static double LowerGammaCdf(double probability, double alpha, double beta)
    {
        if (probability < 0.0 || probability > 1.0 || alpha <= 0.0 || beta <= 0.0)
        {
            return double.NaN;
        }
        double result;
        try
        {
            result = SpecialFunctions.amdz(probability, alpha, beta);
        }
        catch (System.Exception)
        {
            result = 0.0;
        }
        return result;
    }

    /// <summary>
    /// Example λ = 2, x = 0.5: cumulative gives 1 - e^-1 ≈ 0.632, and the density gives 2e^-1 ≈
    /// 0.736. Negative x or non-positive λ returns NaN with isError true.
    /// </summary>
    public static double ExponentialDistribution(double x, double lambda, bool cumulative, out bool isError)
    {
        isError = true;
        if (x < 0.0 || lambda <= 0.0)
        {
            return double.NaN;
        }
        try
        {
            double result;
            if (cumulative)
            {
                result = 1.0 - System.Math.Exp(-lambda * x);
            }
            else
            {
                result = lambda * System.Math.Exp(-lambda * x);
            }
            isError = false;
            return result;
        }
        catch (System.Exception)
        {
            return double.NaN;
        }
    }

    /// <summary>
    /// Each term is amee(trials, i)·p^i·(1-p)^(trials-i). Non-cumulative returns the single term at
    /// successes, and cumulative adds the terms from successes down to 0. Requiring 0 ≤ successes ≤
    /// trials also rules out negative trials.
    /// </summary>
    public static double BinomialDistribution(int successes, int trials, double probability, bool cumulative, out bool isError)
    {
        isError = true;
        if (successes < 0 || successes > trials || probability < 0.0 || probability > 1.0)
        {
            return double.NaN;
        }
        try
        {
            double result = 0.0;
            if (!cumulative)
            {
                result = SpecialFunctions.amee(trials, successes) * System.Math.Pow(probability, (double)successes) * System.Math.Pow(1.0 - probability, (double)(trials - successes));
            }
            else
            {
                for (int i = successes; i >= 0; i--)
                {
                    result += SpecialFunctions.amee(trials, i) * System.Math.Pow(probability, (double)i) * System.Math.Pow(1.0 - probability, (double)(trials - i));
                }
            }
            isError = false;
            return result;
        }
        catch (System.Exception)
        {
            return double.NaN;
        }
    }

    /// <summary>
    /// Sorts both arrays in place and returns bins.Length + 1 rows, each a one-element count. A
    /// value goes to the first bin whose bound is at least the value, and the last row counts
    /// values above the largest bound. Example data {1, 2, 5, 9}, bins {2, 6}: counts 2, 1, 1. With
    /// a repeated bound the later copy gets 0, and with no bins the single row holds data.Length.
    /// </summary>
    internal static double[][] BuildFrequencyTable(double[] data, double[] bins, out bool isError)
    {
        System.Array.Sort<double>(data);
        System.Array.Sort<double>(bins);
        double[][] table = new double[bins.Length + 1][];
        for (int i = 0; i < table.Length; i++)
        {
            table[i] = new double[1];
        }
        int dataIndex = 0;
        for (int binIndex = 0; binIndex < bins.Length; binIndex++)
        {
            // dataIndex only moves forward, so because both arrays are sorted each value is
            // counted once across all bins.
            while (dataIndex < data.Length && data[dataIndex] <= bins[binIndex])
            {
                table[binIndex][0]++;
                dataIndex++;
            }
        }
        table[bins.Length][0] = (double)(data.Length - dataIndex);
        isError = false;
        return table;
    }

    /// <summary>
    /// Ordinary least-squares line through the points, evaluated at x. The loop runs over
    /// knownY.Length and reads knownX at the same index, so knownX needs at least that many
    /// entries. Example x {1, 2, 3}, y {2, 4, 6}: denominator 42 - 36 = 6, slope (84 - 72) / 6 = 2,
    /// intercept 0, so x = 4 predicts 8.
    /// </summary>
    internal static object LinearRegressionPredict(double x, double[] knownY, double[] knownX)
    {
        double sumX = 0.0;
        double sumXSquared = 0.0;
        double sumXY = 0.0;
        double sumY = 0.0;
        for (int i = 0; i < knownY.Length; i++)
        {
            sumX += knownX[i];
            sumXSquared += knownX[i] * knownX[i];
            sumXY += knownX[i] * knownY[i];
            sumY += knownY[i];
        }
        double denominator = (double)knownY.Length * sumXSquared - sumX * sumX;
        // double.Epsilon is the smallest positive double, so in effect only an exact zero is
        // caught: all x equal, or no points.
        if (System.Math.Abs(denominator) < double.Epsilon)
        {
            return ErrorValue2.DivisionByZero;
        }
        double slope = ((double)knownY.Length * sumXY - sumX * sumY) / denominator;
        double intercept = (sumY - slope * sumX) / (double)knownY.Length;
        return slope * x + intercept;
    }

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
    /// Empty input returns DivisionByZero instead of dividing 0 by 0.
    /// </summary>
    internal static object ArithmeticMean(double[] values)
    {
        if (values.Length == 0)
        {
            return ErrorValue2.DivisionByZero;
        }
        return DistributionFunctions.Sum(values) / (double)values.Length;
    }

    /// <summary>
    /// Empty input returns 0.0, which cannot be told apart from a real minimum of 0.
    /// </summary>
    internal static double Minimum(double[] values)
    {
        if (values.Length == 0)
        {
            return 0.0;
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
    /// Empty input returns 0.0, which cannot be told apart from a real maximum of 0.
    /// </summary>
    internal static double Maximum(double[] values)
    {
        if (values.Length == 0)
        {
            return 0.0;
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
    /// Empty input returns 0.0 rather than 1.
    /// </summary>
    internal static double Product(double[] values)
    {
        if (values.Length == 0)
        {
            return 0.0;
        }
        double product = 1.0;
        for (int i = 0; i < values.Length; i++)
        {
            product *= values[i];
        }
        return product;
    }

    /// <summary>
    /// Uses (nΣx² - (Σx)²) / (n(n-1)) from one pass of sums, then the square root. Example {2, 4,
    /// 6}: (3·56 - 144) / 6 = 4, giving 2. Fewer than two values returns DivisionByZero.
    /// </summary>
    internal static object SampleStandardDeviation(double[] values)
    {
        if (values.Length >= 2)
        {
            double sumOfSquares = 0.0;
            double sum = 0.0;
            for (int i = 0; i < values.Length; i++)
            {
                sum += values[i];
                sumOfSquares += values[i] * values[i];
            }
            return System.Math.Sqrt(((double)values.Length * sumOfSquares - sum * sum) / (double)(values.Length * (values.Length - 1)));
        }
        return ErrorValue2.DivisionByZero;
    }

    /// <summary>
    /// Same one-pass formula as SampleStandardDeviation without the root; {2, 4, 6} gives 4.
    /// </summary>
    internal static object SampleVariance(double[] values)
    {
        if (values.Length >= 2)
        {
            double sumOfSquares = 0.0;
            double sum = 0.0;
            for (int i = 0; i < values.Length; i++)
            {
                sum += values[i];
                sumOfSquares += values[i] * values[i];
            }
            return ((double)values.Length * sumOfSquares - sum * sum) / (double)(values.Length * (values.Length - 1));
        }
        return ErrorValue2.DivisionByZero;
    }

    /// <summary>
    /// Divides by n² instead of n(n-1); {2, 4, 6} gives sqrt(24/9) ≈ 1.633. Only empty input is
    /// rejected.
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
        return System.Math.Sqrt(((double)values.Length * sumOfSquares - sum * sum) / (double)(values.Length * values.Length));
    }

    /// <summary>
    /// Example {2, 4, 6}: (168 - 144) / 9 ≈ 2.667.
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
        return ((double)values.Length * sumOfSquares - sum * sum) / (double)(values.Length * values.Length);
    }

    /// <summary>
    /// survival holds exp(-(x/β)^α). Example α = 1, β = 2, x = 2: survival = e^-1 ≈ 0.368, so
    /// cumulative gives 0.632 and the density gives 0.5 · 1 · 0.368 ≈ 0.184.
    /// </summary>
    internal static object WeibullDistribution(double x, double alpha, double beta, bool cumulative)
    {
        if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
        {
            return ErrorValue2.Number;
        }
        double survival = System.Math.Pow(x / beta, alpha);
        survival = System.Math.Exp(-survival);
        if (cumulative)
        {
            return 1.0 - survival;
        }
        return alpha / System.Math.Pow(beta, alpha) * System.Math.Pow(x, alpha - 1.0) * survival;
    }

    /// <summary>
    /// Least-squares slope. Empty or unequal-length arrays, and x values that are all equal (zero
    /// denominator), return NotAvailable. LinearRegressionIntercept checks for this value.
    /// </summary>
    internal static object LinearRegressionSlope(double[] knownY, double[] knownX)
    {
        if (knownY.Length == 0 || knownX.Length == 0 || knownX.Length != knownY.Length)
        {
            return ErrorValue2.NotAvailable;
        }
        int count = knownX.Length;
        double sumXY = 0.0;
        double sumXSquared = 0.0;
        double sumX = 0.0;
        double sumY = 0.0;
        for (int i = 0; i < count; i++)
        {
            sumXY += knownX[i] * knownY[i];
            sumXSquared += knownX[i] * knownX[i];
            sumX += knownX[i];
            sumY += knownY[i];
        }
        if ((double)count * sumXSquared - sumX * sumX == 0.0)
        {
            return ErrorValue2.NotAvailable;
        }
        return ((double)count * sumXY - sumX * sumY) / ((double)count * sumXSquared - sumX * sumX);
    }

    /// <summary>
    /// Divides the falling product of total by that of chosen, which is chosen!, giving the usual
    /// count of combinations. Example 5, 2: 20 / 2 = 10. Chosen 0 gives 1 / 1.
    /// </summary>
    internal static double BinomialCoefficientRatio(double total, double chosen)
    {
        return DistributionFunctions.BinomialCoefficient(total, chosen) / DistributionFunctions.BinomialCoefficient(chosen, chosen);
    }

    /// <summary>
    /// Floors both arguments and multiplies total, total-1, … for chosen factors, the falling
    /// product without division. Example 5, 2 gives 20, and chosen 0 gives 1 because the loop does
    /// not run.
    /// </summary>
    internal static double BinomialCoefficient(double total, double chosen)
    {
        double product = 1.0;
        total = System.Math.Floor(total);
        chosen = System.Math.Floor(chosen);
        for (double factor = total; factor > total - chosen; factor -= 1.0)
        {
            product *= factor;
        }
        return product;
    }

    internal static object StandardScore(double x, double mean, double standardDeviation)
    {
        if (standardDeviation <= 0.0)
        {
            return ErrorValue2.Number;
        }
        return (x - mean) / standardDeviation;
    }

    /// <summary>
    /// Rejects negative inputs or chosen above total, then returns the undivided falling product
    /// from BinomialCoefficient, so 5, 2 gives 20.
    /// </summary>
    internal static object BinomialCoefficientChecked(double total, double chosen)
    {
        if (total < 0.0 || chosen < 0.0 || total < chosen)
        {
            return ErrorValue2.Number;
        }
        return DistributionFunctions.BinomialCoefficient(total, chosen);
    }

    /// <summary>
    /// Residual standard error of the least-squares line: sqrt((Syy - Sxy²/Sxx) / (n - 2)) from
    /// sums of centered products. The means are taken before the length check, and RangeMean on an
    /// empty array just returns 0. Example x {1, 2, 3}, y {1, 2, 4}: Sxx = 2, Syy ≈ 4.667, Sxy = 3,
    /// giving sqrt(0.1667) ≈ 0.408.
    /// </summary>
    internal static object RegressionStandardError(double[] knownY, double[] knownX)
    {
        double meanY = DistributionFunctions.RangeMean(knownY, 1, knownY.Length);
        double meanX = DistributionFunctions.RangeMean(knownX, 1, knownX.Length);
        if (knownX.Length == 0 || knownY.Length == 0 || knownX.Length != knownY.Length)
        {
            return ErrorValue2.NotAvailable;
        }
        int count = knownX.Length;
        double sumXX = 0.0;
        double sumYY = 0.0;
        double sumXY = 0.0;
        for (int i = 0; i < count; i++)
        {
            sumXX += (knownX[i] - meanX) * (knownX[i] - meanX);
            sumYY += (knownY[i] - meanY) * (knownY[i] - meanY);
            sumXY += (knownX[i] - meanX) * (knownY[i] - meanY);
        }
        if (count < 3)
        {
            return ErrorValue2.DivisionByZero;
        }
        double variance = sumYY - sumXY * sumXY / sumXX;
        variance /= (double)(count - 2);
        return System.Math.Sqrt(variance);
    }

    /// <summary>
    /// Running mean over values[0], values[stride], …, updated as m += (v - m)/(i + 1). Example {2,
    /// 4, 6}: 2, then 3, then 4. values needs (count-1)·stride + 1 entries, and count 0 returns 0.
    /// </summary>
    internal static double RangeMean(double[] values, int stride, int count)
    {
        double mean = 0.0;
        for (int i = 0; i < count; i++)
        {
            mean += (values[i * stride] - mean) / (double)(i + 1);
        }
        return mean;
    }

    /// <summary>
    /// Starts from values[0], so an empty array throws instead of returning 0 as Sum does.
    /// </summary>
    internal static double SumOfElements(double[] values)
    {
        double sum = values[0];
        for (int i = 1; i < values.Length; i++)
        {
            sum += values[i];
        }
        return sum;
    }

    /// <summary>
    /// Sorts values in place and drops floor(n·percent)/2 entries from each end by overwriting them
    /// with 0, then divides the full sum by the count left. Example {1, 2, 3, 4, 100}, percent 0.4:
    /// two trimmed, one per side, giving 9 / 3 = 3. When only one value would be trimmed, the
    /// per-side count is 0 and the mean covers all values.
    /// </summary>
    internal static object TrimmedMean(double[] values, double percent)
    {
        if (percent >= 1.0 || percent < 0.0)
        {
            return ErrorValue2.Number;
        }
        System.Array.Sort<double>(values);
        int count = values.Length;
        int trimmedCount = (int)((double)values.Length * percent);
        if (trimmedCount != 0)
        {
            int trimmedPerSide = trimmedCount / 2;
            int i = 0;
            while (i < trimmedPerSide)
            {
                values[i] = 0.0;
                values[count - 1 - i] = 0.0;
                i++;
            }
            double trimmedMean = DistributionFunctions.Sum(values) / (double)(count - trimmedPerSide * 2);
            return trimmedMean;
        }
        double mean = DistributionFunctions.RangeMean(values, 1, values.Length);
        return mean;
    }

    /// <summary>
    /// meanY - slope·meanX; a NotAvailable from LinearRegressionSlope is passed on before the cast
    /// to double.
    /// </summary>
    internal static object LinearRegressionIntercept(double[] knownY, double[] knownX)
    {
        double meanY = DistributionFunctions.RangeMean(knownY, 1, knownY.Length);
        double meanX = DistributionFunctions.RangeMean(knownX, 1, knownX.Length);
        object slope = DistributionFunctions.LinearRegressionSlope(knownY, knownX);
        if (slope.Equals(ErrorValue2.NotAvailable))
        {
            return ErrorValue2.NotAvailable;
        }
        return meanY - (double)slope * meanX;
    }

    /// <summary>
    /// Standardizes with the sample deviation (n-1 divisor), then applies
    /// n(n+1)/((n-1)(n-2)(n-3))·Σz⁴ - 3(n-1)²/((n-2)(n-3)). For n = 4 the factors are 20/6 and
    /// 13.5. Fewer than four values, or all values equal, return DivisionByZero.
    /// </summary>
    internal static object Kurtosis(double[] values)
    {
        int count = values.Length;
        if (count < 4)
        {
            return ErrorValue2.DivisionByZero;
        }
        double mean = DistributionFunctions.RangeMean(values, 1, count);
        double standardDeviation = System.Math.Sqrt(DistributionFunctions.VarianceOfRange(values, 1, count));
        if (standardDeviation == 0.0)
        {
            return ErrorValue2.DivisionByZero;
        }
        double sum = 0.0;
        for (int i = 0; i < count; i++)
        {
            double standardized = (values[i] - mean) / standardDeviation;
            sum += standardized * standardized * standardized * standardized;
        }
        double scaled = (double)(count * (count + 1)) / (double)((count - 1) * (count - 2) * (count - 3)) * sum;
        return scaled - (double)((double)(3 * ((count - 1) * (count - 1))) / (double)((count - 2) * (count - 3)));
    }

    /// <summary>
    /// n/((n-1)(n-2))·Σz³ with z standardized by the sample deviation. Symmetric data such as {1,
    /// 2, 3} gives 0. Fewer than three values, or zero spread, returns DivisionByZero.
    /// </summary>
    internal static object Skewness(double[] values)
    {
        int count = values.Length;
        if (count < 3)
        {
            return ErrorValue2.DivisionByZero;
        }
        double mean = DistributionFunctions.RangeMean(values, 1, count);
        double standardDeviation = System.Math.Sqrt(DistributionFunctions.VarianceOfRange(values, 1, count));
        if (standardDeviation == 0.0)
        {
            return ErrorValue2.DivisionByZero;
        }
        double sum = 0.0;
        for (int i = 0; i < count; i++)
        {
            double standardized = (values[i] - mean) / standardDeviation;
            sum += standardized * standardized * standardized;
        }
        return (double)count / (double)((count - 1) * (count - 2)) * sum;
    }

    /// <summary>
    /// Sample variance over the strided range. Example {2, 4, 6}: mean 4, mean squared deviation
    /// 8/3, times 3/2 gives 4.
    /// </summary>
    internal static double VarianceOfRange(double[] values, int stride, int count)
    {
        return DistributionFunctions.VarianceAroundMean(values, stride, count, DistributionFunctions.RangeMean(values, stride, count));
    }

    internal static double VarianceAroundMean(double[] values, int stride, int count, double mean)
    {
        // Scales the mean squared deviation by count/(count-1). For count 1 this is 0 times
        // infinity, which gives NaN.
        return DistributionFunctions.MeanSquaredDeviationFrom(values, stride, count, mean) * ((double)count / (double)(count - 1));
    }

    /// <summary>
    /// Running mean of squared deviations from center, updated like RangeMean and using the same
    /// stride indexing.
    /// </summary>
    internal static double MeanSquaredDeviationFrom(double[] values, int stride, int count, double center)
    {
        double mean = 0.0;
        for (int i = 0; i < count; i++)
        {
            double deviation = values[i * stride] - center;
            mean += (deviation * deviation - mean) / (double)(i + 1);
        }
        return mean;
    }

    /// <summary>
    /// Each probability must be in (0, 1] and their total must not exceed 1. The result adds the
    /// probabilities of values inside [lower, upper], both ends included. Example values {1, 2, 3},
    /// probabilities {0.2, 0.3, 0.5}, range [2, 3]: 0.8.
    /// </summary>
    internal static object SumWhereInRange(double[] values, double[] probabilities, double lower, double upper)
    {
        int valueCount = values.Length;
        int probabilityCount = probabilities.Length;
        if (valueCount != probabilityCount)
        {
            return ErrorValue2.NotAvailable;
        }
        double sum = 0.0;
        for (int i = 0; i < probabilityCount; i++)
        {
            if (probabilities[i] <= 0.0 || probabilities[i] > 1.0)
            {
                return ErrorValue2.Number;
            }
        }
        if (DistributionFunctions.Sum(probabilities) > 1.0)
        {
            return ErrorValue2.Number;
        }
        for (int i = 0; i < valueCount; i++)
        {
            if (values[i] <= upper && values[i] >= lower)
            {
                sum += probabilities[i];
            }
        }
        return sum;
    }

    /// <summary>
    /// Same checks as SumWhereInRange, but returns the probability of the first value exactly equal
    /// to target. Later duplicates are ignored, and no match gives 0.
    /// </summary>
    internal static object SumWhereValueEquals(double[] values, double[] probabilities, double target)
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
            if (probabilities[i] <= 0.0 || probabilities[i] > 1.0)
            {
                return ErrorValue2.Number;
            }
        }
        if (DistributionFunctions.Sum(probabilities) > 1.0)
        {
            return ErrorValue2.Number;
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
    /// Exponentiates mean + standardDeviation · rsu(probability); probability bounds 0 and 1 are
    /// both accepted.
    /// </summary>
    internal static object LogNormalQuantile(double probability, double mean, double standardDeviation)
    {
        if (probability < 0.0 || probability > 1.0 || standardDeviation <= 0.0)
        {
            return ErrorValue2.Number;
        }
        double quantile = ArrayFunction.rsu(probability);
        return System.Math.Exp(mean + standardDeviation * quantile);
    }

    /// <summary>
    /// Passes (ln x - mean) / standardDeviation to rsx; x must be positive.
    /// </summary>
    internal static object LogNormalCdf(double x, double mean, double standardDeviation)
    {
        if (x <= 0.0 || standardDeviation <= 0.0)
        {
            return ErrorValue2.Number;
        }
        double standardized = (System.Math.Log(x) - mean) / standardDeviation;
        return ArrayFunction.rsx(standardized);
    }

    /// <summary>
    /// rsu at 1 - alpha/2, times standardDeviation, divided by √size. Example alpha 0.05, size 25:
    /// rsu(0.975)·standardDeviation / 5.
    /// </summary>
    internal static object ConfidenceMargin(double alpha, double standardDeviation, int size)
    {
        if (alpha <= 0.0 || alpha >= 1.0 || standardDeviation <= 0.0 || size < 1)
        {
            return ErrorValue2.Number;
        }
        double quantile = ArrayFunction.rsu(1.0 - alpha / 2.0);
        return quantile * standardDeviation / System.Math.Sqrt((double)size);
    }

    /// <summary>
    /// Divides by n, not n - 1. Example {1, 2, 3} with {2, 4, 6}: centered products sum to 4,
    /// giving 4/3. Empty input returns DivisionByZero before unequal lengths return NotAvailable.
    /// </summary>
    internal static object Covariance(double[] first, double[] second)
    {
        if (first.Length == 0 || second.Length == 0)
        {
            return ErrorValue2.DivisionByZero;
        }
        if (first.Length != second.Length)
        {
            return ErrorValue2.NotAvailable;
        }
        double firstMean = DistributionFunctions.RangeMean(first, 1, first.Length);
        double secondMean = DistributionFunctions.RangeMean(second, 1, second.Length);
        double sum = 0.0;
        for (int i = 0; i < first.Length; i++)
        {
            double firstDeviation = first[i] - firstMean;
            double secondDeviation = second[i] - secondMean;
            sum += firstDeviation * secondDeviation;
        }
        return sum / (double)first.Length;
    }

    /// <summary>
    /// Returns the smallest success count whose running sum of single-term BinomialDistribution
    /// values reaches alpha, or trials if the sum never does. Example trials 2, p 0.5, alpha 0.5:
    /// 0.25 after k = 0, then 0.75 at k = 1, so 1. The isError output of each call is not checked.
    /// </summary>
    internal static object BinomialCdf(int trials, double probability, double alpha)
    {
        if (trials < 0 || probability < 0.0 || probability > 1.0 || alpha < 0.0 || alpha > 1.0)
        {
            return ErrorValue2.Number;
        }
        int successes = 0;
        double cumulative = 0.0;
        bool isError = false;
        while (successes <= trials)
        {
            cumulative += DistributionFunctions.BinomialDistribution(successes, trials, probability, false, out isError);
            if (cumulative >= alpha)
            {
                break;
            }
            successes++;
        }
        return (double)((successes > trials) ? trials : successes);
    }

    /// <summary>
    /// Mean of absolute deviations from the arithmetic mean. Example {1, 2, 3, 6}: mean 3,
    /// deviations sum to 6, giving 1.5.
    /// </summary>
    internal static object MeanAbsoluteDeviation(double[] values)
    {
        if (values.Length == 0)
        {
            return ErrorValue2.Number;
        }
        object mean = DistributionFunctions.ArithmeticMean(values);
        if (mean is double)
        {
            double average = (double)mean;
            double sum = 0.0;
            for (int i = 0; i < values.Length; i++)
            {
                sum += System.Math.Abs(values[i] - average);
            }
            return sum / (double)values.Length;
        }
        return ErrorValue2.Number;
    }

    /// <summary>
    /// Example {2, 4, 6}: mean 4, so 4 + 0 + 4 = 8. Empty input gives 0.
    /// </summary>
    internal static object SumOfSquaredDeviations(double[] values)
    {
        int count = values.Length;
        double mean = DistributionFunctions.RangeMean(values, 1, count);
        double sum = 0.0;
        for (int i = 0; i < count; i++)
        {
            double squaredDeviation = (values[i] - mean) * (values[i] - mean);
            sum += squaredDeviation;
        }
        return sum;
    }

    /// <summary>
    /// Example x = 0.5: ln 3 / 2 ≈ 0.549. The interval is open, so ±1 returns Number.
    /// </summary>
    internal static object FisherZTransform(double x)
    {
        if (x <= -1.0 || x >= 1.0)
        {
            return ErrorValue2.Number;
        }
        double logRatio = System.Math.Log((1.0 + x) / (1.0 - x));
        return logRatio / 2.0;
    }

    internal static object FisherZInverse(double y)
    {
        // This is the hyperbolic tangent of y, which stays finite for any y.
        double result = System.Math.Tanh(y);
        // Example: 0.549 maps back to about 0.5, undoing FisherZTransform.
        return result;
    }

    /// <summary>
    /// Adds (actual - expected)²/expected over every cell and returns ChiSquareCdf of that sum. Row
    /// counts must match; column count comes from actual[0], so at least one row is needed. Degrees
    /// of freedom are (rows-1)(columns-1), except for a single row or column, where they are cells
    /// - 1. A 2×3 table gives 2 and a 1×4 table gives 3.
    /// </summary>
    internal static object ChiSquareTest(double[][] actual, double[][] expected)
    {
        int rowCount = actual.Length;
        int expectedRowCount = expected.Length;
        if (rowCount == expectedRowCount)
        {
            double statistic = 0.0;
            bool isError = false;
            int degreesOfFreedom = (rowCount - 1) * (actual[0].Length - 1);
            if (rowCount == 1 || actual[0].Length == 1)
            {
                degreesOfFreedom = rowCount * actual[0].Length - 1;
            }
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < actual[i].Length; j++)
                {
                    statistic += (actual[i][j] - expected[i][j]) * (actual[i][j] - expected[i][j]) / expected[i][j];
                }
            }
            // A 1×1 table gives 0 degrees of freedom, which ChiSquareCdf rejects, so it comes back
            // as NotAvailable.
            statistic = DistributionFunctions.ChiSquareCdf(statistic, (double)degreesOfFreedom, out isError);
            if (isError)
            {
                return ErrorValue2.NotAvailable;
            }
            return statistic;
        }
        return ErrorValue2.NotAvailable;
    }

    /// <summary>
    /// Negative x returns Number; otherwise amdv(x) is returned as is.
    /// </summary>
    internal static object LogGamma(double x)
    {
        if (x < 0.0)
        {
            return ErrorValue2.Number;
        }
        return SpecialFunctions.amdv(x);
    }

    /// <summary>
    /// n divided by the sum of reciprocals; any value of zero or less returns Number. Example {1,
    /// 2, 4}: 3 / 1.75 ≈ 1.714.
    /// </summary>
    internal static object HarmonicMean(double[] values)
    {
        int count = values.Length;
        if (count <= 0)
        {
            return ErrorValue2.Number;
        }
        double sumOfReciprocals = 0.0;
        for (int i = 0; i < count; i++)
        {
            if (values[i] <= 0.0)
            {
                return ErrorValue2.Number;
            }
            sumOfReciprocals += 1.0 / values[i];
        }
        return (double)count / sumOfReciprocals;
    }

    /// <summary>
    /// C(K, k)·C(N-K, n-k) / C(N, n) via BinomialCoefficientRatio, where k is sampleSuccesses, n
    /// sampleSize, K populationSuccesses and N populationSize. The range checks use the raw
    /// arguments, and flooring happens after them. Example k = 1, n = 2, K = 3, N = 5: 3 · 2 / 10 =
    /// 0.6.
    /// </summary>
    internal static object HypergeometricPmf(double sampleSuccesses, double sampleSize, double populationSuccesses, double populationSize)
    {
        if (sampleSuccesses < 0.0)
        {
            return ErrorValue2.Number;
        }
        double limit = (sampleSize < populationSuccesses) ? sampleSize : populationSuccesses;
        if (sampleSuccesses > limit)
        {
            return ErrorValue2.Number;
        }
        if (sampleSize < 0.0 || sampleSize > populationSize || populationSuccesses < 0.0 || populationSuccesses > populationSize || populationSize < 0.0)
        {
            return ErrorValue2.Number;
        }
        sampleSuccesses = System.Math.Floor(sampleSuccesses);
        sampleSize = System.Math.Floor(sampleSize);
        populationSuccesses = System.Math.Floor(populationSuccesses);
        populationSize = System.Math.Floor(populationSize);
        return DistributionFunctions.BinomialCoefficientRatio(populationSuccesses, sampleSuccesses) * DistributionFunctions.BinomialCoefficientRatio(populationSize - populationSuccesses, sampleSize - sampleSuccesses) / DistributionFunctions.BinomialCoefficientRatio(populationSize, sampleSize);
    }

    /// <summary>
    /// Builds p^s·C(f+s-1, f)·q^f one factor at a time, where s is successes, f is failures and q
    /// is 1 - p. Example f = 2, s = 3, p = 0.5: 0.125 · 1.5 · 1 = 0.1875. A fractional failures
    /// runs the loop for each i = 0, 1, … below it.
    /// </summary>
    internal static object NegativeBinomialCdf(double failures, double successes, double probability)
    {
        if (failures < 0.0 || successes < 0.0 || probability < 0.0 || probability > 1.0)
        {
            return ErrorValue2.Number;
        }
        double failureProbability = 1.0 - probability;
        double result = System.Math.Pow(probability, successes);
        for (double i = 0.0; i < failures; i += 1.0)
        {
            result *= (i + successes) / (i + 1.0) * failureProbability;
        }
        return result;
    }

    /// <summary>
    /// Sorts values in place and returns the relative rank of x, from 0 to 1, truncated to
    /// significance decimal places. An exact match uses the index of the first equal value over n -
    /// 1. Otherwise the rank is interpolated between the neighbours around x. Example {10, 20, 30,
    /// 40}: x = 25 gives (1 + 0.5) / 3 = 0.5, and x = 20 gives 1/3, kept as 0.333 at three places.
    /// </summary>
    internal static object RoundedQuantile(double[] values, double x, double significance)
    {
        if (significance < 1.0)
        {
            return ErrorValue2.Number;
        }
        int index = 0;
        int lastBelow = -1;
        bool found = false;
        double rank = 0.0;
        int count = values.Length;
        System.Array.Sort<double>(values);
        for (index = 0; index < count; index++)
        {
            // Because the array is sorted, lastBelow ends as the index of the last value below x.
            if (values[index] < x)
            {
                lastBelow++;
            }
            else if (values[index] == x)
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
            // x below the smallest or above the largest value has no pair of neighbours and
            // returns NotAvailable.
            if (lastBelow < 0 || lastBelow + 1 >= count)
            {
                return ErrorValue2.NotAvailable;
            }
            rank = ((double)lastBelow + (x - values[lastBelow]) / (values[lastBelow + 1] - values[lastBelow])) / (double)(count - 1);
        }
        double scale = System.Math.Pow(10.0, significance);
        // The int cast truncates toward zero rather than rounding: 0.3337 at three places gives
        // 0.333.
        return (double)((int)(scale * rank)) / scale;
    }

    /// <summary>
    /// Fixes the precision at three decimal places.
    /// </summary>
    internal static object Quantile(double[] values, double x)
    {
        return DistributionFunctions.RoundedQuantile(values, x, 3.0);
    }

    /// <summary>
    /// z = (mean - hypothesizedMean) / (standardDeviation / √n), returned as 1 - rsx(z). Example
    /// mean 5, hypothesized 4, deviation 2, n 16: z = 2.
    /// </summary>
    internal static object ZTestPValue(double[] values, double hypothesizedMean, double standardDeviation)
    {
        if (values.Length == 0)
        {
            return ErrorValue2.NotAvailable;
        }
        double mean = DistributionFunctions.RangeMean(values, 1, values.Length);
        double statistic = (mean - hypothesizedMean) / (standardDeviation / System.Math.Sqrt((double)values.Length));
        double result = 1.0 - ArrayFunction.rsx(statistic);
        return result;
    }

    /// <summary>
    /// Like ZTestPValue but takes the sample variance from the data. A single value gives NaN
    /// variance through VarianceAroundMean, so the result is NaN.
    /// </summary>
    internal static object OneSampleTestPValue(double[] values, double hypothesizedMean)
    {
        if (values.Length == 0)
        {
            return ErrorValue2.NotAvailable;
        }
        double mean = DistributionFunctions.RangeMean(values, 1, values.Length);
        double variance = DistributionFunctions.VarianceOfRange(values, 1, values.Length);
        double statistic = (mean - hypothesizedMean) / System.Math.Sqrt(variance / (double)values.Length);
        double result = 1.0 - ArrayFunction.rsx(statistic);
        return result;
    }

    /// <summary>
    /// Supplies StudentTDensity at the stored degrees of freedom through EvaluateFunction;
    /// IntegratedScaledTail creates one and asks it for areas from 0.
    /// </summary>
    private class StudentTDensityFunction : Quadrature
    {
        private double degreesOfFreedom;

        public StudentTDensityFunction(double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        public override double EvaluateFunction(double x)
        {
            double result = DistributionFunctions.StudentTDensity(x, this.degreesOfFreedom);
            return result;
        }
    }

    /// <summary>
    /// Residual wrapper for SolveParameter. It uses the two-tailed IntegratedScaledTail minus the
    /// inherited pdl target, and pdl must be set before use.
    /// </summary>
    private class IntegratedTailFunction : DifferentiableFunction
    {
        private double degreesOfFreedom;

        public IntegratedTailFunction(double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        protected override void __n5feceb66ffc86f38d952786c(double x, double[] values)
        {
            bool isError = true;
            values[0] = DistributionFunctions.IntegratedScaledTail(x, this.degreesOfFreedom, 2, out isError) - this.pdl;
            // Since the two-tailed value is 2·(0.5 - area from 0 to x), its slope in x is -2 times
            // the density at x, which is stored alongside the residual.
            values[1] = -2.0 * DistributionFunctions.StudentTDensity(x, this.degreesOfFreedom);
        }
    }

    /// <summary>
    /// Exposes ChiSquareCdf at the stored degrees of freedom to the base class; the isError output
    /// is dropped, so an out-of-range x gives 0.0.
    /// </summary>
    private class ChiSquareCdfFunction : DifferentiableFunction
    {
        private double degreesOfFreedom;

        public ChiSquareCdfFunction(double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
        }

        protected override double __n5feceb66ffc86f38d952786c(double x)
        {
            bool isError = true;
            return DistributionFunctions.ChiSquareCdf(x, this.degreesOfFreedom, out isError);
        }
    }

    /// <summary>
    /// Residual wrapper for FDistributionQuantile. values[0] is FDistributionCdf minus the
    /// inherited pdl target, and values[1] is the negated FDistributionDensity. The isError output
    /// of the CDF is not checked.
    /// </summary>
    private class FDistributionCdfFunction : DifferentiableFunction
    {
        private double numeratorDegrees;

        private double denominatorDegrees;

        public FDistributionCdfFunction(double numeratorDegrees, double denominatorDegrees)
        {
            this.numeratorDegrees = numeratorDegrees;
            this.denominatorDegrees = denominatorDegrees;
        }

        protected override void __n5feceb66ffc86f38d952786c(double x, double[] values)
        {
            bool isError = true;
            values[0] = DistributionFunctions.FDistributionCdf(x, this.numeratorDegrees, this.denominatorDegrees, out isError) - this.pdl;
            values[1] = -DistributionFunctions.FDistributionDensity(x, this.numeratorDegrees, this.denominatorDegrees);
        }
    }

    /// <summary>
    /// Exposes GammaDensity at the stored alpha and beta through EvaluateFunction, in the same way
    /// StudentTDensityFunction does for its density.
    /// </summary>
    private class GammaDensityFunction : Quadrature
    {
        private double alpha;

        private double beta;

        public GammaDensityFunction(double alpha, double beta)
        {
            this.alpha = alpha;
            this.beta = beta;
        }

        public override double EvaluateFunction(double x)
        {
            double result = DistributionFunctions.GammaDensity(x, this.alpha, this.beta);
            return result;
        }
    }
}
