/*
 * Returns the Euclidean length of its three arguments; for example, (3, 4, 12) gives 13.
 */
using System;

internal class MagnitudeFunction : TernaryFunction
{
  public double Evaluate(double A_0, double A_1, double A_2)
  {
    return Math.Sqrt(A_0 * A_0 + A_1 * A_1 + A_2 * A_2);
  }
}
