/*
 * Reads mail messages from files or streams as MIME (EML, MHT, EMLX) or as Outlook/TNEF data,
 * checks S/MIME signatures, and serializes, reloads and copies a MailMessage2. The file-based
 * entry points validate the name, open the file and hand the stream to the matching stream method.
 * The stream methods either build a MimeEntity with MimeParser and wrap it in a MailMessage2, or
 * read an OutlookMessage and convert it through the converter that MessageClassRegistry finds for
 * its message class. LoadStreamWithFlags changes the shared FeatureFlags.Enabled setting for the
 * time of one parse. The IAttachmentHolder members pass through to the recipient and sender
 * properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2>
{
    #region IAttachmentHolder 成员

    ICollection IAttachmentHolder.Cc
    {
        get { return this.Cc; }
    }

    ICollection IAttachmentHolder.To
    {
        get { return this.To; }
    }

    ICollection IAttachmentHolder.Bcc
    {
        get { return this.Bcc; }
    }

    IMailRecipient IAttachmentHolder.From
    {
        get { return this.From; }
        // Only a MailAddress is accepted, so a null value also fails the type test and throws
        // ArgumentException instead of clearing the sender.
        set
        {
            if (!(value is MailAddress))
            {
                throw new ArgumentException("Unexcepted type of value");
            }
            this.From = value as MailAddress;
        }
    }

    #endregion

    /// <summary>
    /// Despite its name, this property returns the whole Body3 EmailMessage.
    /// </summary>
    internal EmailMessage GetHeaders
    {
        get { return this.Body3; }
    }

    #region 方法。
    /// <summary>
    /// Reads the named file and picks the format the same way Load does; the file stream is closed
    /// once loading returns.
    /// </summary>
    public static MailMessage2 GetSender(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException("fileName", "File name can not be empty.");
        }

        using (FileStream fstream = File.OpenRead(fileName))
        {
            return MailMessage2.Load(fstream);
        }
    }

    public static MailMessage2 Load(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // The TNEF test on the stream decides the format: a match is parsed as Msg, anything else
        // as Eml. Mht and Emlx are never chosen here.
        return ParseStream(stream, OutlookMessage.IsTnefStream(stream) ? MessageFormat.Msg : MessageFormat.Eml);
    }

    public static MailMessage2 LoadFileWithFlags(string fileName, AccessOptions options)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException("fileName can not be empty.");
        }

        using (FileStream fstream = File.OpenRead(fileName))
        {
            return LoadStreamWithFlags(fstream, options);
        }
    }

    public static MailMessage2 LoadStreamWithFlags(Stream stream, AccessOptions options)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Each flag is tested with a full mask comparison, so the two options can be combined in
        // one value.
        bool preserveEmbedded = false;
        if ((options & AccessOptions.DisableFeatures) == AccessOptions.DisableFeatures)
        {
            FeatureFlags.Enabled = false;
        }
        if ((options & AccessOptions.PreserveEmbedded) == AccessOptions.PreserveEmbedded)
        {
            preserveEmbedded = true;
        }

        MailMessage2 message;
        try
        {
            MimeParser parser = new MimeParser(stream);
            MimeEntity entity = parser.ParseMessage();
            // Unlike ParseStream, this passes the PreserveEmbedded setting through to the
            // constructor.
            message = new MailMessage2(entity, preserveEmbedded, true);
        }
        finally
        {
            // The flag is reset here regardless of what the caller asked for, also when parsing
            // throws, so later loads run with features enabled.
            if (!FeatureFlags.Enabled)
            {
                FeatureFlags.Enabled = true;
            }
        }
        return message;
    }

    public static MailMessage2 ParseStream(Stream stream, MessageFormat format)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Any format outside these four is rejected before the stream is read.
        if (format != MessageFormat.Eml && format != MessageFormat.Mht
            && format != MessageFormat.Emlx && format != MessageFormat.Msg)
        {
            throw new MailFormatException("Format is not supported");
        }

        if (format == MessageFormat.Msg)
        {
            OutlookMessage outlookMessage;
            using (MsgReader reader = new MsgReader(stream))
            {
                outlookMessage = reader.ReadProperties();
                // The code page is applied while the reader is still open, before the using block
                // disposes it.
                ApplyCodePage(outlookMessage);
            }
            // The message class of the Outlook data picks the converter that builds the
            // MailMessage2.
            return MessageClassRegistry.GetInstance().Find(outlookMessage.GetMessageClass()).Convert(outlookMessage);
        }

        if (format == MessageFormat.Emlx)
        {
            // EMLX data begins with a byte count on its own line. Bytes are gathered up to the
            // first LF (10) or the end of the stream, and the MIME data follows from the next
            // byte.
            int value = -1;
            List<byte> lengthBytes = new List<byte>();
            while ((value = stream.ReadByte()) != -1 && value != 10)
            {
                lengthBytes.Add((byte)value);
            }

            int length = 0;
            // The line is read as ASCII decimal: "1234" gives 1234. A line that is empty, not a
            // number or "0" leaves length at 0 and is rejected.
            int.TryParse(Encoding.ASCII.GetString(lengthBytes.ToArray()), out length);
            if (length == 0)
            {
                throw new InvalidDataException("Invalid stream");
            }

            MimeParser emlxParser = new MimeParser(stream);
            MimeEntity emlxEntity = emlxParser.ParseMessage();
            return new MailMessage2(emlxEntity, true);
        }

        MimeParser parser = new MimeParser(stream);
        MimeEntity entity = parser.ParseMessage();
        MailMessage2 message = new MailMessage2(entity, true);
        if (format == MessageFormat.Mht)
        {
            // For MHT, the linked resources are embedded into the message, which is passed by ref
            // so the call can replace it.
            EmbedLinkedResources(ref message);
        }
        return message;
    }

    public static MailMessage2 ParseFile(string fileName, MessageFormat format)
    {
        // Only null is checked here; an empty name is left to File.OpenRead.
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }

        using (FileStream fstream = File.OpenRead(fileName))
        {
            return ParseStream(fstream, format);
        }
    }

    public static MailMessage2 LoadReadableStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // TNEF data is read straight from the stream with no format detection, so the stream must
        // be readable.
        if (!stream.CanRead)
        {
            throw new NotSupportedException("stream can not read.");
        }

        TnefDocument document = new TnefDocument(stream);
        OutlookMessage outlookMessage = document.ToMessage();
        return MessageClassRegistry.GetInstance().Find(outlookMessage.GetMessageClass()).Convert(outlookMessage);
    }

    public static MailMessage2 LoadReadableFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.");
        }

        using (FileStream fstream = File.OpenRead(fileName))
        {
            return LoadReadableStream(fstream);
        }
    }

    /// <summary>
    /// Despite its name, this opens the file and returns the result of VerifySignature.
    /// </summary>
    public static bool GetRecipientItems(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.", "fileName");
        }
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("The file doesn't exist.", fileName);
        }

        using (FileStream fstream = File.OpenRead(fileName))
        {
            return VerifySignature(fstream);
        }
    }

    /// <summary>
    /// Only the top-level headers are read first, to learn how the message is signed. A
    /// CryptographicException gives false; any other error is thrown, including for unsigned or
    /// unsupported messages.
    /// </summary>
    public static bool VerifySignature(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        MimeParser parser = new MimeParser(stream);
        OutlookHeaderCollection headers = parser.ReadHeaders();
        ContentType contentType = headers.GetHeader(AttributeKeys.GetKey(SearchScope.ContentType)) as ContentType;
        if (contentType == null || string.IsNullOrEmpty(contentType.MediaType))
        {
            throw new InvalidOperationException("Mail message not signed.");
        }

        bool verified;
        // Media types are compared in lower case, so the header's case does not matter.
        switch (contentType.MediaType.ToLower())
        {
            case "application/x-pkcs7-mime":
            case "application/pkcs7-mime":
                // Opaque signed data needs the whole message, so the stream is rewound and loaded
                // again; this branch therefore needs a seekable stream.
                stream.Seek(0L, SeekOrigin.Begin);
                MailMessage2 message = Load(stream);
                try
                {
                    message.CheckSignature();
                    verified = true;
                }
                catch (CryptographicException)
                {
                    verified = false;
                }
                finally
                {
                    // The loaded message is disposed whether the check passes or fails.
                    message.Dispose();
                }
                break;
            case "multipart/signed":
                if (parser.Source.IsEndOfStream())
                {
                    throw new InvalidOperationException("No data.");
                }

                // A multipart/signed message must name its signature protocol; only the two PKCS#7
                // signature types can be checked.
                string protocol = contentType.Parameters["protocol"];
                if (string.IsNullOrEmpty(protocol))
                {
                    throw new InvalidOperationException("No Signature type.");
                }
                switch (protocol.ToLower())
                {
                    case "application/pkcs7-signature":
                    case "application/x-pkcs7-signature":
                        break;
                    default:
                        throw new NotSupportedException(string.Format("Signature type \"{0}\" can not be supported.", protocol));
                }

                byte[] boundary = Encoding.ASCII.GetBytes(contentType.Boundary);
                // The first read skips the preamble up to the first boundary.
                parser.Source.ReadToBoundary(boundary);
                // The second read returns the bytes between the first and second boundary, which
                // are exactly the signed content. They are passed to the TALDAREN check unchanged
                // because any re-encoding would alter the signed bytes.
                byte[] content = ((MemoryStream)parser.Source.ReadToBoundary(boundary)).ToArray();
                // The part after the signed content is parsed as the signature, and its body must
                // be a MemoryStream or the cast throws.
                MimePart signaturePart = (MimePart)parser.ParseEntity(boundary);
                byte[] signature = ((MemoryStream)signaturePart.BodyStream).ToArray();
                try
                {
                    ContentInfo contentInfo = new ContentInfo(content);
                    // The content is given to the constructor along with true, and Decode then
                    // reads the signature bytes against it.
                    SignedTaldaren signedTaldaren = new SignedTaldaren(contentInfo, true);
                    signedTaldaren.Decode(signature);
                    signedTaldaren.CheckSignature(true);
                    verified = true;
                }
                catch (CryptographicException)
                {
                    verified = false;
                }
                break;
            default:
                throw new InvalidOperationException("No signed.");
        }
        return verified;
    }

    public static MailAddressList ReadSignedFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.", "fileName");
        }
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("The file doesn't exist.", fileName);
        }

        using (FileStream fstream = File.OpenRead(fileName))
        {
            return ReadSignedStream(fstream);
        }
    }

    public static MailAddressList ReadSignedStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        MessageParser2 parser = new MessageParser2(stream);
        return parser.ParseMessage();
    }

    /// <summary>
    /// 序列化方法。
    /// </summary>
    /// <param name="info">保存着序列化对象数据的SerializationInfo。</param>
    /// <param name="context">关于此序列化流的StreamingContext。</param>
    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The message is written out in full with Save, and the resulting bytes are stored under
        // the single key "data".
        using (MemoryStream stream = new MemoryStream())
        {
            this.Save(stream);

            info.AddValue("data", stream.ToArray(), typeof(byte[]));
        }
    }

    public virtual void ReadFrom(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Defaults are reset before parsing, so nothing from the earlier state remains, and a new
        // EmailMessage replaces Body3 before the headers are loaded from the parsed entity.
        this.InitializeDefaults();
        MimeParser parser = new MimeParser(stream);
        MimeEntity entity = parser.ParseMessage();
        this.Body3 = new EmailMessage();
        this.LoadHeaders(entity);
    }

    /// <summary>
    /// 得到当前邮件的拷贝。
    /// </summary>
    /// <returns>邮件的拷贝。</returns>
    public virtual MailMessage2 Clone()
    {
        // The strings are copied with string.Copy, and the extra headers, inline parts and
        // attachments are copied one by one through their own Clone methods. Other values are
        // assigned as they are, including Tag and the disposed flag.
        MailMessage2 copy = new MailMessage2();
        copy.SetBody(this.Body3);
        if (this.Preamble != null)
        {
            copy.Preamble = string.Copy(this.Preamble);
        }
        if (this.Body2 != null)
        {
            copy.Body2 = string.Copy(this.Body2);
        }
        if (this.HtmlBody2 != null)
        {
            copy.HtmlBody2 = string.Copy(this.HtmlBody2);
        }
        copy.IsBodyParsed = this.IsBodyParsed;
        copy.BodyEncoding = this.BodyEncoding;
        copy.NotifyOptions = this.NotifyOptions;
        copy.disposed = this.disposed;
        copy.Tag = this.Tag;

        // Clone adds to the copy's collections and does not clear them, so the new copy holds only
        // the cloned entries when these start out empty.
        if (this.ExtraHeaders.Count > 0)
        {
            for (int i = 0; i < this.ExtraHeaders.Count; i++)
            {
                copy.ExtraHeaders.Add(this.ExtraHeaders[i].Clone());
            }
        }
        if (this.InlineParts.Count > 0)
        {
            for (int i = 0; i < this.InlineParts.Count; i++)
            {
                copy.InlineParts.Add(this.InlineParts[i].Clone());
            }
        }
        if (this.Attachments2.Count > 0)
        {
            for (int i = 0; i < this.Attachments2.Count; i++)
            {
                copy.Attachments2.Add(this.Attachments2[i].Clone());
            }
        }
        return copy;
    }
    #endregion
}
