/// <summary>
/// Holds four public long values that stay zero until a caller assigns them.
/// </summary>
internal class MetricRange
{
    public long ValueA;
    public long ValueB;
    public long ValueC;
    public long ValueD;
    public MetricRange()
    {
    }
}
