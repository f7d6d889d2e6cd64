/*
 * Turns a MailMessage2 into an HTML view that starts with a header block. The block lists the
 * sender, sent date, address lists, subject, attachments and importance, each filled into its own
 * template kept in one StringDictionary. RenderMessage first builds the block. It then either
 * places the block right after the opening body tag of HtmlBody(), or wraps the block and the
 * converted text body in a new head/body pair. The result is stored on the message through
 * SetDisplayName. Template setters go through SetTemplate, which falls back to the built-in
 * default when given null or empty text.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using RenvoNex;

class MailHtmlRenderer : IStringSettings
{
    /// <summary>
    /// Each template has a single {0} slot that string.Format fills in RenderMessage. Literal
    /// braces in a custom template must be doubled, or Format throws.
    /// </summary>
    private const string PageHeaderFormat = "<div >{0}<hr/></div>";

    private const string FromFormat = "<span >From:</span><span >{0}</span><br/>";

    private const string SentFormat = "<span >Sent:</span><span >{0}</span><br/>";

    private const string ToFormat = "<span >To:</span><span >{0}</span><br/>";

    private const string CcFormat = "<span >Cc:</span><span >{0}</span><br/>";

    private const string BccFormat = "<span >Bcc:</span><span >{0}</span><br/>";

    private const string SubjectFormat = "<span >Subject:</span><span >{0}</span><br/>";

    private const string AttachmentsFormat = "<span >Attachments:</span><span >{0}</span><br/>";

    private const string ImportanceFormat = "<span >ImportanceType:</span><span >{0}</span><br/>";

    /// <summary>
    /// Maps field keys to templates. The keys for Bcc and importance come from HeaderNames.ilm. A
    /// DateTime entry exists only after SetDateFormat has been called.
    /// </summary>
    private StringDictionary fields;

    /// <summary>
    /// When false, RenderMessage empties the message's attachment collection after listing the
    /// attachment names. GetEnabled and SetEnabled expose this flag.
    /// </summary>
    private bool replaceHtmlHead;

    /// <summary>
    /// Markup for the HTML head. While it is empty, InsertHeadContent returns the HTML unchanged.
    /// </summary>
    private string headMarkup;

    public MailHtmlRenderer()
    {
        this.replaceHtmlHead = true;
        this.fields = new StringDictionary();
        this.fields.Add("PageHeader", "<div >{0}<hr/></div>");
        this.fields.Add("From", "<span >From:</span><span >{0}</span><br/>");
        this.fields.Add("Sent", "<span >Sent:</span><span >{0}</span><br/>");
        this.fields.Add("To", "<span >To:</span><span >{0}</span><br/>");
        this.fields.Add("Cc", "<span >Cc:</span><span >{0}</span><br/>");
        // The Bcc key is computed by HeaderNames.ilm(0). GetBccTemplate and SetBccTemplate call
        // ilm with the same argument so that they reach this entry.
        this.fields.Add(HeaderNames.ilm(0), "<span >Bcc:</span><span >{0}</span><br/>");
        this.fields.Add("Subject", "<span >Subject:</span><span >{0}</span><br/>");
        this.fields.Add("Attachments", "<span >Attachments:</span><span >{0}</span><br/>");
        this.fields.Add(HeaderNames.ilm((ErrorCode4)11), "<span >ImportanceType:</span><span >{0}</span><br/>");
        this.headMarkup = string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetEnabled()
    {
        return this.replaceHtmlHead;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnabled(bool A_0)
    {
        this.replaceHtmlHead = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDateFormat()
    {
        // The StringDictionary indexer returns null for a missing key, so this stays null until
        // SetDateFormat runs. While it is null or empty, RenderMessage uses its header-value
        // fallback for the sent date.
        return this.fields["DateTime"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDateFormat(string A_0)
    {
        // The default passed here is null, so an empty or null format removes the format again
        // instead of restoring a template.
        this.SetTemplate("DateTime", A_0, null);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetPageHeaderTemplate()
    {
        return this.fields["PageHeader"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPageHeaderTemplate(string A_0)
    {
        this.SetTemplate("PageHeader", A_0, "<div >{0}<hr/></div>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetFromTemplate()
    {
        return this.fields["From"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFromTemplate(string A_0)
    {
        this.SetTemplate("From", A_0, "<span >From:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetFromHeader()
    {
        return this.fields["From"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFromHeader(string A_0)
    {
        // Writes the same From entry as SetFromTemplate.
        this.SetTemplate("From", A_0, "<span >From:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSentTemplate()
    {
        return this.fields["Sent"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSentTemplate(string A_0)
    {
        this.SetTemplate("Sent", A_0, "<span >Sent:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetToTemplate()
    {
        return this.fields["To"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetToTemplate(string A_0)
    {
        this.SetTemplate("To", A_0, "<span >To:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetCcTemplate()
    {
        return this.fields["Cc"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCcTemplate(string A_0)
    {
        this.SetTemplate("Cc", A_0, "<span >Cc:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSubjectTemplate()
    {
        return this.fields["Subject"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSubjectTemplate(string A_0)
    {
        this.SetTemplate("Subject", A_0, "<span >Subject:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetAttachmentsTemplate()
    {
        return this.fields["Attachments"];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAttachmentsTemplate(string A_0)
    {
        this.SetTemplate("Attachments", A_0, "<span >Attachments:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetBccTemplate()
    {
        return this.fields[HeaderNames.ilm(0)];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBccTemplate(string A_0)
    {
        this.SetTemplate(HeaderNames.ilm(0), A_0, "<span >Bcc:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetHeadContent()
    {
        return this.headMarkup;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeadContent(string A_0)
    {
        this.headMarkup = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetImportanceTemplate()
    {
        return this.fields[HeaderNames.ilm((ErrorCode4)11)];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetImportanceTemplate(string A_0)
    {
        this.SetTemplate(HeaderNames.ilm((ErrorCode4)11), A_0, "<span >ImportanceType:</span><span >{0}</span><br/>");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StringDictionary __n5feceb66ffc86f38d952786c()
    {
        return this.fields;
    }

    public void __n5feceb66ffc86f38d952786c(MailMessage2 A_0)
    {
        // RenderMessage changes A_0 in place, so discarding its return value loses nothing.
        this.RenderMessage(A_0);
    }

    /// <summary>
    /// Uses the display name when it is non-empty, otherwise the address's ToString, and returns
    /// the result through HtmlEncoder.jve. A null address gives an empty string.
    /// </summary>
    internal static string FormatAddress(MailAddress A_0)
    {
        string result = string.Empty;
        if (A_0 != null)
        {
            result = string.Empty;
            if (!string.IsNullOrEmpty(A_0.DisplayName))
            {
                result += A_0.DisplayName;
            }
            else
            {
                result += A_0.ToString();
            }
            return HtmlEncoder.jve(result);
        }
        return string.Empty;
    }

    /// <summary>
    /// Joins the display name of each address, or its ToString when the name is empty, with
    /// semicolons; for example, names X and Y give "X;Y". The joined text then passes through
    /// HtmlEncoder.jve. A null or empty collection gives an empty string.
    /// </summary>
    internal static string FormatAddressList(MailAddressCollection A_0)
    {
        if (A_0 != null && A_0.Count != 0)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(50);
            using (System.Collections.Generic.IEnumerator<MailAddress> enumerator = A_0.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MailAddress current = enumerator.Current;
                    stringBuilder.AppendFormat("{0};", (!string.IsNullOrEmpty(current.DisplayName)) ? current.DisplayName : current.ToString());
                }
            }
            // Removes the trailing semicolon left by the last AppendFormat.
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            return HtmlEncoder.jve(stringBuilder.ToString());
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds the header block in the order sender, sent, address lists, subject, attachments and
    /// importance. Then it picks the HTML or the text branch to build the final markup.
    /// </summary>
    internal MailMessage2 RenderMessage(MailMessage2 A_0)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(1024);
        MailAddress mailAddress = A_0.From();
        // With a usable sender, the formatted address fills both PageHeader and From. Otherwise
        // PageHeader gets an empty value and no From line is added.
        if (mailAddress != null && !string.IsNullOrEmpty(mailAddress.ToString()))
        {
            string text = MailHtmlRenderer.FormatAddress(mailAddress);
            stringBuilder.Append(string.Format(this.GetPageHeaderTemplate(), text));
            stringBuilder.Append(string.Format(this.GetFromTemplate(), text));
        }
        else
        {
            stringBuilder.Append(string.Format(this.GetPageHeaderTemplate(), string.Empty));
        }
        // The Sent line is added only when Date() is later than DateTime.MinValue.
        if (A_0.Date() > System.DateTime.MinValue)
        {
            // With no date format, the raw header stored under HeaderNames.ilm(9) is used, or
            // Date().ToString() when that header is missing, and the value passes through jve.
            // With a format, Date().ToString(format) goes in as is, and an invalid format throws a
            // FormatException.
            stringBuilder.Append(string.Format(this.GetSentTemplate(), string.IsNullOrEmpty(this.GetDateFormat()) ? HtmlEncoder.jve(A_0.GetContacts()[HeaderNames.ilm((ErrorCode4)9)] ?? A_0.Date().ToString()) : A_0.Date().ToString(this.GetDateFormat())));
        }
        // Each list is written only when it is non-null and non-empty. The lists pair with
        // templates as coded: BccAddresses with To, ReplyToAddresses with Cc, and ToAddresses with
        // Bcc.
        if (A_0.BccAddresses() != null && A_0.BccAddresses().Count > 0)
        {
            stringBuilder.Append(string.Format(this.GetToTemplate(), MailHtmlRenderer.FormatAddressList(A_0.BccAddresses())));
        }
        if (A_0.ReplyToAddresses() != null && A_0.ReplyToAddresses().Count > 0)
        {
            stringBuilder.Append(string.Format(this.GetCcTemplate(), MailHtmlRenderer.FormatAddressList(A_0.ReplyToAddresses())));
        }
        if (A_0.ToAddresses() != null && A_0.ToAddresses().Count > 0)
        {
            stringBuilder.Append(string.Format(this.GetBccTemplate(), MailHtmlRenderer.FormatAddressList(A_0.ToAddresses())));
        }
        // The Subject line is always written. When GetTasks() is null it gets an empty value.
        stringBuilder.Append((A_0.GetTasks() != null) ? string.Format(this.GetSubjectTemplate(), HtmlEncoder.jve(A_0.GetTasks())) : string.Format(this.GetSubjectTemplate(), string.Empty));
        if (A_0.Attachments().Count > 0)
        {
            string attachmentNames = string.Empty;
            foreach (Attachment item in A_0.Attachments())
            {
                // Each name with ", " appended passes through jve before concatenation. The trim
                // below then cuts the last two characters; for example, "a.pdf, b.txt, " becomes
                // "a.pdf, b.txt".
                attachmentNames += HtmlEncoder.jve(item.GetStore().Name + ", ");
            }
            if (attachmentNames.Length > 2)
            {
                attachmentNames = attachmentNames.Substring(0, attachmentNames.Length - 2);
            }
            stringBuilder.Append(string.Format(this.GetAttachmentsTemplate(), attachmentNames));
        }
        // Reads the header keyed by HeaderNames.ilm(11) first, then falls back to the ilm(38)
        // header. When neither header exists, no importance line is added.
        if (A_0.GetContacts().ContainsHeader(HeaderNames.ilm((ErrorCode4)11)))
        {
            stringBuilder.AppendFormat(this.GetImportanceTemplate(), HtmlEncoder.jve(A_0.GetContacts()[HeaderNames.ilm((ErrorCode4)11)] ?? string.Empty));
        }
        else if (A_0.GetContacts().ContainsHeader(HeaderNames.ilm((ErrorCode4)38)))
        {
            stringBuilder.AppendFormat(this.GetImportanceTemplate(), HtmlEncoder.jve(A_0.GetContacts()[HeaderNames.ilm((ErrorCode4)38)] ?? string.Empty));
        }
        // Body3 chooses the branch, but the markup this branch works on comes from HtmlBody()
        // after head content is inserted.
        if (!string.IsNullOrEmpty(A_0.Body3))
        {
            string html = this.InsertHeadContent(A_0.HtmlBody());
            int bodyTagStart = html.IndexOf("<body", System.StringComparison.InvariantCultureIgnoreCase);
            // A check of > 0 treats a body tag at index 0 the same as a missing one. In both cases
            // the header block is placed in front of the whole HTML.
            if (bodyTagStart > 0)
            {
                System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder(1024);
                // Searches for the first ">" after "<body" so that any attributes stay inside the
                // tag. For example, in "<html><body class=x>", bodyTagStart is 6 and bodyTagEnd is
                // 19, so the first 20 characters are copied before the <div>.
                int bodyTagEnd = html.IndexOf(">", bodyTagStart);
                stringBuilder2.Append(html.Substring(0, bodyTagEnd + 1));
                stringBuilder2.Append("<div>").Append(stringBuilder.ToString()).Append("</div>");
                stringBuilder2.Append(html.Substring(bodyTagEnd + 1));
                A_0.SetDisplayName(stringBuilder2.ToString());
            }
            else
            {
                A_0.SetDisplayName(stringBuilder.Append(html).ToString());
            }
        }
        else
        {
            if (A_0.BodyText != null)
            {
                // BodyText is converted with GetEncoding() when one is set, otherwise as Unicode.
                // Body2 is the next fallback. With neither, the body holds only the header block.
                stringBuilder.Append((A_0.GetEncoding() == null) ? RtfTextConverter.TransformUnicodeText(A_0.BodyText) : RtfTextConverter.TransformText(A_0.BodyText, A_0.GetEncoding()));
            }
            else if (A_0.Body2 != null)
            {
                stringBuilder.Append(RtfTextConverter.TransformUnicodeText(A_0.Body2));
            }
            // Builds a new head/body wrapper. headMarkup goes in directly here rather than through
            // InsertHeadContent.
            A_0.SetDisplayName(string.Format("<head>{0}</head><body>{1}</body>", this.GetHeadContent(), stringBuilder.ToString()));
        }
        // Runs after the attachment names have already been listed.
        if (!this.replaceHtmlHead)
        {
            A_0.Attachments().Clear();
        }
        return A_0;
    }

    /// <summary>
    /// Inserts head markup just before the first &lt;/head&gt;, compared case-insensitively. If
    /// there is none, it adds a head element right after an exact "&lt;html&gt;" tag, where 6 is
    /// that tag's length. A tag such as "&lt;html lang=x&gt;" does not match, and in that case the
    /// HTML is returned unchanged.
    /// </summary>
    private string InsertHeadContent(string html)
    {
        if (!string.IsNullOrEmpty(this.GetHeadContent()))
        {
            int headEnd = html.IndexOf("</head>", System.StringComparison.InvariantCultureIgnoreCase);
            if (headEnd > 0)
            {
                return html.Insert(headEnd, this.GetHeadContent());
            }
            int htmlTagStart = html.IndexOf("<html>", System.StringComparison.InvariantCultureIgnoreCase);
            if (htmlTagStart >= 0)
            {
                return html.Insert(htmlTagStart + 6, string.Format("<head>{0}</head>", this.GetHeadContent()));
            }
        }
        return html;
    }

    /// <summary>
    /// Stores A_1 under key A_0 when it is non-empty, otherwise the default A_2. Passing null or ""
    /// to a template setter therefore restores the built-in template.
    /// </summary>
    private void SetTemplate(string A_0, string A_1, string A_2)
    {
        if (A_1 != null && A_1.Length > 0)
        {
            this.fields[A_0] = A_1;
        }
        else
        {
            this.fields[A_0] = A_2;
        }
    }
}
