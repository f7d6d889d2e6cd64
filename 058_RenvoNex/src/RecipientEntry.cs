/// <summary>
/// Holds a recipient kind and a count, and builds a matching recipient node on demand.
/// CreateRecipient maps Contact, Group, Resource and Response to their own types and copies the
/// count onto the new node. Any other kind returns null without setting a count.
/// </summary>
internal sealed class RecipientEntry : RecurrenceBase
{
    private RecipientKind recipientType;

    public RecipientEntry(RecipientKind kind, int count)
    {
        SetRecipientType(kind);
        SetCount(count);
    }

    public RecipientKind RecipientType
    {
        get { return recipientType; }
    }

    public void SetRecipientType(RecipientKind value)
    {
        recipientType = value;
    }

    internal override CalendarNode CreateRecipient()
    {
        ResponseBase3 recipient = null;
        switch (RecipientType)
        {
            case RecipientKind.Contact:
                recipient = new RecipientContact();
                break;
            case RecipientKind.Group:
                recipient = new RecipientGroup();
                break;
            case RecipientKind.Resource:
                recipient = new RecipientResource();
                break;
            case RecipientKind.Response:
                recipient = new ResponseFactory();
                break;
            default:
                return null;
        }
        recipient.SetCount(GetCount());
        return recipient;
    }
}
