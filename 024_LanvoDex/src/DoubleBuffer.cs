/// <summary>
/// Holds a reference to an array of doubles. The two Values methods read and replace that reference
/// without copying the array.
/// </summary>
internal class DoubleBuffer
{
    private double[] values;

    [System.Runtime.CompilerServices.SpecialName]
    public double[] Values()
    {
        return values;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Values(double[] value)
    {
        values = value;
    }
}
