/*
 * Terminating object sub-record with no payload: parsing ignores the data, and the stored size is
 * only the 4-byte header.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using System;

[CLSCompliant(false)]
internal class EndSubRecord : ObjSubRecord
{
    private const int RecordSize = 4;

    public EndSubRecord() : base(TObjSubRecordType.ftEnd)
    {
    }

    public EndSubRecord(TObjSubRecordType type, ushort rulelen, byte[] data) : base(type, rulelen, data)
    {
    }

    /// <summary>
    /// Returning 4 here makes the base Serialize write a body length of 0.
    /// </summary>
    public override int GetStoreSize(ExcelVersion ver)
    {
        return 4;
    }

    protected override void ParseData(byte[] acSubRecData)
    {
    }
}
