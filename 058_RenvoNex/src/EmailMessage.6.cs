/*
 * Handles two jobs for an email message: stamping an evaluation warning into body content and
 * sorting a parsed MIME tree into text, HTML, alternate views and attachments. FlattenTree walks
 * multipart bodies, passing each leaf to ApplyEvaluationWarning. InsertEvaluationWarning does the
 * same stamping on a plain string. CollectMultipartParts, CollectAlternativeParts and
 * CollectRelatedPart pass the chosen text and HTML parts by ref as they recurse, so the first
 * eligible part of each kind wins and later ones become attachments through AddAttachment. ToBytes
 * builds the message, then serializes its body into a byte array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Collections;
using System.Data;
using System.Timers;
using System.Xml.Xsl;

internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{
    /// <summary>
    /// Recurses through nested multiparts and stamps each leaf part. The fields partIndex and
    /// partCount are shared across the whole recursion. Children with hasEncodedHeaders raise
    /// partIndex, and once partIndex has reached partCount, any further such child is removed from
    /// its parent.
    /// </summary>
    private void FlattenTree(MimeBodyPart part)
    {
        if (part == null)
        {
            return;
        }
        if (!(part is MimeMultipart))
        {
            ApplyEvaluationWarning(part);
            return;
        }
        MimeMultipart multipart = part as MimeMultipart;
        for (int i = 0; i < multipart.Parts().Count; i++)
        {
            MimeBodyPart child = multipart.Parts()[i] as MimeBodyPart;
            if (partIndex >= partCount && child.hasEncodedHeaders)
            {
                multipart.Parts().Remove(child);
                // Steps back after Remove so the child that shifted into slot i is not skipped.
                i--;
                continue;
            }
            if (child.hasEncodedHeaders)
            {
                partIndex++;
            }
            if (child is MimeMultipart)
            {
                FlattenTree(child);
            }
            else
            {
                ApplyEvaluationWarning(child);
            }
        }
    }

    /// <summary>
    /// Parts with hasEncodedHeaders are left untouched, as are parts for which IsLicenseValid
    /// returns false after InitializeLicense.
    /// </summary>
    private void ApplyEvaluationWarning(MimeBodyPart part)
    {
        if (part == null || part.hasEncodedHeaders)
        {
            return;
        }
        InitializeLicense();
        if (!IsLicenseValid())
        {
            return;
        }
        string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
        string text = part.GetContentText();
        Encoding encoding = Encoding.UTF8;
        // Uses the part's own encoding when it has one; otherwise it sets UTF-8 on the part, so
        // the bytes written below and the declared encoding agree.
        if (part.ContentEncoding() != null)
        {
            encoding = part.ContentEncoding();
        }
        else
        {
            part.ContentEncoding(Encoding.UTF8);
        }
        // Returns early when the warning is already present, so stamping the same part twice
        // changes nothing.
        if (text.Contains(warning))
        {
            return;
        }
        // HTML is detected by a case-insensitive "<body" anywhere in the text. Otherwise the
        // warning is put on its own line in front of the text.
        if (!string.IsNullOrEmpty(text.Trim()) && text.ToLower().Contains("<body"))
        {
            // Example: for "<html><body class=x>Hi", the last "<body" is at 6 and the next ">" is
            // at 19. The paragraph is inserted at 20, just before "Hi". If no ">" follows, index
            // falls back to 0 and the insert lands at position 1.
            int index = text.ToLower().LastIndexOf("<body");
            if (index > -1)
            {
                index = text.IndexOf(">", index);
            }
            if (index < 0)
            {
                index = 0;
            }
            text = text.Insert(index + 1, string.Format("<p style=\"color:red;font-size:20px;\">{0}</p>", warning));
        }
        else
        {
            text = string.Concat(warning, "\r\n", text);
        }
        byte[] bytes = encoding.GetBytes(text);
        part.SetContentBytes(bytes);
    }

    /// <summary>
    /// String counterpart of ApplyEvaluationWarning, with the same license check, duplicate check
    /// and insertion rules. It returns the input unchanged when the license check fails or the
    /// warning is already there.
    /// </summary>
    internal string InsertEvaluationWarning(string html)
    {
        InitializeLicense();
        if (!IsLicenseValid())
        {
            return html;
        }
        string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
        if (html.Contains(warning))
        {
            return html;
        }
        if (!string.IsNullOrEmpty(html.Trim()) && html.ToLower().Contains("<body"))
        {
            int index = html.ToLower().LastIndexOf("<body");
            if (index > -1)
            {
                index = html.IndexOf(">", index);
            }
            if (index < 0)
            {
                index = 0;
            }
            html = html.Insert(index + 1, string.Format("<p style=\"color:red;font-size:20px;\">{0}</p>", warning));
            return html;
        }
        html = warning + "\r\n" + html;
        return html;
    }

    /// <summary>
    /// BuildMessage must run first so that Envelope holds the current content before its body is
    /// sent to the writer.
    /// </summary>
    private byte[] ToBytes()
    {
        BuildMessage();
        using (MemoryStream stream = new MemoryStream())
        {
            LineWrappingWriter writer = new LineWrappingWriter(stream);
            Envelope.Body().Send(writer, false);
            // FinishWriting is called before ToArray, so the array is taken only after the writer
            // has finished its output.
            writer.FinishWriting();
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Replaces the first entry in Recipients whose media type matches, ignoring case, and carries
    /// that entry's headers over to the new view. It appends the view only when nothing matches.
    /// </summary>
    private void AddPartByType(string mediaType, MimePart3 view)
    {
        for (int i = 0; i < Recipients.Count; i++)
        {
            if (string.Compare(Recipients[i].ContentType().MediaType, mediaType, true) != 0)
            {
                continue;
            }
            if (Recipients[i].Headers() != null)
            {
                foreach (AttachmentItem item in Recipients[i].Headers())
                {
                    view.Headers().Add(item);
                }
            }
            Recipients[i] = view;
            return;
        }
        Recipients.Add(view);
    }

    /// <summary>
    /// Classifies only the first child by media type. Each later child is sent to attachments, and
    /// a later child that is a VCardComponent has its direct children attached one level down.
    /// </summary>
    private void CollectMultipartParts(VCardComponent component, ref MimePart2 textPart, ref MimePart2 htmlPart)
    {
        if (component.Children().Count < 1)
        {
            return;
        }
        MimePart2 first = component.Children()[0];
        string mediaType = first.ContentType().MediaType;
        switch (mediaType)
        {
            case "multipart/related":
                SelectBodyParts((VCardComponent)first, ref textPart, ref htmlPart);
                break;
            case "multipart/alternative":
                CollectAlternativeParts((VCardComponent)first, ref textPart, ref htmlPart);
                break;
            // An HTML part becomes the body only if no HTML part has been chosen yet and its
            // disposition is not "Attachment". Otherwise it is kept as an attachment.
            case "text/html":
                if (htmlPart != null)
                {
                    AddAttachment(first);
                }
                else if (first.Body() != null && first.Body().DispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
                {
                    AddAttachment(first);
                }
                else
                {
                    htmlPart = first;
                }
                break;
            // Any non-"text/" type, and any text part arriving after one has already been chosen,
            // is attached.
            default:
                if (!mediaType.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
                {
                    AddAttachment(first);
                }
                else if (textPart != null)
                {
                    AddAttachment(first);
                }
                else if (first.Body() != null && first.Body().DispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
                {
                    AddAttachment(first);
                }
                else
                {
                    textPart = first;
                }
                break;
        }
        for (int i = 1; i < component.Children().Count; i++)
        {
            if (component.Children()[i] is VCardComponent)
            {
                foreach (MimePart2 child in ((VCardComponent)component.Children()[i]).Children())
                {
                    AddAttachment(child);
                }
            }
            else
            {
                AddAttachment(component.Children()[i]);
            }
        }
    }

    /// <summary>
    /// The switch compares media types exactly and case-sensitively. Each "multipart/related" child
    /// and each unrecognized child adds one entry to GetAlternateViews(), copying content type,
    /// transfer encoding, and the part's Name as ContentId.
    /// </summary>
    private void CollectAlternativeParts(VCardComponent component, ref MimePart2 textPart, ref MimePart2 htmlPart)
    {
        MimePart3 view = null;
        string mediaType = null;
        foreach (MimePart2 part in component.Children())
        {
            mediaType = part.ContentType().MediaType;
            switch (mediaType)
            {
                case "text/plain":
                    if (textPart != null)
                    {
                        AddAttachment(part);
                        continue;
                    }
                    else if (part.Body() != null && part.Body().DispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
                    {
                        AddAttachment(part);
                        continue;
                    }
                    else
                    {
                        textPart = part;
                        continue;
                    }
                case "text/html":
                    if (htmlPart != null)
                    {
                        AddAttachment(part);
                        continue;
                    }
                    else if (part.Body() != null && part.Body().DispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
                    {
                        AddAttachment(part);
                        continue;
                    }
                    else
                    {
                        htmlPart = part;
                        continue;
                    }
                // Recursing with the same ref arguments keeps the first-wins rule across nesting
                // levels.
                case "multipart/mixed":
                    CollectMultipartParts((VCardComponent)part, ref textPart, ref htmlPart);
                    continue;
                case "multipart/related":
                    view = new MimePart3();
                    view.ContentType(part.ContentType());
                    view.ContentId(part.Name());
                    view.TransferEncoding(part.TransferEncoding());
                    CollectRelatedPart((VCardComponent)part, view, ref textPart, ref htmlPart);
                    GetAlternateViews().Add(view);
                    continue;
                default:
                    view = new MimePart3();
                    view.ContentType(part.ContentType());
                    view.ContentId(part.Name());
                    view.TransferEncoding(part.TransferEncoding());
                    GetAlternateViews().Add(view);
                    continue;
            }
        }
    }

    /// <summary>
    /// Fills in body parts the same first-wins way, but without the disposition check the other
    /// collectors apply. Any non-text child is recorded as an AttachmentItem in the view's headers,
    /// not added to the message attachments.
    /// </summary>
    private void CollectRelatedPart(VCardComponent component, MimePart3 view, ref MimePart2 textPart, ref MimePart2 htmlPart)
    {
        string mediaType = null;
        foreach (MimePart2 part in component.Children())
        {
            mediaType = part.ContentType().MediaType;
            switch (mediaType)
            {
                case "text/html":
                    if (htmlPart == null)
                    {
                        htmlPart = part;
                    }else
                    {
                        AddAttachment(part);
                    }
                    continue;
                case "text/plain":
                    if (textPart == null)
                    {
                        textPart = part;
                    }else
                    {
                        AddAttachment(part);
                    }
                    continue;
                default:
                    AddContact(part, view.Headers());
                    continue;
            }
        }
    }

    /// <summary>
    /// Uses the part's Name as the ContentId, matching how views are labelled in
    /// CollectAlternativeParts.
    /// </summary>
    private void AddContact(MimePart2 part, DisposableItemCollection items)
    {
        AttachmentItem item = new AttachmentItem();
        item.ContentId(part.Name());
        item.ContentType(part.ContentType());
        item.TransferEncoding(part.TransferEncoding());
        items.Add(item);
    }

    /// <summary>
    /// Wraps a parsed part as an outgoing attachment, copying content type, disposition and
    /// transfer encoding. The source charset is copied only when the new part has none of its own.
    /// </summary>
    private void AddAttachment(MimePart2 part)
    {
        MimePart attachment = new MimePart();
        attachment.ContentType(part.ContentType());
        attachment.Part().SetContentDisposition(part.Body());
        attachment.TransferEncoding(part.TransferEncoding());
        if (string.IsNullOrEmpty(attachment.Charset()))
        {
            attachment.Charset(part.Charset());
        }
        GetAttachments().Add(attachment.CreateAttachment());
    }
}
