/*
 * Stores a 4-byte row position followed by a table of unsigned 16-bit cell offsets. ParseStructure
 * reads the position, checks that the record length is even, and derives the number of table
 * entries from the record length. InfillInternalData writes the position and then each entry.
 * Because GetStoreSize is 4 plus 2 per entry, the array set through SetCellOffsets fixes the
 * written size.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represent a stream offsets of the record blocks
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.DBCell)]
internal class DbCellRecord : BiffRecordRaw
{

    #region Consts
    private const int DEF_FIXED_SIZE              = 4;
    private const int DEF_OFFSET_SIZE             = 2;

    #endregion

    [FieldLayout(0, 4, false)]
    private int m_RowPosition;
    #region Public Members

    public int GetRowOffset()
    {
        return m_RowPosition;
    }

    public void SetRowOffset(int value)
    {
        m_RowPosition = value;
    }

    public ushort[] GetCellOffsets()
    {
        return m_DBCellOffset;
    }

    public void SetCellOffsets(ushort[] value)
    {
        m_DBCellOffset = value;
    }

    /// <summary>
    /// Four bytes cover the row position alone, which corresponds to an empty offset table.
    /// </summary>
    public int GetMinimumSize()
    {
        return 4;
    }

    #endregion // End of Public Members

    /// <summary>
    /// Starts with one zero entry, so a new record stores 6 bytes (4 + 1 × 2) until SetCellOffsets
    /// replaces the array.
    /// </summary>
    private ushort[] m_DBCellOffset = new ushort[1];

    #region IConstructors

    public DbCellRecord()
    {
    }

    public DbCellRecord(Stream iStream, out int iRecordSize)
        : base(iStream, out iRecordSize)
    {
    }

    public DbCellRecord(int iBufferSize)
        : base(iBufferSize)
    {
    }

    #endregion // End of Constructors

    #region Overrides

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinuePosition, ExcelVersion iVersion)
    {
        m_RowPosition = iDataProvider.ReadInt32(iOffset);
        iOffset += 4;
        CheckContinueRecordSize();

        // Entry count comes from the record length: m_iLength 10 gives (10 − 4) / 2 = 3 entries
        // read at iOffset + 4, + 6 and + 8; a length of 4 gives an empty table.
        int iArrLength = (m_iLength - 4) / 2;

        m_DBCellOffset = new ushort[iArrLength];

        for (int i = 0; i < iArrLength; i++)
        {
            m_DBCellOffset[i] = iDataProvider.ReadUInt16(iOffset);

            iOffset += 2;
        }
    }

    /// <summary>
    /// Write data of record in biff format in data provider
    /// </summary>
    /// <param name="iDataProvider">Data provider</param>
    /// <param name="iOffset">Offset from which data will be written</param>
    /// <param name="iVersion">Excel version</param>
    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        int iArrLength = m_DBCellOffset.Length;
        // The length is taken from the current table before writing, so it matches the bytes that
        // follow.
        m_iLength = GetStoreSize(iVersion);

        iDataProvider.WriteInt32(iOffset, m_RowPosition);

        iOffset += 4;

        for (int i = 0; i < iArrLength; i++)
        {
            iDataProvider.WriteUInt16(iOffset, m_DBCellOffset[i]);

            iOffset += 2;
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Check, that the offset table has even length
    /// </summary>
    private void CheckContinueRecordSize()
    {
        // (Length − 2) % 2 has the same parity as Length, so any odd length throws, e.g. 11 fails
        // while 12 passes.
        if ((Length - 2) % 2 != 0)
            throw new RecordFormatException("Length of DBCell offset table isn't even.");
    }
    #endregion

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        // For example, 3 entries give 4 + 3 × 2 = 10 bytes.
        return (4 + (m_DBCellOffset.Length * 2));
    }
}
