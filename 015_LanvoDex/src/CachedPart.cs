/// <summary>
/// Holds a part name, its metrics and its content bytes in readonly fields; the constructor sets
/// them once and each getter returns its field unchanged.
/// </summary>
internal class CachedPart
{
    private readonly byte[] content;

    private readonly TileMetrics metrics;

    private readonly string name;

    internal CachedPart(string partName, TileMetrics partMetrics, byte[] partContent)
    {
        name = partName;
        metrics = partMetrics;
        content = partContent;
    }

    internal string Name()
    {
        return name;
    }

    internal TileMetrics Owner()
    {
        return metrics;
    }

    internal byte[] Content()
    {
        return content;
    }
}
