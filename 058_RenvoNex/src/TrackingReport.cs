/*
 * Copies a MessageTrackingReport into a snapshot: the constructor reads the sender, message id,
 * submit time, original recipients and per-recipient tracking events once. On each call,
 * OriginalRecipients returns the result of Clone on the stored collection, and RecipientEvents
 * returns a fresh array.
 */
using System;

using RenvoNex;

internal sealed class TrackingReport
{

    private MailAddress sender;
    private string messageId;
    private DateTime submitTime;
    private RecipientTrackingEvent[] recipientTrackingEvents;

    private MailAddressCollection originalRecipients = new MailAddressCollection();

    internal TrackingReport(MessageTrackingReport messageTrackingReport)
    {
        // A null report throws ArgumentNullException before any field is set.
        if (messageTrackingReport == null)
        {
            throw new ArgumentNullException("messageTrackingReport");
        }
        // Sender stays null when the report has none.
        if (messageTrackingReport.GetSender() != null)
        {
            this.sender = new MailAddress(messageTrackingReport.GetSender());
        }
        // Get the message ID
        this.messageId = messageTrackingReport.GetMessageId();
        // If no submit time was sent, submitTime keeps default(DateTime), so ReportDate returns
        // DateTime.MinValue.
        if (messageTrackingReport.SubmitTimeSpecified)
        {
            this.submitTime = messageTrackingReport.GetSubmitTime();
        }
        // Gather the original recipients
        if (messageTrackingReport.OriginalRecipients != null)
        {
            for (int i = 0; i < messageTrackingReport.OriginalRecipients.Length; i++)
            {
                // Null entries are dropped, so three inputs with one null yield two addresses.
                if (messageTrackingReport.OriginalRecipients[i] != null)
                {
                    this.originalRecipients.Add(new MailAddress(messageTrackingReport.OriginalRecipients[i]));
                }
            }
        }
        // Create the recipient trace events
        if (messageTrackingReport.RecipientTrackingEvents != null)
        {
            // The array keeps the source length and index positions. A null source event leaves
            // null at the same index, so [a, null] becomes [event(a), null].
            this.recipientTrackingEvents = new RecipientTrackingEvent[messageTrackingReport.RecipientTrackingEvents.Length];
            for (int i = 0; i < this.recipientTrackingEvents.Length; i++)
            {
                if (messageTrackingReport.RecipientTrackingEvents[i] != null)
                {
                    this.recipientTrackingEvents[i] = new RecipientTrackingEvent(messageTrackingReport.RecipientTrackingEvents[i]);
                }
            }
        }
    }

    /// <summary>
    /// Gets the sender that the message is from.
    /// </summary>
    public MailAddress Sender
    {
        get
        {
            return this.sender;
        }
    }

    /// <summary>
    /// Gets the message id.
    /// </summary>
    public string MessageId
    {
        get
        {
            return this.messageId;
        }
    }

    /// <summary>
    /// Gets the submit time of the message.
    /// </summary>
    public DateTime ReportDate
    {
        get
        {
            return this.submitTime;
        }
    }

    /// <summary>
    /// Gets a copy of the original recipients.
    /// </summary>
    public MailAddressCollection OriginalRecipients
    {
        get
        {
            if (this.originalRecipients == null)
            {
                return null;
            }
            return this.originalRecipients.Clone();
        }
    }

    /// <summary>
    /// Gets an array of <see cref="RecipientTrackingEvent"/> objects, one for each recipient
    /// </summary>
    public RecipientTrackingEvent[] RecipientEvents
    {
        get
        {
            if (this.recipientTrackingEvents == null)
            {
                return null;
            }

            // This copies only the references: replacing entries in the result does not touch the
            // stored array, but each event object is shared.
            RecipientTrackingEvent[] copy = new RecipientTrackingEvent[this.recipientTrackingEvents.Length];
            this.recipientTrackingEvents.CopyTo(copy, 0);
            return copy;
        }
    }
}
