/*
 * Exposes an Outlook message's MAPI properties and builds messages from MSG data, property bags or
 * parsed MIME email. Accessors call EnsureNotDisposed first, read through ReadAuto, and write by
 * passing a MapiProperty to Commit. Whether a write uses the wide tag with UTF-16 bytes or the
 * narrow tag with ASCII bytes depends on HasAttachmentFlag. File and email input runs FromFile2,
 * then FromMessageImpl, FromMessageImplFormat and BuildMessage. BuildMessage either hands S/MIME
 * mail to ParseMimeMessage, hands calendar mail to FromSource, or fills a template message through
 * FillFrom.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

[System.ComponentModel.LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    string IOutlookMessageImpl.SentRepresentingName
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.SentRepresentingName);
        }

        // A null value is treated as empty. An empty value falls back to
        // SentRepresentingEmailAddress, so the display name copies the address when one is stored.
        set
        {
            EnsureNotDisposed();
            if (value == null)
                value = string.Empty;
            if (value == string.Empty)
                value = string.IsNullOrEmpty(((IOutlookMessageImpl)this).SentRepresentingEmailAddress) ? string.Empty : ((IOutlookMessageImpl)this).SentRepresentingEmailAddress;
            // The encoding and the tag are chosen as a pair, so the bytes always match the tag's
            // string type.
            Commit(HasAttachmentFlag() ? new MapiProperty(ConstantHolder.SentRepresentingNameW, Encoding.Unicode.GetBytes(value)) : new MapiProperty(ConstantHolder.SentRepresentingName, Encoding.ASCII.GetBytes(value)));
        }
    }

    string IOutlookMessageImpl.SubjectPrefix
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.SubjectPrefix);
        }
    }

    public string GetSubject()
    {
        EnsureNotDisposed();
        return ReadAuto(ConstantHolder.Subject);
    }

    /// <summary>
    /// Writes three properties: the prefix, the normalized subject and the full subject. For
    /// example, "RE: Hello" gives prefix "RE: ", normalized subject "Hello" and subject "RE:
    /// Hello".
    /// </summary>
    string IOutlookMessageImpl.Subject
    {
        set
        {
            bool useUnicode;
            string prefix;
            string temp;
            Match match;

            EnsureNotDisposed();
            if (value == null)
                value = string.Empty;
            useUnicode = HasAttachmentFlag();
            // The pattern needs one or more word characters at the start, then a colon, then one
            // whitespace character. "Hello: x" counts as prefixed, but "RE:Hello" does not.
            if (Regex.IsMatch(value, @"^\w+:\s"))
            {
                match = Regex.Match(value, @"^\w+:\s");
                prefix = match.Value;
                temp = value.Substring(prefix.Length, value.Length - prefix.Length);
                // The prefix is only rewritten when it differs from the one already stored.
                if (prefix != ((IOutlookMessageImpl)this).SubjectPrefix)
                    Commit(useUnicode ? new MapiProperty(ConstantHolder.SubjectPrefixW, Encoding.Unicode.GetBytes(prefix)) : new MapiProperty(ConstantHolder.SubjectPrefix, Encoding.ASCII.GetBytes(prefix)));
            }
            else
            {
                temp = value;
                // With no prefix, the stored prefix is set to empty so an earlier prefix does not
                // linger next to the new subject.
                Commit(useUnicode ? new MapiProperty(ConstantHolder.SubjectPrefixW, Encoding.Unicode.GetBytes(string.Empty)) : new MapiProperty(ConstantHolder.SubjectPrefix, Encoding.ASCII.GetBytes(string.Empty)));
            }
            Commit(useUnicode ? new MapiProperty(ConstantHolder.NormalizedSubjectW, Encoding.Unicode.GetBytes(temp)) : new MapiProperty(ConstantHolder.NormalizedSubject, Encoding.ASCII.GetBytes(temp)));
            Commit(useUnicode ? new MapiProperty(ConstantHolder.SubjectW, Encoding.Unicode.GetBytes(value)) : new MapiProperty(ConstantHolder.Subject, Encoding.ASCII.GetBytes(value)));
        }
    }

    public string GetMessageClass()
    {
        EnsureNotDisposed();
        return ReadAuto(ConstantHolder.MessageClass);
    }

    OutlookAttachmentCollection IOutlookMessageImpl.Attachments
    {
        get
        {
            EnsureNotDisposed();
            return attachmentList;
        }
    }

    public PropertyStreamBase GetMapiProperties()
    {
        EnsureNotDisposed();
        return AttachmentStorage;
    }

    /// <summary>
    /// Takes the upper 16 bits of each tag as the property id and keeps only ids from 0x8000
    /// through 0xFFFE. For example, tag 0x8005001F shifts to 0x8005 and is kept. Each kept entry is
    /// resolved through PropertyStoreHolder.ReadStorageEntry. Null results are skipped, and the bag
    /// is keyed by the resolved tag.
    /// </summary>
    public PropertyBag2 CollectNamedProperties()
    {
        PropertyBag2 temp;
        long cnt;
        HeaderField named;

        EnsureNotDisposed();
        temp = new PropertyBag2();
        foreach (MapiProperty item in store.GetValues())
        {
            cnt = item.Tag() >> 16;

            if (cnt >= 0x8000 && cnt <= 0xfffe)
            {
                named = PropertyStoreHolder.ReadStorageEntry(item);
                if (named != null)
                    temp.Set(named.Tag(), (MapiProperty)named);
            }
        }
        return temp;
    }

    OutlookRecipientCollection IOutlookMessageImpl.Recipients
    {
        get
        {
            EnsureNotDisposed();
            return recipientList;
        }
    }

    public PropertyBag2 GetTransportHeaders()
    {
        EnsureNotDisposed();
        return MessageStorage;
    }

    public MsgPropertyStore GetPropertyResolver()
    {
        EnsureNotDisposed();
        return PropertyStoreHolder;
    }

    /// <summary>
    /// Yields DateTime.MinValue when TryReadDate finds no readable date.
    /// </summary>
    DateTime IOutlookMessageImpl.ClientSubmitTime
    {
        get
        {
            DateTime result;

            EnsureNotDisposed();
            result = DateTime.MinValue;
            if (TryReadDate(ConstantHolder.ClientSubmitTime, ref result))
                return result;
            return result;
        }

        set
        {
            EnsureNotDisposed();
            // The value is written to both AttachmentStorage's store and this object's own store,
            // which keeps the two in agreement.
            AttachmentStorage.GetStore().Set(ConstantHolder.ClientSubmitTime, MapiProperty.CreateFromDateTime(ConstantHolder.ClientSubmitTime, value));
            GetStore().Set(ConstantHolder.ClientSubmitTime, MapiProperty.CreateFromDateTime(ConstantHolder.ClientSubmitTime, value));
        }
    }

    /// <summary>
    /// Follows the same read and write pattern as ClientSubmitTime, using a literal tag in place of
    /// a ConstantHolder constant.
    /// </summary>
    DateTime IOutlookMessageImpl.DeliveryTime
    {
        get
        {
            DateTime result;

            EnsureNotDisposed();
            result = DateTime.MinValue;
            if (TryReadDate(235274304L, ref result))
                return result;
            return result;
        }

        set
        {
            EnsureNotDisposed();
            AttachmentStorage.GetStore().Set(235274304L, MapiProperty.CreateFromDateTime(235274304L, value));
            GetStore().Set(235274304L, MapiProperty.CreateFromDateTime(235274304L, value));
        }
    }

    /// <summary>
    /// Parses the headers lazily and caches them in headerCollection. After the first read, later
    /// changes to the stored transport-headers property are not seen.
    /// </summary>
    OutlookHeaderCollection IOutlookMessageImpl.OutlookHeaders
    {
        get
        {
            string headerstr;
            MemoryStream stream;
            EnsureNotDisposed();
            if (headerCollection == null)
            {
                headerstr = ReadAuto(ConstantHolder.TransportMessageHeaders);
                // When the stored string is null, an empty collection is cached. Otherwise the
                // text is ASCII-encoded and parsed by MimeReader.ReadHeaders.
                if (string.IsNullOrEmpty(headerstr))
                    headerCollection = new OutlookHeaderCollection();
                if (headerstr != null)
                {
                    stream = new MemoryStream(Encoding.ASCII.GetBytes(headerstr));
                    try
                    {
                        headerCollection = new MimeReader(stream).ReadHeaders();
                    }
                    finally
                    {
                        ((IDisposable)stream).Dispose();
                    }
                }
            }
            return headerCollection;
        }
    }

    /// <summary>
    /// Reads the first four bytes of the flags property as an unsigned 32-bit value through
    /// BitConverter, which uses machine byte order. A missing store, a missing property or fewer
    /// than four bytes gives the default value, which has no flags set.
    /// </summary>
    OutlookMessageFlags IOutlookMessageImpl.Flags
    {
        get
        {
            byte[] temp;

            EnsureNotDisposed();
            if (AttachmentStorage != null && AttachmentStorage.GetStore() != null)
            {
                if (AttachmentStorage.GetStore().Contains(ConstantHolder.MessageFlags))
                {
                    temp = AttachmentStorage.GetStore().Get(ConstantHolder.MessageFlags).Data();
                    if (temp != null && temp.Length >= 4)
                    {
                        return (OutlookMessageFlags)(long)BitConverter.ToUInt32(temp, 0);
                    }
                }
            }
            return default(OutlookMessageFlags);
        }
    }

    /// <summary>
    /// MsgReader parses the source, and EnsurePropertyStore runs before the message is returned.
    /// The reader is disposed in the finally block whether parsing succeeds or throws.
    /// </summary>
    public static OutlookMessage FromString(string A_0)
    {
        MsgReader reader;
        OutlookMessage message;

        reader = new MsgReader(A_0);
        try
        {
            message = reader.ReadMessage();
            message.EnsurePropertyStore();
            return message;
        }
        finally
        {
            if (reader != null)
                ((IDisposable)reader).Dispose();
        }
    }

    /// <summary>
    /// Does the same as FromString but reads from a stream. This method does not dispose the
    /// caller's stream.
    /// </summary>
    public static OutlookMessage FromStream2(Stream A_0)
    {
        MsgReader reader;
        OutlookMessage message;

        reader = new MsgReader(A_0);
        try
        {
            message = reader.ReadMessage();
            message.EnsurePropertyStore();
            return message;
        }
        finally
        {
            if (reader != null)
                ((IDisposable)reader).Dispose();
        }
    }

    /// <summary>
    /// Calls the two-argument overload with true as the second argument.
    /// </summary>
    public static OutlookMessage FromProperties(PropertyBag2 A_0)
    {
        return FromProperties(A_0, true);
    }

    /// <summary>
    /// Rejects a null or empty name, loads the email with EmailMessage.Load, and converts it in
    /// ASCII format.
    /// </summary>
    public static OutlookMessage FromFile2(string A_0)
    {
        EmailMessage message;

        if (A_0 == null)
            throw new ArgumentNullException("fileName");
        if (A_0.Length == 0)
            throw new ArgumentException("fileName should not be empty.");
        message = EmailMessage.Load(A_0);
        return FromMessageImpl(message);
    }

    public static OutlookMessage FromMessageImpl(EmailMessage A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException("messageImpl");
        return FromMessageImplFormat(A_0, OutlookMessageFormat.ASCII);
    }

    /// <summary>
    /// Fills a message from the email first. Content types other than multipart/signed,
    /// application/pkcs7-mime and application/x-pkcs7-mime return that filled message unchanged.
    /// unicodeOffset is 1 for Unicode format and 0 otherwise, and it is added to tags and to the
    /// property type to pick the Unicode variant.
    /// </summary>
    private static OutlookMessage ParseMimeMessage(EmailMessage A_0, OutlookMessageFormat A_1)
    {
        OutlookMessage message;
        int unicodeOffset;
        string messageClass;
        string contenttypestr;
        ContentType contentType;
        MemoryStream stream;
        OutlookAttachment attachment;
        EmailMessage newMsg;

        contenttypestr = A_0.GetHeaders()["Content-Type"];
        contentType = new ContentType(contenttypestr);
        unicodeOffset = A_1 == OutlookMessageFormat.Unicode ? 1 : 0;
        messageClass = "IPM.Note.SMIME";
        message = FillFrom(A_0, new OutlookMessage("me@mail.example", "me@mail.example", string.Empty, string.Empty, A_1), A_1);
        if (contentType.MediaType != "multipart/signed" && contentType.MediaType != "application/pkcs7-mime" && contentType.MediaType != "application/x-pkcs7-mime")
            return message;
        // Signed mail gets message class "IPM.Note.SMIME.MultipartSigned". PKCS#7 mail keeps
        // "IPM.Note.SMIME" and has its body removed from both MessageStorage and the property
        // store.
        if (contentType.MediaType == "multipart/signed")
        {
            messageClass += ".MultipartSigned";
        }
        else
        {
            message.MessageStorage.Remove(ConstantHolder.Body + unicodeOffset);
            message.GetStore().Remove(ConstantHolder.Body + unicodeOffset);
        }
        message.Commit(MapiProperty.CreateFromBytes(ConstantHolder.MessageClass + unicodeOffset, RtfCompression.GetMessageBytes(messageClass, A_1)));
        // Clears the existing attachments so that the only attachment left is the single one built
        // below, which holds the MIME payload.
        message.GetAttachmentCollection().Clear();
        message.SetNamedProperty((OutlookPropertyType)(30 + unicodeOffset), RtfCompression.GetMessageBytes(contenttypestr, A_1), "content-type", new Guid("00020386-0000-0000-C000-000000000046"));
        stream = new MemoryStream();
        try
        {
            attachment = new OutlookAttachment();
            attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachMethod, 1L));
            attachment.Commit(new MapiProperty(ConstantHolder.AttachMimeTag + unicodeOffset, RtfCompression.GetMessageBytes(contentType.MediaType, A_1)));
            attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.AttachFlags, 0L));
            if (contentType.MediaType == "multipart/signed")
            {
                // For signed mail, a clone of the email has every header replaced by the
                // Content-Type alone. The whole clone is then serialized into the attachment data.
                newMsg = A_0.CloneMessage();
                newMsg.GetHeaders().Clear();
                newMsg.GetHeaders().Add("Content-Type", contenttypestr);
                newMsg.WriteToStream((Stream)stream);
            }
            else
            {
                // For PKCS#7 mail, the attachment is named smime.p7m and takes the content of the
                // email's first attachment. The email must therefore have at least one attachment.
                attachment.Commit(new MapiProperty(ConstantHolder.AttachFileName + unicodeOffset, RtfCompression.GetMessageBytes("smime.p7m", A_1)));
                A_0.GetAttachments()[0].GetContent().WriteTo(stream);
            }
            attachment.Commit(new MapiProperty(ConstantHolder.AttachData, stream.ToArray()));
            message.GetAttachmentCollection().Add((IOutlookAttachment)attachment);
        }
        finally
        {
            ((IDisposable)stream).Dispose();
        }
        return message;
    }

    public static OutlookMessage FromMessageImplFormat(EmailMessage A_0, OutlookMessageFormat A_1)
    {
        return BuildMessage(A_0, A_1, false);
    }

    /// <summary>
    /// The S/MIME path runs only when A_2 is true and IsRead reports true. Any text/calendar part
    /// sends the whole email to FromSource before FillFrom runs. Otherwise the template is filled,
    /// two tags are removed from both the header bag and the property store, and the empty-text tag
    /// is set to an empty string.
    /// </summary>
    public static OutlookMessage BuildMessage(EmailMessage A_0, OutlookMessageFormat A_1, bool A_2)
    {
        bool useUnicode;
        long textTag;
        OutlookMessage template;
        OutlookMessage message;

        if (A_0 == null)
            throw new ArgumentNullException("messageImpl");
        if (A_0.IsRead() && A_2)
        {
            return ParseMimeMessage(A_0, A_1);
        }
        useUnicode = A_1 == OutlookMessageFormat.Unicode;
        // textTag picks the wide or narrow form of the tag to match the requested format.
        textTag = useUnicode ? ConstantHolder.EmptyTextTagW : ConstantHolder.EmptyTextTag;
        template = new OutlookMessage("me@mail.example", "me@mail.example", string.Empty, string.Empty, A_1);
        foreach (MimePart3 part in A_0.GetParts())
        {
            if (part.ContentType().MediaType == "text/calendar")
            {
                return FromSource(A_0, A_1);
            }
        }
        message = FillFrom(A_0, template, A_1);
        message.GetTransportHeaders().Remove(ConstantHolder.RemovedTag1);
        message.GetMapiProperties().GetStore().Remove(ConstantHolder.RemovedTag1);
        message.GetTransportHeaders().Remove(ConstantHolder.RemovedTag2);
        message.GetMapiProperties().GetStore().Remove(ConstantHolder.RemovedTag2);
        message.SetStringProperty(textTag, string.Empty);
        return message;
    }

    /// <summary>
    /// Rejects a null or empty path, then delegates loading to AttachmentStorage2.
    /// </summary>
    public static OutlookAttachmentCollection LoadAttachments(string A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException("path");
        if (A_0.Length == 0)
            throw new ArgumentException("path should not be empty.");
        return AttachmentStorage2.LoadAttachments(A_0);
    }

    /// <summary>
    /// Uses the same path checks as LoadAttachments, then delegates saving to AttachmentStorage2.
    /// </summary>
    public static void SaveAttachments(string A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException("path");
        if (A_0.Length == 0)
            throw new ArgumentException("path should not be empty.");
        AttachmentStorage2.SaveAttachments(A_0);
    }
}
