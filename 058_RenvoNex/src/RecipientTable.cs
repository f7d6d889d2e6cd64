/*
 * Parses a binary recipient table into a recipient collection that is not attached to a message.
 * The data starts with a 32-bit count and then holds records, each a 32-bit property count
 * followed by that many MapiValue entries read from the same reader. Records are read until the
 * stream position reaches its length. Any exception ends parsing and returns the recipients added
 * so far, and the reader is closed in every case.
 */
using System;
using System.IO;
using RenvoNex.Implementation.Messages;
using RenvoNex.Outlook;

internal static class RecipientTable
{
	internal static OutlookRecipientCollection ParseRecipients(byte[] data)
	{
		BinaryReader binaryReader = new BinaryReader(new MemoryStream(data));
		OutlookRecipientCollection outlookRecipientCollection = new OutlookRecipientCollection((OutlookMessage)null);
		try
		{
			// Read once and reused for every recipient when deriving the entry and row-id values
			// below.
			uint recipientCount = binaryReader.ReadUInt32();
			Recipient recipient;
			while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
			{
				uint propertyCount = binaryReader.ReadUInt32();
				recipient = new Recipient();
				while (propertyCount > 0)
				{
					MapiValue mapiValue = new MapiValue(binaryReader);
					MapiProperty property = mapiValue.Value();
					TNEFPropertyType attributeType = mapiValue.AttributeType();
					switch (attributeType)
					{
					// A Unicode string's recorded length is its data length plus 2; an 8-bit
					// string gets plus 1, so 10 bytes of data record 12 or 11.
					case TNEFPropertyType.TypeUnicode:
						recipient.AddExtendedProperty(property, MapiProperty.DefaultKind, mapiValue.PropertyTag());
						recipient.ExtendedProperties().Items().Set(mapiValue.PropertyTag(), MapiProperty.CreateFromLong(mapiValue.PropertyTag(), property.Data().Length + 2));
						break;
					case TNEFPropertyType.TypeString8:
						recipient.AddExtendedProperty(property, MapiProperty.DefaultKind, mapiValue.PropertyTag());
						recipient.ExtendedProperties().Items().Set(mapiValue.PropertyTag(), MapiProperty.CreateFromLong(mapiValue.PropertyTag(), property.Data().Length + 1));
						break;
					case TNEFPropertyType.TypeBinary:
						recipient.AddExtendedProperty(property, MapiProperty.DefaultKind, mapiValue.PropertyTag());
						// Binary data keeps its raw length, paired with a fixed second value.
						recipient.ExtendedProperties().Items().Set(mapiValue.PropertyTag(), MapiProperty.CreateFromLongPair(mapiValue.PropertyTag(), property.Data().Length, 50391043L));
						break;
					default:
						recipient.ExtendedProperties().Items().Set(mapiValue.PropertyTag(), property);
						break;
					}
					// These three entries are set again after each property, so each recipient
					// keeps the values from the last pass; they depend only on recipientCount, not
					// on the recipient.
					recipient.PropertyStoreAccessor().Set(ConstantHolder.RecipientEntryTag, MapiProperty.CreateFromBytes(ConstantHolder.RecipientEntryTag, RtfCompression.EncodeInt32(recipientCount * 3u + 2399141888u)));
					recipient.ExtendedProperties().Items().Set(ConstantHolder.RecipientEntryTag, MapiProperty.CreateFromLongPair(ConstantHolder.RecipientEntryTag, 4L, 50391043L));
					recipient.ExtendedProperties().Items().Set(ConstantHolder.RowIdTag, MapiProperty.CreateFromLongPair(ConstantHolder.RowIdTag, recipientCount, 0L));
					propertyCount--;
				}
				outlookRecipientCollection.Add(recipient);
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			binaryReader.Close();
		}
		return outlookRecipientCollection;
	}
}
