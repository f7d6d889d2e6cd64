/*
 * Turns parsed MIME parts into Outlook attachments on this message and keeps MAPI property stores
 * in step. AddBodyAttachment and AddMessageAttachment serialize or convert a part, wrap it in an
 * OutlookAttachment, and commit its MIME type and content id as ASCII or Unicode properties
 * depending on the format. An attached rfc822 message becomes an embedded OutlookMessage, and
 * WriteNamedProperties then re-registers its named properties through this message.
 * WriteStorageEntry and WriteStreamProperty add a property when its tag is missing and overwrite
 * it otherwise. Load rebuilds a message from embedded storage bytes, and BuildEntryId assembles an
 * identifier from fixed bytes, the current time and a new GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Messages;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

[System.ComponentModel.LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Copies A_1 into the writer's store: a missing tag gets a new property built from A_1's tag
    /// and values, while an existing one gets A_1's data and a replaced value list.
    /// </summary>
    private void WriteStorageEntry(AttachmentStreamWriter A_0, MapiProperty A_1)
    {
        var mapiProp = A_0.GetStore().GetProperty(A_1.Tag());
        if (mapiProp == null)
        {
            mapiProp = new MapiProperty(A_1.Tag(), A_1.Values());
            A_0.GetStore().Add(A_1.Tag(), mapiProp);
            return;
        }
        mapiProp.SetData(A_1.Data());
        // Clearing first keeps values of the earlier entry from remaining beside A_1's values.
        mapiProp.Values().Clear();
        foreach (object obj3 in A_1.Values())
        {
            mapiProp.Values().Add(obj3);
        }
    }

    /// <summary>
    /// Stores payload A_3 under tag A_2 in bag A_0 and records its length under the same tag in
    /// A_1's store, so the bytes and their size entry stay paired; A_3 must not be null because its
    /// Length is read.
    /// </summary>
    private void WriteStreamProperty(PropertyBag2 A_0, PropertyStreamBase A_1, long A_2, byte[] A_3)
    {
        MapiProperty prop = A_0.GetProperty(A_2);
        if (prop == null)
        {
            prop = new MapiProperty(A_2, (byte[])null);
            prop.SetRawData(A_3);
            A_0.Add(A_2, prop);
        }
        else
        {
            prop.SetData(A_3);
        }
        // For a 120-byte payload the entry in A_1's store holds 120, whether it is newly created
        // or already present.
        MapiProperty innerProp = A_1.GetStore().GetProperty(A_2);
        if (innerProp == null)
        {
            MapiProperty embeddedMessageProperty = new MapiProperty(A_2, 6L, (byte[])null);
            embeddedMessageProperty.SetLongData(A_3.Length);
            A_1.GetStore().Add(A_2, embeddedMessageProperty);
        }
        else
        {
            innerProp.SetLongData(A_3.Length);
        }
    }

    private void AddBodyAttachment(AttachmentItem A_0, OutlookMessageFormat A_1, bool A_2)
    {
        string contentLocation;
        byte[] prop;
        OutlookAttachment att;
        // The location's original string is used only when it is an absolute URI or when the
        // content id passes IsGuidString; otherwise the content id is used and may be null.
        if ((A_0.ContentLocation() != null) && (A_0.ContentLocation().IsAbsoluteUri || RtfCompression.IsGuidString(A_0.ContentId())))
        {
            contentLocation = A_0.ContentLocation().OriginalString;
        }
        else
        {
            contentLocation = A_0.ContentId();
        }
        using (MemoryStream stream = new MemoryStream())
        {
            // The whole item is written to memory and its bytes become the attachment data.
            A_0.WriteTo(stream);
            prop = stream.ToArray();
        }
        string name;
        if (A_0.ContentType() != null)
        {
            name = A_0.ContentType().Name;
        }
        else
        {
            name = string.Empty;
        }
        // The current attachmentList count is passed as the new attachment's index, and it is read
        // before the Add at the end of the method.
        att = new OutlookAttachment(name, contentLocation, prop, this.attachmentList.Count, A_1, A_2);
        if ((A_0.ContentType() != null) && !string.IsNullOrEmpty(A_0.ContentType().MediaType))
        {
            // Any format other than Unicode takes the ASCII tag and encoding.
            if (A_1 == OutlookMessageFormat.Unicode)
            {
                att.Commit(new MapiProperty(ConstantHolder.AttachMimeTagUnicode, System.Text.Encoding.Unicode.GetBytes(A_0.ContentType().MediaType)));
            }
            else
            {
                att.Commit(new MapiProperty(ConstantHolder.AttachMimeTagAscii, System.Text.Encoding.ASCII.GetBytes(A_0.ContentType().MediaType)));
            }
        }
        ((IOutlookMessageImpl)this).Attachments.Add(att);
    }

    private void AddMessageAttachment(MimePart A_0, OutlookMessageFormat A_1, bool A_2)
    {
        string atNodeName;
        OutlookAttachment attachment;
        OutlookMessage embedded;
        bool flag = false;
        // An rfc822 part is parsed and stored as an embedded message, and any other part is stored
        // as its raw bytes.
        if (A_0.ContentType().MediaType == "message/rfc822")
        {
            EmailMessage message = EmailMessage.Load(A_0.ContentStream(), MessageFormat.Eml());
            string baseName;
            if (string.IsNullOrEmpty(A_0.GetFileName()))
            {
                // Without a file name the message id is the base name; otherwise every ".eml" is
                // removed, so "note.eml" becomes "note.msg".
                baseName = message.GetMessageId();
            }
            else
            {
                baseName = A_0.GetFileName().Replace(".eml", string.Empty);
            }
            atNodeName = string.Concat(baseName, ".msg");
            foreach (MimePart3 view in message.GetViews())
            {
                if (view.ContentType().MediaType == "text/calendar")
                {
                    flag = true;
                }
            }
            // The calendar path needs both the calendarmessage content class and at least one
            // text/calendar view; failing that, a UTF-8 body forces Unicode format regardless of
            // A_1.
            if ((message.Envelope.GetHeaders().Get("Content-class") == "urn:content-classes:calendarmessage") && flag)
            {
                embedded = this.CreateFromMailItem(message);
            }
            else if ((message.GetBodyEncoding() != null) && message.GetBodyEncoding().Equals(Encoding.UTF8))
            {
                embedded = FromMessageImplFormat(message, OutlookMessageFormat.Unicode);
                embedded.codePageCache = codePageCache;
            }
            else
            {
                embedded = FromMessageImplFormat(message, A_1);
            }
            this.WriteNamedProperties(embedded);
            attachment = new OutlookAttachment(atNodeName, embedded, attachmentList.Count, A_1, A_2);
        }
        else
        {
            if ((A_0.ContentType().MediaType == "application/octet-stream") && (A_0.GetFileName() != null) && A_0.GetFileName().EndsWith(".msg"))
            {
                // Removes every ".eml" in the name, so "a.eml.msg" becomes "a.msg"; other parts
                // keep their file name, which may be null.
                atNodeName = A_0.GetFileName().Replace(".eml", string.Empty);
            }
            else
            {
                atNodeName = A_0.GetFileName();
            }
            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                A_0.WriteTo(stream);
                data = stream.ToArray();
            }
            attachment = new OutlookAttachment(atNodeName, data, attachmentList.Count, A_1, A_2, codePageCache);
        }
        if ((A_0.ContentType() != null) && !string.IsNullOrEmpty(A_0.ContentType().MediaType))
        {
            if (A_1 == OutlookMessageFormat.Unicode)
            {
                attachment.Commit(new MapiProperty(ConstantHolder.AttachMimeTagUnicode, Encoding.Unicode.GetBytes(A_0.ContentType().MediaType)));
            }
            else
            {
                attachment.Commit(new MapiProperty(ConstantHolder.AttachMimeTagAscii, Encoding.ASCII.GetBytes(A_0.ContentType().MediaType)));
            }
        }
        string cid = A_0.Body.GetHeaders()[HeaderNames.GetName(MailHeaderID.ContentID)];
        if (!string.IsNullOrEmpty(cid))
        {
            // Leading '<' and trailing '>' characters are stripped, so "<img1@host>" becomes
            // "img1@host".
            string tailID = cid;
            char[] charsToTrim = new char[] { '<' };
            tailID = tailID.TrimStart(charsToTrim);
            char[] chArray2 = new char[] { '>' };
            tailID = tailID.TrimEnd(chArray2);
            // A header made only of angle brackets leaves an empty id, and then no content id
            // properties are written.
            if (tailID.Length > 0)
            {
                long tag;
                Encoding encoding;
                // Here any format other than ASCII takes the Unicode tag and encoding.
                if (A_1 == OutlookMessageFormat.ASCII)
                {
                    tag = ConstantHolder.AttachContentIdAscii;
                    encoding = Encoding.ASCII;
                }
                else
                {
                    tag = ConstantHolder.AttachContentIdUnicode;
                    encoding = Encoding.Unicode;
                }
                attachment.Commit(new MapiProperty(tag, encoding.GetBytes(tailID)));
                // This extra long-valued property is committed only along with a stored content
                // id.
                attachment.Commit(MapiProperty.CreateFromLong(924057603L, 4L));
            }
        }
        ((IOutlookMessageImpl)this).Attachments.Add(attachment);
    }

    internal static OutlookMessage Load(EmbeddedStorage A_0)
    {
        // Returns null for null storage, null data or zero-length data; otherwise the MSG bytes
        // are parsed and the reader is disposed when the method returns.
        if (((A_0 != null) && (A_0.Data() != null)) && (A_0.Data().Length != 0))
        {
            using (MsgReader pack = new MsgReader(new MemoryStream(A_0.Data())))
            {
                OutlookMessage impl = pack.ReadMessage();
                // The parsed message gets its property store ensured before it is handed back.
                impl.EnsurePropertyStore();
                return impl;
            }
        }
        return null;
    }

    private void WriteNamedProperties(OutlookMessage A_0)
    {
        // The entries are copied to a list first, so the removals below do not change the sequence
        // that is being read.
        List<HeaderField> guids = new List<HeaderField>();
        foreach (HeaderField guid in A_0.CollectNamedProperties().GetEntries())
        {
            guids.Add(guid);
        }
        foreach (HeaderField guid3 in guids)
        {
            // Each tag is dropped from the message store, the MAPI property store and nameIndex
            // before it is re-added.
            A_0.GetStore().Remove(guid3.Tag());
            A_0.GetMapiProperties().GetStore().Remove(guid3.Tag());
            A_0.nameIndex.Remove(guid3.Tag());
        }
        foreach (HeaderField guid2 in guids)
        {
            // A kind of 0 registers the property by numeric Id, and any other kind registers it by
            // string Name.
            if (guid2.Kind() != 0)
            {
                this.SetNamedProperty(A_0, (OutlookPropertyType) guid2.PropertyType(), guid2.PropertySet(), guid2.Name(), guid2.Value());
            }
            else
            {
                this.SetNamedProperty(A_0, (OutlookPropertyType) guid2.PropertyType(), guid2.PropertySet(), guid2.Id, guid2.Value());
            }
        }
    }

    private byte[] BuildEntryId()
    {
        byte[] datas = null;
        // Layout: these 16 fixed bytes, 4 zero bytes, the creation-time data, 8 zero bytes, the
        // GUID length as a 4-byte int in platform byte order, then the GUID.
        byte[] flagBytes = new byte[] { 0x4, 0x0, 0x0, 0x0, 0x82, 0x0, 0xe0, 0x0, 0x74, 0xc5, 0xb7, 0x10, 0x1a, 0x82, 0xe0, 0x8 };
        MapiProperty time = MapiProperty.CreateFromDateTime(ConstantHolder.CreationTime, DateTime.Now);
        // DateTime.Now and a new GUID make the result differ on every call.
        byte[] guidBytes = Guid.NewGuid().ToByteArray();
        datas = ByteArrayHelper.Concat(datas, flagBytes);
        datas = ByteArrayHelper.Concat(datas, new byte[4]);
        datas = ByteArrayHelper.Concat(datas, time.Data());
        datas = ByteArrayHelper.Concat(datas, new byte[8]);
        datas = ByteArrayHelper.Concat(datas, BitConverter.GetBytes(guidBytes.Length));
        datas = ByteArrayHelper.Concat(datas, guidBytes);
        return datas;
    }
}
