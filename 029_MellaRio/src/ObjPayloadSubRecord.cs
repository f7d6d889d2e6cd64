/*
 * Holds an object sub-record's bytes as an opaque payload. ParseBits keeps its own copy of the
 * parsed bytes, WriteBody writes the type code, a size of 22 and the payload, and Clone gives each
 * copy a separate array.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class ObjPayloadSubRecord : ObjSubRecord, ICloneable
{
    private byte[] _data;

    public byte[] Payload()
    {
        return _data;
    }
    [CLSCompliant(false)]
    public ObjPayloadSubRecord(TObjSubRecordType type, ushort data_size, byte[] data)
        : base(type, data_size, data)
    { }
    protected override void ParseBits(byte[] data)
    {
        // The caller's array is cloned, so later changes to it do not alter the stored payload.
        _data = (byte[])data.Clone();
    }
    public override void WriteBody(DataProvider arrData, int iOffset)
    {
        arrData.WriteInt16(iOffset, (short)SubRecordType);
        iOffset += 2;
        arrData.WriteInt16(iOffset, 22);
        iOffset += 2;
        arrData.WriteBytes(iOffset, _data, 0, _data.Length);
    }
    public override object Clone()
    {
        ObjPayloadSubRecord obj = (ObjPayloadSubRecord)base.Clone();
        obj._data = ArrayCloner.CloneByteArray(_data);
        return obj;
    }
    public override int GetStoreSize(ExcelVersion version)
    {
        // 26 is the 2-byte type, plus the 2-byte size, plus the 22 payload bytes declared in
        // WriteBody.
        return 26;
    }
}
