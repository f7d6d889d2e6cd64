/*
 * Decodes a binary recipient block into an OutlookRecipientCollection. The block is a leading
 * 32-bit index, then repeated rows, each a 32-bit property count followed by that many MapiValue
 * entries. Each row becomes one OutlookRecipient, whose property table and nested entries are
 * filled from its entries.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

internal static class RecipientCollectionReader
{
    internal static OutlookRecipientCollection ParseRecipients(byte[] recipients)
    {
        BinaryReader fileReader = new BinaryReader(new MemoryStream(recipients));
        OutlookRecipientCollection collection = new OutlookRecipientCollection(null);

        // Any read error, including a truncated row, silently ends parsing. Recipients finished
        // before the error stay in the returned collection, and the partly read one is dropped.
        try
        {
            // The index is read once, so every recipient in the block gets the same EntryId and
            // RowId.
            uint index = fileReader.ReadUInt32();
            while (fileReader.BaseStream.Position < fileReader.BaseStream.Length)
            {
                uint propertyCount = fileReader.ReadUInt32();
                OutlookRecipient re = new OutlookRecipient();
                while (propertyCount > 0)
                {
                    MapiValue entry = new MapiValue(fileReader);
                    PropertyValue value = entry.GetValue();
                    FolderKind3 kind = entry.GetPropertyType();
                    switch (kind)
                    {
                        // String and binary values are written as records, and their nested entry
                        // holds a length instead of the value. That length is the data length plus
                        // one for String8, plus two for Unicode, and the plain length for Binary,
                        // so 5 bytes of String8 data records 6.
                        case FolderKind3.String8:
                            re.WriteRecord(value, PropertyValue.DefaultKind, entry.GetTag());
                            re.GetNestedProperties().GetEntries().Set((long)entry.GetTag(), PropertyValue.CreateWithTag((long)entry.GetTag(), value.Data().Length + 1));
                            break;
                        case FolderKind3.Unicode:
                            re.WriteRecord(value, PropertyValue.DefaultKind, entry.GetTag());
                            re.GetNestedProperties().GetEntries().Set((long)entry.GetTag(), PropertyValue.CreateWithTag((long)entry.GetTag(), value.Data().Length + 2));
                            break;
                        case FolderKind3.Binary:
                            re.WriteRecord(value, PropertyValue.DefaultKind, entry.GetTag());
                            re.GetNestedProperties().GetEntries().Set((long)entry.GetTag(), PropertyValue.CreateWithDataPair((long)entry.GetTag(), value.Data().Length, 50391043L));
                            break;
                        default:
                            re.GetNestedProperties().GetEntries().Set(entry.GetTag(), value);
                            break;
                    }
                    // The EntryId is derived from the index, e.g. index 2 gives 2 * 3 + 2399141888
                    // = 2399141894, stored as little-endian bytes. These three entries are set
                    // again on every property pass with the same values.
                    re.GetPropertyTable().Set(ConstantTable.EntryId, PropertyValue.CreateWithBytes(ConstantTable.EntryId, RtfCompression.ToLittleEndianBytes(index * 3u + 2399141888u)));
                    re.GetNestedProperties().GetEntries().Set(ConstantTable.EntryId, PropertyValue.CreateWithDataPair(ConstantTable.EntryId, 4L, 50391043L));
                    re.GetNestedProperties().GetEntries().Set(ConstantTable.RowId, PropertyValue.CreateWithDataPair(ConstantTable.RowId, index, 0L));
                    propertyCount--;
                }
                collection.Add(re);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            fileReader.Close();
        }

        return collection;
    }
}
