/// <summary>
/// Base for one-dimensional root and fixed-point solvers that call virtual Evaluate hooks, which
/// return zero or do nothing unless a subclass overrides them. CollectCrossings and
/// CollectCrossingsCoarse step across an interval, bracket sign changes and bisect them, and
/// TryFillSamples runs the coarse scan and then refines each hit with Secant. TrySecantStep uses
/// EvaluateWithDerivative for Newton-style updates, while TryBisect, TrySteffensen and
/// TryRationalRoot use Evaluate(double). The solvers keep no state between calls and take their
/// starting points or intervals as arguments.
/// </summary>
abstract class NumericalMethodBase
{
    public NumericalMethodBase()
    {
    }

    internal double Resolution;

    /// <summary>
    /// A subclass supplies the function the solvers work on; with this default every point
    /// evaluates to zero and so passes any positive tolerance as a root.
    /// </summary>
    protected virtual double Evaluate(double x)
    {
        return 0d;
    }

    protected virtual double Evaluate(double[] x)
    {
        return 0d;
    }

    /// <summary>
    /// An override must write the function value into result[0] and its derivative into result[1],
    /// since TrySecantStep reads both slots.
    /// </summary>
    protected virtual void EvaluateWithDerivative(double x, double[] result)
    {
    }

    protected virtual double Evaluate(double x, double y)
    {
        return 0d;
    }

    protected virtual double Evaluate(double[] x, double[] y)
    {
        return 0d;
    }

    protected virtual void Transform(double[] input, double[] output)
    {
    }

    /// <summary>
    /// Scans from start to end in steps of step, writes up to maxCount crossing locations into
    /// results and returns how many it found, so results needs at least maxCount slots.
    /// </summary>
    public int CollectCrossings(int maxCount, double[] results, double start, double end, double step, double tolerance)
    {
        int count = 0;
        double x = start;
        double fx = Evaluate(x);
        // The half-step slack keeps the last grid point despite rounding: with start 0, end 1 and
        // step 0.25, an x of 1.0000000001 still passes against the bound 1.125.
        while (x <= end + step / 2d && count != maxCount)
        {
            // A point already within tolerance of zero is recorded and the scan resumes half a
            // step later, so that root is not reported again from the next grid point.
            if (System.Math.Abs(fx) < tolerance)
            {
                count++;
                results[count - 1] = x;
                x += step / 2d;
                fx = Evaluate(x);
                continue;
            }
            double next = x + step;
            double fNext = Evaluate(next);
            if (System.Math.Abs(fNext) < tolerance)
            {
                count++;
                results[count - 1] = next;
                x = next + step / 2d;
                fx = Evaluate(x);
                continue;
            }
            // Matching signs at both ends mean no bracketed crossing in this step, so the window
            // slides forward.
            if (fx * fNext > 0d)
            {
                fx = fNext;
                x = next;
                continue;
            }
            bool found = false;
            // Bisection keeps fx and fNext of opposite sign, halving the bracket until it is
            // narrower than tolerance or a midpoint is itself within tolerance, and the scan then
            // resumes half a step beyond the bracket end or the midpoint.
            while (!found)
            {
                if (System.Math.Abs(next - x) < tolerance)
                {
                    count++;
                    results[count - 1] = (next + x) / 2d;
                    x = next + step / 2d;
                    fx = Evaluate(x);
                    found = true;
                    continue;
                }
                double middle = (next + x) / 2d;
                double fMiddle = Evaluate(middle);
                if (System.Math.Abs(fMiddle) < tolerance)
                {
                    results[count] = middle;
                    count++;
                    x = middle + step / 2d;
                    fx = Evaluate(x);
                    found = true;
                }
                else if (fx * fMiddle < 0d)
                {
                    next = middle;
                    fNext = fMiddle;
                }
                else
                {
                    x = middle;
                    fx = fMiddle;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Newton iteration where values[0] is f and values[1] its derivative at the current point; it
    /// runs while either the step size or the residual |f| is at least tolerance, for at most
    /// maxIterations steps, and always returns true.
    /// </summary>
    public bool TrySecantStep(ref double value, int maxIterations, double tolerance)
    {
        double next = 0d;
        double[] values = new double[2];
        int remaining = maxIterations;
        double current = value;
        EvaluateWithDerivative(current, values);
        double change = tolerance + 1d;
        while (change >= tolerance && remaining != 0)
        {
            // A zero derivative is replaced by double.MaxValue, so the division gives a negligible
            // step instead of an infinite one.
            if (values[1] == 0d)
            {
                values[1] = System.Math.Abs(double.MinValue);
            }
            next = current - values[0] / values[1];
            // Iterates are kept positive: a step landing at or below zero restarts from 0.1.
            if (next <= 0d)
            {
                next = 0.1;
            }
            EvaluateWithDerivative(next, values);
            change = System.Math.Abs(next - current);
            double residual = System.Math.Abs(values[0]);
            // change is the larger of step and residual; a step of 1e-9 with |f| = 1e-4 and
            // tolerance 1e-6 keeps iterating.
            if (residual > change)
            {
                change = residual;
            }
            current = next;
            remaining--;
        }
        value = next;
        return true;
    }

    /// <summary>
    /// Finds where Evaluate crosses target, treating it as decreasing in x, since a value above
    /// target moves low up. The first two loops slide [low, high] right or left by its original
    /// width until it brackets target, clamping low at zero, and the third halves the bracket. All
    /// three loops share one budget of 300 iterations, and false means the budget ran out.
    /// </summary>
    public bool TryBisect(ref double value, double target, double low, double high)
    {
        double width = high - low;
        double precision = 1e-11;
        int maxIterations = 300;
        int iterations = 0;
        while (Evaluate(low) > target && Evaluate(high) > target && iterations < maxIterations)
        {
            low = high;
            high += width;
            iterations++;
        }
        while (Evaluate(low) < target && Evaluate(high) < target && iterations < maxIterations)
        {
            high = low;
            low -= width;
            iterations++;
            if (low < 0d)
            {
                low = 0d;
            }
        }
        // Stops once the bracket is narrower than width times 1e-11; with width 1 that takes 37
        // halvings, since 2^-37 is about 7.3e-12.
        while (System.Math.Abs(low - high) > width * precision && iterations < maxIterations)
        {
            value = (low + high) / 2d;
            if (Evaluate(value) > target)
            {
                low = value;
            }
            else
            {
                high = value;
            }
            iterations++;
        }
        return iterations != maxIterations;
    }

    /// <summary>
    /// Fixed-point iteration on Evaluate sped up by Aitken's delta-squared formula, where first =
    /// g(x) and second = g(first) give the extrapolated next point. It converges when two
    /// successive images differ by less than tolerance and returns the second of them; otherwise it
    /// stops after maxIterations with the last extrapolation and false.
    /// </summary>
    public bool TrySteffensen(ref double value, int maxIterations, double tolerance)
    {
        int iterations = 0;
        double current = value;
        bool converged = false;
        while (!converged && iterations != maxIterations)
        {
            iterations++;
            double first = Evaluate(current);
            double second = Evaluate(first);
            if (System.Math.Abs(first - second) < tolerance)
            {
                current = second;
                converged = true;
            }
            else
            {
                current = second - (second - first) * (second - first) / (second - 2d * first + current);
            }
        }
        value = current;
        return converged;
    }

    /// <summary>
    /// Root search by inverse rational interpolation: x is treated as a function of the sampled
    /// values, and a Thiele-style continued fraction is evaluated at value zero. Each of up to ten
    /// rounds samples estimate, estimate + 0.1 and estimate + 0.2, then feeds each new extrapolated
    /// root back in as the next sample, up to eight points per round, and the next round restarts
    /// from the last extrapolation.
    /// </summary>
    public bool TryRationalRoot(ref double value, double tolerance)
    {
        int rounds = 0;
        bool converged = false;
        double[] nodes = new double[10];
        double[] values = new double[10];
        int remaining = 10;
        double huge = 1e+35;
        double estimate = value;
        double current = 0d;
        while (remaining != 0)
        {
            remaining--;
            int index = 0;
            rounds = remaining;
            while (index <= 7)
            {
                double x;
                if (index > 2)
                {
                    x = current;
                }
                else
                {
                    x = estimate + 0.1 * index;
                }
                values[index] = Evaluate(x);
                current = x;
                if (index == 0)
                {
                    nodes[0] = x;
                }
                else
                {
                    bool degenerate = false;
                    int k = 0;
                    while (!degenerate && k <= index - 1)
                    {
                        // Builds the inverse differences of the new point against each earlier
                        // sample, leaving nodes[k] as the k-th difference at sample k; a
                        // difference too small to change 1 when added marks the point degenerate.
                        if (System.Math.Abs(current - nodes[k]) + 1d != 1d)
                        {
                            current = (values[index] - values[k]) / (current - nodes[k]);
                        }
                        else
                        {
                            degenerate = true;
                        }
                        k++;
                    }
                    nodes[index] = current;
                    if (degenerate)
                    {
                        // A degenerate entry of 1e35 makes its continued-fraction term divide out
                        // to nearly zero.
                        nodes[index] = huge;
                    }
                    current = 0d;
                    // Evaluates the fraction from the innermost term outward at function value
                    // zero, then adds nodes[0], the first sample, to get the next root estimate.
                    for (k = index - 1; k >= 0; k--)
                    {
                        if (System.Math.Abs(nodes[k + 1] + current) + 1d != 1d)
                        {
                            current = -values[k] / (nodes[k + 1] + current);
                        }
                        else
                        {
                            current = huge;
                        }
                    }
                    current += nodes[0];
                }
                // Ends every round once a sample's |f| is below tolerance; value then receives
                // current, which is the sample itself at the first point of a round and otherwise
                // the estimate extrapolated after adding that sample.
                if (!(System.Math.Abs(values[index]) >= tolerance))
                {
                    index = 10;
                    remaining = 0;
                    converged = true;
                }
                else
                {
                    index++;
                }
            }
            estimate = current;
        }
        value = current;
        return converged;
    }

    /// <summary>
    /// Secant iteration from previous and current. Equal points make the update 0/0, which is NaN,
    /// so both early exits return previous. It returns current once the step is below tolerance and
    /// returns fallback after maxIterations without convergence.
    /// </summary>
    public double Secant(double fallback, double previous, double current, int maxIterations, double tolerance)
    {
        for (int i = 0; i < maxIterations; i++)
        {
            double next = current - Evaluate(current) * (current - previous) / (Evaluate(current) - Evaluate(previous));
            if (double.IsNaN(next))
            {
                return previous;
            }
            if (current == previous)
            {
                return previous;
            }
            if (System.Math.Abs(next - current) < tolerance)
            {
                return current;
            }
            previous = current;
            current = next;
        }
        return fallback;
    }

    /// <summary>
    /// The scan is the same as CollectCrossings, except that bisection stops once the bracket is
    /// narrower than 2 in absolute units rather than tolerance, so each result places a crossing
    /// only to within about one unit.
    /// </summary>
    public int CollectCrossingsCoarse(int maxCount, double[] results, double start, double end, double step, double tolerance)
    {
        int count = 0;
        double x = start;
        double fx = Evaluate(x);
        while (x <= end + step / 2d && count != maxCount)
        {
            if (System.Math.Abs(fx) < tolerance)
            {
                count++;
                results[count - 1] = x;
                x += step / 2d;
                fx = Evaluate(x);
                continue;
            }
            double next = x + step;
            double fNext = Evaluate(next);
            if (System.Math.Abs(fNext) < tolerance)
            {
                count++;
                results[count - 1] = next;
                x = next + step / 2d;
                fx = Evaluate(x);
                continue;
            }
            if (fx * fNext > 0d)
            {
                fx = fNext;
                x = next;
                continue;
            }
            bool found = false;
            while (!found)
            {
                if (System.Math.Abs(next - x) < 2d)
                {
                    count++;
                    results[count - 1] = (next + x) / 2d;
                    x = next + step / 2d;
                    fx = Evaluate(x);
                    found = true;
                    continue;
                }
                double middle = (next + x) / 2d;
                double fMiddle = Evaluate(middle);
                if (System.Math.Abs(fMiddle) < tolerance)
                {
                    results[count] = middle;
                    count++;
                    x = middle + step / 2d;
                    fx = Evaluate(x);
                    found = true;
                }
                else if (fx * fMiddle < 0d)
                {
                    next = middle;
                    fNext = fMiddle;
                }
                else
                {
                    x = middle;
                    fx = fMiddle;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Finds crossings with the coarse scan using a near-zero tolerance, so hits come mainly from
    /// sign changes, and returns false only when it finds none. It then refines each of the first
    /// maxCount entries with Secant, started from the ends of a ±0.5 window clamped to [start,
    /// end]; a refinement that does not converge keeps the coarse value as its fallback.
    /// </summary>
    public bool TryFillSamples(int maxCount, double[] results, double start, double end, double step, double tolerance)
    {
        if (CollectCrossingsCoarse(maxCount, results, start, end, step, 1e-20) == 0)
        {
            return false;
        }
        for (int i = 0; i < maxCount; i++)
        {
            double low = results[i] - 0.5;
            double high = results[i] + 0.5;
            if (low < start)
            {
                low = start;
            }
            if (high > end)
            {
                high = end;
            }
            results[i] = Secant(results[i], low, high, 100, tolerance);
        }
        return true;
    }
}
