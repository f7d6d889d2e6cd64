/*
 * Property writing for a message object: named-property lookups by numeric id or by name, which
 * return 1 when nothing matches, and setters that use that result to either reuse an existing tag
 * or register a new one with the attachment collection before saving the value. The two clone
 * methods copy the message, flush the copy's own property tables and those of each recipient and
 * attachment into their stores, then stamp a state tag. A set of override callbacks fills the
 * recipient and attachment lists and the cached stores as data is fed in. A MIME mail message can
 * also be turned into a new message, preferring one built from an embedded calendar part.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

using RenvoNex;
using RenvoNex.Outlook;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Returns the tag of the first entry whose Id2 equals id, scanning the entries from
    /// BuildPropertySet in order. When none matches it returns 1, which SetNamedProperty reads as
    /// "not registered yet".
    /// </summary>
    internal long ReadPropertyLong(EncodingCode id)
    {
        foreach (NamedPropertyEntry namedPropertyEntry in this.BuildPropertySet().GetItems())
        {
            if ((long)(ulong)namedPropertyEntry.Id2 == (int)id)
            {
                return namedPropertyEntry.Tag();
            }
        }
        return 1L;
    }

    /// <summary>
    /// The copy's top-level entries, its property set, and each recipient's and attachment's
    /// property tables are written into their matching stores through WriteObjectProperties.
    /// </summary>
    internal OutlookMessage2 CloneDeep()
    {
        OutlookMessage2 outlookMessage = (OutlookMessage2)Clone();
        WriteObjectProperties(outlookMessage.GetEntries(), outlookMessage.GetPropertyStore());
        WriteObjectProperties(outlookMessage.GetPropertySet(), outlookMessage.GetPropertyStore());
        foreach (IOutlookRecipient outlookRecipient in outlookMessage.GetRecipients())
        {
            OutlookRecipient recipient = (OutlookRecipient)outlookRecipient;
            WriteObjectProperties(recipient.GetPropertyTable(), recipient.GetNestedProperties());
        }
        foreach (IOutlookAttachment outlookAttachment in outlookMessage.GetAttachments())
        {
            OutlookAttachment attachment = (OutlookAttachment)outlookAttachment;
            WriteObjectProperties(attachment.GetNamedProperties(), attachment.GetRootStorage());
        }
        // Written after every flush, so this fixed value is what the copy's store holds for the
        // state tag on return.
        PropertyValue value = PropertyValue.CreateWithTag(ConstantTable.MessageStateTag, 265849L);
        outlookMessage.GetPropertyStore().GetEntries().Set(ConstantTable.MessageStateTag, value);
        return outlookMessage;
    }

    /// <summary>
    /// Same shape as CloneDeep but flushes with WriteRecipientProperties, flushes pendingProperties
    /// instead of the property set, and stamps a different state value.
    /// </summary>
    internal OutlookMessage2 CopyAll()
    {
        OutlookMessage2 outlookMessage = (OutlookMessage2)Clone();
        WriteRecipientProperties(outlookMessage.GetEntries(), outlookMessage.GetPropertyStore());
        WriteRecipientProperties(outlookMessage.pendingProperties, outlookMessage.GetPropertyStore());
        foreach (IOutlookRecipient outlookRecipient in outlookMessage.GetRecipients())
        {
            WriteRecipientProperties(((OutlookRecipient)outlookRecipient).GetPropertyTable(), ((OutlookRecipient)outlookRecipient).GetNestedProperties());
        }
        foreach (IOutlookAttachment outlookAttachment in outlookMessage.GetAttachments())
        {
            WriteRecipientProperties(((OutlookAttachment)outlookAttachment).GetNamedProperties(), ((OutlookAttachment)outlookAttachment).GetRootStorage());
        }
        PropertyValue value = PropertyValue.CreateWithTag(ConstantTable.MessageStateTag, 3705L);
        outlookMessage.GetPropertyStore().GetEntries().Set(ConstantTable.MessageStateTag, value);
        return outlookMessage;
    }

    /// <summary>
    /// A null or empty name throws ArgumentException. Matching is ordinal and ignores case, so
    /// "Subject" matches "SUBJECT". Entries with no id text are skipped, and 1 is returned when
    /// nothing matches.
    /// </summary>
    internal long FindPropertyByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentException("name");
        }
        foreach (NamedPropertyEntry namedPropertyEntry in this.BuildPropertySet().GetItems())
        {
            if (namedPropertyEntry.GetIdText() != null && name.Equals(namedPropertyEntry.GetIdText(), StringComparison.OrdinalIgnoreCase))
            {
                return namedPropertyEntry.Tag();
            }
        }
        return 1L;
    }

    /// <summary>
    /// A recipient type other than To, Cc or Bcc leaves the tag at 0.
    /// </summary>
    internal void BuildRecipientNames(OutlookRecipientType recipientType)
    {
        long num = 0L;
        if (recipientType == OutlookRecipientType.To)
        {
            num = ConstantTable.DisplayToTag;
        }
        if (recipientType == OutlookRecipientType.Cc)
        {
            num = ConstantTable.DisplayCcTag;
        }
        if (recipientType == OutlookRecipientType.Bcc)
        {
            num = ConstantTable.DisplayBccTag;
        }
        string text = string.Empty;
        // Names of matching recipients are joined in list order with "; ", so X and Y give "X; Y";
        // with no match the text stays empty.
        foreach (IOutlookRecipient outlookRecipient in ((IOutlookMessageImpl)this).Recipients)
        {
            OutlookRecipient recipient = (OutlookRecipient)outlookRecipient;
            if (outlookRecipient.RecipientType != recipientType)
            {
                continue;
            }
            if (text != string.Empty)
            {
                text += "; ";
            }
            text += outlookRecipient.DisplayName;
        }
        // With the Unicode flag the value is UTF-16 under the tag one higher than the chosen one;
        // otherwise it is encoded with the message's code page under the chosen tag.
        PropertyValue value = this.HasUnicodeFlag() ? new PropertyValue(num + 1L, Encoding.Unicode.GetBytes(text)) : new PropertyValue(num, Encoding.GetEncoding(this.CodePage).GetBytes(text));
        this.SaveEntry(value);
    }

    /// <summary>
    /// Does nothing when there are no attachments, and never clears HasAttachment.
    /// </summary>
    internal void EnsureAttachmentFlag()
    {
        OutlookMessageFlags flags = ((IOutlookMessageImpl)this).Flags;
        if (((IOutlookMessageImpl)this).Attachments.Count > 0)
        {
            // The prefix entry is saved on each call while attachments exist, whereas the flag is
            // only rewritten when it is missing.
            this.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.AttachmentPrefixTag, prefixBytes));
            if ((flags & OutlookMessageFlags.HasAttachment) != OutlookMessageFlags.HasAttachment)
            {
                this.SetMessageFlags(flags | OutlookMessageFlags.HasAttachment);
            }
        }
    }

    /// <summary>
    /// id is narrowed to int before the lookup, so only its low 32 bits take part in the match.
    /// </summary>
    internal void SetNamedProperty(ContactKind2 kind, byte[] data, long id, Guid propertySet)
    {
        long num = this.ReadPropertyLong((EncodingCode)(int)id);
        PropertyValue value;
        // A result of 1 means no entry has this id, so a new tag is computed from kind and the id
        // and property set are registered with the attachment collection. An existing tag is
        // reused without registering again.
        if (num == 1L)
        {
            num = this.GetAttachmentCollection().ComputePropertyTag(kind);
            value = PropertyValue.CreateWithBytes(num, data);
            this.GetAttachmentCollection().SetPropertyById(value, id, propertySet);
        }
        else
        {
            value = PropertyValue.CreateWithBytes(num, data);
        }
        this.SaveEntry(value);
    }

    /// <summary>
    /// Same as SetNamedProperty but looked up by name, so a null or empty name throws through
    /// FindPropertyByName.
    /// </summary>
    internal void SetNamedPropertyByName(ContactKind2 kind, byte[] data, string name, Guid propertySet)
    {
        long num = this.FindPropertyByName(name);
        PropertyValue value;
        if (num == 1L)
        {
            num = this.GetAttachmentCollection().ComputePropertyTag(kind);
            value = PropertyValue.CreateWithBytes(num, data);
            this.GetAttachmentCollection().SetPropertyByName(value, name, propertySet);
        }
        else
        {
            value = PropertyValue.CreateWithBytes(num, data);
        }
        this.SaveEntry(value);
    }

    /// <summary>
    /// A new tag is always computed and registered on this message's collection, yet the value is
    /// saved on target. A string key registers by name, a uint key by id, and any other key
    /// registers nothing while still saving the value.
    /// </summary>
    internal long WriteProperty(OutlookMessage2 target, ContactKind2 kind, byte[] data, object key, Guid propertySet)
    {
        long num = this.GetAttachmentCollection().ComputePropertyTag(kind);
        PropertyValue value = PropertyValue.CreateWithBytes(num, data);
        if (key is string)
        {
            this.GetAttachmentCollection().SetPropertyByName(value, (string)key, propertySet);
        }
        else if (key is uint)
        {
            this.GetAttachmentCollection().SetPropertyById(value, (long)((ulong)((uint)key)), propertySet);
        }
        target.SaveEntry(value);
        return num;
    }

    internal override void WriteFolder(OutlookAttachment attachment, long position, long tag)
    {
        WriteMessage(this, attachment);
        this.attachments.Add(attachment);
    }

    internal override void WritePage(OutlookRecipient recipient, long position, long tag)
    {
        this.recipients.Add(recipient);
    }

    internal override void WriteValue(long number, long type, long tag)
    {
        // The low four bytes of number are stored little-endian, e.g. 300 is stored as 44, 1, 0, 0.
        byte[] array = new byte[4];
        array[0] = (byte)(number & 255L);
        array[1] = (byte)((number >> 8) & 255L);
        array[2] = (byte)((number >> 16) & 255L);
        array[3] = (byte)((number >> 24) & 255L);
        // Replaces any value already held in cachedStream for this tag.
        PropertyValue value = new PropertyValue(tag, PropertyValue.DefaultKind, array);
        this.cachedStream.Set(tag, value);
    }

    /// <summary>
    /// cachedData.Entries always takes the value, but cachedStream only takes it when the tag is
    /// absent, so a value put there earlier by WriteValue or WriteRecord is kept. This relies on
    /// cachedData, which WriteNote sets.
    /// </summary>
    internal override void WriteRecordAt(PropertyValue value, long type, long tag)
    {
        this.cachedData.Entries.Set(tag, value);
        if (!this.cachedStream.ContainsKey(tag))
        {
            this.cachedStream.Set(tag, value);
        }
    }

    /// <summary>
    /// A store that is not an OutlookPropertyStore makes the cast throw InvalidCastException.
    /// </summary>
    internal override void WriteNote(VersionedPropertyStore store, long type, long tag)
    {
        this.cachedData = (OutlookPropertyStore)store;
    }

    /// <summary>
    /// Every tag goes to cachedStream; all but one fixed tag are also queued in pendingProperties,
    /// which CopyAll later flushes.
    /// </summary>
    internal override void WriteRecord(PropertyValue value, long type, long tag)
    {
        if (tag != 269025310L)
        {
            this.pendingProperties.Set(tag, value);
        }
        this.cachedStream.Set(tag, value);
    }

    internal override void WriteExtended(NamedPropertyStore store)
    {
        this.cachedHeaders = store;
    }

    private static OutlookMessage2 ParseMessage(MailMessage2 message, ResultOrder order)
    {
        OutlookMessage2 outlookMessage = new OutlookMessage2();
        // Each text/calendar part whose calendar loads replaces the message built so far, so the
        // last such part wins. The sender address is empty when there is no From.
        foreach (Attachment3 part in message.GetMimeParts())
        {
            if (part.GetContentType().MediaType == "text/calendar")
            {
                // The stream is rewound before loading so the calendar is read from its start.
                if (part.GetStream().Position != 0L)
                {
                    part.GetStream().Seek(0L, SeekOrigin.Begin);
                }
                CalendarObject calendar = CalendarObject.Load(part.GetStream());
                if (calendar != null)
                {
                    string from = (message.From() != null) ? message.From().Address : string.Empty;
                    outlookMessage = CreateFromMime(calendar, order, from);
                }
            }
        }
        // Attachments go onto whichever message came out of the calendar loop, or the empty one if
        // no calendar loaded.
        foreach (Attachment attachment in message.Attachments())
        {
            outlookMessage.AddAttachment(attachment.GetStore(), order, true);
        }
        // The mail body is written only when tasks text, a body and a sender are all present.
        if (!string.IsNullOrEmpty(message.GetTasks()) && message.Body() != null && message.From() != null)
        {
            outlookMessage.WriteMessage(message, order);
        }
        outlookMessage.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.InitialStateTag, 0L));
        return outlookMessage;
    }
}
