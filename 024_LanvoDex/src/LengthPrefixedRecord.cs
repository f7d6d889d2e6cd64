/// <summary>
/// Reads a 32-bit byte length and parses PrlEntry values one after another until the stream
/// position reaches the end of that span; writing emits only a 32-bit zero.
/// </summary>
internal class LengthPrefixedRecord : RecordBase
{
    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        uint length = reader.ReadUInt32();
        long end = reader.BaseStream.Position + length;

        // The loop stops once the position reaches or passes the end, so an entry that overruns
        // the span ends the loop without the stream being moved back.
        while (reader.BaseStream.Position < end)
        {
            PrlEntry entry = new PrlEntry();
            entry.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        writer.Write(0);
    }
}
