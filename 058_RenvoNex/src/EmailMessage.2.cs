/*
 * Writes an email message to files and streams in several formats and wraps or unwraps it in
 * PKCS#7 parts. The plain MIME path goes through WriteToStream, which writes the envelope through
 * a LineWrappingWriter. The MHTML and emlx paths build on that same method. The format-specific
 * Save overloads compare a MailMessage descriptor against factory values and dispatch on the
 * match. The Outlook MSG paths first try the attached mapiProvider and, on any exception, fall
 * back to building the file from this message. The S/MIME methods serialize with ToBytes, pass the
 * bytes to TaldarenUtility, and return a new message whose only view is the resulting pkcs7-mime
 * part; the reverse methods read such a part and parse the output into a fresh EmailMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using RenvoNex.Implementation.Common;
using RenvoNex.Implementation.Messages;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{
    /// <summary>
    /// Creates or truncates the file (FileMode.Create) and goes through SaveToStream, so the
    /// PreserveTnefAttachments flag is honoured; a null or empty name throws ArgumentException
    /// before any file is touched.
    /// </summary>
    public virtual void SaveToFile(string fileName, FileCompatibilityMode fileCompatibilityMode)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("fileName");
        }
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            SaveToStream(stream, fileCompatibilityMode);
        }
    }

    /// <summary>
    /// Rebuilds the TNEF attachment on this instance itself when a MAPI provider is attached, and
    /// does nothing once disposed; unlike SaveToStream, the change stays on this message.
    /// </summary>
    public void Finish()
    {
        if (isDisposed)
            return;
        if (mapiProvider != null)
            BuildTnefAttachment();
    }

    public virtual void SaveToStream(Stream stream, FileCompatibilityMode fileCompatibilityMode)
    {
        // The flag is tested with a bitwise AND, so it still applies when combined with other mode
        // flags.
        if ((fileCompatibilityMode & FileCompatibilityMode.PreserveTnefAttachments) == FileCompatibilityMode.PreserveTnefAttachments)
        {
            if (!this.isDisposed && this.mapiProvider != null)
            {
                // The TNEF attachment is built on a copy so this message is left unchanged by
                // saving; the provider is assigned to the copy explicitly before
                // BuildTnefAttachment runs.
                EmailMessage obj = CreateCopy();
                obj.mapiProvider = mapiProvider;
                obj.BuildTnefAttachment();
                obj.WriteToStream(stream);
                return;
            }

        }

        // Reached without the flag, after disposal, or with no provider; the message is written as
        // it stands.
        WriteToStream(stream);
    }

    /// <summary>
    /// Unlike the overload taking a FileCompatibilityMode, this writes straight through
    /// WriteToStream with no TNEF handling.
    /// </summary>
    public virtual void SaveToFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("fileName");
        }
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            WriteToStream(stream);
        }
    }

    public virtual void WriteToStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        LineWrappingWriter writer = new LineWrappingWriter(stream);

        SaveEnvelopeNow(writer, true);

        // Called only after the whole envelope has been written, so the writer's final step sees
        // the complete message.
        writer.OnFlushed(true);
    }


    public virtual void SaveToStream(Stream stream, MessageFormat parameters)
    {
        Save(stream, parameters, GetOutParameters());
    }

    public virtual void Save(Stream stream, MessageFormat parameters, MailMessageOutParameters outParameters)
    {
        Save(stream, parameters.ToMessage(), outParameters);
    }

    public virtual void Save(Stream stream, MailMessage head)
    {
        Save(stream, head, GetOutParameters());
    }

    public virtual void Save(Stream stream, MailMessage head, MailMessageOutParameters outParameters)
    {
        // A message whose date is DateTime.MinValue is stamped with the local current time before
        // any format is written; this changes the instance, not just the output.
        if (GetDate() == DateTime.MinValue)
        {
            SetDate(DateTime.Now);
        }

        // Descriptors are matched with == against the MailMessage factory results; a descriptor
        // matching none of them reaches the UnsupportedFormatException at the end.
        if (head == MailMessage.Mime())
        {
            WriteToStream(stream);
            return;
        }

        if (head == MailMessage.Mhtml())
        {
            // MHTML is produced as a separate message and then written with its own WriteToStream.
            BuildMhtMessage(outParameters).WriteToStream(stream);
            return;
        }

        if (head == MailMessage.MsgAscii())
        {
            // Without a MAPI provider, the MSG is built from this message's own content.
            if (this.mapiProvider == null)
            {
                OutlookMessage.FromMessageImplFormat(this, OutlookMessageFormat.ASCII).Save(stream);
                return;
            }
            // Output is staged in memory so that a failed conversion leaves nothing half-written
            // in the caller's stream.
            using (MemoryStream buffer = new MemoryStream())
            {
                try
                {
                    OutlookMessage message = mapiProvider.ToMailMessage();
                    // When the provider's message carries the attachment flag, it is converted to
                    // ASCII before saving; otherwise it is saved as produced.
                    if (message.HasAttachmentFlag())
                        message.ConvertToAscii().Save(buffer);
                    else
                        message.Save(buffer);
                }
                catch (Exception)
                {
                    // Any exception discards the partial buffer and falls back to the same build
                    // used when there is no provider.
                    buffer.SetLength(0);
                    OutlookMessage.FromMessageImplFormat(this, OutlookMessageFormat.ASCII).Save(buffer);
                }
                buffer.WriteTo(stream);
            }
            return;
        }

        if (head == MailMessage.MsgUnicode())
        {
            if (this.mapiProvider == null)
            {
                OutlookMessage.FromMessageImplFormat(this, OutlookMessageFormat.Unicode).Save(stream);
                return;
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                try
                {
                    OutlookMessage message = mapiProvider.ToMailMessage();
                    // This is the reverse of the ASCII branch: a flagged message is saved as is,
                    // and an unflagged one is converted to Unicode.
                    if (message.HasAttachmentFlag())
                        message.Save(buffer);
                    else
                        message.ConvertToUnicode().Save(buffer);
                }
                catch (Exception)
                {
                    buffer.SetLength(0);
                    OutlookMessage.FromMessageImplFormat(this, OutlookMessageFormat.Unicode).Save(buffer);
                }
                buffer.WriteTo(stream);
            }
            return;
        }

        if (head == MailMessage.Emlx())
        {
            WriteWithLength(stream);
            return;
        }

        throw new UnsupportedFormatException("format can not be supported.");
    }


    /// <summary>
    /// Writes the emlx layout: it reserves 10 bytes, writes the message, then goes back to fill in
    /// a 9-digit zero-padded byte count followed by a newline. The stream must be seekable. For
    /// example, a 1234-byte message written from position 0 leaves the position at 1244, and 1244 -
    /// 0 - 10 gives "000001234\n".
    /// </summary>
    private void WriteWithLength(Stream stream)
    {
        long oldPosition = stream.Position;

        int diff = 10;
        stream.Position += diff;

        WriteToStream(stream);
        string str = String.Format("{0:D9}", (uint)(stream.Position - oldPosition - diff));

        stream.Position = oldPosition;
        // Writes diff - 1 = 9 digit bytes; the tenth reserved byte is the newline written next.
        stream.Write(System.Text.Encoding.ASCII.GetBytes(str), 0, diff - 1);
        stream.WriteByte((byte)'\n');
        // Leaves the position at the end of the stream, after the message body.
        stream.Seek(0, SeekOrigin.End);
    }

    public virtual void Save(string fileName, MailMessage head)
    {
        Save(fileName, head, GetOutParameters());
    }

    /// <summary>
    /// FileMode.Create overwrites any existing file at that path.
    /// </summary>
    public virtual void Save(string fileName, MailMessage member, MailMessageOutParameters outParameters)
    {
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            Save(stream, member, outParameters);
        }
    }

    public virtual void SaveToFile(string filename, MessageFormat parameters)
    {
        Save(filename, parameters, GetOutParameters());
    }

    public virtual void Save(string fileName, MessageFormat parameters, MailMessageOutParameters outParameters)
    {
        Save(fileName, parameters.ToMessage(), outParameters);
    }

    public virtual void AddView(MimePart3 view)
    {
        if (view == null)
        {
            throw new ArgumentNullException("view");
        }
        // A null view is rejected before anything is added to the collection.
        this.GetAlternateViews().Add(view);
    }

    public virtual void AddAttachment(MimePart attachmentImpl)
    {
        if (attachmentImpl == null)
        {
            throw new ArgumentNullException("attachmentImpl");
        }
        // What gets stored is the attachment produced by CreateAttachment, not the MimePart
        // itself.
        GetAttachments().Add(attachmentImpl.CreateAttachment());
    }

    internal void AddCalendar(CalendarItem calendarImpl)
    {
        if (calendarImpl == null)
        {
            throw new ArgumentNullException("calendarImpl");
        }
        // The calendar is flushed before its text is read. Its text becomes the HTML body only
        // when that body is empty, so an existing body is kept; the calendar itself is then added
        // to Recipients.
        calendarImpl.Flush();
        if (GetHtmlBody().Length == 0)
        {
            SetHtmlBody(calendarImpl.GetCalendarText());
        }
        Recipients.Add(calendarImpl);
    }

    public virtual EmailMessage Sign2(X509Certificate2 certificate)
    {
        return Sign(new TaldarenSigner(certificate));
    }

    public virtual EmailMessage Sign(TaldarenSigner signer)
    {
        // Signs the whole serialized message. The result becomes the only view of a new wrapper
        // that takes this message's envelope through AssignEnvelope, and this message is left as
        // it is.
        byte[] messageType = TaldarenUtility.Sign(ToBytes(), signer);

        MailMessageWrapper ret = new MailMessageWrapper();
        ret.AssignEnvelope(Envelope);

        ret.Recipients = new AlternateViewCollection();
        MimePart3 sview = new MimePart3(new MemoryStream(messageType), "application/pkcs7-mime; smime-type=signed-data;name=smime.p7m");
        ret.Recipients.Add(sview);
        return ret;
    }

    /// <summary>
    /// Looks first in the views and then in the attachments for the first part whose media type is
    /// pkcs7-mime or x-pkcs7-mime, compared case-insensitively. It copies that part's data into a
    /// buffer and passes it to VerifySignature. It throws if no such part exists, and the verified
    /// content is not kept.
    /// </summary>
    public virtual void ExtractContent()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool setData = false;
            foreach (MimePart3 view in this.GetAlternateViews())
            {
                if (view.ContentType().MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) ||
                    view.ContentType().MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                {
                    view.SetData(stream);
                    setData = true;
                    break;
                }
            }
            if (!setData)
            {
                foreach (RenvoNex.Attachment attachment in this.GetAttachments())
                {
                    MimePart part = attachment.GetMimePart();
                    if (part.ContentType().MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase) ||
                        part.ContentType().MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                    {
                        part.SetData(stream);
                        setData = true;
                        break;
                    }
                }
            }
            if (!setData)
            {
                throw new InvalidOperationException("Mail messageImpl is not signed");
            }
            TaldarenUtility.VerifySignature(stream.ToArray());
        }
    }

    /// <summary>
    /// Unlike ExtractContent, this checks only the views, and only for the exact
    /// "application/pkcs7-mime" string with case-sensitive ordinal comparison. The verified bytes
    /// are parsed as one MIME entity into a new message that carries this envelope.
    /// </summary>
    public virtual EmailMessage Decode()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool setData = false;
            foreach (MimePart3 view in this.GetAlternateViews())
            {
                if (view.ContentType().MediaType == "application/pkcs7-mime")
                {
                    view.SetData(stream);
                    setData = true;
                    break;
                }
            }
            if (!setData)
            {
                throw new InvalidOperationException("Mail messageImpl is not signed");
            }
            byte[] retData = TaldarenUtility.VerifySignature(stream.ToArray());
            EmailMessage ret = new EmailMessage();
            ret.AssignEnvelope(Envelope);
            using (MimeReader reader = new MimeReader(new MemoryStream(retData)))
            {
                TaldarenContent pData = reader.ParseEntity();
                ret.ProcessPart(pData);
            }
            return ret;
        }
    }

    /// <summary>
    /// Passes a null certificate to Decrypt through Sign3; how null is handled is decided inside
    /// TaldarenUtility.
    /// </summary>
    public virtual EmailMessage SignDefault()
    {
        return Sign3(null);
    }

    public virtual EmailMessage Sign3(X509Certificate2 certificate)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            bool setData = false;
            foreach (MimePart3 view in this.GetAlternateViews())
            {
                if (view.ContentType().MediaType == "application/pkcs7-mime")
                {
                    view.SetData(stream);
                    setData = true;
                    break;
                }
            }
            if (!setData)
            {
                throw new InvalidOperationException("Mail messageImpl is not signed");
            }
            // Decrypts the first matching view's data and parses the result like Decode does.
            byte[] retData = TaldarenUtility.Decrypt(stream.ToArray(), certificate);

            EmailMessage ret = new EmailMessage();
            ret.AssignEnvelope(Envelope);

            using (MimeReader reader = new MimeReader(new MemoryStream(retData)))
            {
                TaldarenContent data = reader.ParseEntity();
                ret.ProcessPart(data);
            }
            return ret;
        }
    }

    /// <summary>
    /// Encrypts the serialized message for one certificate; the output part is labelled
    /// enveloped-data.
    /// </summary>
    public virtual EmailMessage Sign(X509Certificate2 certificate)
    {
        if (certificate == null)
        {
            throw new ArgumentNullException("certificate");
        }
        // The message is serialized once and encrypted for the single certificate.
        byte[] headerBytes = this.ToBytes();
        byte[] retData = TaldarenUtility.Encrypt(headerBytes, certificate);

        MailMessageWrapper ret = new MailMessageWrapper();
        ret.AssignEnvelope(Envelope);
        ret.Recipients = new AlternateViewCollection();
        MimePart3 sview = new MimePart3(new MemoryStream(retData), "application/pkcs7-mime; smime-type=enveloped-data;name=smime.p7m");
        ret.Recipients.Add(sview);
        return ret;
    }

    public virtual EmailMessage Sign(X509Certificate2[] certificates)
    {
        // A null or empty array is rejected before any serialization work is done.
        if (certificates == null || certificates.Length == 0)
        {
            throw new ArgumentException("certificates");
        }
        byte[] headerBytes = this.ToBytes();
        byte[] retData = TaldarenUtility.EncryptForRecipients(headerBytes, certificates);

        MailMessageWrapper ret = new MailMessageWrapper();
        ret.AssignEnvelope(Envelope);
        ret.Recipients = new AlternateViewCollection();
        MimePart3 sview = new MimePart3(new MemoryStream(retData), "application/pkcs7-mime; smime-type=enveloped-data;name=smime.p7m");
        ret.Recipients.Add(sview);
        return ret;
    }

    public void Dispose()
    {
        // Delegates to Dispose(bool) with true; this method itself makes no GC.SuppressFinalize
        // call.
        this.Dispose(true);
    }

    public IEnumerator GetEnumerator()
    {
        // Enumeration is delegated to a SelfEnumerator constructed over this instance.
        return new SelfEnumerator(this);
    }
}
