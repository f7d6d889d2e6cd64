/*
 * Stores six float coefficients, M11 through M32, and formats them as one string in field order
 * with a separator between values.
 */
using LanvoDex.Actions;

internal struct AffineMatrix
{
    public float M11;
    public float M12;
    public float M21;
    public float M22;
    public float M31;
    public float M32;

    public override string ToString()
    {
        string separator = PdfNamedAction.b("", 17);
        return string.Concat(new object[] { this.M11, separator, this.M12, separator, this.M21, separator, this.M22, separator, this.M31, separator, this.M32 });
    }
}
