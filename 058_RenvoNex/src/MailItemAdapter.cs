/// <summary>
/// Wraps a MessageItem as a FolderEntry by copying its body, sender, recipients, sent date,
/// category, read state and attachments into MessageWriter at construction. The item is tried as a
/// DraftMailItem first and as a ConversationItem second, and only one of those branches fills the
/// headers. A plain MessageItem gets only its body and attachments. Item id and attachment flag are
/// read from the wrapped item on each call, while read state is the value captured at construction.
/// </summary>
internal class MailItemAdapter : FolderEntry
{
    private DraftMailItem composedItem;

    private ConversationItem conversationItem;

    private MessageItem sourceItem;
    private bool isRead;

    internal MailItemAdapter(MessageItem item)
    {
        MessageWriter.SetBody(item.GetBody());
        composedItem = item as DraftMailItem;
        conversationItem = item as ConversationItem;
        sourceItem = item;
        if (composedItem != null)
        {
            // A draft may have no sender, and then From is left unset.
            if (composedItem.GetSender() != null)
            {
                MessageWriter.SetFrom(new RenvoNex.MailAddress(composedItem.GetSender().Item.EmailAddress, composedItem.GetSender().Item.Name, true));
            }
            // When a recipient list is null or empty, the summary text becomes the single Cc entry
            // and the note text the single To entry.
            MessageWriter.SetCc(CreateAddressCollection(composedItem, composedItem.CcRecipients, composedItem.GetSummary()));
            MessageWriter.SetTo(CreateAddressCollection(composedItem, composedItem.ToRecipients, composedItem.GetNote()));
            MessageWriter.SetDate(composedItem.GetDateTimeSent());
            MessageWriter.SetCategory(composedItem.GetCategory());
            isRead = composedItem.GetIsRead();
        }
        else if (conversationItem != null)
        {
            MessageWriter.SetFrom(new RenvoNex.MailAddress(conversationItem.From.Item.EmailAddress, conversationItem.From.Item.Name, true));
            // No recipient arrays are passed here, so Cc and To come only from the summary and
            // note text, and stay empty when those are null.
            MessageWriter.SetCc(CreateAddressCollection(conversationItem, null, conversationItem.GetSummary()));
            MessageWriter.SetTo(CreateAddressCollection(conversationItem, null, conversationItem.GetNote()));
            MessageWriter.SetDate(conversationItem.GetDateTimeSent());
            MessageWriter.SetCategory(conversationItem.Category);
            isRead = conversationItem.IsRead;
        }
        if (item.Attachments != null && item.Attachments.Length > 0)
        {
            foreach (Attachment5 attachment in item.Attachments)
            {
                AttachmentFactory created;
                // Attachments the factory cannot convert are skipped without failing the whole
                // item.
                if (AttachmentFactory.TryCreate(attachment, out created))
                {
                    Attachments.Add(created);
                }
            }
        }
    }
    
    public MessageItem SourceItem
    {
        get { return sourceItem; }
    }
    
    public DraftMailItem ComposedItem
    {
        get { return composedItem; }
    }

    public override string GetItemId()
    {
        // Tasks take their id from GetTaskId on the recipient, and every other item uses the
        // recipient's Id.
        if (sourceItem is ExchangeTask)
        {
            return sourceItem.GetRecipient().GetTaskId();
        }
        return sourceItem.GetRecipient().Id;
    }
    
    public override bool GetIsRead()
    {
        return isRead;
    }
    
    public override bool GetHasAttachments()
    {
        // When the flag is not specified, the result is false and the item's value is not read.
        if (sourceItem.HasAttachmentsSpecified)
        {
            return sourceItem.GetHasAttachments();
        }
        return false;
    }

    /// <summary>
    /// Builds one MailAddress per recipient. The fallback text is used only when the list is null
    /// or empty, and then only as a display name with an empty address. For example, no recipients
    /// and a fallback of "Team" give one entry, ("", "Team").
    /// </summary>
    internal static RenvoNex.MailAddressCollection CreateAddressCollection(MessageItem item, Mailbox[] recipients, string fallbackAddress)
    {
        RenvoNex.MailAddressCollection addresses = new RenvoNex.MailAddressCollection();
        if (recipients != null && recipients.Length != 0)
        {
            for (int i = 0; i < recipients.Length; i++)
            {
                RenvoNex.MailAddress address = new RenvoNex.MailAddress(recipients[i].EmailAddress, recipients[i].Name, true);
                addresses.Add(address);
            }
        }
        else if (fallbackAddress != null)
        {
            addresses.Add(new RenvoNex.MailAddress("", fallbackAddress, true));
        }
        return addresses;
    }
}
