/*
 * Serialises the store's entries into a MemoryStream: an 8-byte zero header, then per key 4 bytes
 * from EncodeLong, a kind byte (6 or 2), three zero bytes and the value data left-padded with
 * zeros to 8 bytes. For example, 3 data bytes get 5 zero bytes before them, making a 16-byte
 * record; data of 8 bytes or more gets no padding.
 */
using System.IO;

internal class PayloadBuilder : VersionedPropertyStore
{
    protected override MemoryStream __n5feceb66ffc86f38d952786c()
    {
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(new byte[8], 0, 8);
        foreach (long current in GetEntries().__n4e07408562bedb8b60ce05c1())
        {
            memoryStream.Write(VersionedPropertyStore.EncodeLong(current), 0, 4);
            PropertyValue value = GetEntries().__n6b86b273ff34fce19d6b804e(current);
            if (value.IsDefaultKind())
            {
                memoryStream.WriteByte(6);
            }
            else
            {
                memoryStream.WriteByte(2);
            }
            memoryStream.WriteByte(0);
            memoryStream.WriteByte(0);
            memoryStream.WriteByte(0);
            for (int i = 8 - value.Data().Length; i > 0; i--)
            {
                memoryStream.WriteByte(0);
            }
            memoryStream.Write(value.Data(), 0, value.Data().Length);
        }
        return memoryStream;
    }
}
