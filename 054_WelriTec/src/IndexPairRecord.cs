/*
 * Holds two 32-bit integers, rcv then rcw, as an ElementKind2.ArcRule record; reading and writing
 * keep the same field order.
 */
using System.IO;

internal class IndexPairRecord : SerializableRecord
{
    internal IndexPairRecord()
        : base(ElementKind2.ArcRule, 0)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
    {
        rcv = reader.ReadInt32();
        rcw = reader.ReadInt32();
    }

    protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
    {
        writer.Write(rcv);
        writer.Write(rcw);
    }
}
