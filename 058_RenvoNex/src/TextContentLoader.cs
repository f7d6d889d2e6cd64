/*
 * Reads a string property: after the base parses named properties, it opens the stream named from
 * the flags value and decodes that stream's bytes into a content line.
 */
using System.IO;
using System.Text;

internal class TextContentLoader : NamedPropertyReader
{
    protected override ContentLine2 ReadContent(StreamStorage storage, TextEncodingSettings settings, byte[] data)
    {
        base.ParseNamedProperties(storage, settings, data);
        long num1 = NamedPropertyReader.ReadFlags(data);
        string text1 = MapiStreamNames.FormatPropertyStreamName(num1);
        string text2 = null;
        Stream stream1 = storage.GetStream(text1);
        if (stream1 != null)
        {
            byte[] buffer1 = new byte[stream1.Length];
            stream1.Read(buffer1, 0, (int)stream1.Length);
            Encoding encoding1 = settings.Encoding;
            if (encoding1 == null)
            {
                // With no encoding in the settings, the platform default encoding decodes the
                // bytes.
                encoding1 = Encoding.Default;
            }
            text2 = encoding1.GetString(buffer1);
            // Rewinds the stream so later readers start at its beginning.
            stream1.Position = 0L;
        }
        // The flags shifted right by 16 become the first argument, e.g. 0x0037001E gives 0x37; a
        // missing stream leaves the text null.
        return new ContentLine2((int) (num1 >> 0x10), PropertyType.String8, NamedPropertyReader.ReadKind(data), text2);
    }
}
