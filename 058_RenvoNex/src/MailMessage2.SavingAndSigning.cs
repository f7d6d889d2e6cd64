/*
 * Writes a mail message to files or streams in several formats, and signs or verifies it with
 * PKCS#7 (S/MIME) content. All the file and format overloads funnel into Write(Stream,
 * MailMessageSaveType, AccessFlags3), which picks a branch by comparing the format with the
 * MailMessageSaveType singletons. The EML path (WriteTo) is the base that the Live, Emlx and
 * signing paths also build on. Signing renders the whole message to bytes, signs them, and returns
 * a new message that keeps only the original headers and one smime.p7m attachment. Verification
 * and extraction go the other way: they find that pkcs7-mime part and check its bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

using RenvoNex;

internal partial class MailMessage2 : IDisposable, IMailMessage, IMailbocydaRel, ISerializable, IEnumerable<MailMessage2>
{
    #region public functions

    public virtual void Save(String fileName, NotifyFlags format)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("fileName");
        }

        // FileMode.Create truncates an existing file or creates a new one, and the using block
        // closes the file even when Save throws.
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            this.Save(stream, format);
        }
    }

    public void Close()
    {
        // Rebuilding is skipped when the body stream is locked or absent, so Close is a no-op for
        // messages that never had a raw body stream.
        if (!this.IsStreamLocked && this.BodyStream != null)
        {
            this.RebuildTnefAttachment();
        }
    }

    public virtual void Save(Stream stream, NotifyFlags format)
    {
        // All bits of Live must be set, not just any of them. The TNEF rebuild then runs on a
        // clone that shares this BodyStream, so this instance's own attachment state is not
        // rebuilt by saving.
        if ((format & NotifyFlags.Live) == NotifyFlags.Live && !this.IsStreamLocked && this.BodyStream != null)
        {
            MailMessage2 message = this.Clone();
            message.BodyStream = this.BodyStream;
            message.RebuildTnefAttachment();
            message.WriteTo(stream);
            return;
        }

        this.WriteTo(stream);
    }

    public virtual void SaveToFile(String fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("fileName");
        }

        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            this.WriteTo(stream);
        }
    }

    public virtual void WriteTo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // SaveTo writes through the LineWrapWriter, and Finish(true) must run afterwards so
        // anything the wrapper still holds reaches the underlying stream.
        LineWrapWriter stream2 = new LineWrapWriter(stream);
        this.SaveTo(stream2, true);
        stream2.Finish(true);
    }

    public virtual void Save(Stream stream, MessageFormat format)
    {
        // Same as Write with default options from BuildOptions(); MessageFormat is mapped to a
        // MailMessageSaveType through ToMessageKind.
        this.Write(stream, format, BuildOptions());
    }

    public virtual void Write(Stream stream, MessageFormat format, AccessFlags3 options)
    {
        this.Write(stream, format.ToMessageKind(), options);
    }

    public virtual void Write(Stream stream, MailMessageSaveType format)
    {
        this.Write(stream, format, BuildOptions());
    }

    public virtual void Write(Stream stream, MailMessageSaveType format, AccessFlags3 options)
    {
        // A message without a date gets the current local time before any format is written, so
        // every saved output carries a date and the message itself keeps it afterwards.
        if (this.Date() == DateTime.MinValue)
        {
            this.Date(DateTime.Now);
        }

        // Formats are matched by reference identity, so only the instances returned by the
        // MailMessageSaveType factory methods are recognised. Any other instance falls through to
        // UnsupportedFormatException.
        if (ReferenceEquals(format, MailMessageSaveType.Eml()))
        {
            this.WriteTo(stream);
            return;
        }

        if (ReferenceEquals(format, MailMessageSaveType.Mht()))
        {
            this.CreateEntity(options).WriteTo(stream);
            return;
        }

        if (ReferenceEquals(format, MailMessageSaveType.Msg()))
        {
            // Without a raw body stream, the Outlook message is built from this object's parsed
            // contents in ANSI mode and written straight to the target stream.
            if (this.BodyStream == null)
            {
                OutlookMessage2.ParseMessageWithOptions(this, ResultOrder.Ansi).SaveTo(stream);
                return;
            }
            // Output goes to a memory buffer first, so a conversion that fails halfway leaves no
            // partial bytes in the caller's stream.
            using (MemoryStream buffer = new MemoryStream())
            {
                try
                {
                    OutlookMessage2 outlookMessage = this.BodyStream.ToMailItem();
                    // A converted item that carries the Unicode flag is copied with CopyAll before
                    // saving in this ANSI branch; one without the flag is saved as is.
                    if (!outlookMessage.HasUnicodeFlag())
                    {
                        outlookMessage.SaveTo(buffer);
                    }
                    else
                    {
                        outlookMessage.CopyAll().SaveTo(buffer);
                    }
                }
                catch (Exception)
                {
                    // Any failure while converting the body stream empties the buffer and falls
                    // back to building the ANSI message from the parsed contents.
                    buffer.SetLength(0);
                    OutlookMessage2.ParseMessageWithOptions(this, ResultOrder.Ansi).SaveTo(buffer);
                }
                buffer.WriteTo(stream);
            }
            return;
        }

        if (ReferenceEquals(format, MailMessageSaveType.MsgUnicode()))
        {
            if (this.BodyStream == null)
            {
                OutlookMessage2.ParseMessageWithOptions(this, ResultOrder.Unicode).SaveTo(stream);
                return;
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                try
                {
                    OutlookMessage2 outlookMessage = this.BodyStream.ToMailItem();
                    // The mirror of the ANSI branch: an item already flagged Unicode is saved
                    // directly, otherwise it is deep-cloned first. Failures fall back to a Unicode
                    // build from the parsed contents.
                    if (outlookMessage.HasUnicodeFlag())
                    {
                        outlookMessage.SaveTo(buffer);
                    }
                    else
                    {
                        outlookMessage.CloneDeep().SaveTo(buffer);
                    }
                }
                catch (Exception)
                {
                    buffer.SetLength(0);
                    OutlookMessage2.ParseMessageWithOptions(this, ResultOrder.Unicode).SaveTo(buffer);
                }
                buffer.WriteTo(stream);
            }
            return;
        }

        if (ReferenceEquals(format, MailMessageSaveType.Emlx()))
        {
            this.WriteWithLengthHeader(stream);
            return;
        }

        throw new UnsupportedFormatException("format can not be supported.");
    }

    /// <summary>
    /// Writes the EML bytes after a 10-byte prefix holding their length as nine zero-padded digits
    /// plus a line feed. For example, 1234 bytes of message give the prefix "000001234\n". The
    /// stream must support Position and Seek, because the code goes back to fill in the prefix.
    /// </summary>
    private void WriteWithLengthHeader(Stream stream)
    {
        Stream tmpStream = stream;
        long tmpPos = tmpStream.Position;
        int pos = 10;

        tmpStream.Position += pos;
        WriteTo(tmpStream);

        // The length counts only the bytes written after the reserved prefix, measured from the
        // position where the call started.
        string s = String.Format("{0:D9}", (uint)(tmpStream.Position - tmpPos - pos));
        tmpStream.Position = tmpPos;
        tmpStream.Write(System.Text.Encoding.ASCII.GetBytes(s), 0, pos - 1);
        tmpStream.WriteByte(0x0A);
        // Seeking to the end leaves the caller's position after the written message, not after the
        // prefix.
        tmpStream.Seek(0, SeekOrigin.End);
    }

    public virtual void Write(String fileName, MailMessageSaveType format)
    {
        this.Write(fileName, format, BuildOptions());
    }

    public virtual void Write(String fileName, MailMessageSaveType format, AccessFlags3 options)
    {
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            this.Write(stream, format, options);
        }
    }

    public virtual void Save(String fileName, MessageFormat format)
    {
        this.Write(fileName, format, BuildOptions());
    }

    public virtual void Write(String fileName, MessageFormat format, AccessFlags3 options)
    {
        this.Write(fileName, format.ToMessageKind(), options);
    }

    public virtual void AddAttachment(Attachment3 view)
    {
        if (view == null)
        {
            throw new ArgumentNullException("view");
        }
        // Despite the method name, this overload adds the item to the alternate views collection,
        // not to the attachments.
        this.AlternateViews2().Add(view);
    }

    public virtual void AddAttachment(AttachmentPart attachmentImpl)
    {
        if (attachmentImpl == null)
        {
            throw new ArgumentNullException("attachmentImpl");
        }
        Attachments().Add(attachmentImpl.ToAttachment());
    }

    internal void AddCalendar(MeetingInvitation calendarImpl)
    {
        if (calendarImpl != null)
        {
            calendarImpl.BuildCalendar();
            // The calendar's HTML is passed to SetDisplayName only when the message has no HTML
            // body. The calendar object is added to Attachments2 in either case.
            if (HtmlBody().Length == 0)
            {
                SetDisplayName(calendarImpl.ToHtml());
            }
        }
        else
        {
            throw new ArgumentNullException("calendarImpl");
        }

        this.Attachments2.Add(calendarImpl);
    }

    public virtual MailMessage2 Sign2(X509Certificate2 certificate)
    {
        // Wraps the certificate in a CmsSigner with default settings and delegates to
        // Sign(CmsSigner).
        return this.Sign(new CmsSigner(certificate));
    }

    public virtual MailMessage2 Sign(CmsSigner signer)
    {
        // First we generate the entire message as bytes.
        byte[] messageBytes = RenderToBytes();

        // Then we sign the bytes.
        byte[] pkcs7Stream = Pkcs7Signer.Sign(messageBytes, signer);

        // And return it as a new message
        MailMessageAdapter msg = new MailMessageAdapter();
        // The returned message is a MailMessageAdapter that reuses this message's headers but gets
        // a fresh attachment collection, so only the signed blob is carried as content.
        msg.SetMimeMessage(this.Headers);
        msg.Attachments2 = new ItemCollection3();

        Attachment3 att = new Attachment3(new MemoryStream(pkcs7Stream), "application/pkcs7-mime; smime-type=signed-data;name=smime.p7m");
        msg.Attachments2.Add(att);

        return msg;
    }

    public virtual void VerifySignedContent()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool found = false;

            // Alternate views are searched first, then attachments. Media types are compared
            // case-insensitively and also accept the legacy x-pkcs7-mime type. Only the first
            // match is written to the buffer.
            foreach (Attachment3 view in this.AlternateViews2())
            {
                if (view.ContentType().MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) || view.ContentType().MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                {
                    view.WriteContent(stream);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                foreach (Attachment att in this.Attachments())
                {
                    AttachmentPart part = att.GetStore();
                    if (part.ContentType().MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) || part.ContentType().MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                    {
                        part.WriteContent(stream);
                        found = true;
                        break;
                    }
                }
            }

            if (!found)
            {
                throw new InvalidOperationException("Mail messageImpl is not signed");
            }

            // Verify gets the complete buffered part. Any check failure comes from Pkcs7Signer;
            // this method itself returns nothing.
            Pkcs7Signer.Verify(stream.ToArray());
        }
    }

    public virtual MailMessage2 ExtractSignedContent()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool found = false;

            // Unlike VerifySignedContent, only alternate views are searched here, and the media
            // type must equal "application/pkcs7-mime" exactly, case included.
            foreach (Attachment3 view in this.AlternateViews2())
            {
                if (view.ContentType().MediaType == "application/pkcs7-mime")
                {
                    view.WriteContent(stream);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new InvalidOperationException("Mail messageImpl is not signed");
            }

            // Verify returns the signed payload, which is parsed as one MIME entity into a new
            // message that carries this message's headers.
            byte[] content = Pkcs7Signer.Verify(stream.ToArray());
            MailMessage2 msg = new MailMessage2();
            msg.SetMimeMessage(this.Headers);
            using (MimeReader reader = new MimeReader(new MemoryStream(content)))
            {
                MimeEntity entity = reader.ReadEntity();
                msg.ProcessPart(entity);
            }
            return msg;
        }
    }

    public virtual MailMessage2 ExtractSigned()
    {
        // Passes a null certificate, leaving how verification is done without an explicit
        // certificate to Pkcs7Signer.Verify.
        return this.ExtractSigned(null);
    }

    public virtual MailMessage2 ExtractSigned(X509Certificate2 certificate)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool found = false;

            foreach (Attachment3 view in this.AlternateViews2())
            {
                if (view.ContentType().MediaType == "application/pkcs7-mime")
                {
                    view.WriteContent(stream);
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                throw new InvalidOperationException("Mail messageImpl is not signed");
            }

            // Same lookup and parsing as ExtractSignedContent, except the given certificate is
            // passed on to Verify.
            byte[] content = Pkcs7Signer.Verify(stream.ToArray(), certificate);
            MailMessage2 msg = new MailMessage2();
            msg.SetMimeMessage(this.Headers);
            using (MimeReader reader = new MimeReader(new MemoryStream(content)))
            {
                MimeEntity entity = reader.ReadEntity();
                msg.ProcessPart(entity);
            }
            return msg;
        }
    }

    public virtual MailMessage2 Sign(X509Certificate2 certificate)
    {
        // This overload checks for null itself before rendering, whereas Sign2 passes the
        // certificate straight into a CmsSigner.
        if (certificate == null)
        {
            throw new ArgumentNullException("certificate");
        }

        // First we generate the entire message as bytes.
        byte[] messageBytes = RenderToBytes();

        // Then we sign the bytes.
        byte[] pkcs7Stream = Pkcs7Signer.Sign(messageBytes, certificate);

        // And return it as a new message
        MailMessageAdapter msg = new MailMessageAdapter();
        msg.SetMimeMessage(this.Headers);
        msg.Attachments2 = new ItemCollection3();
        Attachment3 att = new Attachment3(new MemoryStream(pkcs7Stream), "application/pkcs7-mime; smime-type=signed-data;name=smime.p7m");
        msg.Attachments2.Add(att);

        return msg;
    }

    public virtual MailMessage2 Sign(X509Certificate2[] certificates)
    {
        // A null array and an empty array are rejected with the same ArgumentException before any
        // rendering is done.
        if (null == certificates)
        {
            throw new ArgumentException("certificates");
        }
        if (certificates.Length == 0)
        {
            throw new ArgumentException("certificates");
        }

        // First we generate the entire message as bytes.
        byte[] messageBytes = RenderToBytes();

        // Then we sign the bytes.
        byte[] pkcs7Stream = Pkcs7Signer.Sign(messageBytes, certificates);

        // And return it as a new message
        MailMessageAdapter msg = new MailMessageAdapter();
        msg.SetMimeMessage(this.Headers);
        msg.Attachments2 = new ItemCollection3();
        Attachment3 att = new Attachment3(new MemoryStream(pkcs7Stream), "application/pkcs7-mime; smime-type=signed-data;name=smime.p7m");
        msg.Attachments2.Add(att);

        return msg;
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        // Delegates to the Dispose(bool) overload with true.
        this.Dispose(true);
    }


    public System.Collections.IEnumerator GetEnumerator()
    {
        // The non-generic and generic enumerators both return a MailMessageEnumerator over this
        // message.
        return new MailMessageEnumerator(this);
    }

    System.Collections.Generic.IEnumerator<MailMessage2> System.Collections.Generic.IEnumerable<MailMessage2>.GetEnumerator()
    {
        return new MailMessageEnumerator(this);
    }

    #endregion

}
