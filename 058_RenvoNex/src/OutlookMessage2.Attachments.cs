/*
 * Builds attachment entries for an Outlook-style message from MIME parts, converts attached mail
 * messages into nested message objects, and moves named properties between messages. AddAttachment
 * and AddMessageAttachment each turn a part into bytes or into a converted message, tag it with
 * its media type in the encoding that the ResultOrder selects, and append it to the Attachments
 * list. Each new attachment's index is the attachment count at the time it is created.
 * WriteStreamProperty keeps a data entry in a table and a length entry in a property store in step
 * under one tag. FromStream reads a message back from embedded bytes, and BuildPropertyHeader
 * assembles a byte block from a fixed prefix, the current time and a fresh GUID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

using RenvoNex.Outlook;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, ICloneable, IDisposable, IOutlookMessageImpl
{
    #region Help Functions
    /// <summary>
    /// Puts data under tag in the table and data.Length under the same tag in the store, creating
    /// each entry if absent and updating it otherwise, so repeated calls leave both in step; for
    /// example, 10 bytes of data give a store entry holding 10.
    /// </summary>
    private void WriteStreamProperty(LongKeyDictionary table, VersionedPropertyStore store, long tag, byte[] data)
    {
        PropertyValue headerItem = table.GetEntry(tag);
        PropertyValue headerItem2 = store.GetEntries().GetEntry(tag);
        if (headerItem == null)
        {
            PropertyValue propertyRow = new PropertyValue(tag, null);
            propertyRow.SetDataReference(data);
            table.Add(tag, propertyRow);
        }
        else
        {
            headerItem.CopyDataFrom(data);
        }
        if (headerItem2 == null)
        {
            // The store entry keeps only the length, written as a 64-bit value, not the bytes
            // themselves.
            PropertyValue headerItem3 = new PropertyValue(tag, 6L, null);
            headerItem3.SetDataFromInt64(data.Length);
            store.GetEntries().Add(tag, headerItem3);
            return;
        }
        headerItem2.SetDataFromInt64(data.Length);
    }

    private void AddAttachment(MimeEntity2 entry, ResultOrder order, bool inline)
    {
        // Get reference
        string reference;
        if (entry.zd() != null
            && (entry.zd().IsAbsoluteUri || RtfCompression.IsGuidString(entry.GetContentId())))
        {
            reference = entry.zd().OriginalString;
        }
        else
        {
            reference = entry.GetContentId();
        }

        // Create attachment
        byte[] data;
        // The whole entry is serialized into memory, and the finally block disposes the stream
        // even if SaveTo throws.
        MemoryStream ms = new MemoryStream();
        try
        {
            entry.SaveTo(ms);
            data = ms.ToArray();
        }
        finally
        {
            ms.Dispose();
        }
        string name;
        // A missing content type gives an empty name rather than null.
        if (entry.GetContentType() == null)
        {
            name = string.Empty;
        }
        else
        {
            name = entry.GetContentType().Name;
        }
        // The index is the attachment count taken before the add at the end, so the first
        // attachment gets 0.
        OutlookAttachment attachment = new OutlookAttachment(name, reference, data, this.attachments.Count, order, inline);

        // Set property
        if (entry.GetContentType() != null && !string.IsNullOrEmpty(entry.GetContentType().MediaType))
        {
            // Unicode order writes the media type as UTF-16 under the W tag; any other order
            // writes ASCII under the A tag, where non-ASCII characters become '?'.
            if (order == ResultOrder.Unicode)
            {
                attachment.SaveEntry(new PropertyValue(ConstantTable.AttachMimeTagW, Encoding.Unicode.GetBytes(entry.GetContentType().MediaType)));
            }
            else
            {
                attachment.SaveEntry(new PropertyValue(ConstantTable.AttachMimeTagA, Encoding.ASCII.GetBytes(entry.GetContentType().MediaType)));
            }
        }

        // Add attachment to list
        ((IOutlookMessageImpl)this).Attachments.Add(attachment);
    }

    private void AddMessageAttachment(AttachmentPart part, ResultOrder order, bool inline)
    {
        string fileName;
        OutlookAttachment attachment;
        bool hasCalendar = false;

        // An rfc822 part is parsed and converted into a nested message, while any other part is
        // stored as raw bytes.
        if (part.GetContentType().MediaType == "message/rfc822")
        {
            // Convert the embedded message
            MailMessage2 message = MailMessage2.LoadFromStreamWithFormat(part.GetContentStream(), MessageFormat.GetMht());
            string name;
            // Without a part name the name comes from the parsed message; otherwise every ".eml"
            // is removed, so "note.eml" becomes "note.msg".
            if (string.IsNullOrEmpty(part.GetName()))
            {
                name = message.GetTasks();
            }
            else
            {
                name = part.GetName().Replace(".eml", string.Empty);
            }
            fileName = string.Concat(name, ".msg");

            // hasCalendar is set if any attachment of the embedded message is text/calendar.
            foreach (Attachment3 item in message.GetAttachments())
            {
                if (item.GetContentType().MediaType == "text/calendar")
                {
                    hasCalendar = true;
                }
            }

            OutlookMessage2 converted;
            // The calendar conversion needs both the calendar content-class header and a calendar
            // attachment; otherwise the generic conversion is used.
            if (message.Headers.Headers["Content-class"] == "urn:content-classes:calendarmessage" && hasCalendar)
            {
                converted = this.CreateFromCalendarItem(message);
                this.WriteNamedProperties(converted);
            }
            else
            {
                // A UTF-8 body forces Unicode conversion whatever order was requested, and the
                // result takes this message's code page.
                if (message.GetBodyEncoding() != null && message.GetBodyEncoding().Equals(Encoding.UTF8))
                {
                    converted = ParseMessageWithOptions(message, ResultOrder.Unicode);
                    converted.CodePageValue = CodePageValue;
                }
                else
                {
                    converted = ParseMessageWithOptions(message, order);
                }
                this.WriteNamedProperties(converted);
            }
            attachment = new OutlookAttachment(fileName, converted, this.attachments.Count, order, inline);
        }
        else
        {
            // Only an octet-stream part whose name ends in ".msg" has ".eml" removed, so
            // "a.eml.msg" becomes "a.msg"; other names are kept as given, including null.
            if (part.GetContentType().MediaType == "application/octet-stream" && part.GetName() != null && part.GetName().EndsWith(".msg"))
            {
                fileName = part.GetName().Replace(".eml", string.Empty);
            }
            else
            {
                fileName = part.GetName();
            }

            // Create attachment
            byte[] data;
            MemoryStream stream = new MemoryStream();
            try
            {
                part.SaveTo(stream);
                data = stream.ToArray();
            }
            finally
            {
                stream.Dispose();
            }
            attachment = new OutlookAttachment(fileName, data, this.attachments.Count, order, inline, CodePageValue);
        }

        // Set property
        if (part.GetContentType() != null && !string.IsNullOrEmpty(part.GetContentType().MediaType))
        {
            if (order == ResultOrder.Unicode)
            {
                attachment.SaveEntry(new PropertyValue(ConstantTable.AttachMimeTagW, Encoding.Unicode.GetBytes(part.GetContentType().MediaType)));
            }
            else
            {
                attachment.SaveEntry(new PropertyValue(ConstantTable.AttachMimeTagA, Encoding.ASCII.GetBytes(part.GetContentType().MediaType)));
            }
        }

        string contentId = part.Headers[HeaderNames.GetName(ErrorCode4.ContentId)];
        if (!string.IsNullOrEmpty(contentId))
        {
            // Angle brackets are stripped, so "<img1@x>" becomes "img1@x"; a value made only of
            // brackets ends up empty and writes nothing.
            contentId = contentId.TrimStart('<').TrimEnd('>');
            if (contentId.Length > 0)
            {
                long contentIdTag;
                Encoding enc;
                // Ansi selects ASCII and the A tag; every other order, not only Unicode, selects
                // UTF-16 and the W tag.
                if (order == ResultOrder.Ansi)
                {
                    contentIdTag = ConstantTable.AttachContentIdA;
                    enc = Encoding.ASCII;
                }
                else
                {
                    contentIdTag = ConstantTable.AttachContentIdW;
                    enc = Encoding.Unicode;
                }
                attachment.SaveEntry(new PropertyValue(contentIdTag, enc.GetBytes(contentId)));
                attachment.SaveEntry(PropertyValue.CreateWithTag(924057603L, 4L));
            }
        }

        // Add attachment to list
        ((IOutlookMessageImpl)this).Attachments.Add(attachment);
    }
    #endregion

    internal static OutlookMessage2 FromStream(EmbeddedMessage2 embedded)
    {
        OutlookMessage2 message;

        // Null, missing or empty data yields null instead of a message.
        if (embedded == null || embedded.GetData() == null || embedded.GetData().Length == 0)
            return null;

        using (MsgReader reader = new MsgReader(new MemoryStream(embedded.GetData())))
        {
            message = reader.ReadProperties();
            // EnsurePropertyTable runs while the reader is still open, before the using block
            // disposes it.
            message.EnsurePropertyTable();
        }

        return message;
    }

    private void WriteNamedProperties(OutlookMessage2 target)
    {
        #region Store named rows
        // Collecting the entries first means the removals below never run while the property set
        // is being enumerated.
        List<NamedPropertyEntry> properties = new List<NamedPropertyEntry>();

        foreach (NamedPropertyEntry entry in target.BuildPropertySet().GetItems())
        {
            properties.Add(entry);
        }

        foreach (NamedPropertyEntry entry in properties)
        {
            // Each tag is removed from the target's entries, its store and its pending properties
            // before being rewritten.
            target.GetEntries().Remove(entry.GetTag());
            target.GetPropertyStore().GetEntries().Remove(entry.GetTag());
            target.pendingProperties.Remove(entry.GetTag());
        }
        #endregion

        #region Store properties
        foreach (NamedPropertyEntry entry in properties)
        {
            // Entries with a nonzero named flag are written by their text id; the rest by their
            // numeric Id2.
            if (entry.GetIsNamed() != 0)
            {
                this.WriteProperty(target, (ContactKind2)entry.GetKind(), entry.GetData(), entry.GetIdText(), entry.GetPropertySetId());
            }
            else
            {
                this.WriteProperty(target, (ContactKind2)entry.GetKind(), entry.GetData(), entry.Id2, entry.GetPropertySetId());
            }
        }
        #endregion
    }

    /// <summary>
    /// Each Concat appends: a fixed 16-byte prefix, 4 zero bytes, the creation-time data for
    /// DateTime.Now, 8 zero bytes, the GUID length as a 4-byte integer (16), then the 16 GUID
    /// bytes.
    /// </summary>
    private byte[] BuildPropertyHeader()
    {
        byte[] data = null;
        byte[] bytOrderId = new byte[] { 4, 0, 0, 0, 130, 0, 224, 0, 116, 197, 183, 16, 26, 130, 224, 8 };
        PropertyValue now = PropertyValue.CreateWithFileTime(ConstantTable.CreationTime, DateTime.Now);
        // A new GUID and the current time make the block differ on every call.
        byte[] bytes = Guid.NewGuid().ToByteArray();

        data = ByteUtil.Concat(data, bytOrderId);
        data = ByteUtil.Concat(data, new byte[4]);
        data = ByteUtil.Concat(data, now.Data());
        data = ByteUtil.Concat(data, new byte[8]);
        data = ByteUtil.Concat(data, BitConverter.GetBytes(bytes.Length));
        data = ByteUtil.Concat(data, bytes);

        return data;
    }
}
