/*
 * Represents a chart record of exactly 16 bytes holding four signed 32-bit values: left, top,
 * width and height, in that order. ParseStructure reads them from consecutive 4-byte slots, and
 * InfillInternalData writes them in the same order. The FieldLayout offsets and both methods must
 * therefore stay in step. Minimum, maximum and store sizes all come from FixedSize, so the
 * reported size is the same for every version.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Parser;

/// <summary>
/// ChartChart record.
/// </summary>
[RecordType(TBIFFRecord.ChartChart)]
[CLSCompliant(false)]
internal class ChartRecord2 : BiffRecordRaw, IRecordStorage
{
    #region Const
    /// <summary>
    /// Fixed size.
    /// </summary>
    public const int FixedSize = 16;

    #endregion

    #region Data structures
    /// <summary>
    /// Offsets 0, 4, 8 and 12 make up the 16 bytes of FixedSize: 4 × 4 = 16.
    /// </summary>
    [FieldLayout(0, 4, true)]
    private Int32 m_x;

    [FieldLayout(4, 4, true)]
    private Int32 m_y;

    [FieldLayout(8, 4, true)]
    private Int32 m_width;

    [FieldLayout(12, 4, true)]
    private Int32 m_height;
    #endregion

    #region Property

    public int Left
    {
        get { return m_x; }
        set
        {
            if (value != m_x)
            {
                m_x = value;
            }
        }
    }

    public int Top
    {
        get { return m_y; }
        set
        {
            if (value != m_y)
            {
                m_y = value;
            }
        }
    }

    public int Width
    {
        get { return m_width; }
        set
        {
            if (value != m_width)
            {
                m_width = value;
            }
        }
    }

    public int Height
    {
        get { return m_height; }
        set
        {
            if (value != m_height)
            {
                m_height = value;
            }
        }
    }

    /// <summary>
    /// Both bounds point at FixedSize, so the smallest and largest sizes are equal.
    /// </summary>
    public override int MinimumRecordSize => GetRecordSize;
    /// <summary>
    /// Occupied space.
    /// </summary>
    public int GetRecordSize
    {
        get { return FixedSize; }
    }

    public override int MaximumRecordSize => GetDataSize;
    /// <summary>
    /// Full size in bytes.
    /// </summary>
    public int GetDataSize
    {
        get { return FixedSize; }
    }

    #endregion

    #region Constructors

    public ChartRecord2()
    {
    }

    public ChartRecord2(System.IO.Stream data, out int iOffset)
        : base(data, out iOffset)
    {
    }

    public ChartRecord2(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads from iOffset without using iLength or version; the height is read 12 bytes past the
    /// start.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_x = provider.ReadInt32(iOffset);
        iOffset += 4;

        m_y = provider.ReadInt32(iOffset);
        iOffset += 4;

        m_width = provider.ReadInt32(iOffset);
        iOffset += 4;

        m_height = provider.ReadInt32(iOffset);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // Sets the record length to 16 before writing, so m_iLength does not depend on the values
        // written.
        m_iLength = GetStoreSize(version);

        provider.WriteInt32(iOffset, m_x);
        iOffset += 4;

        provider.WriteInt32(iOffset, m_y);
        iOffset += 4;

        provider.WriteInt32(iOffset, m_width);
        iOffset += 4;

        provider.WriteInt32(iOffset, m_height);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return FixedSize;
    }

    #endregion
}
