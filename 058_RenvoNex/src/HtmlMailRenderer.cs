/*
 * Renders an email's headers as an HTML block and merges that block into the message's HTML body.
 * Header templates live in a StringDictionary keyed by header name, and the public properties read
 * and replace entries through Set. RenderMessage formats each header that is present with its
 * template. It then either builds a new head and body around the header block or splices the block
 * into the existing HTML after the opening body tag, with InsertHead adding HeadContent to the
 * head. Format is the entry point, and it changes the message in place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using RenvoNex;
using RenvoNex.Implementation.Messages;

class HtmlMailRenderer : MailRendererBase
{
    /// <summary>
    /// Each template has one {0} slot that receives an already HTML-encoded value; PageHeader
    /// receives the formatted sender.
    /// </summary>
    private const string PageHeaderTemplate = @"<div >{0}<hr/></div>";
    private const string HeaderFromTemplate = @"<span >From:</span><span >{0}</span><br/>";
    private const string HeaderSentTemplate = @"<span >Sent:</span><span >{0}</span><br/>";
    private const string HeaderToTemplate = @"<span >To:</span><span >{0}</span><br/>";
    private const string HeaderCcTemplate = @"<span >Cc:</span><span >{0}</span><br/>";
    private const string HeaderBccTemplate = @"<span >Bcc:</span><span >{0}</span><br/>";
    private const string HeaderSubjectTemplate = @"<span >Subject:</span><span >{0}</span><br/>";
    private const string HeaderAttachmentsTemplate = @"<span >Attachments:</span><span >{0}</span><br/>";
    private const string HeaderImportanceTemplate = @"<span >ImportanceType:</span><span >{0}</span><br/>";

    /// <summary>
    /// When false, RenderMessage clears the message's attachments after rendering; IsActive reads
    /// and sets it.
    /// </summary>
    private bool writeHeader;
    /// <summary>
    /// Markup placed into the head element; while empty, InsertHead leaves existing HTML untouched.
    /// </summary>
    private string head;


    /// <summary>
    /// Maps header keys to format strings. StringDictionary keys are case-insensitive, and reading
    /// a missing key returns null rather than throwing, which DateTimeFormat depends on.
    /// </summary>
    private StringDictionary _htmlTemplate;

    public HtmlMailRenderer()
    {
        writeHeader = true;
        _htmlTemplate = new StringDictionary();
        _htmlTemplate.Add("PageHeader", PageHeaderTemplate);
        _htmlTemplate.Add("From", HeaderFromTemplate);
        _htmlTemplate.Add("Sent", HeaderSentTemplate);
        _htmlTemplate.Add("To", HeaderToTemplate);
        _htmlTemplate.Add("Cc", HeaderCcTemplate);
        // Bcc and Importance are keyed by the raw header names from MailHeaderID, so their
        // properties look them up the same way.
        _htmlTemplate.Add(MailHeaderID.Bcc.ToRaw(), HeaderBccTemplate);
        _htmlTemplate.Add("Subject", HeaderSubjectTemplate);
        _htmlTemplate.Add("Attachments",HeaderAttachmentsTemplate);
        _htmlTemplate.Add(MailHeaderID.Importance.ToRaw(), HeaderImportanceTemplate);

        head = string.Empty;
    }

    public bool IsActive
    {
        set
        {
            writeHeader = value;
        }
        get
        {
            return writeHeader;
        }
    }

    /// <summary>
    /// The constructor adds no DateTime entry, so this reads null until set. Setting null or empty
    /// stores null again, which makes RenderMessage fall back to the raw Date header.
    /// </summary>
    public string DateTimeFormat
    {
        get
        {
            return _htmlTemplate["DateTime"];
        }
        set
        {
            Set("DateTime", value, null);
        }
    }

    public string PageHeader
    {
        get
        {
            return _htmlTemplate["PageHeader"];
        }
        set
        {
            // A null or empty value restores the built-in template instead of storing an empty
            // format.
            Set("PageHeader", value, PageHeaderTemplate);
        }
    }

    internal string From
    {
        get
        {
            return _htmlTemplate["From"];
        }
        set
        {
            Set("From", value, HeaderFromTemplate);
        }
    }

    /// <summary>
    /// Reads and writes the same "From" entry as the From property.
    /// </summary>
    public string FromRaw
    {
        get
        {
            return _htmlTemplate["From"];
        }
        set
        {
            Set("From", value, HeaderFromTemplate);
        }
    }

    public string Sent
    {
        get
        {
            return _htmlTemplate["Sent"];
        }
        set
        {
            Set("Sent", value, HeaderSentTemplate);
        }
    }

    public string To
    {
        get
        {
            return _htmlTemplate["To"];
        }
        set
        {
            Set("To", value, HeaderToTemplate);
        }
    }

    public string Cc
    {
        get
        {
            return _htmlTemplate["Cc"];
        }
        set
        {
            Set("Cc", value, HeaderCcTemplate);
        }
    }

    public string Subject
    {
        get
        {
            return _htmlTemplate["Subject"];
        }
        set
        {
            Set("Subject", value, HeaderSubjectTemplate);
        }
    }

    public string Attachments
    {
        get
        {
            return _htmlTemplate["Attachments"];
        }
        set
        {
            Set("Attachments", value, HeaderAttachmentsTemplate);
        }
    }

    public string Bcc
    {
        get
        {
            return _htmlTemplate[MailHeaderID.Bcc.ToRaw()];
        }
        set
        {
            Set(MailHeaderID.Bcc.ToRaw(), value, HeaderBccTemplate);
        }
    }

    public string HeadContent
    {
        get
        {
            return head;
        }
        set
        {
            head = value;
        }
    }

    public string Importance
    {
        get
        {
            return _htmlTemplate[MailHeaderID.Importance.ToRaw()];
        }
        set
        {
            Set(MailHeaderID.Importance.ToRaw(), value, HeaderImportanceTemplate);
        }
    }

    /// <summary>
    /// Exposes the live dictionary, so callers can change templates without the fallback that Set
    /// applies.
    /// </summary>
    public StringDictionary HtmlTemplate
    {
        get
        {
            return _htmlTemplate;
        }
    }

    public void Format(EmailMessage message)
    {
        RenderMessage(message);
    }

    /// <summary>
    /// Prefers the display name and falls back to the address's ToString, then encodes the result
    /// for HTML; null yields an empty string.
    /// </summary>
    internal static string FormatAddress(MailAddress address)
    {
        if (address == null)
        {
            return string.Empty;
        }
        string text = string.Empty;
        if (!string.IsNullOrEmpty(address.DisplayName))
        {
            text += address.DisplayName;
        }
        else
        {
            text += address.ToString();
        }
        return HtmlEncoder.HtmlEncode(text);
    }

    internal static string FormatAddressList(MailAddressCollection addresses)
    {
        if (addresses == null || addresses.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder(50);
        foreach (MailAddress address in addresses)
        {
            builder.AppendFormat("{0};", !string.IsNullOrEmpty(address.DisplayName) ? address.DisplayName : address.ToString());
        }
        if (builder.Length > 0)
        {
            builder.Remove(builder.Length - 1, 1);
        }
        return HtmlEncoder.HtmlEncode(builder.ToString());
    }

    /// <summary>
    /// Builds the header block in a fixed order: page header, From, Sent, To, Cc, Bcc, Subject,
    /// Attachments, then importance. It then places the block in the HTML body and returns the same
    /// message instance.
    /// </summary>
    internal EmailMessage RenderMessage(EmailMessage message)
    {
        StringBuilder headers = new StringBuilder(1024);
        //From
        MailAddress address = message.GetSender();
        if (address != null && !string.IsNullOrEmpty(address.ToString()))
        {
            string tmp = FormatAddress(address);
            // The same encoded sender text fills both the page header and the From line. Without a
            // sender, the page header still appears with an empty slot.
            headers.Append(string.Format(PageHeader, tmp));
            headers.Append(string.Format(From, tmp));
        }
        else
        {
            headers.Append(string.Format(PageHeader, string.Empty));
        }
        //date time
        if (message.GetDate() > DateTime.MinValue)
        {
            if ((String.IsNullOrEmpty(this.DateTimeFormat)))
            {
                // With no custom format, the raw Date header text is preferred, and
                // GetDate().ToString() is used only when that header is absent.
                headers.Append(string.Format(Sent, HtmlEncoder.HtmlEncode(message.GetHeaders()[MailHeaderID.Date.ToRaw()] ?? message.GetDate().ToString())));
            }
            else
            {
                headers.Append(string.Format(Sent, HtmlEncoder.HtmlEncode(message.GetDate().ToString(this.DateTimeFormat))));
            }
        }

        //To
        // GetCc returns the To header and GetReplyToCollection the Cc header.
        if (message.GetCc() != null && message.GetCc().Count > 0)
        {
            headers.Append(string.Format(To, FormatAddressList(message.GetCc())));
        }
        //Cc
        if (message.GetReplyToCollection() != null && message.GetReplyToCollection().Count > 0)
        {
            headers.Append(string.Format(Cc, FormatAddressList(message.GetReplyToCollection())));
        }

        //Bcc
        if (message.GetBcc() != null && message.GetBcc().Count > 0)
        {
            headers.Append(string.Format(Bcc, FormatAddressList(message.GetBcc())));
        }

        //Subject
        headers.Append(message.GetMessageId() != null
                           ? string.Format(Subject, HtmlEncoder.HtmlEncode(message.GetMessageId()))
                           : string.Format(Subject, string.Empty));

        //Attachments

        if (message.GetAttachments().Count > 0)
        {
            // Each name is encoded together with its ", " separator, and the last two characters
            // are then cut: files a.txt and b.txt give "a.txt, b.txt".
            string attachmentNames = string.Empty;
            foreach( Attachment attachment in message.GetAttachments() )
            {
                attachmentNames += HtmlEncoder.HtmlEncode(attachment.File.Name + ", ");
            }
            if (attachmentNames.Length > 2)
            {
                attachmentNames = attachmentNames.Substring(0, attachmentNames.Length - 2);
            }
            headers.Append(string.Format(Attachments, attachmentNames));
        }

        //ImportanceType
        if (message.GetHeaders().Exists(MailHeaderID.Importance.ToRaw()))
        {
            headers.AppendFormat(Importance, HtmlEncoder.HtmlEncode(message.GetHeaders()[MailHeaderID.Importance.ToRaw()]));
        }
        else if (message.GetHeaders().Exists(MailHeaderID.XMSMailPriority.ToRaw()))
        {
            headers.AppendFormat(Importance, HtmlEncoder.HtmlEncode(message.GetHeaders()[MailHeaderID.XMSMailPriority.ToRaw()]));
        }


        // With no Body, the page is built from scratch. Preamble is decoded with the message
        // encoding, or as Unicode when none is set, and then HTML-encoded. Otherwise BodyHtml is
        // decoded and appended as markup without encoding.
        if (string.IsNullOrEmpty(message.Body))
        {
            //plain text view
            if (message.Preamble != null)
            {
                headers.Append(HtmlEncoder.HtmlEncode(message.GetEncoding() != null
                                   ? TextCodec.DecodeWithEncoding(message.Preamble, message.GetEncoding())
                                   : TextCodec.DecodeUnicode(message.Preamble)));
            }
            else if (message.BodyHtml != null)
            {
                headers.Append(TextCodec.DecodeUnicode(message.BodyHtml));
            }
            // HeadContent goes straight into a new head element here, so this branch does not call
            // InsertHead.
            message.SetHtmlBody(string.Format("<head>{0}</head><body>{1}</body>", this.HeadContent, headers.ToString()));
        }
        else
        {

            String body = InsertHead(message.GetHtmlBody());

            #region 添加头信息
            // The case-insensitive search matches <body, <BODY or <body class=...>. The header div
            // goes right after that tag's closing >, so its attributes are kept.
            int hstart = body.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
            if (hstart >= 0)
            {
                StringBuilder newbody = new StringBuilder(1024);
                int ends = body.IndexOf(">", hstart);
                newbody.Append(body.Substring(0, ends + 1));
                newbody.Append("<div>")
                    .Append(headers.ToString())
                    .Append("</div>");
                newbody.Append(body.Substring(ends + 1));
                message.SetHtmlBody(newbody.ToString());
            }
            else
            {
                // Without a body tag, the header markup is simply placed before the whole HTML.
                message.SetHtmlBody(headers.Append(body).ToString());
            }

            #endregion
        }

        // This runs after the body is built, so the Attachments line still lists files that are
        // removed here.
        if (!writeHeader)
        {
            message.GetAttachments().Clear();
        }

        return message;
    }

    /// <summary>
    /// 添加head部分的全局样式
    /// </summary>
    private String InsertHead(String htmlBody)
    {
        //如果没指定style不管
        if (string.IsNullOrEmpty(this.HeadContent))
        {
            return htmlBody;
        }
        // HeadContent is inserted just before </head>, so it follows any existing head content.
        int head_end = htmlBody.IndexOf("</head>", StringComparison.InvariantCultureIgnoreCase);
        if (head_end > 0)
        {
            return htmlBody.Insert(head_end, this.HeadContent);
        }
        else
        {
            int html_start = htmlBody.IndexOf("<html>", StringComparison.InvariantCultureIgnoreCase);
            if (html_start > 0)
            {
                // 6 is the length of "<html>", so the new head element follows the opening tag
                // directly; a tag with attributes does not match this search.
                return htmlBody.Insert(html_start + 6, "<head>" + this.HeadContent + "</head>");
            }
        }
        return htmlBody;
    }

    /// <summary>
    /// A null or empty formatValue stores defaultValue, which is null for the DateTime key.
    /// </summary>
    private void Set(string headerName, string formatValue, string defaultValue)
    {
        if (formatValue != null && formatValue.Length > 0)
            _htmlTemplate[headerName] = formatValue;
        else
            _htmlTemplate[headerName] = defaultValue;
    }
}
