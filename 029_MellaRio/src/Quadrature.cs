using System;

/// <summary>
/// The class created for Numeric integration.
/// </summary>
internal abstract  class Quadrature
{
    /// <summary>
    /// Get the function result.
    /// </summary>
    /// <param name="x">The x value.</param>
    /// <returns></returns>
    public abstract  double EvaluateFunction(double x) ;

    public Quadrature()
    {
    }

    /// <summary>
    /// Trapezoid Rule method.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="precision">The precision.</param>
    /// <returns></returns>
    public double IntegrateSimpson(double x0, double xn, double precision)
    {

        double fx0 = EvaluateFunction(x0);
        double fxn = EvaluateFunction(xn);
        int N = 1;
        double h = xn - x0;
        double s1 = h * (fx0 + fxn) / 2;
        double Error = precision + 1;
        double s2 = 0;

        // The loop ends only when successive sums agree within precision; a non-positive precision
        // or a function whose sums never settle keeps it running.
        while (Error >= precision)
        {
            s2 = 0;
            for (int k = 0; k <= N - 1; k++)
            {
                double t = x0 + (k + 0.5) * h;
                s2 += EvaluateFunction(t);
            }

            // The new sum averages the old one with the midpoint sum, so every earlier evaluation
            // is kept and each pass doubles the point count.
            s2 = (s1 + h * s2) / 2;
            Error = Math.Abs(s1 - s2);
            s1 = s2;
            N += N;
            h /= 2;

        }
        return s2;
    }

    /// <summary>
    /// Simpson method.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="precision">The precision.</param>
    /// <returns></returns>
    public double IntegrateAdaptiveRichardson(double x0, double xn, double precision)
    {
        
        double fx0 = EvaluateFunction(x0);
        double fxn = EvaluateFunction(xn);

        double h = xn - x0;

        double m = (fx0 + fxn) * h / 2;
        double oldM = m;
        double Error = precision + 1;
        double s=0 ;
        double result = 0;
        int N = 1;

        while (Error >= precision)
        {
            s = 0;

            for (int k = 0; k <= N - 1; k++)
            {
                double t = x0 + (k + 0.5) * h;
                s += EvaluateFunction(t);
            }

            N *= 2;
            double newM = (m + h * s) / 2;
            // Combining two trapezoid sums with weights 4 and -1 over 3 cancels the h squared
            // error term, giving the Simpson value.
            result = (4 * newM - m) / 3;
            Error = Math.Abs(result - oldM);
            m = newM;
            oldM = result;
            h = h / 2;

        }

        return result;
    }

    /// <summary>
    /// Adaptive trapezoid method.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="minWidth">The smallest sub-interval width.</param>
    /// <param name="precision">The precision.</param>
    /// <returns></returns>
    public double IntegrateAdaptiveTrapezoid(double x0, double xn, double minWidth, double precision)
    {
        // A one-element array lets the recursive calls add into a shared total.
        double[] total = new double[2];
        double h = xn - x0;
        total[0] = 0d;
        double fx0 = EvaluateFunction(x0);
        double fxn = EvaluateFunction(xn);
        double estimate = h * (fx0 + fxn) / 2d;
        RefineTrapezoid(x0, xn, h, fx0, fxn, estimate, precision, minWidth, total);
        return total[0];
    }

    /// <summary>
    /// Splits the interval at its midpoint and compares the two half trapezoids with the whole; end
    /// values are passed down so each point is evaluated only once.
    /// </summary>
    private void RefineTrapezoid(double low, double high, double width, double fLow, double fHigh, double estimate, double precision, double minWidth, double[] total)
    {
        double mid = low + width / 2d;
        double fMid = EvaluateFunction(mid);
        double left = width * (fLow + fMid) / 4d;
        double right = width * (fMid + fHigh) / 4d;
        double Error = Math.Abs(estimate - (left + right));

        // The minimum width stops recursion on a function that never settles, at the cost of
        // accepting that piece unrefined.
        if (Error < precision || width / 2d < minWidth)
        {
            total[0] = total[0] + (left + right);
            return;
        }

        double half = width / 2d;
        // Each child gets the tolerance divided by 1.4, roughly the square root of two, so the two
        // halves together stay near the parent tolerance.
        double newPrecision = precision / 1.4;
        RefineTrapezoid(low, mid, half, fLow, fMid, left, newPrecision, minWidth, total);
        RefineTrapezoid(mid, high, half, fMid, fHigh, right, newPrecision, minWidth, total);
    }

    /// <summary>
    /// Adaptive Methods:Romberg´s method.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="precision">The precision.</param>
    /// <returns></returns>
    public double IntegrateRomberg(double x0, double xn, double precision)
    {
        double result = 0d;
        double[] M = new double[14];
        double h = xn - x0;
        M[0] = h * (EvaluateFunction(x0) + EvaluateFunction(xn)) / 2d;
        int L = 1;
        int N = 1;
        double Error = precision + 1d;

        // M holds fourteen entries, so at most thirteen levels are built; the loop can end with
        // the error still above precision.
        while (Error >= precision && L <= 13)
        {
            double s = 0d;
            for (int k = 0; k <= N - 1; k++)
            {
                double t = x0 + (k + 0.5) * h;
                s += EvaluateFunction(t);
            }

            s = (M[0] + h * s) / 2d;
            double coeff = 1d;
            // Each column divides by 4^j - 1, which removes the next even power of h from the
            // error; for j = 1 this is (4*s - old)/3.
            for (int j = 1; j <= L; j++)
            {
                coeff = 4d * coeff;
                result = (coeff * s - M[j - 1]) / (coeff - 1d);
                // The row is overwritten in place, so M[j - 1] must be read before it is replaced.
                M[j - 1] = s;
                s = result;
            }

            Error = Math.Abs(result - M[L - 1]);
            L++;
            M[L - 1] = result;
            N += N;
            h /= 2d;
        }

        return result;
    }

    /// <summary>
    /// Trapezoid sums extrapolated to a zero step by a continued fraction.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="precision">The precision.</param>
    /// <returns></returns>
    public double IntegrateWynnEpsilon(double x0, double xn, double precision)
    {
        double result = 0d;
        double[] XValues = new double[10];
        double[] HValues = new double[10];
        int p = 1;
        int N = 1;
        double h = xn - x0;
        XValues[0] = h;
        double s = h * (EvaluateFunction(x0) + EvaluateFunction(xn)) / 2d;
        double ll = s;
        HValues[0] = ll;
        double Error = 1d + precision;

        // At most nine passes, since the tables hold ten entries and p is incremented before use.
        while (Error >= precision && p <= 9)
        {
            double sum = 0d;
            for (int i = 0; i <= N - 1; i++)
            {
                double t = x0 + (i + 0.5) * h;
                sum += EvaluateFunction(t);
            }

            double ql = (s + h * sum) / 2d;
            p++;
            XValues[p - 1] = XValues[p - 2] / 2d;
            result = ql;
            bool degenerate = false;

            for (int j = 2; j <= p; j++)
            {
                // Each pass extends the inverse-difference table over the step sizes in XValues,
                // so entry j depends on entry j-1 of this pass.
                double diff = result - HValues[j - 2];
                // A difference too small to change 1.0 means successive estimates agree; the row
                // is marked with 1e35 instead of dividing by almost zero.
                if (Math.Abs(diff) + 1d == 1d)
                {
                    degenerate = true;
                    break;
                }
                result = (XValues[p - 1] - XValues[j - 2]) / diff;
            }

            HValues[p - 1] = degenerate ? 1e35 : result;

            result = HValues[p - 1];
            // The continued fraction is evaluated from the deepest stored entry back to the first;
            // the returned value is the zero-step estimate.
            for (int j = p; j >= 2; j--)
            {
                result = HValues[j - 2] - XValues[j - 2] / result;
            }

            Error = Math.Abs(result - ll);
            ll = result;
            s = ql;
            h /= 2d;
            N += N;
        }

        return result;
    }

    /// <summary>
    /// Integral of the function times sin and cos of frequency * x, built from end-point derivatives.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="frequency">The frequency.</param>
    /// <param name="termCount">The number of derivative terms.</param>
    /// <param name="lowerDerivatives">The derivatives at x = A.</param>
    /// <param name="upperDerivatives">The derivatives at x = B.</param>
    /// <param name="result">Receives the sine part and the cosine part.</param>
    /// <returns>The sine part.</returns>
    public double IntegrateOscillatory(double x0, double xn, int frequency, int termCount, double[] lowerDerivatives, double[] upperDerivatives, double[] result)
    {
        double sinA = Math.Sin(frequency * x0);
        double sinB = Math.Sin(frequency * xn);
        double cosA = Math.Cos(frequency * x0);
        double cosB = Math.Cos(frequency * xn);
        double[] lowerSine = new double[] { sinA, cosA, -sinA, -cosA };
        double[] upperSine = new double[] { sinB, cosB, -sinB, -cosB };
        double[] lowerCosine = new double[] { cosA, -sinA, -cosA, sinA };
        double[] upperCosine = new double[] { cosB, -sinB, -cosB, sinB };
        result[0] = 0d;
        result[1] = 0d;
        double divisor = 1d;

        for (int k = 0; k <= termCount - 1; k++)
        {
            // Derivative signs repeat every four terms, so phase selects the matching sine or
            // cosine factor.
            int phase = k;
            while (phase >= 4)
            {
                phase -= 4;
            }

            // The k-th term is divided by frequency to the power k + 1; zero frequency divides by
            // zero.
            divisor *= frequency;
            result[0] = result[0] + (upperDerivatives[k] * upperSine[phase] - lowerDerivatives[k] * lowerSine[phase]) / (1d * divisor);
            result[1] = result[1] + (upperDerivatives[k] * upperCosine[phase] - lowerDerivatives[k] * lowerCosine[phase]) / (1d * divisor);
        }

        // The cosine part flips sign at the end to match the integral of cos(frequency * x) times
        // the function.
        result[1] = -result[1];
        return result[0];
    }

    /// <summary>
    /// Composite five-point Gauss-Legendre method.
    /// </summary>
    /// <param name="x0">The x = A.</param>
    /// <param name="xn">The x = B.</param>
    /// <param name="precision">The precision.</param>
    public double IntegrateGaussLegendre(double x0, double xn, double precision)
    {
        int N = 1;
        double h = xn - x0;
        // A large starting value makes the first pass always continue.
        double Previous = 1e35;
        double Error = precision + 1d;
        double[] T3 = new double[] { -0.9061798459, -0.5384693101, 0d, 0.5384693101, 0.9061798459 };
        double[] T4 = new double[] { 0.2369268851, 0.4786286705, 0.5688888889, 0.4786286705, 0.2369268851 };
        double s = 0d;
        // A piece width below a thousandth of the range stops refinement, which bounds the work
        // even if precision is never reached.
        double Precision = Math.Abs(0.001 * h);

        // N grows by one each pass, not by doubling, so earlier evaluations are not reused.
        while (Error >= precision && Math.Abs(h) > Precision)
        {
            s = 0;
            for (int i = 1; i <= N; i++)
            {
                double T11, T12;
                T11 = x0 + (i - 1d)*h;
                T12 = x0 + (i) * h;
                double sum = 0d;
                for (int j = 0; j <= 4; j++)
                {
                    // Maps each node from [-1, 1] onto the piece [T11, T12].
                    double t = ((T12 - T11) * T3[j] + (T12 + T11)) / 2d;

                    sum += EvaluateFunction(t) * T4[j];
                }
                s += sum;
            }

            s = s * h / 2;
            // Relative change is used; the added 1 keeps the test usable when the integral is near
            // zero.
            Error = Math.Abs(s - Previous) / (1d + Math.Abs(s));
            Previous = s;
            N++;
            h = (xn - x0) / N;
        }

        return s;
    }

    /// <summary>
    /// Five-point Gauss-Laguerre rule on [0, infinity).
    /// </summary>
    public double IntegrateGaussLaguerre()
    {
        int l;
        double x;
        double[] T2 = new double[]{0.2635599,1.4134029, 3.596426, 7.0858099, 12.6408 };
        double[] T3 = new double[]{ 0.6790941054 , 1.638487956 , 2.769426772 , 4.315944 , 7.10489623};
        double s = 0d;

        // The weights already absorb the exp(-x) factor, so the supplied function must be the
        // whole integrand, not the part without the weight.
        for (l = 0; l <=4; l++)
        {
            x = T2[l];
            s += T3[l] * EvaluateFunction(x);
        }
        return s;
    }

    /// <summary>
    /// Five-point Gauss-Hermite rule on (-infinity, infinity).
    /// </summary>
    public double IntegrateGaussHermite()
    {
        int l;
        double x;
        double[] T2 = new double[] { -2.020182, -0.9585719, 0d, 0.9585719, 2.020182 };
        double[] T3 = new double[] { 1.181469599, 0.9865791417, 0.9453089237, 0.9865791417, 1.181469599 };
        double s = 0d;

        // As with the Laguerre rule, the weights include the exp(x squared) correction, so the
        // full integrand is evaluated at the nodes.
        for (l = 0; l <= 4; l++)
        {
            x = T2[l];
            s += T3[l] * EvaluateFunction(x);
        }
        return s;
    }

}
