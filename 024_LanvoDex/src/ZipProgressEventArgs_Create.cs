/*
 * Builds progress arguments for the stages of adding entries to an archive: started, after each
 * added entry, and completed. Each factory fixes the event type through the private constructor.
 * Only the after-entry stage also records the entry and a count.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipProgressEventArgs_Create : ZipProgressEventArgs
{
    internal ZipProgressEventArgs_Create() { }


    private ZipProgressEventArgs_Create(String archiveName, ZipProgressEventType flavor)
        : base(archiveName, flavor) { }


    internal static ZipProgressEventArgs_Create CreateAfterAddEntry(String archiveName, ZipArchiveEntry entry,
                                                                    Int32 entriesAdded)
    {
        var args = new ZipProgressEventArgs_Create(archiveName,
                                                   ZipProgressEventType.Adding_AfterAddEntry);
        // Here EntriesTotal holds the running count of entries added so far, as passed by the
        // caller.
        args.EntriesTotal = entriesAdded;
        args.CurrentEntry = entry;
        return args;
    }


    internal static ZipProgressEventArgs_Create CreateAddStarted(String archiveName)
    {
        var args = new ZipProgressEventArgs_Create(archiveName,
                                                   ZipProgressEventType.Adding_Started);
        return args;
    }


    internal static ZipProgressEventArgs_Create CreateAddCompleted(String archiveName)
    {
        var args = new ZipProgressEventArgs_Create(archiveName,
                                                   ZipProgressEventType.Adding_Completed);
        return args;
    }
}
