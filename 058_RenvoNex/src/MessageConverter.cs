/*
 * Turns a parsed Outlook message (OutlookMessage2) into a MailMessage2 and can write the result to
 * a stream. Convert runs three stages in a fixed order. Headers come first and set the message
 * encoding. Body content comes next, taken from an HTML entry, a text entry or RTF that is
 * converted to HTML, with RTF pictures and OLE objects pulled out as content-id views. Attachments
 * run last and check the finished HTML body to decide whether each one is linked inline or added
 * as a plain attachment. Embedded messages are converted recursively through the handler that
 * MessageClassRegistry returns for their message class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;

internal abstract class MessageConverter
{
    private const long AttachContentDispositionTag = 924188702L;
    private const string AttachmentDisposition = "attachment";
    /// <summary>
    /// Entry key read from the embedded storage's njp() collection to get an object's raw bytes,
    /// both for non-message attachments and for method-6 object views.
    /// </summary>
    private const int ObjectDataIndex = 3;
    private const string RtfBinaryKeyword = "\\bin";
    private const string RtfBlipUidKeyword = "\\*\\blipuid";
    private const string RtfImageContentType = "image/jpeg";
    private const string RtfContentIdPrefix = "rtf";
    private const string ObjectPlaceholder = "<img src=\"objattph://\">";
    /// <summary>
    /// Split characters used by GetMimeType; only '/' is set, in the static constructor.
    /// </summary>
    private static readonly char[] MimeTypeSeparators;

    static MessageConverter()
    {
        MimeTypeSeparators = new char[] { '/' };
    }

    protected MessageConverter()
    {
    }

    public abstract MessageConverter CreateNew();

    /// <summary>
    /// The order matters. ApplyHeaders sets MessageEncoding, which the RTF path reads. It also
    /// clears the views and attachments produced by parsing the raw header text, so it must run
    /// before content is added. ApplyAttachments checks HtmlBody(), so it must run after
    /// ApplyContent.
    /// </summary>
    public virtual MailMessage2 Convert(OutlookMessage2 message)
    {
        MailMessage2 mail = new MailMessage2();
        ApplyHeaders(mail, message);
        ApplyContent(mail, message);
        ApplyAttachments(mail, message);
        return mail;
    }

    /// <summary>
    /// Formats are matched by reference against the instances returned by GetMht and GetEmlx, and
    /// both are written the same way. Every other format, including the one returned by GetEml,
    /// ends in UnsupportedFormatException.
    /// </summary>
    public virtual void Save(OutlookMessage2 message, Stream stream, MessageFormat format)
    {
        MailMessage2 mail = Convert(message);
        if (ReferenceEquals(format, MessageFormat.GetMht()))
        {
            mail.WriteTo(stream);
            return;
        }
        if (ReferenceEquals(format, MessageFormat.GetEmlx()))
        {
            mail.WriteTo(stream);
            return;
        }
        if (ReferenceEquals(format, MessageFormat.GetEml()))
        {
            throw new UnsupportedFormatException("Can not support saving to Msg format.");
        }
        throw new UnsupportedFormatException("File format can not be supported.");
    }

    /// <summary>
    /// Returns an empty string for null. Otherwise it uses the display name when one is set, else
    /// the address's own string form, and passes the result through HtmlEncoder.jve.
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
            text = text + address;
        }
        return HtmlEncoder.jve(text);
    }

    /// <summary>
    /// Joins each address's display name, or its string form when the name is empty, with ';'. The
    /// trailing separator is then removed, so entries X and Y give "X;Y" before HtmlEncoder.jve.
    /// Null or empty collections give an empty string.
    /// </summary>
    internal static string FormatAddresses(MailAddressCollection addresses)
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
        return HtmlEncoder.jve(builder.ToString());
    }

    protected virtual void ApplyHeaders(MailMessage2 mail, OutlookMessage2 message)
    {
        // The encoding from CodePageValue is used for the message, for the sender and recipient
        // addresses, and as the default encoding whenever a subject is set.
        Encoding encoding = Encoding.GetEncoding(message.CodePageValue);
        mail.MessageEncoding(encoding);

        // The stored header block is read back as ASCII bytes and parsed into the message. Any
        // views or attachments that parsing created are then dropped, so that ApplyContent and
        // ApplyAttachments alone decide the body and attachment parts.
        if (message.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.zxv) || message.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.zxx))
        {
            string headers = message.ReadTextByKey(ConstantTable.zxv);
            if (headers != null)
            {
                using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(headers)))
                {
                    mail.LoadFromStream(stream);
                }
                if (mail.AlternateViews2().Count != 0)
                {
                    mail.AlternateViews2().Clear();
                }
                if (mail.Attachments().Count > 0)
                {
                    mail.Attachments().Clear();
                }
            }
        }

        if (message.__n3fdba35f04dc8c462986c992() != null || message.__n44cb730c420480a0477b505a() != null)
        {
            mail.From(MailAddress.CreateWithEncoding(message.__n3fdba35f04dc8c462986c992(), message.__n44cb730c420480a0477b505a(), true, encoding));
        }

        // The first subject source has CR and LF removed so the header stays on one line. The
        // fallback source is used as it is.
        if (message.__nb17ef6d19c7a5b1ee83b907c() != null)
        {
            mail.Subject(message.__nb17ef6d19c7a5b1ee83b907c().Replace("\n", string.Empty).Replace("\r", string.Empty));
            mail.DefaultEncoding(encoding);
        }
        else if (message.__n031b4af5197ec30a926f48cf() != null)
        {
            mail.Subject(message.__n031b4af5197ec30a926f48cf());
            mail.DefaultEncoding(encoding);
        }

        // One pair of surrounding angle brackets is stripped, so "<abc@host>" becomes "abc@host".
        // The length check keeps a lone "<" untouched, and "<>" becomes an empty string.
        string messageId = message.__n2c624232cdd221771294dfbb();
        if (messageId != null)
        {
            if (messageId.Length > 1 && messageId[0] == '<' && messageId[messageId.Length - 1] == '>')
            {
                messageId = messageId.Substring(1, messageId.Length - 2);
            }
            mail.SetHeaderText(messageId);
        }

        DateTime date = DateTime.MinValue;
        if (message.TryGetDateTime(ConstantTable.yyg, ref date))
        {
            mail.Date(date);
        }

        // Only 0 and 2 set a priority header; any other value, such as 1, leaves the default.
        int importance = -1;
        if (message.TryGetInt(ConstantTable.zfj, ref importance))
        {
            switch (importance)
            {
                case 0:
                    mail.ExtraHeaders(PriorityLevel3.Low);
                    break;
                case 2:
                    mail.ExtraHeaders(PriorityLevel3.High);
                    break;
            }
        }

        // Values 1 to 3 each map to one ExpandMode; 0 and any other value add nothing.
        int sensitivity = 0;
        if (message.TryGetInt(ConstantTable.zuv, ref sensitivity))
        {
            switch (sensitivity)
            {
                case 1:
                    mail.MimeHeaders(ExpandMode.Personal);
                    break;
                case 2:
                    mail.MimeHeaders(ExpandMode.Private);
                    break;
                case 3:
                    mail.MimeHeaders(ExpandMode.CompanyConfidential);
                    break;
            }
        }

        if (message.__n8527a891e224136950ff32ca() != null && message.__n8527a891e224136950ff32ca().Count > 0)
        {
            mail.BccAddresses().Clear();
            mail.ReplyToAddresses().Clear();
            mail.ToAddresses().Clear();
            foreach (OutlookRecipient recipient in message.__n8527a891e224136950ff32ca())
            {
                switch (recipient.__n19581e27de7ced00ff1ce50b())
                {
                    case OutlookRecipientType.To:
                        mail.BccAddresses().Add(MailAddress.CreateWithEncoding(recipient.__n4b227777d4dd1fc61c6f884f(), recipient.__n7902699be42c8a8e46fbbb45(), true, encoding));
                        break;
                    case OutlookRecipientType.Cc:
                        mail.ReplyToAddresses().Add(MailAddress.CreateWithEncoding(recipient.__n4b227777d4dd1fc61c6f884f(), recipient.__n7902699be42c8a8e46fbbb45(), true, encoding));
                        break;
                    case OutlookRecipientType.Bcc:
                        mail.ToAddresses().Add(MailAddress.CreateWithEncoding(recipient.__n4b227777d4dd1fc61c6f884f(), recipient.__n7902699be42c8a8e46fbbb45(), true, encoding));
                        break;
                }
            }
        }

        // Unsent messages get an "X-Unsent: 1" header. Their task flag can add a category header,
        // and a Reply-By date unless the reminder date is still DateTime.MinValue.
        if ((message.__n19581e27de7ced00ff1ce50b() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
        {
            mail.GetContacts().Add("X-Unsent", "1");
            TaskFlag flag = FlagPropertyCodec.ReadFlag(message);
            if (flag != null)
            {
                if (!string.IsNullOrEmpty(flag.Category))
                {
                    mail.GetContacts().Add("X-Message-Flag", flag.Category);
                }
                if (flag.ReminderDate != DateTime.MinValue)
                {
                    mail.GetContacts().Set("Reply-By", AddressParser.FormatDate(flag.ReminderDate, (StringBuilder)null));
                }
            }
        }
    }

    protected virtual void ApplyContent(MailMessage2 mail, OutlookMessage2 message)
    {
        ApplyPlainBody(mail, message);
        ApplyHtmlBody(mail, message);
    }

    /// <summary>
    /// Does nothing when the plain-text body is null. The view's encoding is UTF-8 when the Unicode
    /// flag is set, otherwise the message code page. If GetEncoding throws ArgumentException, the
    /// encoding stays null and is passed on as null.
    /// </summary>
    protected virtual void ApplyPlainBody(MailMessage2 mail, OutlookMessage2 message)
    {
        if (message.__n25fc0e7096fc653718202dc3() == null)
        {
            return;
        }
        Encoding encoding = null;
        try
        {
            encoding = message.HasUnicodeFlag() ? Encoding.UTF8 : Encoding.GetEncoding(message.CodePage);
        }
        catch (ArgumentException)
        {
        }
        mail.BodyText = message.__n25fc0e7096fc653718202dc3();
        mail.AlternateViews2().Add(Attachment3.LoadEncoded(message.__n25fc0e7096fc653718202dc3(), encoding, "text/plain"));
    }

    /// <summary>
    /// Body sources are tried in priority order: a byte entry, then a text entry, then RTF. Each of
    /// the first two returns as soon as it sets the body. The byte entry is decoded with the code
    /// page only when that code page lies in 1..65535; otherwise it is decoded as ASCII.
    /// </summary>
    protected virtual void ApplyHtmlBody(MailMessage2 mail, OutlookMessage2 message)
    {
        if (message.GetEntries().__nd4735e3a265e16eee03f5971(269680898L))
        {
            Encoding encoding = null;
            if (message.CodePage > 0 && message.CodePage <= 65535)
            {
                encoding = Encoding.GetEncoding(message.CodePage);
            }
            byte[] htmlBytes = message.GetEntries().__n6b86b273ff34fce19d6b804e(269680898L).Data();
            mail.SetDisplayName(encoding != null ? encoding.GetString(htmlBytes) : Encoding.ASCII.GetString(htmlBytes));
            mail.IsBodyHtml2 = HasHtmlBody(mail, message);
            return;
        }

        if (message.GetEntries().__nd4735e3a265e16eee03f5971(269680670L))
        {
            mail.SetDisplayName(message.CodePage > 0 && message.CodePage <= 65535 ? message.GetText(269680670L, message.CodePage) : message.ReadTextByKey(269680670L));
            mail.IsBodyHtml2 = HasHtmlBody(mail, message);
            return;
        }

        // RTF is read raw from ConstantTable.zyn if present; otherwise it is decompressed from
        // ConstantTable.ztv.
        byte[] rtf = null;
        if (message.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.zyn))
        {
            rtf = message.ReadBytes(ConstantTable.zyn);
        }
        else if (message.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.ztv))
        {
            RtfCompression.TryDecompress(message.ReadBytes(ConstantTable.ztv), out rtf);
        }

        // Both extractions run before the null check. ExtractRtfImages returns at once on null
        // RTF, so object views are still collected for messages with no RTF.
        ExtractRtfImages(rtf, mail);
        ExtractObjectAttachments(message, mail);

        if (rtf == null)
        {
            return;
        }

        try
        {
            string html;
            try
            {
                // The charset rule: a Unicode-flagged message uses the message encoding when one
                // is set, code page 65001 uses UTF-8, and all other cases use the default
                // transform. A conversion error yields an empty body rather than stopping the
                // conversion.
                string text = Encoding.ASCII.GetString(RtfTextConverter.ToRtfEscapedBytes(rtf));
                if (message.HasUnicodeFlag())
                {
                    if (mail.MessageEncoding() != null)
                    {
                        html = RtfTextConverter.TransformTextWithEncoding(text, mail.MessageEncoding());
                    }
                    else
                    {
                        html = RtfTextConverter.TransformDefaultText(text);
                    }
                }
                else if (message.CodePageValue == 65001)
                {
                    html = RtfTextConverter.TransformTextWithEncoding(text, Encoding.UTF8);
                }
                else
                {
                    html = RtfTextConverter.TransformDefaultText(text);
                }
            }
            catch
            {
                html = string.Empty;
            }

            // Placeholders are labelled first. Each view whose content id starts with "rtf" or
            // "obj" (the prefixes set by ExtractRtfImages and ExtractObjectAttachments) is then
            // passed to ReplaceFirst with its "cid:" URL, so views and leftover placeholders are
            // paired in the order they appear.
            html = ReplaceObjectPlaceholders(message, html);
            for (int i = 0; i < mail.AlternateViews.Count; i++)
            {
                if (mail.AlternateViews[i].GetContentId().StartsWith(RtfContentIdPrefix))
                {
                    html = RtfCompression.ReplaceFirst(html, "rtfimage://", "cid:" + mail.AlternateViews[i].GetContentId());
                }
                else if (mail.AlternateViews[i].GetContentId().StartsWith("obj"))
                {
                    html = RtfCompression.ReplaceFirst(html, "objattph://", "cid:" + mail.AlternateViews[i].GetContentId());
                }
            }
            mail.SetDisplayName(html);
            mail.IsBodyHtml2 = HasHtmlBody(mail, message);
        }
        catch
        {
            mail.Initialize();
        }
    }

    /// <summary>
    /// Passes each attachment's position so that unnamed attachments can get a numbered name in
    /// AddAttachment.
    /// </summary>
    protected virtual void ApplyAttachments(MailMessage2 mail, OutlookMessage2 message)
    {
        if (message.__n624b60c58c9d8bfb6ff1886c().Count <= 0)
        {
            return;
        }
        for (int i = 0; i < message.__n624b60c58c9d8bfb6ff1886c().Count; i++)
        {
            AddAttachment(mail, message.__n624b60c58c9d8bfb6ff1886c()[i] as OutlookAttachment, i);
        }
    }

    /// <summary>
    /// The name comes from the first of two non-empty name values. Otherwise the index is used, so
    /// index 3 gives "ATT00003".
    /// </summary>
    protected virtual void AddAttachment(MailMessage2 mail, OutlookAttachment attachment, int index)
    {
        string mimeType = "application/octet-stream";
        string fileName;
        if (!string.IsNullOrEmpty(attachment.__nd4735e3a265e16eee03f5971()))
        {
            fileName = attachment.__nd4735e3a265e16eee03f5971();
        }
        else if (!string.IsNullOrEmpty(attachment.__n8527a891e224136950ff32ca()))
        {
            fileName = attachment.__n8527a891e224136950ff32ca();
        }
        else
        {
            fileName = string.Format("ATT{0:D5}", index);
        }

        // For attachments with data, the content id comes from one of two entries, or from the
        // attachment name when the HTML already holds an img src equal to that name. The
        // disposition is read from the first of two tags that has a value, and is empty when
        // neither does.
        if (attachment.__n3fdba35f04dc8c462986c992() != null)
        {
            mimeType = GetMimeType(attachment);
            string contentId = attachment.ReadString(ConstantTable.yto) ?? attachment.ReadString(ConstantTable.ytq);
            if (contentId == null && mail.HtmlBody().Contains(string.Format("<img src=\"{0}\"", attachment.__nd4735e3a265e16eee03f5971())))
            {
                contentId = attachment.__nd4735e3a265e16eee03f5971();
            }
            string disposition = attachment.ReadString(AttachContentDispositionTag) ?? attachment.ReadString(924188703L) ?? string.Empty;

            // The first branch that matches wins. The order is: a cid reference in the HTML gives
            // a linked view; a missing or GUID-like id, or an "attachment" disposition, gives a
            // file attachment; an empty disposition with an "application/" type gives a file
            // attachment; a named attachment the HTML doesn't reference gives a file attachment;
            // everything else becomes an inline view.
            if (contentId != null && mail.HtmlBody().Contains(string.Format("src=\"cid:{0}\"", contentId)))
            {
                ContentType contentType = new ContentType(mimeType);
                if (!string.IsNullOrEmpty(fileName))
                {
                    contentType.Name = fileName;
                }
                ContentEntry linked = new ContentEntry(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), contentType);
                linked.SetContentId(contentId);
                mail.AlternateViews2().Add(linked);
                return;
            }

            if (contentId == null || RtfCompression.IsGuidString(contentId) || disposition == AttachmentDisposition)
            {
                AttachmentPart part = new AttachmentPart(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), fileName, mimeType);
                // A calendar part with no content id is given an explicit "Attachment"
                // disposition.
                if (contentId == null && mimeType == "text/calendar")
                {
                    part.zf().SetContentDisposition(new ContentDisposition("Attachment"));
                }
                mail.Attachments().Add(part.ToAttachment());
                return;
            }

            if (disposition == string.Empty && !string.IsNullOrEmpty(attachment.__n6b86b273ff34fce19d6b804e()) && attachment.__n6b86b273ff34fce19d6b804e().StartsWith("application/"))
            {
                mail.Attachments().Add(new AttachmentPart(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), fileName, mimeType).ToAttachment());
                return;
            }

            if (!string.IsNullOrEmpty(attachment.__nd4735e3a265e16eee03f5971()) && !mail.HtmlBody().Contains(string.Format("src=\"{0}\"", contentId)))
            {
                mail.Attachments().Add(new AttachmentPart(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), fileName, mimeType).ToAttachment());
                return;
            }

            // For the inline case, the HTML's quoted bare id is rewritten to a "cid:" reference so
            // that it points at the new view. For example, "img01" becomes "cid:img01".
            ContentEntry inline = new ContentEntry(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), mimeType);
            inline.SetContentId(contentId);
            if (!string.IsNullOrEmpty(fileName))
            {
                inline.zf().GetHeaders().Set("Content-Disposition", string.Format("filename=\"{0}\";", fileName));
            }
            mail.AlternateViews2().Add(inline);
            mail.SetDisplayName(mail.HtmlBody().Replace("\"" + inline.GetContentId() + "\"", "\"cid:" + inline.GetContentId() + "\""));
            return;
        }

        if (attachment.GetEmbeddedMessage() == null)
        {
            return;
        }

        // An embedded message is converted with the handler registered for its own message class
        // and serialized into a message/rfc822 attachment. Its name comes from the attachment, or
        // from embeddedMail.GetTasks() when the attachment has none.
        if (attachment.GetEmbeddedMessage().njn())
        {
            mimeType = "message/rfc822";
            OutlookMessage2 embedded = OutlookMessage2.FromStream(attachment.GetEmbeddedMessage());
            MessageConverter converter = MessageClassRegistry.GetInstance().FindHandler(embedded.GetMessageClass());
            MailMessage2 embeddedMail = converter.Convert(embedded);
            MemoryStream stream = new MemoryStream();
            embeddedMail.WriteTo(stream);
            stream.Position = 0L;
            string name = !string.IsNullOrEmpty(attachment.__n19581e27de7ced00ff1ce50b()) ? attachment.__n19581e27de7ced00ff1ce50b() : embeddedMail.GetTasks();
            AttachmentPart part = new AttachmentPart(stream, name, mimeType);
            mail.Attachments().Add(part.ToAttachment());
            return;
        }

        if (!attachment.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.yvq))
        {
            return;
        }
        // Attach method 6 is skipped here because ExtractObjectAttachments has already turned
        // those objects into content-id views for the HTML body.
        if (attachment.GetEntries().__n6b86b273ff34fce19d6b804e(ConstantTable.yvq).ReadInt32() == 6)
        {
            return;
        }

        // fileName is never empty when this point is reached, so the fallbacks below run only when
        // the OLE name read returns an empty string. njr() is applied last and overrides the other
        // fallback when it is present. The type stays application/octet-stream.
        if (attachment.GetEmbeddedMessage().njp().__nd4735e3a265e16eee03f5971(2L))
        {
            fileName = ReadOleFileName(attachment.GetEmbeddedMessage().njp().__n6b86b273ff34fce19d6b804e(2L).Data());
        }
        if (fileName == string.Empty)
        {
            if (!string.IsNullOrEmpty(attachment.__n19581e27de7ced00ff1ce50b()))
            {
                fileName = attachment.__n19581e27de7ced00ff1ce50b();
            }
            if (attachment.GetEmbeddedMessage().njr() != null)
            {
                fileName = attachment.GetEmbeddedMessage().njr();
            }
        }
        mail.Attachments().Add(new AttachmentPart(new MemoryStream(attachment.GetEmbeddedMessage().njp().__n6b86b273ff34fce19d6b804e(ObjectDataIndex).Data()), fileName, mimeType).ToAttachment());
    }

    /// <summary>
    /// "image/pdf" is corrected to "application/pdf". A type with extra slashes keeps only its
    /// first and last segments, so "a/b/c" becomes "a/c". An empty type, or one with no slash,
    /// becomes application/octet-stream.
    /// </summary>
    private static string GetMimeType(OutlookAttachment attachment)
    {
        string mimeType = attachment.__n6b86b273ff34fce19d6b804e() == "image/pdf" ? "application/pdf" : attachment.__n6b86b273ff34fce19d6b804e();
        if (string.IsNullOrEmpty(mimeType))
        {
            return "application/octet-stream";
        }
        string[] parts = mimeType.Split(MimeTypeSeparators);
        if (parts.Length <= 1)
        {
            return "application/octet-stream";
        }
        return parts[0] + "/" + parts[parts.Length - 1];
    }

    /// <summary>
    /// A named "content-type" property decides the result: a value that starts with "text/plain;"
    /// means not HTML, and a value that doesn't contain it means HTML. If the text appears later in
    /// the value, the loop keeps looking. With no deciding property, any non-empty HTML body counts
    /// as HTML.
    /// </summary>
    private static bool HasHtmlBody(MailMessage2 mail, OutlookMessage2 message)
    {
        if (message.BuildPropertySet() != null)
        {
            foreach (NamedPropertyEntry entry in message.BuildPropertySet().__n4b227777d4dd1fc61c6f884f())
            {
                if (entry.GetIdText() == "content-type")
                {
                    int position = entry.ReadString(message.CodePage).IndexOf("text/plain;");
                    if (position == 0)
                    {
                        return false;
                    }
                    if (position < 0)
                    {
                        return true;
                    }
                }
            }
        }
        return !string.IsNullOrEmpty(mail.HtmlBody());
    }

    /// <summary>
    /// After skipping the first 28 bytes, it reads a length-prefixed name in code page 1252, then a
    /// marker. Only when the marker is one of the two listed values is a kind read: 2 or 8 gives
    /// .bmp, 3 gives .wmf and 14 gives .emf. A name "Picture\0" with kind 3 gives "Picture.wmf". A
    /// missing name or extension gives an empty result, and so does any read error.
    /// </summary>
    private static string ReadOleFileName(byte[] data)
    {
        string result = string.Empty;
        try
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                BinaryReader reader = new BinaryReader(stream);
                reader.BaseStream.Seek(28L, SeekOrigin.Begin);
                uint nameLength = reader.ReadUInt32();
                string name = string.Empty;
                string extension = string.Empty;
                if (nameLength != 0u)
                {
                    name = Encoding.GetEncoding(1252).GetString(reader.ReadBytes((int)nameLength));
                }
                uint marker = reader.ReadUInt32();
                if (marker != 0u)
                {
                    if (marker == 4294967294u || marker == uint.MaxValue)
                    {
                        uint kind = reader.ReadUInt32();
                        switch (kind)
                        {
                            case 2u:
                            case 8u:
                                extension = ".bmp";
                                break;
                            case 3u:
                                extension = ".wmf";
                                break;
                            case 14u:
                                extension = ".emf";
                                break;
                        }
                    }
                    if (name != string.Empty && extension != string.Empty)
                    {
                        result = name.TrimEnd(new char[1]) + extension;
                    }
                }
                reader.Close();
            }
        }
        catch
        {
            return string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Collects only attachments whose method entry equals 6 and whose embedded storage is not a
    /// message and holds the object-data entry. The stored bytes are used, except when they are
    /// detected as OLE storage, in which case bytes from the embedded storage itself are used. Each
    /// view gets the id "obj" plus a 32-digit GUID and the detected type, and attachments whose
    /// type can't be detected are skipped.
    /// </summary>
    private void ExtractObjectAttachments(OutlookMessage2 message, MailMessage2 mail)
    {
        foreach (OutlookAttachment attachment in message.__n624b60c58c9d8bfb6ff1886c())
        {
            if (!attachment.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.yvq))
            {
                continue;
            }
            int method = attachment.GetEntries().__n6b86b273ff34fce19d6b804e(ConstantTable.yvq).ReadInt32();
            if (method != 6)
            {
                continue;
            }
            ContentEntry entry = null;
            if (attachment.GetEmbeddedMessage() != null
                && !attachment.GetEmbeddedMessage().njn()
                && attachment.GetEmbeddedMessage().njp().__nd4735e3a265e16eee03f5971(ObjectDataIndex))
            {
                string mimeType = RtfCompression.DetectMimeType(attachment.GetEmbeddedMessage().njp().__n6b86b273ff34fce19d6b804e(ObjectDataIndex).Data());
                if (!string.IsNullOrEmpty(mimeType))
                {
                    if (mimeType == "application/x-ole-storage")
                    {
                        entry = new ContentEntry(new MemoryStream(attachment.GetEmbeddedMessage().__n535fa30d7e25dd8a49f15367()));
                    }
                    else
                    {
                        entry = new ContentEntry(new MemoryStream(attachment.GetEmbeddedMessage().njp().__n6b86b273ff34fce19d6b804e(ObjectDataIndex).Data()));
                    }
                    entry.SetContentId("obj" + Guid.NewGuid().ToString("N"));
                    entry.SetContentType(new ContentType(mimeType));
                }
            }
            if (entry != null)
            {
                mail.AlternateViews2().Add(entry);
            }
        }
    }

    /// <summary>
    /// Works only when the RTF contains "\bin". Each "\*\blipuid" group supplies the id text after
    /// the keyword and one more character, so "\*\blipuid 0a1b}" gives "0a1b". The following
    /// "\bin1234" gives a byte count of 1234, read from the byte after the next space. A form like
    /// "\bin 1234" fails to parse and is skipped.
    /// </summary>
    private void ExtractRtfImages(byte[] rtf, MailMessage2 mail)
    {
        if (rtf == null || RtfCompression.IndexOf(rtf, RtfBinaryKeyword) == -1)
        {
            return;
        }
        int[] positions = RtfCompression.FindAllOccurrences(rtf, RtfBlipUidKeyword);
        for (int i = 0; i < positions.Length; i++)
        {
            int start = positions[i];
            bool exists = false;
            int end = RtfCompression.IndexOfFrom(rtf, "}", start);
            string text = RtfCompression.GetAsciiString(rtf, start, end - start);
            string uid = text.Substring(11);
            int binStart = RtfCompression.IndexOfFrom(rtf, RtfBinaryKeyword, start);
            if (binStart < 0)
            {
                continue;
            }
            int dataStart = RtfCompression.IndexOfFrom(rtf, " ", binStart);
            if (dataStart < binStart)
            {
                continue;
            }
            text = RtfCompression.GetAsciiString(rtf, binStart, dataStart - binStart);
            int length;
            // Rejects counts that would run past the end of the buffer, so the BlockCopy below
            // stays in range.
            if (!int.TryParse(text.Substring(4), out length) || length < 0 || length > rtf.Length - dataStart - 1)
            {
                continue;
            }
            byte[] data = new byte[length];
            Buffer.BlockCopy(rtf, dataStart + 1, data, 0, length);
            ContentEntry entry = new ContentEntry(new MemoryStream(data));
            entry.SetContentType(new ContentType(RtfImageContentType));
            entry.SetContentId(RtfContentIdPrefix + uid);
            // Repeated blip ids produce only one view, because the first one with a given "rtf" id
            // wins.
            foreach (ContentEntry existing in mail.AlternateViews)
            {
                if (existing.GetContentId() == RtfContentIdPrefix + uid)
                {
                    exists = true;
                    break;
                }
            }
            if (!exists)
            {
                mail.AlternateViews.Add(entry);
            }
        }
    }

    /// <summary>
    /// Labels object placeholders in the HTML produced from RTF. The i-th placeholder is paired
    /// with the i-th attachment that has embedded storage and gets "&lt;&lt;name&gt;&gt;" from
    /// njr(). Failing that, it gets the i-th "&lt;&lt;...&gt;&gt;" match from the plain-text body,
    /// and failing both the tag is dropped.
    /// </summary>
    private string ReplaceObjectPlaceholders(OutlookMessage2 message, string html)
    {
        OutlookAttachmentCollection embedded = new OutlookAttachmentCollection(message);
        if (message.__n624b60c58c9d8bfb6ff1886c().Count > 0)
        {
            foreach (OutlookAttachment attachment in message.__n624b60c58c9d8bfb6ff1886c())
            {
                if (attachment.GetEmbeddedMessage() != null)
                {
                    embedded.Add(attachment);
                }
            }
        }
        if (embedded.Count <= 0)
        {
            return html;
        }
        try
        {
            MatchCollection matches = null;
            string plainText = message.__n25fc0e7096fc653718202dc3();
            // A non-empty plain-text body with no "<<...>>" marks leaves the HTML untouched. An
            // empty body skips this check and relies on njr() names alone.
            if (!string.IsNullOrEmpty(plainText))
            {
                matches = Regex.Matches(plainText, "<<[^>]*>>");
                if (matches.Count == 0)
                {
                    return html;
                }
            }
            StringBuilder builder = new StringBuilder(html.Length + 50);
            int start = 0;
            int i = 0;
            int index = html.IndexOf(ObjectPlaceholder, start);
            // The loop stops when embedded attachments run out, so later placeholders stay as they
            // are for the cid loop in ApplyHtmlBody. Any exception returns the original HTML.
            while (index >= 0 && i < embedded.Count)
            {
                builder.Append(html.Substring(start, index - start));
                if (embedded[i] != null && (embedded[i] as OutlookAttachment).GetEmbeddedMessage().njr() != null)
                {
                    builder.Append(HtmlEncoder.jve(string.Format("<<{0}>>", (embedded[i] as OutlookAttachment).GetEmbeddedMessage().njr())));
                }
                else if (matches != null && matches.Count > i)
                {
                    builder.Append(HtmlEncoder.jve(matches[i].Value));
                }
                i++;
                start = index + ObjectPlaceholder.Length;
                index = html.IndexOf(ObjectPlaceholder, start);
            }
            builder.Append(html.Substring(start));
            return builder.ToString();
        }
        catch
        {
            return html;
        }
    }

    private enum ConverterOption
    {
        Option0 = 0,
        Option1 = 1,
        Option2 = 2,
        Option3 = 3,
        Option4 = 4,
        Option5 = 5,
        Option6 = 6,
    }
}
