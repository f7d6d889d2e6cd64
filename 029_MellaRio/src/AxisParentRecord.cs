/*
 * Holds a fixed 18-byte chart record: an unsigned 16-bit group number, then four signed 32-bit
 * values for left, top, width and height. ParseStructure reads the fields from a DataProvider in
 * layout order, and InfillInternalData writes them back in that same order. The FieldLayout
 * offsets and both methods must therefore change together. The properties only get and set the
 * backing fields, with no checks or recalculation.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Parser;

/// <summary>
/// AxisParent record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxisParent)]
internal class AxisParentRecord : BiffRecordRaw, IRecordStorage
{
    #region Consts

    /// <summary>
    /// Sum of the field widths: 2 bytes for the group number plus four 4-byte values, 2 + 4 × 4 =
    /// 18. GetStoreSize returns this for every version.
    /// </summary>
    private const int DEFAULT_SIZE = 18;

    #endregion

    #region Fields

    /// <summary>
    /// Offsets 0, 2, 6, 10 and 14 here must match the sequential reads and writes in ParseStructure
    /// and InfillInternalData.
    /// </summary>
    [FieldLayout(0, 2)]
    private UInt16 m_cgroup;               // Number of axis group

    [FieldLayout(2, 4, true)]
    private Int32 m_iLeftPos;          // Distance from left to plot area

    [FieldLayout(6, 4, true)]
    private Int32 m_iTopPos;           // Distance from top to plot area

    [FieldLayout(10, 4, true)]
    private Int32 m_iWidth;            // Distance from left to right border

    [FieldLayout(14, 4, true)]
    private Int32 m_iHeight;           //distance from top to bottom

    #endregion


    #region Properties

    public UInt16 Index
    {
        get { return m_cgroup; }
        set
        {
            if (m_cgroup != value)
            {
                m_cgroup = value;
            }
        }
    }

    public Int32 Left
    {
        get { return m_iLeftPos; }
        set
        {
            if (m_iLeftPos != value)
            {
                m_iLeftPos = value;
            }
        }
    }

    public Int32 Top
    {
        get { return m_iTopPos; }
        set
        {
            if (m_iTopPos != value)
            {
                m_iTopPos = value;
            }
        }
    }

    public Int32 Width
    {
        get { return m_iWidth; }
        set
        {
            if (m_iWidth != value)
            {
                m_iWidth = value;
            }
        }
    }

    public Int32 Height
    {
        get { return m_iHeight; }
        set
        {
            if (m_iHeight != value)
            {
                m_iHeight = value;
            }
        }
    }

    #endregion


    #region Constructors

    public AxisParentRecord()
    {
    }

    public AxisParentRecord(System.IO.Stream data, out int iOffset)
        : base(data, out iOffset)
    {
    }

    public AxisParentRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads the five values in sequence from iOffset, advancing 2 bytes and then 4 bytes for each
    /// value; iLength and version are not used.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_cgroup = provider.ReadUInt16(iOffset);
        iOffset += 2;
        m_iLeftPos = provider.ReadInt32(iOffset);
        iOffset += 4;
        m_iTopPos = provider.ReadInt32(iOffset);
        iOffset += 4;
        m_iWidth = provider.ReadInt32(iOffset);
        iOffset += 4;
        m_iHeight = provider.ReadInt32(iOffset);
        iOffset += 4;
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // The record length is set to the fixed 18 before any field is written, so the caller must
        // provide 18 bytes of space starting at iOffset.
        m_iLength = GetStoreSize(version);

        provider.WriteUInt16(iOffset, m_cgroup);
        iOffset += 2;
        provider.WriteInt32(iOffset, m_iLeftPos);
        iOffset += 4;
        provider.WriteInt32(iOffset, m_iTopPos);
        iOffset += 4;
        provider.WriteInt32(iOffset, m_iWidth);
        iOffset += 4;
        provider.WriteInt32(iOffset, m_iHeight);
        iOffset += 4;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return DEFAULT_SIZE;
    }

    #endregion
}
