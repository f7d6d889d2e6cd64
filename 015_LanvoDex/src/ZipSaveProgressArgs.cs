/*
 * Save-progress event arguments in which SaveStarted and SaveCompleted mark the ends of a save.
 * SaveEntryBytesRead reports one entry's progress, storing the count passed as bytesWritten as
 * BytesProcessed alongside TotalBytes.
 */
using LanvoDex.General.Paper.Base.Zip;

internal class ZipSaveProgressArgs : ZipProgressArgs
{
    private readonly int FEntriesSaved;

    internal ZipSaveProgressArgs()
    {
    }

    internal ZipSaveProgressArgs(string archiveName, ZipProgressEventType eventType)
        :base(archiveName, eventType)
    {
    }

    public int EntriesSaved()
    {
        return this.FEntriesSaved;
    }

    /// <summary>
    /// Each call returns a new instance, so a cancel flag set on one report doesn't carry over to
    /// the next.
    /// </summary>
    internal static ZipSaveProgressArgs SaveEntryBytesRead(string archiveName, StreamCopier2 entry,
        long bytesWritten, long totalBytes)
    {
        var a = new ZipSaveProgressArgs(archiveName, ZipProgressEventType.Saving_EntryBytesRead);
        a.SetArchiveName(archiveName);
        a.SetEntry(entry);
        a.SetBytesProcessed(bytesWritten);
        a.SetTotalBytes(totalBytes);
        return a;
    }

    internal static ZipSaveProgressArgs SaveStarted(string archiveName)
    {
        var a = new ZipSaveProgressArgs(archiveName, ZipProgressEventType.Saving_Started);
        return a;
    }

    internal static ZipSaveProgressArgs SaveCompleted(string archiveName)
    {
        var a = new ZipSaveProgressArgs(archiveName, ZipProgressEventType.Saving_Completed);
        return a;
    }
}
