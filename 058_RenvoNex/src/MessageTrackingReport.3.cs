using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Tracking report for one message: sender, recipient, message id, submit time, original recipients
/// and per-recipient events.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class MessageTrackingReport
{
    private MailboxAddress sender;
    private MailboxAddress recipient;
    private string messageId;
    private DateTime submitTimeField;
    private bool submitTimeFieldSpecified;
    private MailboxAddress[] originalRecipients;
    private TrackingEvent[] recipientTrackingEventsField;
    private OofReplyMessages[] propertiesField;

    public MessageTrackingReport()
    {
    }

    public MailboxAddress GetSender()
    {
        return this.sender;
    }

    public void SetSender(MailboxAddress value)
    {
        this.sender = value;
    }

    public MailboxAddress GetRecipient()
    {
        return this.recipient;
    }

    public void SetRecipient(MailboxAddress value)
    {
        this.recipient = value;
    }

    public string GetMessageId()
    {
        return this.messageId;
    }

    public void SetMessageId(string value)
    {
        this.messageId = value;
    }

    public DateTime GetSubmitTime()
    {
        return this.submitTimeField;
    }

    public void SetSubmitTime(DateTime value)
    {
        this.submitTimeField = value;
    }

    /// <summary>
    /// Each original recipient is written as an Address element; null items are not allowed.
    /// </summary>
    [XmlArrayItem("Address", IsNullable=false)]
    public MailboxAddress[] OriginalRecipients
    {
        get
        {
            return this.originalRecipients;
        }
        set
        {
            this.originalRecipients = value;
        }
    }

    [XmlArrayItem("RecipientTrackingEvent", IsNullable=false)]
    public TrackingEvent[] RecipientTrackingEvents
    {
        get
        {
            return this.recipientTrackingEventsField;
        }
        set
        {
            this.recipientTrackingEventsField = value;
        }
    }

    [XmlArrayItem(IsNullable=false)]
    public OofReplyMessages[] Properties
    {
        get
        {
            return this.propertiesField;
        }
        set
        {
            this.propertiesField = value;
        }
    }

    /// <summary>
    /// SubmitTime is written only when this is true, since a DateTime cannot be null.
    /// </summary>
    [XmlIgnore]
    public bool SubmitTimeSpecified
    {
        get
        {
            return this.submitTimeFieldSpecified;
        }
        set
        {
            this.submitTimeFieldSpecified = value;
        }
    }
}
