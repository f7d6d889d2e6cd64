/*
 * Converts a message whose class is "IPM.Schedule.Meeting.Request" into a MailMessage2 and hands
 * any other class to the base converter. ExractFormMime runs the header, sender and receiver,
 * subject and body, and attachment steps, then writes the appointment as a calendar part and adds
 * it to the binary parts. The header override stores start, end, location and attendees as named
 * headers. The body override builds an HTML summary and inserts it right after the opening body
 * tag. Summary labels come from Templates, which callers fill before converting.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class MeetingRequestReader : MimeConverter
{
    #region Private Filed(s)

    /// <summary>
    /// The header and body overrides read the same property tags, so changing one tag changes both
    /// outputs.
    /// </summary>
    private const long StartDateTag = 0x801D0040L;
    private const long EndDateTag = 0x80170040L;
    private const long LocationTag = 0x800F001EL;

    /// <summary>
    /// Keys "Organizer", "Suject", "Start", "End" and "Location" hold format strings with a {0}
    /// slot, and "DateTime" holds a DateTime format string; a missing or empty label key falls back
    /// to a built-in paragraph.
    /// </summary>
    private StringDictionary localStrings;

    #endregion

    #region Constructor(s)

    public MeetingRequestReader()
    {
        localStrings = new StringDictionary();
    }

    #endregion

    #region Property(s)

    public StringDictionary Templates
    {
        get { return localStrings; }
    }

    #endregion

    #region Override Method(s)

    /// <summary>
    /// The clone gets a new, empty Templates dictionary, so entries set on this instance are not
    /// carried over.
    /// </summary>
    override public MimeConverter Clone()
    {
        return new MeetingRequestReader();
    }

    override public MailMessage2 ExractFormMime(OutlookMessage outlookMessage)
    {
        MailMessage2 message = null;
        if (outlookMessage.GetMessageClass() == "IPM.Schedule.Meeting.Request")
        {
            message = new MailMessage2();

            // When the message has recipients, the header step empties To, Cc and Bcc, so running
            // it after the sender and receiver step would wipe any addresses that step set.
            ConvertHeaders(message, outlookMessage);
            base.InitFromMimesSenderAndReceiver(message, outlookMessage);
            InitFromMimesSubjectAndBody(message, outlookMessage);
            base.ConvertAttachments(message, outlookMessage);

            // The null check covers only a null result, because an object of another type makes
            // the cast throw.
            AppointmentItem appointment = (AppointmentItem)outlookMessage.CreateMessageImpl();
            if (appointment != null)
            {
                MemoryStream ms = new MemoryStream();
                try
                {
                    // The calendar text is written as UTF-8 when the unicode flag is set, and
                    // otherwise in the message's own code page.
                    Encoding encoding = outlookMessage.HasUnicodeFlag() ? Encoding.UTF8 : Encoding.GetEncoding(outlookMessage.CodePage);
                    appointment.WriteCalendar(ms, SingleOption.None, encoding);
                    // Rewinding lets FromStream parse from the first byte written.
                    ms.Seek(0, SeekOrigin.Begin);
                    MimeContentType cal = MimeContentType.FromStream(ms);
                    MimePart2 bin = cal.Binary;
                    message.Binary.Add(bin);
                    ms.Close();
                }
                finally
                {
                    if (ms != null)
                    {
                        ms.Dispose();
                    }
                }
            }
        }
        else
        {
            message = base.ExractFormMime(outlookMessage);
        }

        return message;
    }

    override protected void ConvertHeaders(MailMessage2 mailMessage, OutlookMessage outlookMessage)
    {
        base.ConvertHeaders(mailMessage, outlookMessage);
        if (outlookMessage.GetSubject() != null)
        {
            mailMessage.Comments = outlookMessage.GetSubject();
        }

        DateTime start = DateTime.MinValue;
        if (outlookMessage.TryReadDateTime(StartDateTag, ref start))
        {
            // The value is written with the current culture's default DateTime format, and the
            // header is added only when the read succeeds.
            mailMessage.OutlookHeaders.Add_("Start", start.ToString());
        }

        DateTime end = DateTime.MinValue;
        if (outlookMessage.TryReadDateTime(EndDateTag, ref end))
        {
            mailMessage.OutlookHeaders.Add_("End", end.ToString());
        }

        // Location is always added, as an empty string when the property is absent.
        string location = outlookMessage.ReadRawString(LocationTag);
        if (location == null)
        {
            location = string.Empty;
        }
        mailMessage.OutlookHeaders.Add_("Location", location);

        // Cc is used as a scratch list here: To-type recipients are added to it, its string form
        // becomes the Attendees header, and it is cleared. After this block, To, Cc and Bcc are
        // all empty.
        if (outlookMessage.Recipients != null && outlookMessage.Recipients.Count > 0)
        {
            mailMessage.Cc.Clear();
            mailMessage.To.Clear();
            mailMessage.Bcc.Clear();
            foreach (MapiRecipient recipient in outlookMessage.Recipients)
            {
                if (recipient.RecipientType == OutlookRecipientType.To)
                {
                    mailMessage.Cc.Add(MailAddress.FromMailAddressString(recipient.DisplayName, recipient.EmailAddress, true));
                }
            }
            mailMessage.OutlookHeaders.Add_("Attendees", mailMessage.Cc.ToString());
            mailMessage.Cc.Clear();
        }
    }

    override protected void InitFromMimesSubjectAndBody(MailMessage2 mailMessage, OutlookMessage outlookMessage)
    {
        // The summary lists organizer, subject, start, end and location in that order. Organizer,
        // subject and location always appear, with an empty value if they are missing, while start
        // and end appear only when their read succeeds.
        StringBuilder sb = new StringBuilder(200);

        if (outlookMessage.GetOrganizer() != null)
        {
            sb.Append(string.Format(__DsRes("Organizer"), WebUtility.HtmlEncode(outlookMessage.GetOrganizer())));
        }
        else
        {
            sb.Append(string.Format(__DsRes("Organizer"), string.Empty));
        }

        if (outlookMessage.GetSubject() != null)
        {
            sb.Append(string.Format(__DsRes("Suject"), WebUtility.HtmlEncode(outlookMessage.GetSubject().ToString())));
        }
        else
        {
            sb.Append(string.Format(__DsRes("Suject"), string.Empty));
        }

        DateTime dateTime = DateTime.MinValue;
        if (outlookMessage.TryReadDateTime(StartDateTag, ref dateTime))
        {
            if (localStrings["DateTime"] != null)
            {
                // A "DateTime" template overrides the default date format for both start and end.
                sb.Append(string.Format(__DsRes("Start"), dateTime.ToString(localStrings["DateTime"])));
            }
            else
            {
                sb.Append(string.Format(__DsRes("Start"), dateTime.ToString()));
            }
        }

        if (outlookMessage.TryReadDateTime(EndDateTag, ref dateTime))
        {
            if (localStrings["DateTime"] != null)
            {
                sb.Append(string.Format(__DsRes("End"), dateTime.ToString(localStrings["DateTime"])));
            }
            else
            {
                sb.Append(string.Format(__DsRes("End"), dateTime.ToString()));
            }
        }

        string location = outlookMessage.ReadRawString(LocationTag);
        if (location == null)
        {
            location = string.Empty;
        }
        sb.Append(string.Format(__DsRes("Location"), WebUtility.HtmlEncode(location)));

        // The base step fills HtmlBody, which the summary is then merged into.
        base.InitFromMimesSubjectAndBody(mailMessage, outlookMessage);

        string body = mailMessage.HtmlBody;
        int bodyIndex = body.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);

        // Without a body tag the summary goes ahead of the whole HTML text.
        if (bodyIndex >= 0)
        {
            StringBuilder bf = new StringBuilder(1024);
            // With body "<html><body class=x>Hi", bodyIndex is 6 and tagEnd is 19, so the summary
            // div is placed between "<body class=x>" and "Hi".
            int tagEnd = body.IndexOf(">", bodyIndex);

            bf.Append(body.Substring(0, tagEnd + 1));
            bf.Append("<div>").Append(sb.ToString()).Append("</div>");
            bf.Append(body.Substring(tagEnd + 1));

            mailMessage.HtmlBody = bf.ToString();
        }
        else
        {
            mailMessage.HtmlBody = sb.Append(mailMessage.HtmlBody).ToString();
        }
    }

    /// <summary>
    /// The fallback uses the key itself as the bold label, for example "Location", followed by
    /// spacing and the {0} value.
    /// </summary>
    private string __DsRes(string p)
    {
        if (localStrings[p] != null && localStrings[p].Length > 0)
            return localStrings[p];
        return "<p><b>" + p + ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>";
    }

    /// <summary>
    /// Eml and Mht both go through the same o.Save call with no format-specific handling. Msg and
    /// any other value throw UnsupportedFormatException.
    /// </summary>
    public override void Save(OutlookMessage outlookMessage, Stream mail, MessageFormat format)
    {
        MailMessage2 o = ExractFormMime(outlookMessage);
        if (format == MessageFormat.Eml)
        {
            o.Save(mail);
        }
        else if (format == MessageFormat.Mht)
        {
            o.Save(mail);
        }
        else if (format == MessageFormat.Msg)
        {
            throw new UnsupportedFormatException("IsRecent RenvoNex does not support saving to Msg format file.");
        }
        else
        {
            throw new UnsupportedFormatException("None file format, not support.");
        }
    }

    #endregion
}
