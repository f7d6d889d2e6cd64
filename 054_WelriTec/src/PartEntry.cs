/// <summary>
/// Pairs a compatibility level with a byte payload; data starts as ByteArrayUtil.EmptyBytes when
/// the parameterless constructor is used.
/// </summary>
internal class PartEntry
{
    internal CompatibilityLevel level;

    internal byte[] data = ByteArrayUtil.EmptyBytes;

    internal PartEntry()
    {
    }

    internal PartEntry(CompatibilityLevel level, byte[] data)
    {
        this.level = level;
        this.data = data;
    }
}
