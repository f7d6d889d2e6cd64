using System;

// Written from its callers (DistributionMath): the special functions the statistical worksheet functions are built on,
// a static holder no folder holds. amgf is ln Gamma, amgp Gamma and the regularized lower incomplete gamma P(a, x),
// amgn the regularized incomplete beta I_x(a, b), amgo its inverse, the beta function and the binomial coefficient,
// amgj the inverse of the gamma distribution with shape alpha and scale beta.
internal static class SpecialFunctions
{
    private const double Epsilon = 1E-15;
    private const int MaxIterations = 1000;
    private const double Tiny = 1E-300;

    private static readonly double[] LanczosCoefficients = new double[]
    {
        0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313,
        -176.61502916214059, 12.507343278686905, -0.13857109526572012, 9.9843695780195716E-06,
        1.5056327351493116E-07
    };

    // ln Gamma(x), Lanczos approximation (g = 7) with the reflection formula below 0.5.
    internal static double amgf(double x)
    {
        if (x < 0.5)
        {
            return Math.Log(Math.PI / Math.Abs(Math.Sin(Math.PI * x))) - amgf(1.0 - x);
        }
        x -= 1.0;
        double sum = LanczosCoefficients[0];
        for (int i = 1; i < LanczosCoefficients.Length; i++)
        {
            sum += LanczosCoefficients[i] / (x + i);
        }
        double t = x + 7.5;
        return 0.5 * Math.Log(2.0 * Math.PI) + (x + 0.5) * Math.Log(t) - t + Math.Log(sum);
    }

    // Gamma(x).
    internal static double amgp(double x)
    {
        if (x < 0.5)
        {
            return Math.PI / (Math.Sin(Math.PI * x) * amgp(1.0 - x));
        }
        return Math.Exp(amgf(x));
    }

    // Regularized lower incomplete gamma P(a, x): the series below a + 1, else one minus the continued fraction.
    internal static double amgp(double a, double x)
    {
        if (x <= 0.0 || a <= 0.0)
        {
            return 0.0;
        }
        double logPrefix = a * Math.Log(x) - x - amgf(a);
        if (x < a + 1.0)
        {
            double term = 1.0 / a;
            double sum = term;
            for (int n = 1; n < MaxIterations; n++)
            {
                term *= x / (a + n);
                sum += term;
                if (Math.Abs(term) < Math.Abs(sum) * Epsilon)
                {
                    break;
                }
            }
            return sum * Math.Exp(logPrefix);
        }
        double b = x + 1.0 - a;
        double c = 1.0 / Tiny;
        double d = 1.0 / b;
        double h = d;
        for (int i = 1; i < MaxIterations; i++)
        {
            double an = -i * (i - a);
            b += 2.0;
            d = an * d + b;
            if (Math.Abs(d) < Tiny)
            {
                d = Tiny;
            }
            c = b + an / c;
            if (Math.Abs(c) < Tiny)
            {
                c = Tiny;
            }
            d = 1.0 / d;
            double delta = d * c;
            h *= delta;
            if (Math.Abs(delta - 1.0) < Epsilon)
            {
                break;
            }
        }
        return 1.0 - Math.Exp(logPrefix) * h;
    }

    // Regularized incomplete beta I_x(a, b) by its continued fraction, using the symmetry I_x(a, b) = 1 - I_1-x(b, a).
    internal static double amgn(double x, double a, double b)
    {
        if (x <= 0.0)
        {
            return 0.0;
        }
        if (x >= 1.0)
        {
            return 1.0;
        }
        double logPrefix = amgf(a + b) - amgf(a) - amgf(b) + a * Math.Log(x) + b * Math.Log(1.0 - x);
        if (x < (a + 1.0) / (a + b + 2.0))
        {
            return Math.Exp(logPrefix) * BetaContinuedFraction(x, a, b) / a;
        }
        return 1.0 - Math.Exp(logPrefix) * BetaContinuedFraction(1.0 - x, b, a) / b;
    }

    private static double BetaContinuedFraction(double x, double a, double b)
    {
        double qab = a + b;
        double qap = a + 1.0;
        double qam = a - 1.0;
        double c = 1.0;
        double d = 1.0 - qab * x / qap;
        if (Math.Abs(d) < Tiny)
        {
            d = Tiny;
        }
        d = 1.0 / d;
        double h = d;
        for (int m = 1; m < MaxIterations; m++)
        {
            int m2 = 2 * m;
            double aa = m * (b - m) * x / ((qam + m2) * (a + m2));
            d = 1.0 + aa * d;
            if (Math.Abs(d) < Tiny)
            {
                d = Tiny;
            }
            c = 1.0 + aa / c;
            if (Math.Abs(c) < Tiny)
            {
                c = Tiny;
            }
            d = 1.0 / d;
            h *= d * c;
            aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
            d = 1.0 + aa * d;
            if (Math.Abs(d) < Tiny)
            {
                d = Tiny;
            }
            c = 1.0 + aa / c;
            if (Math.Abs(c) < Tiny)
            {
                c = Tiny;
            }
            d = 1.0 / d;
            double delta = d * c;
            h *= delta;
            if (Math.Abs(delta - 1.0) < Epsilon)
            {
                break;
            }
        }
        return h;
    }

    // Inverse of the regularized incomplete beta: the x in [0, 1] with I_x(a, b) = probability, by bisection.
    internal static double amgo(double probability, double a, double b)
    {
        if (probability <= 0.0)
        {
            return 0.0;
        }
        if (probability >= 1.0)
        {
            return 1.0;
        }
        double low = 0.0;
        double high = 1.0;
        double mid = 0.5;
        for (int i = 0; i < 200; i++)
        {
            mid = (low + high) / 2.0;
            if (amgn(mid, a, b) < probability)
            {
                low = mid;
            }
            else
            {
                high = mid;
            }
            if (high - low < Epsilon)
            {
                break;
            }
        }
        return mid;
    }

    // The beta function B(a, b).
    internal static double amgo(double a, double b)
    {
        return Math.Exp(amgf(a) + amgf(b) - amgf(a + b));
    }

    // The binomial coefficient C(n, k).
    internal static double amgo(int n, int k)
    {
        if (k < 0 || k > n)
        {
            return 0.0;
        }
        return Math.Round(Math.Exp(amgf(n + 1.0) - amgf(k + 1.0) - amgf(n - k + 1.0)));
    }

    // Inverse of the gamma distribution with shape alpha and scale beta: the x with P(alpha, x / beta) = probability.
    internal static double amgj(double probability, double alpha, double beta)
    {
        if (probability <= 0.0)
        {
            return 0.0;
        }
        double low = 0.0;
        double high = Math.Max(1.0, alpha);
        while (amgp(alpha, high) < probability && high < 1E+300)
        {
            high *= 2.0;
        }
        double mid = high;
        for (int i = 0; i < 400; i++)
        {
            mid = (low + high) / 2.0;
            if (amgp(alpha, mid) < probability)
            {
                low = mid;
            }
            else
            {
                high = mid;
            }
            if (high - low <= Epsilon * Math.Max(1.0, mid))
            {
                break;
            }
        }
        return mid * beta;
    }
}
