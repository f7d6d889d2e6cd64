/// <summary>
/// Wraps one ItemBase as a ContentItem. The constructor picks an EmbeddedMessage or a
/// ConversationItem branch by runtime type. That branch passes the sender, the Cc and To
/// collections and other values to fow, and caches the read flag. Qualifying attachments are then
/// added to fox. Later accessors read the kept item or cached flag, not fow.
/// </summary>
internal class ItemRuleWrapper : ContentItem
{
    private EmbeddedMessage message;
    private ConversationItem conversationItem;
    private ItemBase item;

    private bool isRead;

    /// <summary>从ItemBase初始化ItemRuleWrapper的新实例</summary>
    /// <param name="source">用于构造消息对象。</param>
    internal ItemRuleWrapper(ItemBase source)
    {
        fow.twp(source.bok());
        // Both casts use as, so a source of neither type leaves both fields null, skips both
        // branches and keeps isRead false.
        this.message = source as EmbeddedMessage;
        this.conversationItem = source as ConversationItem;
        this.item = source;
        if (this.message != null)
        {
            // When btj() returns null, fow.tws is not called for this message.
            if (message.btj() != null)
            {
                fow.tws(new RenvoNex.MailAddress(message.btj().Item.jpj(), message.btj().Item.jpi(), true));
            }
            fow.twu(ItemRuleWrapper.ToMailAddressCollection((ItemBase)message, message.CcRecipients, message.bqu()));
            fow.twv(ItemRuleWrapper.ToMailAddressCollection((ItemBase)message, message.ToRecipients, message.bqw()));
            fow.twp(message.bqb());
            fow.twu(message.btk());
            this.isRead = message.btm();
        }
        else if (this.conversationItem != null)
        {
            fow.tws(new RenvoNex.MailAddress(conversationItem.GetSender().Item.jpj(), conversationItem.GetSender().Item.jpi(), true));
            // Passing null recipients forces ToMailAddressCollection onto the bqu()/bqw() string,
            // so at most one address results.
            fow.twu(ItemRuleWrapper.ToMailAddressCollection((ItemBase)conversationItem, (EmailAddressType[])null, conversationItem.bqu()));
            fow.twv(ItemRuleWrapper.ToMailAddressCollection((ItemBase)conversationItem, (EmailAddressType[])null, conversationItem.bqw()));
            fow.twp(conversationItem.bqb());
            fow.twu(conversationItem.GetDisplayName());
            this.isRead = conversationItem.IsRead();
        }
        // An item with no attachment array returns here with fox untouched.
        if (source.Attachments == null)
            return;
        AttachmentBase[] attachments = source.Attachments;
        int index = 0;
        while (index < attachments.Length)
        {
            AttachmentBase fileInformation;
            AttachmentInfo fileData;
            // Only attachments for which AttachmentInfo.kpr returns true add their out value to
            // fox.
            if (AttachmentInfo.kpr(fileInformation = attachments[index], out fileData))
                fox.Add(fileData);
            ++index;
        }
    }

    /// <summary>Gets Source Message Object.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ItemBase Item()
    {
        return this.item;
    }

    /// <summary>Gets the employed Microsoft Exchange Web Service Message Object.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public EmbeddedMessage Message()
    {
        return this.message;
    }

    /// <summary>Gets the identifier of the corresponding item.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetItemId()
    {
        // A TaskData2 takes its id from rzd() on bof(); every other item uses Id.
        if (!(this.item is TaskData2))
            return this.item.bof().Id;
        return this.item.bof().rzd();
    }

    /// <summary>Gets a flag indicating whether the item has been read.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsRead()
    {
        return this.isRead;
    }

    /// <summary>Gets a flag indicating if there is any attachment presented.</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool HasAttachments()
    {
        // If HasAttachmentsSpecified is false, bqy() is ignored and the result is false.
        if (this.item.HasAttachmentsSpecified)
            return this.item.bqy();
        return false;
    }

    /// <summary>Utility function to convert EWS Recipients to RenvoNex Recipients.</summary>
    internal static RenvoNex.MailAddressCollection ToMailAddressCollection(ItemBase item, EmailAddressType[] recipients, string fallbackAddress)
    {
        RenvoNex.MailAddressCollection mailAddressCollection = new RenvoNex.MailAddressCollection();
        // A non-empty array wins, one address per entry from jpj() and jpi(). Otherwise
        // fallbackAddress is added with an empty first argument. Example: null recipients and a
        // set fallback give a one-entry collection. Both absent give an empty collection, never
        // null.
        if (recipients != null && recipients.Length > 0)
        {
            for (int index = 0; index < recipients.Length; ++index)
            {
                RenvoNex.MailAddress mailAddress = new RenvoNex.MailAddress(recipients[index].jpj(), recipients[index].jpi(), true);
                mailAddressCollection.Add(mailAddress);
            }
        }
        else if (fallbackAddress != null)
            mailAddressCollection.Add(new RenvoNex.MailAddress("", fallbackAddress, true));
        return mailAddressCollection;
    }
}
