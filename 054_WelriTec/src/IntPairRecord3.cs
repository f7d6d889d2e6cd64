/*
 * Serializes a record payload as two consecutive 32-bit integers.
 */
using System.IO;
internal class IntPairRecord3 : SerializableRecord
{
    internal IntPairRecord3()
        : base(RecordKind2.ShapeContainer, 0)
    {
    }
    protected override void ReadPayload(BinaryReader reader)
    {
        // Order must match WritePayload, or values swap on read.
        rer = reader.ReadInt32();
        res = reader.ReadInt32();
    }
    protected override void WritePayload(BinaryWriter writer)
    {
        writer.Write(rer);
        writer.Write(res);
    }
}
