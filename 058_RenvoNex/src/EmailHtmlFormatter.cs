/*
 * Renders a mail message's sender, date, recipients, subject, attachment names and importance into
 * an HTML summary block and puts it at the top of the message's HTML body. Each header line comes
 * from a string.Format template kept in one StringDictionary, which the template properties read
 * and write through SetFormat. FormatMessage builds the block. It then either splices the block in
 * after the opening body tag of the existing HTML, or wraps the block and any other body text in a
 * new head and body pair. HeadContent, IsEnabled and DateFormat are read during that call, so set
 * them before formatting.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using RenvoNex;

internal class EmailHtmlFormatter:HtmlFormatterBase
{
    #region 成员变量
    /// <summary>
    /// string.Format fills {0} in each template with one value, and a custom template with
    /// unbalanced braces makes FormatMessage throw FormatException.
    /// </summary>
    private const string DefaultPageHeader = "<div >{0}<hr/></div>";
    private const string DefaultFrom = "<span >From:</span><span >{0}</span><br/>";
    private const string DefaultSent = "<span >Sent:</span><span >{0}</span><br/>";
    private const string DefaultTo = "<span >To:</span><span >{0}</span><br/>";
    private const string DefaultCc = "<span >Cc:</span><span >{0}</span><br/>";
    private const string DefaultBcc = "<span >Bcc:</span><span >{0}</span><br/>";
    private const string DefaultSubject = "<span >Subject:</span><span >{0}</span><br/>";
    private const string DefaultAttachments = "<span >Attachments:</span><span >{0}</span><br/>";
    private const string DefaultImportance = "<span >ImportanceType:</span><span >{0}</span><br/>";
    /// <summary>
    /// Holds every template by key. StringDictionary returns null for an absent key, so "DateTime"
    /// reads as null until DateFormat is given a value.
    /// </summary>
    private StringDictionary formats = new StringDictionary();
    /// <summary>
    /// When false, FormatMessage clears the message's attachments, but only after the header has
    /// already listed their names.
    /// </summary>
    private bool isEnabled = true;
    private string headContent = string.Empty;
    #endregion

    /// <summary>
    /// 新建
    /// </summary>
    public EmailHtmlFormatter()
    {
        // Add throws ArgumentException for a key already present, so every key added here must be
        // distinct.
        formats.Add("PageHeader", DefaultPageHeader);
        formats.Add("From", DefaultFrom);
        formats.Add("Sent", DefaultSent);
        formats.Add("To", DefaultTo);
        formats.Add("Cc", DefaultCc);
        formats.Add(AttributeKeys.img(SearchScope.Bcc), DefaultBcc);
        formats.Add("Subject", DefaultSubject);
        formats.Add("Attachments", DefaultAttachments);
        formats.Add(AttributeKeys.img(SearchScope.Importance), DefaultImportance);
    }

    #region 属性

    /// <summary>
    /// 是否保留附件
    /// </summary>
    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    /// <summary>
    /// 日期格式
    /// </summary>
    public string DateFormat
    {
        get { return formats["DateTime"]; }
        // Unlike the other templates this one has no default: an empty or null value stores null,
        // which makes FormatMessage show the raw date header text instead.
        set { SetFormat("DateTime", value, null); }
    }

    /// <summary>
    /// 邮件头的格式
    /// </summary>
    public string PageHeaderTemplate
    {
        get { return formats["PageHeader"]; }
        // SetFormat restores the built-in template when given null or an empty string.
        set { SetFormat("PageHeader", value, DefaultPageHeader); }
    }

    /// <summary>
    /// From的格式
    /// </summary>
    internal string FromTemplate
    {
        get { return formats["From"]; }
        set { SetFormat("From", value, DefaultFrom); }
    }

    /// <summary>
    /// Reads and writes the same "From" entry as FromTemplate, so a change through either is seen
    /// by both.
    /// </summary>
    public string FromTemplateText
    {
        get { return formats["From"]; }
        set { SetFormat("From", value, DefaultFrom); }
    }

    /// <summary>
    /// 发送日期格式
    /// </summary>
    public string SentTemplate
    {
        get { return formats["Sent"]; }
        set { SetFormat("Sent", value, DefaultSent); }
    }

    /// <summary>
    /// 收件人格式
    /// </summary>
    public string ToTemplate
    {
        get { return formats["To"]; }
        set { SetFormat("To", value, DefaultTo); }
    }

    /// <summary>
    /// 抄送人格式
    /// </summary>
    public string CcTemplate
    {
        get { return formats["Cc"]; }
        set { SetFormat("Cc", value, DefaultCc); }
    }

    /// <summary>
    /// 主题格式
    /// </summary>
    public string SubjectTemplate
    {
        get { return formats["Subject"]; }
        set { SetFormat("Subject", value, DefaultSubject); }
    }

    /// <summary>
    /// 附件名格式
    /// </summary>
    public string AttachmentsTemplate
    {
        get { return formats["Attachments"]; }
        set { SetFormat("Attachments", value, DefaultAttachments); }
    }

    /// <summary>
    /// 密件抄送人格式 
    /// </summary>
    public string BccTemplate
    {
        get { return formats[AttributeKeys.img(SearchScope.Bcc)]; }
        set { SetFormat(AttributeKeys.img(SearchScope.Bcc), value, DefaultBcc); }
    }

    /// <summary>
    /// 插入到head中的内容
    /// </summary>
    public string HeadContent
    {
        get { return headContent; }
        set { headContent = value; }
    }

    /// <summary>
    /// 重要性格式
    /// </summary>
    public string ImportanceTemplate
    {
        get { return formats[AttributeKeys.img(SearchScope.Importance)]; }
        set { SetFormat(AttributeKeys.img(SearchScope.Importance), value, DefaultImportance); }
    }

    /// <summary>
    /// Returns the live dictionary, so entries changed through it bypass SetFormat's fallback to
    /// the defaults.
    /// </summary>
    public StringDictionary StringFormats
    {
        get { return formats; }
    }
    #endregion

    #region 方法
    /// <summary>
    /// Runs FormatMessage for its effect on the message and drops the returned reference, which is
    /// the same object.
    /// </summary>
    public void Format(MailMessage2 message)
    {
        FormatMessage(message);
    }

    /// <summary>
    /// 提取MailAddress中的数据
    /// </summary>
    /// <param name="mailAddress"></param>
    internal static string FormatAddress(MailAddress mailAddress)
    {
        string text;
        if (mailAddress == null)
        {
            return string.Empty;
        }
        else
        {
            text = string.Empty;
            // The display name wins over the full address text, and the chosen text goes through
            // UriHelper.jvy before it is returned; a null address gives an empty string.
            if (!string.IsNullOrEmpty(mailAddress.DisplayName))
            {
                text += mailAddress.DisplayName;
            }
            else
            {
                text += mailAddress.ToString();
            }
        }
        return UriHelper.jvy(text);
    }

    /// <summary>
    /// Joins each address's display name, or its ToString when the name is empty, with ';' and
    /// passes the whole string through UriHelper.jvy; a null or empty collection gives an empty
    /// string.
    /// </summary>
    internal static string FormatAddressList(MailAddressCollection addresses)
    {
        if (addresses == null)
        {
            return string.Empty;
        }
        if (addresses.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder(50);
        foreach (var address in addresses)
        {
            builder.AppendFormat("{0};", !string.IsNullOrEmpty(address.DisplayName) ? address.DisplayName : address.ToString());
        }
        if (builder.Length > 0)
        {
            // Drops the trailing separator: names "Ann" and "Bob" build "Ann;Bob;", which becomes
            // "Ann;Bob".
            builder.Remove(builder.Length - 1, 1);
        }
        return UriHelper.jvy(builder.ToString());
    }

    /// <summary>
    /// Works on the message in place: HtmlBody is replaced, attachments may be cleared, and the
    /// same instance is returned.
    /// </summary>
    internal MailMessage2 FormatMessage(MailMessage2 message)
    {
        #region 构造header info
        StringBuilder header = new StringBuilder(1024);
        var from = message.From;
        // With no sender text the page header is still written with an empty slot, and no From
        // line is added.
        if (from == null || string.IsNullOrEmpty(from.ToString()))
        {
            header.Append(string.Format(PageHeaderTemplate, string.Empty));
        }
        else
        {
            string fromText = FormatAddress(from);
            // The same sender text fills both the page header and the From line.
            header.Append(string.Format(PageHeaderTemplate, fromText));
            header.Append(string.Format(FromTemplate, fromText));
        }
        // DateTime.MinValue counts as an unset date, so no Sent line appears for it.
        if (message.Date > DateTime.MinValue)
        {
            // With no DateFormat, the date header stored in OutlookHeaders is shown, falling back
            // to Date.ToString(). With a DateFormat, Date.ToString(DateFormat) is used and is not
            // passed through UriHelper.jvy.
            header.Append(string.IsNullOrEmpty(DateFormat) ? string.Format(SentTemplate, UriHelper.jvy(message.OutlookHeaders[AttributeKeys.img(SearchScope.Date)] ?? message.Date.ToString())) : string.Format(SentTemplate, message.Date.ToString(DateFormat)));
        }
        if (message.Cc != null)
        {
            if (message.Cc.Count > 0)
            {
                header.Append(string.Format(ToTemplate, FormatAddressList(message.Cc)));
            }
        }
        if (message.CcRecipients != null)
        {
            if (message.CcRecipients.Count > 0)
            {
                header.Append(string.Format(CcTemplate, FormatAddressList(message.CcRecipients)));
            }
        }
        if (message.Bcc != null)
        {
            if (message.Bcc.Count > 0)
            {
                header.Append(string.Format(BccTemplate, FormatAddressList(message.Bcc)));
            }
        }
        // A Subject line is always written, filled from Comments, and left empty when Comments is
        // null.
        header.Append(message.Comments != null ? string.Format(SubjectTemplate, UriHelper.jvy(message.Comments)) : string.Format(SubjectTemplate, string.Empty));
        if (message.Attachments.Count > 0)
        {
            string attachmentText = string.Empty;
            foreach (var attachment in message.Attachments)
            {
                // Each name is joined to its ", " separator before UriHelper.jvy runs, so the
                // separator is part of every encoded piece.
                attachmentText += UriHelper.jvy(attachment.uf().Name + ", ");
            }
            // Removes the last two characters of the joined text. For example, joined "a.txt,
            // b.pdf, " becomes "a.txt, b.pdf".
            if (attachmentText.Length > 2)
            {
                attachmentText = attachmentText.Substring(0, attachmentText.Length - 2);
            }
            header.Append(string.Format(AttachmentsTemplate, attachmentText));
        }
        // The importance header takes precedence, and the priority header is used only when
        // importance is absent; both fill ImportanceTemplate.
        if (message.OutlookHeaders.xy(AttributeKeys.img(SearchScope.Importance)))
        {
            header.AppendFormat(ImportanceTemplate, UriHelper.jvy(message.OutlookHeaders[AttributeKeys.img(SearchScope.Importance)] ?? string.Empty));
        }
        else if (message.OutlookHeaders.xy(AttributeKeys.img(SearchScope.Priority)))
        {
            header.AppendFormat(ImportanceTemplate, UriHelper.jvy(message.OutlookHeaders[AttributeKeys.img(SearchScope.Priority)] ?? string.Empty));
        }
        #endregion

        // A non-empty Body2 selects splicing into the existing HtmlBody. Otherwise a new document
        // is built from HtmlBody2 or Preamble.
        if (!string.IsNullOrEmpty(message.Body2))
        {
            string html = InsertHeadContent(message.HtmlBody);
            int bodyIndex = 0;
            // The match is case-insensitive and finds the first "<body", so any attributes on the
            // tag are kept in front of the header.
            bodyIndex = html.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
            // The header goes right after the closing '>' of the body tag.
            if (bodyIndex >= 0)
            {
                StringBuilder result = new StringBuilder(1024);
                int tagEnd = html.IndexOf(">", bodyIndex);
                result.Append(html.Substring(0, tagEnd + 1));
                result.Append("<div>").Append(header.ToString()).Append("</div>");
                // For "<html><body class=x>hi</body>" the result is "<html><body
                // class=x><div>HEADER</div>hi</body>".
                result.Append(html.Substring(tagEnd + 1));
                message.HtmlBody = result.ToString();
            }
            else
            {
                // With no body tag, the header is prepended to the HTML as is, without a wrapping
                // div.
                message.HtmlBody = header.Append(html).ToString();
            }
        }
        else
        {
            if (message.HtmlBody2 != null)
            {
                // HtmlBody2 wins over Preamble. A set BodyEncoding selects CompressWithEncoding
                // over CompressUnicodeText.
                header.Append(message.BodyEncoding != null ? TextTransforms.CompressWithEncoding(message.HtmlBody2, message.BodyEncoding) : TextTransforms.CompressUnicodeText(message.HtmlBody2));
            }
            else if (message.Preamble != null)
            {
                header.Append(TextTransforms.CompressUnicodeText(message.Preamble));
            }

            // HeadContent is written straight into the new head here; InsertHeadContent is not
            // used on this path.
            message.HtmlBody = string.Format("<head>{0}</head><body>{1}</body>", HeadContent, header.ToString());
        }
        // Clearing comes after the header is built, so removed attachments are still named in it.
        if (!isEnabled)
        {
            message.Attachments.Clear();
        }
        return message;
    }

    /// <summary>
    /// Puts HeadContent just before the first "&lt;/head&gt;". Failing that, it wraps HeadContent
    /// in a head element placed right after "&lt;html&gt;", which is six characters long, hence the
    /// +6. Otherwise html comes back unchanged, as it also does when HeadContent is empty.
    /// </summary>
    private string InsertHeadContent(string html)
    {
        if (string.IsNullOrEmpty(HeadContent))
        {
            return html;
        }
        int headEnd = html.IndexOf("</head>", StringComparison.InvariantCultureIgnoreCase);
        if (headEnd > 0)
        {
            return html.Insert(headEnd, HeadContent);
        }
        // Only the bare "<html>" tag matches, so a tag with attributes such as "<html lang=en>"
        // falls through and html is returned unchanged.
        int htmlStart = html.IndexOf("<html>", StringComparison.InvariantCultureIgnoreCase);
        if (htmlStart > 0)
        {
            return html.Insert(htmlStart + 6, string.Format("<head>{0}</head>", HeadContent));
        }

        return html;
    }

	/// <summary>
	/// A null or empty value stores the given default, so an empty value resets a template; for the
	/// DateTime key that default is null.
	/// </summary>
	private void SetFormat(string key, string stringFormat, string defauleFormat)
	{
		if (stringFormat != null && stringFormat.Length > 0)
		{
			formats[key] = stringFormat;
		}
		else
		{
			formats[key] = defauleFormat;
		}
	}
	#endregion
}
