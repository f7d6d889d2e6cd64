/*
 * Adapts an ExchangeMessage to ItemBase by copying its topic, sender, recipient collections, send
 * time and other values into Properties during construction. It then adds to Extensions each
 * attachment that AttachmentParser.iga accepts. Which values get copied depends on whether the
 * item is a Message2 or a PostItem; an item that is neither contributes only its topic and
 * attachments. The source item is kept because GetDisplayName and IsShared read it on every call.
 */
using RenvoNex;

internal class MessageAdapter : ItemBase
{
    private Message2 reportItem;
    private PostItem postItem;
    private ExchangeMessage sourceItem;
    private bool flag;

    internal MessageAdapter(ExchangeMessage item)
    {
        Properties.ozg(item.GetConversationTopic());
        this.reportItem = item as Message2;
        this.postItem = item as PostItem;
        this.sourceItem = item;

        // Message2 is tested first, so an item that matches both types takes this branch. The
        // sender is copied only when bfk returns non-null.
        if (this.reportItem != null)
        {
            if (this.reportItem.bfk() != null)
            {
                Properties.ozj(new MailAddress(this.reportItem.bfk().Item.GetEmailAddress(), this.reportItem.bfk().Item.GetName(), true));
            }
            Properties.ozl(BuildAddressCollection(this.reportItem, this.reportItem.CcRecipients, this.reportItem.GetItemClass()));
            Properties.ozm(BuildAddressCollection(this.reportItem, this.reportItem.ToRecipients, this.reportItem.GetConversationIndex()));
            Properties.ozg(this.reportItem.GetDateTimeSent());
            Properties.ozl(this.reportItem.bfl());
            this.flag = this.reportItem.bfn();
        }
        else if (this.postItem != null)
        {
            if (this.postItem.nly() != null)
            {
                Properties.ozj(new MailAddress(this.postItem.nly().Item.GetEmailAddress(), this.postItem.nly().Item.GetName(), true));
            }
            // Post items pass null recipients, so each collection holds one address built from the
            // fallback string.
            Properties.ozl(BuildAddressCollection(this.postItem, null, this.postItem.GetItemClass()));
            Properties.ozm(BuildAddressCollection(this.postItem, null, this.postItem.GetConversationIndex()));
            Properties.ozg(this.postItem.GetDateTimeSent());
            Properties.ozl(this.postItem.nlw());
            this.flag = this.postItem.nma();
        }

        if (item.Attachments != null && item.Attachments.Length > 0)
        {
            Attachment3[] attachments = item.Attachments;
            for (int i = 0; i < attachments.Length; i++)
            {
                AttachmentParser parsed;
                // Attachments that iga rejects are skipped without an error.
                if (AttachmentParser.iga(attachments[i], out parsed))
                {
                    Extensions.Add(parsed);
                }
            }
        }
    }

    public ExchangeMessage SourceItem
    {
        get
        {
            return this.sourceItem;
        }
    }

    public Message2 ReportItem
    {
        get
        {
            return this.reportItem;
        }
    }

    /// <summary>
    /// ExchangeItem sources return nmn of the folder id; other sources return its raw Id.
    /// </summary>
    public override string GetDisplayName()
    {
        if (this.sourceItem is ExchangeItem)
        {
            return this.sourceItem.GetFolderId().nmn();
        }
        return this.sourceItem.GetFolderId().Id;
    }

    public override bool __n5feceb66ffc86f38d952786c
    {
        get
        {
            return this.flag;
        }
    }

    public override bool IsShared
    {
        get
        {
            // When the attachments flag was not sent, the item counts as not shared instead of
            // reading an unset value.
            if (this.sourceItem.HasAttachmentsSpecified)
            {
                return this.sourceItem.GetHasAttachments();
            }
            return false;
        }
    }

    /// <summary>
    /// Builds one MailAddress per recipient. When recipients is null or empty and fallbackName is
    /// non-null, it instead returns a single entry with an empty address and fallbackName as the
    /// name; for example, no recipients with fallback "X" gives one entry ("", "X"). Null
    /// recipients with a null fallback give an empty collection.
    /// </summary>
    internal static MailAddressCollection BuildAddressCollection(ExchangeMessage item, MailboxAddress[] recipients, string fallbackName)
    {
        MailAddressCollection addresses = new MailAddressCollection();
        if ((recipients == null || recipients.Length == 0) && fallbackName != null)
        {
            addresses.Add(new MailAddress("", fallbackName, true));
            return addresses;
        }
        if (recipients != null)
        {
            for (int i = 0; i < recipients.Length; i++)
            {
                MailAddress address = new MailAddress(recipients[i].GetEmailAddress(), recipients[i].GetName(), true);
                addresses.Add(address);
            }
        }
        return addresses;
    }
}
