/// <summary>
/// Identity scale conversion that returns every input unchanged.
/// </summary>
internal class ValueIdentity : IScaleConverter
{
    public double Convert(double value)
    {
        return value;
    }
}
