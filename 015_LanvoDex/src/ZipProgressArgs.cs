/*
 * Base event arguments shared by the add, read, extract, save and error progress classes. They
 * hold an event type, archive name, current entry, entry count, byte progress and a cancel flag.
 * The subclasses' factory methods fill these through setters, and handlers read them back.
 */
using System;
using LanvoDex.General.Paper.Base.Zip;

internal class ZipProgressArgs : EventArgs
{
    private bool FCancel;
    private int FEntriesTotal;
    private StreamCopier2 FCurrentEntry;
    private ZipProgressEventType FEventType;
    private string FArchiveName;
    private long FBytesTransferred;
    private long FTotalBytesToTransfer;

    internal ZipProgressArgs()
    {
    }

    internal ZipProgressArgs(string archiveName, ZipProgressEventType eventType)
    {
        this.SetArchiveName(archiveName);
        this.SetEventType(eventType);
    }

    public int EntriesProcessed()
    {
        // The count is kept in the field named for the total but exposed as the number of entries
        // processed.
        return this.FEntriesTotal;
    }

    public void SetEntriesProcessed(int value)
    {
        this.FEntriesTotal = value;
    }

    public StreamCopier2 Entry()
    {
        return this.FCurrentEntry;
    }

    public void SetEntry(StreamCopier2 value)
    {
        this.FCurrentEntry = value;
    }

    public bool CancelRequested()
    {
        return this.FCancel;
    }

    public void SetCancelRequested(bool value)
    {
        // The flag is ORed in, so once any handler sets it to true, a later call with false can't
        // clear it.
        this.FCancel = this.FCancel | value;
    }

    public ZipProgressEventType EventType()
    {
        return this.FEventType;
    }

    public void SetEventType(ZipProgressEventType value)
    {
        this.FEventType = value;
    }

    public string ArchiveName()
    {
        return this.FArchiveName;
    }

    public void SetArchiveName(string value)
    {
        this.FArchiveName = value;
    }

    public long BytesProcessed()
    {
        return this.FBytesTransferred;
    }

    public void SetBytesProcessed(long value)
    {
        this.FBytesTransferred = value;
    }

    public long TotalBytes()
    {
        return this.FTotalBytesToTransfer;
    }

    public void SetTotalBytes(long value)
    {
        this.FTotalBytesToTransfer = value;
    }
}
