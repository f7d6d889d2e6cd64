/// <summary>
/// Stores a multi-valued property as storage streams: one property stream gets an 8-byte length per
/// item, and each item's bytes go into their own stream named by key and position.
/// </summary>
internal class ContentWriter2 : ItemWriterBase
{
    public override void WriteProperty(StreamStorage storage, System.IO.Stream stream, OutlookProperty property, IWriteContext context)
    {
        base.WriteProperty(storage, stream, property, context);
        System.IO.MemoryStream lengths = new System.IO.MemoryStream();
        storage.AddStream(StreamNames.PropertyStreamName(property.Key), lengths);
        System.Collections.ICollection values = property.AsList();
        int index = 0;
        foreach (object item in values)
        {
            // Every item must be a byte array; any other type throws InvalidCastException here.
            byte[] data = (byte[])item;
            lengths.Write(System.BitConverter.GetBytes(data.LongLength), 0, 8);
            System.IO.MemoryStream valueStream = new System.IO.MemoryStream();
            valueStream.Write(data, 0, data.Length);
            storage.AddStream(StreamNames.NamedPropertyStreamName(property.Key, index), valueStream);
            index++;
        }
    }
}
