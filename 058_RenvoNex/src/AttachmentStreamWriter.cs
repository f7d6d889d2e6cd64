/*
 * Builds a little-endian property stream for a message. It writes a 32-byte header of counts, then
 * one record per property held in the inherited store. Serialize takes its counts from the wrapped
 * message. SerializeRange takes them from its arguments.
 */
using System.IO;
using RenvoNex.Outlook;

internal class AttachmentStreamWriter : PropertyStreamBase
{
	public AttachmentStreamWriter(OutlookMessage message)
	{
		oma = message;
	}

	internal AttachmentStreamWriter()
	{
	}

	/// <summary>
	/// Does not read the message field, so it works after the parameterless constructor. The
	/// next-attachment-id slot simply equals attachmentCount, with no scan of existing attachments.
	/// </summary>
	internal MemoryStream SerializeRange(int recipientCount, int attachmentCount)
	{
		MapiProperty property;
		MemoryStream memoryStream = new MemoryStream();
		// Header layout is 8 zero bytes, recipient count, next attachment id, recipient count,
		// attachment count, and 8 more zero bytes, so the header is 32 bytes.
		memoryStream.Write(new byte[8], 0, 8);
		memoryStream.Write(RtfCompression.EncodeInt32(recipientCount), 0, 4);
		int nextAttachmentId = attachmentCount;
		memoryStream.Write(RtfCompression.EncodeInt32(nextAttachmentId), 0, 4);
		memoryStream.Write(RtfCompression.EncodeInt32(recipientCount), 0, 4);
		memoryStream.Write(RtfCompression.EncodeInt32(attachmentCount), 0, 4);
		memoryStream.Write(new byte[8], 0, 8);

		// Adds the fixed value to the store only when attachments exist and the tag is absent, so
		// repeated calls do not overwrite it. It must run before the loop so the value is written.
		if (attachmentCount > 0 && GetStore().__n6b86b273ff34fce19d6b804e(236650507L) == null)
		{
			byte[] value = new byte[] { 1, 0, 111, 0, 110, 0, 116, 0 };
			GetStore().__n5feceb66ffc86f38d952786c(236650507L, MapiProperty.CreateFromBytes(236650507L, value));
		}

		foreach (long tag in base.GetStore().__n4e07408562bedb8b60ce05c1())
		{
			memoryStream.Write(PropertyStreamBase.ToLittleEndianBytes(tag), 0, 4);
			property = base.GetStore().__n6b86b273ff34fce19d6b804e(tag);

            // Each record is the 4-byte tag, a 6 or 2 flag byte, three zero bytes, then the value.
            var defaultKind = property.IsDefaultKind();
            if (defaultKind)
                memoryStream.WriteByte(6);
            else
                memoryStream.WriteByte(2);

            memoryStream.WriteByte(0);
			memoryStream.WriteByte(0);
			memoryStream.WriteByte(0);
			// Short values are left-padded to 8 bytes: 3-byte data gets 5 zero bytes first. Data
			// of 8 or more bytes is written with no padding.
			int padding = 8 - property.Data().Length;

			while (padding > 0)
			{
				memoryStream.WriteByte(0);
				padding--;
			}

			memoryStream.Write(property.Data(), 0, property.Data().Length);
		}

		return memoryStream;
	}

	protected override MemoryStream Serialize()
	{
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(new byte[8], 0, 8);
		memoryStream.Write(RtfCompression.EncodeInt32((long) this.oma.__n8527a891e224136950ff32ca().Count), 0, 4);
		// Starts at the attachment count and is raised to the largest stored id plus one. Two
		// attachments with ids 0 and 5 give max(2, 6) = 6. Attachments without that id are
		// skipped.
		int nextAttachmentId = this.oma.__n624b60c58c9d8bfb6ff1886c().Count;

		foreach (IOutlookAttachment item in this.oma.__n624b60c58c9d8bfb6ff1886c())
		{
			// A cast failure throws InvalidCastException if the list holds another
			// IOutlookAttachment type.
			OutlookAttachment attachment = (OutlookAttachment) item;
			if (!attachment.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.tha))
				continue;
			int attachmentId = attachment.GetStore().__n6b86b273ff34fce19d6b804e(ConstantHolder.tha).ReadInt32() + 1;
			if (nextAttachmentId < attachmentId)
				nextAttachmentId = attachmentId;
		}

		memoryStream.Write(RtfCompression.EncodeInt32((long) nextAttachmentId), 0, 4);
		memoryStream.Write(RtfCompression.EncodeInt32((long) this.oma.__n8527a891e224136950ff32ca().Count), 0, 4);
		int attachmentCount = this.oma.__n624b60c58c9d8bfb6ff1886c().Count;
		memoryStream.Write(RtfCompression.EncodeInt32((long) attachmentCount), 0, 4);
		memoryStream.Write(new byte[8], 0, 8);

		if (this.oma.__n624b60c58c9d8bfb6ff1886c().Count > 0 && GetStore().__n6b86b273ff34fce19d6b804e(236650507L) == null)
		{
			byte[] value = new byte[] { 1, 0, 111, 0, 110, 0, 116, 0 };
			GetStore().__n5feceb66ffc86f38d952786c(236650507L, MapiProperty.CreateFromBytes(236650507L, value));
		}

        foreach (long tag in base.GetStore().__n4e07408562bedb8b60ce05c1())
		{
			memoryStream.Write(PropertyStreamBase.ToLittleEndianBytes(tag), 0, 4);
			MapiProperty property = base.GetStore().__n6b86b273ff34fce19d6b804e(tag);
            if (property.IsDefaultKind())
				memoryStream.WriteByte(6);
			else
				memoryStream.WriteByte(2);

            memoryStream.WriteByte(0);
			memoryStream.WriteByte(0);
			memoryStream.WriteByte(0);
			int padding = 8 - property.Data().Length;

			while (padding > 0)
			{
				memoryStream.WriteByte(0);
				padding--;
			}

			memoryStream.Write(property.Data(), 0, property.Data().Length);
		}

		return memoryStream;
	}
}
