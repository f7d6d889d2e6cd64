/*
 * Builds and converts Outlook message objects from MAPI property bags and routes property writes
 * into this message's stores. FromProperties reads a bag's string, binary and fixed-size values
 * into the message and attachment storage. ToUnicode and ToAnsi rewrite a clone's storage trees
 * and set a different store support mask on each. The named-property helpers look up a tag through
 * CollectNamedProperties and allocate and register one through GetPropertyResolver when none is
 * found. The Write* overrides receive values during storage processing and place them in store,
 * MessageStorage or AttachmentStorage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;

[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Rejects a null bag, but the code page is read before the empty check, so an empty bag still
    /// throws ArgumentException. Only properties with data and either a "__substg1.0_" label or an
    /// empty label are copied; all others are skipped.
    /// </summary>
    internal static OutlookMessage
     FromProperties(PropertyBag2 properties, bool removeNamedProperties)
    {
        if (properties == null)
        {
            throw new ArgumentNullException("properties");
        }

        // ASCII is the default code page when the bag has no MessageCodePage entry.
        int codePage;
        if (properties.Contains(ConstantHolder.MessageCodePage))
        {
            codePage = properties.Get(ConstantHolder.MessageCodePage).ReadInt32();
        }
        else
        {
            codePage = Encoding.ASCII.CodePage;
        }

        if (properties.Count == 0)
        {
            throw new ArgumentException("properties should not be empty.");
        }

        if (removeNamedProperties)
        {
            // The keys are copied into an array first, so Remove does not change the collection
            // being looped over.
            long[] keys = new long[properties.Count];
            properties.GetKeys().CopyTo(keys, 0);
            for (int index = 0; index < keys.Length; index++)
            {
                long key = keys[index];
                // The property id sits in the upper 16 bits, so 0x8001001E >> 16 = 0x8001 is
                // removed, while 0x0037001F >> 16 = 0x0037 is kept.
                if ((key >> 16) >= 0x8000 && (key >> 16) <= 0xFFFE)
                {
                    properties.Remove(key);
                }
            }
        }

        OutlookMessage msg = new OutlookMessage(properties);
        IDictionaryEnumerator enumerator = properties.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                MapiProperty property = (MapiProperty)entry.Value;
                if (property.Data() == null)
                {
                    continue;
                }

                if (property.Label().StartsWith("__substg1.0_"))
                {
                    switch (property.Type())
                    {
                        // Type 30 is decoded with the code page. If that code page is not
                        // supported, the InternetCodePage value is used, or ASCII when there is
                        // none. The reassigned codePage then also applies to later properties.
                        case 30:
                        {
                            Encoding encoding;
                            try
                            {
                                encoding = Encoding.GetEncoding(codePage);
                            }
                            catch (NotSupportedException)
                            {
                                if (!properties.Contains(ConstantHolder.InternetCodePage))
                                {
                                    codePage = Encoding.ASCII.CodePage;
                                }
                                else
                                {
                                    codePage = properties.Get(ConstantHolder.InternetCodePage).ReadInt32();
                                }

                                encoding = Encoding.GetEncoding(codePage);
                            }

                            string text = property.ReadString(codePage);
                            // A null decoded string is written as empty text rather than being
                            // skipped.
                            if (text == null)
                            {
                                text = string.Empty;
                            }

                            msg.WriteText(msg.MessageStorage, (PropertyStreamBase)msg.AttachmentStorage, (long)entry.Key, text, encoding);
                            break;
                        }

                        // Type 31 is read as a string and written with Unicode encoding, whatever
                        // the code page.
                        case 31:
                        {
                            string text = property.ReadStringValue();
                            if (text == null)
                            {
                                text = string.Empty;
                            }

                            msg.WriteText(msg.MessageStorage, (PropertyStreamBase)msg.AttachmentStorage, (long)entry.Key, text, Encoding.Unicode);
                            break;
                        }

                        default:
                        {
                            msg.WriteBytes(msg.MessageStorage, (PropertyStreamBase)msg.AttachmentStorage, (long)entry.Key, property.Data(), 50391559L);
                            break;
                        }
                    }
                }
                else if (property.Label() == string.Empty)
                {
                    // Unlabeled entries of the two types 258 and 4354 are written as bytes. Other
                    // unlabeled entries go straight into the attachment store only when their data
                    // is exactly 8 bytes; any other length is dropped.
                    if (property.Type() == 258 || property.Type() == 4354)
                    {
                        msg.WriteBytes(msg.MessageStorage, (PropertyStreamBase)msg.AttachmentStorage, (long)entry.Key, property.Data(), 50391559L);
                    }
                    else if (property.Data().Length == 8)
                    {
                        msg.AttachmentStorage.GetStore().Add(entry.Key, entry.Value);
                    }
                }
            }
        }
        finally
        {
            // Disposes the enumerator if it supports IDisposable, as foreach would.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // Runs after every entry has been copied into the new message.
        msg.EnsurePropertyStore();
        return msg;
    }

    /// <summary>
    /// The message content comes from FromMessageImpl first; the mapped properties are written on
    /// top, so they can overwrite values set from the message.
    /// </summary>
    internal static OutlookMessage
     FromMessage(EmailMessage message, MapiPropertyMapper[] properties)
    {
        OutlookMessage msg = FromMessageImpl(message);
        msg.WriteProperties(properties);
        return msg;
    }

    /// <summary>
    /// Returns the first entry whose id matches. 1 is the not-found result that SetNamedProperty
    /// checks for.
    /// </summary>
    internal long
     FindNamedPropertyTag(OutlookNamedPropertyId id)
    {
        foreach (HeaderField field in CollectNamedProperties().GetEntries())
        {
            if ((long)field.Id == (int)id)
            {
                return field.Tag();
            }
        }

        return 1L;
    }

    /// <summary>
    /// Works on a clone, so the returned object is separate from this one. It rewrites the message
    /// store, transport headers, each recipient and each attachment, then sets StoreSupportMask to
    /// 265849.
    /// </summary>
    internal OutlookMessage ToUnicode()
    {
        OutlookMessage copy = (OutlookMessage)Clone();
        WriteStorageTree(copy.GetStore(), copy.GetMapiProperties());
        WriteStorageTree(copy.GetTransportHeaders(), copy.GetMapiProperties());
        foreach (Recipient rcp in copy.GetRecipients())
        {
            WriteStorageTree(rcp.PropertyStoreAccessor(), rcp.ExtendedProperties());
        }

        foreach (OutlookAttachment att in copy.GetAttachments())
        {
            WriteStorageTree(att.GetAttachmentProperties(), att.GetProperties());
        }

        MapiProperty supportMask;
        supportMask = MapiProperty.CreateFromLong(ConstantHolder.StoreSupportMask, 265849L);
        copy.GetMapiProperties().GetStore().Set(ConstantHolder.StoreSupportMask, supportMask);
        return copy;
    }

    /// <summary>
    /// Mirrors ToUnicode, but uses WriteStorageContents and MessageStorage instead of the transport
    /// headers, and sets the mask to 3705.
    /// </summary>
    internal OutlookMessage
     ToAnsi()
    {
        OutlookMessage copy = (OutlookMessage)Clone();
        WriteStorageContents(copy.GetStore(), copy.GetMapiProperties());
        WriteStorageContents(copy.MessageStorage, copy.GetMapiProperties());
        foreach (Recipient rcp in copy.GetRecipients())
        {
            WriteStorageContents(rcp.PropertyStoreAccessor(), rcp.ExtendedProperties());
        }

        foreach (OutlookAttachment att in copy.GetAttachments())
        {
            WriteStorageContents(att.GetAttachmentProperties(), att.GetProperties());
        }

        MapiProperty supportMask;
        supportMask = MapiProperty.CreateFromLong(ConstantHolder.StoreSupportMask, 3705L);
        copy.GetMapiProperties().GetStore().Set(ConstantHolder.StoreSupportMask, supportMask);
        return copy;
    }

    /// <summary>
    /// Null or empty names throw ArgumentException. Matching is ordinal and ignores case, so
    /// "Keywords" finds "keywords"; 1 means no match.
    /// </summary>
    internal long FindNamedPropertyTag(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            foreach (HeaderField field in CollectNamedProperties().GetEntries())
            {
                if (field.GetName() != null && name.Equals(field.GetName(), StringComparison.OrdinalIgnoreCase))
                {
                    return field.Tag();
                }
            }

            return 1L;
        }

        throw new ArgumentException("name");
    }

    /// <summary>
    /// Joins the display names of recipients of the given type with "; ". For example, recipients A
    /// and B give "A; B"; with none the value is empty. Types other than To, Cc and Bcc use key 0.
    /// </summary>
    internal void UpdateRecipientDisplay(OutlookRecipientType type)
    {
        long key;
        MapiProperty property;
        switch (type)
        {
            case OutlookRecipientType.To:
            {
                key = ConstantHolder.DisplayTo;
                break;
            }

            case OutlookRecipientType.Cc:
            {
                key = ConstantHolder.DisplayCc;
                break;
            }

            case OutlookRecipientType.Bcc:
            {
                key = ConstantHolder.DisplayBcc;
                break;
            }

            default:
            {
                key = 0L;
                break;
            }
        }

        string str = string.Empty;
        IEnumerator<IOutlookRecipient> enumerator = ((IOutlookMessageImpl)this).Recipients.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Recipient recipient = (Recipient)enumerator.Current;
                if (recipient.GetRecipientType() == type)
                {
                    if (str != string.Empty)
                    {
                        str += "; ";
                    }

                    str += recipient.GetDisplayName();
                }
            }
        }
        finally
        {
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }

        // When HasAttachmentFlag is true, the text goes as Unicode bytes under the tag one higher
        // than key. Otherwise it is encoded with CodePage under key itself.
        if (HasAttachmentFlag())
        {
            property = new MapiProperty(key + 1L, Encoding.Unicode.GetBytes(str));
        }
        else
        {
            property = new MapiProperty(key, Encoding.GetEncoding(CodePage).GetBytes(str));
        }

        Commit(property);
    }

    /// <summary>
    /// Acts only when there is at least one attachment. With none, neither the property nor the
    /// flag is changed, so an existing HasAttachment flag stays set.
    /// </summary>
    internal void UpdateAttachmentFlag()
    {
        OutlookMessageFlags flags = ((IOutlookMessageImpl)this).Flags;
        if (((IOutlookMessageImpl)this).Attachments.Count > 0)
        {
            Commit(MapiProperty.CreateFromLong(ConstantHolder.HasAttachment, hasAttachValue));
            // The flag is added only if missing, which keeps the other flag bits as they were.
            if ((flags & OutlookMessageFlags.HasAttachment) !=
            OutlookMessageFlags.HasAttachment)
            {
                SetMessageFlags
                (
                flags | OutlookMessageFlags.HasAttachment
                );
            }
        }
    }

    /// <summary>
    /// Reuses the tag already mapped to this id. Otherwise it allocates a new tag for the type and
    /// registers it with the id and guid before committing.
    /// </summary>
    internal void SetNamedProperty(OutlookPropertyType type, byte[] data, long id,
    Guid guid)
    {
        MapiProperty property;
        long tag = FindNamedPropertyTag((OutlookNamedPropertyId)id);
        if (tag == 1L)
        {
            tag = GetPropertyResolver().AllocateTag(type);
            property = MapiProperty.CreateFromBytes(tag, data);
            GetPropertyResolver().Register(property, id, guid);
        }
        else
        {
            property = MapiProperty.CreateFromBytes(tag, data);
        }

        Commit(property);
    }

    /// <summary>
    /// Same as the id overload, but the lookup is by name, so a null or empty name throws from
    /// FindNamedPropertyTag.
    /// </summary>
    internal void SetNamedProperty(OutlookPropertyType type, byte[] data,
    string name, Guid guid)
    {
        MapiProperty property;
        long tag = FindNamedPropertyTag(name);
        if (tag == 1L)
        {
            tag = GetPropertyResolver().AllocateTag(type);
            property = MapiProperty.CreateFromBytes(tag, data);
            GetPropertyResolver().Register(property, name, guid);
        }
        else
        {
            property = MapiProperty.CreateFromBytes(tag, data);
        }

        Commit(property);
    }

    /// <summary>
    /// Always allocates a new tag on this message's resolver but commits the value to target. Ids
    /// that are neither string nor uint leave the property unregistered, though it is still
    /// committed and the tag is returned.
    /// </summary>
    internal long AddNamedProperty
    (
        OutlookMessage target,
        OutlookPropertyType type,
        byte[] data,
        object id,
        Guid guid
    )
    {
        long tag = GetPropertyResolver().AllocateTag(type);
        MapiProperty property = MapiProperty.CreateFromBytes(tag, data);
        if (id is string)
        {
            GetPropertyResolver().Register(property, (string)id, guid);
        }
        else if (id is uint)
        {
            GetPropertyResolver().Register(property, (long)(uint)id, guid);
        }

        target.Commit(property);
        return tag;
    }

    internal override void
    WriteRef(OutlookAttachment attachment, long parent, long tag)
    {
        // The attachment's property bag is processed before the attachment joins attachmentList.
        ProcessPropertyBag(this, attachment);
        attachmentList.Add(attachment);
    }

    internal override void
    WriteLink(Recipient recipient, long parent, long tag)
    {
        recipientList.Add(recipient);
    }

    internal override void
    Write(long value, long parent, long tag)
    {
        // The low 32 bits of value are kept, low byte first; for example 0x1234 is written as 0x34 0x12 0 0.
        byte[] buffer = new byte[4];
        buffer[0] = (byte)(value & 0x000000FF);

        buffer[1] = (byte)((value >> 8) & 0x000000FF);

        buffer[2] = (byte)((value >> 16) & 0x000000FF);

        buffer[3] = (byte)((value >> 24) & 0x000000FF);

        MapiProperty property = new MapiProperty(tag,
                    MapiProperty.DefaultKind, buffer);
        store.Set(tag, property);
    }

    internal override void
    WriteAttachmentEntry(MapiProperty property, long parent, long tag)
    {
        // The attachment store always takes the value. The message store takes it only if the tag
        // is absent, so the first value written there for a tag stays.
        AttachmentStorage.store.Set(tag, property);
        if (!store.Contains(tag))
        {
            store.Set(tag, property);
        }
    }

    internal override void
    WriteTable(PropertyStreamBase stream, long parent, long tag)
    {
        // Throws InvalidCastException unless the stream is an AttachmentStreamWriter; later writes
        // to AttachmentStorage use this stream.
        AttachmentStorage = (AttachmentStreamWriter)stream;
    }

    internal override void
    WriteEntry(MapiProperty property, long parent, long tag)
    {
        // Every tag goes into store, but tag 269025310 is left out of MessageStorage.
        if (tag != 269025310L)
        {
            MessageStorage.Set(tag, property);
        }

        store.Set(tag, property);
    }
}
