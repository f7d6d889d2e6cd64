/*
 * Copies an EmailMessage's dates, message id, sender, recipient lists, headers, body, flags,
 * priority, sensitivity and receipt requests into MAPI properties of this message. Most values go
 * into both the message's own store and the AttachmentStorage store. WriteMessageProperties first
 * chooses a text encoding from the code page and format, then writes each property through
 * WriteText, WriteBytes, Commit or direct Set and Remove calls. The body is stored as plain text
 * and as compressed RTF, and the RTF is generated from the HTML or plain text when the message
 * carries none. EmbedImageReference swaps an inline-image placeholder in RTF text for hex-encoded
 * picture data, and GetRecipientEntryId finds a recipient's entry id by address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;

/// <summary>
/// Represents a message file in the Outlook (MAPI) format.
/// </summary>
[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    private void WriteMessageProperties(EmailMessage info, OutlookMessageFormat format)
    {
        // Added to every string property tag below: 1 for the Unicode format, moving each tag to
        // its next value, and 0 otherwise.
        int tagOffset = 0;
        Encoding encoding = Encoding.GetEncoding(codePage);
        // A multi-byte code page falls back to ASCII, so the non-Unicode path only ever writes
        // text in a single-byte encoding.
        if (!encoding.IsSingleByte)
        {
            encoding = Encoding.ASCII;
        }

        // The Unicode format overrides the code-page choice entirely.
        if (format == OutlookMessageFormat.Unicode)
        {
            encoding = Encoding.Unicode;
            tagOffset = 1;
        }

        // date
        DateTime submitDate;
        // An unsubmitted message takes the current local time. Only a submitted message whose
        // GetDate returns DateTime.MinValue reaches the removal branch below.
        if (info.IsSubmitted())
            submitDate = info.GetDate();
        else
            submitDate = DateTime.Now;

        // DateTime.MinValue means no date. Creation and last-modification times are set or removed
        // in both stores together, so the two stores never disagree.
        if (submitDate != DateTime.MinValue)
        {
            AttachmentStorage.GetStore().Set(ConstantHolder.CreationTime, MapiProperty.CreateFromDateTime(ConstantHolder.CreationTime, submitDate));
            GetStore().Set(ConstantHolder.CreationTime, MapiProperty.CreateFromDateTime(ConstantHolder.CreationTime, submitDate));
            AttachmentStorage.GetStore().Set(ConstantHolder.LastModificationTime, MapiProperty.CreateFromDateTime(ConstantHolder.LastModificationTime, submitDate));
            GetStore().Set(ConstantHolder.LastModificationTime, MapiProperty.CreateFromDateTime(ConstantHolder.LastModificationTime, submitDate));
        }
        else
        {
            AttachmentStorage.GetStore().Remove(ConstantHolder.CreationTime);
            GetStore().Remove(ConstantHolder.CreationTime);
            AttachmentStorage.GetStore().Remove(ConstantHolder.LastModificationTime);
            GetStore().Remove(ConstantHolder.LastModificationTime);
        }

        DateTime date = info.GetDate();
        // Falls back to submitDate, so the delivery and submit times written below are never
        // MinValue.
        if (date == DateTime.MinValue)
        {
            date = submitDate;
        }

        // message class
        if (info.GetHeaders().Contains(HeaderNames.GetName(MailHeaderID.MessageClass)))
        {
            // The message class is encoded as UTF-16 whatever the format, and it goes through
            // Commit rather than direct Set calls on both stores.
            string messageClass = info.GetHeaders()[HeaderNames.GetName(MailHeaderID.MessageClass)];
            byte[] data = Encoding.Unicode.GetBytes(messageClass);
            MapiProperty property = MapiProperty.CreateFromBytes(ConstantHolder.MessageClass, data);
            Commit(property);
        }

        // The check is on submitDate, not date, so both time pairs are kept or dropped together.
        if (submitDate != DateTime.MinValue)
        {
            AttachmentStorage.GetStore().Set(ConstantHolder.MessageDeliveryTime, MapiProperty.CreateFromDateTime(ConstantHolder.MessageDeliveryTime, date));
            GetStore().Set(ConstantHolder.MessageDeliveryTime, MapiProperty.CreateFromDateTime(ConstantHolder.MessageDeliveryTime, date));
            AttachmentStorage.GetStore().Set(ConstantHolder.ClientSubmitTime, MapiProperty.CreateFromDateTime(ConstantHolder.ClientSubmitTime, date));
            GetStore().Set(ConstantHolder.ClientSubmitTime, MapiProperty.CreateFromDateTime(ConstantHolder.ClientSubmitTime, date));
        }
        else
        {
            AttachmentStorage.GetStore().Remove(ConstantHolder.MessageDeliveryTime);
            GetStore().Remove(ConstantHolder.MessageDeliveryTime);
            AttachmentStorage.GetStore().Remove(ConstantHolder.ClientSubmitTime);
            GetStore().Remove(ConstantHolder.ClientSubmitTime);
        }

        // content-type & charset
        AttachmentStorage.GetStore().Set(ConstantHolder.InternetCodePage, MapiProperty.CreateFromLong(ConstantHolder.InternetCodePage, CodePage));
        GetStore().Set(ConstantHolder.InternetCodePage, MapiProperty.CreateFromLong(ConstantHolder.InternetCodePage, CodePage));

        string messageId = info.GetMessageId();
        // The same Message-ID is written under three different tags.
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.InternetMessageId + tagOffset, messageId, encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.ClientMessageId + tagOffset, messageId, encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.OriginalMessageId + tagOffset, messageId, encoding);

        // from
        MailAddress from = info.GetReplyTo();
        // Reply-To is preferred over Sender. If both are null, address and displayName stay empty
        // strings.
        if (from == null && info.GetSender() != null)
        {
            from = info.GetSender();
        }

        string address = string.Empty;
        string displayName = string.Empty;
        if (from != null)
        {
            address = from.Address;
            // An empty display name falls back to the address itself.
            if (from.DisplayName.Length > 0)
                displayName = from.DisplayName;
            else
                displayName = from.Address;
        }

        string searchKey = string.Format("SMTP:{0}\0", address.ToUpper());
        byte[] searchKeyBytes = Encoding.ASCII.GetBytes(searchKey);
        // The same search key and entry id fill both the sent-representing and sender slots, and
        // all four calls pass the same final argument.
        WriteBytes(MessageStorage, AttachmentStorage, ConstantHolder.SentRepresentingSearchKey, searchKeyBytes, 50391559L);
        WriteBytes(MessageStorage, AttachmentStorage, ConstantHolder.SenderSearchKey, searchKeyBytes, 50391559L);
        byte[] entryId = RtfCompression.BuildMapiEntry(address, "SMTP");
        WriteBytes(MessageStorage, AttachmentStorage, ConstantHolder.SentRepresentingEntryId, entryId, 50391559L);
        WriteBytes(MessageStorage, AttachmentStorage, ConstantHolder.SenderEntryId, entryId, 50391559L);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.SentRepresentingName + tagOffset, displayName, encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.SenderName + tagOffset, displayName, encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.SentRepresentingEmailAddress + tagOffset, address, encoding);

        // The sent-representing address above is always written. The sender address is written
        // only when it is empty or passes IsEmailAddress; otherwise it is removed from both
        // stores.
        if (string.IsNullOrEmpty(address) || RtfCompression.IsEmailAddress(address))
        {
            WriteText(MessageStorage, AttachmentStorage, ConstantHolder.SenderEmailAddress + tagOffset, address, encoding);
        }
        else
        {
            AttachmentStorage.GetStore().Remove(ConstantHolder.SenderEmailAddress);
            GetStore().Remove(ConstantHolder.SenderEmailAddress);
        }

        // to/cc/bcc...
        // Distribution list name, display only
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.DisplayCc + tagOffset, JoinAddresses(info.GetCc()), encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.DisplayTo + tagOffset, JoinAddresses(info.GetTo()), encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.DisplayBcc + tagOffset, JoinAddresses(info.GetBcc()), encoding);

        // headers etc.
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.TransportMessageHeaders + tagOffset, info.ToMimeText(), encoding);

        // body
        string sText = GetPlainTextBody(info);
        string sBody = GetHtmlBody(info);
        byte[] rtfBytes = GetRtfBytes(info);
        // With no plain text but some HTML, the plain body is derived from the HTML.
        if (string.IsNullOrEmpty(sText) && !string.IsNullOrEmpty(sBody))
        {
            sText = TextCodec.DecodeUnicodeSafe(sBody);
        }

        // PrepareBody always runs on the plain text, but on the HTML only when it is non-empty.
        sText = info.PrepareBody(sText);
        if (!string.IsNullOrEmpty(sBody))
        {
            sBody = info.PrepareBody(sBody);
        }

        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.Body + tagOffset, sText, encoding);
        WriteText(MessageStorage, AttachmentStorage, ConstantHolder.InReplyToId + tagOffset, info.GetInReplyTo(), encoding);

        // Any exception in the RTF step is discarded and writing continues with the flags. If it
        // is thrown after RtfText was set, that property remains while RtfCompressed is not
        // committed.
        try
        {
            byte[] rtf = rtfBytes;
            // RTF supplied by the message is compressed as is; text is generated only when none
            // exists.
            if (rtf == null)
            {
                string rtfText;
                // Without HTML, ConvertRtf receives the empty or null sBody together with the
                // plain text.
                if (string.IsNullOrEmpty(sBody))
                {
                    // plain
                    rtfText = ConvertRtf(sBody, sText);
                }
                else
                {
                    // inline
                    foreach (AttachmentItem item in info.GetEmbeddedResources())
                    {
                        // Relative links are rewritten as cid references, e.g. src="logo.png"
                        // becomes src="cid:logo.png". Absolute links are left alone, and only
                        // double-quoted attributes that match exactly are changed.
                        if (item.GetContentLink() != null && !item.GetContentLink().IsAbsoluteUri)
                        {
                            string link = item.GetContentLink().OriginalString;
                            string sFind = String.Format("src=\"{0}\"", link);
                            string sReplace = String.Format("src=\"cid:{0}\"", link);
                            sBody = sBody.Replace(sFind, sReplace);
                        }
                    }

                    // html
                    rtfText = TextCodec.ToRtfDocument(sBody);
                }

                // The byte encoding is detected from the RTF text itself rather than taken from
                // the encoding chosen above, and the resolver is released once the code page is
                // read.
                CharsetResolver resolver = new CharsetResolver();
                resolver.Detect(rtfText);
                Encoding rtfEncoding = Encoding.GetEncoding(resolver.GetCodePage());
                resolver.Release();
                rtf = rtfEncoding.GetBytes(rtfText);
                GetStore().Remove(ConstantHolder.RtfText);
                GetStore().Set(ConstantHolder.RtfText, new MapiProperty(ConstantHolder.RtfText, rtf));
            }

            Commit(new MapiProperty(ConstantHolder.RtfCompressed, RtfCompression.CompressRtf(rtf)));
        }
        catch
        {
        }

        // flags
        OutlookMessageFlags flags = OutlookMessageFlags.Read;

        if ((info.GetAttachments().Count > 0) || (info.GetEmbeddedResources().Count > 0))
        {
            flags |= OutlookMessageFlags.HasAttachment;
        }

        string unsentHeader = "X-Unsent";
        if (info.GetHeaders().Contains(unsentHeader) && info.GetHeaders()[unsentHeader] == "1")
        {
            flags |= OutlookMessageFlags.Unsent;
        }

        SetMessageFlags(flags);

        // priority
        switch (info.GetPriority())
        {
            case MailPriority.Low:
                AttachmentStorage.GetStore().Set(ConstantHolder.Importance, MapiProperty.CreateFromLong(ConstantHolder.Importance, 0L));
                break;
            case MailPriority.High:
                AttachmentStorage.GetStore().Set(ConstantHolder.Importance, MapiProperty.CreateFromLong(ConstantHolder.Importance, 2L));
                break;
        }

        // sensitivity
        switch (info.GetSensitivity())
        {
            case MailSensitivity.None:
                Commit(MapiProperty.CreateFromLong(ConstantHolder.Sensitivity, 0L));
                break;
            case MailSensitivity.Normal:
            case MailSensitivity.Personal:
            case MailSensitivity.Private:
            case MailSensitivity.CompanyConfidential:
                Commit(MapiProperty.CreateFromLong(ConstantHolder.Sensitivity, (int)info.GetSensitivity() - 1));
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // receipts
        if (info.GetHeaders().Contains("Disposition-Notification-To"))
        {
            Commit(MapiProperty.CreateFromLong(2293771L, 1L));
        }

        if (info.GetHeaders().Contains("Return-Receipt-To"))
        {
            Commit(MapiProperty.CreateFromLong(ConstantHolder.ReadReceiptRequested, 1L));
        }
    }

    /// <summary>
    /// Returns the EntryId data of the first recipient whose address exactly equals the trimmed
    /// sItem, or null when none matches.
    /// </summary>
    private byte[] GetRecipientEntryId(string sItem)
    {
        foreach (IOutlookRecipient recipient in ((IOutlookMessageImpl)this).Recipients)
        {
            Recipient impl = (Recipient)recipient;
            if (impl.GetAddress() == sItem.Trim())
            {
                return impl.store.Get(ConstantHolder.EntryId).Data();
            }

        }
        return null;
    }

    /// <summary>
    /// Returns sItem unchanged for non-image content and for image types other than jpeg, png, gif
    /// and bmp.
    /// </summary>
    internal string EmbedImageReference(string sItem, AttachmentItem image)
    {
        if (!image.GetContentType().MediaType.StartsWith("image/"))
            return sItem;

        // The placeholder reference is "cid:" plus the content id. When a content link exists and
        // is absolute, or the content id is a GUID string, the link's original text is used
        // instead.
        string p = string.Concat("cid:", image.GetContentId());
        if (image.GetContentLink() != null)
        {
            if (image.GetContentLink().IsAbsoluteUri || RtfCompression.IsGuidString(image.GetContentId()))
                p = image.GetContentLink().OriginalString;
        }

        // The doubled braces escape to single ones, so p = "cid:img1" gives {\*\InlineImg
        // cid:img1;}, the exact text searched for in sItem.
        var header = string.Format("{{\\*\\InlineImg {0};}}", p);
        var body = new StringBuilder();

        Stream stream = image.GetContentStream();
        MemoryStream memoryStream = new MemoryStream();
        try
        {
            switch (image.GetContentType().MediaType)
            {
                case "image/jpeg":
                    body.Append(@"\jpegblip\hex ");
                    break;

                case "image/png":
                    body.Append(@"\pngblip\hex ");
                    break;

                case "image/gif":
                // GIF and BMP are re-encoded as JPEG in memoryStream, because only the jpeg and
                // png blip keywords are emitted.
                case "image/bmp":
                    body.Append(@"\jpegblip\hex ");
                    using (var img = Image.FromStream(stream))
                    {
                        img.Save(memoryStream, ImageFormat.Jpeg);
                    }
                    stream = memoryStream;
                    stream.Position = 0;
                    break;
            }

            // An empty builder means the media type matched no case above.
            if (body.Length <= 0)
                return sItem;

            // Reads the stream's full Length into a buffer with one Read call.
            byte[] b = new byte[stream.Length];
            stream.Read(b, 0, (int)stream.Length);
            byte[] imageBytes = b;
            int imageIndex = 0;
            // Each byte becomes two uppercase hex digits after the blip keyword, e.g. bytes 0xFF,
            // 0xD8 give "FFD8".
            while (imageIndex < imageBytes.Length)
            {
                byte c = imageBytes[imageIndex];
                body.Append(c.ToString("X2"));
                imageIndex++;
            }

            // Replaces every occurrence of the placeholder. If none is present, the text comes
            // back unchanged.
            return sItem.Replace(header, body.ToString());
        }
        finally
        {
            // Only memoryStream is disposed here; the stream returned by GetContentStream is not.
            memoryStream.Dispose();
        }
    }
}
