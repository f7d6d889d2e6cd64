/*
 * Rewrites MAPI property bags for an OutlookMessage: it converts string properties between the 30
 * and 31 type codes, registers named properties and fills their values, sets the message class,
 * and copies single properties across bags. The instance methods share the store, messageStorage,
 * attachmentStorage and propertyStoreHolder fields. WriteProperties reads two entries from
 * propertyStoreHolder, so EnsurePropertyStore or some other setup must fill that field first. When
 * WriteProperties writes a value, a full copy goes to store, and either a copy or a small size
 * record goes to messageStorage and attachmentStorage.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;

[System.ComponentModel.LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Does nothing when IsAvailable() returns true or the message has fewer than three
    /// attachments; otherwise it hands the given attachment to OutlookAttachment.Clear.
    /// </summary>
    private static void ProcessPropertyBag(OutlookMessage message, OutlookAttachment attachment)
    {
        if (IsAvailable())
        {
            return;
        }
        if (message.GetAttachments().Count < 3)
        {
            return;
        }
        OutlookAttachment.Clear(attachment);
    }

    /// <summary>
    /// Turns every property whose type code or tag type is 30 into one tagged with type 31,
    /// re-encoding its text as UTF-16 and moving the matching size record in the stream's store to
    /// the new tag.
    /// </summary>
    private static void WriteStorageTree(PropertyBag2 properties, PropertyStreamBase stream)
    {
        ArrayList keys = new ArrayList();
        ArrayList values = new ArrayList();
        foreach (object item in properties.GetKeys())
        {
            long key = (long)item;
            MapiProperty property = properties.Get(key);
            // A property qualifies if either its Type() or the low 16 bits of its tag equal 30, so
            // a tag and a type that disagree still get converted.
            if (property.Type() != 30 && (int)(key & 0xFFFFL) != 30)
            {
                continue;
            }
            // The upper 16-bit property id is kept and only the type changes, so 0x0037001E
            // becomes 0x0037001F.
            long newKey = (key & 0xFFFF0000L) | 31L;
            byte[] data;
            // Empty data stays empty rather than being turned into a string and encoded.
            if (property.Data().Length > 0)
            {
                data = Encoding.Unicode.GetBytes(property.ReadStringValue());
            }
            else
            {
                data = property.Data();
            }
            // The size record in the stream store is moved to the new tag. Its length is the byte
            // count plus two for the Unicode terminator.
            if (stream.GetStore().ContainsKey(key))
            {
                MapiProperty entry = stream.GetStore().Get(key);
                stream.GetStore().Remove(key);
                entry.SetLongData((long)(data.Length + 2));
                entry.SetTag(newKey);
                stream.GetStore().Set(newKey, entry);
                property.SetRawData(data);
                property.SetTag(newKey);
            }
            // Each qualifying property is removed and then set again under property.Tag(). If the
            // stream store had no size record, the tag is unchanged and the property goes back
            // under its old key. The bag is only changed after its keys have been walked.
            keys.Add(key);
            values.Add(property);
        }
        foreach (object key in keys)
        {
            properties.Remove((long)key);
        }
        foreach (MapiProperty property in values)
        {
            properties.Set(property.Tag(), property);
        }
    }

    /// <summary>
    /// Does the reverse of WriteStorageTree: properties with type 31 are retagged as type 30 and
    /// their text is re-encoded as ASCII.
    /// </summary>
    private static void WriteStorageContents(PropertyBag2 properties, PropertyStreamBase stream)
    {
        ArrayList keys = new ArrayList();
        ArrayList values = new ArrayList();
        foreach (object item in properties.GetKeys())
        {
            long key = (long)item;
            MapiProperty property = properties.Get(key);
            if (property.Type() != 31 && (int)(key & 0xFFFFL) != 31)
            {
                continue;
            }
            long newKey = (key & 0xFFFF0000L) | 30L;
            byte[] data;
            if (property.Data().Length > 0)
            {
                // Encoding.ASCII replaces any character outside ASCII with '?', so the byte count
                // always equals the character count.
                data = Encoding.ASCII.GetBytes(property.ReadStringValue());
            }
            else
            {
                data = property.Data();
            }
            if (stream.GetStore().ContainsKey(key))
            {
                MapiProperty entry = stream.GetStore().Get(key);
                stream.GetStore().Remove(key);
                // The size record counts one terminator byte, so "hi" gives 2 + 1 = 3.
                entry.SetLongData((long)(data.Length + 1));
                entry.SetTag(newKey);
                stream.GetStore().Set(newKey, entry);
                property.SetRawData(data);
                property.SetTag(newKey);
            }
            keys.Add(key);
            values.Add(property);
        }
        foreach (object key in keys)
        {
            properties.Remove((long)key);
        }
        foreach (MapiProperty property in values)
        {
            properties.Set(property.Tag(), property);
        }
    }

    /// <summary>
    /// Builds the 4-byte length of data, then data itself, then a two-byte zero. A 3-byte input
    /// gives 9 bytes, and the length field holds 3, which excludes the trailing zero.
    /// </summary>
    private static byte[] PrependLength(byte[] data)
    {
        byte[] array = ByteArrayHelper.Concat(BitConverter.GetBytes(data.Length), data);
        return ByteArrayHelper.Concat(array, BitConverter.GetBytes((ushort)0));
    }

    /// <summary>
    /// Sets the message class text in store and messageStorage. attachmentStorage gets only an
    /// 8-byte record, the same layout WriteProperties uses for 8-bit string values. All three bags
    /// must already hold the message class tag.
    /// </summary>
    private void WriteNameEntry(string messageClass)
    {
        store.Get(ConstantHolder.MessageClassTag).SetData(Encoding.ASCII.GetBytes(messageClass));
        messageStorage.Get(ConstantHolder.MessageClassTag).SetData(Encoding.ASCII.GetBytes(messageClass));
        byte[] value = new byte[8];
        // The stored length counts a terminator, so "IPM.Note" (8 characters) records 9.
        BitConverter.GetBytes(messageClass.Length + 1).CopyTo(value, 0);
        value[4] = 3;
        attachmentStorage.store.Get(ConstantHolder.MessageClassTag).SetData(value);
    }

    /// <summary>
    /// Adds each mapper as a named property. Its UTF-16 name is appended to the name stream, an
    /// 8-byte entry goes to the entry table, its value is parsed into a property under a generated
    /// tag, and its hash goes into a bucket entry.
    /// </summary>
    private void WriteProperties(MapiPropertyMapper[] properties)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // Both buffers start with the existing stream contents, so new name offsets and
            // indexes follow any entries written before.
            memoryStream.Write(propertyStoreHolder.GetStore().Get(262402L).Data(), 0, propertyStoreHolder.GetStore().Get(262402L).Data().Length);
            using (MemoryStream memoryStream2 = new MemoryStream())
            {
                memoryStream2.Write(propertyStoreHolder.GetStore().Get(196866L).Data(), 0, propertyStoreHolder.GetStore().Get(196866L).Data().Length);
                foreach (MapiPropertyMapper mapper in properties)
                {
                    // The "outlookmessageclass" mapper sets the message class and gets no
                    // named-property entry.
                    if (mapper.PropertyName() == "outlookmessageclass")
                    {
                        WriteNameEntry(mapper.XmlNamespace());
                        continue;
                    }
                    // The mapper's XmlNamespace() supplies the value text, which is HTML-decoded
                    // before it is parsed.
                    string value = HtmlEncoder.Decode(mapper.XmlNamespace());
                    uint nameOffset = (uint)memoryStream.Length;
                    byte[] nameBytes = Encoding.Unicode.GetBytes(mapper.PropertyName());
                    memoryStream.Write(BitConverter.GetBytes(nameBytes.Length), 0, 4);
                    memoryStream.Write(nameBytes, 0, nameBytes.Length);
                    // Each name record is padded to a 4-byte boundary. A 3-character name is 4 + 6
                    // = 10 bytes, so 2 zero bytes follow.
                    if (memoryStream.Length % 4L > 0L)
                    {
                        memoryStream.Write(new byte[4L - memoryStream.Length % 4L], 0, (int)(4L - memoryStream.Length % 4L));
                    }
                    long entryOffset = memoryStream2.Length;
                    // Entries are 8 bytes, so the index is the entry's position: offset 16 gives
                    // index 2.
                    ushort index = (ushort)(entryOffset / 8L);
                    memoryStream2.Write(BitConverter.GetBytes(nameOffset), 0, 4);
                    memoryStream2.Write(BitConverter.GetBytes((ushort)5), 0, 2);
                    memoryStream2.Write(BitConverter.GetBytes(index), 0, 2);
                    // Named tags start at 0x8000 plus the index in the high word, with the type in
                    // the low word. Index 2 with type 3 gives 0x80020003 and the stream name
                    // "__substg1.0_80020003".
                    long tag = (32768L + index) << 16 | (int)mapper.GetPropertyType();
                    string streamName = "__substg1.0_" + tag.ToString("X");
                    byte[] buffer = new byte[8];
                    OutlookPropertyType type = mapper.GetPropertyType();
                    MapiProperty property;
                    switch (type)
                    {
                        case OutlookPropertyType.PT_SHORT:
                        case OutlookPropertyType.PT_BOOLEAN:
                            // The Parse calls use the current culture and throw on malformed text,
                            // which stops the loop partway.
                            BitConverter.GetBytes(short.Parse(value)).CopyTo(buffer, 0);
                            property = new MapiProperty(tag, buffer);
                            break;
                        case OutlookPropertyType.PT_LONG:
                            BitConverter.GetBytes(int.Parse(value)).CopyTo(buffer, 0);
                            property = new MapiProperty(tag, buffer);
                            break;
                        case (OutlookPropertyType)4:
                            BitConverter.GetBytes(float.Parse(value)).CopyTo(buffer, 0);
                            property = new MapiProperty(tag, buffer);
                            break;
                        case OutlookPropertyType.PT_DOUBLE:
                            property = new MapiProperty(tag, BitConverter.GetBytes(double.Parse(value)));
                            break;
                        case (OutlookPropertyType)6:
                            // Currency is stored as a 64-bit count of ten-thousandths, so 1.5
                            // becomes 15000.
                            long currency = (long)(decimal.Parse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands) * 10000m);
                            property = new MapiProperty(tag, BitConverter.GetBytes(currency));
                            break;
                        case OutlookPropertyType.PT_LONGLONG:
                            property = new MapiProperty(tag, BitConverter.GetBytes(long.Parse(value)));
                            break;
                        case OutlookPropertyType.PT_SYSTIME:
                            property = MapiProperty.CreateFromDateTime(tag, DateTime.Parse(value));
                            break;
                        case (OutlookPropertyType)7:
                        case (OutlookPropertyType)8:
                        case (OutlookPropertyType)9:
                        case OutlookPropertyType.PT_ERROR:
                        default:
                            // Any type without its own case, including PT_ERROR and codes 7 to 9,
                            // is stored as its ASCII text in the stream named by streamName.
                            property = new MapiProperty(streamName, tag, 6L, Encoding.ASCII.GetBytes(value));
                            break;
                    }
                    store.Set(tag, property);
                    // Non-PT_STRING8 values are copied to attachmentStorage as they are.
                    // PT_STRING8 text goes to messageStorage, and attachmentStorage gets an 8-byte
                    // record holding the length plus one, with byte 4 set to 3.
                    if (mapper.GetPropertyType() != OutlookPropertyType.PT_STRING8)
                    {
                        attachmentStorage.store.Set(tag, property);
                    }
                    else
                    {
                        messageStorage.Set(tag, property);
                        byte[] sizeData = new byte[8];
                        BitConverter.GetBytes(value.Length + 1).CopyTo(sizeData, 0);
                        sizeData[4] = 3;
                        attachmentStorage.store.Set(tag, new MapiProperty(tag, sizeData));
                    }
                    // The CRC of the UTF-16 name picks one of 31 bucket streams. If crc ^ 5 is 40,
                    // then 40 % 31 = 9, which gives the tag (4096 + 9) << 16 | 258.
                    uint crc = ByteArrayHelper.Crc32(nameBytes);
                    long streamTag = (4096L + (crc ^ 5u) % 31u) << 16 | 258L;
                    byte[] entry = new byte[8];
                    BitConverter.GetBytes(crc).CopyTo(entry, 0);
                    BitConverter.GetBytes((ushort)5).CopyTo(entry, 4);
                    BitConverter.GetBytes(index).CopyTo(entry, 6);
                    // Names that fall into the same bucket are appended as further 8-byte entries
                    // rather than replacing earlier ones.
                    if (!propertyStoreHolder.GetStore().ContainsKey(streamTag))
                    {
                        propertyStoreHolder.GetStore().Set(streamTag, new MapiProperty(streamTag, entry));
                    }
                    else
                    {
                        MapiProperty existing = propertyStoreHolder.GetStore().Get(streamTag);
                        byte[] merged = new byte[existing.Data().Length + 8];
                        existing.Data().CopyTo(merged, 0);
                        entry.CopyTo(merged, merged.Length - 8);
                        existing.SetData(merged);
                    }
                }
                // The entry table and name stream are written back only after the loop ends. If a
                // parse throws, both keep their old contents while store and the bucket entries
                // already hold the earlier changes.
                propertyStoreHolder.GetStore().Get(196866L).SetData(memoryStream2.ToArray());
            }
            propertyStoreHolder.GetStore().Get(262402L).SetData(memoryStream.ToArray());
        }
    }

    /// <summary>
    /// Creates the default store only when none exists yet, so any entries already added are kept.
    /// </summary>
    private void EnsurePropertyStore()
    {
        if (propertyStoreHolder == null)
        {
            propertyStoreHolder = CreateDefaultProperties();
        }
    }

    /// <summary>
    /// Starts three entries with empty data. WriteProperties reads and replaces the 262402 and
    /// 196866 entries.
    /// </summary>
    private static MsgPropertyStore CreateDefaultProperties()
    {
        MsgPropertyStore result = new MsgPropertyStore();
        result.GetStore().Set(196866L, new MapiProperty(196866L, new byte[0]));
        result.GetStore().Set(262402L, new MapiProperty(262402L, new byte[0]));
        result.GetStore().Set(131330L, new MapiProperty(131330L, new byte[0]));
        return result;
    }

    /// <summary>
    /// Calls WriteText with the tag and value unchanged and ASCII as the encoding.
    /// </summary>
    private void WriteNamedProperty(PropertyBag2 properties, PropertyStreamBase stream, long tag, string value)
    {
        WriteText(properties, stream, tag, value, Encoding.ASCII);
    }

    /// <summary>
    /// Adds a new property when the bag has none with this tag. Otherwise it updates the existing
    /// object in place, so other references to it see the new data and values.
    /// </summary>
    private void WriteStorageEntry(PropertyBag2 properties, MapiProperty property)
    {
        MapiProperty existing = properties.Get(property.Tag());
        if (existing == null)
        {
            MapiProperty created = new MapiProperty(property.Tag(), property.Values());
            properties.Set(property.Tag(), created);
            return;
        }
        // The values list is cleared and refilled element by element rather than replaced, so the
        // list object itself stays the same.
        existing.SetData(property.Data());
        existing.Values().Clear();
        foreach (object value in property.Values())
        {
            existing.Values().Add(value);
        }
    }
}
