/// <summary>
/// Keeps a record's body as uninterpreted bytes: reading takes Size() bytes from the stream, and
/// writing emits them unchanged.
/// </summary>
internal class RawRecord : SizedRecord
{
    private byte[] data;

    internal RawRecord(int type, int size)
        : base(type, size)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
    {
        // ReadBytes returns fewer bytes if the stream ends early, so data can be shorter than
        // Size().
        data = reader.ReadBytes(Size());
    }

    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        writer.Write(data);
    }
}
