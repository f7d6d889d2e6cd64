/*
 * Turns an Outlook message object into a MailMessage2 MIME message and can write the result to a
 * stream. Convert runs three steps in a fixed order: headers, then content, then attachments.
 * Headers covers encoding, transport headers, sender, subject, ids, date, importance, sensitivity,
 * recipients and unsent flags. Content sets plain text first, then an HTML body taken from stored
 * records or converted from RTF. During RTF conversion, \bin picture data and embedded objects are
 * pulled out as parts, and the body's placeholders are swapped for cid: references. Each
 * attachment becomes either a linked resource or a regular attachment, and embedded messages are
 * converted recursively through a converter chosen by message class.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;

/// <summary>
/// Base for converters looked up per message class; subclasses supply CreateInstance and may
/// override any virtual conversion step.
/// </summary>
internal abstract class MimeConverter
{
    /// <summary>
    /// Record key read first for an attachment's disposition; 924188703L is read when this one
    /// yields null.
    /// </summary>
    private const long AttachContentDispositionTag = 924188702L;
    private const string AttachmentDisposition = "attachment";
    /// <summary>
    /// Key of the embedded object's stream that holds its object data, used for both OLE
    /// attachments and extracted objects.
    /// </summary>
    private const int ObjectDataKey = 3;
    private const string BinKeyword = "\\bin";
    private const string BlipUidKeyword = "\\*\\blipuid";
    private const string RtfImageType = "image/jpeg";
    private const string RtfIdPrefix = "rtf";
    /// <summary>
    /// Marker searched for in the converted body; each occurrence is replaced, in order, by an
    /// object name in ReplaceObjectPlaceholders.
    /// </summary>
    private const string ObjectPlaceholder = "<img src=\"objattph://\">";
    private static readonly char[] MimeTypeSeparators = new char[] { '/' };

    public abstract MimeConverter CreateInstance();

    protected MimeConverter()
    {
    }

    /// <summary>
    /// The order matters: ConvertHeaders sets MessageEncoding, which ConvertBody reads, and
    /// ConvertContent fills HtmlBody, which ConvertAttachment searches to decide how each
    /// attachment is placed.
    /// </summary>
    public virtual MailMessage2 Convert(OutlookMessage2 source)
    {
        MailMessage2 result = new MailMessage2();
        this.ConvertHeaders(result, source);
        this.ConvertContent(result, source);
        this.ConvertAttachments(result, source);
        return result;
    }

    public virtual void Save(OutlookMessage2 source, Stream stream, MessageFormat format)
    {
        // Conversion runs before the format is checked, so a Msg or unknown format still pays for
        // a full conversion before it throws.
        MailMessage2 l_message = this.Convert(source);
        if (format == MessageFormat.Eml())
        {
            // Eml and Mht both go through the same Save call, so their output is identical here.
            l_message.Save(stream);
        }
        else if (format == MessageFormat.Mht())
        {
            l_message.Save(stream);
        }
        else if (format == MessageFormat.Msg())
        {
            throw new UnsupportedFormatException("Can not support saving to Msg format.");
        }
        else
        {
            throw new UnsupportedFormatException("File format can not be supported.");
        }
    }

    /// <summary>
    /// Prefers the display name and falls back to the address's ToString; the chosen text is
    /// escaped through UriHelper, and null input gives an empty string.
    /// </summary>
    internal static string FormatAddress(MailAddress address)
    {
        if (address != null)
        {
            string l_address = string.Empty;
            if (string.IsNullOrEmpty(address.DisplayName))
                l_address += address.ToString();
            else
                l_address += address.DisplayName;

            return UriHelper.Escape(l_address);
        }
        return string.Empty;
    }

    /// <summary>
    /// Joins each address's display name (or its ToString when the name is empty) with ';' and
    /// drops the trailing separator; for example, a name "Team" and an unnamed address yield
    /// "Team;" plus the address text, then escaping.
    /// </summary>
    internal static string FormatAddresses(MailAddressCollection addresses)
    {
        if (addresses != null && addresses.Count != 0)
        {
            StringBuilder l_builder = new StringBuilder(50);
            foreach (MailAddress cycle_address in addresses)
            {
                l_builder.AppendFormat("{0};", (!string.IsNullOrEmpty(cycle_address.DisplayName)) ? cycle_address.DisplayName : cycle_address.ToString());
            }
            if (l_builder.Length > 0)
                l_builder.Remove(l_builder.Length - 1, 1);

            return UriHelper.Escape(l_builder.ToString());
        }
        return string.Empty;
    }

    protected virtual void ConvertHeaders(MailMessage2 mail, OutlookMessage2 source)
    {
        // GetEncoding throws for an unsupported code page, and nothing here catches it, so such a
        // message fails the whole Convert call.
        Encoding l_encoding = Encoding.GetEncoding(source.currentCodePage);
        mail.MessageEncoding(l_encoding);

        if (source.GetRecords().ContainsKey(Constants.TransportHeaders) || source.GetRecords().ContainsKey(Constants.TransportHeadersAnsi))
        {
            // Even when only the ANSI key exists, this reads the other key; a null result skips
            // header loading entirely.
            string l_headers = source.ReadText(Constants.TransportHeaders);
            if (l_headers != null)
            {
                // Encoding.ASCII replaces non-ASCII characters with '?', so loaded headers keep
                // only ASCII text.
                MemoryStream l_stream = new MemoryStream(Encoding.ASCII.GetBytes(l_headers));
                using (l_stream)
                {
                    mail.LoadFromStream(l_stream);
                }
                // Loading header text can add views and attachments; clearing them lets the
                // content and attachment steps start from empty collections.
                if (mail.AlternateViews().Count != 0)
                {
                    mail.AlternateViews().Clear();
                }
                if (mail.Attachments().Count > 0)
                {
                    mail.Attachments().Clear();
                }
            }
        }

        // A sender is created when either the address or the name is present, so one of the two
        // may be null.
        if (source.SenderAddress() != null || source.SenderName() != null)
        {
            mail.From(MailAddress.Create(source.SenderAddress(), source.SenderName(), true, l_encoding));
        }

        if (source.GetSubject() != null)
        {
            // Line breaks are removed so the value stays on one header line; "Re:\r\n Hi" becomes
            // "Re: Hi". The topic fallback below is used unchanged.
            mail.Comments(source.GetSubject().Replace("\n", string.Empty).Replace("\r", string.Empty));
            mail.TransferEncoding(l_encoding);
        }
        else if (source.GetTopic() != null)
        {
            mail.Comments(source.GetTopic());
            mail.TransferEncoding(l_encoding);
        }

        string l_content = source.InternetMessageId();
        if (l_content != null)
        {
            // Strips one pair of enclosing angle brackets: "<abc@host>" becomes "abc@host". A lone
            // "<" (length 1) is kept as is.
            if (l_content.Length > 1 && l_content[0] == '<' && l_content[l_content.Length - 1] == '>')
            {
                l_content = l_content.Substring(1, l_content.Length - 2);
            }
            mail.SetText(l_content);
        }

        DateTime l_time = DateTime.MinValue;
        if (source.TryReadDateTime(Constants.DeliveryTime, ref l_time))
        {
            mail.Date(l_time);
        }

        int l_codepage = -1;
        // Only 0 maps to Low and 2 to High; 1 or any other value leaves the header untouched.
        if (source.TryReadInt(Constants.Importance, ref l_codepage))
        {
            switch (l_codepage)
            {
                case 0:
                    mail.CustomHeaders(BodyPart2.Low);
                    break;
                case 2:
                    mail.CustomHeaders(BodyPart2.High);
                    break;
            }
        }

        int l_sensitivity = 0;
        // Values 1, 2 and 3 map to Personal, Private and Confidential; 0 and anything else add no
        // annotation.
        if (source.TryReadInt(Constants.Sensitivity, ref l_sensitivity))
        {
            switch (l_sensitivity)
            {
                case 1:
                    mail.Annotations(AnnotationCollection.Personal);
                    break;
                case 2:
                    mail.Annotations(AnnotationCollection.Private);
                    break;
                case 3:
                    mail.Annotations(AnnotationCollection.Confidential);
                    break;
            }
        }

        // The collections are cleared only when recipients exist, replacing any addresses loaded
        // from transport headers; with no recipients, the loaded values stay.
        if (source.Recipients() != null && source.Recipients().Count > 0)
        {
            mail.Cc().Clear();
            mail.CcAddresses().Clear();
            mail.Bcc().Clear();

            foreach (MapiRecipient cycle_recipient in source.Recipients())
            {
                // To recipients are added to Cc(), Cc recipients to CcAddresses(), and Bcc
                // recipients to Bcc(); any other type is skipped.
                switch (cycle_recipient.RecipientType())
                {
                    case OutlookRecipientType.To:
                        mail.Cc().Add(MailAddress.Create(cycle_recipient.EmailAddress(),
                                                         cycle_recipient.DisplayName(),
                                                         true,
                                                         l_encoding));
                        break;
                    case OutlookRecipientType.Cc:
                        mail.CcAddresses().Add(MailAddress.Create(cycle_recipient.EmailAddress(),
                                                                  cycle_recipient.DisplayName(),
                                                                  true,
                                                                  l_encoding));
                        break;
                    case OutlookRecipientType.Bcc:
                        mail.Bcc().Add(MailAddress.Create(cycle_recipient.EmailAddress(),
                                                          cycle_recipient.DisplayName(),
                                                          true,
                                                          l_encoding));
                        break;
                    default:
                        break;
                }
            }
        }

        // Only unsent messages get X-Unsent and the flag headers; Reply-By uses SetValue, so it
        // replaces an existing value rather than adding a second one.
        if ((source.MessageFlags() & OutlookMessageFlags.Unsent) == OutlookMessageFlags.Unsent)
        {
            mail.OutlookHeaders().Add("X-Unsent", "1");
            FlagRequest l_prop_set = MessageFlagSerializer.ReadFlag(source);
            if (l_prop_set != null)
            {
                if (!string.IsNullOrEmpty(l_prop_set.Note()))
                {
                    mail.OutlookHeaders().Add("X-Message-Flag", l_prop_set.Note());
                }
                if (l_prop_set.UpdatedDate() != DateTime.MinValue)
                {
                    mail.OutlookHeaders().SetValue("Reply-By", DateTimeFormatter.Format(l_prop_set.UpdatedDate(), null));
                }
            }
        }
    }

    /// <summary>
    /// Sources are tried in priority order: raw bytes of record 269680898L, then text of record
    /// 269680670L, then RTF. The first two set HtmlBody directly; only the RTF path extracts images
    /// and objects and rewrites placeholders.
    /// </summary>
    protected virtual void ConvertBody(MailMessage2 mail, OutlookMessage2 source)
    {
        byte[] l_body = null;
        string l_bodyString;
        if (source.GetRecords().ContainsKey(269680898L))
        {
            Encoding l_encoding = null;
            // Code pages outside 1..65535 are not passed to GetEncoding, and the bytes are decoded
            // as ASCII instead.
            if (source.CodePage > 0 && source.CodePage <= 0xFFFF)
            {
                l_encoding = Encoding.GetEncoding(source.CodePage);
            }
            mail.HtmlBody(l_encoding != null ? l_encoding.GetString(source.GetRecords().Get(269680898L).GetData()) : Encoding.ASCII.GetString(source.GetRecords().Get(269680898L).GetData()));
            mail.IsBodyParsed = DetectHtmlBody(mail, source);
        }
        else if (source.GetRecords().ContainsKey(269680670L))
        {
            mail.HtmlBody(source.CodePage > 0 && source.CodePage <= 0xFFFF ? source.ReadString(269680670L, source.CodePage) : source.ReadText(269680670L));
            mail.IsBodyParsed = DetectHtmlBody(mail, source);
        }
        else
        {
            // Uncompressed RTF wins over compressed RTF when both are present.
            if (source.GetRecords().ContainsKey(Constants.RtfBody))
            {
                l_body = source.ReadRawBytes(Constants.RtfBody);
            }
            else if (source.GetRecords().ContainsKey(Constants.RtfCompressed))
            {
                RtfCompressionHelper.TryDecompress(source.ReadRawBytes(Constants.RtfCompressed), out l_body);
            }
            else
            {
                l_body = null;
            }
            // Parts must be extracted before the body is rewritten, because the loop below matches
            // placeholders to parts by content id prefix. Both calls run even when there is no
            // RTF.
            this.ExtractRtfImages(l_body, mail);
            this.ExtractEmbeddedObjects(source, mail);
            if (l_body != null)
            {
                try
                {
                    try
                    {
                        // The codec choice: with the Unicode flag and code page 65001, UTF-8 is
                        // used; with the flag otherwise, the default text path; without it,
                        // MessageEncoding from ConvertHeaders if set, else the default.
                        l_bodyString = Encoding.ASCII.GetString(TextTransforms.EncodeBinaryRtf(l_body));
                        string result;
                        if (source.HasUnicodeFlag())
                        {
                            if (source.currentCodePage == 65001)
                            {
                                result = TextTransforms.CompressWithCodec(l_bodyString, Encoding.UTF8);
                            }
                            else
                            {
                                result = TextTransforms.CompressDefaultText(l_bodyString);
                            }
                        }
                        else
                        {
                            if (mail.MessageEncoding() != null)
                            {
                                result = TextTransforms.CompressWithCodec(l_bodyString, mail.MessageEncoding());
                            }
                            else
                            {
                                result = TextTransforms.CompressDefaultText(l_bodyString);
                            }
                        }
                        l_bodyString = result;
                    }
                    catch
                    {
                        // A failed conversion leaves an empty body, and the empty string still
                        // goes through the placeholder steps below.
                        l_bodyString = string.Empty;
                    }

                    l_bodyString = this.ReplaceObjectPlaceholders(source, l_bodyString);
                    foreach (Attachment2 cycle_att in mail.InlineParts)
                    {
                        if (cycle_att.ContentId().StartsWith(RtfIdPrefix))
                        {
                            l_bodyString = RtfCompressionHelper.ReplaceFirst(l_bodyString, "rtfimage://", "cid:" + cycle_att.ContentId());
                            continue;
                        }

                        if (!cycle_att.ContentId().StartsWith("obj"))
                            continue;

                        l_bodyString = RtfCompressionHelper.ReplaceFirst(l_bodyString, "objattph://", "cid:" + cycle_att.ContentId());
                    }
                    mail.HtmlBody(l_bodyString);
                    mail.IsBodyParsed = DetectHtmlBody(mail, source);
                    return;
                }
                catch
                {
                    // Any failure in the replacement stage calls Prepare and leaves the HTML body
                    // as it was before this step.
                    mail.Prepare();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// An ArgumentException from GetEncoding is swallowed, so an invalid code page passes a null
    /// encoding to MimePart2.Load rather than failing the conversion.
    /// </summary>
    protected virtual void ConvertPlainText(MailMessage2 mail, OutlookMessage2 source)
    {
        Encoding l_encoding = null;
        if (source.GetBodyText() != null)
        {
            try
            {
                if (source.HasUnicodeFlag())
                {
                    l_encoding = Encoding.UTF8;
                }
                else
                {
                    l_encoding = Encoding.GetEncoding(source.CodePage);
                }
            }
            catch (ArgumentException) { }

            // The same text is stored in HtmlBody2 and also added as a text/plain alternate view.
            mail.HtmlBody2 = source.GetBodyText();
            mail.AlternateViews().Add(MimePart2.Load(source.GetBodyText(), l_encoding, "text/plain"));
        }
    }

    protected virtual void ConvertContent(MailMessage2 mail, OutlookMessage2 source)
    {
        // Plain text is added first, so the text/plain view precedes whatever ConvertBody
        // produces.
        ConvertPlainText(mail, source);
        this.ConvertBody(mail, source);
    }

    protected virtual void ConvertAttachments(MailMessage2 mail, OutlookMessage2 source)
    {
        if (source.Attachments().Count > 0)
        {
            for (int i = 0; i < source.Attachments().Count; i++)
            {
                // The index is passed along so unnamed attachments get a stable fallback name.
                this.ConvertAttachment(mail, source.Attachments()[i] as OutlookAttachment, i);
            }
        }
    }

    protected virtual void ConvertAttachment(MailMessage2 mail, OutlookAttachment attachment, int index)
    {
        string l_type = "application/octet-stream";
        string l_attName;
        if (!string.IsNullOrEmpty(attachment.LongFileName()))
        {
            l_attName = attachment.LongFileName();
        }
        else if (!string.IsNullOrEmpty(attachment.FileName()))
        {
            l_attName = attachment.FileName();
        }
        else
        {
            // Fallback name padded to five digits; index 3 gives "ATT00003".
            l_attName = string.Format("ATT{0:D5}", index);
        }

        if (attachment.Data() != null)
        {
            l_type = GetAttachmentMimeType(attachment);
            // Content id comes from the Unicode record, then the ANSI one. Failing both, the long
            // file name is used only when the body has an img tag whose src is exactly that name.
            string l_contentID = attachment.ReadRawString(Constants.AttachContentId);
            if (l_contentID == null)
            {
                l_contentID = attachment.ReadRawString(Constants.AttachContentIdAnsi);
            }
            if (l_contentID == null && mail.HtmlBody().Contains(string.Format("<img src=\"{0}\"", attachment.LongFileName())))
            {
                l_contentID = attachment.LongFileName();
            }
            string l_disposition = attachment.ReadRawString(AttachContentDispositionTag);
            if (l_disposition == null)
            {
                l_disposition = attachment.ReadRawString(924188703L);
            }
            if (l_disposition == null)
            {
                l_disposition = string.Empty;
            }

            // An attachment the HTML body references as cid:<id> becomes a linked resource, with
            // its name carried in the content type.
            if (l_contentID != null && mail.HtmlBody().Contains(string.Format("src=\"cid:{0}\"", l_contentID)))
            {
                MemoryStream l_stream = new MemoryStream(attachment.Data());
                ContentType l_mimeType = new ContentType(l_type);
                if (!string.IsNullOrEmpty(l_attName))
                {
                    l_mimeType.Name = l_attName;
                }
                Attachment2 l_att = new Attachment2(l_stream, l_mimeType);
                l_att.SetContentId(l_contentID);
                mail.LinkedResources().Add(l_att);
                return;
            }

            // No content id, a braced GUID id, or an explicit "attachment" disposition makes a
            // regular attachment. Calendar data without an id also gets an explicit Attachment
            // disposition.
            if (l_contentID == null || RtfCompressionHelper.IsBracedGuid(l_contentID) || l_disposition == AttachmentDisposition)
            {
                AttachmentPart l_part = new AttachmentPart(new MemoryStream(attachment.Data()), l_attName, l_type);
                if (l_contentID == null && l_type == "text/calendar")
                {
                    l_part.Part().SetContentDisposition(new ContentDisposition("Attachment"));
                }
                mail.Attachments().Add(l_part.ToAttachment());
                return;
            }

            if (l_disposition == string.Empty && !string.IsNullOrEmpty(attachment.MimeTag()) && attachment.MimeTag().StartsWith("application/"))
            {
                mail.Attachments().Add(new AttachmentPart(new MemoryStream(attachment.Data()), l_attName, l_type).ToAttachment());
                return;
            }

            // A named attachment whose id the body never uses as a src value is treated as a
            // regular attachment.
            if (!string.IsNullOrEmpty(attachment.LongFileName()) && !mail.HtmlBody().Contains(string.Format("src=\"{0}\"", l_contentID)))
            {
                mail.Attachments().Add(new AttachmentPart(new MemoryStream(attachment.Data()), l_attName, l_type).ToAttachment());
                return;
            }

            // Remaining cases become linked resources. The body's quoted id is rewritten to a cid
            // reference, so src="img1.png" becomes src="cid:img1.png".
            Attachment2 l_linked = new Attachment2(new MemoryStream(attachment.Data()), l_type);
            l_linked.SetContentId(l_contentID);
            if (!string.IsNullOrEmpty(l_attName))
            {
                l_linked.Part().Headers.Set("Content-Disposition", string.Format("filename=\"{0}\";", l_attName));
            }
            mail.LinkedResources().Add(l_linked);
            mail.HtmlBody(mail.HtmlBody().Replace("\"" + l_linked.ContentId() + "\"", "\"cid:" + l_linked.ContentId() + "\""));
        }
        else if (attachment.GetEmbeddedObject() != null)
        {
            if (attachment.GetEmbeddedObject().IsMessage())
            {
                l_type = "message/rfc822";
                // An embedded message is converted with the converter registered for its own
                // class, saved, and attached as message/rfc822. The stream is rewound so the
                // attachment reads it from the start.
                OutlookMessage2 l_inner = OutlookMessage2.Open(attachment.GetEmbeddedObject());
                MimeConverter l_converter = MessageClassRegistry.GetInstance().Find(l_inner.GetMessageClass());
                MailMessage2 l_innerMail = l_converter.Convert(l_inner);
                MemoryStream l_stream = new MemoryStream();
                l_innerMail.Save(l_stream);
                l_stream.Position = 0L;
                string l_name = !string.IsNullOrEmpty(attachment.DisplayName()) ? attachment.DisplayName() : l_innerMail.Comments();
                mail.Attachments().Add(new AttachmentPart(l_stream, l_name, l_type).ToAttachment());
            }
            else if (attachment.GetRecords().ContainsKey(Constants.AttachMethod) && attachment.GetRecords().Get(Constants.AttachMethod).ToInt32() != 6)
            {
                if (attachment.GetEmbeddedObject().GetStreams().ContainsKey(2L))
                {
                    l_attName = GetPresentationName(attachment.GetEmbeddedObject().GetStreams().Get(2L).GetData());
                }
                // This runs only when GetPresentationName returned empty. ObjectName, when
                // present, overrides the display name.
                if (l_attName == string.Empty)
                {
                    if (!string.IsNullOrEmpty(attachment.DisplayName()))
                    {
                        l_attName = attachment.DisplayName();
                    }
                    if (attachment.GetEmbeddedObject().ObjectName() != null)
                    {
                        l_attName = attachment.GetEmbeddedObject().ObjectName();
                    }
                }
                // The type stays application/octet-stream for these objects, and the data comes
                // from the object-data stream.
                mail.Attachments().Add(new AttachmentPart(new MemoryStream(attachment.GetEmbeddedObject().GetStreams().Get(ObjectDataKey).GetData()), l_attName, l_type).ToAttachment());
            }
        }
    }

    /// <summary>
    /// Maps "image/pdf" to application/pdf and keeps only the first and last slash segments, so
    /// "a/b/c" becomes "a/c". Empty tags or tags without a slash become application/octet-stream.
    /// </summary>
    private static string GetAttachmentMimeType(OutlookAttachment attachment)
    {
        string l_type = attachment.MimeTag() == "image/pdf" ? "application/pdf" : attachment.MimeTag();
        if (!string.IsNullOrEmpty(l_type))
        {
            string[] array = l_type.Split(MimeTypeSeparators);
            if (array.Length > 1)
            {
                l_type = array[0] + '/' + array[array.Length - 1];
            }
            else
            {
                l_type = "application/octet-stream";
            }
        }
        else
        {
            l_type = "application/octet-stream";
        }
        return l_type;
    }

    /// <summary>
    /// The first content-type field starting with "text/plain;" yields false, and one not
    /// containing it yields true. A field that contains it later in the value is skipped. With no
    /// deciding field, a non-empty HtmlBody yields true.
    /// </summary>
    private static bool DetectHtmlBody(MailMessage2 mail, OutlookMessage2 source)
    {
        if (source.ToPropertyList() != null)
        {
            foreach (MessagePart cycle_field in source.ToPropertyList().Fields())
            {
                if (cycle_field.Name() == "content-type")
                {
                    if (cycle_field.Value().IndexOf("text/plain;") == 0)
                    {
                        return false;
                    }
                    if (cycle_field.Value().IndexOf("text/plain;") < 0)
                    {
                        return true;
                    }
                }
            }
        }
        if (string.IsNullOrEmpty(mail.HtmlBody()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads a length at byte 28, that many Windows-1252 bytes as a name, then a marker. Markers
    /// 0xFFFFFFFE or 0xFFFFFFFF are followed by a format mapped to .bmp (2, 8), .wmf (3) or .emf
    /// (14). A name "Pic\0" with format 3 gives "Pic.wmf". Any other case, or a read past the end,
    /// yields empty.
    /// </summary>
    private static string GetPresentationName(byte[] data)
    {
        string l_result = string.Empty;
        try
        {
            MemoryStream l_stream = new MemoryStream(data);
            using (l_stream)
            {
                BinaryReader l_reader = new BinaryReader(l_stream);
                l_reader.BaseStream.Seek(28, SeekOrigin.Begin);
                uint l_offset = l_reader.ReadUInt32();
                string l_string = string.Empty;
                string l_ext = string.Empty;
                if (l_offset != 0)
                {
                    l_string = Encoding.GetEncoding(1252).GetString(l_reader.ReadBytes((int)l_offset));
                }
                uint l_num = l_reader.ReadUInt32();
                if (l_num != 0)
                {
                    if (l_num == 0xFFFFFFFE || l_num == 0xFFFFFFFF)
                    {
                        uint l_format = l_reader.ReadUInt32();
                        switch (l_format)
                        {
                            case 2:
                            case 8:
                                l_ext = ".bmp";
                                break;
                            case 3:
                                l_ext = ".wmf";
                                break;
                            case 14:
                                l_ext = ".emf";
                                break;
                        }
                    }
                    if (l_string != string.Empty && l_ext != string.Empty)
                    {
                        l_result = l_string.TrimEnd(new char[] { '\0' }) + l_ext;
                    }
                }
                l_reader.Close();
            }
        }
        catch
        {
            return string.Empty;
        }
        return l_result;
    }

    /// <summary>
    /// Handles only attach-method-6, non-message objects that have an object-data stream. Objects
    /// whose type cannot be detected are skipped.
    /// </summary>
    private void ExtractEmbeddedObjects(OutlookMessage2 source, MailMessage2 mail)
    {
        foreach (OutlookAttachment cycle_att in source.Attachments())
        {
            if (!cycle_att.GetRecords().ContainsKey(Constants.AttachMethod) || cycle_att.GetRecords().Get(Constants.AttachMethod).ToInt32() != 6)
                continue;

            Attachment2 l_item = null;
            if (cycle_att.GetEmbeddedObject() != null && !cycle_att.GetEmbeddedObject().IsMessage() && cycle_att.GetEmbeddedObject().GetStreams().ContainsKey(ObjectDataKey))
            {
                string l_type = RtfCompressionHelper.DetectMimeType(cycle_att.GetEmbeddedObject().GetStreams().Get(ObjectDataKey).GetData());
                if (!string.IsNullOrEmpty(l_type))
                {
                    // For OLE storage the whole embedded object's data is used instead of just the
                    // object-data stream.
                    if (l_type == "application/x-ole-storage")
                        l_item = new Attachment2(new MemoryStream(cycle_att.GetEmbeddedObject().GetData()));
                    else
                        l_item = new Attachment2(new MemoryStream(cycle_att.GetEmbeddedObject().GetStreams().Get(ObjectDataKey).GetData()));

                    l_item.SetContentId("obj" + Guid.NewGuid().ToString("N"));
                    l_item.SetContentType(new ContentType(l_type));
                }
            }
            if (l_item != null)
                mail.LinkedResources().Add(l_item);
        }
    }

    /// <summary>
    /// Does nothing unless the RTF contains \bin somewhere. Each blipuid occurrence yields at most
    /// one JPEG-typed part keyed "rtf" plus its id.
    /// </summary>
    private void ExtractRtfImages(byte[] rtf, MailMessage2 mail)
    {
        if (rtf == null || RtfCompressionHelper.FindAsciiIndex(rtf, BinKeyword) == -1)
        {
            return;
        }
        int[] l_array = RtfCompressionHelper.FindAllAsciiIndices(rtf, BlipUidKeyword);
        int l_pos = 0;
        while (l_pos < l_array.Length)
        {
            int l_end = l_array[l_pos];
            bool l_found = false;
            int l_pos_l = RtfCompressionHelper.FindAsciiIndexFrom(rtf, "}", l_end);
            string str = RtfCompressionHelper.GetAsciiString(rtf, l_end, l_pos_l - l_end);
            // Skips the 10-character keyword and the one character after it, so "\*\blipuid 0a1b}"
            // yields id "0a1b".
            string id = str.Substring(11);
            int l_pos_start = RtfCompressionHelper.FindAsciiIndexFrom(rtf, BinKeyword, l_end);
            int l_pos_text_start = RtfCompressionHelper.FindAsciiIndexFrom(rtf, " ", l_pos_start);
            str = RtfCompressionHelper.GetAsciiString(rtf, l_pos_start, l_pos_text_start - l_pos_start);
            // Parses the digits after \bin up to the next space, so "\bin1234 " gives 1234 bytes
            // starting after the space. Non-numeric digits make int.Parse throw, and
            // ExtractRtfImages is called outside ConvertBody's try blocks.
            int l_len = int.Parse(str.Substring(4));
            // Skips entries whose length is negative, whose space was not found, or whose byte
            // count runs past the end of the data.
            if (l_len < 0 || l_pos_text_start < 0 || l_len > rtf.Length - (l_pos_text_start + 1))
            {
                l_pos++;
                continue;
            }
            byte[] dest = new byte[l_len];
            Buffer.BlockCopy(rtf, l_pos_text_start + 1, dest, 0, l_len);
            Attachment2 l_att = new Attachment2(new MemoryStream(dest));
            l_att.SetContentType(new ContentType(RtfImageType));
            l_att.SetContentId(RtfIdPrefix + id);
            // Keeps only the first part for a given id, so a repeated blipuid does not add a
            // duplicate.
            foreach (Attachment2 cycle_att in mail.InlineParts)
            {
                if (cycle_att.ContentId() == RtfIdPrefix + id)
                {
                    l_found = true;
                    break;
                }
            }
            if (!l_found)
            {
                mail.InlineParts.Add(l_att);
            }
            l_pos++;
        }
    }

    private string ReplaceObjectPlaceholders(OutlookMessage2 source, string html)
    {
        // Collects every attachment carrying an embedded object, whatever its attach method.
        // Placeholders are matched to these by position.
        OutlookAttachmentCollection l_atts = new OutlookAttachmentCollection(source);
        if (source.Attachments().Count > 0)
        {
            foreach (OutlookAttachment cycle_att in source.Attachments())
            {
                if (cycle_att.GetEmbeddedObject() != null)
                {
                    l_atts.Add(cycle_att as IOutlookAttachment);
                }
            }
        }
        if (l_atts.Count > 0)
        {
            try
            {
                MatchCollection l_matches = null;
                string l_rtfBody = source.GetBodyText();
                // If the plain text exists but has no <<...>> markers, the HTML is returned
                // unchanged. Empty plain text leaves l_matches null, and the object names are used
                // alone.
                if (!string.IsNullOrEmpty(l_rtfBody))
                {
                    const string l_pat = "<<[^>]*>>";
                    l_matches = Regex.Matches(l_rtfBody, l_pat);
                    if (l_matches.Count == 0)
                    {
                        return html;
                    }
                }
                StringBuilder l_sb = new StringBuilder(html.Length + 0x32);
                int l_start = 0;
                int l_pos = -1;
                int l_pos_rtf = 0;
                l_pos = html.IndexOf(ObjectPlaceholder, l_start);
                // The nth placeholder gets the nth collected object's escaped "<<name>>", else the
                // nth marker from the plain text, else nothing. Placeholders beyond the object
                // count stay in the output.
                while (l_pos >= 0 && l_pos_rtf < l_atts.Count)
                {
                    l_sb.Append(html.Substring(l_start, l_pos - l_start));
                    if (l_atts[l_pos_rtf] != null && (l_atts[l_pos_rtf] as OutlookAttachment).GetEmbeddedObject().ObjectName() != null)
                    {
                        l_sb.Append(UriHelper.Escape(string.Format("<<{0}>>", (l_atts[l_pos_rtf] as OutlookAttachment).GetEmbeddedObject().ObjectName())));
                    }
                    else if (l_matches != null && l_matches.Count > l_pos_rtf)
                    {
                        l_sb.Append(UriHelper.Escape(l_matches[l_pos_rtf].Value));
                    }
                    l_pos_rtf++;
                    l_start = l_pos + ObjectPlaceholder.Length;
                    l_pos = html.IndexOf(ObjectPlaceholder, l_start);
                }
                l_sb.Append(html.Substring(l_start));
                return l_sb.ToString();
            }
            catch
            {
                // Any failure during the rewrite returns the input HTML untouched.
                return html;
            }
        }
        return html;
    }

    private enum ConversionState
    {
        Idle = 0,
        ReadingHeaders = 1,
        ReadingBody = 2,
        ReadingAttachments = 3,
        ReadingEmbeddedObjects = 4,
        ReplacingPlaceholders = 5,
        Completed = 6
    }
}
