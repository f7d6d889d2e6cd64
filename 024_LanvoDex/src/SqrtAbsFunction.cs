/*
 * Returns the square root of the absolute value of its input, so -4 and 4 both give 2.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


internal class SqrtAbsFunction : IEasing
{
    public double Evaluate(double x)
    {
        return Math.Sqrt(Math.Abs(x));
    }
}
