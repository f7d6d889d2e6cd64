/*
 * Unpacks a TNEF attachment into this message's body parts and attachments, and rewrites
 * file-based references in content as cid: links.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2>
{
    private void AddTnefParts(TnefDocument tnefAttachment)
    {
        if (tnefAttachment == null)
            throw new ArgumentNullException("tnefAttachment");

        byte[] rtfStream = tnefAttachment.GetDecompressedRtf();
        // Extracted messages go straight into this message's attachment collection.
        tnefAttachment.ExtractMessages(Attachments());

        // rtf body
        if (rtfStream != null)
        {
            MimePart2 rtfData = new MimePart2(new MemoryStream(rtfStream), "text/rtf");
            BodyParts().Add(rtfData);
        }

        byte[] htmlStream = tnefAttachment.GetPlainTextBody();

        // html and text
        if (htmlStream != null)
        {
            BodyParts().Add(new MimePart2(new MemoryStream(htmlStream), new RenvoNex.ContentType("text/html; charset=UTF-8")));
            // An existing non-empty Body2 is kept; the decoded bytes only fill a missing body.
            if (string.IsNullOrEmpty(this.Body2))
                this.Body2 = Encoding.UTF8.GetString(htmlStream);
        }
    }

    private string ReplaceWithContentId(string content, Attachment2 mimePart, string cidName)
    {
        // Only an absolute file: ContentLocation with non-empty content triggers replacement. Each
        // occurrence of cidName becomes "cid:" plus the part's content id. Anything else returns
        // content unchanged.
        if (mimePart.ContentLocation != null && mimePart.ContentLocation.IsAbsoluteUri && mimePart.ContentLocation.AbsoluteUri.StartsWith("file:") && !String.IsNullOrEmpty(content))
            content = content.Replace(cidName, "cid:" + mimePart.ContentId());
        return content;
    }
}
