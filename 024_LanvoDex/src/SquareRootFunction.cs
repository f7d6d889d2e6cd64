/*
 * Evaluate takes the square root of the absolute value, so -9 gives 3.
 */
using System;

internal class SquareRootFunction : NumericFunction
{
    public double Evaluate(double value) {
        return Math.Sqrt(Math.Abs(value));
    }
}
