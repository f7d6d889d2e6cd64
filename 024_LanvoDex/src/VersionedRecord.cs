/*
 * Stores a record as a 16-bit version followed by payload data.
 */
using System.IO;

internal class VersionedRecord : RecordBase
{
    private ushort version = 0;
    private PayloadRecord2 payload = new PayloadRecord2();

    protected override void Deserialize(BinaryReader A_0)
    {
        // Read order must match Serialize: version first, then payload.
        version = A_0.ReadUInt16();
        payload.__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void Serialize(BinaryWriter A_0)
    {
        A_0.Write(version);
        payload.__n06de973bb45531d52cdbd483(A_0);
    }
}
