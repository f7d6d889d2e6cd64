/*
 * Returns the second argument when the first is strictly greater than zero and the third
 * otherwise, so both zero and NaN select the third.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;


internal class SelectIfPositiveFunction : TernaryFunction
{
    public double Evaluate(double x, double ifPositive, double otherwise)
    {
        if (x > 0.0)
        {
            return ifPositive;
        }
        return otherwise;
    }
}
