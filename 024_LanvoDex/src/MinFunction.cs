/// <summary>
/// Returns A_1 whenever A_0 is not less than A_1, including ties and any NaN.
/// </summary>
internal class MinFunction : IScalarFunction
{
    public double Min(double A_0, double A_1)
    {
        if (!(A_0 < A_1))
        {
            return A_1;
        }
        return A_0;
    }
}
