/*
 * Read-progress event arguments with a factory for each reading stage: start, before and after
 * each entry, archive bytes read, and completion. BeforeReadEntry and AfterReadEntry carry the
 * entry count passed in, and AfterReadEntry and ArchiveBytesRead also carry the entry.
 * ArchiveBytesRead adds bytes read against the total, such as 300 of 1200.
 */
using LanvoDex.General.Paper.Base.Zip;

internal class ZipReadProgressArgs : ZipProgressArgs
{
    internal ZipReadProgressArgs()
    {
    }

    /// <summary>
    /// This constructor is private, so other classes create these objects through the factories or
    /// the empty constructor.
    /// </summary>
    private ZipReadProgressArgs(string archiveName, ZipProgressEventType eventType)
        :base(archiveName, eventType)
    {
    }

    internal static ZipReadProgressArgs BeforeReadEntry(string archiveName, int entriesTotal)
    {
        var a = new ZipReadProgressArgs(archiveName, ZipProgressEventType.Reading_BeforeReadEntry);
        a.SetEntriesProcessed(entriesTotal);
        return a;
    }

    internal static ZipReadProgressArgs AfterReadEntry(string archiveName, StreamCopier2 entry, int entriesTotal)
    {
        var a = new ZipReadProgressArgs(archiveName, ZipProgressEventType.Reading_AfterReadEntry);
        a.SetEntriesProcessed(entriesTotal);
        a.SetEntry(entry);
        return a;
    }

    internal static ZipReadProgressArgs ReadStarted(string archiveName)
    {
        var a = new ZipReadProgressArgs(archiveName, ZipProgressEventType.Reading_Started);
        return a;
    }

    internal static ZipReadProgressArgs ArchiveBytesRead(string archiveName, StreamCopier2 entry,
        long bytesRead, long totalBytes)
    {
        var a = new ZipReadProgressArgs(archiveName, ZipProgressEventType.Reading_ArchiveBytesRead);
        a.SetEntry(entry);
        a.SetBytesProcessed(bytesRead);
        a.SetTotalBytes(totalBytes);
        return a;
    }

    internal static ZipReadProgressArgs ReadCompleted(string archiveName)
    {
        var a = new ZipReadProgressArgs(archiveName, ZipProgressEventType.Reading_Completed);
        return a;
    }
}
