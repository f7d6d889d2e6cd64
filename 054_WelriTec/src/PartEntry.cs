internal class PartEntry
{
    internal CompatibilityLevel level;

    internal byte[] data = ByteArrayUtil.Empty;

    internal PartEntry()
    {
    }

    internal PartEntry(CompatibilityLevel level, byte[] data)
    {
        this.level = level;
        this.data = data;
    }
}
