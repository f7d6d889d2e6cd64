/*
 * Turns a binary recipient table into an OutlookRecipientCollection with no owning message. The
 * data starts with a 32-bit identifier and then repeats a 32-bit property count followed by that
 * many property records, one block per recipient. Each record is stored on a new MapiRecipient
 * along with size and entry values derived from it. Any read failure ends parsing and returns the
 * recipients already added.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

/// <summary>
/// Parse a recipient table to recipients.
/// </summary>
internal static class RecipientReader
{
    #region Method
    /// <summary>
    /// Parse a stream to recipient collection.
    /// </summary>
    /// <returns>The specified recipient collection.</returns>
    internal static OutlookRecipientCollection ParseRecipients(byte[] data)
    {
        BinaryReader reader = new BinaryReader(new MemoryStream(data));
        OutlookRecipientCollection recipientCollection = new OutlookRecipientCollection((OutlookMessage)null);
        uint identifier = 0;
        uint count = 0;
        MapiRecipient recipient = null;
        try
        {
            // The identifier is read once and reused in the entry and row-id values of every
            // recipient in the table.
            identifier = reader.ReadUInt32();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                count = reader.ReadUInt32();
                recipient = new MapiRecipient();
                // A count of zero yields a recipient with no properties, which is still added to
                // the collection.
                while (count > 0)
                {
                    MsgPropertyRecord record = new MsgPropertyRecord(reader);
                    PropertyItem item = record.ToStorageProperty();
                    FieldKind fieldKind = record.PropertyType;
                    switch (fieldKind)
                    {
                        // String8 lengths count one byte more than the raw value and Unicode
                        // lengths two more, so a 10-byte Unicode value is recorded with length 12.
                        case FieldKind.String8:
                            recipient.StoreRecord(item, PropertyItem.DefaultTypeCode, record.PropertyTag);
                            recipient.GetPropertyHolder().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLong(record.PropertyTag, item.Bytes().Length + 1));
                            break;
                        case FieldKind.Unicode:
                            recipient.StoreRecord(item, PropertyItem.DefaultTypeCode, record.PropertyTag);
                            recipient.GetPropertyHolder().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLong(record.PropertyTag, item.Bytes().Length + 2));
                            break;
                        // Binary values record their exact byte length; other types go straight
                        // into the property holder with no separate stored value.
                        case FieldKind.Binary:
                            recipient.StoreRecord(item, PropertyItem.DefaultTypeCode, record.PropertyTag);
                            recipient.GetPropertyHolder().GetRecords().Add(record.PropertyTag, PropertyItem.CreateFromLongPair(record.PropertyTag, item.Bytes().Length, 50391043L));
                            break;
                        default:
                            recipient.GetPropertyHolder().GetRecords().Add(record.PropertyTag, item);
                            break;
                    }
                    recipient.GetPropertyList().Add(Constants.RecipientEntryTag, PropertyItem.CreateFromBytes(Constants.RecipientEntryTag, RtfCompressionHelper.ToLittleEndianBytes(identifier * 3u + 2399141888u)));
                    recipient.GetPropertyHolder().GetRecords().Add(Constants.RecipientEntryTag, PropertyItem.CreateFromLongPair(Constants.RecipientEntryTag, 4L, 50391043L));
                    recipient.GetPropertyHolder().GetRecords().Add(Constants.RowIdTag, PropertyItem.CreateFromLongPair(Constants.RowIdTag, identifier, 0L));
                    count--;
                }
                // A recipient is added only after all its records are read, so one cut off by an
                // exception is dropped.
                recipientCollection.Add(recipient);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            reader.Close();
        }
        return recipientCollection;
    }
    #endregion
}
