/*
 * Converts an Outlook message into an EmailMessage and writes it to a stream. ConvertToMailMessage
 * runs three steps in a fixed order. First come the basic fields and recipients. Then ApplyHeaders
 * converts the body. Last come the attachments, which are matched against the HTML body that the
 * earlier step set. For the body, binary HTML is tried first, then string HTML, then RTF; on the
 * RTF path, \bin images and OLE objects are gathered into resource lists before placeholder src
 * values are rewritten to cid: references to their content ids. Embedded messages are converted
 * recursively with the writer that CommandRegistry.hce().hce returns for their message class.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;
using MailPriority = RenvoNex.Implementation.Messages.MailPriority;
using MailSensitivity = RenvoNex.Implementation.Messages.MailSensitivity;

/// <summary>
/// The base of the writers that turn an Outlook message into a mail message.
/// </summary>
internal abstract partial class MessageWriter2
{
    /// <summary>
    /// The attachment content disposition property tag.
    /// </summary>
    private const long PidTagAttachContentDisposition = 0x3716001E;

    /// <summary>
    /// The attachment.
    /// </summary>
    private const string Attachment = "attachment";

    /// <summary>
    /// The html object count.
    /// </summary>
    private const int HtmlObjCount = 3;

    /// <summary>
    /// The rtf image bin header.
    /// </summary>
    private const string RtfImageBinHeader = @"\bin";

    /// <summary>
    /// The rtf pict uid.
    /// </summary>
    private const string RtfPictUid = @"\*\blipuid";

    /// <summary>
    /// The image content type.
    /// </summary>
    private const string ImgContentType = "image/jpeg";

    /// <summary>
    /// The rtf.
    /// </summary>
    private const string Rtf = "rtf";

    /// <summary>
    /// The html img body.
    /// </summary>
    private const string HtmlImgBody = "<img src=\"objattph://\">";

    /// <summary>
    /// The split chars.
    /// </summary>
    private static readonly char[] SpliChars = new[] { '/' };

    /// <summary>
    /// Initializes a new instance of the <see cref="MessageWriter2"/> class.
    /// </summary>
    protected MessageWriter2()
    {
    }

    /// <summary>
    /// Gets the mail message converter.
    /// </summary>
    /// <returns>The mail message converter.</returns>
    public abstract MessageWriter2 GetMailMessageConverter();

    /// <summary>
    /// Converts to a mail message.
    /// </summary>
    /// <returns>The mail message.</returns>
    /// <param name="msg">Message.</param>
    public virtual EmailMessage ConvertToMailMessage(OutlookMessage msg)
    {
        // Attachments come last because ConvertAttachment tests GetHtmlBody for img and cid
        // references, and that body is only filled during ApplyHeaders through ConvertBody.
        EmailMessage mailMessage = new EmailMessage();
        this.ApplyMessageFields(mailMessage, msg);
        this.ApplyHeaders(mailMessage, msg);
        this.ApplyAttachments(mailMessage, msg);
        return mailMessage;
    }

    /// <summary>
    /// Converts the specified message and writes it in the given format.
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="outputStream">Output stream.</param>
    /// <param name="fileFormat">File format.</param>
    public virtual void Convert(OutlookMessage msg, Stream outputStream, MessageFormat fileFormat)
    {
        // The whole conversion runs before the format is checked, so an unsupported format throws
        // only after that work is done.
        EmailMessage mailMessage = this.ConvertToMailMessage(msg);

        // Eml and Mht follow the same path and both call WriteToStream on the converted message;
        // Msg and any other format throw UnsupportedFormatException.
        if (fileFormat == MessageFormat.Eml())
        {
            mailMessage.WriteToStream(outputStream);
        }
        else if (fileFormat == MessageFormat.Mht())
        {
            mailMessage.WriteToStream(outputStream);
        }
        else if (fileFormat == MessageFormat.Msg())
        {
            throw new UnsupportedFormatException("Can not support saving to Msg format.");
        }
        else
        {
            throw new UnsupportedFormatException("File format can not be supported.");
        }
    }

    /// <summary>
    /// Gets the display string of an address.
    /// </summary>
    /// <returns>The address string.</returns>
    /// <param name="mailAddress">Mail address.</param>
    internal static string GetMailAddressString(MailAddress mailAddress)
    {
        // A null address gives an empty string rather than an exception.
        if (mailAddress == null)
        {
            return string.Empty;
        }

        string ret = string.Empty;

        // A non-empty display name is used; otherwise the address's own text is used. Either way
        // the result goes through HtmlEncoder.hov.
        if (!string.IsNullOrEmpty(mailAddress.DisplayName))
        {
            ret += mailAddress.DisplayName;
        }
        else
        {
            // ret is still empty here, so the result is just the address's ToString text.
            ret = string.Concat(ret, mailAddress);
        }

        return HtmlEncoder.hov(ret);
    }

    /// <summary>
    /// Gets the display string of the addresses.
    /// </summary>
    /// <returns>The addresses string.</returns>
    /// <param name="mailAddresses">Mail addresses.</param>
    internal static string GetMailAddressString(MailAddressCollection mailAddresses)
    {
        // A null collection and an empty one both give an empty string.
        if (mailAddresses == null)
        {
            return string.Empty;
        }

        if (mailAddresses.Count == 0)
        {
            return string.Empty;
        }

        StringBuilder addressesNames = new StringBuilder(50);

        foreach (MailAddress mailAddress in mailAddresses)
        {
            // Each entry gets a trailing semicolon, so a named address "Ann" followed by an
            // unnamed "b@x" builds "Ann;b@x;".
            addressesNames.AppendFormat("{0};", !string.IsNullOrEmpty(mailAddress.DisplayName) ?
                mailAddress.DisplayName : mailAddress.ToString());
        }

        // Removes only the last separator, turning "Ann;b@x;" into "Ann;b@x" before encoding.
        if (addressesNames.Length > 0)
        {
            addressesNames.Remove(addressesNames.Length - 1, 1);
        }

        return HtmlEncoder.hov(addressesNames.ToString());
    }

    /// <summary>
    /// Converts the basic properties and the addressees.
    /// </summary>
    /// <param name="mailMessage">Mail message.</param>
    /// <param name="msg">Message.</param>
    protected virtual void ApplyMessageFields(EmailMessage mailMessage, OutlookMessage msg)
    {
        // The message code page picks the encoding used for addresses, headers and, later, RTF
        // decoding; Encoding.GetEncoding throws for a code page it does not know, which stops the
        // conversion.
        Encoding e = Encoding.GetEncoding(msg.codePageCache);

        // Stores e on the message; ConvertBody later reads it back through the same member to
        // decode RTF when the attachment flag is set.
        mailMessage.__n5feceb66ffc86f38d952786c(e);

        // Either of the two properties enters the block, but only the text under ujd is parsed; if
        // ReadAuto returns null, nothing is loaded.
        if (msg.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.ujd) || msg.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.ujf))
        {
            string headers = msg.ReadAuto(ConstantHolder.ujd);

            if (headers != null)
            {
                // The header text becomes ASCII bytes so that LoadFrom can parse it as a stream;
                // characters outside ASCII turn into '?'.
                using (MemoryStream memoryStream = new MemoryStream(Encoding.ASCII.GetBytes(headers)))
                {
                    mailMessage.LoadFrom(memoryStream);
                }

                // Parsing the headers may fill this list and the attachments, so both are emptied
                // and later steps fill them from the Outlook properties alone.
                if (mailMessage.__n4e07408562bedb8b60ce05c1().Count != 0)
                {
                    mailMessage.__n4e07408562bedb8b60ce05c1().Clear();
                }

                if (mailMessage.GetAttachments().Count > 0)
                {
                    mailMessage.GetAttachments().Clear();
                }
            }
        }

        // A sender is set when either of the two parts exists; MailAddress.wtn gets both parts,
        // true and the message encoding.
        if (msg.__n3fdba35f04dc8c462986c992() != null || msg.__n44cb730c420480a0477b505a() != null)
        {
            mailMessage.SetSender(MailAddress.wtn(msg.__n3fdba35f04dc8c462986c992(), msg.__n44cb730c420480a0477b505a(), true, e));
        }

        // The GetSubject text, with CR and LF removed, goes to SetMessageId; otherwise the
        // __n031b4af5197ec30a926f48cf value is used unchanged. SetHeaderEncoding is called only in
        // these two branches.
        if (msg.GetSubject() != null)
        {
            mailMessage.SetMessageId(msg.GetSubject().Replace("\n", string.Empty).Replace("\r", string.Empty));
            mailMessage.SetHeaderEncoding(e);
        }
        else if (msg.__n031b4af5197ec30a926f48cf() != null)
        {
            mailMessage.SetMessageId(msg.__n031b4af5197ec30a926f48cf());
            mailMessage.SetHeaderEncoding(e);
        }

        string messageId = msg.__n2c624232cdd221771294dfbb();

        if (messageId != null)
        {
            // Removes one surrounding pair of angle brackets, so "<a@b>" becomes "a@b" and "<>"
            // becomes empty; a lone "<" is kept because the length must exceed 1.
            if (messageId.Length > 1 && messageId[0] == '<' && messageId[messageId.Length - 1] == '>')
            {
                messageId = messageId.Substring(1, messageId.Length - 2);
            }

            mailMessage.SetSubject(messageId);
        }

        // MinValue is only a starting value; SetDate is called only when TryReadDate succeeds.
        DateTime sd = DateTime.MinValue;

        if (msg.TryReadDate(ConstantHolder.tjm, ref sd))
        {
            mailMessage.SetDate(sd);
        }

        int priority = -1;

        if (msg.TryReadInt(ConstantHolder.tqp, ref priority))
        {
            // Only 0 (Low) and 2 (High) set a priority; 1 or any other value leaves the message
            // default.
            switch (priority)
            {
                case 0:
                    mailMessage.SetPriority(MailPriority.Low);
                    break;
                case 2:
                    mailMessage.SetPriority(MailPriority.High);
                    break;
                default:
                    break;
            }
        }

        int sensitivity = 0;

        if (msg.TryReadInt(ConstantHolder.ugc, ref sensitivity))
        {
            // Values 1 to 3 set a sensitivity; 0 or anything else leaves it unset.
            switch (sensitivity)
            {
                case 1:
                    mailMessage.SetSensitivity(MailSensitivity.Personal);
                    break;
                case 2:
                    mailMessage.SetSensitivity(MailSensitivity.Private);
                    break;
                case 3:
                    mailMessage.SetSensitivity(MailSensitivity.CompanyConfidential);
                    break;
                default:
                    break;
            }
        }

        // The three collections are cleared only when at least one recipient exists, so a message
        // without recipients keeps whatever the header parsing put there.
        if (msg.__n8527a891e224136950ff32ca() != null && msg.__n8527a891e224136950ff32ca().Count > 0)
        {
            mailMessage.GetCc().Clear();
            mailMessage.__nef2d127de37b942baad06145().Clear();
            mailMessage.GetBcc().Clear();

            foreach (Recipient recipient in msg.__n8527a891e224136950ff32ca())
            {
                OutlookRecipientType recipientType = recipient.__n19581e27de7ced00ff1ce50b();

                // To entries go into GetCc(), Cc entries into __nef2d127de37b942baad06145() and
                // Bcc entries into GetBcc(); recipients of any other type are dropped.
                switch (recipientType)
                {
                    case OutlookRecipientType.To:
                        mailMessage.GetCc().Add(MailAddress.wtn(recipient.__n4b227777d4dd1fc61c6f884f(), recipient.__n7902699be42c8a8e46fbbb45(), true, e));
                        break;
                    case OutlookRecipientType.Cc:
                        mailMessage.__nef2d127de37b942baad06145().Add(MailAddress.wtn(recipient.__n4b227777d4dd1fc61c6f884f(), recipient.__n7902699be42c8a8e46fbbb45(), true, e));
                        break;
                    case OutlookRecipientType.Bcc:
                        mailMessage.GetBcc().Add(MailAddress.wtn(recipient.__n4b227777d4dd1fc61c6f884f(), recipient.__n7902699be42c8a8e46fbbb45(), true, e));
                        break;
                    default:
                        break;
                }
            }
        }

        // The rest applies only to unsent messages; the mask test requires every bit of
        // OutlookMessageFlags.Unsent to be set.
        if ((msg.__n19581e27de7ced00ff1ce50b() & OutlookMessageFlags.Unsent) != OutlookMessageFlags.Unsent)
        {
            return;
        }

        // X-Unsent is added before the flag data is read, so it is present even when slr returns
        // null.
        mailMessage.GetHeaders().Add("X-Unsent", "1");

        OutlookMessageData flagData = MessageFlagsReader.slr(msg);

        if (flagData == null)
        {
            return;
        }

        // An empty or null slm value adds no header.
        if (!string.IsNullOrEmpty(flagData.slm()))
        {
            mailMessage.GetHeaders().Add("X-messageImpl-Flag", flagData.slm());
        }

        // DateTime.MinValue stands for no date; any other value is formatted by DateFormatter.itu
        // and written through wxe.
        if (flagData.slj() != DateTime.MinValue)
        {
            mailMessage.GetHeaders().wxe("Reply-By", DateFormatter.itu(flagData.slj(), (StringBuilder)null));
        }
    }

    /// <summary>
    /// Converts the body.
    /// </summary>
    /// <param name="mailMessage">Mail message.</param>
    /// <param name="msg">Message.</param>
    protected virtual void ConvertBody(EmailMessage mailMessage, OutlookMessage msg)
    {
        // The first source found wins: binary HTML, then string HTML, then RTF. Both HTML branches
        // return early, so RTF images and OLE objects are collected only when no HTML property
        // exists.
        if (msg.GetStore().__nd4735e3a265e16eee03f5971(0x10130102L))
        {
            // HTML stored as binary
            Encoding e = null;

            // Only code pages 1 to 65535 are tried; anything else, including 0, falls back to
            // ASCII decoding of the bytes.
            if (msg.CodePage > 0 && msg.CodePage <= 65535)
            {
                e = Encoding.GetEncoding(msg.CodePage);
            }

            mailMessage.SetHtmlBody(e != null ?
                e.GetString(msg.GetStore().__n6b86b273ff34fce19d6b804e(0x10130102L).__n535fa30d7e25dd8a49f15367()) :
                Encoding.ASCII.GetString(msg.GetStore().__n6b86b273ff34fce19d6b804e(0x10130102L).__n535fa30d7e25dd8a49f15367()));
            mailMessage.IsHtml = IsHtmlBody(mailMessage, msg);
            return;
        }

        // This uses the same code page range test: a valid page reads the text with that page, and
        // otherwise ReadAuto picks the decoding.
        if (msg.GetStore().__nd4735e3a265e16eee03f5971(0x1013001EL))
        {
            // HTML stored as string
            mailMessage.SetHtmlBody(msg.CodePage > 0 && msg.CodePage <= 65535 ?
                msg.ReadText(0x1013001EL, msg.CodePage) :
                msg.ReadAuto(0x1013001EL));
            mailMessage.IsHtml = IsHtmlBody(mailMessage, msg);
            return;
        }

        // Rtf View Format
        byte[] rtfBodyBinary = null;

        // Uncompressed RTF under ujv is preferred; otherwise the ufc property is decompressed. If
        // neither exists, rtfBodyBinary stays null and no body is set.
        if (msg.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.ujv))
        {
            rtfBodyBinary = msg.ReadRaw(ConstantHolder.ujv);
        }
        else if (msg.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.ufc))
        {
            RtfCompression.DecompressRtf(msg.ReadRaw(ConstantHolder.ufc), out rtfBodyBinary);
        }

        // Images and OLE objects are collected before the HTML is built so that the cid loop below
        // can see their content ids; ExtractRtfImages returns at once on null input.
        this.ExtractRtfImages(rtfBodyBinary, mailMessage);
        this.ConvertOleObjects(msg, mailMessage);

        if (rtfBodyBinary == null)
        {
            return;
        }

        try
        {
            string htmlBody;

            try
            {
                // The raw RTF passes through TextCodec.EncodeRtfBinary and is read as ASCII before
                // HTML decoding.
                string rtfBody = Encoding.ASCII.GetString(TextCodec.EncodeRtfBinary(rtfBodyBinary));

                // With the attachment flag set, the encoding stored by ApplyMessageFields is used
                // when there is one. Otherwise UTF-8 is used only for code page 65001, and the
                // default decoder handles the rest.
                if (msg.HasAttachmentFlag())
                {
                    htmlBody = mailMessage.__n5feceb66ffc86f38d952786c() != null ?
                        TextCodec.DecodeWithCodec(rtfBody, mailMessage.__n5feceb66ffc86f38d952786c()) :
                        TextCodec.DecodeDefault(rtfBody);
                }
                else
                {
                    htmlBody = msg.codePageCache == 65001 ?
                        TextCodec.DecodeWithCodec(rtfBody, Encoding.UTF8) :
                        TextCodec.DecodeDefault(rtfBody);
                }
            }
            catch
            {
                // A decoding error leaves an empty body, which still goes through placeholder and
                // cid replacement.
                htmlBody = string.Empty;
            }

            htmlBody = this.ReplaceObjectPlaceholders(msg, htmlBody);

            for (int i = 0; i < mailMessage.Attachments2.Count; i++)
            {
                if (mailMessage.Attachments2[i].ContentId().StartsWith(Rtf))
                {
                    htmlBody = RtfCompression.ReplaceText(htmlBody, "rtfimage://", string.Concat("cid:", mailMessage.Attachments2[i].ContentId()));
                }
                else if (mailMessage.Attachments2[i].ContentId().StartsWith("obj"))
                {
                    htmlBody = RtfCompression.ReplaceText(htmlBody, "objattph://", string.Concat("cid:", mailMessage.Attachments2[i].ContentId()));
                }
            }

            mailMessage.SetHtmlBody(htmlBody);
            mailMessage.IsHtml = IsHtmlBody(mailMessage, msg);
        }
        catch
        {
            // Any exception in building the body calls Initialize on the message instead of being
            // passed on.
            mailMessage.Initialize();
        }
    }

    /// <summary>
    /// Converts the headers and the body.
    /// </summary>
    /// <param name="mailMessage">Mail message.</param>
    /// <param name="msg">Message.</param>
    protected virtual void ApplyHeaders(EmailMessage mailMessage, OutlookMessage msg)
    {
        // The writer's __nef2d127de37b942baad06145 step runs before ConvertBody, so an override of
        // ApplyHeaders replaces both.
        this.__nef2d127de37b942baad06145(mailMessage, msg);
        this.ConvertBody(mailMessage, msg);
    }

    /// <summary>
    /// Converts the attachments.
    /// </summary>
    /// <param name="mailMessage">Mail message.</param>
    /// <param name="msg">Message.</param>
    protected virtual void ApplyAttachments(EmailMessage mailMessage, OutlookMessage msg)
    {
        if (msg.__n624b60c58c9d8bfb6ff1886c().Count > 0)
        {
            // The index is passed so that unnamed attachments get a numbered name; the as cast
            // gives null for items that are not OutlookAttachment.
            for (int i = 0; i < msg.__n624b60c58c9d8bfb6ff1886c().Count; i++)
            {
                this.ConvertAttachment(mailMessage, msg.__n624b60c58c9d8bfb6ff1886c()[i] as OutlookAttachment, i);
            }
        }
    }

    /// <summary>
    /// Converts one attachment.
    /// </summary>
    /// <param name="mailMessage">Mail message.</param>
    /// <param name="attachment">Attachment.</param>
    /// <param name="attachmentCount">Attachment index.</param>
    protected virtual void ConvertAttachment(EmailMessage mailMessage, OutlookAttachment attachment, int attachmentCount)
    {
        // This default stays in place for storage attachments that are neither embedded messages
        // nor OLE.
        string contentType = "application/octet-stream";
        string name;

        // Two name properties are tried in turn, then a padded index: index 12 gives "ATT00012".
        if (!string.IsNullOrEmpty(attachment.__nd4735e3a265e16eee03f5971()))
        {
            name = attachment.__nd4735e3a265e16eee03f5971();
        }
        else if (!string.IsNullOrEmpty(attachment.__n8527a891e224136950ff32ca()))
        {
            name = attachment.__n8527a891e224136950ff32ca();
        }
        else
        {
            name = string.Format("ATT{0:D5}", attachmentCount);
        }

        // Attachments with data bytes take this branch, and every path inside it returns; only
        // attachments without bytes reach the embedded storage handling below.
        if (attachment.__n3fdba35f04dc8c462986c992() != null)
        {
            contentType = GetContentType(attachment);

            // The id comes from teu, then tew. If neither exists and the HTML has an img tag whose
            // src is the attachment's first name, that name serves as the id.
            string contentId = attachment.ReadDecoded(ConstantHolder.teu) ?? attachment.ReadDecoded(ConstantHolder.tew);

            if (contentId == null && mailMessage.GetHtmlBody().Contains(string.Format("<img src=\"{0}\"", attachment.__nd4735e3a265e16eee03f5971())))
            {
                contentId = attachment.__nd4735e3a265e16eee03f5971();
            }

            // The disposition comes from either of two disposition properties; when both are
            // missing it is an empty string, which the checks below compare against.
            string disposition = attachment.ReadDecoded(PidTagAttachContentDisposition) ?? attachment.ReadDecoded(0x3716001FL) ?? string.Empty;

            // An id already referenced as src="cid:id" makes an embedded resource carrying the
            // attachment's name in its content type.
            if (contentId != null && mailMessage.GetHtmlBody().Contains(string.Format("src=\"cid:{0}\"", contentId)))
            {
                ContentType ct = new ContentType(contentType);

                if (!string.IsNullOrEmpty(name))
                {
                    ct.Name = name;
                }

                AttachmentItem resource = new AttachmentItem(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), ct);
                resource.ContentId(contentId);
                mailMessage.GetEmbeddedResources().Add(resource);
                return;
            }

            // A missing id, an id that looks like a GUID, or an explicit "attachment" disposition
            // makes a regular attachment.
            if (contentId == null || RtfCompression.IsGuidString(contentId) || disposition == Attachment)
            {
                MimePart part = new MimePart(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), name, contentType);

                // Calendar parts without an id also get a CategoryItem "Attachment" through eao.
                if (contentId == null && contentType == "text/calendar")
                {
                    part.Part().eao(new CategoryItem("Attachment"));
                }

                mailMessage.GetAttachments().Add(part.CreateAttachment());
                return;
            }

            // With no disposition, a raw attachment MIME type starting with "application/" also
            // makes a regular attachment; it tests the raw value, not the one GetContentType
            // returned.
            if (disposition == string.Empty
                && !string.IsNullOrEmpty(attachment.__n6b86b273ff34fce19d6b804e())
                && attachment.__n6b86b273ff34fce19d6b804e().StartsWith("application/"))
            {
                mailMessage.GetAttachments().Add(new MimePart(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), name, contentType).CreateAttachment());
                return;
            }

            // A named attachment whose id is not used as a bare src value becomes a regular
            // attachment.
            if (!string.IsNullOrEmpty(attachment.__nd4735e3a265e16eee03f5971())
                && !mailMessage.GetHtmlBody().Contains(string.Format("src=\"{0}\"", contentId)))
            {
                mailMessage.GetAttachments().Add(new MimePart(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), name, contentType).CreateAttachment());
                return;
            }

            // What is left is inline: either the name property is empty or the body uses the id as
            // a src value. Every quoted "id" in the body is rewritten, so src="pic.png" becomes
            // src="cid:pic.png".
            AttachmentItem inlineItem = new AttachmentItem(new MemoryStream(attachment.__n3fdba35f04dc8c462986c992()), contentType);
            inlineItem.ContentId(contentId);

            if (!string.IsNullOrEmpty(name))
            {
                // The file name travels in a Content-Disposition value set through wxd on the
                // part's dzo.
                inlineItem.Part().dzo.wxd("Content-Disposition", string.Format("filename=\"{0}\";", name));
            }

            mailMessage.GetEmbeddedResources().Add(inlineItem);
            mailMessage.SetHtmlBody(mailMessage.GetHtmlBody().Replace(string.Concat("\"", inlineItem.ContentId(), "\""), string.Concat("\"cid:", inlineItem.ContentId(), "\"")));
            return;
        }

        // An attachment with neither bytes nor embedded storage is skipped without any output.
        if (attachment.GetEmbeddedStorage() == null)
        {
            return;
        }

        // When kqf is true, the storage is loaded as an OutlookMessage, converted with the writer
        // for its class, serialized and attached as message/rfc822.
        if (attachment.GetEmbeddedStorage().kqf())
        {
            // embedded message
            contentType = "message/rfc822";

            OutlookMessage embeddedMessage = OutlookMessage.Load(attachment.GetEmbeddedStorage());
            MessageWriter2 writer = CommandRegistry.hce().hce(embeddedMessage.GetMessageClass());
            EmailMessage convertedMessage = writer.ConvertToMailMessage(embeddedMessage);

            MemoryStream memoryStream = new MemoryStream();
            convertedMessage.WriteToStream(memoryStream);
            // The stream is rewound after writing so that the part holds the serialized message
            // from its first byte.
            memoryStream.Position = 0L;

            // The file name comes from __n19581e27de7ced00ff1ce50b, or else from the converted
            // message's GetMessageId value.
            string fileName = !string.IsNullOrEmpty(attachment.__n19581e27de7ced00ff1ce50b()) ?
                attachment.__n19581e27de7ced00ff1ce50b() :
                convertedMessage.GetMessageId();

            mailMessage.GetAttachments().Add(new MimePart(memoryStream, fileName, contentType).CreateAttachment());
            return;
        }

        // Storage without an attach method property, or with method AttachOle, stops here;
        // AttachOle items are instead picked up by ConvertOleObjects during body conversion.
        if (!attachment.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.tgw)
            || attachment.GetStore().__n6b86b273ff34fce19d6b804e(ConstantHolder.tgw).__nf5ca38f748a1d6eaf726b8a4() == (int)AttachMethod.AttachOle)
        {
            return;
        }

        // When kqh holds stream 2, GetOleFileName replaces the name chosen earlier; a stream it
        // cannot parse makes the name empty.
        if (attachment.GetEmbeddedStorage().kqh().__nd4735e3a265e16eee03f5971(2L))
        {
            name = GetOleFileName(attachment.GetEmbeddedStorage().kqh().__n6b86b273ff34fce19d6b804e(2L).__n535fa30d7e25dd8a49f15367());
        }

        // For an empty name, __n19581e27de7ced00ff1ce50b is tried first and then kqj, so kqj wins
        // when both are set.
        if (name == string.Empty)
        {
            if (!string.IsNullOrEmpty(attachment.__n19581e27de7ced00ff1ce50b()))
            {
                name = attachment.__n19581e27de7ced00ff1ce50b();
            }

            if (attachment.GetEmbeddedStorage().kqj() != null)
            {
                name = attachment.GetEmbeddedStorage().kqj();
            }
        }

        // The content is stream 3 of kqh, and the content type is still application/octet-stream
        // here.
        mailMessage.GetAttachments().Add(new MimePart(new MemoryStream(attachment.GetEmbeddedStorage().kqh().__n6b86b273ff34fce19d6b804e(3L).__n535fa30d7e25dd8a49f15367()), name, contentType).CreateAttachment());
    }

    /// <summary>
    /// Gets the content type.
    /// </summary>
    /// <returns>The content type.</returns>
    /// <param name="attachment">Attachment.</param>
    private static string GetContentType(OutlookAttachment attachment)
    {
        // "image/pdf" is changed to application/pdf before the segment check.
        string retContentType = attachment.__n6b86b273ff34fce19d6b804e() == "image/pdf" ?
            "application/pdf" :
            attachment.__n6b86b273ff34fce19d6b804e();

        if (string.IsNullOrEmpty(retContentType))
        {
            return "application/octet-stream";
        }

        // Keeps the first and last slash-separated parts: "a/b/c" becomes "a/c", "text/html" stays
        // the same, and a value without a slash such as "jpeg" becomes application/octet-stream.
        string[] splitArray = retContentType.Split(MessageWriter2.SpliChars);

        if (splitArray.Length > 1)
        {
            retContentType = string.Concat(splitArray[0], '/', splitArray[splitArray.Length - 1]);
        }
        else
        {
            retContentType = "application/octet-stream";
        }

        return retContentType;
    }

    /// <summary>
    /// Determines whether the message body is to be shown as HTML.
    /// </summary>
    /// <returns><c>true</c> if the body is HTML; otherwise, <c>false</c>.</returns>
    /// <param name="mailMessage">Mail message.</param>
    /// <param name="msg">Message.</param>
    private static bool IsHtmlBody(EmailMessage mailMessage, OutlookMessage msg)
    {
        if (msg.CollectNamedProperties() != null)
        {
            // Only content-type fields count. A value starting with "text/plain;" returns false,
            // and a value without that text returns true, so plain "text/plain" without a
            // semicolon returns true. If the text appears later in the value, the next field is
            // checked.
            foreach (HeaderField field in msg.CollectNamedProperties().__n4b227777d4dd1fc61c6f884f())
            {
                if (field.alf() == "content-type")
                {
                    int index = field.__n4a44dc15364204a80fe80e90().IndexOf("text/plain;");

                    if (index == 0)
                    {
                        return false;
                    }

                    if (index < 0)
                    {
                        return true;
                    }
                }
            }
        }

        // With no deciding field, any non-empty HTML body counts as HTML.
        return !string.IsNullOrEmpty(mailMessage.GetHtmlBody());
    }

    /// <summary>
    /// Reads the file name of an OLE object from its native data.
    /// </summary>
    /// <returns>The file name, or an empty string.</returns>
    /// <param name="body">Body.</param>
    private static string GetOleFileName(byte[] body)
    {
        // https://msdn.microsoft.com/en-us/library/dd947347.aspx
        const uint CfTagResult = 0xFFFFFFFF;

        // https://msdn.microsoft.com/en-us/library/dd947229.aspx
        const uint CfTagWindowsClipboard = 0xFFFFFFFE;

        // Any read error returns an empty string; for example, data shorter than 32 bytes fails on
        // the first ReadUInt32 after the seek.
        string retString = string.Empty;

        try
        {
            using (MemoryStream memoryStream = new MemoryStream(body))
            {
                BinaryReader binaryReader = new BinaryReader(memoryStream);
                // A fixed 28-byte prefix is skipped; the length of the class name comes next.
                binaryReader.BaseStream.Seek(28L, SeekOrigin.Begin);

                // OriginalClassNameStreamLength
                uint streamLength = binaryReader.ReadUInt32();

                string typeString = string.Empty, dataIdString = string.Empty;

                if (streamLength != 0)
                {
                    typeString = Encoding.GetEncoding(1252).GetString(binaryReader.ReadBytes((int)streamLength));
                }

                uint globalTag = binaryReader.ReadUInt32();

                // A zero tag gives an empty name. Only the two clipboard tags read a format id: 2
                // or 8 gives .bmp, 3 gives .wmf and 14 gives .emf; other ids or tags also give an
                // empty name.
                if (globalTag != 0)
                {
                    if (globalTag == CfTagWindowsClipboard || globalTag == CfTagResult)
                    {
                        uint dataId = binaryReader.ReadUInt32();

                        if (dataId == 2 || dataId == 8)
                        {
                            dataIdString = ".bmp";
                        }
                        else if (dataId == 3)
                        {
                            dataIdString = ".wmf";
                        }
                        else if (dataId == 14)
                        {
                            dataIdString = ".emf";
                        }
                    }

                    // A name needs both parts; for example, class bytes "Pkg\0" with format id 14
                    // give "Pkg.emf" once the trailing NULs are trimmed.
                    if (typeString != string.Empty && dataIdString != string.Empty)
                    {
                        retString = typeString.TrimEnd(new char[] { '\0' }) + dataIdString;
                    }
                }

                binaryReader.Close();
            }
        }
        catch
        {
            return string.Empty;
        }

        return retString;
    }

    /// <summary>
    /// Adds the OLE objects of the message as embedded resources.
    /// </summary>
    /// <param name="msg">Message.</param>
    /// <param name="mailMessage">Mail message.</param>
    private void ConvertOleObjects(OutlookMessage msg, EmailMessage mailMessage)
    {
        // Only attachments whose attach method property equals AttachOle are considered; the
        // others are skipped.
        foreach (OutlookAttachment attachment in msg.__n624b60c58c9d8bfb6ff1886c())
        {
            if (!attachment.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.tgw))
            {
                continue;
            }

            int attachMethod = attachment.GetStore().__n6b86b273ff34fce19d6b804e(ConstantHolder.tgw).__nf5ca38f748a1d6eaf726b8a4();

            if (attachMethod != (int)AttachMethod.AttachOle)
            {
                continue;
            }

            AttachmentItem oleObject = null;

            // A resource is made only for non-message storage (kqf false) whose kqh holds stream
            // 3.
            if (attachment.GetEmbeddedStorage() != null
                && !attachment.GetEmbeddedStorage().kqf()
                && attachment.GetEmbeddedStorage().kqh().__nd4735e3a265e16eee03f5971(3L))
            {
                // The type detected from stream 3 decides the content. For
                // application/x-ole-storage the whole storage bytes are used; otherwise only
                // stream 3 is used. An empty result adds nothing.
                string contentType = RtfCompression.DetectMimeType(attachment.GetEmbeddedStorage().kqh().__n6b86b273ff34fce19d6b804e(3L).__n535fa30d7e25dd8a49f15367());

                if (!string.IsNullOrEmpty(contentType))
                {
                    if (contentType == "application/x-ole-storage")
                    {
                        oleObject = new AttachmentItem(new MemoryStream(attachment.GetEmbeddedStorage().__n535fa30d7e25dd8a49f15367()));
                    }
                    else
                    {
                        oleObject = new AttachmentItem(new MemoryStream(attachment.GetEmbeddedStorage().kqh().__n6b86b273ff34fce19d6b804e(3L).__n535fa30d7e25dd8a49f15367()));
                    }

                    // The id is "obj" plus a GUID in its 32-hex-digit "N" form; ConvertBody's cid
                    // loop tests for that prefix.
                    oleObject.ContentId(string.Concat("obj", Guid.NewGuid().ToString("N")));
                    oleObject.ContentType(new ContentType(contentType));
                }
            }

            if (oleObject != null)
            {
                mailMessage.GetEmbeddedResources().Add(oleObject);
            }
        }
    }

    /// <summary>
    /// Extracts the images of an RTF body.
    /// </summary>
    /// <param name="rtf">Rtf.</param>
    /// <param name="mailMessage">Mail message.</param>
    private void ExtractRtfImages(byte[] rtf, EmailMessage mailMessage)
    {
        if (rtf == null)
        {
            return;
        }

        // A body without any \bin keyword skips the whole scan.
        if (RtfCompression.IndexOfBytes(rtf, RtfImageBinHeader) == -1)
        {
            return;
        }

        // Each \*\blipuid occurrence starts one candidate image.
        int[] positionArray = RtfCompression.FindAllOffsets(rtf, RtfPictUid);

        for (int i = 0; i < positionArray.Length; i++)
        {
            int initialOffset = positionArray[i];
            bool duplicatedImage = false;

            int end = RtfCompression.FindOffset(rtf, "}", initialOffset);
            // Substring(11) drops the 10-character keyword and the one character after it, leaving
            // the id up to the next "}"; for example, "\*\blipuid 0a1b" gives "0a1b".
            string uid = RtfCompression.ReadAsciiString(rtf, initialOffset, end - initialOffset).Substring(11);

            // The first \bin after the uid holds this image's data, and the data starts one byte
            // after the space that follows the keyword.
            int hPos = RtfCompression.FindOffset(rtf, RtfImageBinHeader, initialOffset);

            if (hPos < 0)
            {
                continue;
            }

            int hEnd = RtfCompression.FindOffset(rtf, " ", hPos);

            if (hEnd < hPos)
            {
                continue;
            }

            string hStr = RtfCompression.ReadAsciiString(rtf, hPos, hEnd - hPos);
            int length;

            // hStr looks like "\bin1234", and Substring(4) gives 1234. A missing or negative
            // number skips the image, as does a length that runs past the array: with hEnd 100 and
            // 1200 bytes, length may be at most 1099.
            if (hStr.Length < 4
                || !int.TryParse(hStr.Substring(4), out length)
                || length < 0
                || length > rtf.Length - (hEnd + 1))
            {
                continue;
            }

            byte[] bytesBin = new byte[length];
            Buffer.BlockCopy(rtf, hEnd + 1, bytesBin, 0, length);

            AttachmentItem embeddedImage = new AttachmentItem(new MemoryStream(bytesBin));
            // Every extracted image is labelled image/jpeg and gets the content id "rtf" plus its
            // uid.
            embeddedImage.ContentType(new ContentType(ImgContentType));
            embeddedImage.ContentId(Rtf + uid);

            // A later picture with the same uid finds the existing "rtf" plus uid content id and
            // is not added again.
            foreach (AttachmentItem other in mailMessage.Attachments2)
            {
                if (other.ContentId() == Rtf + uid)
                {
                    // Already processed this image.
                    duplicatedImage = true;
                    break;
                }
            }

            if (!duplicatedImage)
            {
                mailMessage.Attachments2.Add(embeddedImage);
            }
        }
    }

    /// <summary>
    /// Replaces the object placeholders of the HTML body with the names of the objects.
    /// </summary>
    /// <returns>The HTML body.</returns>
    /// <param name="msg">Message.</param>
    /// <param name="htmlBody">Html body.</param>
    private string ReplaceObjectPlaceholders(OutlookMessage msg, string htmlBody)
    {
        // Attachments with embedded storage are collected in order; the n-th one is paired with
        // the n-th object img placeholder.
        OutlookAttachmentCollection objects = new OutlookAttachmentCollection(msg);

        if (msg.__n624b60c58c9d8bfb6ff1886c().Count > 0)
        {
            foreach (OutlookAttachment attachment in msg.__n624b60c58c9d8bfb6ff1886c())
            {
                if (attachment.GetEmbeddedStorage() != null)
                {
                    objects.Add(attachment);
                }
            }
        }

        if (objects.Count <= 0)
        {
            return htmlBody;
        }

        try
        {
            MatchCollection matches = null;
            // When plain text exists, it must contain at least one <<...>> marker or the HTML is
            // returned unchanged. Without plain text, matches stays null and only kqj names can be
            // used.
            string plainText = msg.GetPlainTextBody();

            if (!string.IsNullOrEmpty(plainText))
            {
                matches = Regex.Matches(plainText, "<<[^>]*>>");

                if (matches.Count == 0)
                {
                    return htmlBody;
                }
            }

            StringBuilder result = new StringBuilder(htmlBody.Length + 50);
            int start = 0;
            int index = 0;
            int position = htmlBody.IndexOf(HtmlImgBody, start);

            // Placeholders are replaced left to right until the objects run out; with two objects
            // and three tags, the third tag is kept as is.
            while (position >= 0 && index < objects.Count)
            {
                result.Append(htmlBody.Substring(start, position - start));

                OutlookAttachment current = objects[index] as OutlookAttachment;

                // A kqj name becomes "<<name>>" and then goes through hov. Otherwise the n-th
                // plain-text marker is used. With neither, the tag is dropped and nothing takes
                // its place.
                if (objects[index] != null && current.GetEmbeddedStorage().kqj() != null)
                {
                    result.Append(HtmlEncoder.hov(string.Format("<<{0}>>", current.GetEmbeddedStorage().kqj())));
                }
                else if (matches != null && matches.Count > index)
                {
                    result.Append(HtmlEncoder.hov(matches[index].Value));
                }

                index++;
                start = position + HtmlImgBody.Length;
                position = htmlBody.IndexOf(HtmlImgBody, start);
            }

            result.Append(htmlBody.Substring(start));

            return result.ToString();
        }
        catch
        {
            // Any exception returns the original HTML and discards the partial result.
            return htmlBody;
        }
    }

    /// <summary>
    /// The attach methods.
    /// </summary>
    private enum AttachMethod
    {
        NoAttachment = 0,
        AttachByValue = 1,
        AttachByReference = 2,
        AttachByRefResolve = 3,
        AttachByRefOnly = 4,
        AttachEmbeddedMsg = 5,
        /// <summary>
        /// AttachOle (6) is compared as an int with the value read from the tgw attach method
        /// property.
        /// </summary>
        AttachOle = 6,
    }
}
