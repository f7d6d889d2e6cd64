/*
 * Builds one entry per provider fetched from the renderer's collection, keeps the named entries
 * that have data, sorts them by ordinal name, and writes them to the stream as a 12-byte header,
 * then a directory of 16-byte records, then the raw bodies. createEntryByteStream turns each
 * provider into a PageEntry. The sorted order is used for both the directory and the bodies, so
 * each record's offset points at its own body. CodeLengthTable supplies the power-of-two fields of
 * the header.
 */
using System.Collections;
using LanvoDex.Annotations;

internal class WriteEntries : CacheBase2
{
    /// <summary>
    /// Maps an entry count to floor(log2 count), with 0 for a count of 0; for example, index 5
    /// holds 2. Counts above 20 fall outside the array and throw.
    /// </summary>
    private static ushort[] CodeLengthTable;

    public override void __n5feceb66ffc86f38d952786c()
    {
        Renderer renderer = (Renderer)(object)flg;
        using (BinaryStreamWriter streamWriter = new BinaryStreamWriter(flh, false))
        {
            // Keyed by entry name; a provider that returns null still gets an entry, but it is
            // marked not compressed.
            Hashtable output = new Hashtable();
            ArrayList offsetTable = new ArrayList();
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugx()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugy()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugq()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugm()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugs()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugt()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugp()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugo()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugz()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugn()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugr()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().ugu()));
            output.Add(Pdf3DActivation.b("", 17), createEntryByteStream(Pdf3DActivation.b("", 17), (EntryBase)renderer.__nbdd2d3af3a5a1213497d4f1f().uha()));

            // Keeps only names that appear both in the renderer's name list and among the built
            // entries, sorted by ordinal comparison; a name listed twice would make SortedList.Add
            // throw.
            SortedList sortedParentCollection = new SortedList(new OrdinalNameComparer());
            foreach (string tableName in renderer.__nbdd2d3af3a5a1213497d4f1f().ugi)
            {
                foreach (string key in output.Keys)
                {
                    if (key == tableName)
                    {
                        sortedParentCollection.Add(key, key);
                    }
                }
            }

            foreach (DictionaryEntry item in sortedParentCollection)
            {
                PageEntry ed = (PageEntry)output[item.Key];
                // Entries built from a null provider have no Data and are left out here, so they
                // get neither a directory record nor a body.
                if (ed.IsCompressed)
                {
                    offsetTable.Add(ed);
                }
            }

            // The 12-byte header plus one 16-byte record per kept entry places the first body
            // right after the directory; with 5 entries it starts at 12 + 5 * 16 = 92.
            uint offset = (uint)(16 * offsetTable.Count + 12);
            streamWriter.Write(65536u);
            streamWriter.Write2((ushort)offsetTable.Count); // entryCount
            ushort newIndex = CodeLengthTable[offsetTable.Count];
            // With 5 entries newIndex is 2, so this writes (1 << 2) * 16 = 64, then 2, then (5 -
            // 4) * 16 = 16.
            streamWriter.Write2((ushort)((1 << newIndex) * 16));
            streamWriter.Write2(newIndex);
            streamWriter.Write2((ushort)((offsetTable.Count - (1 << newIndex)) * 16));

            foreach (PageEntry entryTable in offsetTable)
            {
                string namestring = entryTable.Name2;
                // A name equal to this string is replaced by another before it is written.
                if (namestring == Pdf3DActivation.b("", 17))
                {
                    namestring = Pdf3DActivation.b("", 17);
                }
                //pad
                if (namestring.Length != 4)
                {
                    namestring = namestring + Pdf3DActivation.b("", 17);
                }
                streamWriter.Write(namestring);
                streamWriter.Write(entryTable.Flags);
                // The offset advances by the body's byte length, not by Length2, and the bodies
                // below are written in the same order, so each offset matches where its body
                // lands.
                streamWriter.Write(offset);
                streamWriter.Write(entryTable.Length2);
                offset += (uint)entryTable.Data.Length;
            }

            //bodyData
            foreach (PageEntry entryTable in offsetTable)
            {
                streamWriter.Write(entryTable.Data);
            }
        }
    }

    /// <summary>
    /// Returns an entry holding only the name when the provider is null; otherwise the provider
    /// fills Data, Length2 and Flags through out parameters.
    /// </summary>
    private PageEntry createEntryByteStream(string name, EntryBase dataProvider)
    {
        PageEntry output = new PageEntry();
        output.Name2 = name;

        if (dataProvider == null) return output;
        output.IsCompressed = true;
        dataProvider.fnc(out output.Data, out output.Length2, out output.Flags);
        return output;
    }

    static WriteEntries()
    {
        CodeLengthTable = new ushort[] {
      0,
      0,
      1,
      1,
      2,
      2,
      2,
      2,
      3,
      3,
      3,
      3,
      3,
      3,
      3,
      3,
      4,
      4,
      4,
      4,
      4 };
    }

    private class OrdinalNameComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Ordinal comparison makes the entry order independent of the current culture.
            return string.CompareOrdinal((string)x, (string)y);
        }
    }

    /// <summary>
    /// Holds one entry's name, whether it has data, its bytes, and the two values written into its
    /// directory record.
    /// </summary>
    private class PageEntry
    {
        public string Name2;
        public bool IsCompressed;
        public byte[] Data;
        public uint Flags;
        public uint Length2;

        public PageEntry()
        {
            IsCompressed = false;
            Flags = 0u;
            Length2 = 0u;
            Data = null;
            Name2 = null;
        }
    }
}
