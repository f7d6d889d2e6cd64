/// <summary>
/// A FileEntry with no name and an integer priority, which is exposed as a long without any loss in
/// conversion.
/// </summary>
internal class PrioritizedFileEntry : FileEntry
{
    private int priority;

    public long Priority
    {
        get { return priority; }
    }

    public PrioritizedFileEntry(int priority, string extension, ContentSource2 source, long size) : base(extension, source, size)
    {
        this.priority = priority;
    }
}
