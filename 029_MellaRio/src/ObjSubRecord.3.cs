/*
 * Object sub-record that keeps its own copy of its body bytes and exposes bit 5 of the first body
 * byte as IsFlagSet. WriteData emits the record type, a length field of 2 and then the stored
 * bytes, and GetStoredSize reports a fixed 6 bytes. Clone copies the byte array so clones do not
 * share it.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal class ObjSubRecord : ObjSubRecordBase, ICloneable
{
    private byte[] data;
    private bool flag;

    public bool IsFlagSet
    {
        get { return flag; }
    }

    [CLSCompliant(false)]
    public ObjSubRecord(TObjSubRecordType type, ushort iLength, byte[] arrInnerData)
        : base(type, iLength, arrInnerData)
    {
    }

    protected override void ReadData(byte[] arrData)
    {
        if (Length == 0)
        {
            Length = 2;
            data = new byte[(int)Length];
        }

        // Cloned so that later changes to the caller's array do not reach this record.
        data = (byte[])arrData.Clone();
        flag = BiffRecordRaw.GetBit(arrData, 0, 5);
    }

    public override void WriteData(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)RecordType);
        offset += 2;
        provider.WriteInt16(offset, (short)2);
        offset += 2;
        provider.WriteBytes(offset, data, 0, data.Length);
    }

    public override object Clone()
    {
        ObjSubRecord info = (ObjSubRecord)base.Clone();
        info.data = ArrayCopier.Copy(data);
        return info;
    }

    public override int GetStoredSize(ExcelVersion version)
    {
        // The 2-byte type and 2-byte length take 4 bytes, leaving 2 for the body.
        return 6;
    }
}
