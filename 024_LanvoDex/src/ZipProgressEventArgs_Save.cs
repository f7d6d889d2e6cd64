/*
 * Describes a failure while saving one archive entry, carrying the archive name, the entry and the
 * caught exception.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipProgressEventArgs_Save : ZipProgressEventArgs
{
    private Exception _exceptionThrown;

    private ZipProgressEventArgs_Save()
    {
    }

    public Exception ExceptionThrown
    {
        get { return _exceptionThrown; }
    }

    public String CurrentEntryName
    {
        // Reads through CurrentEntry, so it relies on ErrorInSaving having been given an entry.
        get { return CurrentEntry.FileName; }
    }


    internal static ZipProgressEventArgs_Save ErrorInSaving(String archiveName, ZipArchiveEntry entry,
                                                            Exception exc)
    {
        var args = new ZipProgressEventArgs_Save();
        // Fields are set one by one because the private constructor passes nothing to the base.
        args.EventType = ZipProgressEventType.Error_Saving;
        args.ArchiveName = archiveName;;
        args.CurrentEntry = entry;
        args._exceptionThrown = exc;
        return args;
    }
}
