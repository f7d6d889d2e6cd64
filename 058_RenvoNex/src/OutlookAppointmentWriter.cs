/*
 * Converts an Outlook appointment message into a mail message and saves it. ApplyHeaders copies
 * the subject and stores start, end, duration, two text fields and the To recipients as named
 * contact entries. ApplyBody formats the same values into HTML paragraphs, places them just after
 * the opening body tag of the HTML from the base conversion, and passes the result to
 * SetDisplayName. Settings can override each paragraph template and the date format, and Save
 * writes the converted message for the formats it handles.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;
internal class OutlookAppointmentWriter : MessageConverter
{
    /// <summary>
    /// A DateTime entry supplies the date format string, and an entry named after a label replaces
    /// that label's template; StringDictionary returns null for missing keys and ignores key case.
    /// </summary>
    private StringDictionary scheme;
    public OutlookAppointmentWriter()
    {
        scheme = new StringDictionary();
    }
    /// <summary>
    /// Returns a new writer with empty settings, so entries set on this one are not carried over.
    /// </summary>
    public override MessageConverter Clone()
    {
        return new OutlookAppointmentWriter();
    }
    protected override void ApplyHeaders(MailMessage2 self, OutlookMessage2 msg)
    {
        DateTime date;
        DateTime endDate;
        long duration;
        string entryType = null;
        string company = null;
        if (msg.Subject != null)
        {
            self.Subject = msg.Subject;
        }
        date = default(DateTime);
        if (msg.TryGetDateTime(2148794432L, ref date))
        {
            self.GetContacts().Add("Start", date.ToString());
        }
        endDate = default(DateTime);
        if (msg.TryGetDateTime(2148728896L, ref endDate))
        {
            self.GetContacts().Add("End", endDate.ToString());
        }
        duration = 0L;
        if (msg.TryGetLong(2149056515L, ref duration))
        {
            self.GetContacts().Add("Duration", duration.ToString());
        }
        else
        {
            // Duration is always recorded, as 0 when the message has no value; the two strings
            // below become empty when missing.
            self.GetContacts().Add("Duration", "0");
        }
        entryType = msg.ReadString(2148859935L);
        if (entryType == null)
        {
            entryType = "";
        }
        self.GetContacts().Add("Entry-Type", entryType);
        company = msg.ReadString(2148339743L);
        if (company == null)
        {
            company = "";
        }
        self.GetContacts().Add("Company", company);
        // Without recipients the method returns here, leaving the address lists untouched and
        // adding no Contracts entry.
        if (msg.Recipients == null || msg.Recipients.Count <= 0)
        {
            return;
        }
        // All three lists are emptied, To recipients are gathered in BccAddresses, and their
        // string form is stored under Contracts before BccAddresses is emptied again, leaving the
        // message with no To, Cc or Bcc addresses.
        self.BccAddresses.Clear();
        self.CcAddresses.Clear();
        self.ToAddresses.Clear();
        foreach (OutlookRecipient recipient in msg.Recipients)
        {
            OutlookRecipientType t = recipient.KindOfRecipient;
            if (OutlookRecipientType.To == t)
            {
                self.BccAddresses.Add(MailAddress.CreateFromParts(recipient.GetEmailAddress(), recipient.GetDisplayName(), true));
            }
        }
        self.GetContacts().Add("Contracts", self.BccAddresses.ToString());
        self.BccAddresses.Clear();
    }

    /// <summary>
    /// Returns the configured template for key if non-empty, else a paragraph with the padded key
    /// in bold and a {0} slot, e.g. Start gives &lt;p&gt;&lt;b&gt;Start: …&lt;/b&gt;{0}&lt;/p&gt;;
    /// custom templates go through string.Format, so they need {0} and doubled literal braces.
    /// </summary>
    private string GetTemplate(string key)
    {
        string value = scheme[key];
        if (value != null && value.Length > 0)
        {
            return value;
        }

        return string.Concat("<p><b>", key, ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>");
    }

    protected override void ApplyBody(MailMessage2 self, OutlookMessage2 msg)
    {
        DateTime date = default(DateTime);
        DateTime endDate = default(DateTime);
        long duration;
        string entryType = null;
        string company = null;
        MailAddressCollection contracts;
        StringBuilder ss = new StringBuilder(200);
        if (msg.TryGetDateTime(2148794432L, ref date))
        {
            // A DateTime setting is used as the DateTime.ToString format; otherwise the culture's
            // default form is used.
            if (scheme["DateTime"] != null)
            {
                ss.Append(string.Format(GetTemplate("Start"), date.ToString(scheme["DateTime"])));
            }
            else
            {
                ss.Append(string.Format(GetTemplate("Start"), date.ToString()));
            }
        }

        if (msg.TryGetDateTime(2148728896L, ref endDate))
        {
            if (scheme["DateTime"] != null)
            {
                ss.Append(string.Format(GetTemplate("End"), endDate.ToString(scheme["DateTime"])));
            }
            else
            {
                ss.Append(string.Format(GetTemplate("End"), endDate.ToString()));
            }

        }

        duration = 0L;
        if (msg.TryGetLong(2149056515L, ref duration))
        {
            ss.Append(string.Format(GetTemplate("Duration"), duration.ToString()));
        }
        else
        {
            ss.Append(string.Format(GetTemplate("Duration"), "0"));
        }

        entryType = msg.ReadString(2148859935L);
        if (entryType == null)
        {
            entryType = "";
        }
        // Text values are HTML-encoded first; dates, duration and the address list are inserted as
        // produced.
        ss.Append(string.Format(GetTemplate("Entry Type"), HtmlEncoder.Encode(entryType)));
        company = msg.ReadString(2148339743L);
        if (company == null)
        {
            company = "";
        }
        ss.Append(string.Format(GetTemplate("Company"), HtmlEncoder.Encode(company)));
        contracts = new MailAddressCollection();
        if (msg.Recipients != null && msg.Recipients.Count > 0)
        {
            foreach (OutlookRecipient recipient in msg.Recipients)
            {
                OutlookRecipientType t = recipient.KindOfRecipient;
                if (OutlookRecipientType.To == t)
                {
                    contracts.Add(MailAddress.CreateFromParts(recipient.GetEmailAddress(), recipient.GetDisplayName(), true));
                }
            }
        }
        ss.Append(string.Format(GetTemplate("Contracts"), MessageConverter.FormatAddresses(contracts)));
        if (msg.Subject != null)
        {
            ss.Append(string.Format(GetTemplate("Suject"), HtmlEncoder.Encode(msg.Subject.ToString())));
        }
        else
        {
            ss.Append(string.Format(GetTemplate("Suject"), string.Empty));
        }

        // base.ApplyBody fills HtmlBody, which the splice below reads.
        base.ApplyBody(self, msg);
        string utf8Body = self.HtmlBody;
        int eidx = utf8Body.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
        if (eidx >= 0)
        {
            StringBuilder head = new StringBuilder(1024);
            // The div goes right after the > closing the body tag, so <body class=x>text becomes
            // <body class=x><div>summary</div>text; if no > follows, IndexOf gives -1 and the div
            // lands at the start.
            int addIndex = utf8Body.IndexOf(">", eidx);
            head.Append(utf8Body.Substring(0, addIndex + 1));
            head.Append("<div>").Append(ss.ToString()).Append("</div>");
            head.Append(utf8Body.Substring(addIndex + 1));
            self.SetDisplayName(head.ToString());
        }
        else
        {
            self.SetDisplayName(ss.Append(self.HtmlBody).ToString());
        }
    }

    public override void Save(OutlookMessage2 msg, Stream output, MessageFormat format)
    {
        MailMessage2 oriMsg = ConvertMessage(msg);
        // Formats are matched by reference against the shared MessageFormat instances; every
        // format other than Mht and Emlx throws UnsupportedFormatException, after the conversion
        // has already run.
        if (ReferenceEquals(format, MessageFormat.GetMht()))
        {
            oriMsg.WriteTo(output);
            return;
        }

        if (ReferenceEquals(format, MessageFormat.GetEmlx()))
        {
            oriMsg.WriteTo(output);
            return;
        }

        if (ReferenceEquals(format, MessageFormat.GetEml()))
        {
            throw new UnsupportedFormatException("IsRecent RenvoNex does not support saving to Msg format file.");
        }

        throw new UnsupportedFormatException("None file format, not support.");
    }

    public StringDictionary Settings
    {
        get
        {
            return scheme;
        }

    }
}
