/*
 * Holds a fixed eight-byte chart record of four unsigned 16-bit words and copies it between fields
 * and a DataProvider buffer. ParseStructure reads the words at offsets 0, 2, 4 and 6 from the
 * given start. InfillInternalData writes them back at the same offsets and records a length of 8.
 * Values are kept as read, with no check of order or range.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Base of series cell addresses.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSbaseref)]
class ChartSeriesBaseReference : BiffRecordRaw, IRecordStorage
{

    public override int GetStoreSize(ExcelVersion version)
    {
        switch (version)
        {
            // Every ExcelVersion reaches the default branch, so the size is 8 for all versions,
            // equal to DEF_RECORD_SIZE.
            default: return 8;
        }
    }
    
    #region Constants
    public const int DEF_RECORD_SIZE = 8;
    #endregion

    #region Private Members
    [FieldLayout(0, 2)]
    private UInt16 iRow1;

    [FieldLayout(2, 2)]
    private UInt16 iRow2;

    [FieldLayout(4, 2)]
    private UInt16 iCol1;

    [FieldLayout(6, 2)]
    private UInt16 iCol2;

    #endregion

    #region Properties

    /// <summary>
    /// The four properties map in order to the words at offsets 0, 2, 4 and 6; for example,
    /// ThirdWord is the word at offset 4.
    /// </summary>
    public UInt16 FirstWord
    {
        get { return iRow1; }
        set { iRow1 = value; }
    }

    public UInt16 SecondWord
    {
        get { return iRow2; }
        set { iRow2 = value; }
    }

    public UInt16 ThirdWord
    {
        get { return iCol1; }
        set { iCol1 = value; }
    }

    public UInt16 FourthWord
    {
        get { return iCol2; }
        set { iCol2 = value; }
    }
    #endregion

    #region IRecord Members
    public override int MinimumRecordSize => RecordLength;
    /// <summary>
    /// Record length
    /// </summary>
    public int RecordLength
    {
        get { return DEF_RECORD_SIZE; }
    }

    public override int MaximumRecordSize => DataSize;
    public int DataSize
    {
        get { return DEF_RECORD_SIZE; }
    }
    #endregion

    #region BiffRecordRaw Block

    /// <summary>
    /// Constructor
    /// </summary>
    public ChartSeriesBaseReference() : base() { }
    /// <summary>
    /// Reads the record from a stream
    /// </summary>
    /// <param name="biffReader">Object reader</param>
    /// <param name="iLength">Length for read operations</param>
    public ChartSeriesBaseReference( System.IO.Stream biffReader, out int iLength )
        : base( biffReader , out iLength ) { }
    public ChartSeriesBaseReference( int iLength )
        : base( iLength ) { }

    /// <summary>
    /// Parse record data
    /// </summary>
    /// <param name="provider">Data provider</param>
    /// <param name="iOffset">Data provider offset</param>
    /// <param name="iLength">Length of data records</param>
    public override void ParseStructure( DataProvider provider, int iOffset,
        int iLength, ExcelVersion version )
    {
        // Each read uses a fixed offset from the unchanged start, so with iOffset 10 the words
        // come from positions 10, 12, 14 and 16.
        iRow1 = provider.ReadUInt16( iOffset );
        iRow2 = provider.ReadUInt16( iOffset + 2);

        iCol1 = provider.ReadUInt16(iOffset + 4);
        iCol2 = provider.ReadUInt16(iOffset + 6);


    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, iRow1);
        provider.WriteUInt16(iOffset + 2, iRow2);
        provider.WriteUInt16(iOffset + 4, iCol1);
        provider.WriteUInt16(iOffset + 6, iCol2);

        // Set directly to 8 rather than through GetStoreSize. Both give the same value for every
        // version, so they must change together if the layout does.
        m_iLength = 8;
    }
    #endregion

}
