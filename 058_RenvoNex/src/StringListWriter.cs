/// <summary>
/// Writes the base entry and then stores a string list in separate streams added to root. One
/// stream, named from the key, holds each item's 4-byte UTF-16 length, and one stream per item,
/// named with its zero-based index, holds that item's bytes. Each item gets a NUL appended first,
/// so "ab" is recorded as 6 bytes.
/// </summary>
internal class StringListWriter : PropertyWriter
{
    public override void Write(StreamStorage root, System.IO.Stream stream, ContentLine2 property, TextEncodingSettings context)
    {
        base.Write(root, stream, property, context);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        root.AddStream(MapiStreamNames.FormatPropertyStreamName(property.Key()), memoryStream);
        System.Collections.ICollection names = property.AsList();
        int index = 0;
        foreach (object name in names)
        {
            string value = (string)name + "\0";
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
            memoryStream.Write(System.BitConverter.GetBytes(bytes.Length), 0, 4);
            System.IO.MemoryStream memoryStream1 = new System.IO.MemoryStream();
            memoryStream1.Write(bytes, 0, bytes.Length);
            root.AddStream(MapiStreamNames.FormatPropertyStreamNameWithIndex(property.Key(), index), memoryStream1);
            ++index;
        }
    }
}
