/*
 * Holds a two-byte chart record of one 16-bit word, whose bits 0, 1 and 2 are also exposed as
 * separate flags, and copies it between fields and a DataProvider buffer. ParseStructure reads the
 * word and then the three bits from the same position. InfillInternalData writes the word and then
 * writes the three flags over those bits.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Series format
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSerFmt)]
internal class ChartSeriesFormat : BiffRecordRaw, IRecordStorage
{
    public override int GetStoreSize(ExcelVersion version)
    {
        switch (version)
        {
            default: return 2;
        }
    }
    
    public const int DEF_RECORD_SIZE = 2;


    #region Private Members
    /// <summary>
    /// The bit fields below lie inside this word rather than after it, which is why the record
    /// stays 2 bytes.
    /// </summary>
    [FieldLayout(0, 2)]
    private UInt16 m_iSeriesFormat;

    //2 bytes
    [FieldLayout(0, 0, TFieldType.Bit)]
    private bool m_bReserved1 = false;
    [FieldLayout(0, 1, TFieldType.Bit)]
    private bool m_bReserved2 = false;
    [FieldLayout(0, 2, TFieldType.Bit)]
    private bool m_bSeriesLayout = false;
    #endregion

    #region Properties
    [CLSCompliant(false)]
    public UInt16 Flags
    {
        // Read-only and refreshed only by ParseStructure, so after a flag property is set it still
        // shows the bits as they were parsed.
        get { return m_iSeriesFormat ; }
    }

    public bool FlagOne
    {
        get { return m_bReserved1; }
        set { m_bReserved1 = value; }
    }
	
    public bool FlagTwo
    {
        get { return m_bReserved2; }
        set { m_bReserved2 = value; }
    }
    public bool FlagThree
    {
        get { return m_bSeriesLayout; }
        set { m_bSeriesLayout = value; }
    }
    #endregion

    #region IRecord Members
    
    public override int MinimumRecordSize => RecordLength;
    public int RecordLength
    {
        get 
        {
            return DEF_RECORD_SIZE; 
        }
    }

    public override int MaximumRecordSize => DataSize;
    public int DataSize
    {
        get
        {
            return DEF_RECORD_SIZE; 
        }
    }
    #endregion

    #region BiffRecordRaw Methods
    /// <summary>
    /// Constructor
    /// </summary>
    public ChartSeriesFormat()
        : base()
    {
    }
    /// <summary>
    /// Reads the record from a stream
    /// </summary>
    /// <param name="biffReader">Object reader</param>
    /// <param name="iLength">Length for read operations</param>
    public ChartSeriesFormat(System.IO.Stream biffReader, out int iLength)
        : base(biffReader, out iLength)
    { }
    public ChartSeriesFormat(int iLength)
        : base(iLength)
    { }

    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_iSeriesFormat = provider.ReadUInt16(iOffset);

        m_bReserved1 = provider.ReadBit(iOffset, 0);
        m_bReserved2 = provider.ReadBit(iOffset, 1);
        m_bSeriesLayout = provider.ReadBit(iOffset, 2);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        provider.WriteUInt16(iOffset, m_iSeriesFormat);

        // Runs after the full word is written, so the three flags override the bits they address
        // while all other bits keep the values from m_iSeriesFormat. Reversing the order would
        // lose flag changes.
        provider.WriteBit(iOffset, m_bReserved1, 0);
        provider.WriteBit(iOffset, m_bReserved2, 1);
        provider.WriteBit(iOffset, m_bSeriesLayout, 2);

        // The fixed 2 bytes, the same value GetStoreSize returns for every version.
        this.m_iLength = DEF_RECORD_SIZE; 
    }
    #endregion
}
