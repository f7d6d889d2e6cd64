/// <summary>
/// Wraps a byte array as a path source whose CreatePaths yields a single ByteData item over that
/// array.
/// </summary>
internal class BytePathSource : PathSource
{
    private readonly byte[] bytes;

    public BytePathSource(byte[] bytes)
    {
        this.bytes = bytes;
    }

    public byte[] Bytes
    {
        get { return bytes; }
    }

    internal override ContentItem2[] CreatePaths()
    {
        return new ContentItem2[] { new ByteData(bytes) };
    }
}
