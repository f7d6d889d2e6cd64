/*
 * Holds a row and a column index and writes them to a DataProvider as two 16-bit values followed
 * by eight zero bytes, the 12 bytes GetDataSize reports.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Row and column position stored in a record
/// </summary>
class PositionPair
{
    #region Fields
    [FieldLayout(0, 2)]
    private ushort m_usRow;
    [FieldLayout(2, 2)]
    private ushort m_usColumn;
    #endregion

    #region Properties

    public ushort GetRowIndex()
    {
        return m_usRow;
    }

    public void SetRowIndex(ushort value)
    {
        m_usRow = value;
    }

    public ushort GetColumnIndex()
    {
        return m_usColumn;
    }

    public void SetColumnIndex(ushort value)
    {
        m_usColumn = value;
    }

    #endregion

    #region Methods

    #region Save
    public void WriteRecord(DataProvider provider, int pos, ExcelVersion version)
    {
        provider.WriteUInt16(pos, GetRowIndex());
        pos += 2;
        provider.WriteUInt16(pos, GetColumnIndex());
        pos += 2;
        // Fills bytes 4 to 11 after pos with zeros; the version argument does not change this
        // layout.
        provider.WriteInt64(pos, 0L);
    }
    #endregion

    public int GetDataSize()
    {
        return 12; // 2 * 2 + 8
    }

    #endregion
}
