/*
 * Returns the square root of the magnitude, so a negative input gives a real result; for example,
 * -9 gives 3.
 */
using System;

internal class SqrtAbsFunction : IScaleConverter {
    public double Convert(double value) {
        return Math.Sqrt(Math.Abs(value));
    }
}
