/// <summary>
/// Drops the fractional part of a double, rounding toward zero, so -2.7 becomes -2.
/// </summary>
internal class NumericUtil
{
    public static double Truncate(double value)
    {
        return System.Math.Truncate(value);
    }
    public NumericUtil()
    {
    }
}
