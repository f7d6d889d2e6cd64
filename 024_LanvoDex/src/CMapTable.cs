/*
 * Keeps a font's character-to-glyph mapping subtables, grouped in a Hashtable under string keys
 * built from the platform and encoding ids, with each key holding an ArrayList of entries. The
 * FontFile3 constructor seeds three entries. The other constructor starts empty, and ReadMappings
 * fills it by walking the subtable directory and picking a CharacterMap subclass for each format.
 * LookupMappings and FindFirstMapping read the collection, and ApplyCodeRange passes a code range
 * to every map. WriteMappings either delegates to the base class or writes a header, a directory
 * of 8-byte records and then each subtable's bytes in the same order.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// The 'cmap' table that gives mappings from character codes to glyph indexes.
/// </summary>
internal class CMapTable : TableBase
{
    #region Constants

    public const string CMapName = "cmap";
    public const string CMapAlternateName = "cmap";

    #endregion

    #region Fields
    /// <summary>
    /// Used by GetKey, so platform 3 with encoding 1 becomes the key "3-1".
    /// </summary>
    private string keyFormat;

    /// <summary>
    /// Each value is an ArrayList of CMapEntry, because several entries may share one
    /// platform/encoding key.
    /// </summary>
    private Hashtable mappings;
    #endregion

    #region Constructors

    public CMapTable(FontFile3 font)
        : base(font)
    {
        keyFormat = "{0}-{1}";
        mappings = new Hashtable();

        // Seeds the pairs (0,3), (1,0) and (3,1). Each entry's constructor gives it a map of the
        // type that ReadMappings uses for format 4, and the third argument is only stored in Size.
        AddMapping(0, 3, 4);
        AddMapping(1, 0, 4);
        AddMapping(3, 1, 4);
    }

    private void AddMapping(int platformId, int encodingId, int size)
    {
        var entry = new CMapEntry((ushort)platformId, (ushort)encodingId, size);
        var key = GetKey((ushort)platformId, (ushort)encodingId);
        // The list is created on first use, and a repeated pair is appended rather than replacing
        // the earlier entry.
        if (!mappings.ContainsKey(key))
        {
            mappings[key] = new ArrayList();
        }
        ((ArrayList)mappings[key]).Add(entry);
    }

    public CMapTable(FontFile font, uint checksum, uint offset, uint length)
        : base(font, checksum, offset, length)
    {
        keyFormat = "{0}-{1}";
        mappings = new Hashtable();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Get the mapping list with the specified platform and encoding.
    /// </summary>
    /// <param name="platformId">The platform identifier.</param>
    /// <param name="encodingId">The encoding identifier.</param>
    /// <returns>The mapping list.</returns>
    public CharacterMap[] LookupMappings(ushort platformId, ushort encodingId)
    {
        iwj();
        var str1 = GetKey(platformId, encodingId);
        // An unknown pair yields an empty array, not null.
        if (!mappings.ContainsKey(str1))
        {
            return new CharacterMap[0];
        }

        CMapTable.CMapEntry[] items1 = (CMapTable.CMapEntry[])((ArrayList)mappings[str1]).ToArray(typeof(CMapTable.CMapEntry));
        var items2 = new ArrayList();
        int index = 0;
        // Collects each entry's Mapping in the order the entries were added under the key.
        while(index < items1.Length)
        {
            CMapTable.CMapEntry temp1 = items1[index];
            items2.Add(temp1.Mapping);

            index++;
        }
        return (CharacterMap[])items2.ToArray(typeof(CharacterMap));
    }

    /// <summary>
    /// Gets the mapping list which support Unicode.
    /// </summary>
    /// <returns>The mapping list which support Unicode.</returns>
    public CharacterMap FindFirstMapping()
    {
        iwj();
        // Entries put at index 0 take priority, so the last one inserted at the front wins. For
        // example, with (3,1) appended and then (0,4) inserted at the front, (0,4) is returned.
        // Among appended entries, the first depends on Hashtable enumeration order, which is
        // unspecified.
        ArrayList arrayList = new ArrayList();
        bool flag = false;
        foreach (string key in mappings.Keys)
        {
            foreach (CMapTable.CMapEntry entry in (ArrayList)mappings[key])
            {
                CharacterMap ts = entry.Mapping;
                ushort platformId = ts.ixj();
                switch (platformId)
                {
                    case 0:
                        // Platform 0 with encoding 4 goes to the front, and any other platform 0
                        // encoding goes to the back.
                        if (ts.ixk() == 4)
                            arrayList.Insert(0, ts);
                        else
                            arrayList.Add(ts);
                        break;
                    case 2:
                        arrayList.Add(ts);
                        break;
                    // Platform 3 encodings 0 and 10 go to the front and also end the search at
                    // once. Encoding 1 is appended, other platform 3 encodings are ignored, and so
                    // is every platform other than 0, 2 and 3.
                    case 3:
                        {
                            ushort encodingId = ts.ixk();
                            if (encodingId == 0)
                            {
                                arrayList.Insert(0, ts);
                                flag = true;
                            }
                            else if (encodingId == 1)
                            {
                                arrayList.Add(ts);
                            }
                            else if (encodingId == 10)
                            {
                                arrayList.Insert(0, ts);
                                flag = true;
                            }
                            break;
                        }
                }
                // This exits only the inner loop; the check after it also leaves the key loop.
                if (flag)
                    break;
            }
            if (flag)
                break;
        }
        if (arrayList.Count > 0)
            return (CharacterMap)arrayList[0];
        else
            return null;
    }

    internal override void ParseEntries(BinaryStream stream)
    {
        base.iwg(stream);
    }

    /// <summary>
    /// Init subtable collection.
    /// </summary>
    protected override void ReadMappings(BinaryStream stream)
    {
        base.ReadMappings(stream);
        if (!iwf())
        {
            // Seeks to the table start, skips the 16-bit version field, then reads the subtable
            // count.
            stream.iwt((long)this.iwh());
            stream.ixf();
            ushort count = stream.ixf();
            for (int index = 0; index < count; ++index)
            {
                // Each directory record is 8 bytes: platform id, encoding id, and a 32-bit offset
                // that is relative to the table start.
                ushort platformId = stream.ixf();
                ushort encodingId = stream.ixf();
                uint offset = stream.ixg();
                // Saves the directory position, which is restored after the subtable is read so
                // the next record is read correctly.
                long position = stream.iwq();
                stream.iwt((long)(this.iwh() + offset));
                ushort format = stream.ixf();
                // Per the OpenType layout, formats 8, 10 and 12 have a 16-bit reserved field after
                // the format, which is read and discarded here.
                if (format > 6)
                {
                    stream.ixf();
                }
                CharacterMap map = null;
                // Any other format, such as 14, leaves map null, so that record is skipped.
                switch (format)
                {
                    case 0:
                        map = new spr8211(platformId, encodingId);
                        break;
                    case 2:
                        map = new GlyphIndexMap(platformId, encodingId);
                        break;
                    case 4:
                        map = new spr7460(platformId, encodingId);
                        break;
                    case 6:
                        map = new spr6456(platformId, encodingId);
                        break;
                    case 8:
                        map = new spr10609(platformId, encodingId);
                        break;
                    case 10:
                        map = new spr1593(platformId, encodingId);
                        break;
                    case 12:
                        map = new spr3513(platformId, encodingId);
                        break;
                }
                if (map != null)
                {
                    map.ixj(stream);
                    CMapTable.CMapEntry entry = new CMapTable.CMapEntry(platformId, encodingId, format);
                    entry.Mapping = map;
                    string key = GetKey(platformId, encodingId);
                    if (this.mappings.ContainsKey(key) == false)
                        this.mappings[key] = new ArrayList();
                    ((ArrayList)this.mappings[key]).Add(entry);
                }

                stream.iwt(position);
            }
        }
    }

    /// <summary>
    /// Forwards the same first/last pair to the map of every entry under every key.
    /// </summary>
    internal void ApplyCodeRange(ushort first, ushort last)
    {
        foreach (string key in this.mappings.Keys)
        {
            foreach (CMapTable.CMapEntry entry in (ArrayList)this.mappings[key])
                entry.Mapping.ixj(first, last);
        }
    }

    internal override void WriteMappings(out byte[] data, out uint checksum, out uint length)
    {
        if (!this.iwf())
        {
            base.iwg(out data, out checksum, out length);
        }
        else
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                BigEndianWriter writer = new BigEndianWriter((Stream)memoryStream, true);
                ArrayList entryList = new ArrayList();
                foreach (string key in this.mappings.Keys)
                {
                    foreach (CMapTable.CMapEntry entry in (ArrayList)this.mappings[key])
                        entryList.Add(entry);
                }
                CMapTable.CMapEntry[] entries = (CMapTable.CMapEntry[])entryList.ToArray(typeof(CMapTable.CMapEntry));
                // Writes version 0 and then the entry count, which make up the 4-byte header.
                writer.lqp((ushort)0);
                writer.lqp((ushort)entries.Length);
                int written = 0;
                for (int index = 0; index < entries.Length; ++index)
                {
                    // EncodeBytes must run before ByteCount is read, because it fills Bytes and
                    // ByteCount.
                    entries[index].EncodeBytes();
                    writer.lqp(entries[index].LowCode);
                    writer.lqp(entries[index].HighCode);
                    // Offset = 4-byte header + 8 bytes per record + bytes of all earlier
                    // subtables. With 3 entries, the first starts at 4 + 24 = 28. If that subtable
                    // is 100 bytes, the second starts at 128.
                    uint offset = (uint)(4 + entries.Length * 8 + written);
                    writer.lqn(offset);
                    written += (int)entries[index].ByteCount;
                }
                // Subtables are written in the same order as the directory records, so the
                // computed offsets point at the matching bytes.
                for (int index = 0; index < entries.Length; ++index)
                    writer.lqn(entries[index].Bytes);
                iwg(writer, memoryStream, out data, out checksum, out length);
            }
            finally
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
    }
    /// <summary>
    /// Both the reader and the writer build keys here, so a lookup must use the same format.
    /// </summary>
    private string GetKey(ushort platformId, ushort encodingId)
    {
        return string.Format(this.keyFormat, platformId, encodingId);
    }
    #endregion

    #region Inner classes

    /// <summary>
    /// Pairs a platform/encoding record with its map. LowCode holds the platform id and HighCode
    /// holds the encoding id, and they are written as the first two fields of the directory record.
    /// </summary>
    private class CMapEntry
    {
        public ushort LowCode;
        public ushort HighCode;
        public int Size;
        public byte[] Bytes;
        public uint ByteCount;
        public CharacterMap Mapping;

        public CMapEntry(ushort platformId, ushort encodingId, int size)
        {
            this.LowCode = platformId;
            this.HighCode = encodingId;
            this.Size = size;
            // Every entry starts with a fresh format-4-type map. ReadMappings replaces it with the
            // parsed map.
            this.Mapping = (CharacterMap)new spr7460(platformId, encodingId);
        }

        public void EncodeBytes()
        {
            this.Mapping.ixj(out this.Bytes, out this.ByteCount);
        }
    }
    #endregion
}
