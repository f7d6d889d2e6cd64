/*
 * Turns an Outlook entry into a MailMessage2 for saving. ConvertHeaders copies the subject, start,
 * end, duration, entry type, company and To recipients into OutlookHeaders. PlusHtmlBody builds an
 * HTML summary of the same values and inserts it into the body produced by the base converter. The
 * summary layout comes from extendProperties, which callers fill through Headers before
 * converting, with a built-in layout as the fallback. Save converts the entry and writes it for
 * Eml or Mht, and throws for any other format.
 */
using System;
using System.Text;
using System.IO;
using RenvoNex;
using RenvoNex.Outlook;

internal class OutlookEntryConverter : MimeConverter
{
    /// <summary>
    /// Per-converter format overrides keyed by summary field name, plus a "DateTime" key holding a
    /// date format string; StringDictionary matches keys case-insensitively.
    /// </summary>
    private System.Collections.Specialized.StringDictionary extendProperties;

    public OutlookEntryConverter()
    {
        extendProperties = new System.Collections.Specialized.StringDictionary();
    }

    /// <summary>
    /// Returns a fresh converter with an empty dictionary, so formats set on this instance are not
    /// carried over.
    /// </summary>
    public override MimeConverter CreateConverter()
    {
        return new OutlookEntryConverter();
    }

    /// <summary>
    /// Copies the entry properties to the message headers.
    /// </summary>
    /// <param name="msg">Message to be filled.</param>
    /// <param name="entry">Outlook entry to be read.</param>
    protected override void ConvertHeaders(MailMessage2 msg, OutlookMessage entry)
    {
        // The subject is stored in Comments rather than in a subject header.
        if (entry.GetSubject() != null)
            msg.Comments = entry.GetSubject();
        // Start and End headers are added only when the read succeeds, and they use the current
        // culture's default DateTime text.
        DateTime start = new DateTime();
        if (entry.TryReadDateTime(2148794432L, ref start))
            msg.OutlookHeaders.Add_("Start", start.ToString());
        DateTime end = new DateTime();
        if (entry.TryReadDateTime(2148728896L, ref end))
            msg.OutlookHeaders.Add_("End", end.ToString());
        long duration = 0;
        // Duration always gets a header, "0" when the value cannot be read.
        if (entry.TryReadLong(2149056515L, ref duration))
            msg.OutlookHeaders.Add_("Duration", duration.ToString());
        else
            msg.OutlookHeaders.Add_("Duration", "0");
        // Missing strings become empty values, so Entry-Type and Company headers are always
        // present.
        string entryType = entry.ReadRawString(2148859935L);
        if (entryType == null)
            entryType = "";
        msg.OutlookHeaders.Add_("Entry-Type", entryType);
        string company = entry.ReadRawString(2148339743L);
        if (company == null)
            company = "";
        msg.OutlookHeaders.Add_("Company", company);
        // With no recipients the method returns here, and To, Cc and Bcc keep what they already
        // held.
        if (entry.Recipients == null || entry.Recipients.Count <= 0)
            return;
        // All three lists are cleared, then Cc serves as a scratch list of the To recipients only.
        // Its string form becomes the Contracts header and Cc is emptied again, so the message
        // leaves with To, Cc and Bcc all empty.
        msg.Cc.Clear();
        msg.To.Clear();
        msg.Bcc.Clear();
        foreach (IOutlookRecipient item in entry.Recipients)
        {
            MapiRecipient mailAddress = (MapiRecipient)item;
            if (mailAddress.RecipientType == OutlookRecipientType.To)
                msg.Cc.Add(MailAddress.CreateMailAddress(mailAddress.DisplayName, mailAddress.Address, true));
        }
        msg.OutlookHeaders.Add_("Contracts", msg.Cc.ToString());
        msg.Cc.Clear();
    }

    /// <summary>
    /// Escapes the five HTML-special characters, e.g. "A&amp;B &lt;x&gt;" becomes "A&amp;amp;B
    /// &amp;lt;x&amp;gt;"; null or empty input gives "".
    /// </summary>
    private static string HtmlEncodeText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        StringBuilder sb = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            switch (c)
            {
                case '&': sb.Append("&amp;"); break;
                case '<': sb.Append("&lt;"); break;
                case '>': sb.Append("&gt;"); break;
                case '"': sb.Append("&quot;"); break;
                case '\'': sb.Append("&#39;"); break;
                default: sb.Append(c); break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// A non-empty entry in extendProperties wins and must contain a {0} placeholder for
    /// String.Format. Otherwise the default is a paragraph with the bold name, a colon and a run of
    /// non-breaking spaces, followed by the value.
    /// </summary>
    private string GetEntryHtmlPropertyFormat(string name)
    {
        string value = extendProperties[name];
        if (value != null && value.Length > 0)
            return value;
        return String.Concat("<p><b>", name, ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>");
    }

    /// <summary>
    /// Create message properties and save as html string.
    /// </summary>
    /// <param name="msg">Message to be filled.</param>
    /// <param name="entry">Outlook entry to be read.</param>
    protected override void PlusHtmlBody(MailMessage2 msg, OutlookMessage entry)
    {
        // Fields are appended in a fixed order: Start, End, Duration, Entry Type, Company,
        // Contracts, Suject.
        StringBuilder plusHtml = new StringBuilder(200);
        DateTime start = new DateTime();
        if (entry.TryReadDateTime(2148794432L, ref start))
        {
            // A "DateTime" entry is passed to DateTime.ToString as a format string, e.g.
            // "yyyy-MM-dd" yields the year, month and day only.
            if (extendProperties["DateTime"] != null)
                plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Start"), start.ToString(extendProperties["DateTime"])));
            else
                plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Start"), start.ToString()));
        }
        // The same variable is reused to receive End.
        if (entry.TryReadDateTime(2148728896L, ref start))
        {
            if (extendProperties["DateTime"] != null)
                plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("End"), start.ToString(extendProperties["DateTime"])));
            else
                plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("End"), start.ToString()));
        }
        long value = 0;
        if (entry.TryReadLong(2149056515L, ref value))
            plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Duration"), value.ToString()));
        else
            plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Duration"), "0"));
        string entrytype = entry.ReadRawString(2148859935L);
        if (entrytype == null)
            entrytype = "";
        // String values are HTML-escaped before insertion; dates and numbers are inserted as they
        // are.
        plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Entry Type"), HtmlEncodeText(entrytype)));
        string company = entry.ReadRawString(2148339743L);
        if (company == null)
            company = "";
        plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Company"), HtmlEncodeText(company)));
        MailAddressCollection toMailAddress = new MailAddressCollection();
        if (entry.Recipients != null && entry.Recipients.Count > 0)
        {
            foreach (IOutlookRecipient item in entry.Recipients)
            {
                MapiRecipient mailAddress = (MapiRecipient)item;
                if (mailAddress.RecipientType == OutlookRecipientType.To)
                    toMailAddress.Add(MailAddress.CreateMailAddress(mailAddress.DisplayName, mailAddress.Address, true));
            }
        }
        // Only To recipients are listed, and they are listed by display name through
        // MimeConverter.GetDisplayNames.
        plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Contracts"), HtmlEncodeText(System.Convert.ToString(MimeConverter.GetDisplayNames(toMailAddress)))));
        if (entry.GetSubject() != null)
            plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Suject"), HtmlEncodeText(entry.GetSubject().ToString())));
        else
            plusHtml.Append(String.Format(GetEntryHtmlPropertyFormat("Suject"), string.Empty));
        // The base call must run first so that msg.HtmlBody holds the body the summary is merged
        // into.
        base.PlusHtmlBody(msg, entry);
        string htmlBody = msg.HtmlBody;
        // When "<body" is found, the summary is wrapped in a div just after that
        // tag's closing ">". Otherwise it is put in front of the whole body.
        int index = htmlBody.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
        if (index < 0)
            msg.HtmlBody = plusHtml.Append(msg.HtmlBody).ToString();
        else
        {
            StringBuilder tmpHtml = new StringBuilder(1024);
            // The search for ">" starts at "<body", so the tag's attributes stay intact and the
            // div lands right after it; e.g. "<body class=x>Hi" becomes "<body
            // class=x><div>…</div>Hi".
            int len = htmlBody.IndexOf(">", index);
            tmpHtml.Append(htmlBody.Substring(0, len + 1));
            tmpHtml.Append("<div>").Append(plusHtml.ToString()).Append("</div>");
            tmpHtml.Append(htmlBody.Substring(len + 1));
            msg.HtmlBody = tmpHtml.ToString();
        }
    }

    public override void Save(OutlookMessage entry, Stream stream, MessageFormat format)
    {
        // Eml and Mht both take the same Save call on the converted message.
        MailMessage2 message = Convert(entry);
        if (format == MessageFormat.Eml)
            message.Save(stream);
        else if (format == MessageFormat.Mht)
            message.Save(stream);
        else if (format == MessageFormat.Msg)
            throw new UnsupportedFormatException("IsRecent RenvoNex does not support saving to Msg format file.");
        else
            throw new UnsupportedFormatException("None file format, not support.");
    }

    /// <summary>
    /// Exposes the live dictionary rather than a copy, so changes affect later conversions by this
    /// instance.
    /// </summary>
    public System.Collections.Specialized.StringDictionary Headers
    {
        get { return extendProperties; }
    }
}
