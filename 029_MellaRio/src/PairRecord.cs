/*
 * Models a fixed four-byte record that holds two 16-bit values, each defaulting to 1.
 * ParseStructure reads them from offsets 0 and 2, and InfillInternalData writes them back at the
 * same offsets. The minimum, maximum and stored sizes are all 4, so the record never changes
 * length.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.Country)]
internal class PairRecord : BiffRecordRaw, IRecordStorage
{
    private const int RecordSize = 4;

    /// <summary>
    /// FieldLayout gives the byte offset and width of each field in the record body.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort m_firstValue = 1;
    [FieldLayout(2, 2)]
    private ushort m_secondValue = 1;

    #region Constructors

    public PairRecord()
        : base()
    {
    }

    public PairRecord(Stream stream, out int countRecord)
        : base(stream, out countRecord)
    {
    }

    public PairRecord(int recordCode)
        : base(recordCode)
    {
    }
    #endregion

    #region Public methods

    /// <summary>
    /// iLength is not checked; the size limits come from MinimumRecordSize and MaximumRecordSize.
    /// </summary>
    public override void ParseStructure(DataProvider data, int iOffset, int iLength, ExcelVersion version)
    {
        m_firstValue = data.ReadUInt16(iOffset);
        m_secondValue = data.ReadUInt16(iOffset + 2);
    }

    public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
    {
        data.WriteUInt16(iOffset, m_firstValue);
        data.WriteUInt16(iOffset + 2, m_secondValue);
        // Sets the recorded length to the four bytes just written.
        m_iLength = 4;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 4;
    }
    #endregion

    #region Properties

    [SpecialName]
    public ushort FirstValue()
    {
        return m_firstValue;
    }
    [SpecialName]
    public void SetFirstValue(ushort value)
    {
        m_firstValue = value;
    }

    [SpecialName]
    public ushort SecondValue()
    {
        return m_secondValue;
    }
    [SpecialName]
    public void SetSecondValue(ushort value)
    {
        m_secondValue = value;
    }

    [SpecialName]
    public override int MinimumRecordSize => 4;


    [SpecialName]
    public override int MaximumRecordSize => 4;
    #endregion
   
}
