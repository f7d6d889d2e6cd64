/*
 * Represents a record that carries no data. Parsing reads nothing, writing sets the stored length
 * to zero, and the minimum size is zero, so only the record's type marks that it is present.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.HasBasic)]
[CLSCompliant(false)]
internal class HasBasicRecord : BiffRecordRaw
{
    #region Methods
    public HasBasicRecord()
        : base()
    {
    }

    public HasBasicRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public HasBasicRecord(int iSize)
        : base(iSize)
    {
    }

    public override void ParseStructure(DataProvider storage, int iOffset, int iLengthMayBe, ExcelVersion version)
    {
    }

    public override void InfillInternalData(DataProvider storage, int iOffset, ExcelVersion version)
    {
        // Zero because no bytes follow the header.
        m_iLength = 0;
    }

    public override int MinimumRecordSize => FixedSize;
    public int FixedSize
    {
        get
        {
            return 0; }
    }
    #endregion
}
