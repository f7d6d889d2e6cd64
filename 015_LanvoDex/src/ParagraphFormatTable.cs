/*
 * Keeps paragraph formatting as three parallel lists: sorted Positions, Indexes pointing into
 * Properties, and a Properties list where equal property sets are stored once and shared. Load
 * reads a bin table and then each 512-byte page it names, filling the lists and leaving Positions
 * one entry longer than Indexes. SetProperties, Add and ReplaceLast edit the lists, and
 * GetProperties finds the entry covering a position. Save splits the entries into 512-byte pages
 * through WritePage and then writes the bin table.
 */
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System;
using System.Collections;
using System.IO;

internal class ParagraphFormatTable : ajp
{
    /// <summary>
    /// Positions pass through owner.ᜁ when loaded and owner.ᜀ when saved; the constructor also adds
    /// this table to owner.ᜄ().
    /// </summary>
    private readonly bao owner;

    /// <summary>
    /// Kept in ascending order, because SetProperties and GetProperties binary-search it.
    /// </summary>
    private readonly ArrayList positions;

    /// <summary>
    /// Parallel to Positions; each value is an index into properties, so several positions can
    /// share one property set.
    /// </summary>
    private readonly ArrayList propertyIndexes;

    private readonly ArrayList properties;

    /// <summary>
    /// While true, the next Add overwrites Properties[0] and Positions[1] instead of appending.
    /// </summary>
    internal bool isInitial = true;

    public ParagraphFormatTable(bao owner)
    {
        positions = new ArrayList();
        propertyIndexes = new ArrayList();
        properties = new ArrayList();
        this.owner = owner;
        owner.ᜄ().Add((object)this);
    }

    internal ArrayList Positions
    {
        get { return positions; }
    }

    internal ArrayList Indexes
    {
        get { return propertyIndexes; }
    }

    internal ArrayList Properties
    {
        get { return properties; }
    }

    /// <summary>
    /// Compares element by element; tables whose counts differ are not equal.
    /// </summary>
    public override bool ᜀ(object other)
    {
        ParagraphFormatTable table = other as ParagraphFormatTable;
        if (table == null)
        {
            return false;
        }
        if (Positions.Count != table.Positions.Count || Indexes.Count != table.Indexes.Count || Properties.Count != table.Properties.Count)
        {
            return false;
        }
        for (int i = 0; i < Positions.Count; i++)
        {
            long position = (long)Positions[i];
            if (!position.Equals(table.Positions[i]))
            {
                return false;
            }
        }
        for (int j = 0; j < Indexes.Count; j++)
        {
            int index = (int)Indexes[j];
            if (!index.Equals(table.Indexes[j]))
            {
                return false;
            }
        }
        for (int k = 0; k < Properties.Count; k++)
        {
            if (!Properties[k].Equals(table.Properties[k]))
            {
                return false;
            }
        }
        return true;
    }

    private void Clear()
    {
        Positions.Clear();
        Indexes.Clear();
        Properties.Clear();
    }

    public ArrayList GetPositions()
    {
        return Positions;
    }

    ArrayList ajp.ᜀ()
    {
        return GetPositions();
    }

    /// <summary>
    /// Returns 2 plus the ᜁ() of each sprm, so an empty set gives 2; Save uses this as the byte
    /// size and treats values over 450 as too large for a page.
    /// </summary>
    public static short GetPropertiesSize(sprᱭ paragraphProperties)
    {
        short size = 2;
        foreach (brr sprm in paragraphProperties.ᜂ())
        {
            size = (short)(size + sprm.ᜁ());
        }
        return size;
    }

    private int GetOrAddIndex(sprᱭ paragraphProperties)
    {
        int index = -1;
        // The loop does not stop early, so with several equal entries the last one's index is
        // returned, whereas IndexOf returns the first.
        for (int i = 0; i < Properties.Count; i++)
        {
            if (paragraphProperties.Equals(Properties[i]))
            {
                index = i;
            }
        }
        if (index == -1)
        {
            index = Properties.Add(paragraphProperties);
        }
        return index;
    }

    /// <summary>
    /// When the position is absent, the insert goes at the bitwise complement of the BinarySearch
    /// result. This relies on Positions being sorted.
    /// </summary>
    public void SetProperties(long position, sprᱭ paragraphProperties)
    {
        int index = Positions.BinarySearch(position);
        if (index < 0)
        {
            index = ~index;
            Positions.Insert(index, position);
            Indexes.Insert(index, GetOrAddIndex(paragraphProperties));
        }
        else
        {
            Indexes[index] = GetOrAddIndex(paragraphProperties);
        }
    }

    internal sprᱭ GetProperties(long position)
    {
        // With no exact match, ~index - 1 picks the nearest lower position: for Positions [0, 100,
        // 250] and 120, BinarySearch returns ~2, giving index 1. A position below Positions[0]
        // yields -1 and the indexer throws.
        int index = Positions.BinarySearch(position);
        if (index < 0)
        {
            index = ~index - 1;
        }
        return (sprᱭ)Properties[(int)Indexes[index]];
    }

    public void Save(ajn writer)
    {
        sprÅ binTable = new sprÅ(0L);
        // Maps a property index to its offset in the current page's data, so entries sharing
        // properties on one page write the data once.
        Hashtable offsets = new Hashtable();
        ArrayList pageIndexes = new ArrayList();
        short pageSize = 0;
        MemoryStream propertyData = new MemoryStream();
        avo page = new avo();
        for (int i = 0; i < Indexes.Count; i++)
        {
            short size = 0;
            // Size stays 0 for an index already written on this page, so only the 17-byte entry is
            // counted.
            if (!offsets.Contains(Indexes[i]))
            {
                size = GetPropertiesSize((sprᱭ)Properties[(int)Indexes[i]]);
            }
            // A set over 450 bytes is written to writer.ᜃ() with a length prefix of size - 2, then
            // replaced in Properties itself by a set holding only sprmPHugePapx with that stream
            // offset, so later entries and later saves use the short reference.
            if (size > 450)
            {
                int hugeOffset = (int)writer.ᜃ().BaseStream.Position;
                sprᱭ hugeProperties = (sprᱭ)Properties[(int)Indexes[i]];
                writer.ᜃ().Write((short)(size - 2));
                hugeProperties.rcp = true;
                hugeProperties.ᜉ(writer.ᜃ());
                sprᱭ reference = new sprᱭ();
                reference.ᜁ(0);
                reference.ᜂ().Add((object)anm.ᜀ(SprmEnum.sprmPHugePapx, hugeOffset));
                Properties[(int)Indexes[i]] = reference;
                size = GetPropertiesSize(reference);
            }
            // Entry cost is 17 bytes plus, when there is data, its size and padding: size 10 gives
            // 17 + 10 + 1 = 28, size 9 gives 17 + 9 + 2 = 28.
            short entrySize = 17;
            if (size != 0)
            {
                entrySize += size;
                if (size % 2 != 0)
                {
                    entrySize += 2;
                }
                else
                {
                    entrySize++;
                }
            }
            // If the entry would push the page past 511 but fits an empty page, the current
            // position closes the page as its final boundary, the page is written and reset, and
            // i-- retries the same entry on the new page.
            if (pageSize + entrySize + 5 > 511 && entrySize + 5 <= 511)
            {
                page.ᜀ().Add((object)owner.ᜀ((long)Positions[i]));
                WritePage(writer.ᜅ(), binTable, offsets, pageIndexes, propertyData, page);
                pageIndexes.Clear();
                offsets.Clear();
                pageSize = 0;
                propertyData = new MemoryStream();
                page = new avo();
                i--;
                continue;
            }
            if (size != 0)
            {
                BinaryWriter dataWriter = new BinaryWriter((Stream)propertyData);
                // Data starts on an even offset because WritePage stores offsets in two-byte
                // units.
                if (propertyData.Position % 2 != 0)
                {
                    spr᳘.ᜀ(dataWriter, (short)0);
                }
                long offset = propertyData.Position;
                // An odd size writes one prefix of (size >> 1) + 1, so 9 gives 5; an even size
                // writes 0 then size >> 1, so 10 gives 0 and 5.
                if (size % 2 != 0)
                {
                    spr᳘.ᜀ(dataWriter, (short)((size >> 1) + 1));
                }
                else
                {
                    spr᳘.ᜀ(dataWriter, (short)0);
                    spr᳘.ᜀ(dataWriter, (short)(size >> 1));
                }
                ((sprᱭ)Properties[(int)Indexes[i]]).ᜉ(dataWriter);
                offsets[Indexes[i]] = offset;
            }
            page.ᜀ().Add((object)owner.ᜀ((long)Positions[i]));
            pageIndexes.Add(Indexes[i]);
            // Recomputed from the real data length, which includes padding and prefixes, plus one.
            pageSize = (short)(pageIndexes.Count * 17 + propertyData.Length + 1L);
        }
        // The last Positions entry becomes the final page's closing boundary.
        if (pageSize < 511)
        {
            page.ᜀ().Add((object)owner.ᜀ((long)Positions[Positions.Count - 1]));
            WritePage(writer.ᜅ(), binTable, offsets, pageIndexes, propertyData, page);
        }
        writer.ᜀ((ct)binTable);
    }

    private static void WritePage(BinaryWriter output, sprÅ binTable, Hashtable offsets, ArrayList pageIndexes, MemoryStream propertyData, avo page)
    {
        long position = output.BaseStream.Position;
        short count = (short)pageIndexes.Count;
        page.ᜀ(count);
        // Data begins after count * 17 + 4 bytes, rounded up to even: 3 entries give 55, then 56.
        int dataStart = pageIndexes.Count * 17 + 4;
        if (dataStart % 2 != 0)
        {
            dataStart++;
        }
        for (int i = 0; i < pageIndexes.Count; i++)
        {
            ans entry = new ans();
            // Stored in two-byte units from the page start: data offset 10 with dataStart 56 gives
            // 33.
            entry.ᜀ((short)(((long)offsets[pageIndexes[i]] + dataStart) / 2L));
            page.ᜂ().Add((object)entry);
        }
        page.ᜉ(output);
        output.BaseStream.Position = position + dataStart;
        byte[] buffer = propertyData.ToArray();
        output.Write(buffer);
        // Each page takes exactly 512 bytes, so the next page starts at the following boundary.
        output.BaseStream.Position = position + 512;
        spr᳤ item = new spr᳤();
        // The page number is the stream offset divided by 512.
        item.ᜀ((int)(position >> 9));
        binTable.ᜁ().Add((object)item);
        // The bin table takes the first page's first position once, then each page's last, so
        // neighbouring pages share one boundary.
        if (binTable.ᜀ().Count == 0)
        {
            binTable.ᜀ().Add(page.ᜀ()[0]);
        }
        binTable.ᜀ().Add(page.ᜀ()[page.ᜀ().Count - 1]);
    }

    private int IndexOf(sprᱭ paragraphProperties)
    {
        int result = -1;
        for (int i = 0; i < Properties.Count; i++)
        {
            if (Properties[i].Equals((object)paragraphProperties))
            {
                return i;
            }
        }
        return result;
    }

    public void Add(sprᱭ paragraphProperties, long position)
    {
        int index = IndexOf(paragraphProperties);
        // The first call needs Properties to have an entry 0 and Positions an entry 1, as after
        // Load; it replaces them and leaves Indexes unchanged.
        if (isInitial)
        {
            Properties[0] = (object)paragraphProperties;
            Positions[1] = (object)position;
            isInitial = false;
            return;
        }
        if (index == -1)
        {
            index = Properties.Add((object)paragraphProperties);
        }
        Indexes.Add(index);
        Positions.Add((object)position);
    }

    internal sprᱭ GetLastProperties()
    {
        // Returns the last item in Properties, which need not be the set the last index refers to.
        return (sprᱭ)Properties[Properties.Count - 1];
    }

    internal void SetLastPosition(long position)
    {
        Positions[Positions.Count - 1] = (object)position;
    }

    public void ReplaceLast(sprᱭ paragraphProperties)
    {
        sprᱭ last = (sprᱭ)Properties[(int)Indexes[Indexes.Count - 1]];
        // The last entry's sprms are appended to the passed set, which is changed in place, before
        // it is deduplicated and takes the place of the last index.
        foreach (brr sprm in last.ᜂ())
        {
            paragraphProperties.ᜂ().Add((object)sprm);
        }
        int index = IndexOf(paragraphProperties);
        if (index == -1)
        {
            index = Properties.Add((object)paragraphProperties);
        }
        Indexes.RemoveAt(Indexes.Count - 1);
        Indexes.Add(index);
    }

    public void Load(ajn reader)
    {
        Clear();
        // The bin table's location and size come from reader.ᜈ().npf and npg in the stream
        // reader.ᜀ(); the pages are read from reader.ᜇ().
        reader.ᜀ().BaseStream.Seek(reader.ᜈ().npf, SeekOrigin.Begin);
        sprÅ binTable = new sprÅ(reader.ᜈ().npg);
        binTable.ᜉ(reader.ᜀ());
        long lastPosition = 0L;
        foreach (spr᳤ pageNumber in binTable.ᜁ())
        {
            long pageOffset = pageNumber.ᜀ() * 512;
            reader.ᜇ().BaseStream.Position = pageOffset;
            avo page = new avo();
            page.ᜉ(reader.ᜇ());
            Hashtable loaded = new Hashtable();
            // The page's last position is a closing boundary with no entry, so the loop stops one
            // short.
            for (int i = 0; i < page.ᜀ().Count - 1; i++)
            {
                Positions.Add((object)owner.ᜁ((long)page.ᜀ()[i]));
                // Entry offsets are stored in two-byte units relative to the page start.
                long offset = pageOffset + ((ans)page.ᜂ()[i]).ᜀ() * 2;
                // Within one page, entries pointing at the same offset share one index without
                // rereading; across pages, IndexOf merges equal sets.
                if (!loaded.ContainsKey(offset))
                {
                    reader.ᜇ().BaseStream.Position = offset;
                    sprḤ entry = new sprḤ();
                    entry.ᜉ(reader.ᜇ());
                    int index = IndexOf(entry.ᜂ);
                    if (index == -1)
                    {
                        index = Properties.Add((object)entry.ᜂ);
                    }
                    loaded.Add(offset, index);
                    Indexes.Add(index);
                }
                else
                {
                    Indexes.Add(loaded[offset]);
                }
            }
            lastPosition = (long)page.ᜀ()[page.ᜀ().Count - 1];
        }
        // Only the last page's closing boundary is kept, so Positions ends one entry longer than
        // Indexes.
        Positions.Add((object)owner.ᜁ(lastPosition));
    }
}
