/*
 * Builds progress arguments for each stage of reading an archive: started, before and after each
 * entry, archive bytes read, and completed. Each factory fixes the event type and fills in only
 * the values that stage concerns. The other values stay at their defaults.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipReadProgressEventArgs : ZipProgressEventArgs
{
    internal ZipReadProgressEventArgs() { }

    private ZipReadProgressEventArgs(String archiveName, ZipProgressEventType flavor)
        : base(archiveName, flavor) { }


    internal static ZipReadProgressEventArgs CreateBeforeReadEntry(String archiveName, Int32 entriesToRead)
    {
        var args = new ZipReadProgressEventArgs(archiveName, ZipProgressEventType.Reading_BeforeReadEntry);
        // Before reading, EntriesTotal holds the number of entries to read.
        args.EntriesTotal = entriesToRead;
        return args;
    }


    internal static ZipReadProgressEventArgs CreateAfterReadEntry(String archiveName, ZipArchiveEntry entry,
                                                                  Int32 entriesRead)
    {
        var args = new ZipReadProgressEventArgs(archiveName, ZipProgressEventType.Reading_AfterReadEntry);
        // After an entry, EntriesTotal holds how many entries have been read so far, so its
        // meaning depends on EventType.
        args.EntriesTotal = entriesRead;
        args.CurrentEntry = entry;
        return args;
    }


    internal static ZipReadProgressEventArgs CreateReadStarted(String archiveName)
    {
        var args = new ZipReadProgressEventArgs(archiveName, ZipProgressEventType.Reading_Started);
        return args;
    }


    internal static ZipReadProgressEventArgs CreateArchiveBytesRead(String archiveName, ZipArchiveEntry entry,
                                                                    long bytesRead, long totalBytes)
    {
        var args = new ZipReadProgressEventArgs(archiveName, ZipProgressEventType.Reading_ArchiveBytesRead);
        args.CurrentEntry = entry;
        // With 512 bytes read of 2048, a listener can show a quarter of the archive bytes done.
        args.BytesTransferred = bytesRead;
        args.TotalBytesToTransfer = totalBytes;
        return args;
    }


    internal static ZipReadProgressEventArgs CreateReadCompleted(String archiveName)
    {
        var args = new ZipReadProgressEventArgs(archiveName, ZipProgressEventType.Reading_Completed);
        return args;
    }
}
