/*
 * Converts string entries between type tags 30 and 31, builds the named-property mapping streams
 * kept in rootStorage, and merges property trees into header tables. The two string passes scan a
 * PropertyTable, re-encode matching entries, and move them and their size records in a PropertyBag
 * to keys whose low 16 bits carry the new tag. WriteMessageStorage extends the entry and string
 * streams held in rootStorage. For each property it appends one name, one entry and one
 * hash-bucket record, and stores the value in records and in either streamTable or valueTable.
 * rootStorage must exist first, which EnsureRootStorage arranges through CreateRootStorage. The
 * WriteValueTree pair insert a tree item or update an existing one in place.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, IOutlookMessageImpl
{
    #region String property conversion
    /// <summary>
    /// Matches entries whose Kind is 30 or whose key has 30 in its low 16 bits, and moves them to
    /// tag 31 with UTF-16 text. Only entries that also have a size record in docInfo get new data
    /// and a new id. The others are still removed and re-added under their RawId. Changes wait
    /// until the scan ends so the table is not altered while its keys are enumerated.
    /// </summary>
    static void SerializeUnicodeProperties(PropertyTable streamInfo, PropertyBag docInfo)
    {
        ArrayList childDirIds = new ArrayList();
        ArrayList childDirFolders = new ArrayList();
        foreach (object key in streamInfo.GetKeys())
        {
            long directoryId = (long)key;
            PropertyItem childDirFolder = streamInfo.EntryByKey(directoryId);
            if (childDirFolder.Kind() != 30 && (int)(directoryId & 0xFFFFL) != 30)
                continue;

            // Keeps the upper 16 bits and swaps the tag, so 0x0037001E becomes 0x0037001F.
            long dirId = directoryId & 0xFFFF0000L | 31L;
            // Text is re-read and encoded only when the entry holds bytes; an empty entry keeps
            // its empty array, so its size becomes 2.
            byte[] nameBytes = childDirFolder.Bytes().Length > 0
                ? Encoding.Unicode.GetBytes(childDirFolder.ReadString())
                : childDirFolder.Bytes();
            if (docInfo.GetRecords().ContainsKey(directoryId))
            {
                PropertyItem sizeEntry = docInfo.GetRecords().EntryByKey(directoryId);
                // The size record is removed and stored again under the new id, so docInfo and
                // streamInfo end up keyed alike.
                docInfo.GetRecords().Remove(directoryId);
                // Size counts the encoded bytes plus two for the Unicode terminator.
                sizeEntry.SetLongData((long)(nameBytes.Length + 2));
                sizeEntry.SetId(dirId);
                docInfo.GetRecords().Set(dirId, sizeEntry);
                childDirFolder.SetDataReference(nameBytes);
                childDirFolder.SetId(dirId);
            }
            // Every matching entry is queued here, whether or not it was renamed.
            childDirIds.Add(directoryId);
            childDirFolders.Add(childDirFolder);
        }

        foreach (object childDirId in childDirIds)
            streamInfo.Remove((long)childDirId);
        foreach (object folder in childDirFolders)
        {
            PropertyItem directory = (PropertyItem)folder;
            streamInfo.Set(directory.RawId(), directory);
        }
    }

    /// <summary>
    /// Mirror of the Unicode pass: entries tagged 31 become tag 30 with ASCII bytes, so 0x0037001F
    /// becomes 0x0037001E.
    /// </summary>
    static void SerializeAsciiProperties(PropertyTable streamInfo, PropertyBag docInfo)
    {
        ArrayList childDirIds = new ArrayList();
        ArrayList childDirFolders = new ArrayList();
        foreach (object key in streamInfo.GetKeys())
        {
            long directoryId = (long)key;
            PropertyItem childDirFolder = streamInfo.EntryByKey(directoryId);
            if (childDirFolder.Kind() != 31 && (int)(directoryId & 0xFFFFL) != 31)
                continue;

            long dirId = directoryId & 0xFFFF0000L | 30L;
            byte[] nameBytes = childDirFolder.Bytes().Length > 0
                ? Encoding.ASCII.GetBytes(childDirFolder.ReadString())
                : childDirFolder.Bytes();
            if (docInfo.GetRecords().ContainsKey(directoryId))
            {
                PropertyItem sizeEntry = docInfo.GetRecords().EntryByKey(directoryId);
                docInfo.GetRecords().Remove(directoryId);
                // One extra byte for the terminator, so "Hi" records a size of 3.
                sizeEntry.SetLongData((long)(nameBytes.Length + 1));
                sizeEntry.SetId(dirId);
                docInfo.GetRecords().Set(dirId, sizeEntry);
                childDirFolder.SetDataReference(nameBytes);
                childDirFolder.SetId(dirId);
            }
            childDirIds.Add(directoryId);
            childDirFolders.Add(childDirFolder);
        }

        foreach (object childDirId in childDirIds)
            streamInfo.Remove((long)childDirId);
        foreach (object folder in childDirFolders)
        {
            PropertyItem directory = (PropertyItem)folder;
            streamInfo.Set(directory.RawId(), directory);
        }
    }
    #endregion

    #region Named properties
    /// <summary>
    /// Returns the length as four bytes in machine byte order, then the data, then two zero bytes;
    /// 3 data bytes give a 9-byte result.
    /// </summary>
    static byte[] AppendLengthPrefix(byte[] data)
    {
        byte[] prefixed = ByteUtil.Combine(BitConverter.GetBytes(data.Length), data);
        return ByteUtil.Combine(prefixed, BitConverter.GetBytes((ushort)0));
    }

    /// <summary>
    /// Writes the message class as ASCII into records and valueTable, and its size record into
    /// streamTable; all three must already hold an entry at MessageClassId. The size record holds
    /// length plus one in its first four bytes and 3 in byte 4, so "Note" records 5.
    /// </summary>
    void WriteNamedPropertyName(string messageClass)
    {
        records.EntryByKey(Constants.MessageClassId).SetData(Encoding.ASCII.GetBytes(messageClass));
        valueTable.EntryByKey(Constants.MessageClassId).SetData(Encoding.ASCII.GetBytes(messageClass));
        byte[] sizeEntry = new byte[8];
        BitConverter.GetBytes(messageClass.Length + 1).CopyTo(sizeEntry, 0);
        sizeEntry[4] = 3;
        streamTable.records.EntryByKey(Constants.MessageClassId).SetData(sizeEntry);
    }

    /// <summary>
    /// Appends to the existing entry stream (key 0x00030102) and string stream (key 0x00040102) in
    /// rootStorage. rootStorage must therefore be created first, and names already written keep
    /// their offsets.
    /// </summary>
    void WriteMessageStorage(DataTypeResolver[] properties)
    {
        using (MemoryStream stringStream = new MemoryStream())
        {
            byte[] stringData = rootStorage.GetRecords().EntryByKey(0x00040102L).Bytes();
            stringStream.Write(stringData, 0, stringData.Length);
            using (MemoryStream entryStream = new MemoryStream())
            {
                byte[] entryData = rootStorage.GetRecords().EntryByKey(0x00030102L).Bytes();
                entryStream.Write(entryData, 0, entryData.Length);

                foreach (DataTypeResolver property in properties)
                {
                    // A property with exactly this name gets no mapping; its Alias becomes the
                    // message class instead.
                    if (property.Name == "outlookmessageclass")
                    {
                        WriteNamedPropertyName(property.Alias);
                        continue;
                    }

                    string propertyValue = UriHelper.Decode(property.Alias);
                    // The offset points at the name's four-byte length prefix, not at the name
                    // itself.
                    uint nameOffset = (uint)stringStream.Length;
                    byte[] nameBytes = Encoding.Unicode.GetBytes(property.Name);
                    stringStream.Write(BitConverter.GetBytes(nameBytes.Length), 0, 4);
                    stringStream.Write(nameBytes, 0, nameBytes.Length);
                    // Pads each record to a four-byte boundary: name "abc" is 6 bytes, 4+6=10, so
                    // two zero bytes follow and the next offset is 12.
                    if (stringStream.Length % 4L > 0L)
                        stringStream.Write(new byte[4L - stringStream.Length % 4L], 0, (int)(4L - stringStream.Length % 4L));

                    // Each entry is 8 bytes (name offset, 5, index), so the index equals the
                    // number of entries already present; it is cut to 16 bits.
                    ushort entryIndex = (ushort)(entryStream.Length / 8L);
                    entryStream.Write(BitConverter.GetBytes(nameOffset), 0, 4);
                    entryStream.Write(BitConverter.GetBytes((ushort)5), 0, 2);
                    entryStream.Write(BitConverter.GetBytes(entryIndex), 0, 2);

                    // Addition binds before the shift, so the id is ((0x8000 + index) << 16) |
                    // type; index 2 puts 0x8002 in the upper half.
                    long propertyId = 32768L + entryIndex << 16 | (int)property.GetDataType();
                    string streamName = "__substg1.0_" + propertyId.ToString("X");
                    byte[] valueBytes = new byte[8];
                    PropertyItem propertyItem;
                    // Parsing uses the current culture. A value that fails to parse throws:
                    // records and hash streams already set for earlier properties stay, while the
                    // entry and string streams are not written back. Small scalars fill the start
                    // of a zeroed 8-byte buffer.
                    switch (property.GetDataType())
                    {
                        case AlertKind.Int16:
                        case AlertKind.Boolean:
                            BitConverter.GetBytes(short.Parse(propertyValue)).CopyTo(valueBytes, 0);
                            propertyItem = new PropertyItem(propertyId, valueBytes);
                            break;
                        case AlertKind.Int32:
                            BitConverter.GetBytes(int.Parse(propertyValue)).CopyTo(valueBytes, 0);
                            propertyItem = new PropertyItem(propertyId, valueBytes);
                            break;
                        case AlertKind.Float:
                            BitConverter.GetBytes(float.Parse(propertyValue)).CopyTo(valueBytes, 0);
                            propertyItem = new PropertyItem(propertyId, valueBytes);
                            break;
                        case AlertKind.Double:
                            propertyItem = new PropertyItem(propertyId, BitConverter.GetBytes(double.Parse(propertyValue)));
                            break;
                        case AlertKind.Currency:
                            // Currency is stored scaled by 10000 as a 64-bit integer; "1.5"
                            // becomes 15000.
                            long currency = (long)(decimal.Parse(propertyValue, NumberStyles.Float | NumberStyles.AllowThousands) * 10000m);
                            propertyItem = new PropertyItem(propertyId, BitConverter.GetBytes(currency));
                            break;
                        case AlertKind.Int64:
                            propertyItem = new PropertyItem(propertyId, BitConverter.GetBytes(long.Parse(propertyValue)));
                            break;
                        case AlertKind.SysTime:
                            propertyItem = PropertyItem.CreateFromDate(propertyId, DateTime.Parse(propertyValue));
                            break;
                        default:
                            // Every other type, String8 included, is kept as ASCII bytes under the
                            // named stream.
                            propertyItem = new PropertyItem(streamName, propertyId, 6L, Encoding.ASCII.GetBytes(propertyValue));
                            break;
                    }

                    records.Set(propertyId, propertyItem);
                    // String8 values keep their bytes in valueTable, and streamTable gets only a
                    // size record (length plus one, 3 in byte 4); all other types store the item
                    // itself in streamTable.
                    if (property.GetDataType() != AlertKind.String8)
                    {
                        streamTable.records.Set(propertyId, propertyItem);
                    }
                    else
                    {
                        valueTable.Set(propertyId, propertyItem);
                        byte[] sizeEntry = new byte[8];
                        BitConverter.GetBytes(propertyValue.Length + 1).CopyTo(sizeEntry, 0);
                        sizeEntry[4] = 3;
                        streamTable.records.Set(propertyId, new PropertyItem(propertyId, sizeEntry));
                    }

                    uint nameHash = ByteUtil.Crc32(nameBytes);
                    // The CRC of the UTF-16 name picks one of 31 bucket streams. Bucket b gives id
                    // ((0x1000 + b) << 16) | 0x102, so bucket 3 is 0x10030102.
                    long hashStreamId = 4096L + (nameHash ^ 5u) % 31u << 16 | 258L;
                    // Hash record: CRC (4 bytes), 5 (2 bytes), entry index (2 bytes). It starts a
                    // new bucket or is appended to the bucket's existing bytes.
                    byte[] hashEntry = new byte[8];
                    BitConverter.GetBytes(nameHash).CopyTo(hashEntry, 0);
                    BitConverter.GetBytes((ushort)5).CopyTo(hashEntry, 4);
                    BitConverter.GetBytes(entryIndex).CopyTo(hashEntry, 6);
                    if (!rootStorage.GetRecords().ContainsKey(hashStreamId))
                    {
                        rootStorage.GetRecords().Set(hashStreamId, new PropertyItem(hashStreamId, hashEntry));
                    }
                    else
                    {
                        PropertyItem hashStream = rootStorage.GetRecords().EntryByKey(hashStreamId);
                        byte[] combined = new byte[hashStream.Bytes().Length + 8];
                        hashStream.Bytes().CopyTo(combined, 0);
                        hashEntry.CopyTo(combined, combined.Length - 8);
                        hashStream.SetData(combined);
                    }
                }

                // Both streams are stored only after every property has been processed, the entry
                // stream first.
                rootStorage.GetRecords().EntryByKey(0x00030102L).SetData(entryStream.ToArray());
            }
            rootStorage.GetRecords().EntryByKey(0x00040102L).SetData(stringStream.ToArray());
        }
    }
    #endregion

    #region Root storage
    /// <summary>
    /// Creates rootStorage lazily; an existing one is kept with its streams.
    /// </summary>
    void EnsureRootStorage()
    {
        if (rootStorage == null)
            rootStorage = CreateRootStorage();
    }

    /// <summary>
    /// Seeds the three stream entries with empty data so that later EntryByKey lookups on the entry
    /// and string streams find an entry.
    /// </summary>
    static MsgPropertyWriter CreateRootStorage()
    {
        MsgPropertyWriter cfbStream = new MsgPropertyWriter();
        cfbStream.GetRecords().Set(0x00030102L, new PropertyItem(0x00030102L, new byte[0]));
        cfbStream.GetRecords().Set(0x00040102L, new PropertyItem(0x00040102L, new byte[0]));
        cfbStream.GetRecords().Set(0x00020102L, new PropertyItem(0x00020102L, new byte[0]));
        return cfbStream;
    }
    #endregion

    #region WriteStringProperty
    /// <summary>
    /// Routes to SaveText with ASCII encoding.
    /// </summary>
    void WriteStringProperty(PropertyTable header, PropertyBag body, long propertyId, String propertyValue)
    {
        SaveText(header, body, propertyId, propertyValue, Encoding.ASCII);
    }
    #endregion

    #region WriteValueTree

    /// <summary>
    /// Merges a tree item into header by its RawId. A missing entry is built from the id and the
    /// item's ChildList. An existing one takes the item's bytes and has its child list refilled in
    /// place, so other references to it see the update. Children are added by reference, not
    /// cloned.
    /// </summary>
    void WriteValueTree(PropertyTable header, PropertyItem stream)
    {
        PropertyItem existing = header.EntryByKey(stream.RawId());
        if (existing == null)
        {
            PropertyItem created = new PropertyItem(stream.RawId(), stream.ChildList());
            header.Set(stream.RawId(), created);
            return;
        }

        existing.SetData(stream.Bytes());
        existing.ChildList().Clear();
        foreach (object child in stream.ChildList())
            existing.ChildList().Add(child);
    }

    /// <summary>
    /// Same merge as WriteValueTree, applied to the records of wordHeader.
    /// </summary>
    void WriteValueTreeToStorage(BinaryRecordWriter wordHeader, PropertyItem stream)
    {
        PropertyItem existing = wordHeader.GetRecords().EntryByKey(stream.RawId());
        if (existing == null)
        {
            PropertyItem created = new PropertyItem(stream.RawId(), stream.ChildList());
            wordHeader.GetRecords().Set(stream.RawId(), created);
            return;
        }

        existing.SetData(stream.Bytes());
        existing.ChildList().Clear();
        foreach (object child in stream.ChildList())
            existing.ChildList().Add(child);
    }
    #endregion
}
