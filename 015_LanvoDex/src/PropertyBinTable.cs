using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Holds the pap list with the start character position of each pap, and reads or writes it as formatted disk pages.
/// </summary>
internal class PropertyBinTable : IFileCharIndex
{

    #region Common property and accessor methods
    /// <summary>
    /// start character positions of the paps
    /// </summary>
    private readonly ArrayList keys;

    /// <summary>
    /// Index list of the paps
    /// </summary>
    private readonly ArrayList indices;

    /// <summary>
    /// pap list
    /// </summary>
    private readonly ArrayList values;


    private readonly CacheRegistry registry;

    internal NameTable2 nameTable = new NameTable2();

    private PageNameList pageNames = new PageNameList();

    /// <summary>
    /// first
    /// </summary>
    internal bool isEmpty = true;

    /// <summary>
    /// the common constructor
    /// </summary>
    public PropertyBinTable(CacheRegistry A_0)
    {
        this.keys = new ArrayList();
        this.indices = new ArrayList();
        this.values = new ArrayList();
        this.registry = A_0;
        A_0.Tables().Add(this);
    }

    /// <summary>
    /// getter of <see cref="keys"/>.
    /// </summary>
    /// <returns><see cref="keys"/>.</returns>
    internal ArrayList Keys()
    {
        return this.keys;
    }

    /// <summary>
    /// getter of <see cref="indices"/>.
    /// </summary>
    /// <returns><see cref="indices"/>.</returns>
    internal ArrayList Indices()
    {
        return this.indices;
    }

    /// <summary>
    /// getter of <see cref="values"/>.
    /// </summary>
    /// <returns><see cref="values"/>.</returns>
    internal ArrayList Values()
    {
        return this.values;
    }

    /// <summary>
    /// Return the pap of the specified index
    /// </summary>
    /// <param name="A_0">the pap index</param>
    /// <returns>the pap of the specified index</returns>
    internal RecordGroup GetPropertyList(int A_0)
    {
        int papIndex = this.keys.BinarySearch((long)A_0);
        if (papIndex < 0)
            papIndex = ~papIndex - 1;

        return (RecordGroup)this.values[(int)this.indices[papIndex]];
    }

    /// <summary>
    /// Returns the paps between two character positions.
    /// </summary>
    /// <param name="A_0">start character position</param>
    /// <param name="A_1">end character position</param>
    /// <returns>the paps containing characters between the start and the end position.</returns>
    internal RecordGroup[] GetPropertyRange(long A_0, long A_1)
    {
        int papRangeStart = this.keys.BinarySearch(A_0);

        // CASE NOT EXIST
        if (papRangeStart < 0)
            papRangeStart = ~papRangeStart - 1;

        int papRangeEnd = this.keys.BinarySearch(A_1);
        if (papRangeEnd < 0)
            papRangeEnd = ~papRangeEnd;

        ArrayList papsInRange = new ArrayList();
        for (var i = papRangeStart; i < papRangeEnd; ++i)
            papsInRange.Add(this.values[(int)(this.indices[i])]);

        return (RecordGroup[])papsInRange.ToArray(typeof(RecordGroup));
    }

    internal long[] GetIndexRange(long A_0, long A_1)
    {
        int papRangeStart = this.keys.BinarySearch(A_0);
        if (papRangeStart < 0)
            papRangeStart = ~papRangeStart - 1;
        int papRangeEnd = this.keys.BinarySearch(A_1);
        if (papRangeEnd < 0)
            papRangeEnd = ~papRangeEnd;

        ArrayList positions = new ArrayList();
        for (long i = papRangeStart; i <= papRangeEnd; ++i)
            positions.Add(this.keys[(int)i]);

        return (long[])
            positions.ToArray(typeof(long));
    }

    private void Clear()
    {
        this.keys.Clear();
        this.indices.Clear();
        this.values.Clear();
    }

    /// <summary>
    /// Return the <see cref="keys"/>
    /// </summary>
    /// <returns>the <see cref="keys"/></returns>
    public ArrayList KeyCollection()
    {
        return this.Keys();
    }

    ArrayList IFileCharIndex.CharPositions()
    {
        return this.KeyCollection();
    }

    #endregion

    #region CompareWith (Obj)
    /// <summary>
    /// Class comparison
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public bool Equals5(object A_0)
    {
        var other = A_0 as PropertyBinTable;
        if (other != null)
        {
            if (this.keys.Count != other.Keys().Count || this.values.Count != other.Values().Count || this.indices.Count != other.Indices().Count)
            {
                return false;
            }

            for (int i = 0; i < this.keys.Count; i++)
            {
                long position = (long)this.keys[i];
                if (!position.Equals(other.Keys()[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i < this.values.Count; i++)
            {
                if (!this.values[i].Equals(other.Values()[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i < this.indices.Count; i++)
            {
                int num = (int)this.indices[i];
                if (!num.Equals(other.Indices()[i]))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    #endregion 

    #region Test element's width
    /// <summary>
    /// get the width of the sprm: the operand length plus the 2 bytes of the sprm itself.
    /// </summary>
    /// <param name="A_0">the sprm</param>
    /// <returns>the width of the sprm</returns>
    public static short GetSprmSize(ChildRecord A_0)
    {
        return (short) (A_0.Operand().Length + 2);
    }

    /// <summary>
    /// the width of this Grpprl.
    /// </summary>
    /// <param name="A_0">the paragraph properties</param>
    /// <returns>the width of this grpprl</returns>
    public static short GetTotalSize(RecordGroup A_0)
    {
        short width = 1;
        foreach (ChildRecord brr in A_0.Children())
            width += GetSprmSize(brr);

        return width;
    }

    /// <summary>
    /// Get The last Pap
    /// </summary>
    /// <returns>the last pap</returns>
    internal RecordGroup GetLast()
    {
        return (RecordGroup)this.values[this.values.Count - 1];
    }
    #endregion 

    #region Insert PAP

    /// <summary>
    /// insert a pap,
    /// if the self one exists, return the index in the papList only.
    /// else insert the pap and return the new index.
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    private int AddValue(RecordGroup A_0)
    {
        int A_1 = -1;

        for (var A_2 = 0; A_2 < this.values.Count; ++A_2)
        {
            if (A_0.Equals(this.values[A_2]))
            {
                A_1 = A_2;
            }
        }

        if (A_1 == -1)
            A_1 = this.values.Add(A_0);

        return A_1;
    }

    /// <summary>
    /// add a pap with its start offset, and save the index of the pap in the papList
    /// </summary>
    /// <param name="A_0">the papx start index in charpos</param>
    /// <param name="A_1">the papx</param>
    public void SetProperty(long A_0, RecordGroup A_1)
    {
        //Take the insert position
        int A_2 = this.keys.BinarySearch(A_0);

        if (A_2 >= 0)
        {
            this.indices[A_2] = this.AddValue(A_1);
        }

        //No exited CharacterPosition, insert it.
        else
        {
            A_2 = ~A_2;
            this.keys.Insert(A_2, A_0);
            this.indices.Insert(A_2, this.AddValue(A_1));
        }
    }

    /// <summary>
    /// Updates the last pap index. 
    /// </summary>
    /// <param name="A_0">The new last index</param>
    internal void SetLastKey(long A_0)
    {
        this.keys[this.keys.Count - 1] = A_0;
    }
    #endregion

    public short GetNameCode(string A_0, string A_1)
    {
        return (short)this.nameTable.GetNameCode(A_0, A_1);
    }

    public short GetCode(CodeKey A_0)
    {
        return (short)this.nameTable.GetCode(A_0);
    }

    public void AddEntry(RecordGroup A_0, long A_1)
    {
        if (this.isEmpty)
        {
            this.values[0] = A_0;
            this.keys[1] = A_1;
            this.isEmpty = false;
            return;
        }

        int sprm_index = this.FindValue(A_0);
        if (sprm_index == -1)
            sprm_index = this.values.Add(A_0);

        this.indices.Add(sprm_index);
        this.keys.Add(A_1);
    }

    /// <summary>
    /// Save the paps as formatted disk pages.
    /// </summary>
    public void Save(IStreamContext A_0)
    {
        A_0.WriteRecord(this.pageNames);
        SectionTable table = new SectionTable(0L);
        Hashtable papx_offsets = new Hashtable();
        ArrayList page_indices = new ArrayList();
        short papx_size = 0;
        MemoryStream papx_buffer = new MemoryStream();
        BlockTable papx_page = new BlockTable();
        BinaryWriter writer = null;

        for (int pending_index = 0; pending_index < this.indices.Count; pending_index++)
        {
            short sprm_length = 0;
            if (!papx_offsets.Contains(this.indices[pending_index]))
                sprm_length = GetTotalSize((RecordGroup)this.values[(int)this.indices[pending_index]]);

            short entry_size = 17;
            if (sprm_length != 0)
                entry_size += sprm_length;

            //Write everything in buffer until it exceeds a single fkp
            if (papx_size + entry_size + 5 <= 511)
            {
                if (sprm_length != 0)
                {
                    writer = new BinaryWriter(papx_buffer);
                    if (papx_buffer.Position % 2L != 0L)
                        BinaryHelper.Write(writer, (short)0);

                    long curr_offset = papx_buffer.Position;
                    ((RecordGroup)this.values[(int)this.indices[pending_index]]).Serialize(writer);
                    papx_offsets[this.indices[pending_index]] = curr_offset;
                }

                papx_page.Links().Add(this.registry.ToOffset((long)this.keys[pending_index]));
                page_indices.Add(this.indices[pending_index]);
                papx_size = (short)(page_indices.Count * 17 + papx_buffer.Length + 1L);
            }
            else
            {
                papx_page.Links().Add(this.registry.ToOffset((long)this.keys[pending_index]));
                WritePage(A_0.DocumentWriter(), table, papx_offsets, page_indices, papx_buffer, papx_page);
                page_indices.Clear();
                papx_offsets.Clear();
                papx_size = 0;
                papx_buffer = new MemoryStream();
                papx_page = new BlockTable();
                pending_index--;
            }
        }

        if (papx_size < 511)
        {
            papx_page.Links().Add(this.registry.ToOffset((long)this.keys[this.keys.Count - 1]));
            WritePage(A_0.DocumentWriter(), table, papx_offsets, page_indices, papx_buffer, papx_page);
        }

        A_0.WriteRecord(table);
    }

    /// <summary>
    /// Write a formatted disk page and register it in the bin table.
    /// </summary>
    private static void WritePage(BinaryWriter A_0, SectionTable A_1, Hashtable A_2, ArrayList A_3, MemoryStream A_4, BlockTable A_5)
    {
        long papx_start = A_0.BaseStream.Position;
        A_5.Version((short)A_3.Count);
        int header_size = A_3.Count * 17 + 4;
        if (header_size % 2 != 0)
            header_size++;

        for (int i = 0; i < A_3.Count; i++)
            A_5.Pages().Add((short)(((long)A_2[A_3[i]] + header_size) / 2L));

        A_5.Serialize(A_0);

        //Write the buffer to file
        A_0.BaseStream.Position = papx_start + header_size;
        A_0.Write(A_4.ToArray());
        A_0.BaseStream.Position = papx_start + 512L;

        BinEntry entry = new BinEntry();
        entry.PageNumber((int)(papx_start >> 9));
        A_1.Entries().Add(entry);

        if (A_1.Positions().Count == 0)
            A_1.Positions().Add(A_5.Links()[0]);

        A_1.Positions().Add(A_5.Links()[A_5.Links().Count - 1]);
    }

    internal static void TraceSprm(ChildRecord A_0)
    {
        int key = 1;
        Trace.WriteLine(string.Concat(PdfNamedAction.DecodeText("", key), (SprmEnum)A_0.Sprm().Value()));
        Trace.WriteLine(PdfNamedAction.DecodeText("", key) + BitConverter.ToString(A_0.Operand()));
    }

    private int FindValue(RecordGroup A_0)
    {
        for (int i = 0; i < this.values.Count; i++)
        {
            if (this.values[i].Equals(A_0))
                return i;
        }

        return -1;
    }

    internal void Load(IStreamContext A_0)
    {
        A_0.TableReader().BaseStream.Seek(A_0.Header().EntriesOffset,
            SeekOrigin.Begin);
        EntryCollection entries = new EntryCollection();

        entries.Deserialize(A_0.TableReader());
    }


    /// <summary>
    /// restore the paps' cache.
    /// </summary>
    public void Read(IStreamContext A_0)
    {
        A_0.TableReader().BaseStream.Position = A_0.Header().NamesOffset;
        pageNames.Deserialize(A_0.TableReader());
        nameTable.Load(A_0);

        //clear the cached list
        this.Clear();

        //get all Fkps by its offset
        A_0.TableReader().BaseStream.Seek(A_0.Header().BinTableOffset,
            SeekOrigin.Begin);
        SectionTable plcf = new SectionTable(A_0.Header().BinTableSize);
        plcf.Deserialize(A_0.TableReader());
        long next_offset = 0;

        foreach (BinEntry v in plcf.Entries())
        {
            long page_start;
            A_0.DocumentReader().BaseStream.Position = page_start = v.PageNumber() * 512;
            BlockTable fkp = new BlockTable();
            fkp.Deserialize(A_0.DocumentReader());
            Hashtable read_paps = new Hashtable();

            for (int j = 0; j < fkp.Links().Count - 1; ++j)
            {
                try
                {
                    Keys().Add(registry.ToPosition((long)fkp.Links()[j]));
                }
                catch (ArgumentException)
                {
                    continue;
                }

                long papx_offset = page_start + (short)fkp.Pages()[j] * 2;
                if (read_paps.ContainsKey(papx_offset))
                {
                    Indices().Add(read_paps[papx_offset]);
                    continue;
                }

                A_0.DocumentReader().BaseStream.Position = papx_offset;
                RecordGroup pap = new RecordGroup();
                pap.Deserialize(A_0.DocumentReader());
                int pap_index = this.FindValue(pap);
                if (pap_index == -1)
                    pap_index = Values().Add(pap);

                read_paps.Add(papx_offset, pap_index);
                Indices().Add(pap_index);
            }

            next_offset = (long)fkp.Links()[fkp.Links().Count - 1];
        }

        Keys().Add(registry.ToPosition(next_offset));
    }
}
