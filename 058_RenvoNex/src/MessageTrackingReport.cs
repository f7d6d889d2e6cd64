using System;
using System.Collections.Specialized;
using RenvoNex;
using RenvoNex.Outlook;

/// <summary>
/// Read-only view of one message-tracking event, copied out of its wire form when it is
/// constructed.
/// </summary>
internal sealed class MessageTrackingReport
{
    internal MessageTrackingReport(MessageTrackingEvent item)
    {
        if (item == null)
        {
            throw new ArgumentNullException("eventType");
        }
        // Optional wire booleans count only when their Specified flag is set; an unset flag reads
        // as false.
        this.hiddenRecipientFlag = item.BccRecipientSpecified && item.BccRecipient;
        this.datetime = item.DateTime;
        // An event type outside the known enum leaves DeliveryStatus null instead of holding a
        // number.
        if (Enum.IsDefined(typeof(MessageTrackingDeliveryStatusType), item.EventType))
            this.deliveryStatus = item.EventType.ToString();
        this.forwardedAddr = item.FromRecipients == null ? null : new MailAddress(item.FromRecipients);
        this.eventDetail = item.MessageSubject;
        // Null event data leaves the collection empty, never null.
        if (item.EventData != null)
            this.addresses.AddRange(item.EventData);
        this.reFlag = item.HiddenRecipientSpecified && item.HiddenRecipient;
        // An id that is not a valid uint leaves InternalId at 0.
        if (item.InternalId != null)
            uint.TryParse(item.InternalId, out this.msgId);
        this.source = item.Message;
        this.recivedDateTime = item.RecivedDateTime;
    }

    /// <summary>
    /// Occur time of event
    /// </summary>
    public DateTime EventTime
    {
        get
        {
            return this.datetime;
        }
    }

    public MailAddress Recipient
    {
        get
        {
            return this.forwardedAddr;
        }
    }

    public string DeliveryStatus
    {
        get
        {
            return this.deliveryStatus;
        }
    }

    public string MessageSubject
    {
        get
        {
            return this.eventDetail;
        }
    }

    public StringCollection EventData
    {
        get
        {
            return this.addresses;
        }
    }

    public string ServerHostname
    {
        get
        {
            return this.source;
        }
    }

    /// <summary>
    /// Internal Id of message
    /// </summary>
    public uint InternalId
    {
        get
        {
            return this.msgId;
        }
    }


    private DateTime datetime;
    private MailAddress forwardedAddr;
    private string deliveryStatus;
    private string eventDetail;
    private StringCollection addresses = new StringCollection();
    private string source;
    private uint msgId;
    private bool hiddenRecipientFlag;
    private bool reFlag;
    private string recivedDateTime;

    public bool HasBccRecipient
    {
        get { return this.hiddenRecipientFlag; }
    }

    public bool HasHiddenRecipient
    {
        get { return this.reFlag; }
    }

    /// <summary>
    /// Returns the received date-time text from the event.
    /// </summary>
    public string MessageIdentity
    {
        get { return this.recivedDateTime; }
    }
}
