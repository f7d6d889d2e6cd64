/*
 * Holds a font's cmap table as lists of subtable entries keyed by platform and encoding id, filled
 * either with three default entries or by parsing a stream. ParseEntries reads the subtable
 * directory and fills the Hashtable. GetMappings and GetFirstMapping read it back after calling
 * hsg(), and ApplyRange passes a code range to every mapping. Serialize writes the entries out
 * again when hsc() is true. Every access to the Hashtable goes through GetKey, so keyFormat must
 * be set before anything adds or looks up entries.
 */
using System;
using System.Collections;
using System.IO;

internal class CMapTable : FontTable2
{
    public const string CMapTypeName = "cmap";
    public const string CMapSubtypeName = "cmap";
    /// <summary>
    /// Composite format string used by GetKey, which passes it the platform id and encoding id as
    /// its two arguments.
    /// </summary>
    private string keyFormat;
    /// <summary>
    /// Maps each key from GetKey to an ArrayList of CMapEntry; a duplicate platform and encoding
    /// pair adds another entry to the same list instead of replacing it.
    /// </summary>
    private Hashtable subtables;

    public CMapTable(GraphicsState2 state)
        : base(state)
    {
        keyFormat = LanvoDex.Actions.PdfNamedAction.b("\u0002\u00b5yY\t\u00ba\u00ba\u00cd\u00e9o", 15);
        subtables = new Hashtable();
        // Seeds entries for the pairs (0,3), (1,0) and (3,1), each recorded with format 4;
        // keyFormat is assigned first because AddSubtable calls GetKey.
        AddSubtable(0, 3, 4);
        AddSubtable(1, 0, 4);
        AddSubtable(3, 1, 4);
    }

    // Adds subtable to Hashtable subtables.
    private void AddSubtable(int platformId, int encodingId, int format)
    {
        // The entry starts with a GlyphMap built from the same ids, which stays its Mapping unless
        // replaced.
        CMapEntry entry = new CMapEntry((ushort)platformId, (ushort)encodingId, format);
        string key = GetKey((ushort)platformId, (ushort)encodingId);
        if (!subtables.ContainsKey(key))
        {
            subtables[key] = new ArrayList();
        }
        ((ArrayList)subtables[key]).Add(entry);
    }

    public CMapTable(DocumentStream stream, uint checkSum, uint offset, uint length)
        : base(stream, checkSum, offset, length)
    {
        keyFormat = LanvoDex.Actions.PdfNamedAction.b("\u0002\u00b5yY\t\u00ba\u00ba\u00cd\u00e9o", 13);
        // Starts empty; entries are added only when ParseEntries reads the stream.
        subtables = new Hashtable();
    }

    // Gets map for the subtable.
    public CMapMapping[] GetMappings(ushort platformId, ushort encodingId)
    {
        hsg();
        string key = GetKey(platformId, encodingId);
        if (!subtables.ContainsKey(key))
        {
            // An unknown pair yields an empty array, never null.
            return new CMapMapping[0];
        }
        ArrayList result;
        // Mappings come back in the order their entries were added for this pair.
        CMapEntry[] entries = (CMapEntry[])((ArrayList)subtables[key]).ToArray(typeof(CMapEntry));
        result = new ArrayList();
        foreach (CMapEntry entry in entries)
        {
            result.Add(entry.Mapping);
        }
        return (CMapMapping[])result.ToArray(typeof(CMapMapping));
    }

    /// <summary>
    /// Picks a preferred mapping. Platform 3 with encoding 0 or 10 goes to the front and ends the
    /// search at once, and platform 0 with encoding 4 goes to the front. Other platform 0
    /// encodings, platform 2, and platform 3 encoding 1 are appended, and everything else is
    /// ignored. For example, with entries (3,1) and (0,4) the list becomes [(0,4),(3,1)] in either
    /// enumeration order, so (0,4) is returned. Returns null when nothing qualifies; Hashtable key
    /// order is unspecified, so the order among appended mappings depends on enumeration.
    /// </summary>
    public CMapMapping GetFirstMapping()
    {
        hsg();
        ArrayList mappings = new ArrayList();
        bool found = false;

        foreach (string key in subtables.Keys)
        {
            foreach (CMapEntry entry in (ArrayList)subtables[key])
            {
                CMapMapping mapping = entry.Mapping;
                ushort platformID = mapping.htg(); // Получаем ID платформы.
                if (platformID == 0)
                {
                    int encodingID = mapping.hth(); // Получаем ID энкодинга.
                    if (encodingID == 4)
                        mappings.Insert(0, mapping);
                    else
                        mappings.Add(mapping);
                }
                else if (platformID == 2)
                {
                    mappings.Add(mapping);
                }
                else if (platformID == 3)
                {
                    int encodingID = mapping.hth(); // Получаем ID энкодинга.
                    if (encodingID == 0 || encodingID == 10)
                    {
                        mappings.Insert(0, mapping);
                        found = true;
                    }
                    else if (encodingID == 1)
                    {
                        mappings.Add(mapping);
                    }
                }

                // The flag leaves the inner loop here and the outer loop below, so later entries
                // cannot displace the chosen mapping.
                if (found)
                {
                    break;
                }
            }

            if (found)
            {
                break;
            }
        }

        if (mappings.Count <= 0)
        {
            return null;
        }
        return (CMapMapping)mappings[0];
    }

    internal override void ReadFrom(ByteReader reader)
    {
        hsd(reader);
    }

    protected override void ParseEntries(ByteReader reader)
    {
        base.__nbdd2d3af3a5a1213497d4f1f(reader);
        // When hsc() is true nothing is parsed and the Hashtable keeps what it already holds.
        if (hsc())
        {
            return;
        }
        // Moves the reader to hse(); each record's offset is added to this same value, since cmap
        // subtable offsets count from the start of the table.
        reader.hsq(hse());
        // Reads version.
        reader.htc();
        // Reads number of subtables.
        ushort count = reader.htc();
        // Iterates through subtable defs and parse each subtable when it readed.
        for (int index = 0; index < count; index++)
        {
            ushort platformId = reader.htc();
            ushort encodingId = reader.htc();
            uint offset = reader.htd();
            // Remembers the position after this 8-byte record, so the directory resumes there once
            // the subtable has been read.
            long position = reader.hsn();
            reader.hsq(hse() + offset);
            // Tests subtable format.
            ushort format = reader.htc();
            // Formats above 6 have an extra 16-bit field after the format, which is read and
            // discarded before the mapping reads its body.
            if (format > 6)
            {
                reader.htc();
            }

            CMapMapping mapping = null;
            if (format == 0)
            {
                mapping = new BfCharMapping(platformId, encodingId); // For format 0.
            }
            else if (format == 2)
            {
                mapping = new ByteRangeMapping(platformId, encodingId); // For format 2.
            }
            else if (format == 4)
            {
                mapping = new GlyphMap(platformId, encodingId); // For format 4.
            }
            else if (format == 6)
            {
                mapping = new CmapFormat4(platformId, encodingId); // For format 6.
            }
            else if (format == 8)
            {
                mapping = new SingleByteMapping(platformId, encodingId); // For format 8.
            }
            else if (format == 10)
            {
                mapping = new CodeSpaceMapping(platformId, encodingId); // For format 10.
            }
            else if (format == 12)
            {
                mapping = new SegmentedCharMap(platformId, encodingId); // For format 12.
            }

            // Formats with no case here, such as 1 or 14, give no mapping and are skipped, but the
            // reader is still restored.
            if (mapping != null)
            {
                mapping.hth(reader);
                CMapEntry entry = new CMapEntry(platformId, encodingId, format);
                // Replaces the GlyphMap created by the CMapEntry constructor with the parsed
                // mapping.
                entry.Mapping = mapping;
                string key = GetKey(platformId, encodingId);

                if (!subtables.ContainsKey(key))
                {
                    subtables[key] = new ArrayList();
                }
                ((ArrayList)subtables[key]).Add(entry);
            }
            reader.hsq(position);
        }
    }

    /// <summary>
    /// Passes the same code range to the mapping of every entry under every key.
    /// </summary>
    internal void ApplyRange(ushort rangeStart, ushort rangeEnd)
    {
        foreach (string key in subtables.Keys)
        {
            foreach (CMapEntry entry in (ArrayList)subtables[key])
            {
                entry.Mapping.hth(rangeStart, rangeEnd);
            }
        }
    }

    internal override void Serialize(out byte[] data, out uint checkSum, out uint length)
    {
        MemoryStream stream;

        // The table is rebuilt from the entries only when hsc() is true; otherwise base.hsd
        // produces the output.
        if (hsc())
        {
            using (stream = new MemoryStream())
            {
                using (BinaryStreamWriter writer = new BinaryStreamWriter(stream, true))
                {
                    // Flattens all lists into one array, so the record loop and the data loop
                    // visit entries in the same order.
                    ArrayList list = new ArrayList();
                    foreach (string key in subtables.Keys)
                    {
                        foreach (CMapEntry entry in (ArrayList)subtables[key])
                        {
                            list.Add(entry);
                        }
                    }
                    CMapEntry[] entries = (CMapEntry[])list.ToArray(typeof(CMapEntry));
                    // Writes version and number of subtables.
                    writer.WriteUInt16((ushort)0);
                    writer.WriteUInt16((ushort)entries.Length);
                    for (int i = 0, dataOffset = 0; i < entries.Length; i++)
                    {
                        // Encode fills Data and Size, so it must run before Size is read below.
                        entries[i].Encode();
                        // RangeStart and RangeEnd carry the platform and encoding id stored by the
                        // constructor.
                        writer.WriteUInt16(entries[i].RangeStart);
                        writer.WriteUInt16(entries[i].RangeEnd);
                        // Offsets count from the table start past the 4-byte header and 8 bytes
                        // per record, plus the sizes of the earlier entries. With 3 entries the
                        // first offset is 28, and if its Size is 262, the second is 290.
                        uint offset = (uint)(4 + entries.Length * 8 + dataOffset);
                        writer.Write(offset);
                        dataOffset += (int)entries[i].Size;
                    }
                    for (int i = 0; i < entries.Length; i++)
                    {
                        // Data follows the whole directory in the same order the offsets were
                        // computed in.
                        writer.Write(entries[i].Data);
                    }

                    hsd(writer, stream, out data, out checkSum, out length);
                    return;
                }
            }
        }
        base.hsd(out data, out checkSum, out length);
    }

    // Calculates string key for subtable.
    private string GetKey(ushort platformId, ushort encodingId)
    {
        return string.Format(keyFormat, platformId, encodingId);
    }

    private class CMapEntry
    {
        /// <summary>
        /// RangeStart, RangeEnd and ByteCount hold the platform id, encoding id and format given to
        /// the constructor.
        /// </summary>
        public ushort RangeStart;
        public ushort RangeEnd;
        public int ByteCount;
        public byte[] Data;
        public uint Size;
        public CMapMapping Mapping;

        public CMapEntry(ushort platformId, ushort encodingId, int format)
        {
            RangeStart = platformId;
            RangeEnd = encodingId;
            ByteCount = format;
            Mapping = new GlyphMap(platformId, encodingId);
        }

        public void Encode()
        {
            Mapping.hth(out Data, out Size);
        }
    }
}
