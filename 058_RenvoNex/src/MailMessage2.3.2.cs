/*
 * Serializes, converts and secures a mail message held by this partial class. Every Save overload
 * funnels into either the MIME writer path or a format switch that picks EML, MHT, MSG (ANSI or
 * Unicode) or EMLX output. When a TNEF encoder is present, the MSG paths first try the encoder's
 * own message and fall back to building one from this instance if that fails. Sign, Encrypt,
 * RemoveSignature and Decrypt never alter this instance: each builds and returns a new message
 * that reuses Body3. The PKCS#7 payload is either placed in ExtraHeaders or re-parsed from the
 * alternate views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using RenvoNex;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, System.Runtime.Serialization.ISerializable, IEnumerable<MailMessage2>
{
    /// <summary>
    /// Does nothing unless an encoder is set and the instance has not been disposed.
    /// </summary>
    public void ApplyTnefEncoder()
    {
        if (encoder != null && !disposed)
        {
            BuildTnefAttachment();
        }
    }
    public virtual void Save(string fileName, AccessOptions options)
    {
        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentException("fileName");
        // FileMode.Create truncates an existing file, so a failed save can leave a partial file
        // behind.
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create)) { Save((Stream)fileStream, options); }
    }
    public virtual void Save(Stream stream, AccessOptions options)
    {
        // Only when the option flag is set, an encoder exists and the instance is not disposed
        // does BuildTnefAttachment run; it runs on the result of Clone rather than on this
        // instance. Otherwise the plain MIME save is used.
        if ((options & AccessOptions.PreserveTnefAttachments) == AccessOptions.PreserveTnefAttachments && encoder != null && !disposed)
        {
            MailMessage2 clone = Clone();
            clone.encoder = encoder;
            clone.BuildTnefAttachment();
            clone.Save(stream);
        }
        else
            this.Save(stream);
    }
    public virtual void Save(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            throw new ArgumentException("fileName");
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create)) { this.Save((Stream)fileStream); }
    }
    public virtual void Save(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // The whole message is written through one MimeWriter and flushed before returning.
        MimeWriter buffer = new MimeWriter(stream);
        this.Write(buffer, true);
        buffer.Flush(true);
    }
    public virtual void Save(Stream stream, MessageFormat format)
    {
        this.Save(stream, format, GetOptions());
    }
    public virtual void Save(Stream stream, MessageFormat format, LoadOptions options)
    {
        // GetDescriptor converts the public format value, and the call re-dispatches to the
        // matching three-argument overload.
        this.Save(stream, format.GetDescriptor(), options);
    }
    public virtual void Save(Stream stream, MailMessageSaveType format)
    {
        this.Save(stream, format, GetOptions());
    }
    public virtual void Save(Stream stream, MailMessageSaveType format, LoadOptions options)
    {
        // This fills in a missing date on this instance itself, not on a copy, before any format
        // is chosen, so an unset date is replaced by the current local time.
        if (Date == DateTime.MinValue)
            this.Date = DateTime.Now;
        if (format == MailMessageSaveType.GetEml())
            this.Save(stream);
        else if (format == MailMessageSaveType.GetMht())
            this.ApplyOptions(options).Save(stream);
        else if (format == MailMessageSaveType.GetMsg())
        {
            // Without an encoder the MSG is built straight from this message in ANSI form.
            if (encoder == null)
            {
                OutlookMessage.FromSourceWithFormat(this, AttachmentKind.Ansi).Save(stream);
                return;
            }
            // Output is buffered so that if encoder conversion throws partway, the partial bytes
            // are discarded and nothing reaches the caller's stream until one attempt has fully
            // succeeded.
            using (MemoryStream output = new MemoryStream())
            {
                try
                {
                    OutlookMessage buffer = encoder.ToMessage();
                    // A message flagged as Unicode goes through CloneAndApply before saving as
                    // ANSI; otherwise it is saved as is.
                    if (!buffer.HasUnicodeFlag())
                        buffer.Save(output);
                    else
                        buffer.CloneAndApply().Save(output);
                }
                catch (Exception)
                {
                    // Resetting the length drops whatever the failed attempt wrote before the
                    // fallback writes from offset zero.
                    output.SetLength(0);
                    OutlookMessage.FromSourceWithFormat(this, AttachmentKind.Ansi).Save(output);
                }
                // Only the finished buffer is copied to the target stream.
                output.WriteTo(stream);
            }
        }
        else if (format == MailMessageSaveType.GetMsgUnicode())
        {
            if (encoder == null)
            {
                OutlookMessage.FromSourceWithFormat(this, AttachmentKind.Unicode).Save(stream);
                return;
            }
            using (MemoryStream output = new MemoryStream())
            {
                try
                {
                    OutlookMessage buffer = encoder.ToMessage();
                    // This mirrors the ANSI branch: an encoder message without the Unicode flag is
                    // replaced by CloneDeep before saving.
                    if (buffer.HasUnicodeFlag())
                        buffer.Save(output);
                    else
                        buffer.CloneDeep().Save(output);
                }
                catch (Exception)
                {
                    output.SetLength(0);
                    OutlookMessage.FromSourceWithFormat(this, AttachmentKind.Unicode).Save(output);
                }
                output.WriteTo(stream);
            }
        }
        else if (format == MailMessageSaveType.GetEmlx())
            SaveEmlx(stream);
        else
            throw new UnsupportedFormatException("format can not be supported.");
    }
    /// <summary>
    /// Writes an EMLX layout: a 9-digit decimal byte count and a newline, then the MIME message.
    /// The stream must support seeking and Position, because the count is back-filled after the
    /// body is written.
    /// </summary>
    private void SaveEmlx(Stream stream)
    {
        long start = stream.Position;
        int b64len = 10;
        // This reserves 10 bytes for the header, 9 digits and '\n', and writes the body after
        // them.
        stream.Position += b64len;
        Save(stream);
        // The count covers only the body bytes. For example, a 1234-byte body gives "000001234".
        string b64 = string.Format("{0:D9}", (uint)(stream.Position - start - b64len));
        stream.Position = start;
        // Only the 9 digit bytes are written; the newline follows as a separate byte to fill the
        // reserved slot.
        stream.Write(System.Text.Encoding.ASCII.GetBytes(b64), 0, b64len - 1);
        stream.WriteByte((byte)'\n');
        // This returns the position to the end so later writes append after the body.
        stream.Seek(0, SeekOrigin.End);
    }
    public virtual void Save(string fileName, MailMessageSaveType format)
    {
        this.Save(fileName, format, GetOptions());
    }
    public virtual void Save(string fileName, MailMessageSaveType format, LoadOptions options)
    {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Create)) { this.Save((Stream)fileStream, format, options); }
    }
    /// <summary>
    /// 保存邮件到文件。
    /// </summary>
    /// <param name="fileName">需要保存的文件名</param>
    /// <param name="format">需要保存的格式，如EML,MSG</param>
    public virtual void Save(string fileName, MessageFormat format)
    {
        this.Save(fileName, format, GetOptions());
    }
    public virtual void Save(string fileName, MessageFormat format, LoadOptions options)
    {
        this.Save(fileName, format.GetDescriptor(), options);
    }
    public virtual void AddAlternateView(MimePart2 view)
    {
        if (view == null)
        {
            throw new ArgumentNullException("view");
        }
        // The view is appended as given, with only a null check.
        this.AlternateViews.Add(view);
    }
    public virtual void AddAttachment(AttachmentPart attachment)
    {
        if (attachment == null)
        {
            throw new ArgumentNullException("attachmentImpl");
        }
        // The part is converted with ToAttachment before it goes into the Attachments collection.
        Attachments.Add(attachment.ToAttachment());
    }
    internal void AddCalendar(CalendarItem calendar)
    {
        if (calendar == null)
        {
            throw new ArgumentNullException("calendarImpl");
        }
        // Reset runs before ToHtml so the calendar is in a fresh state before its HTML is
        // produced.
        calendar.Reset();
        // An existing HTML body is kept; the calendar's HTML is used only when the body is empty.
        if (this.HtmlBody.Length == 0)
        {
            HtmlBody = calendar.ToHtml();
        }
        ExtraHeaders.Add(calendar);
    }
    /// <summary>
    /// 使用给定数字证书对邮件进行数字签名
    /// </summary>
    /// <param name="certificate">数字签名的数字证书</param>
    public virtual MailMessage2 Sign(X509Certificate2 certificate)
    {
        return this.Sign(new TaldarenSigner(certificate));
    }
    /// <summary>
    /// The signature covers the full MIME bytes of this message at call time. The result is a new
    /// EmailMessage2 carrying the same Body3 and a single signed-data part in a fresh ExtraHeaders
    /// collection.
    /// </summary>
    public virtual MailMessage2 Sign(TaldarenSigner signer)
    {
        byte[] data = TaldarenHelper.Sign(ToMimeBytes(), signer);
        EmailMessage2 fixedMsg = new EmailMessage2();
        fixedMsg.SetBody(Body3);
        fixedMsg.ExtraHeaders = new DisposableCollection();
        MimePart2 buffer = new MimePart2(new MemoryStream(data), "application/pkcs7-mime; smime-type=signed-data;name=smime.p7m");
        fixedMsg.ExtraHeaders.Add(buffer);
        return fixedMsg;
    }
    public virtual void CheckSignature()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool found = false;
            // Alternate views are searched first, and the media type match ignores case and
            // accepts both the standard and x- prefixed types. Only the first match is used.
            foreach (MimePart2 buffer in this.AlternateViews)
            {
                if (!buffer.ContentType.MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) && !buffer.ContentType.MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                buffer.Save(stream);
                found = true;
                break;
            }
            // Attachments are searched only if no alternate view matched.
            if (!found)
            {
                foreach (Attachment attachment in Attachments)
                {
                    AttachmentPart buffer = attachment.GetAttachmentPart();
                    if (!(buffer.ContentType.MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) || buffer.ContentType.MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    buffer.Save(stream);
                    found = true;
                    break;
                }
            }
            if (!found)
                throw new InvalidOperationException("Mail messageImpl is not signed");
            // Verify receives the saved part bytes; its return value is not used here, so this
            // method reports failure only through exceptions.
            TaldarenHelper.Verify(stream.ToArray());
        }
    }
    public virtual MailMessage2 RemoveSignature()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool found = false;
            // Unlike CheckSignature, only alternate views are searched, and the media type must
            // match "application/pkcs7-mime" exactly.
            foreach (MimePart2 buffer in this.AlternateViews)
            {
                if (buffer.ContentType.MediaType == "application/pkcs7-mime")
                {
                    buffer.Save(stream);
                    found = true;
                    break;
                }
            }
            if (!found)
                throw new InvalidOperationException("Mail messageImpl is not signed");
            byte[] data;
            // The bytes returned by Verify are parsed as a MIME entity and dispatched into a new
            // message that shares Body3. This instance keeps its signed form.
            data = TaldarenHelper.Verify(stream.ToArray());
            MailMessage2 fixedMsg = new MailMessage2();
            fixedMsg.SetBody(Body3);
            using (MimeParser parser = new MimeParser(new System.IO.MemoryStream(data)))
            {
                MimeEntity buffer = parser.ParseMessage();
                fixedMsg.DispatchPart(buffer);
                return fixedMsg;
            }
        }
    }
    public virtual MailMessage2 Decrypt()
    {
        // Passes a null certificate, leaving it to TaldarenHelper.Decrypt to handle.
        return this.Decrypt((X509Certificate2)null);
    }
    public virtual MailMessage2 Decrypt(X509Certificate2 certificate)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool found = false;
            foreach (MimePart2 buffer in this.AlternateViews)
            {
                // This uses the same exact-case alternate-view lookup as RemoveSignature, and the
                // first matching part is decrypted.
                if (buffer.ContentType.MediaType == "application/pkcs7-mime")
                {
                    buffer.Save(stream);
                    found = true;
                    break;
                }
            }
            if (!found)
                throw new InvalidOperationException("Mail messageImpl is not signed");
            byte[] data;
            // The decrypted bytes are re-parsed as a MIME message in the same way RemoveSignature
            // does it.
            data = TaldarenHelper.Decrypt(stream.ToArray(), certificate);
            MailMessage2 fixedMsg = new MailMessage2();
            fixedMsg.SetBody(Body3);
            using (MimeParser parser = new MimeParser(new System.IO.MemoryStream(data)))
            {
                MimeEntity buffer = parser.ParseMessage();
                fixedMsg.DispatchPart(buffer);
                return fixedMsg;
            }
        }
    }
    public virtual MailMessage2 Encrypt(X509Certificate2 certificate)
    {
        if (certificate == null)
        {
            throw new ArgumentNullException("certificate");
        }
        // The whole MIME serialization is encrypted and wrapped as an enveloped-data part in a new
        // EmailMessage2; this instance stays unencrypted.
        byte[] data = ToMimeBytes();
        byte[] encryptedData = TaldarenHelper.Encrypt(data, certificate);
        EmailMessage2 fixedMsg = new EmailMessage2();
        fixedMsg.SetBody(Body3);
        fixedMsg.ExtraHeaders = new DisposableCollection();
        MimePart2 buffer = new MimePart2(new MemoryStream(encryptedData), "application/pkcs7-mime; smime-type=enveloped-data;name=smime.p7m");
        fixedMsg.ExtraHeaders.Add(buffer);
        return fixedMsg;
    }
    public virtual MailMessage2 Encrypt(X509Certificate2[] certificates)
    {
        // Both a null array and an empty array are rejected with ArgumentException.
        if (certificates == null || certificates.Length == 0)
        {
            throw new ArgumentException("certificates");
        }
        byte[] data = ToMimeBytes();
        byte[] encryptedData = TaldarenHelper.Encrypt(data, certificates);
        EmailMessage2 fixedMsg = new EmailMessage2();
        fixedMsg.SetBody(Body3);
        fixedMsg.ExtraHeaders = new DisposableCollection();
        MimePart2 buffer = new MimePart2(new MemoryStream(encryptedData), "application/pkcs7-mime; smime-type=enveloped-data;name=smime.p7m");
        fixedMsg.ExtraHeaders.Add(buffer);
        return fixedMsg;
    }
    public void Dispose()
    {
        // Delegates to the Dispose(bool) overload with true.
        this.Dispose(true);
    }
    public IEnumerator GetEnumerator()
    {
        // Both the non-generic and the generic enumerator return a MailMessageEnumerator over this
        // instance.
        return new MailMessageEnumerator(this);
    }
    IEnumerator<MailMessage2> IEnumerable<MailMessage2>.GetEnumerator()
    {
        return new MailMessageEnumerator(this);
    }
}
