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

    protected override void SetData(byte[] array)
    {
        _array = new byte[DataLength];
        System.Array.Copy(array, 0, _array, 0, DataLength);
    }

    public override void WriteTo(MellaRio.Core.Parser.Biff_Records.DataProvider Record, int iArrayOffset)
    {
        Record.WriteInt16(iArrayOffset, (short)SubRecordType);
        iArrayOffset += 2;
        Record.WriteInt16(iArrayOffset, (short)DataLength);
        iArrayOffset += 2;
        Record.WriteBytes(iArrayOffset, _array, 0, _array.Length);
    }
    public override object Clone3()
    {
        RawDataSubRecord clone = (RawDataSubRecord)base.Clone();
        clone._array = ArrayCloner.CloneByteArray(_array);
        return (object)clone;
    }

    public override int GetSize(MellaRio.ExcelVersion version)
    {
        return DataLength + 4;
    }
}
