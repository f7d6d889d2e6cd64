/*
 * An OBJ sub-record that parses nothing from its buffer and always reports a store size of four
 * bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

[CLSCompliant(false)]
internal class ObjPaddingSubRecord : ObjSubRecordBase
{
    #region Consts
    private const int RESERVED_SIZE = 4;
    #endregion
    public ObjPaddingSubRecord()
        : base(TObjSubRecordType.ftEnd)
    {

    }
    public ObjPaddingSubRecord(TObjSubRecordType recordType, ushort iRecordSize, byte[] arrBuffer)
        : base(recordType, iRecordSize, arrBuffer)
    {

    }
    protected override void ParseBits(byte[] arrData)
    {
    }
    public override int GetStoreSize(ExcelVersion iVersion)
    {
        // Four bytes, whatever size or buffer the record was built with.
        return RESERVED_SIZE;
    }
}
