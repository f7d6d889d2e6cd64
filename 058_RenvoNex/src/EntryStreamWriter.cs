/*
 * Runs the base item write, then stores the property's GUID as its own named storage stream.
 */
using System.IO;

internal class EntryStreamWriter : ItemWriterBase
{
    public override void Write(StreamStorage storage, Stream stream, OutlookProperty property, IWriteContext context)
    {
        base.Write(storage, stream, property, context);

        // The stream holds the 16 bytes that Guid.ToByteArray returns.
        MemoryStream guidStream = new MemoryStream(property.AsGuid().ToByteArray());
        storage.AddStream(StreamNames.PropertyStreamName(property.Key), guidStream);
    }
}
