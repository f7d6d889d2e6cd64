/// <summary>
/// Pairs an integer index with a double value as public mutable fields.
/// </summary>
internal class Position3
{
    public int index;
    public double value;
}
