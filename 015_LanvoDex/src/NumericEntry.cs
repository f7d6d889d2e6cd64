/// <summary>
/// Pairs a double Value with a BoundingBox Target through public fields.
/// </summary>
internal class NumericEntry
{
    public double Value;
    public BoundingBox Target;
}
