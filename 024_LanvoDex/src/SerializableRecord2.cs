/// <summary>
/// Wraps one inner record chosen by a subclass from a type value peeked at the content start;
/// CreateInner must set Inner before it reads, and writing is skipped while Inner is null.
/// </summary>
internal abstract class SerializableRecord2 : RecordBase
{
    private RecordBase inner;

    protected abstract void CreateInner(int recordType);

    internal RecordBase Inner
    {
        get { return inner; }
        set { inner = value; }
    }

    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        CreateInner(ReadRecordType(reader));
        inner.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        if (inner != null)
        {
            inner.__n06de973bb45531d52cdbd483(writer);
        }
    }

    private static int ReadRecordType(System.IO.BinaryReader reader)
    {
        ActionStreamCodec codec = new ActionStreamCodec();
        codec.__n5feceb66ffc86f38d952786c(reader);
        // Steps back eight bytes so the inner record reads from where the peek began; the stream
        // must be seekable.
        reader.BaseStream.Position -= 8L;
        return codec.xzh();
    }
}
