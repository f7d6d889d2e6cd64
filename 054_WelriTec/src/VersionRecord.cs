/*
 * Holds two int values under control code 61460; the reader and writer handle them in the same
 * order, as eight bytes.
 */
using System.IO;

#pragma warning disable CS0109
internal partial class VersionRecord : BinaryRecord4
{
    internal VersionRecord()
        : base((ControlCode2)61460, 0)
    {
    }
    protected override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
    {
        rdv = reader.ReadInt32();
        rdw = reader.ReadInt32();
    }
    protected override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
    {
        writer.Write(rdv);
        writer.Write(rdw);
    }
}
#pragma warning restore CS0109
