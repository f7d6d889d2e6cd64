/*
 * A record with no payload: DataSize is always zero, Reset does nothing, InitRecordName zeroes the
 * stored length, and each constructor only forwards to the base.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represent the TBIFFRecord.FilterMode in Excel file Format
/// </summary>
[RecordType(TBIFFRecord.FilterMode)]
[CLSCompliant(false)]
internal class SizedRecord : BiffRecordBase3
{
	public override int DataSize
	{
		get { return 0; }
	}

	public SizedRecord() { }

	public SizedRecord(System.IO.Stream iStream, out int iLength)
        : base(iStream, out iLength)
    { }

	public SizedRecord(int iID)
        : base(iID)
    { }
    public override void Reset()
    {
    
    }

    public override void InitRecordName(ExcelVersion iCurVersion)
    {         

        m_iLength = 0;
    }
}
