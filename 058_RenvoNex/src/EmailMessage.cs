/*
 * Loads email messages from files or streams in EML, MHT, EMLX, Outlook MSG or TNEF form, checks
 * S/MIME signatures and MIME structure, and supports serialization, reparsing and cloning of a
 * message. The path-based overloads open the file and pass the stream to the matching stream
 * overload, which does the work. MIME input goes through MimeReader.ParseEntity and then an
 * EmailMessage constructor. MSG and TNEF input first becomes an OutlookMessage, and a
 * CommandRegistry lookup by message class turns it into the result. The explicit IAttachable
 * members forward to the class's own accessors.
 */
using RenvoNex;
using RenvoNex.Implementation;
using RenvoNex.Implementation.Common;
using RenvoNex.Implementation.Messages;
using RenvoNex.Outlook;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;
using System.Text;

internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{
    /// <summary>
    /// These explicit IAttachable members return whatever the class's own accessors return, so
    /// callers through the interface see the same recipients, attachments and sender.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ICollection IAttachable.GetAttachments()
    {
        return this.GetAttachments();
    }

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ICollection IAttachable.GetCc()
    {
        return this.GetCc();
    }

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ICollection IAttachable.GetTo()
    {
        return this.GetTo();
    }

    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.ICollection IAttachable.GetBcc()
    {
        return this.GetBcc();
    }

    [System.Runtime.CompilerServices.SpecialName]
    IMailAddress IAttachable.GetSender()
    {
        return this.GetSender();
    }

    [System.Runtime.CompilerServices.SpecialName]
    void IAttachable.SetSender(IMailAddress value)
    {
        // A null value also fails the is test, so null throws ArgumentException here instead of
        // reaching SetSender. Any other IMailAddress implementation is rejected the same way.
        if (value is RenvoNex.MailAddress == false)
        {
            throw new ArgumentException("Unexcepted type of value");
        }
        this.SetSender(value as RenvoNex.MailAddress);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal MailMessageHeaders GetEnvelope()
    {
        return this.Envelope;
    }

    public static EmailMessage Load(string fileName)
    {
        // Null and empty names both throw ArgumentNullException. The using block closes the file
        // once Load(Stream) returns, so parsing has to finish inside that call.
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentNullException("fileName", "File name can not be empty.");
        }
        using (FileStream sr = File.OpenRead(fileName))
        {
            return EmailMessage.Load(sr);
        }
    }

    public static EmailMessage Load(Stream strm)
    {
        if (strm == null)
        {
            throw new ArgumentNullException("stream");
        }

        // A stream recognized as TNEF is read as MSG, and everything else is read as EML. MHT and
        // EMLX are never chosen here, so those need the MessageFormat overload.
        if (OutlookMessage.IsTnefStream(strm))
        {
            return EmailMessage.Load(strm, MessageFormat.Msg());
        }
        else
        {
            return EmailMessage.Load(strm, MessageFormat.Eml());
        }
    }

    public static EmailMessage Load(string fileName, FileCompatibilityMode mode)
    {
        if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName can not be empty.");

        using (FileStream sr = File.OpenRead(fileName))
        {
            return EmailMessage.Load(sr, mode);
        }
    }

    public static EmailMessage Load(Stream strm, FileCompatibilityMode mode)
    {
        if (strm == null)
        {
            throw new ArgumentNullException("stream");
        }

        bool preserveTnef = false;
        EmailMessage msg = null;

        // Flags are tested bitwise, so a mode such as SkipValidityChecking |
        // PreserveTnefAttachments turns on both behaviours.
        if ((mode & FileCompatibilityMode.SkipValidityChecking) ==
            FileCompatibilityMode.SkipValidityChecking)
        {
            // This shared flag is cleared only while the parse runs. The finally block below sets
            // it again.
            Startup.initialized = false;
        }

        if ((mode & FileCompatibilityMode.PreserveTnefAttachments) ==
            FileCompatibilityMode.PreserveTnefAttachments)
        {
            preserveTnef = true;
        }

        try
        {
            MimeReader reader2 = new MimeReader(strm);
            TaldarenContent entity = reader2.ParseEntity();
            // Unlike the other MIME paths, this constructor also receives the preserveTnef choice.
            msg = new EmailMessage(entity, preserveTnef, true);
        }
        finally
        {
            // Sets the shared flag again after parsing, also when ParseEntity or the constructor
            // throws.
            if (!Startup.initialized)
            {
                Startup.initialized = true;
            }
        }
        return msg;
    }

    public static EmailMessage Load(Stream stream, MessageFormat protocol)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Any format other than these four throws UnsupportedFormatException2 before a single byte
        // of the stream is read.
        if (protocol != MessageFormat.Eml()
            && protocol != MessageFormat.Mht()
            && protocol != MessageFormat.Emlx()
            && protocol != MessageFormat.Msg())
        {
            throw new UnsupportedFormatException2("Format is not supported");
        }

        if (protocol == MessageFormat.Msg())
        {
            OutlookMessage message;
            using (MsgReader sr = new MsgReader(stream))
            {
                message = sr.ReadMessage();
                // The code page is applied while the reader is still open. The converter is then
                // chosen from CommandRegistry by the message class string.
                ApplyCodePage(message);
            }

            return CommandRegistry.hce().hce(message.GetMessageClass()).__n5feceb66ffc86f38d952786c(message);
        }

        if (protocol == MessageFormat.Emlx())
        {
            // EMLX data starts with a line holding a byte count. Bytes are collected up to the
            // first LF (byte 10) or the end of the stream. For example, "1532\n" gives 1532 and
            // leaves the stream at the first header byte. Text that does not parse, or "0", leaves
            // length at 0 and throws InvalidDataException. Apart from that check, the rest of the
            // stream is simply parsed as MIME.
            int c = -1;
            List<byte> lengthBytes = new List<byte>();
            while ((c = stream.ReadByte()) != -1 && c != 10)
            {
                lengthBytes.Add((byte)c);
            }

            int length = 0;
            int.TryParse(Encoding.ASCII.GetString(lengthBytes.ToArray()), out length);
            if (length == 0)
            {
                throw new InvalidDataException("Invalid stream");
            }

            MimeReader reader = new MimeReader(stream);
            TaldarenContent entity = reader.ParseEntity();
            return new EmailMessage(entity, true);
        }

        MimeReader mimeReader = new MimeReader(stream);
        TaldarenContent mimeEntity = mimeReader.ParseEntity();
        EmailMessage mime = new EmailMessage(mimeEntity, true);

        // ConvertLinksToCid takes the message by ref, so it may replace the instance that is
        // returned.
        if (protocol == MessageFormat.Mht())
        {
            ConvertLinksToCid(ref mime);
        }

        return mime;
    }

    public static EmailMessage Load(string fileName, MessageFormat protocol)
    {
        // Only null is rejected here. An empty name reaches File.OpenRead, which throws its own
        // ArgumentException.
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }

        using (FileStream strm = File.OpenRead(fileName))
        {
            return EmailMessage.Load(strm, protocol);
        }
    }

    public static EmailMessage LoadFromTnef(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // An unreadable stream is rejected before TNEF parsing starts. The result is then built
        // through the same registry lookup as the MSG path of Load.
        if (stream.CanRead == false)
        {
            throw new NotSupportedException("stream can not read.");
        }

        TnefMessage rfc822Reader = new TnefMessage(stream);
        OutlookMessage mimeMessage = rfc822Reader.ToMailMessage();

        return CommandRegistry.hce().hce(mimeMessage.GetMessageClass()).__n5feceb66ffc86f38d952786c(mimeMessage);
    }

    public static EmailMessage LoadFromTnef(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.");
        }

        using (FileStream sr = File.OpenRead(fileName))
        {
            return EmailMessage.LoadFromTnef(sr);
        }
    }

    /// <summary>
    /// Returns true for a valid signature and false when checking raises a CryptographicException.
    /// Unsigned messages and unsupported signature types throw instead of returning false.
    /// </summary>
    public static bool VerifySignature(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.", "fileName");
        }
        if (File.Exists(fileName) == false)
        {
            throw new FileNotFoundException("The file doesn't exist.", fileName);
        }

        using (FileStream sr = File.OpenRead(fileName))
        {
            return EmailMessage.VerifySignature(sr);
        }
    }

    public static bool VerifySignature(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        RenvoNex.ContentType contentType = null;
        MimeReader bdwReader = new MimeReader(stream);
        // Only the top-level headers are read at first, and the reader stays positioned after
        // them, which the multipart branch relies on. Media types are lowercased before
        // comparison, so "Application/PKCS7-MIME" also matches.
        RenvoNex.Outlook.OutlookHeaderCollection headers = bdwReader.ReadHeaders();
        contentType = headers.wxg(HeaderNames.gks(MailHeaderID.ContentType)) as RenvoNex.ContentType;
        if (contentType == null || string.IsNullOrEmpty(contentType.MediaType))
        {
            throw new InvalidOperationException("Mail message not signed.");
        }

        string mediaTypePkcs = contentType.MediaType.ToLower();
        if (mediaTypePkcs == "application/x-pkcs7-mime" || mediaTypePkcs == "application/pkcs7-mime")
        {
            // The pkcs7-mime branch rewinds and reloads the whole message, so the stream must
            // support seeking. The signature counts as valid when ExtractContent finishes without
            // a CryptographicException. Dispose runs in finally on both outcomes.
            stream.Seek(0, SeekOrigin.Begin);
            EmailMessage msg = EmailMessage.Load(stream);
            try
            {
                msg.ExtractContent();
                return true;
            }
            catch (CryptographicException)
            {
                return false;
            }
            finally
            {
                msg.Dispose();
            }
        }

        if (mediaTypePkcs != "multipart/signed")
        {
            throw new InvalidOperationException("No signed.");
        }

        // Reaching the end of the stream right after the headers means there are no body parts to
        // check.
        if (bdwReader.GetSource().IsEndOfStream())
        {
            throw new InvalidOperationException("No data.");
        }

        string protocol = contentType.Parameters["protocol"];
        if (string.IsNullOrEmpty(protocol))
        {
            throw new InvalidOperationException("No Signature type.");
        }

        string mediaTypeStd = protocol.ToLower();
        if (mediaTypeStd != "application/pkcs7-signature"
            && mediaTypeStd != "application/x-pkcs7-signature")
        {
            throw new NotSupportedException(string.Format(
                "Signature type \"{0}\" can not be supported.", protocol));
        }

        // The first ReadContent call consumes the text before the first boundary. The second
        // returns the raw bytes of the first part, which is the signed content. ParsePart then
        // reads the next part as the signature.
        byte[] boundary = Encoding.ASCII.GetBytes(contentType.Boundary);
        bdwReader.GetSource().ReadContent(boundary);
        byte[] content = ((MemoryStream)bdwReader.GetSource().ReadContent(boundary)).ToArray();
        MimeBodyPart signaturePart = (MimeBodyPart)bdwReader.ParsePart(boundary);
        byte[] signature = ((MemoryStream)signaturePart.GetContentStream()).ToArray();

        try
        {
            // The raw content bytes are wrapped in a ContentInfo, and the signature blob is
            // decoded and checked against it. A CryptographicException from decoding or checking
            // becomes false, and other exceptions propagate.
            ContentInfo contentInfo = new ContentInfo(content);
            SignedTaldaren signedTaldaren = new SignedTaldaren(contentInfo, true);
            signedTaldaren.Decode(signature);
            signedTaldaren.CheckSignature(true);
            return true;
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    public static CalendarPropertyCollection ValidateStructure(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("The file name can not be null or emtpy.", "fileName");
        }
        if (File.Exists(fileName) == false)
        {
            throw new FileNotFoundException("The file doesn't exist.", fileName);
        }

        using (FileStream sr = File.OpenRead(fileName))
        {
            return EmailMessage.ValidateStructure(sr);
        }
    }

    public static CalendarPropertyCollection ValidateStructure(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // Only validates: no EmailMessage is built, and the validator's result is returned as is.
        MimeStructureValidator bdwReader = new MimeStructureValidator(stream);
        return bdwReader.Validate();
    }

    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The message is written in its stream form and stored as one byte array named "data", not
        // field by field.
        using (MemoryStream ms = new MemoryStream())
        {
            this.WriteToStream(ms);
            info.AddValue("data", ms.ToArray(), typeof(byte[]));
        }
    }

    public virtual void ParseFrom(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Earlier state is cleared first. Envelope is then replaced before ReadHeaders, so header
        // reading starts from a fresh MailMessageHeaders instead of the one left by earlier
        // content.
        this.ResetState();
        var parser = new MimeReader(stream);
        var entity = parser.ParseEntity();
        this.Envelope = new MailMessageHeaders();
        this.ReadHeaders(entity);
    }

    public virtual EmailMessage Clone()
    {
        EmailMessage newMimeMessage = new EmailMessage();
        // Strings are duplicated with String.Copy. Each attachment and recipient is copied one by
        // one through its own per-item method, so order is kept.
        newMimeMessage.AssignEnvelope(Envelope);
        if (this.BodyHtml != null) newMimeMessage.BodyHtml = String.Copy(this.BodyHtml);
        if (this.Body != null) newMimeMessage.Body = String.Copy(this.Body);

        for (int i = 0; i < this.Attachments2.Count; i++)
        {
            newMimeMessage.Attachments2.Add(Attachments2[i].ob());
        }

        for (int i = 0; i < this.Attachments.Count; i++)
        {
            newMimeMessage.Attachments.Add(Attachments[i].wuj());
        }

        for (int i = 0; i < this.Recipients.Count; i++)
        {
            newMimeMessage.Recipients.Add(Recipients[i].eco());
        }

        if (this.Preamble != null) newMimeMessage.Preamble = string.Copy(this.Preamble);
        newMimeMessage.IsHtml = this.IsHtml;
        newMimeMessage.bodyEncoding = this.bodyEncoding;
        newMimeMessage.deliveryNotification = this.deliveryNotification;
        // isDisposed is copied as well, so cloning a disposed message yields a clone already
        // marked as disposed.
        newMimeMessage.isDisposed = this.isDisposed;
        newMimeMessage.SetMessageOptions(this.GetMessageOptions());

        return newMimeMessage;
    }
}
