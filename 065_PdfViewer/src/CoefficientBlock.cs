// ReSharper disable once CheckNamespace

/// <summary>
/// A block of 64 coefficients.
/// </summary>
internal class CoefficientBlock
{
    public short this[int i]
    {
        get
        { return this.Coefficients[i]; }
        set
        { this.Coefficients[i] = value; }
    }

    internal short[] Coefficients = new short[64];
}
