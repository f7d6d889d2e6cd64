/*
 * Turns a parsed MIME entity tree into the message's state: headers, a plain-text body, an HTML
 * body, alternate views and attachments. The top-level ProcessPart reads the lower-cased media
 * type and dispatches on it. Multipart containers are walked part by part, and any part that holds
 * text is decoded to a string by ReadContent. The first usable text/plain part becomes BodyText
 * and the first HTML part becomes Body3. Once a body is filled, later parts of the same kind are
 * stored as attachments. ResetState clears every field to its empty value so that a new parse
 * starts fresh.
 */
using RenvoNex;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

internal partial class MailMessage2
{
    /// <summary>
    /// Fresh collections are created here rather than reusing the old ones, so views or attachments
    /// from an earlier parse cannot leak into the new one.
    /// </summary>
    private void ResetState()
    {
        this.Attachments2 = new ItemCollection3();
        this.Attachments3 = new RenvoNex.AttachmentCollection();
        this.AlternateViews = new DisposableItemList();
        this.CurrentPart = null;
        this.Body2 = null;
        this.Body3 = null;
        this.BodyText = null;
        this.BodyEncoding = null;
        this.IsBodyHtml2 = false;
        this.IsEmbedded = false;
        this.IsDirty = false;
        this.Headers = null;
        this.Content = SyncFlags.None;
    }

    /// <summary>
    /// Headers are taken before the parts are processed. The entity's charset is used only when no
    /// PendingEncoding was set earlier, so an encoding that was already chosen is kept.
    /// </summary>
    private void ParseHeaders(MimeEntity A_0)
    {
        this.Headers = new MessageHeaders(A_0.GetHeaders());
        this.ProcessPart(A_0);
        Encoding encoding = A_0.GetCharsetEncoding();
        if (this.PendingEncoding == null)
        {
            this.PendingEncoding = encoding;
        }
    }

    /// <summary>
    /// Walks the children of a multipart/alternative container. A null argument, anything that is
    /// not a MimeBundle, or a bundle with no parts leaves the state unchanged. Each child is cast
    /// to BasePart.
    /// </summary>
    private void ParseChildParts(AsciiValidator A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        if (!(A_0 is MimeBundle))
        {
            return;
        }
        Collection<AsciiValidator> collection = ((MimeBundle)A_0).GetParts();
        if (collection == null || collection.Count < 1)
        {
            return;
        }
        IEnumerator<AsciiValidator> enumerator = collection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BasePart current = (BasePart)enumerator.Current;
                ContentType contentType = current.GetContentType();
                // A child with no content type is given application/octet-stream. That type
                // matches no case below, so the child is added to the alternate views unchanged.
                if (contentType == null)
                {
                    current.SetContentType(contentType = new ContentType("application/octet-stream"));
                }
                string text;
                text = contentType.MediaType.ToLower();
                string key;
                if ((key = text) != null)
                {
                    // Here the trailing-newline flag is false, so text children keep their final
                    // line break. multipart/related children are gathered into a single
                    // Attachment3 view.
                    if (!(key == "multipart/mixed"))
                    {
                        if (!(key == "multipart/related"))
                        {
                            if (!(key == "text/plain"))
                            {
                                if (key == "text/html")
                                {
                                    this.LoadBody(current, false, null);
                                    continue;
                                }
                            }
                            else
                            {
                                this.ProcessPart(current, false, null);
                                continue;
                            }
                        }
                        else
                        {
                            Attachment3 attachment = new Attachment3();
                            this.CollectBodyParts(current, attachment);
                            this.GetAlternateViews().Add(attachment);
                            continue;
                        }
                    }
                    else
                    {
                        this.AddPartRecursive(current, true);
                        continue;
                    }
                }
                // Reached by any media type that none of the cases above matched.
                this.GetAlternateViews().Add(new Attachment3(current));
            }
        }
        finally
        {
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }
    }

    /// <summary>
    /// With no target view (A_2 null), a part whose disposition is "attachment" is sent to the
    /// attachments and null is returned. An empty stream or empty decoded text also returns null.
    /// Otherwise the text fills A_2, or becomes a new alternate view, and the part's headers are
    /// copied into that view in both cases.
    /// </summary>
    private string ReadContent(BasePart A_0, bool A_1, Attachment3 A_2)
    {
        string text = null;
        if (A_2 == null)
        {
            ContentDisposition disposition = A_0.GetContentDisposition();
            if (disposition != null && disposition.GetDispositionType().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
            {
                this.AddAttachmentPart(A_0, A_1);
                return text;
            }
        }
        if (A_0.GetContentStream() == null || A_0.GetContentStream().Length == 0L)
        {
            return text;
        }
        ContentType contentType = A_0.GetContentType();
        Encoding encoding;
        // UTF-8 is used when the part has no content type or its charset cannot be resolved.
        if (contentType == null || !CharsetResolver.TryGetEncoding(contentType.CharSet, out encoding))
        {
            encoding = Encoding.UTF8;
        }
        // Code page 50220 is expected to hold only 7-bit bytes. If any byte has its high bit set,
        // the part is decoded as code page 932 instead.
        if (encoding.CodePage == 50220 && this.HasHighBitBytes(A_0.GetContentStream()))
        {
            encoding = Encoding.GetEncoding(932);
        }
        // The checks above may have moved the stream's position, so it is rewound before the full
        // read.
        A_0.ResetStream();
        string content;
        using (StreamReader streamReader = new StreamReader(A_0.GetContentStream(), encoding))
        {
            content = streamReader.ReadToEnd();
            // Exactly one trailing line break is removed. "Hi\r\n" and "Hi\n" both become "Hi",
            // while "Hi\n\n" only loses its last "\n".
            if (A_1 && !string.IsNullOrEmpty(content))
            {
                if (content.EndsWith("\r\n"))
                {
                    content = content.Substring(0, content.Length - 2);
                }
                else if (content[content.Length - 1] == '\n')
                {
                    content = content.Substring(0, content.Length - 1);
                }
            }
        }
        if (string.IsNullOrEmpty(content))
        {
            return text;
        }
        text = content;
        if (A_2 == null)
        {
            A_2 = Attachment3.LoadTyped(text, contentType);
            CopyHeaders(A_0, A_2.GetEntity().Headers);
            this.GetAlternateViews().Add(A_2);
        }
        else
        {
            A_2.SetContent(text, contentType);
            CopyHeaders(A_0, A_2.GetEntity().Headers);
        }
        return text;
    }

    /// <summary>
    /// Reads byte by byte from the current position and stops at the first byte with bit 0x80 set.
    /// For example, 0x1B passes and 0x82 returns true. On either exit the position is set back to 0
    /// so the caller can read again.
    /// </summary>
    private bool HasHighBitBytes(Stream A_0)
    {
        int num = A_0.ReadByte();
        while (num != -1)
        {
            if ((((byte)num) & 128) > 0)
            {
                A_0.Position = 0L;
                return true;
            }
            num = A_0.ReadByte();
        }
        A_0.Position = 0L;
        return false;
    }

    private void ProcessPart(MimeEntity A_0)
    {
        if (null == A_0)
        {
            throw new ArgumentNullException("mime");
        }
        this.IsEmbedded = A_0.IsEmbedded();
        ContentType contentType = A_0.GetContentType();
        if (contentType == null)
        {
            A_0.SetContentType(contentType = new ContentType("text/plain"));
        }
        string text;
        text = contentType.MediaType.ToLower();
        switch (text)
        {
            case "multipart/parallel":
            case "multipart/mixed":
                this.AddPartRecursive(A_0, true);
                return;
            case "multipart/related":
                this.ClassifyParts(A_0);
                return;
            case "multipart/alternative":
                this.ParseChildParts(A_0);
                return;
            case "text/plain":
                this.ProcessPart(A_0, true, null);
                return;
            case "text/html":
                this.LoadBody(A_0, true, null);
                return;
            case "application/pkcs7-mime":
                this.AddAttachmentPart(A_0, true);
                return;
            case "application/ms-tnef":
                this.ProcessTnefPart(A_0);
                return;
        }
        if (text.StartsWith("multipart/"))
        {
            this.AddPartRecursive(A_0, true);
        }
        else if (text.StartsWith("text/"))
        {
            this.ProcessPart(A_0, true, null);
        }
        else
        {
            this.AddAttachmentPart(A_0, true);
        }
    }

    /// <summary>
    /// Once Body3 holds text, any later HTML part becomes an attachment. If ReadContent returns
    /// null, Body3 stays null, so a later HTML part can still fill it. IsBodyHtml2 is set only when
    /// non-empty text was read.
    /// </summary>
    private void LoadBody(BasePart A_0, bool A_1, Attachment3 A_2)
    {
        if (A_0 == null)
        {
            return;
        }
        if (this.Body3 != null)
        {
            this.AddAttachmentPart(A_0, A_1);
            return;
        }
        this.Body3 = this.ReadContent(A_0, A_1, A_2);
        if (!string.IsNullOrEmpty(this.Body3))
        {
            this.IsBodyHtml2 = true;
        }
    }

    /// <summary>
    /// Plain-text counterpart of LoadBody: the first part that yields text becomes BodyText, and
    /// later parts go to the attachments.
    /// </summary>
    private void ProcessPart(BasePart A_0, bool A_1, Attachment3 A_2)
    {
        if (A_0 == null)
        {
            return;
        }
        if (this.BodyText != null)
        {
            this.AddAttachmentPart(A_0, A_1);
            return;
        }
        this.BodyText = this.ReadContent(A_0, A_1, A_2);
    }

    /// <summary>
    /// Copies the whole part into a byte array. When the part is recognised as TNEF and
    /// IsStreamLocked is false, it is parsed from that copy, its body is extracted into this
    /// message, and the result is stored as BodyStream. The reader is disposed in the finally
    /// block.
    /// </summary>
    private void ProcessTnefPart(BasePart A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("part");
        }
        A_0.ResetStream();
        BinaryReader binaryReader = new BinaryReader(A_0.GetContentStream());
        try
        {
            byte[] array = new byte[binaryReader.BaseStream.Length];
            binaryReader.Read(array, 0, array.Length);
            if (TnefMessage.IsTnefContent(A_0) && !this.IsStreamLocked)
            {
                TnefMessage tnefMessage = new TnefMessage(new MemoryStream(array));
                this.ExtractTnefBody(tnefMessage);
                tnefMessage.IsSet = true;
                this.BodyStream = tnefMessage;
            }
        }
        finally
        {
            if (binaryReader != null)
            {
                ((IDisposable)binaryReader).Dispose();
            }
        }
    }

    /// <summary>
    /// Walks a report-style bundle, treating a missing content type as text/plain. Text children
    /// feed BodyText without trimming, message/rfc822 and message/delivery-status children are
    /// added to Attachments(), and any other type is skipped.
    /// </summary>
    private void CollectMessageParts(AsciiValidator A_0)
    {
        if (A_0 != null && A_0 is MimeBundle)
        {
            Collection<AsciiValidator> collection = ((MimeBundle)A_0).GetParts();
            if (collection == null)
            {
                return;
            }
            for (int i = 0; i < collection.Count; i++)
            {
                ContentType contentType = collection[i].GetContentType();
                if (contentType == null)
                {
                    collection[i].SetContentType(contentType = new ContentType("text/plain"));
                }
                switch (contentType.MediaType.ToLower())
                {
                    case "text/plain":
                        this.ProcessPart(collection[i] as BasePart, false, null);
                        break;
                    case "message/rfc822":
                        this.Attachments().Add(new AttachmentPart((BasePart)collection[i]).ToAttachment());
                        break;
                    case "message/delivery-status":
                        this.Attachments().Add(new AttachmentPart((BasePart)collection[i]).ToAttachment());
                        break;
                }
            }
        }
    }
}
