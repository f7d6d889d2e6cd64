// The names MsgPropertyWriter (the .msg writer of a pst message row) reads a MessageModel by:
// its code page, its recipient rows (Entries) and its attachment rows (Trailers), as PstStore
// builds it (new MessageModel(properties, recipients, attachments)): recipient rows are StorageItems (ItemCollection4,
// the ItemCollection4.cs copy), attachment rows EntryReferences (embedded message = Source(), embedded object storage =
// Target()). The compiled EntryCollection is another class under the same name (MailTemplate.2.cs's Collection<MailMessage2>) and no
// copy holds the pst model's, so the plain Collection<EntryReference> is named here; MessageModel.cs (MIME side) takes the same
// type.
internal sealed partial class MessageModel
{
    internal int GetCodePage()
    {
        return CodePage;
    }

    internal ItemCollection4 GetRecipients()
    {
        return Entries;
    }

    internal System.Collections.ObjectModel.Collection<EntryReference> GetAttachments()
    {
        return Trailers;
    }
}
