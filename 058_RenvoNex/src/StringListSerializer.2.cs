/*
 * Writes a string-list property as a length table stream plus one named stream per string. Each
 * string is encoded with the context's encoding and a trailing null character.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class StringListSerializer : ItemWriterBase
{
    public override void Write(StreamStorage storage, Stream srcStream, OutlookProperty property, IWriteContext context)
    {
        base.Write(storage, srcStream, property, context);
        MemoryStream ms = new MemoryStream();
        storage.AddStream(StreamNames.PropertyStreamName(property.Key), ms);

        // Every item must be a string; the cast below throws otherwise.
        ICollection values = property.AsList();
        int num = 0;

        foreach (object item in values)
        {
            string tmp = (string)item;
            // Length includes the terminator, so with two bytes per character "ab" gives 6.
            byte[] val = context.GetEncoding().GetBytes(tmp + "\x0000");
            // Lengths go in as 4-byte entries in list order, so entry n matches named stream n.
            ms.Write(BitConverter.GetBytes(val.Length), 0, 4);
            MemoryStream mss = new MemoryStream();
            mss.Write(val, 0, val.Length);
            storage.AddStream(StreamNames.NamedPropertyStreamName(property.Key, num), mss);
            ++num;
        }
    }
}
