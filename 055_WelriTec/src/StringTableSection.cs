/*
 * Reads and writes a string table section in four parts: a deduplicated list of strings, a list of
 * sprẜ references in bea, offset data, and an OffsetIndex that pairs reference keys with
 * start/length entries. Load runs the base load first, then reads the string records, then builds
 * the index from the same reader. Save follows the same order through the writer. Lookups go from
 * a reference index to its sprẜ, then either to a string slot or, through the reference's key, to
 * an OffsetEntry that is measured against bdz.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

[CLSCompliant(false)]
internal class StringTableSection : SectionBase
{
    /// <summary>
    /// Created by ResetStrings; callers must not touch it before a reset has run.
    /// </summary>
    private List<string> strings;
    private StringTableSection.OffsetIndex offsetIndex;
    private sprẜ cachedRef;
    /// <summary>
    /// A value of -1 means nothing is cached yet; GetRef keeps the last reference it looked up
    /// here.
    /// </summary>
    private int cachedIndex = -1;

    internal StringTableSection(Stream stream, sprᶍ header) : base(stream, header)
    {
    }

    internal StringTableSection()
    {
        this.offsetIndex = new StringTableSection.OffsetIndex();
    }

    internal override void Load(Stream stream, sprᶍ header)
    {
        base.Load(stream, header);
        this.ReadStringTable(header.ᜬ(), header.ᝨ());
        this.offsetIndex = new StringTableSection.OffsetIndex(this.bec, header);
    }

    internal override void Save(Stream stream, sprᶍ header)
    {
        base.Save(stream, header);
        this.WriteStrings();
        this.offsetIndex.Save(this.bed, header);
    }

    /// <summary>
    /// A reference whose ᜁ() key is -1 is still added to bea but gets no offset entry, so GetLength
    /// and GetPadding return 0 for it.
    /// </summary>
    internal void RegisterEntry(sprẜ reference, int position, int start, int length)
    {
        this.AddRef(reference, position);
        int key = reference.ᜁ();
        if (key != -1)
        {
            this.offsetIndex.Add(key, new StringTableSection.OffsetEntry(start, length));
        }
    }

    internal void AddRef(sprẜ reference, int position)
    {
        this.bea.Add(reference);
        this.ᜋ(position);
        return;
    }

    /// <summary>
    /// Linear search, so a repeated value returns its first slot: with ["a","b"], "b" gives 1 and
    /// "c" is appended and gives 2.
    /// </summary>
    internal int GetOrAddString(string value)
    {
        int num = this.strings.IndexOf(value);
        if (num < 0)
        {
            num = this.strings.Count;
            this.strings.Add(value);
        }
        return num;
    }

    /// <summary>
    /// An index past the end of bea returns null and leaves the cache unchanged, so repeated
    /// lookups of the same index skip the list access.
    /// </summary>
    internal sprẜ GetRef(int index)
    {
        if (index != this.cachedIndex)
        {
            if (index >= this.bea.Count)
            {
                return null;
            }
            this.cachedRef = this.bea[index];
            this.cachedIndex = index;
        }
        return this.cachedRef;
    }

    /// <summary>
    /// The value from ᜄ() is the slot in strings; a missing reference or an out-of-range slot both
    /// give an empty string.
    /// </summary>
    internal string GetString(int index)
    {
        sprẜ reference = this.GetRef(index);
        if (reference == null)
        {
            return "";
        }
        if (reference.ᜄ() >= this.strings.Count)
        {
            return "";
        }
        return this.strings[(int)reference.ᜄ()].ToString();
    }

    /// <summary>
    /// The length is bdz[index] minus the entry's start, and GetPadding is the entry's length minus
    /// bdz[index]. For example, start 100, bdz 130 and length 150 give length 30 and padding 20.
    /// </summary>
    internal int GetLength(int index)
    {
        sprẜ reference = this.GetRef(index);
        if (reference.ᜁ() == -1)
        {
            return 0;
        }
        StringTableSection.OffsetEntry entry = this.offsetIndex[reference.ᜁ()];
        if (entry == null)
        {
            return 0;
        }
        return this.bdz[index] - entry.Start;
    }

    internal int GetPadding(int index)
    {
        sprẜ reference = this.GetRef(index);
        if (reference.ᜁ() == -1)
        {
            return 0;
        }
        StringTableSection.OffsetEntry entry = this.offsetIndex[reference.ᜁ()];
        if (entry == null)
        {
            return 0;
        }
        return entry.Length - this.bdz[index];
    }

    internal int GetBase(int index)
    {
        int result = this.bdz[index];
        return result;
    }

    /// <summary>
    /// Each record is an Int16 character count followed by that many UTF-16LE characters. Reading
    /// stops when the position reaches offset + length; a zero count there ends the table, and a
    /// zero count before it reads an empty string. A length of zero or less reads nothing.
    /// </summary>
    private void ReadStringTable(int offset, int length)
    {
        if (length <= 0)
        {
            return;
        }
        this.bec.BaseStream.Position = (long)offset;
        while (this.bec.BaseStream.Position < offset + length)
        {
            int num = this.bec.ReadInt16();
            if (num == 0 && this.bec.BaseStream.Position >= offset + length)
            {
                break;
            }
            // Encoding.Unicode is UTF-16LE, so each character takes two bytes. Because
            // GetOrAddString collapses duplicates, a repeated record takes no new slot.
            string text = Encoding.Unicode.GetString(this.bec.ReadBytes(num * 2));
            this.GetOrAddString(text);
        }
    }

    /// <summary>
    /// Writes the same layout that ReadStringTable reads. Each count is cast to Int16, so a count
    /// can be at most 32767. An empty list writes nothing and leaves bdx unchanged.
    /// </summary>
    private void WriteStrings()
    {
        if (this.strings.Count > 0)
        {
            this.bdx.baw((int)this.bed.BaseStream.Position);
            int num = 0;
            int count = this.strings.Count;
            while (num < count)
            {
                string text = this.strings[num];
                short value = (short)text.Length;
                this.bed.Write(value);
                this.bed.Write(Encoding.Unicode.GetBytes(text));
                num++;
            }
            // The section size is the current position minus bdx.ᜬ().
            this.bdx.ᝠ((int)(this.bed.BaseStream.Position - this.bdx.ᜬ()));
        }
    }

    protected override void ResetStrings()
    {
        base.ResetStrings();
        this.strings = new List<string>();
    }

    protected override void ReadStrings()
    {
        if (this.bdx.ᝀ() > 0)
        {
            this.bec.BaseStream.Position = (long)this.bdx.baf();
            // Each entry here is four bytes, so a size of 40 bytes gives 10 entries for ᜅ.
            int num = this.bdx.ᝀ() / 4;
            this.ᜅ(num);
        }
    }

    protected override void ReadBody()
    {
        if (this.bdx.ឳ() > 0)
        {
            this.bec.BaseStream.Position = (long)this.bdx.ᜫ();
            this.ᜁ(this.bdx.ឳ(), 30);
            base.ReadBody();
        }
    }

    protected override void ReadRefs(BinaryReader reader, int offset, int size)
    {
        // A reader already at the end of the stream adds nothing, not even through the base class.
        if (reader.BaseStream.Position >= reader.BaseStream.Length)
        {
            return;
        }
        base.ReadRefs(reader, offset, size);
        // After the base class reads, one more sprẜ is read from the current position and appended
        // to bea.
        this.bea.Add(new sprẜ(reader));
    }

    protected override void WriteRefs()
    {
        this.bdx.ᜌ((int)this.bed.BaseStream.Position);
        this.ᜇ(this.bei);
        sprẜ reference = null;
        int num = 0;
        int count = this.bea.Count;
        while (num < count)
        {
            reference = this.bea[num];
            reference.ᜀ(this.bed);
            num++;
        }
        // The size is measured from the position stored by ᜌ, read back through ᜫ(), so it covers
        // the ᜇ output and every reference.
        this.bdx.ᜟ((int)(this.bed.BaseStream.Position - this.bdx.ᜫ()));
    }

    protected override void WriteOffsets()
    {
        // With no entries in bdy, neither the offset block nor its bdx position or size is
        // written.
        if (this.bdy.Count > 0)
        {
            this.bdx.ᜄ((int)this.bed.BaseStream.Position);
            this.ᜆ();
            this.bdx.ᝤ((int)(this.bed.BaseStream.Position - this.bdx.baf()));
        }
    }

    internal class OffsetEntry
    {
        internal int Start
        {
            get
            {
                return this.start;
            }
            set
            {
                this.start = value;
            }
        }

        internal int Length
        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
            }
        }

        internal OffsetEntry(int start, int length)
        {
            this.length = length;
            this.start = start;
        }

        /// <summary>
        /// Both fields are -1 until the constructor sets them.
        /// </summary>
        private int start = -1;
        private int length = -1;
    }

    internal class OffsetIndex
    {
        /// <summary>
        /// Row i of table belongs to keys[i]; Add keeps the two in step.
        /// </summary>
        private OffsetTable table;
        private int keyCount;
        private List<int> keys = new List<int>();

        internal OffsetIndex(BinaryReader reader, sprᶍ header)
        {
            this.Load(reader, header);
        }

        /// <summary>
        /// The lookup is linear and uses the first matching key. Each call builds a new
        /// OffsetEntry, so changing it does not change the table. An unknown key returns null.
        /// </summary>
        internal StringTableSection.OffsetEntry this[int key]
        {
            get
            {
                if (this.keys.Contains(key))
                {
                    int index = this.keys.IndexOf(key);
                    StringTableSection.OffsetEntry result = new StringTableSection.OffsetEntry(this.table.ᜁ(index), this.table.ᜀ(index));
                    return result;
                }
                return null;
            }
        }

        internal OffsetIndex()
        {
            this.table = new OffsetTable();
        }

        internal void Load(BinaryReader reader, sprᶍ header)
        {
            this.ReadKeys(reader, header.ᜉ(), header.ᜇ());
            if (this.keyCount > 0)
            {
                this.table = new OffsetTable(reader.BaseStream, this.keyCount, header.ឤ(), header.bbu(), header.bbv(), header.bbw());
            }
            else
            {
                this.table = new OffsetTable();
            }
        }

        internal void Add(int key, StringTableSection.OffsetEntry entry)
        {
            this.keys.Add(key);
            this.table.ᜅ(entry.Start);
            // This targets index ᜁ() - 1, so the length is written to the row that pairs with the
            // key just appended.
            this.table.ᜃ(this.table.ᜁ() - 1, entry.Length);
        }

        internal void Save(BinaryWriter writer, sprᶍ header)
        {
            if (this.table.ᜁ() != 0)
            {
                int[] starts = new int[this.table.ᜁ()];
                int[] sortedKeys = new int[this.table.ᜁ()];
                for (int i = 0; i < this.table.ᜁ(); i++)
                {
                    starts[i] = this.table.ᜁ(i);
                    sortedKeys[i] = this.keys[i];
                }
                // The starts are sorted in ascending order, and the keys array is reordered the
                // same way. For example, starts [50,10,30] with keys [7,8,9] become [10,30,50]
                // with keys [8,9,7].
                Array.Sort(starts, sortedKeys, new StringTableSection.OffsetIndex.IntComparer());
                // Each of the three blocks, keys, starts and lengths, records its start position
                // and size in the header.
                header.ᜢ((int)writer.BaseStream.Position);
                this.WriteKeys(writer, sortedKeys);
                header.ក((int)(writer.BaseStream.Position - header.ᜉ()));
                int endMarker = header.azm() + 2;
                header.azu((int)writer.BaseStream.Position);
                this.WriteStarts(writer, starts, sortedKeys, endMarker);
                header.ᝮ((int)(writer.BaseStream.Position - header.ឤ()));
                header.ដ((int)writer.BaseStream.Position);
                this.WriteLengths(writer, endMarker);
                header.bax((int)(writer.BaseStream.Position - header.bbv()));
            }
        }

        /// <summary>
        /// Reading starts at offset + 2, which skips the leading Int16 that WriteKeys writes. The
        /// count follows, then another Int16 that is skipped. Each record is three Int32 values,
        /// and only the middle one is kept as the key.
        /// </summary>
        private void ReadKeys(BinaryReader reader, int offset, int size)
        {
            int num = 0;
            if (size > 0)
            {
                reader.BaseStream.Position = (long)(offset + 2);
                this.keyCount = (int)reader.ReadInt16();
                reader.ReadInt16();
                num = 0;
                while (num < this.keyCount)
                {
                    reader.ReadInt32();
                    this.keys.Add(reader.ReadInt32());
                    reader.ReadInt32();
                    num++;
                }
            }
        }

        /// <summary>
        /// The layout matches what ReadKeys expects: -1, the row count, 10, then a 12-byte record
        /// for each key, with the key in the middle.
        /// </summary>
        private void WriteKeys(BinaryWriter writer, int[] sortedKeys)
        {
            writer.Write((short)(-1));
            writer.Write((short)this.table.ᜁ());
            writer.Write((short)10);
            int i = 0;
            while (i < sortedKeys.Length)
            {
                writer.Write(16777216);
                writer.Write(sortedKeys[i]);
                writer.Write(-1);
                i++;
            }
        }

        /// <summary>
        /// After the sorted starts and the end marker, this writes each sorted key's original
        /// position in keys. In the example in Save, those positions are [1,2,0].
        /// </summary>
        private void WriteStarts(BinaryWriter writer, int[] starts, int[] sortedKeys, int endMarker)
        {
            int[] positions = new int[starts.Length];
            int num = 0;
            int num2 = 0;
            while (num2 < starts.Length)
            {
                positions[num] = this.keys.IndexOf(sortedKeys[num2]);
                writer.Write(starts[num2]);
                num++;
                num2++;
            }
            writer.Write(endMarker);
            num = 0;
            while (num < starts.Length)
            {
                writer.Write(positions[num]);
                num++;
            }
        }

        /// <summary>
        /// The lengths are written in the order they were added, not in the sorted order, and the
        /// end marker follows them.
        /// </summary>
        private void WriteLengths(BinaryWriter writer, int endMarker)
        {
            int num = 0;
            while (num < this.table.ᜁ())
            {
                writer.Write(this.table.ᜀ(num));
                num++;
            }
            writer.Write(endMarker);
        }

        internal class IntComparer : IComparer
        {
            /// <summary>
            /// Sorts in ascending order. It unboxes both values as int, so an element of any other
            /// type throws InvalidCastException.
            /// </summary>
            public int Compare(object x, object y)
            {
                int num = (int)x;
                int num2 = (int)y;
                if (num > num2)
                {
                    return 1;
                }
                if (num == num2)
                {
                    return 0;
                }
                return -1;
            }
        }
    }
}
