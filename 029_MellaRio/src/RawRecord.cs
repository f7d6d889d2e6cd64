using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Biff Unknown record.
/// </summary>
[RecordType(TBIFFRecord.Unknown)]
[CLSCompliant(false)]
internal class RawRecord : BiffRecordBase3, ICloneable
{
    #region Static Fields
    /// <summary>
    /// Empty record singleton.
    /// </summary>
    private static RawRecord EMPTY;

    #endregion

    #region Fields
    /// <summary>
    /// Copy of the payload taken by SnapshotRawData; kept apart from drx so later edits to drx do
    /// not change it, and deep-copied by Clone.
    /// </summary>
    private byte[] record;
    #endregion

    #region Constructors
    static RawRecord()
    {
        EMPTY = new RawRecord();
    }

    public RawRecord()
    {
    }

    /// <summary>
    /// Unlike the BinaryReader overload, header and payload reading here is left to the base
    /// constructor.
    /// </summary>
    public RawRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public RawRecord(BinaryReader reader, out int itemSize)
    {
        // Record header is a 16-bit code followed by a 16-bit length, then exactly that many
        // payload bytes.
        m_iCode = reader.ReadInt16();
        m_iLength = reader.ReadInt16();
        drx = new byte[m_iLength];
        // Read is repeated until the data is filled or the stream ends.
        int read = 0;
        while (read < m_iLength)
        {
            int n = reader.BaseStream.Read(drx, read, m_iLength - read);
            if (n <= 0)
                break;
            read += n;
        }
        itemSize = m_iLength;
    }

    public RawRecord(int iReserve)
        : base(iReserve)
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns the empty record singleton.
    /// </summary>
    public static BiffRecordRaw DefaultRecord()
    {
        // Every caller gets this one shared instance, so changing its code, length or data affects
        // all of them.
        return EMPTY;
    }

    public override bool __n4e07408562bedb8b60ce05c1()
    {
        return true;
    }

    /// <summary>
    /// Gets record code.
    /// </summary>
    public int GetRecordCode()
    {
        return RecordCode;
    }

    /// <summary>
    /// Sets record code.
    /// </summary>
    public void SetRecordCode(int value)
    {
        m_iCode = value;
    }

    /// <summary>
    /// Gets record length.
    /// </summary>
    public int GetDataLength()
    {
        return m_iLength;
    }

    /// <summary>
    /// Sets record length.
    /// </summary>
    public void SetDataLength(int value)
    {
        m_iLength = value;
    }

    public override void SnapshotRawData()
    {
        // Throws if drx is null, so call only after the payload has been read.
        record = new byte[this.drx.Length];
        drx.CopyTo(record, 0);
    }
    #endregion

    #region IBiffStorage

    public override void ApplyVersion(ExcelVersion Version)
    {
    }

    /// <summary>
    /// Calculates record size at excel97 format according parsed data. 
    /// Note: Stream pointer is not overwritten.
    /// </summary>
    /// <returns>Size of current record</returns>
    public override int GetSizeForVersion(ExcelVersion Version)
    {
        // Unknown records are written back unchanged, so the stored length is the size for every
        // version.
        return m_iLength;
    }

    #endregion

    #region ICloneable Members
    /// <summary>
    /// Clones this record.
    /// </summary>
    /// <returns>New instance of the same record.</returns>
    public object Clone()
    {
        // The base clone is shallow; the snapshot array is copied separately so the clone and the
        // original do not share it.
        RawRecord res = (RawRecord)base.Clone();
        if (record != null)
        {
            res.record = ArrayCloner.qxt(this.record);
        }
        return res;
    }
    #endregion
}
