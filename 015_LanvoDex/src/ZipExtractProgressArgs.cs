/*
 * Extract-progress event arguments, built by factory methods with one per extraction event type.
 * The per-entry events (before, would-overwrite, after) record the entry and its target path,
 * while the before-all and after-all events record only the path. EntryBytesWritten records the
 * entry with bytes written and the total, so a handler can compute a fraction, for example 512 of
 * 2048 for one quarter.
 */
using LanvoDex.General.Paper.Base.Zip;

internal class ZipExtractProgressArgs : ZipProgressArgs
{
    private readonly int FEntriesSkipped;
    private string FExtractLocation;

    internal ZipExtractProgressArgs(string archiveName, ZipProgressEventType eventType)
        :base(archiveName, eventType)
    {
    }

    internal ZipExtractProgressArgs()
    {
    }

    public int EntriesSkipped()
    {
        return this.FEntriesSkipped;
    }

    public string ExtractLocation()
    {
        return this.FExtractLocation;
    }

    internal static ZipExtractProgressArgs BeforeExtractEntry(string archiveName, StreamCopier2 entry, string path)
    {
        var a = new ZipExtractProgressArgs(archiveName, ZipProgressEventType.Extracting_BeforeExtractEntry);
        a.SetEntry(entry);
        // The extract location is set directly on the private field because the base class has no
        // setter for it.
        a.FExtractLocation = path;
        return a;
    }

    internal static ZipExtractProgressArgs ExtractWouldOverwrite(string archiveName, StreamCopier2 entry,
        string path)
    {
        // This carries the same fields as the before and after events; only the event type tells
        // them apart.
        var a = new ZipExtractProgressArgs(archiveName, ZipProgressEventType.Extracting_ExtractEntryWouldOverwrite);
        a.SetEntry(entry);
        a.FExtractLocation = path;
        return a;
    }

    internal static ZipExtractProgressArgs AfterExtractEntry(string archiveName, StreamCopier2 entry, string path)
    {
        var a = new ZipExtractProgressArgs(archiveName, ZipProgressEventType.Extracting_AfterExtractEntry);
        a.SetEntry(entry);
        a.FExtractLocation = path;
        return a;
    }

    internal static ZipExtractProgressArgs BeforeExtractAll(string archiveName, string path)
    {
        var a = new ZipExtractProgressArgs(archiveName, ZipProgressEventType.Extracting_BeforeExtractAll);
        a.FExtractLocation = path;
        return a;
    }

    internal static ZipExtractProgressArgs AfterExtractAll(string archiveName, string path)
    {
        var a = new ZipExtractProgressArgs(archiveName, ZipProgressEventType.Extracting_AfterExtractAll);
        a.FExtractLocation = path;
        return a;
    }

    internal static ZipExtractProgressArgs EntryBytesWritten(string archiveName, StreamCopier2 entry,
        long bytesWritten, long totalBytes)
    {
        var a = new ZipExtractProgressArgs(archiveName, ZipProgressEventType.Extracting_EntryBytesWritten);
        a.SetArchiveName(archiveName);
        a.SetEntry(entry);
        a.SetBytesProcessed(bytesWritten);
        a.SetTotalBytes(totalBytes);
        return a;
    }
}
