/*
 * Record bound to the DCONNAME record type. It reuses ConnectionBinRecord's value and text string
 * layout without changes, and each constructor only forwards to the matching base constructor.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.DCONNAME)]
internal class ConnectionNameRecord : ConnectionBinRecord
{
    public ConnectionNameRecord()
        : base()
    {
    }

    public ConnectionNameRecord(System.IO.Stream stream, out int iRead)
        : base(stream, out iRead)
    {
    }

    public ConnectionNameRecord(int iLength)
        : base(iLength)
    {
    }
}
