/*
 * Keeps a mapping from named properties to property tags as MAPI property streams keyed by long
 * tags in the inherited store. It uses a GUID stream (0x20102), an entry stream of 8-byte records
 * (0x30102), a name stream of length-prefixed UTF-16 strings (0x40102) and hashed bucket streams.
 * PropertyTagOf hands out a tag whose number is 0x8000 plus the current entry count, and
 * SetProperty appends the matching entry, so a tag should be taken just before its SetPropertyById
 * or SetPropertyByName call. ReadStorageEntry reverses the mapping through the same streams, and
 * PropertyStreams exposes every stored stream by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal sealed class MsgPropertyStore : StringTableBase
{
    /// <summary>
    /// GUID that SetProperty encodes as number 1 and ReadStorageEntry decodes from 1 without
    /// reading the GUID stream.
    /// </summary>
    internal static readonly Guid StringNameGuid = new Guid("00020328-0000-0000-C000-000000000046");

    /// <summary>
    /// Encoded as number 2, likewise outside the GUID stream.
    /// </summary>
    internal static readonly Guid NumericNameGuid = new Guid("00020329-0000-0000-C000-000000000046");

    public MsgPropertyStore()
    {
    }

    /// <summary>
    /// Seeds the three fixed streams from the given GUIDs and raw entry and name bytes, then merges
    /// each named property's entry bytes into its stream, appending when several properties share a
    /// stream id.
    /// </summary>
    internal MsgPropertyStore(IDictionary namedProperties, IList<Guid> guids, byte[] entryData, byte[] stringData)
    {
        // Stream with GUIDs
        byte[] bytes = new byte[guids.Count * 16];

        for (var i = 0; i < guids.Count; i++)
        {
            var guid = guids[i];

            // Each GUID fills its own 16-byte slot, so slot numbers match the guidIndex - 3 that
            // ReadStorageEntry reads and FindGuidIndex returns.
            Buffer.BlockCopy(guid.ToByteArray(), 0, bytes, i * 16, 16);
        }

        // The three fixed streams must exist before SetProperty, AddGuid or AddString run, since
        // those call Get on them directly. When no string data is given, the name stream starts
        // empty.
        this.GetStore().Add(0x20102L, new MapiProperty(0x20102L, bytes));
        // Stream with property entries
        this.GetStore().Add(0x30102L, new MapiProperty(0x30102L, entryData));
        // Stream with string names
        this.GetStore().Add(0x40102L, stringData != null ? new MapiProperty(0x40102L, stringData) : new MapiProperty(0x40102L, new byte[0]));

        // Entry streams
        foreach (HeaderField propertyValue in namedProperties.Values)
        {
            var streamId = propertyValue.StreamId();

            if (this.GetStore().Contains(streamId))
            {
                var buffer = this.GetStore().Get(streamId).Data();

                this.GetStore().Get(streamId).SetData(ByteArrayHelper.Concat(buffer, propertyValue.EntryData()));
            }
            else
            {
                this.GetStore().Add(streamId, new MapiProperty(streamId, propertyValue.EntryData()));
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string NameIdStreamName()
    {
        return "__nameid_version1.0";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object PropertyStreams()
    {
        return this.BuildStorage();
    }

    private StreamStorage BuildStorage()
    {
        var result = new StreamStorage();
        foreach (var streamValueObject in this.GetStore().GetKeys())
        {
            var streamValue = (long)streamValueObject;
            // For example tag 0x30102 becomes __substg1.0_00030102.
            var propertyStreamName = string.Format("__substg1.0_{0:X8}", streamValue);
            result.AddStream(propertyStreamName, new MemoryStream(this.GetStore().Get(streamValue).Data()));
        }

        return result;
    }

    internal HeaderField ReadStorageEntry(MapiProperty property)
    {
        var streamValue = property.Tag();

        HeaderField namedProperty;
        try
        {
            // Only tags whose upper 16 bits lie in 0x8000..0xFFFE are named properties; any other
            // tag yields null.
            if (streamValue >> 16 < 0x8000L)
            {
                return null;
            }

            if (streamValue >> 16 > 0xFFFEL)
            {
                return null;
            }

            // Entries are 8 bytes each, so tag 0x8003001F maps to offset (0x8003 - 0x8000) * 8 =
            // 24.
            var entry = (int)((streamValue >> 16) - 32768L) * 8;
            var dictionaryData = this.GetStore().Get(0x30102L).Data();
            // An index past the end of the entry stream yields null.
            if (entry >= dictionaryData.Length)
            {
                return null;
            }

            namedProperty = new HeaderField();
            var entryValue = new byte[8];
            Buffer.BlockCopy(dictionaryData, entry, entryValue, 0, entryValue.Length);
            namedProperty.Parse(entryValue);

            // Index 0 leaves the default Guid.
            var guid = default(Guid);
            var guidIndex = namedProperty.GuidIndex;
            if (guidIndex == 1)
            {
                guid = new Guid("00020328-0000-0000-C000-000000000046");
            }
            else if (guidIndex == 2)
            {
                guid = new Guid("00020329-0000-0000-C000-000000000046");
            }
            else if (guidIndex >= 3)
            {
                // Numbers from 3 upward point into the GUID stream at slot guidIndex - 3, 16 bytes
                // per slot.
                var tempGuid = new byte[16];
                Array.Copy(
                    this.GetStore().Get(0x20102L).Data(),
                    (guidIndex - 3) * 16,
                    tempGuid,
                    0,
                    tempGuid.Length);

                guid = new Guid(tempGuid);
            }

            string name;
            if (namedProperty.Kind() == 1)
            {
                // For string names NameIdentifier is a byte offset into the name stream, where a
                // 4-byte length precedes the UTF-16 bytes, as AddString lays them out.
                var nameValue = this.GetStore().Get(0x40102L).Data();
                var nameLength = BitConverter.ToUInt32(nameValue, (int)namedProperty.NameIdentifier);
                var nameBytes = new byte[nameLength];
                Array.Copy(nameValue, namedProperty.NameIdentifier + 4L, nameBytes, 0L, nameLength);
                name = Encoding.Unicode.GetString(nameBytes);
            }
            else
            {
                // Numeric names become at least four hex digits, so 0x8233 becomes "8233".
                name = namedProperty.NameIdentifier.ToString("X4");
            }

            namedProperty.Set(guid, name, property);
        }
        catch (Exception)
        {
            // Any failure while decoding, such as an offset past the end of a stream, gives the
            // same null as an unmapped tag.
            namedProperty = null;
        }

        return namedProperty;
    }

    public override void AddEntry(MapiProperty property)
    {
        // Entries can only be added through SetPropertyById or SetPropertyByName.
        throw new NotSupportedException();
    }

    public long PropertyTagOf(OutlookPropertyType propertyType)
    {
        // With an empty store, as after the parameterless constructor, the next index is 0.
        var entryDataLength = this.GetStore().Count == 0 ? 0 : this.GetStore().Get(0x30102L).Data().Length;
        long entryIndex = entryDataLength / 8;

        // For example 24 bytes of entries give index 3, and type 0x001F then yields tag
        // 0x8003001F; the mask keeps the result within 32 bits.
        return ((0x8000L | entryIndex) << 16 | (int)propertyType) & 0xFFFFFFFFL;
    }

    public void SetPropertyById(MapiProperty property, long id, Guid propertySet)
    {
        this.SetProperty(property, (object)id, propertySet);
    }

    public void SetPropertyByName(MapiProperty property, string nameId, Guid propertySet)
    {
        if (nameId == null)
        {
            throw new ArgumentNullException("nameId");
        }

        this.SetProperty(property, (object)nameId, propertySet);
    }

    /// <summary>
    /// Builds one 8-byte entry and appends it to the entry stream and to a hashed bucket stream.
    /// Bytes 0-3 hold the numeric id or the string offset, bytes 4-5 the GUID number shifted left
    /// with the string flag in bit 0, and bytes 6-7 the property index.
    /// </summary>
    private void SetProperty(MapiProperty property, object nameOrId, Guid propertySet)
    {
        if (property == null)
        {
            throw new ArgumentNullException("property");
        }

        var propertyNumber = property.Tag() >> 16;
        // The same range ReadStorageEntry accepts; a tag outside it could not be resolved back.
        if (propertyNumber < 0x8000L || propertyNumber > 0xFFFEL)
        {
            throw new ArgumentException("property id can't be used for mapping");
        }

        // A boxed long from SetPropertyById counts as numeric; a string marks a named entry.
        var isNumeric = nameOrId as string == null;
        var propertyIndex = propertyNumber - 0x8000L;
        var propertyBuffer = new byte[8];

        int guidNumber;
        if (propertySet.CompareTo(StringNameGuid) == 0)
        {
            guidNumber = 1;
        }
        else if (propertySet.CompareTo(NumericNameGuid) == 0)
        {
            guidNumber = 2;
        }
        else
        {
            // A custom GUID is reused if already stored and appended otherwise; adding 3 skips the
            // reserved numbers 0-2.
            guidNumber = this.FindGuidIndex(propertySet);
            if (guidNumber == -1)
            {
                guidNumber = this.AddGuid(propertySet);
            }

            guidNumber += 3;
        }

        if (isNumeric)
        {
            // Only the low four bytes of the id are kept.
            var propertyTypeBuffer = BitConverter.GetBytes((long)nameOrId);
            Array.Copy(propertyTypeBuffer, 0, propertyBuffer, 0, 4);
        }
        else
        {
            var stringId = this.AddString((string)nameOrId);

            var stringIdBuffer = BitConverter.GetBytes(stringId);

            Array.Copy(stringIdBuffer, 0, propertyBuffer, 0, 4);
        }

        var propertyData = this.GetStore().Get(0x30102L).Data();
        var propertydataLength = propertyData != null ? propertyData.Length : 0;

        var kind = isNumeric ? 0 : 1;
        // For example custom GUID slot 0 gives number 3, and for a string name (3 << 1) | 1 = 7 is
        // written.
        Array.Copy(BitConverter.GetBytes(guidNumber << 1 | kind), 0, propertyBuffer, 4, 2);
        Array.Copy(BitConverter.GetBytes(propertyIndex), 0, propertyBuffer, 6, 2);

        var propertyValue = new byte[propertydataLength + 8];
        if (propertyData != null)
        {
            Array.Copy(propertyData, 0, propertyValue, 0, propertydataLength);
        }

        // The entry goes at the end, so its position equals the tag's index only if no other entry
        // was added after PropertyTagOf produced that tag.
        Array.Copy(propertyBuffer, 0, propertyValue, propertydataLength, 8);
        this.GetStore().Get(0x30102L).SetData(propertyValue);

        long streamId;
        var streamEntry = new byte[8];
        if (isNumeric)
        {
            // The bucket number is 0x1000 plus (id XOR GUID bits) mod 31. For example id 0x10 with
            // GUID number 1 gives (0x10 ^ 2) % 31 = 18, so stream 0x10120102.
            streamId = Convert.ToUInt16(0x1000L + ((long)nameOrId ^ (guidNumber << 1)) % 0x1FL) << 16 | 0x102;
            streamEntry = propertyBuffer;
        }
        else
        {
            // Named entries hash on the CRC of the UTF-16 name, and their bucket record stores
            // that CRC in place of the name offset.
            var nameCrc = ByteArrayHelper.ComputeCrc(Encoding.Unicode.GetBytes((string)nameOrId));
            streamId = Convert.ToUInt16(0x1000L + ((long)nameCrc ^ (guidNumber << 1 | 1)) % 0x1FL) << 16 | 0x102;
            Array.Copy(BitConverter.GetBytes(nameCrc), 0, streamEntry, 0, 4);
            Array.Copy(propertyBuffer, 4, streamEntry, 4, 4);
        }

        // Properties that land in the same bucket share one stream, and each adds another 8-byte
        // record.
        if (this.GetStore().Contains(streamId))
        {
            var references = this.GetStore().Get(streamId).Data();
            this.GetStore().Get(streamId).SetData(ByteArrayHelper.Concat(references, streamEntry));
        }
        else
        {
            this.GetStore().Add(streamId, new MapiProperty(streamId, streamEntry));
        }
    }

    /// <summary>
    /// Appends the 16 GUID bytes and returns the slot number, which is the old length divided by
    /// 16; with 32 bytes already stored it returns 2.
    /// </summary>
    private int AddGuid(Guid guid)
    {
        var guidByteBuffer = guid.ToByteArray();
        var guidData = this.GetStore().Get(0x20102L).Data();
        var guidStreamNumber = guidData != null ? guidData.Length : 0;
        var newGuidData = new byte[guidStreamNumber + guidByteBuffer.Length];

        if (guidData != null)
        {
            Array.Copy(guidData, newGuidData, guidData.Length);
        }

        Array.Copy(guidByteBuffer, 0, newGuidData, guidStreamNumber, guidByteBuffer.Length);
        this.GetStore().Get(0x20102L).SetData(newGuidData);

        return guidStreamNumber >> 4;
    }

    /// <summary>
    /// Scans the 16-byte slots byte by byte and returns the first matching slot, or -1 when there
    /// is no match or the stream is empty.
    /// </summary>
    private int FindGuidIndex(Guid guid)
    {
        var guidProperty = this.GetStore().Get(0x20102L);
        if (guidProperty.Data() == null || guidProperty.Data().Length == 0)
        {
            return -1;
        }

        var spaceNeeded = 16;
        var guidByteBuffer = guid.ToByteArray();

        for (var offset = 0; offset < guidProperty.Data().Length; offset += spaceNeeded)
        {
            var i = 0;
            for (; i < spaceNeeded; i++)
            {
                if (guidProperty.Data()[offset + i] != guidByteBuffer[i])
                {
                    break;
                }
            }

            if (i == spaceNeeded)
            {
                return offset / spaceNeeded;
            }
        }

        return -1;
    }

    /// <summary>
    /// Appends a 4-byte length, the UTF-16 bytes and zero padding, and returns the offset of the
    /// length prefix, which becomes the entry's name id. For example "abc" encodes to 6 bytes
    /// padded by 2, so 12 bytes are added.
    /// </summary>
    private long AddString(string name)
    {
        var str = Encoding.Unicode.GetBytes(name);
        var numBytesFreeAtEnd = 4 - (str.Length % 4);
        var freemem = new byte[numBytesFreeAtEnd];

        var stringData = this.GetStore().Get(0x40102L).Data();
        var stringNumber = stringData != null ? stringData.Length : 0;

        var idxDataBuffer = new byte[4 + str.Length + numBytesFreeAtEnd + stringNumber];

        if (stringData != null)
        {
            Array.Copy(stringData, idxDataBuffer, stringData.Length);
        }

        // The prefix counts only the string bytes, not the padding, so ReadStorageEntry reads back
        // exactly the name.
        Array.Copy(BitConverter.GetBytes(str.Length), 0, idxDataBuffer, stringNumber, 4);
        Array.Copy(str, 0, idxDataBuffer, stringNumber + 4, str.Length);

        if (freemem.Length != 0)
        {
            Array.Copy(freemem, 0, idxDataBuffer, stringNumber + 4 + str.Length, freemem.Length);
        }

        this.GetStore().Get(0x40102L).SetData(idxDataBuffer);

        return stringNumber;
    }
}
