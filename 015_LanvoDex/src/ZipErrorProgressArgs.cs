/*
 * Error event arguments for a failed save. CreateSavingError sets the Error_Saving type, archive
 * name, entry and exception, and FileName reads the name from that entry, so it needs a non-null
 * entry.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipErrorProgressArgs : ZipProgressArgs
{
    private Exception FException;

    private ZipErrorProgressArgs()
    {
    }

    public Exception Error()
    {
        return this.FException;
    }

    public string FileName()
    {
        return this.Entry().FileName();
    }

    internal static ZipErrorProgressArgs CreateSavingError(string archiveName,
        StreamCopier2 entry, Exception exception)
    {
        var a = new ZipErrorProgressArgs();
        a.SetEventType(ZipProgressEventType.Error_Saving);
        a.SetArchiveName(archiveName);
        a.SetEntry(entry);
        a.FException = exception;
        return a;
    }
}
