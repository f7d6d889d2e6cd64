/// <summary>
/// Copies a MessageTrackingReportData into a read-only report holding the sender, message id,
/// submit time, original recipients and per-recipient tracking events. The getters for recipients
/// and events hand out copies, so callers cannot change the stored collection or array.
/// </summary>
internal sealed class MessageTrackingReport
{
    private RenvoNex.MailAddress senderAddress;
    private string messageId;
    private System.DateTime submitTime;
    private MessageTrackingEvent[] recipientEvents;
    /// <summary>
    /// Starts as an empty collection, so OriginalRecipients returns an empty clone rather than null
    /// when the source has no recipients.
    /// </summary>
    private RenvoNex.MailAddressCollection originalRecipients = new RenvoNex.MailAddressCollection();
    
    internal MessageTrackingReport(MessageTrackingReportData messageTrackingReport)
    {
        if (messageTrackingReport == null)
        {
            throw new System.ArgumentNullException("messageTrackingReport");
        }
        // A null sender leaves SenderAddress null.
        if (messageTrackingReport.Sender != null)
        {
            senderAddress = new RenvoNex.MailAddress(messageTrackingReport.Sender);
        }
        messageId = messageTrackingReport.MessageId;
        // Without the Specified flag, the submit time stays default(DateTime).
        if (messageTrackingReport.SubmitTimeSpecified)
        {
            submitTime = messageTrackingReport.SubmitTime;
        }
        if (messageTrackingReport.OriginalRecipients != null)
        {
            for (int i = 0; i < messageTrackingReport.OriginalRecipients.Length; i++)
            {
                // Null entries are dropped, so this collection can be shorter than the source
                // array.
                if (messageTrackingReport.OriginalRecipients[i] != null)
                {
                    originalRecipients.Add(new RenvoNex.MailAddress(messageTrackingReport.OriginalRecipients[i]));
                }
            }
        }
        if (messageTrackingReport.RecipientTrackingEvents != null)
        {
            // Unlike recipients, events keep the source length, and a null source event leaves a
            // null slot at the same index. Three events with a null middle one give {e0, null,
            // e2}.
            recipientEvents = new MessageTrackingEvent[messageTrackingReport.RecipientTrackingEvents.Length];
            for (int i = 0; i < recipientEvents.Length; i++)
            {
                if (messageTrackingReport.RecipientTrackingEvents[i] != null)
                {
                    recipientEvents[i] = new MessageTrackingEvent(messageTrackingReport.RecipientTrackingEvents[i]);
                }
            }
        }
    }
    
    public RenvoNex.MailAddress SenderAddress
    {
        get { return senderAddress; }
    }
    
    public string MessageId
    {
        get { return messageId; }
    }
    
    public System.DateTime SubmitTime
    {
        get { return submitTime; }
    }
    
    public RenvoNex.MailAddressCollection OriginalRecipients
    {
        get
        {
            if (originalRecipients == null)
            {
                return null;
            }
            return originalRecipients.Clone();
        }
    }
    
    public MessageTrackingEvent[] RecipientEvents
    {
        get
        {
            if (recipientEvents == null)
            {
                return null;
            }
            // Only the array is copied. The event objects in it are the same ones this report
            // holds.
            MessageTrackingEvent[] copy = new MessageTrackingEvent[recipientEvents.Length];
            recipientEvents.CopyTo(copy, 0);
            return copy;
        }
    }
}
