/*
 * Converts mail content into Outlook message records. Attachments and MIME parts become
 * MsgAttachment items that are added to Attachments. Each item carries a media type property, and
 * MIME parts can also carry a content ID property, encoded as ASCII or UTF-16 depending on the
 * attachment kind. Nested rfc822 parts are parsed into an inner OutlookMessage before the
 * attachment is built, and CopyProperties moves that inner message's parts back through
 * WriteTypedProperty. Open rebuilds a message from embedded stream bytes, and BuildStreamHeader
 * assembles a header from fixed bytes, the current time and a fresh GUID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Writes two things per key: the data itself into table, and a long holding data.Length into
    /// the collection returned by bag.__n41cfc0d1f2d127b04555b724(). Each is updated if it already
    /// exists and created otherwise, so for 120 bytes the size entry ends up holding 120. data must
    /// not be null, because data.Length would throw after the table has already been changed.
    /// </summary>
    private void WriteProperty(PropertyTable table, PropertyBag bag, long key, byte[] data)
    {
        PropertyItem entry = table.EntryByKey(key);
        if (entry == null)
        {
            PropertyItem created = new PropertyItem(key, (byte[])null);
            created.SetDataReference(data);
            table.__n5feceb66ffc86f38d952786c(key, created);
        }
        else
        {
            entry.SetData(data);
        }

        PropertyItem size = bag.__n41cfc0d1f2d127b04555b724().__n6b86b273ff34fce19d6b804e(key);
        if (size == null)
        {
            PropertyItem sizeItem = new PropertyItem(key, 6L, (byte[])null);
            sizeItem.SetLongData((long)data.Length);
            bag.__n41cfc0d1f2d127b04555b724().__n5feceb66ffc86f38d952786c(key, sizeItem);
        }
        else
        {
            size.SetLongData((long)data.Length);
        }
    }

    /// <summary>
    /// The location is ContentLocation's original string only when ContentLocation is present and
    /// is either absolute or paired with a ContentId that IsBracedGuid accepts. Otherwise ContentId
    /// is used, so a relative "img.png" with id "a1@x" gives "a1@x".
    /// </summary>
    private void AddAttachment(Attachment2 attachment, AttachmentKind kind, bool embedded)
    {
        string location;
        if (attachment.get_ContentLocation() != null
            && (attachment.get_ContentLocation().IsAbsoluteUri || RtfCompressionHelper.IsBracedGuid(attachment.ContentId())))
        {
            location = attachment.get_ContentLocation().OriginalString;
        }
        else
        {
            location = attachment.ContentId();
        }

        byte[] data;
        using (MemoryStream stream = new MemoryStream())
        {
            attachment.__n4e07408562bedb8b60ce05c1(stream);
            data = stream.ToArray();
        }

        // A missing ContentType gives an empty name rather than null.
        string name = attachment.ContentType() == null ? string.Empty : attachment.ContentType().Name;
        // Tally.Count is read before the new item is added.
        MsgAttachment item = new MsgAttachment(name, location, data, Tally.Count, kind, embedded);

        if (attachment.ContentType() != null && !string.IsNullOrEmpty(attachment.ContentType().MediaType))
        {
            // Any kind other than Unicode stores the media type as ASCII under ywl, where
            // Encoding.ASCII turns non-ASCII characters into '?'. Unicode stores it as UTF-16
            // under ywn.
            if (kind != AttachmentKind.Unicode)
            {
                item.Process(new PropertyItem(Constants.ywl, Encoding.ASCII.GetBytes(attachment.ContentType().MediaType)));
            }
            else
            {
                item.Process(new PropertyItem(Constants.ywn, Encoding.Unicode.GetBytes(attachment.ContentType().MediaType)));
            }
        }

        ((IOutlookMessageImpl)this).Attachments.Add((IOutlookAttachment)item);
    }

    private void AddMailPart(AttachmentPart part, AttachmentKind kind, bool embedded)
    {
        MsgAttachment item;
        bool isCalendar = false;

        // For an rfc822 part, the file name is the part's string with every ".eml" removed, or the
        // parsed message's Comments() when that string is empty, and then ".msg" is appended. For
        // example, "note.eml" becomes "note.msg".
        if (part.ContentType().MediaType == "message/rfc822")
        {
            MailMessage2 message = MailMessage2.ParseStream(part.ContentStream(), MessageFormat.Eml());

            string baseName;
            if (string.IsNullOrEmpty(part.__n5feceb66ffc86f38d952786c()))
            {
                baseName = message.Comments();
            }
            else
            {
                baseName = part.__n5feceb66ffc86f38d952786c().Replace(".eml", string.Empty);
            }
            string fileName = string.Concat(baseName, ".msg");

            foreach (MimePart2 child in message.__n4e07408562bedb8b60ce05c1())
            {
                if (child.zu().MediaType == "text/calendar")
                {
                    isCalendar = true;
                }
            }

            OutlookMessage inner;
            // The calendar route needs both the Content-class header value and at least one
            // text/calendar child. Otherwise, a UTF-8 message is built as Unicode and inherits
            // currentCodePage, and any other message uses the caller's kind.
            if (message.Body3.txx().Get("Content-class") == "urn:content-classes:calendarmessage" && isCalendar)
            {
                inner = this.FromMimeMessage(message);
                this.CopyProperties(inner);
            }
            else
            {
                if (message.__n5feceb66ffc86f38d952786c() != null && message.__n5feceb66ffc86f38d952786c().Equals(Encoding.UTF8))
                {
                    inner = FromSourceWithFormat(message, AttachmentKind.Unicode);
                    inner.currentCodePage = currentCodePage;
                }
                else
                {
                    inner = FromSourceWithFormat(message, kind);
                }
                this.CopyProperties(inner);
            }

            item = new MsgAttachment(fileName, inner, Tally.Count, kind, embedded);
        }
        else
        {
            string fileName;
            if (part.ContentType().MediaType == "application/octet-stream"
                && part.__n5feceb66ffc86f38d952786c() != null
                && part.__n5feceb66ffc86f38d952786c().EndsWith(".msg"))
            {
                fileName = part.__n5feceb66ffc86f38d952786c().Replace(".eml", string.Empty);
            }
            else
            {
                fileName = part.__n5feceb66ffc86f38d952786c();
            }

            byte[] data;
            using (MemoryStream stream = new MemoryStream())
            {
                part.__n4e07408562bedb8b60ce05c1(stream);
                data = stream.ToArray();
            }

            // Only this raw-data branch passes currentCodePage to the attachment.
            item = new MsgAttachment(fileName, data, Tally.Count, kind, embedded, currentCodePage);
        }

        if (part.ContentType() != null && !string.IsNullOrEmpty(part.ContentType().MediaType))
        {
            if (kind != AttachmentKind.Unicode)
            {
                item.Process(new PropertyItem(Constants.ywl, Encoding.ASCII.GetBytes(part.ContentType().MediaType)));
            }
            else
            {
                item.Process(new PropertyItem(Constants.ywn, Encoding.Unicode.GetBytes(part.ContentType().MediaType)));
            }
        }

        // TrimStart and TrimEnd strip every leading '<' and trailing '>', so "<a1@b>" becomes
        // "a1@b". "<>" becomes empty and is skipped by the next check.
        string contentId = part.mimePart.fbf()[AttributeKeys.img(SearchScope.ContentId)];
        if (!string.IsNullOrEmpty(contentId))
        {
            contentId = contentId.TrimStart(new char[] { '<' }).TrimEnd(new char[] { '>' });
            if (contentId.Length > 0)
            {
                // Unlike the media-type rule above, only Ansi selects ASCII here, and every other
                // kind is written as UTF-16.
                long propertyId = kind == AttachmentKind.Ansi ? Constants.yui : Constants.yuk;
                Encoding encoding = kind == AttachmentKind.Ansi ? Encoding.ASCII : Encoding.Unicode;
                item.Process(new PropertyItem(propertyId, encoding.GetBytes(contentId)));
                // A fixed long property is added whenever a content ID is stored.
                item.Process(PropertyItem.CreateFromLong(924057603L, 4L));
            }
        }

        ((IOutlookMessageImpl)this).Attachments.Add((IOutlookAttachment)item);
    }

    /// <summary>
    /// Returns null for a missing property, missing bytes or zero-length bytes. The reader is
    /// disposed when the method returns, after EnsureRootStorage has run on the message it read.
    /// </summary>
    internal static OutlookMessage Open(EmbeddedStreamProperty property)
    {
        if (property == null)
        {
            return null;
        }
        if (property.Bytes() == null)
        {
            return null;
        }
        if (property.Bytes().Length == 0)
        {
            return null;
        }

        using (MsgReader reader = new MsgReader(new MemoryStream(property.Bytes())))
        {
            OutlookMessage message = reader.ReadProperties();
            message.EnsureRootStorage();
            return message;
        }
    }

    private void CopyProperties(OutlookMessage source)
    {
        // The parts are collected into a list first, so the removals below run against a fixed set
        // taken before the source collections change.
        List<MessagePart> parts = new List<MessagePart>();
        foreach (MessagePart part in source.ToPropertyList().__n4b227777d4dd1fc61c6f884f())
        {
            parts.Add(part);
        }

        foreach (MessagePart part in parts)
        {
            // Each part's RawId is passed to three of the source's collections before any property
            // is written to this message.
            source.GetRecords().__n5feceb66ffc86f38d952786c(part.RawId());
            source.PropertyStore().__n41cfc0d1f2d127b04555b724().__n5feceb66ffc86f38d952786c(part.RawId());
            source.tob.__n5feceb66ffc86f38d952786c(part.RawId());
        }

        foreach (MessagePart part in parts)
        {
            // The fourth argument comes from azo() when azp() is nonzero and from azn otherwise.
            if (part.azp() != 0)
            {
                this.WriteTypedProperty(source, (AlertKind)part.Kind(), part.Bytes(), part.azo(), part.azr());
            }
            else
            {
                this.WriteTypedProperty(source, (AlertKind)part.Kind(), part.Bytes(), part.azn, part.azr());
            }
        }
    }

    /// <summary>
    /// The header is built by appending segments with ByteUtil.vpd, starting from null. The
    /// segments are 16 fixed bytes, 4 zero bytes, the timestamp property's bytes, 8 zero bytes, the
    /// GUID length and then the GUID. If the timestamp bytes take T bytes, the header is 48 + T
    /// bytes long.
    /// </summary>
    private byte[] BuildStreamHeader()
    {
        byte[] header = null;
        byte[] reserved1 = new byte[] { 0x04, 0x00, 0x00, 0x00, 0x82, 0x00, 0xE0, 0x00, 0x74, 0xC5, 0xB7, 0x10, 0x1A, 0x82, 0xE0, 0x08 };
        // DateTime.Now is local time, so together with the new GUID each call gives a different
        // header.
        PropertyItem timestamp = PropertyItem.CreateFromDate(Constants.zbe, DateTime.Now);
        byte[] id = Guid.NewGuid().ToByteArray();

        header = ByteUtil.vpd(header, reserved1);
        header = ByteUtil.vpd(header, new byte[4]);
        header = ByteUtil.vpd(header, timestamp.Bytes());
        header = ByteUtil.vpd(header, new byte[8]);
        // ToByteArray always returns 16 bytes, so this field holds 16, written by BitConverter in
        // the machine's byte order.
        header = ByteUtil.vpd(header, BitConverter.GetBytes(id.Length));
        header = ByteUtil.vpd(header, id);
        return header;
    }
}
