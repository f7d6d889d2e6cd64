/*
 * Takes the square root of the absolute value, so -9 and 9 both give 3.
 */
using System;

internal class SquareRootFunction : ConverterBase
{
    public double Evaluate(double x)
    {
        return Math.Sqrt(Math.Abs(x));
    }
}
