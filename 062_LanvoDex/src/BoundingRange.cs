/// <summary>
/// Holds a minimum, a maximum and an offset whose default long.MinValue marks it as unset.
/// </summary>
internal class BoundingRange
{
    public double Minimum;
    public double Maximum;
    public long Offset = long.MinValue;
}
