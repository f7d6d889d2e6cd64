/*
 * Runs the base writer, then encodes the property's text, or an empty string, with the settings'
 * encoding and adds the bytes as a stream named from the property key.
 */
using System.IO;

internal class StringSerializer : PropertyWriter
{
    public override void Write(StreamStorage storage, Stream stream, ContentLine2 property, TextEncodingSettings settings)
    {
        base.Write(storage, stream, property, settings);
        MemoryStream buffer = new MemoryStream(settings.Encoding.GetBytes(property.AsTextOrEmpty()));
        storage.AddStream(MapiStreamNames.FormatPropertyStreamName(property.Key), buffer);
    }

    public StringSerializer()
    {
    }
}
