/*
 * Walks a parsed MIME tree and sorts each part into plain-text body, HTML body, alternate views or
 * attachments. AddPartRecursive dispatches the first child of a bundle by media type as the main
 * content and then treats the remaining children mostly as attachments. ClassifyParts and
 * CollectBodyParts handle grouped parts, sending text/plain to ProcessPart and text/html to
 * LoadBody. When a part in these loops has no content type, it is given application/octet-stream
 * in place, so every later step sees a type. AddAttachmentPart names unnamed attachments through
 * BuildAttachmentFileName and turns TNEF content into the message body stream when the stream is
 * not locked.
 */
using System;
using System.Collections.ObjectModel;
using RenvoNex;
using RenvoNex.Outlook;

internal partial class MailMessage2 {

    #region Internal Methods

    /// <summary>
    /// Does nothing unless part is a MimeBundle with at least one child. Only the first child is
    /// dispatched by its type, and embedFiles reaches only that child and only when it ends up in
    /// AddAttachmentPart.
    /// </summary>
    private void AddPartRecursive(AsciiValidator part, bool embedFiles) {
        if (part == null || !(part is MimeBundle)) {
            return;
        }

        Collection<AsciiValidator> parts = (part as MimeBundle).GetChildParts();
        if (parts == null || parts.Count < 1) {
            return;
        }

        // A missing content type is written back to the part as application/octet-stream, so the
        // switch below sends that part to the default branch as an attachment.
        ContentType content = parts[0].GetContentType();
        if (content == null) {
            content = new ContentType("application/octet-stream");
            parts[0].SetContentType(content);
        }
        string type = content.MediaType.ToLower();

        switch (type) {
            case "multipart/report":
                CollectMessageParts(parts[0]);
                break;
            case "multipart/related":
                ClassifyParts(parts[0]);
                break;
            case "multipart/alternative":
                ParseChildParts(parts[0]);
                break;
            case "multipart/mixed":
                // The nested mixed bundle is walked with embedFiles set to false, so its
                // first-child attachments are not embedded.
                AddPartRecursive(parts[0], false);
                break;
            case "text/plain":
                ProcessPart(parts[0] as BasePart, false, null);
                break;
            case "text/html":
                LoadBody(parts[0] as BasePart, false, null);
                break;
            default:
                // Other text types, such as text/calendar, are handled like plain text rather than
                // attached.
                if (type.StartsWith("text/")) {
                    ProcessPart(parts[0] as BasePart, false, null);
                } else {
                    AddAttachmentPart(parts[0] as BasePart, embedFiles);
                }
                break;
        }

        // Children after the first start at index 1. A multipart child is expanded only one level,
        // and each of its children becomes an attachment whatever its own type is.
        for (int pos = 1; pos < parts.Count; pos++) {
            ContentType partContent = parts[pos].GetContentType();
            if (partContent == null) {
                partContent = new ContentType("application/octet-stream");
                parts[pos].SetContentType(partContent);
            }

            switch (partContent.MediaType.ToLower()) {
                case "multipart/parallel":
                case "multipart/related":
                case "multipart/mixed":
                case "multipart/alternative":
                case "multipart/appledouble":
                    Collection<AsciiValidator> subparts = (parts[pos] as MimeBundle).GetChildParts();
                    if (subparts != null && subparts.Count >= 1) {
                        foreach (BasePart subpart in subparts) {
                            AddAttachmentPart(subpart, false);
                        }
                    }
                    break;
                case "text/plain":
                    // The disposition type is compared to "Attachment" without regard to case;
                    // any other part falls through to the name test below.
                    ContentDisposition textDisposition = parts[pos].GetHeaders().GetFirstValue("Content-Disposition") as ContentDisposition;
                    // A text/plain part whose disposition is Attachment is added directly through
                    // AttachmentPart, so it gets no generated file name and no TNEF check.
                    if (textDisposition != null
                        && textDisposition.GetDispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase)) {
                        Attachments().Add(new AttachmentPart(parts[pos] as BasePart).ToAttachment());
                    } else if (string.IsNullOrEmpty(parts[pos].GetContentType().Name)) {
                        ProcessPart(parts[pos] as BasePart, false, null);
                    } else {
                        Attachments().Add(new AttachmentPart(parts[pos] as BasePart).ToAttachment());
                    }
                    break;
                default:
                    // Every other type after the first position, text/html included, is attached
                    // without embedding.
                    AddAttachmentPart(parts[pos] as BasePart, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Fills the given Attachment3 instead of the message. Plain and HTML children become its body
    /// through ProcessPart and LoadBody, and every other child is added to its part list as a
    /// ContentEntry.
    /// </summary>
    private void CollectBodyParts(AsciiValidator part, Attachment3 attachment) {
        if (part == null || !(part is MimeBundle)) {
            return;
        }

        Collection<AsciiValidator> parts = (part as MimeBundle).GetChildParts();
        if (parts == null || parts.Count < 1) {
            return;
        }

        foreach (BasePart subpart in parts) {
            ContentType content = subpart.GetContentType();
            if (content == null) {
                content = new ContentType("application/octet-stream");
                subpart.SetContentType(content);
            }

            string type = content.MediaType.ToLower();
            if (type == "text/plain") {
                ProcessPart(subpart, false, attachment);
            } else if (type == "text/html") {
                LoadBody(subpart, false, attachment);
            } else {
                attachment.GetParts().Add(new ContentEntry(subpart));
            }
        }
    }

    /// <summary>
    /// If a RTF part exists, remove it from the attachments list
    /// </summary>
    private void RemoveRtfParts() {
        // Only the first text/rtf attachment found is removed, and the type is compared without
        // regard to case. The removal happens after the loop ends, so the collection is not
        // changed while it is being enumerated.
        Attachment3 rtfPart = null;
        foreach (Attachment3 attachment in GetAttachmentParts()) {
            if (attachment != null && String.Compare(attachment.GetContentType().MediaType, "text/rtf", StringComparison.OrdinalIgnoreCase) == 0) {
                rtfPart = attachment;
                break;
            }
        }

        if (rtfPart != null) {
            GetAttachmentParts().Remove(rtfPart);
        }
    }

    /// <summary>
    /// Sorts the children of a related bundle. A nested alternative bundle goes to ParseChildParts
    /// and text parts become body content. Everything else is sorted by its Content-Disposition
    /// header below.
    /// </summary>
    private void ClassifyParts(AsciiValidator part) {
        if (part == null || !(part is MimeBundle)) {
            return;
        }

        Collection<AsciiValidator> parts = (part as MimeBundle).GetChildParts();
        if (parts == null || parts.Count < 1) {
            return;
        }

        foreach (BasePart subpart in parts) {
            ContentType content = subpart.GetContentType();
            if (content == null) {
                content = new ContentType("application/octet-stream");
                subpart.SetContentType(content);
            }

            string type = content.MediaType.ToLower();
            if (type == "multipart/alternative") {
                ParseChildParts(subpart);
                continue;
            }
            if (type == "text/plain") {
                ProcessPart(subpart, false, null);
                continue;
            }
            if (type == "text/html") {
                LoadBody(subpart, false, null);
                continue;
            }

            ContentDisposition disposition = subpart.GetHeaders().GetFirstValue("Content-Disposition") as ContentDisposition;
            if (disposition == null && type.StartsWith("application/")) {
                AddAttachmentPart(subpart, false);
            } else if (disposition != null && disposition.GetDispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase)) {
                AddAttachmentPart(subpart, false);
            } else {
                AlternateViews2().Add(new ContentEntry(subpart));
            }
        }
    }

    /// <summary>
    /// Return the file name and extension of the specified attachmment.  If
    /// no file name can be obtained, make one up and add an appropriate extension.
    /// </summary>
    /// <param name="part"></param>
    /// <returns></returns>
    private string BuildAttachmentFileName(BasePart part) {
        if (part == null) throw new ArgumentNullException("part");
        ContentType containingPartContentType = part.GetContentType();
        // The base name counts the existing Attachments3 entries. With 4 entries it is ATT00005,
        // because D5 pads the number to five digits.
        string fileName = string.Format("ATT{0:D5}", Attachments3.Count + 1);

        if (containingPartContentType.MediaType == null) {
            fileName += ".dat";
            return fileName;
        }

        switch (containingPartContentType.MediaType.ToLower()) {
            case "application/octet-stream":
                fileName += ".bin";
                break;
            case "message/rfc822":
                // For an embedded message with content, its headers are parsed to use the subject
                // as the name, giving, for example, "Meeting notes.eml". The stream is reset
                // before the read, after the read and in finally, so later readers start at the
                // beginning. A parse failure is swallowed and the ATT name is kept.
                if (part.GetContentStream() != null && part.GetContentStream().Length > 0L) {
                    part.ResetContentStream();
                    EncodedText subject = null;
                    try {
                        MimeReader reader = new MimeReader(part.GetContentStream());
                        OutlookHeaderCollection headers = reader.ReadHeaders();
                        part.ResetContentStream();
                        subject = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.Subject)) as EncodedText;
                    } catch {
                    } finally {
                        part.ResetContentStream();
                    }
                    if (subject != null && !string.IsNullOrEmpty(subject.Text)) {
                        fileName = subject.Text;
                    }
                }
                fileName += ".eml";
                break;
            case "text/plain":
                fileName += ".txt";
                break;
            case "image/gif":
                fileName += ".gif";
                break;
            case "image/png":
                fileName += ".png";
                break;
            case "image/jpeg":
                fileName += ".jpg";
                break;
            default:
                // Any other type uses its subtype as the extension, so application/pdf gives
                // ATT00001.pdf. A media type with no slash gets .dat.
                int index = containingPartContentType.MediaType.IndexOf('/');
                if (index > -1) {
                    fileName = fileName + "." + containingPartContentType.MediaType.Substring(index + 1);
                } else {
                    fileName += ".dat";
                }
                break;
        }
        return fileName;
    }

    private void AddAttachmentPart(BasePart part, bool embed) {
        if (part == null) {
            return;
        }

        // When embedding, the attachment is built from the part's stream and a cloned content
        // type. The code then copies the disposition file name and Content-ID onto it itself.
        AttachmentPart attachment = embed
            ? new AttachmentPart(part.GetContentStream(), part.GetContentType().Clone())
            : new AttachmentPart(part);

        if (embed) {
            string contentId = part.GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentId)];
            if (string.IsNullOrEmpty(attachment.GetFileName())) {
                ContentDisposition disposition = part.GetContentDisposition();
                if (disposition != null && !string.IsNullOrEmpty(disposition.GetFileName())) {
                    attachment.SetFileName(disposition.GetFileName());
                }
            }
            if (!string.IsNullOrEmpty(contentId)) {
                attachment.GetPart().GetHeaders()[HeaderNames.GetName(ErrorCode4.ContentId)] = contentId;
            }
        }

        // A generated name is used only when neither the part nor its disposition supplied one.
        if (string.IsNullOrEmpty(attachment.GetFileName())) {
            attachment.SetFileName(BuildAttachmentFileName(part));
        }

        // TNEF content on an unlocked stream is never added to the attachment list. It becomes the
        // message's BodyStream after ExtractTnefBody. When the stream is locked, TNEF content is
        // attached like any other part.
        if (TnefMessage.IsTnefContent(part) && !IsStreamLocked) {
            TnefMessage embeddedPart = new TnefMessage(attachment);
            ExtractTnefBody(embeddedPart);
            BodyStream = embeddedPart;
            return;
        }

        Attachments().Add(attachment.ToAttachment());
    }

    #endregion Internal Methods
}
