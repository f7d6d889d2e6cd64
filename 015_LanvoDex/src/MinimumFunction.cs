/// <summary>
/// Returns the smaller of two doubles; on ties or NaN, returns the second.
/// </summary>
internal class MinimumFunction : lj
{
    public double ᜀ(double A_0, double A_1)
    {
        if (A_0 < A_1)
        {
            return A_0;
        }
        return A_1;
    }
}
