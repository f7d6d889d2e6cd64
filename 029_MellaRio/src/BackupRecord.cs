/*
 * Stores one unsigned 16-bit value as a two-byte record. ParseStructure reads the value from the
 * start of the record data, and InfillInternalData writes it back and sets the record length to 2.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Backup record.
/// </summary>
[RecordType(TBIFFRecord.Backup)]
[CLSCompliant(false)]
internal class BackupRecord : BiffRecordRaw
{
    #region Data structures
    [FieldLayout(0, 2)]
    private UInt16 m_iBackup;
    #endregion

    #region Property
    public UInt16 Value
    {
        get { return m_iBackup; }
        set
        {
            m_iBackup = value;
        }
    }
    #endregion

    #region Auxiliary 
    /// <summary>
    /// Minimum and maximum sizes both resolve to 2, so the record body is exactly two bytes.
    /// </summary>
    public override int MinimumRecordSize => GetRecordSize;
    /// <summary>
    /// Occupied space.
    /// </summary>
    public int GetRecordSize
    {
        get
        {
            return 2;
        }
    }

    public override int MaximumRecordSize => GetDataSize;
    /// <summary>
    /// Full size in bytes
    /// </summary>
    public int GetDataSize
    {
        get
        {
            return 2;
        }
    }
    #endregion
    #region Constructors
    public BackupRecord()
    {
    }

    public BackupRecord(System.IO.Stream stream, out int offset)
        : base(stream, out offset)
    {
    }

    public BackupRecord(int length)
        : base(length)
    {
    }
    #endregion

    #region IOperate Members


    public override void ParseStructure(DataProvider provider, int thisOffset, int length
        , ExcelVersion version)
    {
        // Reads only the first two bytes; length and version are not used.
        m_iBackup = provider.ReadUInt16(thisOffset);
    }

    public override void InfillInternalData(DataProvider provider, int thisOffset
        , ExcelVersion version)
    {
        // The value goes at thisOffset, so the caller must supply two bytes of space there.
        provider.WriteUInt16(thisOffset, m_iBackup);

        //length of this record
        m_iLength = 2;
    }


    #endregion
}
