/*
 * Runs Newton's method on a function that subclasses supply through Value and Derivative. Solve
 * reports through status: 0 when a step is within tolerance, 2 when the slope is effectively zero,
 * and 1 when the iterations run out.
 */
using System;

internal abstract class NewtonRootSolver
{
    public abstract double Value(double x);

    public abstract double Derivative(double x);

    public double Solve(double initialGuess, double tolerance, int maxIterations, out int status)
    {
        status = 1;
        double x = initialGuess;
        for (int iteration = 0; iteration < maxIterations; iteration++)
        {
            double previous = x;
            double slope = Derivative(previous);
            // double.Epsilon is the smallest positive double, so only a zero or subnormal slope
            // stops the loop early.
            if (Math.Abs(slope) < double.Epsilon)
            {
                status = 2;
                return x;
            }
            x = previous - Value(previous) / slope;
            if (Math.Abs(x - previous) <= tolerance)
            {
                status = 0;
                return x;
            }
        }
        // Also reached when maxIterations is zero or negative, returning initialGuess with status
        // 1.
        return x;
    }
}
