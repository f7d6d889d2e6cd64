/*
 * Builds a mail message's bodies, alternate views, inline parts and attachments from a parsed MIME
 * tree. LoadHeaders is the entry point: it wraps the headers in Body3 and hands the root entity to
 * DispatchPart, which routes by media type. Multipart containers go to collection helpers, while
 * text leaves go through SetBodyText or LoadBody into ReadBodyText. ReadBodyText decodes the
 * part's stream and records it as an alternate view. Body2 and HtmlBody2 each take only the first
 * part that fills them; later parts of the same kind are passed to ProcessMessagePart instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2> {
    /// <summary>
    /// Resets every collection and flag to an empty state so that parsing starts from a known
    /// baseline.
    /// </summary>
    private void InitializeDefaults() {
        ExtraHeaders = new DisposableCollection();
        Attachments2 = new RenvoNex.AttachmentCollection();
        InlineParts = new AttachmentCollection2();
        contentHandle = null;
        Preamble = null;
        Body2 = null;
        HtmlBody2 = null;
        BodyEncoding = null;
        IsBodyParsed = false;
        IsEncoded = false;
        IsDisposed = false;
        Body3 = null;
        NotifyOptions = default(OptionFlags);
    }

    private void LoadHeaders(MimeEntity mime) {
        Body3 = new EmailMessage(mime.GetHeaders());
        DispatchPart(mime);
        // Only the first charset found is kept, because a later call never overwrites a non-null
        // cachedCharset.
        Encoding charset = mime.GetCharsetEncoding();
        if (charset != null && cachedCharset == null) {
            cachedCharset = charset;
        }
    }

    /// <summary>
    /// Handles the children of a multipart/alternative entity; a null entity, a non-container
    /// entity or one with no children leaves the message unchanged.
    /// </summary>
    private void ParseBodyParts(MimeEntity3 entity) {
        if (entity == null) {
            return;
        }
        if (!(entity is MimeEntity2)) {
            return;
        }
        Collection<MimeEntity3> children = ((MimeEntity2)entity).GetChildren();
        if (children == null || children.Count < 1) {
            return;
        }
        foreach (MimeEntity3 child in children) {
            MimePart part = (MimePart)child;
            RenvoNex.ContentType contentType = part.GetContentType();
            // A child with no content type is given application/octet-stream, so it falls to the
            // default branch and becomes an alternate view.
            if (contentType == null) {
                part.SetContentType(contentType = new RenvoNex.ContentType("application/octet-stream"));
            }
            string mediaType = contentType.MediaType.ToLower();
            switch (mediaType) {
            case "multipart/mixed":
                CollectAttachments((MimeEntity3)part, true);
                break;
            case "multipart/related":
                MimePart2 related = new MimePart2();
                CollectBodies((MimeEntity3)part, related);
                AlternateViews().Add(related);
                break;
            // text/plain content is stored in HtmlBody2 through SetBodyText, and text/html content
            // in Body2 through LoadBody.
            case "text/plain":
                SetBodyText(part, false, null);
                break;
            case "text/html":
                LoadBody(part, false, null);
                break;
            default:
                AlternateViews().Add(new MimePart2(part));
                break;
            }
        }
    }

    /// <summary>
    /// Returns the decoded text, or null when the part is an attachment, when its stream is null or
    /// empty, or when decoding yields an empty string.
    /// </summary>
    private string ReadBodyText(MimePart part, bool trimTrailingNewLine, MimePart2 target) {
        string text = null;
        // The attachment check runs only when no target view is given; parts read into an existing
        // view are always treated as body text.
        if (target == null) {
            ContentDisposition disposition = part.AttachedObject();
            if (disposition != null && disposition.DispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase)) {
                ProcessMessagePart(part, trimTrailingNewLine);
                return text;
            }
        }
        if (part.BodyStream() == null || part.BodyStream().Length == 0L) {
            return text;
        }
        RenvoNex.ContentType contentType = part.GetContentType();
        Encoding encoding;
        // An unknown or missing charset falls back to UTF-8.
        if (contentType == null || !CodePageLookup.TryGetEncodingByName(contentType.CharSet, out encoding)) {
            encoding = Encoding.UTF8;
        }
        // Code page 50220 is a 7-bit encoding, so a byte with the high bit set cannot belong to
        // it; such a body is decoded with code page 932 instead.
        if (encoding.CodePage == 50220 && HasNonAsciiBytes(part.BodyStream())) {
            encoding = Encoding.GetEncoding(932);
        }
        part.Rewind();
        string content;
        // Disposing the reader also closes the stream it wraps.
        using (StreamReader reader = new StreamReader(part.BodyStream(), encoding)) {
            content = reader.ReadToEnd();
            // Strips at most one line ending: "Hi\r\n" becomes "Hi", "Hi\n\n" becomes "Hi\n".
            if (trimTrailingNewLine && !string.IsNullOrEmpty(content)) {
                if (content.EndsWith("\r\n")) {
                    content = content.Substring(0, content.Length - 2);
                } else if (content[content.Length - 1] == '\n') {
                    content = content.Substring(0, content.Length - 1);
                }
            }
        }
        if (string.IsNullOrEmpty(content)) {
            return text;
        }
        text = content;
        // With a target, the text and headers go into that existing view; otherwise a new view is
        // built and appended to AlternateViews.
        if (target != null) {
            target.SetContent(text, contentType);
            CopyHeaders(part, target.Part().Headers);
        } else {
            target = MimePart2.Load(text, contentType);
            CopyHeaders(part, target.Part().Headers);
            AlternateViews().Add(target);
        }
        return text;
    }

    /// <summary>
    /// Scans from the current position and always resets Position to 0, so the stream must be
    /// seekable and its original position is not restored.
    /// </summary>
    private bool HasNonAsciiBytes(Stream stream) {
        int value;
        while ((value = stream.ReadByte()) != -1) {
            if ((value & 128) > 0) {
                stream.Position = 0L;
                return true;
            }
        }
        stream.Position = 0L;
        return false;
    }

    private void DispatchPart(MimeEntity mime) {
        if (mime == null) {
            throw new ArgumentNullException("mime");
        }
        // Sets IsEncoded from this entity before routing, so nested calls may change it.
        IsEncoded = mime.HasEncodedContent();
        RenvoNex.ContentType contentType = mime.GetContentType();
        // An entity without a content type is treated as text/plain.
        if (contentType == null) {
            mime.SetContentType(contentType = new RenvoNex.ContentType("text/plain"));
        }
        string mediaType = contentType.MediaType.ToLower();
        switch (mediaType) {
        case "multipart/parallel":
        case "multipart/mixed":
            CollectAttachments((MimeEntity3)mime, true);
            return;
        case "multipart/related":
            CollectInlineParts((MimeEntity3)mime);
            return;
        case "multipart/alternative":
            ParseBodyParts((MimeEntity3)mime);
            return;
        case "text/plain":
            SetBodyText((MimePart)mime, true, null);
            return;
        case "text/html":
            LoadBody((MimePart)mime, true, null);
            return;
        case "application/pkcs7-mime":
            ProcessMessagePart((MimePart)mime, true);
            return;
        case "application/ms-tnef":
            LoadTnef((MimePart)mime);
            return;
        }
        // Unlisted media types fall back by prefix. For example, multipart/report goes to
        // CollectAttachments, text/calendar goes to SetBodyText, and anything else, such as
        // image/png, goes to ProcessMessagePart.
        if (mediaType.StartsWith("multipart/")) {
            CollectAttachments((MimeEntity3)mime, true);
            return;
        }
        if (mediaType.StartsWith("text/")) {
            SetBodyText((MimePart)mime, true, null);
            return;
        }
        ProcessMessagePart((MimePart)mime, true);
    }

    private void LoadBody(MimePart part, bool trimTrailingNewLine, MimePart2 target) {
        if (part == null) {
            return;
        }
        // Once Body2 is set, any further part of this kind is handed to ProcessMessagePart.
        // ReadBodyText can return null, however, which leaves Body2 empty for a later part.
        if (Body2 != null) {
            ProcessMessagePart(part, trimTrailingNewLine);
            return;
        }
        Body2 = ReadBodyText(part, trimTrailingNewLine, target);
        // IsBodyParsed is set only when real text was read.
        if (!string.IsNullOrEmpty(Body2)) {
            IsBodyParsed = true;
        }
    }

    private void SetBodyText(MimePart part, bool trimTrailingNewLine, MimePart2 target) {
        if (part == null) {
            return;
        }
        if (HtmlBody2 != null) {
            ProcessMessagePart(part, trimTrailingNewLine);
            return;
        }
        HtmlBody2 = ReadBodyText(part, trimTrailingNewLine, target);
    }

    /// <summary>
    /// Reads the whole stream into memory with a single Read of Length bytes. The contents are
    /// parsed as TNEF only when the part is recognised as TNEF and the message is not disposed.
    /// </summary>
    private void LoadTnef(MimePart part) {
        if (part == null) {
            throw new ArgumentNullException("part");
        }
        part.Rewind();
        using (BinaryReader reader = new BinaryReader(part.BodyStream())) {
            byte[] data = new byte[reader.BaseStream.Length];
            reader.Read(data, 0, data.Length);
            if (TnefDocument.IsTnefAttachment(part) && !disposed) {
                TnefDocument document = new TnefDocument(new MemoryStream(data));
                AddTnefParts(document);
                // The parsed document is marked complete after its parts are added, then kept in
                // encoder.
                document.IsComplete = true;
                encoder = document;
            }
        }
    }

    /// <summary>
    /// Handles report-style containers. Text parts become body text, delivery-status and rfc822
    /// children become attachments, and every other child is ignored.
    /// </summary>
    private void LoadSubparts(MimeEntity3 entity) {
        if (entity == null) {
            return;
        }
        if (!(entity is MimeEntity2)) {
            return;
        }
        Collection<MimeEntity3> children = ((MimeEntity2)entity).GetChildren();
        if (children == null || children.Count < 1) {
            return;
        }
        for (int i = 0; i < children.Count; i++) {
            RenvoNex.ContentType contentType = children[i].GetContentType();
            if (contentType == null) {
                children[i].SetContentType(contentType = new RenvoNex.ContentType("text/plain"));
            }
            string mediaType = contentType.MediaType.ToLower();
            switch (mediaType) {
            case "text/plain":
                // The as cast passes null for a child that is not a MimePart, and SetBodyText then
                // returns without doing anything.
                SetBodyText(children[i] as MimePart, false, null);
                break;
            case "message/delivery-status":
                Attachments().Add(new AttachmentPart((MimePart)children[i]).ToAttachment());
                break;
            case "message/rfc822":
                Attachments().Add(new AttachmentPart((MimePart)children[i]).ToAttachment());
                break;
            }
        }
    }
}
