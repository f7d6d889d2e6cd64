/*
 * Keeps a list of CommentMarkInfo entries, each paired by index with an offset in FreeIds, plus a
 * deduplicated list of page names and a SlotMap that ties an entry's qba() value to a start/end
 * range. On reading, OpenReader runs the base read, loads the names block and then builds the
 * SlotMap from the same reader. On writing, the Stream/CacheHeader overload writes the base data,
 * then the names, then the slot table, and records each block's position and byte length in the
 * header. The lookup methods go through GetEntry, which remembers the last entry it returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

[CLSCompliant(false)]
internal class PageCache : PageCacheBase
{
    private List<string> names;
    private PageCache.SlotMap slotMap;
    private CommentMarkInfo currentEntry;
    private int currentIndex;

	internal PageCache(Stream A_0, CacheHeader A_1) : base(A_0, A_1)
    {
		// -1 marks GetEntry's one-entry cache as empty.
		currentIndex = -1;
    }

    /// <summary>
    /// Used when building a cache to write: it starts with an empty SlotMap, while the reading path
    /// builds one in OpenReader.
    /// </summary>
    internal PageCache()
    {
		currentIndex = -1;
		slotMap = new PageCache.SlotMap();
    }

    internal override void OpenReader(Stream A_0, CacheHeader A_1)
	{
        base.OpenReader(A_0, A_1);
        ReadNames(A_1.ork(), A_1.orm());
        slotMap = new PageCache.SlotMap(Reader, A_1);
    }

    internal override void __n5feceb66ffc86f38d952786c(Stream A_0, CacheHeader A_1)
	{
        base.__n5feceb66ffc86f38d952786c(A_0, A_1);
        WriteNames();
        slotMap.WriteTable(Writer, A_1);
    }

    /// <summary>
    /// If qba() gives -1, no range is stored. Otherwise [A_2, A_3] is kept under that id; a
    /// repeated id is appended again, but lookups find only its first range.
    /// </summary>
    internal void AddEntry(CommentMarkInfo A_0, int A_1, int A_2, int A_3)
    {
        AddEntry(A_0, A_1);
        int id = A_0.qba();
        if (id == -1)
        {
            return;
        }
        slotMap.Add(id, new PageCache.SlotRange(A_2, A_3));
    }

    /// <summary>
    /// Entries and FreeIds grow together, so FreeIds[i] is the offset of Entries[i]; GetOffset and
    /// the range methods rely on this pairing.
    /// </summary>
    internal void AddEntry(CommentMarkInfo A_0, int A_1)
	{
        Entries.Add(A_0);
        AddFreeId(A_1);
    }

    /// <summary>
    /// Returns an existing index or appends the name; with names ["a","b"], "c" returns 2 and "a"
    /// returns 0.
    /// </summary>
    internal int GetNameIndex(string A_0)
	{
        int num = names.IndexOf(A_0);
        if (num == -1)
        {
            int count = names.Count;
            names.Add(A_0);
            return count;
        }
        return num;
    }

    /// <summary>
    /// Repeated calls with the same index return the cached entry. An index at or past
    /// Entries.Count returns the previously cached entry, or null if nothing was cached yet,
    /// instead of throwing.
    /// </summary>
    internal CommentMarkInfo GetEntry(int A_0)
    {
        if (A_0 == currentIndex)
            return currentEntry;

        if (A_0 >= Entries.Count)
            return currentEntry;
        
        currentEntry = Entries[A_0];
        currentIndex = A_0;
        return currentEntry;
    }

    /// <summary>
    /// qaw() of the entry is used as an index into names; a missing entry or an index past the list
    /// gives an empty string.
    /// </summary>
    internal string GetPageName(int A_0)
    {
        var entry = GetEntry(A_0);
        if (entry != null)
        {

            if (entry.qaw() < names.Count)
            {
                return names[(int)entry.qaw()];
            }
            return "";
        }
    	return "";
    }

    /// <summary>
    /// With FreeIds[A_0] = 120 and a range starting at 100, the result is 20. An entry whose qba()
    /// is -1, or whose id has no range, gives 0.
    /// </summary>
    internal int GetOffsetFromStart(int A_0)
    {
        PageCache.SlotRange range = null;
        var entry = GetEntry(A_0);
        if (entry.qba() == -1)
        {
            return 0;
        }
        range = slotMap[entry.qba()];
        if (range != null)
        {
            return FreeIds[A_0] - range.Start;
        }
    	return 0;
    }

    /// <summary>
    /// With a range ending at 150 and FreeIds[A_0] = 120, the result is 30; the same zero cases as
    /// GetOffsetFromStart apply.
    /// </summary>
    internal int GetOffsetToEnd(int A_0)
    {
        PageCache.SlotRange range = null;
        var entry = GetEntry(A_0);
        if (entry.qba() == -1)
        {
            return 0;
        }
        range = slotMap[entry.qba()];
        if (range != null)
        {
            return range.End - FreeIds[A_0];
        }
    	return 0;
    }

    internal int GetOffset(int A_0)
	{
        return FreeIds[A_0];
    }

    /// <summary>
    /// A_0 is the block's start and A_1 its byte length. Each record is an Int16 character count
    /// followed by that many UTF-16 characters, so "ab" takes 6 bytes. Reading stops at a zero
    /// count or at A_0 + A_1. Duplicates merge through GetNameIndex.
    /// </summary>
    private void ReadNames(int A_0, int A_1)
    {
		if (A_1 <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)A_0;
        int length = Reader.ReadInt16();
        while (length != 0)
        {
            var array = Reader.ReadBytes(length * 2);
            var name = Encoding.Unicode.GetString(array);
            GetNameIndex(name);
            length = Reader.BaseStream.Position != A_0 + A_1 ? Reader.ReadInt16() : 0;
        }
    }


    /// <summary>
    /// Writes the format that ReadNames reads. The count is cast to short, so each name must fit in
    /// Int16. The block length is the end position minus Header.ork().
    /// </summary>
    private void WriteNames()
	{
        if (names.Count <= 0)
        {
            return;
        }
        Header.orl((int)Writer.BaseStream.Position);
        string text = null;
        for (int i = 0; i < names.Count; i++)
        {
            text = names[i];
            short value = (short)text.Length;
            Writer.Write(value);
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            Writer.Write(bytes);
        }
        Header.orn((int)(Writer.BaseStream.Position - Header.ork()));
    }

    protected override void __nef2d127de37b942baad06145()
	{
        base.__nef2d127de37b942baad06145();
        names = new List<string>();
    }

    /// <summary>
    /// The byte size from Header.oof() is divided by 4, so a 40-byte block gives 10 items read from
    /// Header.opv().
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c()
	{
        int num = Header.oof();
        if (num <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)Header.opv();
        int num2 = num / 4;
        __nef2d127de37b942baad06145(num2);
    }

    /// <summary>
    /// Reads rather than writes: it seeks to Header.onm() and passes the size from Header.ooj() and
    /// 30 to ReadRange.
    /// </summary>
    protected override void WriteSlotTable()
    {
        int num = Header.ooj();
        if (num <= 0)
        {
            return;
        }
        Reader.BaseStream.Position = (long)Header.onm();
		ReadRange(num, 30);
        base.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Nothing is read once the stream is at its end. Otherwise the base part is read first and
    /// then one CommentMarkInfo, matching the order in the stream.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(BinaryReader A_0, int A_1, int A_2)
	{
        if (A_0.BaseStream.Position < A_0.BaseStream.Length)
        {
            base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
            Entries.Add(new CommentMarkInfo(A_0));
        }
    }
	
	/// <summary>
	/// Entries are serialized in list order after the FreeIds, and this order must match how the
	/// read side pairs them.
	/// </summary>
	protected override void WriteRecords()
	{
        Header.onn((int)Writer.BaseStream.Position);
        WriteFreeIds(HeaderSize);
        for (int i = 0; i < Entries.Count; i++)
        {
            var entry = Entries[i];
            entry.qaz(Writer);
        }
        
		Header.onz((int)(Writer.BaseStream.Position - Header.onm()));
    }

    /// <summary>
    /// Nothing is written when PageIds is empty, so the header position and length stay untouched.
    /// </summary>
    protected override void WriteHeader()
	{
        if (PageIds.Count <= 0)
        {
            return;
        }
        Header.opw((int)Writer.BaseStream.Position);
        WriteIds();
        Header.opx((int)(Writer.BaseStream.Position - Header.opv()));
    }


    internal class SlotRange
    {
        private int start;
        private int end;

        internal int Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        internal int End
        {
            get
            {
                return end;
            }
            set
            {
                end = value;
            }
        }

        /// <summary>
        /// A_0 is the start and A_1 the end.
        /// </summary>
        internal SlotRange(int A_0, int A_1)
        {
            start = -1;
            end = -1;
            end = A_1;
            start = A_0;
        }
    }

    internal class SlotMap
    {
        private BookmarkRange ranges;
        private List<int> ids;
        private int slotCount;

        /// <summary>
        /// The first matching id is used. A new SlotRange is built on each call, so changing the
        /// result does not change the map.
        /// </summary>
        internal PageCache.SlotRange this[int A_0]
        {
            get
            {
                if (ids.Contains(A_0))
                {
                    int index = ids.IndexOf(A_0);
                    PageCache.SlotRange result = new PageCache.SlotRange(ranges.mlr(index), ranges.mlp(index));
                    return result;
                }
                return null;
            }
        }

        internal SlotMap(BinaryReader A_0, CacheHeader A_1)
        {
            ids = new List<int>();
            ReadTable(A_0, A_1);
        }

        internal SlotMap()
        {
            ids = new List<int>();
            ranges = new BookmarkRange();
        }

        /// <summary>
        /// ReadIds sets slotCount; with no slots an empty BookmarkRange is used instead of reading
        /// one from the stream.
        /// </summary>
        internal void ReadTable(BinaryReader A_0, CacheHeader A_1)
		{
            ReadIds(A_0, A_1.oro(), A_1.ord());
            if (slotCount <= 0)
            {
                ranges = new BookmarkRange();
                return;
            }
            ranges = new BookmarkRange(A_0.BaseStream, slotCount, A_1.osg(), A_1.ond(), A_1.orl(), A_1.otj());
		}

        /// <summary>
        /// ids and ranges stay parallel by index. The end is set at mlo() - 1, the last index after
        /// mlt has added the start.
        /// </summary>
        internal void Add(int A_0, PageCache.SlotRange A_1)
        {
            ids.Add(A_0);
            ranges.mlt(A_1.Start);
            ranges.mls(ranges.mlo() - 1, A_1.End);
        }

        /// <summary>
        /// The starts are sorted with the ids moved in step: starts [50,10] and ids [7,3] become
        /// [10,50] and [3,7]. The ids, starts and ends blocks are then written in that order, each
        /// with its position and length in the header.
        /// </summary>
        internal void WriteTable(BinaryWriter A_0, CacheHeader A_1)
		{
            if (ranges.mlo() == 0)
            {
                return;
            }
            int[] array = new int[ranges.mlo()];
            int[] array2 = new int[ranges.mlo()];
            for (int i = 0; i < ranges.mlo(); i++)
            {
                array[i] = ranges.mlr(i);
                array2[i] = ids[i];
            }
            Array.Sort(array, array2, new PageCache.SlotMap.SlotComparer());
            A_1.orp((int)A_0.BaseStream.Position);
            WriteIds(A_0, array2);
            A_1.orq((int)(A_0.BaseStream.Position - A_1.oro()));
            int num = A_1.oog() + 2;
            A_1.oth((int)A_0.BaseStream.Position);
            WriteStarts(A_0, array, array2, num);
            A_1.oti((int)(A_0.BaseStream.Position - A_1.osg()));
            A_1.oph((int)A_0.BaseStream.Position);
            WriteEnds(A_0, num);
            A_1.osk((int)(A_0.BaseStream.Position - A_1.orl()));
		}

        /// <summary>
        /// Seeks past the leading Int16 that WriteIds writes, reads the count, skips one Int16,
        /// then reads 12-byte records and keeps only the middle Int32.
        /// </summary>
        private void ReadIds(BinaryReader A_0, int A_1, int A_2)
        {
            if (A_2 <= 0)
            {
                return;
            }
            A_0.BaseStream.Position = (long)(A_1 + 2);
            slotCount = A_0.ReadInt16();
            A_0.ReadInt16();
            for (int i = 0; i < slotCount; i++)
            {
                A_0.ReadInt32();
				ids.Add(A_0.ReadInt32());
                A_0.ReadInt32();
            }
        }

        private void WriteIds(BinaryWriter A_0, int[] A_1)
		{
            A_0.Write((short)(-1));
            A_0.Write((short)ranges.mlo());
            A_0.Write((short)10);
            for (int i = 0; i < A_1.Length; i++)
            {
                A_0.Write((int)16777216);
                A_0.Write(A_1[i]);
                A_0.Write((int)(-1));
            }
        }

        /// <summary>
        /// The sorted starts and A_3 are written, then each sorted id's index in insertion order:
        /// ids [7,3] sorted to [3,7] give [1,0].
        /// </summary>
        private void WriteStarts(BinaryWriter A_0, int[] A_1, int[] A_2, int A_3)
        {
            int[] array = new int[A_1.Length];
            int num = 0;
			int num2;
            for (num2 = 0; num2 < A_1.Length; num2++)
            {
                array[num] = ids.IndexOf(A_2[num2]);
                A_0.Write(A_1[num2]);
                num++;
            }
            A_0.Write(A_3);
            for (num2 = 0; num2 < A_1.Length; num2++)
            {
                A_0.Write(array[num2]);
            }
        }

        /// <summary>
        /// The ends are written in insertion order, followed by A_1.
        /// </summary>
        private void WriteEnds(BinaryWriter A_0, int A_1)
		{
            for (int i = 0; i < ranges.mlo(); i++)
            {
                A_0.Write(ranges.mlp(i));
            }
            A_0.Write(A_1);
        }

        /// <summary>
        /// Orders boxed ints ascending; anything other than a boxed int makes the cast throw.
        /// </summary>
        internal class SlotComparer : IComparer
        {
            public int Compare(object A_0, object A_1)
            {
                int first = (int)A_0;
                int second = (int)A_1;
                if (first > second)
                {
                    return 1;
                }
                if (first == second)
                {
                    return 0;
                }
                return -1;
            }

            public SlotComparer()
            {
            }
        }
    }
}
