/*
 * Loads, converts and edits a message kept as tables of property items; most property reads and
 * writes go through Process, ReadText and the record tables. The static loaders read a stored file
 * or stream with MsgReader and call EnsureRootStorage before returning the message. The converters
 * build a message from a MailMessage2 by filling a fresh template, then adjust properties for the
 * chosen ANSI or Unicode format. Signed sources get a single packaged attachment, and sources with
 * a calendar part are passed to another builder. Every instance member calls ThrowIfDisposed
 * first.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Outlook;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, IOutlookMessageImpl
{
    public string GetSubject()
    {
        ThrowIfDisposed();
        // Reads the ANSI subject constant through ReadText, whatever format the setter below last
        // wrote.
        return ReadText(Constants.SubjectAnsi);
    }

    string IOutlookMessageImpl.Subject
    {
        get
        {
            return GetSubject();
        }
        set
        {
            ThrowIfDisposed();
            // A null subject is stored as an empty string, so it gets the empty-prefix path below.
            if (value == null)
            {
                value = string.Empty;
            }
            // The Unicode flag decides whether every subject property below is encoded as UTF-16
            // or ASCII, so the four properties always share one encoding.
            bool flag = HasUnicodeFlag();
            string text;
            // The pattern matches a leading word, a colon and one whitespace character. For
            // example, "RE: Hello" splits into the prefix "RE: " and the normalized subject
            // "Hello".
            if (!Regex.IsMatch(value, "^\\w+:\\s"))
            {
                text = value;
                if (flag)
                {
                    // With no prefix present, any stored prefix is overwritten with an empty value
                    // so it does not stay attached to the new subject.
                    Process(new PropertyItem(Constants.SubjectPrefixUnicode, Encoding.Unicode.GetBytes(string.Empty)));
                }
                else
                {
                    Process(new PropertyItem(Constants.SubjectPrefixAnsi, Encoding.ASCII.GetBytes(string.Empty)));
                }
            }
            else
            {
                Match match = Regex.Match(value, "^\\w+:\\s");
                string text2 = match.Value;
                text = value.Substring(text2.Length, value.Length - text2.Length);
                // The prefix property is rewritten only when the matched prefix differs from the
                // current one.
                if (text2 != ((IOutlookMessageImpl)this).SubjectPrefix)
                {
                    if (flag)
                    {
                        Process(new PropertyItem(Constants.SubjectPrefixUnicode, Encoding.Unicode.GetBytes(text2)));
                    }
                    else
                    {
                        Process(new PropertyItem(Constants.SubjectPrefixAnsi, Encoding.ASCII.GetBytes(text2)));
                    }
                }
            }
            // The normalized subject gets the text without its prefix, while the full subject
            // keeps the value as given.
            if (flag)
            {
                Process(new PropertyItem(Constants.NormalizedSubjectUnicode, Encoding.Unicode.GetBytes(text)));
                Process(new PropertyItem(Constants.SubjectUnicode, Encoding.Unicode.GetBytes(value)));
            }
            else
            {
                Process(new PropertyItem(Constants.NormalizedSubjectAnsi, Encoding.ASCII.GetBytes(text)));
                Process(new PropertyItem(Constants.SubjectAnsi, Encoding.ASCII.GetBytes(value)));
            }
        }
    }

    public string GetMessageClass()
    {
        ThrowIfDisposed();
        return ReadText(Constants.MessageClassAnsi);
    }

    OutlookAttachmentCollection IOutlookMessageImpl.Attachments
    {
        get
        {
            ThrowIfDisposed();
            return attachments;
        }
    }

    public PropertyBag PropertyStore()
    {
        ThrowIfDisposed();
        return propertyStore;
    }

    public PropertyTable ToPropertyList()
    {
        ThrowIfDisposed();
        PropertyTable result = new PropertyTable();
        // Keeps only items whose id, the raw id shifted right by 16 bits, lies between 32768 and
        // 65534. For example, a raw id of 0x8001001F gives 0x8001 = 32769 and is kept. Items the
        // storage cannot resolve (null) are left out.
        foreach (PropertyItem item in records.Values())
        {
            long id = item.RawId() >> 16;
            if (id < 32768L || id > 65534L)
            {
                continue;
            }
            MessagePart part = storage.ResolveNamedProperty(item);
            if (part != null)
            {
                result.Set(part.RawId(), (PropertyItem)part);
            }
        }
        return result;
    }

    OutlookRecipientCollection IOutlookMessageImpl.Recipients
    {
        get
        {
            ThrowIfDisposed();
            return recipients;
        }
    }

    public PropertyTable RecipientProperties()
    {
        ThrowIfDisposed();
        return recipientProperties;
    }

    public MsgPropertyWriter Storage()
    {
        ThrowIfDisposed();
        return storage;
    }

    DateTime IOutlookMessageImpl.ClientSubmitTime
    {
        get
        {
            ThrowIfDisposed();
            // Starts at DateTime.MinValue, which is returned unless TryReadDateTime replaces it.
            DateTime result = DateTime.MinValue;
            TryReadDateTime(Constants.ClientSubmitTime, ref result);
            return result;
        }
        set
        {
            ThrowIfDisposed();
            // The value is written to both the property store and this object's own records so
            // that both tables hold the same time.
            propertyStore.GetRecords().Set(Constants.ClientSubmitTime, PropertyItem.CreateFromDate(Constants.ClientSubmitTime, value));
            GetRecords().Set(Constants.ClientSubmitTime, PropertyItem.CreateFromDate(Constants.ClientSubmitTime, value));
        }
    }

    DateTime IOutlookMessageImpl.DeliveryTime
    {
        get
        {
            ThrowIfDisposed();
            DateTime result = DateTime.MinValue;
            TryReadDateTime(235274304L, ref result);
            return result;
        }
        set
        {
            ThrowIfDisposed();
            // As with the submit time, both tables get the same item so they stay in step.
            propertyStore.GetRecords().Set(235274304L, PropertyItem.CreateFromDate(235274304L, value));
            GetRecords().Set(235274304L, PropertyItem.CreateFromDate(235274304L, value));
        }
    }

    OutlookHeaderCollection IOutlookMessageImpl.OutlookHeaders
    {
        get
        {
            ThrowIfDisposed();
            // Headers are parsed once and cached in the field; later calls return the same
            // collection.
            if (outlookHeaders == null)
            {
                string transportMessageHeaders = ReadText(Constants.TransportMessageHeadersAnsi);
                // A null header text leaves an empty collection. An empty but non-null text also
                // goes through the parser below, and the parser's result replaces that collection.
                if (string.IsNullOrEmpty(transportMessageHeaders))
                {
                    outlookHeaders = new OutlookHeaderCollection();
                }
                if (transportMessageHeaders != null)
                {
                    // The header text is converted to ASCII bytes because MimeParser reads from a
                    // stream.
                    using (MemoryStream memoryStream = new MemoryStream(Encoding.ASCII.GetBytes(transportMessageHeaders)))
                    {
                        MimeParser parser = new MimeParser(memoryStream);
                        outlookHeaders = parser.ReadHeaders();
                    }
                }
            }
            return outlookHeaders;
        }
    }

    OutlookMessageFlags IOutlookMessageImpl.Flags
    {
        get
        {
            ThrowIfDisposed();
            // A missing store, record table or flags entry yields default flags instead of an
            // exception.
            if (propertyStore == null || propertyStore.GetRecords() == null || !propertyStore.GetRecords().ContainsKey(Constants.MessageFlags))
            {
                return default(OutlookMessageFlags);
            }
            byte[] array = propertyStore.GetRecords().EntryByKey(Constants.MessageFlags).Bytes();
            if (array == null || array.Length < 4)
            {
                return default(OutlookMessageFlags);
            }
            // Only the first four bytes are used, read with BitConverter in the machine's byte
            // order.
            return (OutlookMessageFlags)BitConverter.ToUInt32(array, 0);
        }
    }

    public static OutlookMessage LoadFromPath(string fileName)
    {
        // The reader is disposed once the properties are read; the returned message must not
        // depend on it staying open.
        using (MsgReader reader = new MsgReader(fileName))
        {
            OutlookMessage message = reader.ReadProperties();
            message.EnsureRootStorage();
            return message;
        }
    }

    public static OutlookMessage LoadFromStream2(Stream stream)
    {
        using (MsgReader reader = new MsgReader(stream))
        {
            OutlookMessage message = reader.ReadProperties();
            message.EnsureRootStorage();
            return message;
        }
    }

    public static OutlookMessage FromProperties(PropertyTable properties)
    {
        // Passes true as the second argument of CreateFromProperties.
        return CreateFromProperties(properties, true);
    }

    public static OutlookMessage LoadFromFileName(string fileName)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (fileName.Length == 0)
        {
            throw new ArgumentException("fileName should not be empty.");
        }
        // The file is opened as a MailMessage2 through GetSender and converted in the ANSI format.
        MailMessage2 messageImpl = MailMessage2.GetSender(fileName);
        return FromMessageSource(messageImpl);
    }

    public static OutlookMessage FromMessageSource(MailMessage2 messageImpl)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }
        // Always uses the ANSI format; callers who need Unicode should use FromSourceWithFormat.
        return FromSourceWithFormat(messageImpl, AttachmentKind.Ansi);
    }

    private static OutlookMessage BuildSignedMessage(MailMessage2 source, AttachmentKind format)
    {
        // Assumes the source has a Content-Type header. Its media type decides the shape of the
        // result.
        string transportMessageHeaders = source.OutlookHeaders()["Content-Type"];
        ContentType contentType = new ContentType(transportMessageHeaders);
        int num;
        // num is 0 for ANSI and 1 for Unicode. It is added to each ANSI property constant below to
        // select the tag written for the chosen format.
        if (format == AttachmentKind.Unicode)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        string text = "IPM.Note.SMIME";
        OutlookMessage template = new OutlookMessage("me@mail.com", "me@mail.com", string.Empty, string.Empty, format);
        OutlookMessage message = FillOutlookMessage(source, template, format);
        // Multipart/signed sources add a suffix to the message class. pkcs7-mime sources lose
        // their body from both tables. Any other media type returns the filled message unchanged,
        // without the packaging below.
        if (contentType.MediaType == "multipart/signed")
        {
            text += ".MultipartSigned";
        }
        else if (contentType.MediaType == "application/pkcs7-mime" || contentType.MediaType == "application/x-pkcs7-mime")
        {
            message.recipientProperties.Remove(Constants.BodyAnsi + num);
            message.GetRecords().Remove(Constants.BodyAnsi + num);
        }
        else
        {
            return message;
        }
        message.Process(PropertyItem.CreateFromBytes(Constants.MessageClassAnsi + num, RtfCompressionHelper.GetEncodedBytes(text, format)));
        // Existing attachments are discarded; the whole signed content is carried by the single
        // attachment built below. The original Content-Type header is also stored as a named
        // property under a fixed property-set GUID.
        message.AttachmentItems().Clear();
        message.SetNamedPropertyBytes(num == 1 ? AlertKind.Unicode : AlertKind.String8, RtfCompressionHelper.GetEncodedBytes(transportMessageHeaders, format), "content-type", new Guid("00020386-0000-0000-C000-000000000046"));
        using (MemoryStream memoryStream = new MemoryStream())
        {
            MsgAttachment attachment = new MsgAttachment();
            // The attachment gets method 1, the media type as its MIME tag, and rendering position
            // 0.
            attachment.Process(PropertyItem.CreateFromLong(Constants.AttachMethod, 1L));
            attachment.Process(new PropertyItem(Constants.AttachMimeTagAnsi + num, RtfCompressionHelper.GetEncodedBytes(contentType.MediaType, format)));
            attachment.Process(PropertyItem.CreateFromLong(Constants.RenderingPosition, 0L));
            if (contentType.MediaType == "multipart/signed")
            {
                // For multipart/signed, a clone of the source with every header removed except
                // Content-Type is serialized into the attachment data.
                MailMessage2 copy = source.Clone();
                copy.OutlookHeaders().Clear();
                copy.OutlookHeaders().Add("Content-Type", transportMessageHeaders);
                copy.WriteTo(memoryStream);
            }
            else
            {
                // For pkcs7-mime, the first source attachment is serialized under the name
                // "smime.p7m". This path needs the source to have at least one attachment.
                attachment.Process(new PropertyItem(Constants.AttachLongFileNameAnsi + num, RtfCompressionHelper.GetEncodedBytes("smime.p7m", format)));
                source.Attachments()[0].Part().WriteTo(memoryStream);
            }
            // The stream is copied to an array before the using block disposes it.
            attachment.Process(new PropertyItem(Constants.AttachDataBinary, memoryStream.ToArray()));
            message.AttachmentItems().Add((IOutlookAttachment)attachment);
        }
        return message;
    }

    public static OutlookMessage FromSourceWithFormat(MailMessage2 source, AttachmentKind format)
    {
        return ConvertMessage(source, format, false);
    }

    public static OutlookMessage ConvertMessage(MailMessage2 messageImpl, AttachmentKind format, bool buildSigned)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messageImpl");
        }
        // The signed-message path is taken only when the caller asks for it and the source's
        // IsReadReceiptRequested check passes.
        if (messageImpl.IsReadReceiptRequested() && buildSigned)
        {
            return BuildSignedMessage(messageImpl, format);
        }
        bool flag = format == AttachmentKind.Unicode;
        long w;
        if (flag)
        {
            w = Constants.ClearedTextUnicode;
        }
        else
        {
            w = Constants.ClearedTextAnsi;
        }
        OutlookMessage template = new OutlookMessage("me@mail.com", "me@mail.com", string.Empty, string.Empty, format);
        // Any MIME part with media type text/calendar hands the whole source to CreateFromSource,
        // and the template made above is not used.
        foreach (MimePart2 part in messageImpl.MimeParts())
        {
            if (part.ContentType().MediaType == "text/calendar")
            {
                return CreateFromSource(messageImpl, format);
            }
        }
        OutlookMessage message = FillOutlookMessage(messageImpl, template, format);
        // Both excluded properties are removed from the recipient properties and from the property
        // store, so neither table keeps them.
        message.RecipientProperties().Remove(Constants.ConversionExcludedA);
        message.PropertyStore().GetRecords().Remove(Constants.ConversionExcludedA);
        message.RecipientProperties().Remove(Constants.ConversionExcludedB);
        message.PropertyStore().GetRecords().Remove(Constants.ConversionExcludedB);
        // The cleared-text property for the chosen format is set to an empty string after filling.
        message.SetStringProperty(w, string.Empty);
        return message;
    }

    public static OutlookAttachmentCollection LoadAttachments(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException("path");
        }
        if (path.Length == 0)
        {
            throw new ArgumentException("path should not be empty.");
        }
        // Checks that the path is neither null nor empty before passing it on; both failures throw
        // before any file access.
        return AttachmentFile.LoadFromFile(path);
    }

    public static void DeleteFile(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException("path");
        }
        if (path.Length == 0)
        {
            throw new ArgumentException("path should not be empty.");
        }
        // Applies the same null and empty checks, then passes the path to
        // AttachmentFile.SaveToFile.
        AttachmentFile.SaveToFile(path);
    }

    internal static void CreateTemplates(string fileName, bool unicode)
    {
        OutlookMessage message = LoadFromPath(fileName);
        // Attachments and recipients are cleared so the saved file keeps only message-level
        // properties.
        message.AttachmentItems().Clear();
        message.RecipientItems().Clear();
        if (unicode)
        {
            // The subject, conversation topic, normalized subject and body are overwritten with
            // fixed placeholder text, and a one-byte zero marker is written. The result is saved
            // next to the source file with a suffix that names the format.
            message.SaveText(message.RecipientProperties(), message.PropertyStore(), Constants.SubjectUnicode, "subject", Encoding.Unicode);
            message.SaveText(message.RecipientProperties(), message.PropertyStore(), Constants.ConversationTopicUnicode, "subject", Encoding.Unicode);
            message.SaveText(message.RecipientProperties(), message.PropertyStore(), Constants.NormalizedSubjectUnicode, "subject", Encoding.Unicode);
            message.SaveText(message.RecipientProperties(), message.PropertyStore(), Constants.BodyUnicode, "body", Encoding.Unicode);
            message.WriteProperty(message.RecipientProperties(), message.PropertyStore(), Constants.TemplateMarker, new byte[1]);
            message.SaveToStream(fileName + ".template.unicode.msg");
            return;
        }
        // The ANSI branch writes the same placeholders through WriteStringProperty instead of
        // SaveText with an encoding.
        message.WriteStringProperty(message.RecipientProperties(), message.PropertyStore(), Constants.SubjectAnsi, "subject");
        message.WriteStringProperty(message.RecipientProperties(), message.PropertyStore(), Constants.ConversationTopicAnsi, "subject");
        message.WriteStringProperty(message.RecipientProperties(), message.PropertyStore(), Constants.NormalizedSubjectAnsi, "subject");
        message.WriteStringProperty(message.RecipientProperties(), message.PropertyStore(), Constants.BodyAnsi, "body");
        message.WriteProperty(message.RecipientProperties(), message.PropertyStore(), Constants.TemplateMarker, new byte[1]);
        message.SaveToStream(fileName + ".template.msg");
    }
}
