/// <summary>
/// Serializes the bag's records into a memory stream that starts with eight zero bytes. Each record
/// id adds four bytes of ToLittleEndianBytes(id), then a type byte (6 for the default type code,
/// else 2) and three zero bytes. The item's bytes follow, left-padded with zeros to eight bytes,
/// and longer items are written unpadded.
/// </summary>
internal class SerializedStreamBuilder : PropertyBag
{
    protected override System.IO.MemoryStream __n5feceb66ffc86f38d952786c()
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        stream.Write(new byte[8], 0, 8);
        foreach (long id in base.GetRecords().__n4e07408562bedb8b60ce05c1())
        {
            stream.Write(PropertyBag.ToLittleEndianBytes(id), 0, 4);
            PropertyItem item = base.GetRecords().__n6b86b273ff34fce19d6b804e(id);
            if (item.HasDefaultTypeCode())
            {
                stream.WriteByte(6);
            }
            else
            {
                stream.WriteByte(2);
            }
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
            int padding = 8 - item.Bytes().Length;
            while (padding > 0)
            {
                stream.WriteByte(0);
                padding--;
            }
            stream.Write(item.Bytes(), 0, item.Bytes().Length);
        }
        return stream;
    }
}
