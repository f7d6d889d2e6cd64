/*
 * Math function whose Scale returns its input unchanged, so 2.5 gives 2.5.
 */
#pragma warning disable 1591


internal class IdentityFunction : MathFunction
{
    public double Scale(double value)
    {
        return value;
    }
}
