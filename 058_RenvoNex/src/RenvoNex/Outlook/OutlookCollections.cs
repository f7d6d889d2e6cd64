namespace RenvoNex.Outlook
{
    // The owning message of a recipient or attachment collection (null for a free-standing one);
    // the constructors set it and Add/Insert write through it.
    public partial class OutlookRecipientCollection
    {
        internal OutlookMessage2 header;
    }

    public partial class OutlookAttachmentCollection
    {
        internal OutlookMessage2 ownerMessage;
    }
}
