/*
 * Fixed 16-byte record holding four signed 32-bit coordinates: left, top, right and bottom.
 * ParseStructure reads them from consecutive 4-byte slots in that order, and InfillInternalData
 * writes them in the same order, matching the FieldLayout offsets 0, 4, 8 and 12. Minimum, maximum
 * and store sizes all equal DEF_RECORD_SIZE.
 */
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal class BoundsRecord : BiffRecordRaw, IRecordStorage
{
    private const int DEF_RECORD_SIZE = 16;

    [FieldLayout(0, 4, true)]
    private int m_left;

    /// <summary>
    /// Declared second but stored at offset 8, so the byte order is left, top, right, bottom rather
    /// than the declaration order.
    /// </summary>
    [FieldLayout(8, 4, true)]
    private int m_right;

    [FieldLayout(4, 4, true)]
    private int m_top;

    [FieldLayout(12, 4, true)]
    private int m_bottom;

    public BoundsRecord() { }
    public BoundsRecord(Stream iStream, out int iRecordSize)
        : base(iStream, out iRecordSize)
    { }
    public BoundsRecord(int iBufferSize)
        : base(iBufferSize)
    { }

    public override int MinimumRecordSize => GetMinimumSize();
    public int GetMinimumSize()
    {
        return DEF_RECORD_SIZE;
    }

    public override int MaximumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return DEF_RECORD_SIZE;
    }

    public int GetLeft()
    {
        return m_left;
    }

    public void SetLeft(int value)
    {
        m_left = value;
    }

    public int GetRight()
    {
        return m_right;
    }

    public void SetRight(int value)
    {
        m_right = value;
    }

    public int GetTop()
    {
        return m_top;
    }

    public void SetTop(int value)
    {
        m_top = value;
    }

    public int GetBottom()
    {
        return m_bottom;
    }

    public void SetBottom(int value)
    {
        m_bottom = value;
    }

    #region Overrides

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return DEF_RECORD_SIZE;
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        // The length is set to 16 before writing, so it matches the four 4-byte values written
        // after it.
        m_iLength = GetStoreSize(iVersion);

        iDataProvider.WriteInt32(iOffset, m_left);
        iOffset += 4;
        iDataProvider.WriteInt32(iOffset, m_top);
        iOffset += 4;
        iDataProvider.WriteInt32(iOffset, m_right);
        iOffset += 4;
        iDataProvider.WriteInt32(iOffset, m_bottom);
    }

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinuePosition, ExcelVersion iVersion)
    {
        // Reads 16 bytes starting at iOffset, with no length check here and no use of
        // iContinuePosition.
        m_left = iDataProvider.ReadInt32(iOffset);
        iOffset += 4;
        m_top = iDataProvider.ReadInt32(iOffset);
        iOffset += 4;
        m_right = iDataProvider.ReadInt32(iOffset);
        iOffset += 4;
        m_bottom = iDataProvider.ReadInt32(iOffset);
    }

    #endregion
}
