// The names MsgPropertyWriter (the .msg writer of a pst message row) reads a MessageModel by:
// its code page, its recipient rows (Entries) and its attachment rows (Trailers), as PstStore
// builds it (new MessageModel(properties, recipients, attachments)).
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

    internal EntryCollection GetAttachments()
    {
        return Trailers;
    }
}
