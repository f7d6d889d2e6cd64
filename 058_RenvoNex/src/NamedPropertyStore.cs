/*
 * Keeps a table of named property mappings as byte streams keyed by tag: a GUID stream, an
 * 8-byte-per-entry stream, a length-prefixed UTF-16 name stream, and hash bucket streams whose
 * tags come from the mapped id or name. SetPropertyById and SetPropertyByName append to these
 * streams, and ReadPropertyEntry resolves a property tag back to its GUID and name from the same
 * bytes. ComputePropertyTag yields the tag for the next entry slot. Streams turns every stored
 * stream into a compound storage stream named after its tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed partial class NamedPropertyStore : CodePageStore {
    private const long GuidStreamTag = 0x00020102L;
    private const long EntryStreamTag = 0x00030102L;
    private const long StringStreamTag = 0x00040102L;

    private static readonly Guid PsMapi;
    private static readonly Guid PsPublicStrings;

    public NamedPropertyStore() {
    }

    /// <summary>
    /// Rebuilds a store from already parsed parts: the GUIDs are packed back to back, 16 bytes
    /// each, and each entry's hashed bytes go into the bucket stream for its key, concatenated when
    /// several entries share a key.
    /// </summary>
    internal NamedPropertyStore(IDictionary entries, IList<Guid> guids, byte[] entryData, byte[] stringData) {
        byte[] guidBytes = new byte[guids.Count * 16];
        for (int i = 0; i < guids.Count; i++) {
            Guid guid = guids[i];
            Buffer.BlockCopy(guid.ToByteArray(), 0, guidBytes, i * 16, 16);
        }
        GetEntries().Add(GuidStreamTag, new PropertyValue(GuidStreamTag, guidBytes));
        GetEntries().Add(EntryStreamTag, new PropertyValue(EntryStreamTag, entryData));
        // A missing string stream is stored empty.
        GetEntries().Add(StringStreamTag, new PropertyValue(StringStreamTag, stringData != null ? stringData : new byte[0]));
        foreach (NamedPropertyEntry entry in entries.Values) {
            if (GetEntries().ContainsKey(entry.ComputeKey())) {
                byte[] existing = GetEntries().GetEntry(entry.ComputeKey()).Data();
                GetEntries().GetEntry(entry.ComputeKey()).CopyDataFrom(ByteUtil.Concat(existing, entry.ToBytesWithHash()));
            } else {
                GetEntries().Add(entry.ComputeKey(), new PropertyValue(entry.ComputeKey(), entry.ToBytesWithHash()));
            }
        }
    }

    public string StreamName {
        get {
            return "__nameid_version1.0";
        }
    }

    public object Streams {
        get {
            return BuildStorage();
        }
    }

    /// <summary>
    /// Builds a new storage on each call; tag 0x00020102, for example, becomes the stream
    /// "__substg1.0_00020102".
    /// </summary>
    private CompoundStorage BuildStorage() {
        CompoundStorage storage = new CompoundStorage();
        foreach (object key in GetEntries().GetKeys()) {
            long tag = (long)key;
            string name = string.Format("__substg1.0_{0:X8}", tag);
            storage.AddStream(name, new MemoryStream(GetEntries().GetEntry(tag).Data()));
        }
        return storage;
    }

    /// <summary>
    /// Returns null for ids outside 0x8000..0xFFFE, for an offset past the entry stream, and for
    /// any exception while reading, such as a GUID or name offset running past its stream.
    /// </summary>
    internal NamedPropertyEntry ReadPropertyEntry(PropertyValue property) {
        long tag = property.Tag();
        try {
            if (tag >> 16 < 32768L || tag >> 16 > 65534L) {
                return null;
            }
            // Entries are 8 bytes in id order, so id 0x8002 reads the header at byte 16.
            int offset = (int)((tag >> 16) - 32768L) * 8;
            byte[] entryData = GetEntries().GetEntry(EntryStreamTag).Data();
            if (offset >= entryData.Length) {
                return null;
            }
            NamedPropertyEntry entry = new NamedPropertyEntry();
            byte[] header = new byte[8];
            Buffer.BlockCopy(entryData, offset, header, 0, header.Length);
            entry.ReadHeader(header);
            Guid guid = default(Guid);
            if (entry.TypeCode == 1) {
                guid = new Guid("00020328-0000-0000-C000-000000000046");
            } else if (entry.TypeCode == 2) {
                guid = new Guid("00020329-0000-0000-C000-000000000046");
            } else if (entry.TypeCode >= 3) {
                byte[] guidBytes = new byte[16];
                Array.Copy(GetEntries().GetEntry(GuidStreamTag).Data(), (entry.TypeCode - 3) * 16, guidBytes, 0, guidBytes.Length);
                guid = new Guid(guidBytes);
            }
            string name;
            if (entry.GetIsNamed() == 1) {
                byte[] strings = GetEntries().GetEntry(StringStreamTag).Data();
                // For a named entry Id2 is a byte offset into the string stream, where a 4-byte
                // length precedes the UTF-16 name.
                uint length = BitConverter.ToUInt32(strings, (int)entry.Id2);
                byte[] nameBytes = new byte[length];
                Array.Copy(strings, entry.Id2 + 4u, nameBytes, 0L, (int)length);
                name = Encoding.Unicode.GetString(nameBytes);
            } else {
                name = entry.Id2.ToString("X4");
            }
            entry.Populate(guid, name, property);
            return entry;
        } catch (Exception) {
            return null;
        }
    }

    /// <summary>
    /// Uses the current entry count as the new id, so an entry stream of 16 bytes gives index 2 and
    /// a tag of 0x80020000 with the kind in the low 16 bits.
    /// </summary>
    public long ComputePropertyTag(ContactKind2 kind) {
        int length = GetEntries().Count == 0 ? 0 : GetEntries().GetEntry(EntryStreamTag).Data().Length;
        long index = length / 8;
        return ((32768L | index) << 16 | (int)kind) & 4294967295L;
    }

    public void SetPropertyById(PropertyValue property, long id, Guid guid) {
        SetProperty(property, id, guid);
    }

    public void SetPropertyByName(PropertyValue property, string nameId, Guid guid) {
        if (nameId == null) {
            throw new ArgumentNullException("nameId");
        }
        SetProperty(property, nameId, guid);
    }

    /// <summary>
    /// Appends one 8-byte header to the entry stream and one record to the hash bucket for its key.
    /// ReadPropertyEntry finds the header at (id - 0x8000) * 8, so the property's id has to match
    /// the entry count at the time of the call, as ComputePropertyTag gives.
    /// </summary>
    private void SetProperty(PropertyValue property, object nameId, Guid guid) {
        if (property == null) {
            throw new ArgumentNullException("property");
        }
        long id = property.Tag() >> 16;
        if (id < 32768L || id > 65534L) {
            throw new ArgumentException("property id can't be used for mapping");
        }
        // Creates the three fixed streams on first use, so GetEntry below always finds them.
        if (!GetEntries().ContainsKey(EntryStreamTag)) {
            GetEntries().Add(GuidStreamTag, new PropertyValue(GuidStreamTag, new byte[0]));
            GetEntries().Add(EntryStreamTag, new PropertyValue(EntryStreamTag, new byte[0]));
            GetEntries().Add(StringStreamTag, new PropertyValue(StringStreamTag, new byte[0]));
        }
        // Any nameId that is not a string counts as numeric and is unboxed as a long below.
        bool isNumeric = nameId as string == null;
        long index = id - 32768L;
        byte[] header = new byte[8];
        int guidIndex;
        if (guid.CompareTo(PsMapi) == 0) {
            guidIndex = 1;
        } else if (guid.CompareTo(PsPublicStrings) == 0) {
            guidIndex = 2;
        } else {
            guidIndex = FindGuidIndex(guid);
            if (guidIndex == -1) {
                guidIndex = AddGuid(guid);
            }
            guidIndex += 3;
        }
        if (isNumeric) {
            Array.Copy(BitConverter.GetBytes((long)nameId), 0, header, 0, 4);
        } else {
            long stringOffset = AddString((string)nameId);
            Array.Copy(BitConverter.GetBytes(stringOffset), 0, header, 0, 4);
        }
        int entryLength = GetEntries().GetEntry(EntryStreamTag).Data() != null ? GetEntries().GetEntry(EntryStreamTag).Data().Length : 0;
        int kindFlag = isNumeric ? 0 : 1;
        // Header layout: bytes 0..3 hold the numeric id or the string offset, bytes 4..5 hold the
        // GUID index shifted left with the named flag in bit 0, and bytes 6..7 hold the entry
        // index.
        Array.Copy(BitConverter.GetBytes((guidIndex << 1) | kindFlag), 0, header, 4, 2);
        Array.Copy(BitConverter.GetBytes(index), 0, header, 6, 2);
        byte[] newEntries = new byte[entryLength + 8];
        if (GetEntries().GetEntry(EntryStreamTag).Data() != null) {
            Array.Copy(GetEntries().GetEntry(EntryStreamTag).Data(), 0, newEntries, 0, entryLength);
        }
        Array.Copy(header, 0, newEntries, entryLength, 8);
        GetEntries().GetEntry(EntryStreamTag).CopyDataFrom(newEntries);
        byte[] keyEntry = new byte[8];
        long key;
        if (isNumeric) {
            // The bucket tag is 0x1000 plus the hash modulo 31, in the high half, over 0x0102; for
            // id 5 and GUID index 1, 5 ^ 2 = 7 gives 0x10070102.
            key = Convert.ToUInt16(4096L + ((long)nameId ^ guidIndex << 1) % 31L) << 16 | 258;
            keyEntry = header;
        } else {
            uint crc = ByteUtil.ComputeCrc32(Encoding.Unicode.GetBytes((string)nameId));
            // Named entries hash the CRC32 of the UTF-16 name with the flag bit set, and their
            // bucket record stores that CRC instead of the string offset.
            key = Convert.ToUInt16(4096L + (crc ^ (guidIndex << 1 | 1)) % 31L) << 16 | 258;
            Array.Copy(BitConverter.GetBytes(crc), 0, keyEntry, 0, 4);
            Array.Copy(header, 4, keyEntry, 4, 4);
        }
        // Entries that hash to the same bucket are concatenated into one stream.
        if (GetEntries().ContainsKey(key)) {
            byte[] existing = GetEntries().GetEntry(key).Data();
            GetEntries().GetEntry(key).CopyDataFrom(ByteUtil.Concat(existing, keyEntry));
            return;
        }
        GetEntries().Add(key, new PropertyValue(key, keyEntry));
    }

    /// <summary>
    /// Returns the zero-based slot of the appended GUID; with 32 bytes already stored it returns 2.
    /// </summary>
    private int AddGuid(Guid guid) {
        byte[] guidBytes = guid.ToByteArray();
        int length = GetEntries().GetEntry(GuidStreamTag).Data() != null ? GetEntries().GetEntry(GuidStreamTag).Data().Length : 0;
        byte[] buffer = new byte[length + guidBytes.Length];
        if (GetEntries().GetEntry(GuidStreamTag).Data() != null) {
            Array.Copy(GetEntries().GetEntry(GuidStreamTag).Data(), buffer, GetEntries().GetEntry(GuidStreamTag).Data().Length);
        }
        Array.Copy(guidBytes, 0, buffer, length, guidBytes.Length);
        GetEntries().GetEntry(GuidStreamTag).CopyDataFrom(buffer);
        return length >> 4;
    }

    /// <summary>
    /// Appends a 4-byte length, the UTF-16 bytes and zero padding, and returns the offset of the
    /// length; "abc" takes 6 bytes plus 2 padding, a 12-byte record.
    /// </summary>
    private long AddString(string name) {
        byte[] nameBytes = Encoding.Unicode.GetBytes(name);
        int paddingLength = 4 - nameBytes.Length % 4;
        byte[] padding = new byte[paddingLength];
        int offset = GetEntries().GetEntry(StringStreamTag).Data() != null ? GetEntries().GetEntry(StringStreamTag).Data().Length : 0;
        int entrySize = 4 + nameBytes.Length + paddingLength;
        byte[] buffer = new byte[entrySize + offset];
        if (GetEntries().GetEntry(StringStreamTag).Data() != null) {
            Array.Copy(GetEntries().GetEntry(StringStreamTag).Data(), buffer, GetEntries().GetEntry(StringStreamTag).Data().Length);
        }
        Array.Copy(BitConverter.GetBytes(nameBytes.Length), 0, buffer, offset, 4);
        Array.Copy(nameBytes, 0, buffer, offset + 4, nameBytes.Length);
        if (padding.Length != 0) {
            Array.Copy(padding, 0, buffer, offset + 4 + nameBytes.Length, padding.Length);
        }
        GetEntries().GetEntry(StringStreamTag).CopyDataFrom(buffer);
        return offset;
    }

    /// <summary>
    /// Scans the GUID stream in 16-byte steps and returns the slot of the first exact byte match,
    /// or -1 when the GUID is absent or the stream is empty.
    /// </summary>
    private int FindGuidIndex(Guid guid) {
        PropertyValue guidStream = GetEntries().GetEntry(GuidStreamTag);
        if (guidStream.Data() == null || guidStream.Data().Length == 0) {
            return -1;
        }
        int size = 16;
        byte[] guidBytes = guid.ToByteArray();
        for (int position = 0; position < guidStream.Data().Length; position += size) {
            int i = 0;
            while (i < size && guidStream.Data()[position + i] == guidBytes[i]) {
                i++;
            }
            if (i == size) {
                return position / size;
            }
        }
        return -1;
    }

    static NamedPropertyStore() {
        PsMapi = new Guid("00020328-0000-0000-C000-000000000046");
        PsPublicStrings = new Guid("00020329-0000-0000-C000-000000000046");
    }
}
