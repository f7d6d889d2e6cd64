using RenvoNex.Outlook;

// The coded names the .msg -> mail conversion (MessageConverter) reads a recipient by: its type,
// address and display name (the twin MimeConverter reads RecipientType/EmailAddress/DisplayName).
internal partial class OutlookRecipient
{
    internal OutlookRecipientType __n19581e27de7ced00ff1ce50b()
    {
        return ((IOutlookRecipient)this).RecipientType;
    }

    internal string __n4b227777d4dd1fc61c6f884f()
    {
        return ((IOutlookRecipient)this).EmailAddress;
    }

    internal string __n7902699be42c8a8e46fbbb45()
    {
        return ((IOutlookRecipient)this).DisplayName;
    }
}

// The recipient's type, address and name as the meeting-request conversion reads them (the
// IOutlookRecipient members, which the class implements explicitly).
internal partial class OutlookRecipient
{
    public OutlookRecipientType RecipientType
    {
        get { return ((IOutlookRecipient)this).RecipientType; }
    }

    public string EmailAddress
    {
        get { return ((IOutlookRecipient)this).EmailAddress; }
    }

    public string DisplayName
    {
        get { return ((IOutlookRecipient)this).DisplayName; }
    }
}
