using System;

/// <summary>
/// Writes data into a sequence of length-prefixed records.
/// </summary>
[System.CLSCompliant(false)]
internal class RecordStreamWriter : IDisposable
{
    #region Fields

    protected ContinuedRecordBase recordTable;

    // array data pointer
    protected int position;

    // the length of the current record data
    int currentLength;

    // the total length of the written data
    int limit;

    // the maximal length of the current record data
    protected int maxRecordSize;

    // how many records have been begun
    int recordCount;

    // the length of the additional length field,
    // exactly how many bytes to be added in the record length field
    int extraLength;

    #endregion
    #region Members

    EventHandler flushed;
    int lengthOffset = -1;
    MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Continue;
    int lastRecordStart = -1;
    #endregion
    #region Events

    /// <summary>
    /// Raised by `BeginRecord` method before a new record is written.
    /// </summary>
    public event EventHandler Flushed
    {
        add
        {
            EventHandler original;
            EventHandler combined;
            do
            {
                original = flushed;
                combined = (EventHandler)Delegate.Combine(original, value);
            } while (System.Threading.Interlocked.CompareExchange(ref flushed, combined, original) != original);
        }
        remove
        {

            EventHandler original;
            EventHandler combined;
            do
            {
                original = flushed;
                combined = (EventHandler)Delegate.Remove(original, value);
            } while (System.Threading.Interlocked.CompareExchange(ref flushed, combined, original) != original);
        }
    }

    #endregion
    #region Properties

    /// <summary>
    /// Gets how many bytes are left in the current record.
    /// </summary>
    public int BytesWritten
    {
        get
        {
            return maxRecordSize - currentLength;
        }
    }
    /// <summary>
    /// Gets or sets the total length of the written data.
    /// </summary>
    public int Limit
    {
        get
        {
            return limit;
        }
        set
        {
            limit = value;
        }
    }
    /// <summary>
    /// Gets or sets an array data pointer.
    /// </summary>
    public int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }
    /// <summary>
    /// Gets the data pointer corresponding to the current record.
    /// </summary>
    public int RecordLength
    {
        get
        {
            return (lengthOffset <= 0) ? position : (position - lengthOffset - extraLength);
        }
    }
    /// <summary>
    /// Gets the maximal length of the current record data.
    /// </summary>
    public int MaxRecordSize
    {
        get
        {
            return maxRecordSize;
        }
    }
    /// <summary>
    /// Gets the record type of the record table.
    /// </summary>
    public MellaRio.Core.Parser.Biff_Records.TBIFFRecord SourceRecordType
    {
        get
        {
            return recordTable.ContinueCode;
        }
    }
    /// <summary>
    /// Gets or sets the type of the records following the first one.
    /// </summary>
    public MellaRio.Core.Parser.Biff_Records.TBIFFRecord RecordType
    {
        get
        {
            return recordType;
        }
        set
        {
            recordType = value;
        }
    }

    #endregion

    #region Constructor and Destructor

    /// <summary>
    /// Construstor.
    /// </summary>
    /// <param name="parser">A working array.</param>
    /// <param name="additionalBytes">The length the record length field to add.</param>
    public RecordStreamWriter(ContinuedRecordBase parser, int additionalBytes)
    {
        if (parser == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        recordTable = parser;
        maxRecordSize = recordTable.MaximumRecordSize;
        extraLength = additionalBytes;
        currentLength = recordTable.Length;
        position = currentLength;
        limit = currentLength;
    }

    #endregion

    #region Access Methods
    /// <summary>
    /// Gets the capacity of a record without the additional length field.
    /// </summary>
    public virtual int ComputeCapacity
    {
        get
        {
            // Default value 8224
            return 8224 - extraLength;
        }
    }
    /// <summary>
    /// Gets pointer to the beginning of the first record.
    /// </summary>
    public int LastRecordStart
    {
        get
        {
            return lastRecordStart;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes a byte.
    /// </summary>
    /// <param name="data">Data to be written.</param>
    public void WriteByte(byte data)
    {
        if (CanFit(1))
        {
            EndRecord();
            BeginRecord();
        }
        recordTable.SetByte(position, data);
        Advance(1);
    }
    /// <summary>
    /// Writes bytes.
    /// </summary>
    /// <param name="data">Data to be written</param>
    /// <param name="startIndex">The index of the beginning element of the data.</param>
    /// <param name="length">How many elements in the array have to be written.</param>
    /// <returns>How many pages in the data were filled why writing.</returns>
    public virtual int Write(byte[] data, int startIndex, int length)
    {
        int iPagesCreated = 0;

        if (CanFit(length))
        {
            // Compute counters.
            int iOffset = startIndex + length;
            int iCurIdx = startIndex;

            while (iCurIdx < iOffset)
            {
                EndRecord();
                BeginRecord();
                ++iPagesCreated; // A new block is created!
                // Pulls a next array element in the record.
                int iWriteCount = (iOffset - iCurIdx >= maxRecordSize) ? maxRecordSize : (iOffset - iCurIdx);
                recordTable.SetBytes(position, data, iCurIdx, iWriteCount);
                Advance(iWriteCount);
                iCurIdx += maxRecordSize;
            }
        }
        else
        {
            recordTable.SetBytes(position, data, startIndex, length);
            Advance(length);
        }
        EndRecord();


        return iPagesCreated;
    }
    /// <summary>
    /// Writes integer of type ushort.
    /// </summary>
    /// <param name="data">Data to be written.</param>
    public void WriteUInt16(ushort data)
    {
        if (CanFit(2))
        {
            EndRecord();
            BeginRecord();
        }
        recordTable.SetUInt16(position, data);
        Advance(2);
    }
    /// <summary>
    /// Checks if the current record cannot hold an extra data, so that a new record is needed.
    /// </summary>
    /// <param name="length">The length of data to be written to a record.</param>
    /// <returns>A value specifying whether this parser needs a space for a new record.</returns>
    public bool CanFit(int length)
    {
        // Check the limitation in array capacity.
        return currentLength + length > maxRecordSize;
    }
    /// <summary>
    /// Create a new record with `record id` filled and the corresponding data pointer of this parser
    /// updated (moved by 4 bytes). A new record length unknown at the moment will be created with the value 0
    /// and will be updated when `EndRecord` is called.
    /// </summary>

    public void BeginRecord()
    {
        // Notify the holder that we go to the next record.
        // The procedure must be called BEFORE the data pointer
        // will be updated!
        if (flushed != null)
            flushed(this, EventArgs.Empty);

        // Remember where the first record begins.
        if (recordCount == 0)
            lastRecordStart = position;
        recordCount++;

        // write the next record type id
        MellaRio.Core.Parser.Biff_Records.TBIFFRecord type = (recordCount == 1) ? SourceRecordType : RecordType;

        recordTable.SegmentOffsets.Add(position);
        recordTable.SetUInt16(position, (ushort)type);
        position += 2;

        lengthOffset = position;
        currentLength = 0;
        // write the length of the next record data
        recordTable.SetUInt16(position, (ushort)currentLength);
        position += 2;

        limit += 4;
        maxRecordSize = ComputeCapacity;
    }

    /// <summary>
    /// Write the length of the last record at the right position.
    /// </summary>
    public void EndRecord()
    {
        if (lengthOffset >= 0)
            recordTable.SetUInt16(lengthOffset, (ushort)currentLength);
    }

    /// <summary>
    /// Calculates how much space is used and moves the record data pointer.
    /// </summary>
    /// <param name="length">How many bytes has been written.</param>
    protected void Advance(int length)
    {
        position += length;
        limit += length;
        currentLength += length;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Dispose the record.
    /// </summary>
    public void Dispose()
    {
        if (recordTable != null)
        {
            recordTable = null;
            GC.SuppressFinalize(this);
        }
    }

    #endregion
}
