/// <summary>
/// Rebuilds a multi-valued property from storage: the tag's property stream gives the entry count,
/// then each indexed value stream is read, decoded and collected into a list inside an
/// OutlookProperty.
/// </summary>
internal class ContentParser : PropertyParserBase
{
    protected override OutlookProperty ParseValueCore(StreamStorage storage, IWriteContext context, byte[] tag)
    {
        base.ParseValueCore(storage, context, tag);
        long propertyTag = PropertyParserBase.ReadPropertyTag(tag);
        RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType type = PropertySizes.jor(propertyTag);
        string streamName = StreamNames.PropertyStreamName(propertyTag);
        System.IO.MemoryStream lengths = storage.GetStream(streamName);
        long count = 0L;
        if (lengths != null)
        {
            // The count is the stream length divided by the per-entry size, e.g. 24 bytes at size
            // 8 gives 3; with no stream it stays 0 and the list is empty.
            count = lengths.Length / PropertySizes.jor(type);
        }
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        for (int index = 0; index < count; index++)
        {
            string valueName = StreamNames.NamedPropertyStreamName(propertyTag, index);
            System.IO.MemoryStream valueStream = storage.GetStream(valueName);
            // An absent value stream is skipped, so the list can hold fewer items than the count.
            if (valueStream != null)
            {
                byte[] data = new byte[valueStream.Length];
                valueStream.Read(data, 0, (int)valueStream.Length);
                values.Add(PropertyParserBase.DecodeValue(data, 0, PropertySizes.jos(type), context));
                valueStream.Position = 0L;
            }
        }
        return new OutlookProperty((int)(propertyTag >> 16), type, PropertyParserBase.GetPropertyFlags(tag), (object)values);
    }
}
