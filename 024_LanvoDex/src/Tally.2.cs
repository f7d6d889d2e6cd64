/// <summary>
/// Wraps a single integer total.
/// </summary>
internal struct Tally
{
    public int Total;
}
