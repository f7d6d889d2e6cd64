/// <summary>
/// Pairs an integer index with a double-precision weight.
/// </summary>
internal class IndexedWeight
{
    // Fields
    public int Index;
    public double Weight;
}
