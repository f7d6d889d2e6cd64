/*
 * Builds the MIME body tree of an outgoing message from its stored text, alternate views, inline
 * items and attachments, and can fill views and attachments from a TNEF attachment first.
 * BuildMessage chooses one of three layouts: no views and no attachments, attachments without
 * views, or views present. It nests parts in multipart/related, multipart/alternative,
 * multipart/mixed or multipart/signed containers as needed. It sets the result as the envelope
 * body, then resets partIndex and passes the body to FlattenTree. Each rebuild disposes the
 * alternateView kept from the previous run. RewriteCidReferences turns a file: link in HTML into a
 * cid: reference to an item's content id.
 */
using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Mime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{
    private void ExtractTnefBody(TnefMessage tnefAttachment)
    {
        // A null TNEF message is rejected at once, before any view or attachment is changed.
        if (tnefAttachment == null)
        {
            throw new ArgumentNullException("tnefAttachment");
        }
        byte[] rtfBody = tnefAttachment.GetRtfBody();
        // Embedded attachments go into this message's own attachment list before any view is
        // added, so they survive even when neither body is present.
        tnefAttachment.ExtractAttachments(this.GetAttachments());
        // The RTF view is added before the HTML view, so when both exist RTF comes first in the
        // alternate view list.
        if (rtfBody != null)
        {
            this.GetAlternateViews().Add(new MimePart3(new MemoryStream(rtfBody), "text/rtf"));
        }
        byte[] htmlBody = tnefAttachment.GetHtmlBody();
        // Without an HTML body, the method returns here and Body is left untouched.
        if (htmlBody == null)
        {
            return;
        }
        this.GetAlternateViews().Add(new MimePart3(new MemoryStream(htmlBody), new ContentType("text/html; charset=UTF-8")));
        // Body is filled from the HTML bytes only when it is null or empty. The bytes are decoded
        // as UTF-8 to match the charset declared on the view just added.
        if (string.IsNullOrEmpty(this.Body))
        {
            this.Body = Encoding.UTF8.GetString(htmlBody);
        }
    }

    private string RewriteCidReferences(string html, AttachmentItem item, string link)
    {
        if (item.ContentLink() != null
            && item.ContentLink().IsAbsoluteUri
            && item.ContentLink().AbsoluteUri.StartsWith("file:")
            && !string.IsNullOrEmpty(html))
        {
            html = html.Replace(link, "cid:" + item.ContentId());
        }
        return html;
    }

    private void BuildMessage()
    {
        MimeMultipart.Initialize();
        DeliveryNotificationOptions notification = this.GetDeliveryNotification();
        // Only OnSuccess asks for read receipts, sending both notification headers to the sender.
        // Every other option clears both headers, so a receipt request from an earlier build does
        // not persist.
        if (notification == DeliveryNotificationOptions.OnSuccess)
        {
            this.Envelope.DispositionNotificationTo(this.Envelope.From());
            this.Envelope.ReturnReceiptTo(this.Envelope.From());
        }
        else
        {
            this.Envelope.DispositionNotificationTo((MailAddress)null);
            this.Envelope.ReturnReceiptTo((MailAddress)null);
        }
        // The view from a previous build is disposed and cleared, so each call starts from a fresh
        // body part.
        if (this.alternateView != null)
        {
            this.alternateView.Dispose();
            this.alternateView = null;
        }
        // First layout: no alternate views and no attachments.
        if (this.GetAlternateViews().Count == 0 && this.GetAttachments().Count == 0)
        {
            // A valid MAPI provider takes precedence over BodyHtml. Its content is serialized to
            // TNEF bytes and wrapped as the single body view.
            if (!this.isDisposed && this.mapiProvider != null && this.mapiProvider.IsValid)
            {
                MimePart3 tnefView = new MimePart3();
                MemoryStream tnefStream = new MemoryStream();
                this.mapiProvider.WriteTo(tnefStream);
                tnefView.SetTnefData(tnefStream.ToArray());
                this.alternateView = tnefView;
            }
            else if (!string.IsNullOrEmpty(this.BodyHtml))
            {
                this.alternateView = MimePart3.CreateFromTextWithEncoding(this.BodyHtml, this.bodyEncoding, this.IsHtml ? "text/html" : null);
            }
            // Items in Attachments2 are wrapped with the body view in multipart/related. The type
            // parameter names the view's media type, and the view goes first. Without a view they
            // are collected in multipart/mixed instead. With neither a view nor items, the
            // envelope body is not assigned here.
            if (this.Attachments2.Count > 0)
            {
                if (this.alternateView != null)
                {
                    MimeMultipart related = new MimeMultipart(MimeMultiPartType.Related);
                    related.ContentType().Parameters["type"] = this.alternateView.ContentType().MediaType;
                    related.ContentLocation(this.alternateView.Part().ContentLocation());
                    related.Parts().Add((MailPart)this.alternateView.Part());
                    foreach (AttachmentItem item in this.Attachments2)
                    {
                        item.Flush();
                        related.Parts().Add((MailPart)item.Part());
                    }
                    this.Envelope.Body(related);
                }
                else
                {
                    MimeMultipart mixed = new MimeMultipart(MimeMultiPartType.Mixed);
                    foreach (AttachmentItem item in this.Attachments2)
                    {
                        if (item != null)
                        {
                            item.Flush();
                            mixed.Parts().Add((MailPart)item.Part());
                        }
                    }
                    this.Envelope.Body(mixed);
                }
            }
            else if (this.alternateView != null)
            {
                this.Envelope.Body((MailPart)this.alternateView.Part());
            }
        }
        else if (this.GetAlternateViews().Count == 0 && this.GetAttachments().Count > 0)
        {
            string contentType = this.Envelope.Headers()["Content-Type"];
            string disposition = this.Envelope.Headers()["Content-Disposition"];
            // Both headers must be present and the disposition must contain "Attachment"
            // (in any case) before a PKCS#7 attachment is used as the body.
            if (contentType != null && disposition != null
                && (contentType.IndexOf("application/x-pkcs7-mime") != -1 || contentType.IndexOf("application/pkcs7-mime") != -1)
                && disposition.IndexOf("Attachment", StringComparison.OrdinalIgnoreCase) != -1)
            {
                // The first attachment whose part is PKCS#7 mime becomes the whole body. The
                // return skips the partIndex reset and FlattenTree at the end.
                foreach (Attachment attachment in this.GetAttachments())
                {
                    MimePart part = attachment.GetMimePart();
                    if (part != null && (part.ContentType().MediaType == "application/x-pkcs7-mime" || part.ContentType().MediaType == "application/pkcs7-mime"))
                    {
                        this.Envelope.Body((MailPart)part.Part());
                        return;
                    }
                }
            }
            MimeMultipart mixed = new MimeMultipart(MimeMultiPartType.Mixed);
            if (!string.IsNullOrEmpty(this.BodyHtml))
            {
                this.alternateView = MimePart3.CreateFromTextWithEncoding(this.BodyHtml, this.bodyEncoding, this.IsHtml ? "text/html" : null);
            }
            else
            {
                // With no HTML text, an empty text part is used, so the mixed container still
                // starts with a body part.
                this.alternateView = MimePart3.CreateFromText(string.Empty);
            }
            // When Attachments2 has items, the text view and those items form one related part.
            // That related part is the first child of mixed.
            if (this.Attachments2.Count > 0)
            {
                MimeMultipart related = new MimeMultipart(MimeMultiPartType.Related);
                related.ContentType().Parameters["type"] = this.alternateView.ContentType().MediaType;
                related.ContentLocation(this.alternateView.Part().ContentLocation());
                related.Parts().Add((MailPart)this.alternateView.Part());
                foreach (AttachmentItem item in this.Attachments2)
                {
                    item.Flush();
                    related.Parts().Add((MailPart)item.Part());
                }
                mixed.Parts().Add(related);
            }
            else
            {
                mixed.Parts().Add((MailPart)this.alternateView.Part());
            }
            foreach (Attachment attachment in this.GetAttachments())
            {
                MimePart part = attachment.GetMimePart();
                if (part != null)
                {
                    part.Flush();
                    // Attached messages (message/rfc822) are set to 8-bit transfer encoding before
                    // being added.
                    if (part.Part().ContentType().MediaType == "message/rfc822")
                    {
                        part.Part().SetTransferEncoding(TransferEncoding.EightBit);
                    }
                    mixed.Parts().Add((MailPart)part.Part());
                }
            }
            this.Envelope.Body(mixed);
        }
        else
        {
            // Third layout: at least one alternate view.
            string contentType = this.Envelope.Headers()["Content-Type"];
            MimeMultipart signedPart = null;
            // When the existing Content-Type header names multipart/signed, a container carrying
            // that exact content type is prepared. It is used only if a PKCS#7 signature
            // attachment is found below.
            if (contentType != null && contentType.IndexOf("multipart/signed") != -1)
            {
                signedPart = new MimeMultipart(MimeMultiPartType.Mixed);
                signedPart.SetContentWithType(null, new ContentType(contentType));
            }
            MimeMultipart alternative = new MimeMultipart(MimeMultiPartType.Alternative);
            // The BodyHtml view, when present, is the first alternative, ahead of the stored
            // views.
            if (!string.IsNullOrEmpty(this.BodyHtml))
            {
                this.alternateView = MimePart3.CreateFromTextWithEncoding(this.BodyHtml, this.bodyEncoding, this.IsHtml ? "text/html" : null);
                alternative.Parts().Add((MailPart)this.alternateView.Part());
            }
            foreach (MimePart3 view in this.GetAlternateViews())
            {
                if (view == null)
                {
                    continue;
                }
                view.Flush();
                // A view with a non-empty Headers() collection is wrapped in its own
                // multipart/related, with the view first and then each AttachmentItem from that
                // collection.
                if (view.Headers().Count > 0)
                {
                    MimeMultipart viewRelated = new MimeMultipart(MimeMultiPartType.Related);
                    viewRelated.ContentType().Parameters["type"] = view.ContentType().MediaType;
                    viewRelated.ContentLocation(view.Part().ContentLocation());
                    viewRelated.Parts().Add((MailPart)view.Part());
                    foreach (AttachmentItem resource in view.Headers())
                    {
                        resource.Flush();
                        viewRelated.Parts().Add((MailPart)resource.Part());
                    }
                    alternative.Parts().Add(viewRelated);
                }
                else
                {
                    alternative.Parts().Add((MailPart)view.Part());
                }
            }
            if (this.Attachments2.Count > 0)
            {
                MimeMultipart related = new MimeMultipart(MimeMultiPartType.Related);
                // A single alternative is unwrapped, so related holds that part directly rather
                // than a one-child multipart/alternative.
                if (alternative.Parts().Count == 1)
                {
                    related.Parts().Add(alternative.Parts()[0]);
                    related.ContentLocation(alternative.Parts()[0].ContentLocation());
                    related.ContentType().Parameters["type"] = alternative.Parts()[0].ContentType().MediaType;
                }
                else
                {
                    related.Parts().Add(alternative);
                    related.ContentLocation(alternative.ContentLocation());
                    related.ContentType().Parameters["type"] = alternative.ContentType().MediaType;
                }
                foreach (AttachmentItem item in this.Attachments2)
                {
                    item.Flush();
                    related.Parts().Add((MailPart)item.Part());
                }
                // From here on, alternative refers to the related container, which is the part
                // nested under mixed or set as the body.
                alternative = related;
            }
            if (this.GetAttachments().Count > 0)
            {
                MimeBodyPart signature = null;
                MimeMultipart mixed = new MimeMultipart(MimeMultiPartType.Mixed);
                // A container with one child is replaced by that child, avoiding a single-part
                // multipart inside mixed.
                mixed.Parts().Add(alternative.Parts().Count == 1 ? alternative.Parts()[0] : (MailPart)alternative);
                foreach (Attachment attachment in this.GetAttachments())
                {
                    if (attachment == null)
                    {
                        continue;
                    }
                    MimePart part = attachment.GetMimePart();
                    if (part == null)
                    {
                        continue;
                    }
                    // Signature parts are held back from mixed. If several are present, the last
                    // one found is used.
                    if (part.ContentType().MediaType == "application/pkcs7-signature")
                    {
                        signature = part.Part();
                        continue;
                    }
                    part.Flush();
                    if (part.Part().ContentType().MediaType == "message/rfc822")
                    {
                        part.Part().SetTransferEncoding(TransferEncoding.EightBit);
                    }
                    mixed.Parts().Add((MailPart)part.Part());
                }
                // The signed layout is mixed first, then the signature. If the header asked for
                // signing but no signature attachment exists, plain mixed is sent.
                if (signedPart != null && signature != null)
                {
                    signedPart.Parts().Add(mixed);
                    signedPart.Parts().Add((MailPart)signature);
                    this.Envelope.Body(signedPart);
                }
                else
                {
                    this.Envelope.Body(mixed);
                }
            }
            else if (alternative.Parts().Count == 1 && string.IsNullOrEmpty(this.BodyHtml))
            {
                // Given the enclosing condition, this holds only when IsHtml is set and BodyHtml
                // is null. In that case, like a non-empty Body, the alternative container is kept;
                // otherwise its single part becomes the body.
                if (this.IsHtml && this.BodyHtml != string.Empty)
                {
                    this.Envelope.Body(alternative);
                }
                else if (!string.IsNullOrEmpty(this.Body))
                {
                    this.Envelope.Body(alternative);
                }
                else
                {
                    this.Envelope.Body(alternative.Parts()[0]);
                }
            }
            else
            {
                this.Envelope.Body(alternative);
            }
        }
        // partIndex is reset before FlattenTree walks the new body. The body is passed as
        // MimeBodyPart, so a body of another type arrives as null.
        this.partIndex = 0;
        this.FlattenTree(this.GetEnvelope().Body() as MimeBodyPart);
    }
}
