/*
 * Holds one typed binary record, its payload and at most one linked record, and writes them to a
 * stream. Write puts out the type and a two-byte length. Payloads over 8220 bytes are split into
 * pieces, and each extra piece gets its own header. The linked record is written last. TotalLength
 * adds the header, the size and the linked record's total. Store, Formats and Styles reach
 * workbook-wide data through the owning session's owner.
 */
using System;
using Spire.DataExport.Common;
using System.IO;
using System.Drawing;

using ResManager = Spire.DataExport.ResourceMgr.ResManager;

internal
class
BiffRecord
    : Spire.DataExport.XLS.DisposabledObject
{
    #region Fields (7)

    private bool
        flag;

    private EventHandler
        changed;

    private byte[]
        data;

    private ushort
        recordType;

    private ushort
        size;

    /// <summary>
    /// Holds at most one linked record, which is written right after this record's data; only
    /// AddContinuation sets it.
    /// </summary>
    private NameRecord
        continuation;

    private DataSourceSession
        owner;

    #endregion Fields

    #region Constructors (1)

    public
    BiffRecord(
        DataSourceSession
        owner,
        ushort
        recordType,
        ushort
        size,
        byte[]
        data
        )
    {
        this.owner = owner;
        this.recordType = recordType;
        this.size = size;
        this.data = data;
    }

    #endregion Constructors

    #region Methods (5)

    // Private Methods (1)

    private
    void
    OnChanged(
        Object
        sender,
        EventArgs
        e
        )
    {
        // A null argument throws before any handler runs; with no handler attached, nothing
        // happens.
        if (e == null)
            throw new ArgumentNullException(FormatsExport.Decode("Hs", 4));
        if (changed != null)
            changed(sender, e);
    }

    // Protected Methods (1)

    protected virtual
    unsafe
    int
    ComputeSize(
        )
    {
        // Uses the size field rather than the virtual Size, then adds the linked record's
        // TotalLength.
        int
        retValue = sizeof(RecordHeader) + size;
        if (continuation != null)
            retValue += Continuation.TotalLength;
        return retValue;
    }

    // Public Methods (3)

    public
    void
    AddContinuation(
        NameRecord
        record
        )
    {
        // Only one link is allowed; a second call throws instead of replacing the first.
        if (continuation != null)
            throw new 
            Exception(ResManager.GetResourceManager().GetString(FormatsExport.Decode("Kl", 2)));
        continuation = record;
    }


    public
    virtual
    void
    Write(
        Stream
        stream
        )
    {
        // A null stream writes nothing and raises no error.
        if (stream == null)
            return;
        byte[]
        bytes = BitConverter.GetBytes(recordType);
        stream.Write(bytes, 0, bytes.Length);
        int
        remaining = Size;
        int
        offset = 0;
        // Example: a Size of 20000 is written as pieces of 8220, 8220 and 3560 bytes, with the
        // last two each led by their own header.
        ushort
        chunk = remaining <= 8220 ? (ushort)remaining : (ushort)8220;
        bytes = BitConverter.GetBytes(chunk);
        stream.Write(bytes, 0, bytes.Length);
        // With a size of zero, only the type and a zero length are written, and the loop is
        // skipped.
        if (chunk > 0)
        {
            stream.Write(data, 0, (int)chunk);
            remaining -= chunk;
            offset += chunk;
            while (remaining > 0)
            {
                chunk = remaining <= 8220 ? (ushort)remaining : (ushort)8220;
                // Each extra piece is led by record type 60 and then its own length.
                bytes = BitConverter.GetBytes((ushort)60);
                stream.Write(bytes, 0, bytes.Length);
                bytes = BitConverter.GetBytes(chunk);
                stream.Write(bytes, 0, bytes.Length);
                stream.Write(data, offset, (int)chunk);
                remaining -= chunk;
                offset += chunk;
            }
        }
        if (continuation != null)
        {
            continuation.Write(stream);
        }
    }

    public
    virtual
    void
    Clear(
        )
    {
        // Zeroes only the first size bytes; the array length and the record type are unchanged.
        Array.Clear(data, 0, size);
    }

    #endregion Methods

    #region Properties (10)

    public
    DataSourceSession
    Owner
    {
        get
        {
            return owner;
        }
    }

    public
    RecordCollection3
    Store
    {
        get
        {
            // Goes through the session's own owner to reach the workbook; Formats and Styles take
            // the same path.
            var 
            workbook = Owner.Owner.Workbook;
            return workbook.Store;
        }
    }

    public
    SortedPageList
    Formats
    {
        get
        {
            var 
            workbook = Owner.Owner.Workbook;
            return workbook.Formats;
        }
    }

    public
    FormWriter
    Styles
    {
        get
        {
            var 
            workbook = Owner.Owner.Workbook;
            return workbook.Styles;
        }
    }

    public
    ushort
    RecordType
    {
        get
        {
            return recordType;
        }
    }

    public
    virtual
    int
    Size
    {
        get
        {
            return size;
        }
        set
        {
            // Values above 65535 wrap around, so 70000 is stored as 4464.
            size = (ushort)value;
        }
    }

    public
    byte[]
    Data
    {
        get
        {
            return data;
        }
    }

    public
    int
    TotalLength
    {
        get
        {
            return ComputeSize();
        }
    }

    public
    NameRecord
    Continuation
    {
        get
        {
            return continuation;
        }
    }

    public
    EventHandler
    Changed
    {
        get
        {
            return   this.changed;
        }
        set
        {
            changed =   value;
        }
    }

    #endregion Properties
}
