/*
 * Turns an Outlook entry into an EmailMessage and writes it to a stream. ApplyMessageFields copies
 * the entry's start, end, duration, entry type, company and To-recipients into message headers.
 * PropertyToContainer renders the same values as an HTML summary and inserts it into the HTML body
 * the base class produces. The Labels dictionary, shared by both HTML steps on one instance, can
 * override each label's HTML template and the date format. Save converts through ToContainer, then
 * writes Eml and Mht output the same way.
 */
using System;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;
using System.IO;

class OutlookEntryFormatter : MessageWriter2
{
    /// <summary>
    /// Keys are summary labels whose values are composite templates with a {0} slot; the "DateTime"
    /// key instead holds a DateTime format string. StringDictionary returns null for absent keys.
    /// </summary>
    System.Collections.Specialized.StringDictionary dateTimeFormatDict;
    public OutlookEntryFormatter()
        : base()
    {
        dateTimeFormatDict = new System.Collections.Specialized.StringDictionary();
    }

    /// <summary>
    /// The new instance starts with an empty dictionary, so label overrides set on this one are not
    /// carried over.
    /// </summary>
    public override MessageWriter2 New()
    {
        return new OutlookEntryFormatter();
    }
    protected override void ApplyMessageFields(EmailMessage message, OutlookMessage entry)
    {
        if (entry.GetSubject() != null)
        {
            message.SetMessageId(entry.GetSubject());
        }
        DateTime startTime = default(DateTime);
        // Start and End headers are added only when the date can be read, while Duration is always
        // added, falling back to "0".
        if (entry.TryReadDate(2148794432L, ref startTime))
        {
            message.GetHeaders().Add_("Start", startTime.ToString());
        }
        DateTime endTime = default(DateTime);
        if (entry.TryReadDate(2148728896L, ref endTime))
        {
            message.GetHeaders().Add_("End", endTime.ToString());
        }
        long duration = 0L;
        if (entry.TryReadLong(2149056515L, ref duration))
        {
            message.GetHeaders().Add_("Duration", duration.ToString());
        }
        else
            message.GetHeaders().Add_("Duration", "0");
        // A null reading becomes an empty string, so the Entry-Type and Company headers are always
        // present.
        string entryType = entry.ReadDecoded(2148859935L);
        if (entryType == null)
        {
            entryType = "";
        }
        message.GetHeaders().Add_("Entry-Type", entryType);
        string company = entry.ReadDecoded(2148339743L);
        if (company == null)
        {
            company = "";
        }
        message.GetHeaders().Add_("Company", company);
        // Cc serves as a scratch list: To-type recipients are gathered into it, rendered by
        // ToString into the Contracts header, then cleared. To and Bcc are emptied too, so all
        // three address lists end up empty whenever the entry has recipients.
        if (entry.Recipients != null && entry.Recipients.Count > 0)
        {
            message.GetCc().Clear();
            message.GetTo().Clear();
            message.GetBcc().Clear();
            foreach (Recipient recipient in entry.Recipients)
            {
                if (recipient.RecipientType == OutlookRecipientType.To)
                {
                    message.GetCc().Add(MailAddress.Construct(recipient.Name, recipient.Email, true));
                }
            }
            message.GetHeaders().Add_("Contracts", message.GetCc().ToString());
            message.GetCc().Clear();
        }
    }
    /// <summary>
    /// Returns the caller's template for the label when it is non-empty, otherwise a bold label
    /// padded with non-breaking spaces. For example, "Company" with no override gives
    /// "&lt;p&gt;&lt;b&gt;Company:&amp;nbsp;…&lt;/b&gt;{0}&lt;/p&gt;". A custom template needs a
    /// {0} slot to show the value, and a stray brace makes string.Format throw FormatException.
    /// </summary>
    string FillFormat(string label)
    {
        string format = dateTimeFormatDict[label];
        if (format != null && format.Length > 0)
            return format;
        return string.Concat("<p><b>", label, ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>");
    }
    /// <summary>
    /// Builds the summary rows in order: Start, End, Duration, Entry Type, Company, Contracts and
    /// the subject. Text values are HTML-encoded, but dates and the duration are not.
    /// </summary>
    protected override void PropertyToContainer(EmailMessage message, OutlookMessage entry)
    {
        StringBuilder header = new StringBuilder(200);
        DateTime dt = default(DateTime);
        // The same dt variable is reused for End. A date that cannot be read drops its row
        // entirely rather than showing an empty value.
        if (entry.TryReadDate(2148794432L, ref dt))
        {
            string format = FillFormat("Start");
            if (dateTimeFormatDict["DateTime"] != null)
                header.Append(string.Format(format, dt.ToString(dateTimeFormatDict["DateTime"])));
            else
                header.Append(string.Format(format, dt.ToString()));
        }

        if (entry.TryReadDate(2148728896L, ref dt))
        {
            string format = FillFormat("End");
            if (dateTimeFormatDict["DateTime"] != null)
                header.Append(string.Format(format, dt.ToString(dateTimeFormatDict["DateTime"])));
            else
                header.Append(string.Format(format, dt.ToString()));
        }

        long duration = 0L;
        if (entry.TryReadLong(2149056515L, ref duration))
        {
            string format = FillFormat("Duration");
            header.Append(string.Format(format, duration.ToString()));
        }
        else
            header.Append(string.Format(FillFormat("Duration"), "0"));

        string entryType = entry.ReadDecoded(2148859935L);
        if (entryType == null)
        {
            entryType = "";
        }
        header.Append(string.Format(FillFormat("Entry Type"), HtmlEncoder.Encode(entryType)));

        string company = entry.ReadDecoded(2148339743L);
        if (company == null)
        {
            company = "";
        }
        header.Append(string.Format(FillFormat("Company"), HtmlEncoder.Encode(company)));

        // Recipients are collected into a separate collection here, so the message's own address
        // lists are left alone, unlike in ApplyMessageFields.
        MailAddressCollection contacts = new MailAddressCollection();
        if (entry.Recipients != null && entry.Recipients.Count > 0)
        {
            foreach (Recipient recipient in entry.Recipients)
            {
                if (recipient.RecipientType == OutlookRecipientType.To)
                {
                    contacts.Add(MailAddress.Construct(recipient.Name, recipient.Email, true));
                }
            }
        }
        header.Append(string.Format(FillFormat("Contracts"), HtmlEncoder.Encode(MessageWriter2.AddressesToString(contacts))));

        if (entry.GetSubject() != null)
            header.Append(string.Format(FillFormat("Suject"), HtmlEncoder.Encode(entry.GetSubject().ToString())));
        else
            header.Append(string.Format(FillFormat("Suject"), string.Empty));

        // The body is read only after the base class has filled it, because the summary is spliced
        // into that HTML.
        base.PropertyToContainer(message, entry);
        string body = message.GetHtmlBody();

        int bodyIndex = body.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
        // The summary goes just after the opening body tag. No body tag makes the summary a plain
        // prefix of the whole HTML instead.
        if (bodyIndex >= 0)
        {
            StringBuilder html = new StringBuilder(1024);
            // For example, "<html><body class=x>Hi" gives bodyIndex 6 and tagEnd 19, producing
            // "<html><body class=x><div>…</div>Hi".
            int tagEnd = body.IndexOf(">", bodyIndex);
            html.Append(body.Substring(0, tagEnd + 1));
            html.Append("<div>").Append(header.ToString()).Append("</div>");
            html.Append(body.Substring(tagEnd + 1));
            message.SetHtmlBody(html.ToString());
            return;
        }
        message.SetHtmlBody(header.Append(message.GetHtmlBody()).ToString());
    }
    /// <summary>
    /// Conversion runs before the format is checked. Msg and any other format throw
    /// UnsupportedFormatException after that work is already done.
    /// </summary>
    public override void Save(OutlookMessage source, Stream stream, MessageFormat format)
    {
        EmailMessage message = ToContainer(source);
        if (format == MessageFormat.Eml)
        {
            message.WriteToStream(stream);
        }
        else if (format == MessageFormat.Mht)
        {
            message.WriteToStream(stream);
        }
        else if (format == MessageFormat.Msg)
        {
            throw new UnsupportedFormatException("IsRecent RenvoNex does not support saving to Msg format file.");
        }
        else
            throw new UnsupportedFormatException("None file format, not support.");
    }

    /// <summary>
    /// The live dictionary is returned, so entries added through it affect later summaries built by
    /// this instance.
    /// </summary>
    public System.Collections.Specialized.StringDictionary Labels
    {
        get { return dateTimeFormatDict; }
    }
}
