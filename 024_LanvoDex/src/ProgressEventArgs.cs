/*
 * Carries progress and error details for zip operations as event arguments. ZipProgressEventArgs
 * holds the archive name, current entry, operation type, percent and byte counts, plus a cancel
 * flag that a handler can raise. ZipErrorEventArgs adds the exception and can only be built
 * through its Create factory.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

class ZipProgressEventArgs : EventArgs
{
    private bool _IsCancelled;
    private int _PercentComplete;
    private ZipEntry _HandlingEntry;

    private ZipProgressEventType _CurrentOperation;
    private string _ArchiveName;
    private long _Transfered;
    private long _TotalBytesToTransfer;

    internal ZipProgressEventArgs()
    {
    }

    /// <summary>
    /// Sets only the archive name and operation type, and the entry, percent and byte counts keep
    /// their defaults until assigned.
    /// </summary>
    internal ZipProgressEventArgs(string archiveName, ZipProgressEventType type)
    {
        this._ArchiveName = archiveName;
        this._CurrentOperation = type;
    }

    public int PercentComplete
    {
        get { return _PercentComplete; }
        set { _PercentComplete = value; }
    }

    public ZipEntry Entry
    {
        get { return _HandlingEntry; }
        set { _HandlingEntry = value; }
    }

    public bool IsCancelled
    {
        get { return _IsCancelled; }
        // Cancellation latches: once set to true it stays true, so setting true and then false
        // still reads true.
        set { _IsCancelled = _IsCancelled || value; }
    }

    public ZipProgressEventType EventType
    {
        get { return _CurrentOperation; }
        set { _CurrentOperation = value; }
    }
    public string FileName
    {
        get { return _ArchiveName; }
        set { _ArchiveName = value; }
    }

    public long BytesProcessed
    {
        get { return _Transfered; }
        set { _Transfered = value; }
    }

    public long TotalBytes
    {
        get { return _TotalBytesToTransfer; }
        set { _TotalBytesToTransfer = value; }
    }
}

internal class ZipErrorEventArgs : ZipProgressEventArgs
{
    private Exception _exception;

    /// <summary>
    /// Private, so instances come only from Create.
    /// </summary>
    private ZipErrorEventArgs()
    {

    }

    public Exception Exception
    {
        get { return _exception; }
    }

    public string EntryDescription
    {
        get
        {
            return Entry.atod();
        }
    }

    internal static ZipErrorEventArgs Create(string archiveName, ZipEntry entry, Exception exception)
    {
        var zsef = new ZipErrorEventArgs();
        // Each error instance reports Error_Saving as its event type, because Create sets it
        // unconditionally.
        zsef.EventType = ZipProgressEventType.Error_Saving;
        zsef.FileName = archiveName;
        zsef.Entry = entry;
        zsef._exception = exception;
        return zsef;
    }
}
