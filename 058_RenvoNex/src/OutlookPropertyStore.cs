using System;
using System.IO;
using RenvoNex.Outlook;

/// <summary>
/// The message's top-level property stream ("__properties_version1.0"): an 8-byte reserved
/// header, the recipient count, the next free attachment id, the recipient and attachment counts,
/// 8 more reserved bytes, then one 16-byte record per stored property (4-byte tag, 6 for the
/// default kind or 2, three zero bytes, the data right-aligned in 8 bytes). OutlookMessage2 makes
/// it in _Initialize (cachedData); the record layout is the one the attachment and recipient stores
/// (PayloadBuilder, LongSetSerializer) write.
/// </summary>
internal class OutlookPropertyStore : VersionedPropertyStore
{
    private OutlookMessage2 source;

    public OutlookPropertyStore(OutlookMessage2 owner)
    {
        this.source = owner;
    }

    internal OutlookPropertyStore()
    {
    }

    protected override MemoryStream CreateBuffer()
    {
        AddAttachmentFlag(source.GetAttachments().Count);
        // The next attachment id is raised past the highest stored attachment number, so ids 0 and
        // 5 across two attachments give 6.
        int nextAttachmentId = source.GetAttachments().Count;
        foreach (IOutlookAttachment item in source.GetAttachments())
        {
            OutlookAttachment attachment = (OutlookAttachment)item;
            if (attachment.GetEntries().ContainsKey(ConstantTable.AttachmentIdProperty))
            {
                int candidateId = attachment.GetEntries().GetEntry(ConstantTable.AttachmentIdProperty).ReadInt32() + 1;
                if (nextAttachmentId < candidateId)
                    nextAttachmentId = candidateId;
            }
        }
        return BuildStream(source.GetRecipients().Count, nextAttachmentId, source.GetRecipients().Count, source.GetAttachments().Count);
    }

    /// <summary>
    /// The stream of a message that is not loaded, from the given counts (PstStore writes a pst
    /// message out as .msg so; as the twin BinaryRecordWriter.BuildBinary): the counts also stand as
    /// the next recipient and attachment ids.
    /// </summary>
    internal MemoryStream BuildStream(int recipientCount, int attachmentCount)
    {
        AddAttachmentFlag(attachmentCount);
        return BuildStream(recipientCount, attachmentCount, recipientCount, attachmentCount);
    }

    // The coded name PstStore calls BuildStream by.
    internal MemoryStream thb(int recipientCount, int attachmentCount)
    {
        return BuildStream(recipientCount, attachmentCount);
    }

    // The has-attachments flag is added when attachments exist.
    private void AddAttachmentFlag(int attachmentCount)
    {
        if (attachmentCount > 0 && GetEntries().GetEntry(ConstantTable.AttachmentPrefixTag) == null)
        {
            byte[] value = new byte[8] { 1, 0, 111, 0, 110, 0, 116, 0 };
            GetEntries().Set(ConstantTable.AttachmentPrefixTag, PropertyValue.CreateWithBytes(ConstantTable.AttachmentPrefixTag, value));
        }
    }

    private MemoryStream BuildStream(int nextRecipientId, int nextAttachmentId, int recipientCount, int attachmentCount)
    {
        MemoryStream ms = new MemoryStream();
        ms.Write(new byte[8], 0, 8);
        ms.Write(RtfCompression.ToLittleEndianBytes(nextRecipientId), 0, 4);
        ms.Write(RtfCompression.ToLittleEndianBytes(nextAttachmentId), 0, 4);
        ms.Write(RtfCompression.ToLittleEndianBytes(recipientCount), 0, 4);
        ms.Write(RtfCompression.ToLittleEndianBytes(attachmentCount), 0, 4);
        ms.Write(new byte[8], 0, 8);

        foreach (long tag in GetEntries().GetKeys())
        {
            ms.Write(VersionedPropertyStore.EncodeLong(tag), 0, 4);
            PropertyValue property = GetEntries().GetEntry(tag);
            ms.WriteByte(property.IsDefaultKind() ? (byte)6 : (byte)2);
            ms.WriteByte(0);
            ms.WriteByte(0);
            ms.WriteByte(0);
            for (int padding = 8 - property.Data().Length; padding > 0; padding--)
                ms.WriteByte(0);
            ms.Write(property.Data(), 0, property.Data().Length);
        }
        return ms;
    }

    // The store is filled through its entry table; a single entry is not saved on its own.
    public override void SaveEntry(PropertyValue value)
    {
        throw new NotSupportedException();
    }
}
