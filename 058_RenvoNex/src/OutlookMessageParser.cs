/*
 * Turns a raw property entry into an OutlookProperty whose values are fixed-size elements decoded
 * from the stream that the tag names; a missing stream gives an empty list.
 */
using System.Collections;
using System.IO;
internal class OutlookMessageParser : PropertyParserBase
{
    protected override OutlookProperty ParseValueCore(StreamStorage storage, IWriteContext context, byte[] entry)
    {
        base.ParseValueCore(storage, context, entry);
        long tag = PropertyParserBase.ReadPropertyTag(entry);
        // The low 16 bits of the tag give the type, and the higher bits become the property id.
        RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType type = (RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType)((int)(tag & 65535L));
        string streamName = StreamNames.PropertyStreamName(tag);
        System.IO.MemoryStream stream = storage.GetStream(streamName);
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        if (stream != null)
        {
            int size = PropertySizes.GetValueSize(type);
            byte[] buffer = new byte[size];
            // Only whole elements are read, so a 10-byte stream with size 4 yields two values and
            // skips the last 2 bytes.
            for (int index = 0; index < stream.Length / size; index++)
            {
                stream.Read(buffer, 0, size);
                values.Add(PropertyParserBase.DecodeValue(buffer, 0, PropertySizes.GetElementType(type), context));
            }
            stream.Position = 0L;
        }
        return new OutlookProperty((int)(tag >> 16), type, PropertyParserBase.GetPropertyFlags(entry), values);
    }
}
