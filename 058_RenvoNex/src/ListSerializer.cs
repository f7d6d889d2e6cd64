/*
 * After the base writer runs, writes every element of the property's list into one memory buffer,
 * each using the chunk size for the property's kind, and adds that buffer as a stream named from
 * the property key.
 */
using System.Collections;
using System.IO;

internal class ListSerializer : PropertyWriter
{
    public override void Write(StreamStorage storage, Stream stream, ContentLine2 property, TextEncodingSettings settings)
    {
        base.Write(storage, stream, property, settings);
        MemoryStream buffer = new MemoryStream();
        ICollection values = property.AsList();
        foreach (object value in values)
        {
            PropertyWriter.Write(buffer, value, ChunkSizes.GetSize(property.Kind));
        }
        storage.AddStream(MapiStreamNames.FormatPropertyStreamName(property.Key), buffer);
    }

    public ListSerializer()
    {
    }
}
