using System.IO;

/// <summary>
/// Writes a binary property and stores its data in a stream of its own.
/// </summary>
internal class BinaryPropertyWriter : ItemWriterBase
{
    public override void Write(StreamStorage storage, Stream stream, OutlookProperty property, IWriteContext context)
    {
        // Writes the property entry first, then stores the payload in a stream named after the
        // property key.
        base.Write(storage, stream, property, context);
        MemoryStream data = new MemoryStream(property.AsBytes());
        storage.AddStream(StreamNames.PropertyStreamName(property.Key), data);
    }

    public BinaryPropertyWriter()
    {
    }
}
