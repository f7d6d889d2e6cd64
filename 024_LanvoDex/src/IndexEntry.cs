/// <summary>
/// SourceFile that also keeps an int offset, returned widened to long by GetOffset.
/// </summary>
internal class IndexEntry : SourceFile
{
    private int offset;

    public IndexEntry(int offset, string fileName, StreamSource source, long length)
        : base(fileName, source, length)
    {
        this.offset = offset;
    }

    public long GetOffset()
    {
        return this.offset;
    }
}
