/*
 * Represents an End record with no payload: MinimumLength is 0, BuildData sets the length to 0,
 * and Finish only calls dsr.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.End)]
internal class EndRecord : BiffRecordBase3
{
    #region Properties

    public override int MinimumLength
    {
        get
        {
            return 0;
        }
    }

    #endregion

    #region .ctor

    public EndRecord()
    {
    }

    public EndRecord(Stream iStream, out int iRecordCode) : base(iStream, out iRecordCode)
    {
    }

    public EndRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion

    public override void Finish()
    {
        dsr();
    }

    public override void BuildData(ExcelVersion iVersion)
    {
        // Resetting the length to 0 means no data bytes follow, whatever the ExcelVersion.
        m_iLength = 0;
    }
}
