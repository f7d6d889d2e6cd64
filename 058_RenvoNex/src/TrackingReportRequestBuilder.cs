/*
 * Collects the settings for a message tracking report and turns them into a
 * GetMessageTrackingReportRequest through BuildRequest. The item id and subject are required and
 * must be non-empty from construction onward. The recipient, notes and template are optional, and
 * BuildRequest copies them only when they hold a usable value. The queue-events flag is always
 * sent.
 */
using System;
using RenvoNex;
using RenvoNex.Outlook;

internal sealed class TrackingReportRequestBuilder
{
    private string itemId = null;
    private ReportTemplateKind reportTemplateType;
    private MailAddress recipient = null;
    private string subject = null;
    private bool requestQueueEvents = false;
    private string notes = null;

    public TrackingReportRequestBuilder(string itemId, string subject)
    {
        // Assigning through the properties rather than the fields applies the non-empty check, so
        // a null or empty argument throws ArgumentException in the constructor.
        this.ItemId = itemId;
        this.Subject = subject;
    }

    public string ItemId
    {
        get
        {
            return this.itemId;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("non-empty string");
            }
            this.itemId = value;
        }
    }

    public ReportTemplateKind ReportTemplateType
    {
        get
        {
            return this.reportTemplateType;
        }
        set
        {
            this.reportTemplateType = value;
        }
    }

    public MailAddress Recipient
    {
        get
        {
            return this.recipient;
        }
        set
        {
            this.recipient = value;
        }
    }

    public string Subject
    {
        get
        {
            return this.subject;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("non-empty string");
            }
            this.subject = value;
        }
    }

    public bool RequestQueueEvents
    {
        get
        {
            return this.requestQueueEvents;
        }
        set
        {
            this.requestQueueEvents = value;
        }
    }

    public string Notes
    {
        get
        {
            return this.notes;
        }
        set
        {
            this.notes = value;
        }
    }

    internal GetMessageTrackingReportRequest BuildRequest()
    {
        GetMessageTrackingReportRequest request = new GetMessageTrackingReportRequest();

        if (!string.IsNullOrEmpty(this.Subject))
        {
            request.Subject = this.Subject;
        }
        // ReportTemplateKind is cast to MessageTrackingReportTemplateType by its numeric value. If
        // that number names no member of the target enum, TemplateType is left unset.
        if (Enum.IsDefined(typeof(MessageTrackingReportTemplateType), (MessageTrackingReportTemplateType)this.ReportTemplateType))
        {
            request.TemplateType = (MessageTrackingReportTemplateType)this.ReportTemplateType;
        }
        if (this.Recipient != null)
        {
            request.ReturnAddress = this.Recipient.ToMailboxType();
        }
        if (!string.IsNullOrEmpty(this.ItemId))
        {
            request.MessageId = this.ItemId;
        }

        if (!string.IsNullOrEmpty(this.Notes))
        {
            request.Body = this.Notes;
        }

        // XmlSerializer writes a value-type member only when its Specified companion is true, so
        // setting it unconditionally sends ReturnQueueEvents even when it is false.
        request.ReturnQueueEvents = this.RequestQueueEvents;
        request.ReturnQueueEventsSpecified = true;

        return request;
    }
}
