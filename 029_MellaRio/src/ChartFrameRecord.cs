/*
 * Holds a fixed four-byte chart record of two 16-bit words and copies it between fields and a
 * DataProvider buffer. ParseStructure fills the fields from the buffer. InfillInternalData writes
 * them back in the same layout and sets the record length from GetStoreSize. The two flag bits
 * share a position with the second word, so each method handles that position twice: once as a
 * word and once as bits.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Block of data used to read/write Frame records.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartFrame)]
class ChartFrameRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// 4 bytes
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        // Every ExcelVersion reaches the default branch, so the stored size is 4 for all versions,
        // equal to FixedLength.
        switch (version)
        {
            default: return 4;
        }
    }

    #region Constants
    public const int FixedLength = 4;
    #endregion

    #region Private Members

    [FieldLayout(0, 2)]
    private UInt16 m_iFrameFormat = 0;

    [FieldLayout(2, 2)]
    private UInt16 m_iReserved;

    [FieldLayout(2, 0, TFieldType.Bit)]
    private bool m_iAutoSize = true;//by default
    [FieldLayout(2, 1, TFieldType.Bit)]
    private bool m_iAutoText = true;

    #endregion

    #region Properties
    [CLSCompliant(false)]
    public UInt16 LineWidth
    {
        // Returns the raw second word as last parsed, flag bits included; setting FlagOne or
        // FlagTwo does not change it.
        get { return m_iReserved; }
    }

    public bool FlagOne
    {
        get { return m_iAutoSize; }
        set { m_iAutoSize = value; }
    }

    public bool FlagTwo
    {
        get { return m_iAutoText; }
        set { m_iAutoText = value; }
    }
    #endregion

    public MellaRio.RectangleStyleType Style
    {
        // A plain cast with no range check, so any stored word comes back even if
        // RectangleStyleType has no named member for it.
        get { return (MellaRio.RectangleStyleType)m_iFrameFormat; }
        set { m_iFrameFormat = (UInt16)value; }
    }

    #region IRecord Members
    public override int MinimumRecordSize => RecordLength;
    /// <summary>
    /// Record length
    /// </summary>
    public int RecordLength
    {
        get
        {
            return FixedLength;
        }
    }

    public override int MaximumRecordSize => DataSize;
    public int DataSize
    {
        get
        {
            return FixedLength; 
        }
    }
    #endregion
    #region BiffRecordRaw Block

    /// <summary>
    /// Constructor
    /// </summary>
    public ChartFrameRecord() : base() { }
    /// <summary>
    /// Reads the record from a stream
    /// </summary>
    /// <param name="biffReader">Object reader</param>
    /// <param name="iLength">Length for read operations</param>
    public ChartFrameRecord(System.IO.Stream biffReader, out int iLength)
        : base(biffReader, out iLength) { }
    public ChartFrameRecord(int iLength)
        : base(iLength) { }

    /// <summary>
    /// Parse record data
    /// </summary>
    /// <param name="provider">Data provider</param>
    /// <param name="iOffset">Data provider offset</param>
    /// <param name="iLength">Length of data records</param>
    public override void ParseStructure(DataProvider provider, int iOffset,
        int iLength, ExcelVersion version)
    {
        m_iFrameFormat = provider.ReadUInt16(iOffset);
        iOffset += 2;
        // iOffset now points at the second word, and both ReadBit calls below read from this same
        // position, so the flags come from m_iReserved's bytes.
        m_iReserved = provider.ReadUInt16(iOffset);

        m_iAutoSize = provider.ReadBit(iOffset, 0);
        m_iAutoText = provider.ReadBit(iOffset, 1);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset,
        ExcelVersion version)
    {
        m_iLength = GetStoreSize( version );

        provider.WriteUInt16(iOffset, m_iFrameFormat);
        iOffset += 2;
        // The whole word is written before the bits, so FlagOne and FlagTwo override the bits they
        // address. Reversing the order would let m_iReserved overwrite the flags.
        provider.WriteUInt16(iOffset, m_iReserved);

        provider.WriteBit(iOffset, m_iAutoSize, 0);
        provider.WriteBit(iOffset, m_iAutoText, 1);
    }
    #endregion

}
