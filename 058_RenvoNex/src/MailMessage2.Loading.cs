/*
 * Loads MailMessage2 instances from files or streams and checks S/MIME signatures without building
 * a full message in the multipart case. Each file-name method opens a read-only FileStream, hands
 * it to the matching stream method and closes it when that method returns. The stream methods
 * choose the parser. MIME text goes through MimeReader into a MimeEntity, the GetEml format is
 * read by MsgReader, and TNEF data goes through TnefMessage; the last two are turned into a
 * message by the handler that MessageClassRegistry registers for the message class.
 * LoadFromStreamWithOptions also changes the shared Bootstrap.IsReady flag. The file also
 * serializes the message, reloads an existing instance and clones one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;
using RenvoNex;
using RenvoNex.Outlook;

partial class MailMessage2 : IDisposable, IMailMessage, IMailbocydaRel, ISerializable, IEnumerable<MailMessage2>
{
    /// <summary>
    /// These IMailbocydaRel members map the mailbox-style names onto message parts: items are
    /// attachments, notes are Bcc, contacts are Cc, tasks are To, and the session is From.
    /// </summary>
    ICollection IMailbocydaRel.GetItems()
    {
        return Attachments();
    }

    ICollection IMailbocydaRel.GetAppointments()
    {
        return BccAddresses();
    }

    ICollection IMailbocydaRel.GetContacts()
    {
        return CcAddresses();
    }

    ICollection IMailbocydaRel.GetTasks()
    {
        return ToAddresses();
    }

    IMailAddress IMailbocydaRel.GetSession()
    {
        return From();
    }

    void IMailbocydaRel.SetSession(IMailAddress value)
    {
        // Only a MailAddress is accepted, and a null value fails the type test too, so any other
        // IMailAddress implementation or null throws ArgumentException.
        if (!(value is MailAddress))
        {
            throw new ArgumentException("Unexcepted type of value");
        }
        From(value as MailAddress);
    }

    internal MessageHeaders GetHeaders()
    {
        return Headers;
    }

    public static MailMessage2 LoadFromFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            // An empty name also produces ArgumentNullException here, not ArgumentException.
            throw new ArgumentNullException("fileName", "File name can not be empty.");
        }
        using (FileStream stream = File.OpenRead(fileName))
        {
            return DetectAndLoad(stream);
        }
    }

    public static MailMessage2 DetectAndLoad(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // If IsTnefStream reports true, the stream goes to the GetEml branch and MsgReader reads
        // it. Otherwise it is parsed as MIME under GetMht, which skips the Emlx resource embedding
        // and the length prefix.
        return LoadFromStreamWithFormat(stream, OutlookMessage2.IsTnefStream(stream) ? MessageFormat.GetEml() : MessageFormat.GetMht());
    }

    public static MailMessage2 LoadFromFileWithOptions(string fileName, NotifyFlags options)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException("fileName can not be empty.");
        }
        using (FileStream stream = File.OpenRead(fileName))
        {
            return LoadFromStreamWithOptions(stream, options);
        }
    }

    public static MailMessage2 LoadFromStreamWithOptions(Stream stream, NotifyFlags options)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        bool preserveEmbedded = false;
        // Reinitialize clears Bootstrap.IsReady before parsing. The flag is set back to true
        // after the message is built, also when parsing or building throws.
        if ((options & NotifyFlags.Reinitialize) == NotifyFlags.Reinitialize)
        {
            Bootstrap.IsReady = false;
        }
        if ((options & NotifyFlags.PreserveEmbedded) == NotifyFlags.PreserveEmbedded)
        {
            preserveEmbedded = true;
        }
        MailMessage2 message;
        try
        {
            // Parsing and construction are both inside the try, so a parse failure still reaches
            // the finally block below.
            MimeReader reader = new MimeReader(stream);
            MimeEntity entity = reader.ReadEntity();
            message = new MailMessage2(entity, preserveEmbedded, true);
        }
        finally
        {
            if (!Bootstrap.IsReady)
            {
                Bootstrap.IsReady = true;
            }
        }
        return message;
    }

    public static MailMessage2 LoadFromStreamWithFormat(Stream stream, MessageFormat format)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Only these four formats are accepted; any other MessageFormat value is rejected before
        // the stream is read.
        if (format != MessageFormat.GetMht() && format != MessageFormat.GetEmlx() && format != MessageFormat.GetEmpty() && format != MessageFormat.GetEml())
        {
            throw new MimeFormatException("Format is not supported");
        }
        if (format == MessageFormat.GetEml())
        {
            OutlookMessage2 outlookMessage;
            using (MsgReader msgReader = new MsgReader(stream))
            {
                outlookMessage = msgReader.ReadProperties();
                // The code page is applied while the MsgReader is still open, before the using
                // block disposes it. Only the finished OutlookMessage2 is handed to the registry
                // after that.
                ApplyCodePage(outlookMessage);
            }
            return MessageClassRegistry.GetInstance().FindHandler(outlookMessage.GetMessageClass()).Convert(outlookMessage);
        }
        if (format == MessageFormat.GetEmpty())
        {
            // GetEmpty streams start with a decimal length in ASCII, ended by a line feed (byte
            // 10). For example, the bytes "512\n" give 512, and MIME parsing then starts at the
            // byte after the newline.
            int value;
            List<byte> lengthBytes = new List<byte>();
            while ((value = stream.ReadByte()) != -1 && value != 10)
            {
                lengthBytes.Add((byte)value);
            }
            int length = 0;
            // A prefix that does not parse leaves length at 0, the same as an explicit 0, so both
            // throw InvalidDataException. If the stream ends before any newline, every byte read
            // so far is treated as the prefix.
            int.TryParse(Encoding.ASCII.GetString(lengthBytes.ToArray()), out length);
            if (length == 0)
            {
                throw new InvalidDataException("Invalid stream");
            }
            MimeReader lengthReader = new MimeReader(stream);
            MimeEntity lengthEntity = lengthReader.ReadEntity();
            return new MailMessage2(lengthEntity, true);
        }
        MimeReader reader = new MimeReader(stream);
        MimeEntity entity = reader.ReadEntity();
        MailMessage2 message = new MailMessage2(entity, true);
        if (format == MessageFormat.GetEmlx())
        {
            // The message is passed by ref, so EmbedLinkedResources may replace the instance that
            // is returned.
            EmbedLinkedResources(ref message);
        }
        return message;
    }

    public static MailMessage2 LoadFromFileWithFormat(string fileName, MessageFormat format)
    {
        // Only null is checked here. An empty name reaches File.OpenRead, which throws its own
        // ArgumentException.
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        using (FileStream stream = File.OpenRead(fileName))
        {
            return LoadFromStreamWithFormat(stream, format);
        }
    }

    public static MailMessage2 LoadFromReadableStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // A non-readable stream is rejected before TnefMessage touches it.
        if (!stream.CanRead)
        {
            throw new NotSupportedException("stream can not read.");
        }
        TnefMessage tnefMessage = new TnefMessage(stream);
        OutlookMessage2 outlookMessage = tnefMessage.ToMailItem();
        return MessageClassRegistry.GetInstance().FindHandler(outlookMessage.GetMessageClass()).Convert(outlookMessage);
    }

    public static MailMessage2 LoadFromFileReadable(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.");
        }
        using (FileStream stream = File.OpenRead(fileName))
        {
            return LoadFromReadableStream(stream);
        }
    }

    public static bool IsSignedFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.", "fileName");
        }
        // The existence check makes a missing file raise FileNotFoundException with the file name,
        // not an error from OpenRead.
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("The file doesn't exist.", fileName);
        }
        using (FileStream stream = File.OpenRead(fileName))
        {
            return VerifySignature(stream);
        }
    }

    public static bool VerifySignature(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        MimeReader reader = new MimeReader(stream);
        // Only the top-level headers are read first. The media type decides between reloading the
        // whole message and checking a detached signature from the same reader.
        OutlookHeaderCollection headers = reader.ReadHeaders();
        ContentType contentType = headers.GetFirstValue(HeaderNames.GetName(ErrorCode4.ContentType)) as ContentType;
        // Content that is not signed raises InvalidOperationException instead of returning false.
        // False is returned only when a cryptographic check fails.
        if (contentType == null || string.IsNullOrEmpty(contentType.MediaType))
        {
            throw new InvalidOperationException("Mail message not signed.");
        }
        string mediaType = contentType.MediaType.ToLower();
        if (mediaType == "application/x-pkcs7-mime" || mediaType == "application/pkcs7-mime")
        {
            // The opaque pkcs7-mime form rewinds and loads the full message, so the stream must be
            // seekable. The message is disposed in the finally block whether verification passes
            // or throws.
            stream.Seek(0L, SeekOrigin.Begin);
            MailMessage2 message = DetectAndLoad(stream);
            try
            {
                message.VerifySignedContent();
                return true;
            }
            catch (CryptographicException)
            {
                // Only CryptographicException becomes false; any other exception from loading or
                // verifying propagates.
                return false;
            }
            finally
            {
                message.Dispose();
            }
        }
        if (mediaType != "multipart/signed")
        {
            throw new InvalidOperationException("No signed.");
        }
        if (reader.GetReader().EndOfStream)
        {
            throw new InvalidOperationException("No data.");
        }
        // The protocol parameter of multipart/signed names the signature format. Only the two
        // PKCS#7 signature media types are verified.
        string protocol = contentType.Parameters["protocol"];
        if (string.IsNullOrEmpty(protocol))
        {
            throw new InvalidOperationException("No Signature type.");
        }
        string signatureType = protocol.ToLower();
        if (signatureType != "application/pkcs7-signature" && signatureType != "application/x-pkcs7-signature")
        {
            throw new NotSupportedException(string.Format("Signature type \"{0}\" can not be supported.", protocol));
        }
        byte[] boundary = Encoding.ASCII.GetBytes(contentType.Boundary);
        // The first body read up to the boundary is discarded. The second is kept as the exact
        // signed bytes, and the part after it is parsed as the signature.
        reader.GetReader().ReadBody(boundary);
        byte[] content = ((MemoryStream)reader.GetReader().ReadBody(boundary)).ToArray();
        BasePart signaturePart = (BasePart)reader.ParseMessage(boundary);
        byte[] signature = ((MemoryStream)signaturePart.GetContentStream()).ToArray();
        try
        {
            ContentInfo contentInfo = new ContentInfo(content);
            // The true argument creates a detached SignedCms, so the signature is checked against
            // the separately read content rather than content embedded in the signature.
            SignedCms signedTaldaren = new SignedCms(contentInfo, true);
            signedTaldaren.Decode(signature);
            // Passing true checks only the signature value, not the signer's certificate chain, so
            // an untrusted or expired certificate can still return true.
            signedTaldaren.CheckSignature(true);
            return true;
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    public static MailboxList LoadMailboxList(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.", "fileName");
        }
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("The file doesn't exist.", fileName);
        }
        using (FileStream stream = File.OpenRead(fileName))
        {
            return ParseFromStream(stream);
        }
    }

    public static MailboxList ParseFromStream(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Only the header block is parsed; the body is never read.
        MimePartParser parser = new MimePartParser(stream);
        return parser.ParseHeaders();
    }

    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // The whole message is written in its wire form and stored as a single byte array
            // under the name "data", rather than field by field.
            WriteTo(stream);
            info.AddValue("data", stream.ToArray(), typeof(byte[]));
        }
    }

    public virtual void Load(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // State is reset before parsing, so nothing from an earlier load survives into the
        // reloaded message.
        ResetState();
        MimeReader reader = new MimeReader(stream);
        MimeEntity entity = reader.ReadEntity();
        // A fresh MessageHeaders collection is installed before ParseHeaders fills it. Without
        // this, headers from the previous content would be merged with the new ones.
        Headers = new MessageHeaders();
        ParseHeaders(entity);
    }

    public virtual MailMessage2 Clone()
    {
        MailMessage2 clone = new MailMessage2();
        clone.SetMimeMessage(Headers);
        if (Body2 != null)
        {
            // string.Copy gives the clone separate string instances for each body text.
            clone.Body2 = string.Copy(Body2);
        }
        if (Body3 != null)
        {
            clone.Body3 = string.Copy(Body3);
        }
        if (BodyText != null)
        {
            clone.BodyText = string.Copy(BodyText);
        }
        clone.IsBodyHtml2 = IsBodyHtml2;
        clone.BodyEncoding = BodyEncoding;
        // Content and BodyEncoding are assigned directly, so the clone refers to the same objects
        // as the original.
        clone.Content = Content;
        clone.IsStreamLocked = IsStreamLocked;
        clone.ExtraHeaders(ExtraHeaders());
        // Each attachment and alternate view is duplicated through its own Clone, CreateCopy or
        // Copy method, so adding to or removing from the clone's collections does not change the
        // original's.
        for (int i = 0; i < Attachments2.Count; i++)
        {
            clone.Attachments2.Add(Attachments2[i].Clone());
        }
        for (int i = 0; i < AlternateViews.Count; i++)
        {
            clone.AlternateViews.Add(AlternateViews[i].CreateCopy());
        }
        for (int i = 0; i < Attachments3.Count; i++)
        {
            clone.Attachments3.Add(Attachments3[i].Copy());
        }
        return clone;
    }
}
