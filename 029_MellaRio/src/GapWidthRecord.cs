using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// A record that specifies the gap width of the drop bars.
/// </summary>
[RecordType(TBIFFRecord.ChartDropBar)]
[CLSCompliant(false)]
internal class GapWidthRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    private const int c_Size = 2;
    #endregion

    #region Fields
    [FieldLayout(0, 2)]
    private ushort m_gapWidth;
    #endregion

    #region Properties
    /// <summary>
    /// Width of the gap between the bars and the drop bars in percent of the space provided for a single category.
    /// </summary>
    public ushort GapWidth
    {
        get { return m_gapWidth; }
        set
        {
            if (value < 0 || value > 500)
                throw new ArgumentOutOfRangeException("GapWidth", "Width should be between 0 and 500.");

            if (value != m_gapWidth)
                m_gapWidth = value;
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="GapWidthRecord"/> class.
    /// </summary>
    public GapWidthRecord() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="GapWidthRecord"/> class.
    /// </summary>
    /// <param name="arrData">The arr data.</param>
    public GapWidthRecord(Stream arrData, out int iRecordSize) : base(arrData, out iRecordSize) { }

    /// <summary>
    /// The record will occupy iSize bytes.
    /// </summary>
    /// <param name="iStreamPos">Stream position to put this record at.</param>
    public GapWidthRecord(int iStreamPos) : base(iStreamPos) {}
    #endregion

    #region Methods
    /// <summary>
    /// Parses record structure.
    /// </summary>
    /// <param name="arrData">Byte array to pull data from.</param>
    /// <param name="iOffset">Ofset to start pulling data from.</param>
    /// <param name="iLength">Length of the record.</param>
    public override void ParseStructure(DataProvider arrData, int iOffset, int iLength, ExcelVersion version)
    {
        m_gapWidth = arrData.ReadUInt16(iOffset);
    }

    /// <summary>
    /// Fills the internal record data structures.
    /// </summary>
    /// <param name="arrData">Record's internal data array.</param>
    /// <param name="iOffset">Current position in the internal data array.</param>
    public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
    {
        arrData.WriteUInt16(iOffset, m_gapWidth);
        m_iLength = c_Size;
    }

    /// <summary>
    /// Get the size for the store for specific Excel Version
    /// </summary>
    /// <param name="version">The version</param>
    /// <returns>The size</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return c_Size;
    }
    #endregion
}
