/*
 * Keeps the body of an object sub-record as an opaque byte array, copying it on parse and writing
 * it back unchanged after a type-and-size header.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class RawDataSubRecord : ObjSubRecord, ICloneable
{
    private byte[] _array;

    [CLSCompliant(false)]
    public RawDataSubRecord(TObjSubRecordType type, ushort length, byte[] array)
        : base(type, length, array)
    { }

    /// <summary>
    /// Gets raw data.
    /// </summary>
    public byte[] GetData()
    {
        return _array;
    }

    protected override void ParseBits(byte[] array)
    {
        // Copies exactly DataSize bytes; Array.Copy throws if the source array is shorter.
        _array = new byte[DataSize];
        System.Array.Copy(array, 0, _array, 0, DataSize);
    }

    public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider Record, int iArrayOffset)
    {
        Record.WriteInt16(iArrayOffset, (short)SubRecordType);
        iArrayOffset += 2;
        Record.WriteInt16(iArrayOffset, (short)DataSize);
        iArrayOffset += 2;
        // The whole stored array is written, so its length has to match the DataSize written into
        // the size field just before it.
        Record.WriteBytes(iArrayOffset, _array, 0, _array.Length);
    }
    public override object Clone()
    {
        RawDataSubRecord clone = (RawDataSubRecord)base.Clone();
        clone._array = ArrayCloner.CloneByteArray(_array);
        return clone;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        // Four header bytes (two for the type, two for the size) plus the body.
        return DataSize + 4;
    }
}
