/*
 * Wraps one RecordData, replaceable through GetRecord/SetRecord, and reads or writes it after a
 * 16-bit rmq value, which is passed to the record's epz on reading.
 */
using System.IO;

internal partial class FormatTrailer : SerializableBase
{
    public FormatTrailer()
    {
        rmr = new RecordData();
    }

    public RecordData GetRecord()
    {
        return rmr;
    }
    public void SetRecord(RecordData A_0)
    {
        rmr = A_0;
    }
    protected override void Deserialize(BinaryReader A_0)
    {
        rmq = A_0.ReadUInt16();
        // rmq reaches the record before its body is read.
        rmr.epz(rmq);
        rmr.__n5feceb66ffc86f38d952786c(A_0);
    }
    protected override void Serialize(BinaryWriter A_0)
    {
        A_0.Write(rmq);
        rmr.__n0e6523810856a138a75dec70(A_0);
    }

}
