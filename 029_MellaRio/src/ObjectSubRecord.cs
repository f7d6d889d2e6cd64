/*
 * Holds an object sub-record whose body is kept as raw bytes, with a locked flag read from bit 5
 * of the first byte during parsing. Writing emits a 2-byte type, a length of 2 and the raw body,
 * and cloning deep-copies those bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal class ObjectSubRecord : ObjSubRecord, ICloneable
{
    private bool isLocked;
    private byte[] rawData;

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
    }
    public override object Clone()
    {
        ObjectSubRecord c = (ObjectSubRecord)base.Clone();
        c.rawData = ArrayCloner.CloneByteArray(rawData);
        return c;
    }
    public override int GetStoreSize(ExcelVersion version)
    {
        // Two bytes of type, two of length and two of body.
        return 6;
    }
    protected override void ParseBits(byte[] data)
    {
        if (this.DataSize == 0)
        {
            this.DataSize = 2;
            rawData = new byte[DataSize];
        }
        // A copy is kept, so the caller's buffer can be reused.
        rawData = (byte[])data.Clone();
        isLocked = BiffRecordRaw.GetBit(data, 0, 5);
    }
    public override void WriteBody(DataProvider provider, int iOffset)
    {
        provider.WriteInt16(iOffset, (short)SubRecordType);
        iOffset += 2;
        provider.WriteInt16(iOffset, 2);
        iOffset += 2;
        provider.WriteBytes(iOffset, rawData, 0, rawData.Length);
    }
    [CLSCompliant(false)]
    public ObjectSubRecord(TObjSubRecordType id, ushort biff_record_id, byte[] raw_data)
        : base(id, biff_record_id, raw_data)
    {
    }
}
