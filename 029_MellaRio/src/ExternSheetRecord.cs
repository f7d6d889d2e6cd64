/// <summary>
/// Holds an external-sheet reference table stored as a 16-bit entry count followed by six-byte
/// entries, each a SupBookIndex plus a first and last tab. AfterDataLoaded parses the raw record
/// data into the entry list and checks its length. InfillInternalData writes the list back into a
/// fresh buffer sized by GetStoreSize. FindOrAddEntry and AddEntry grow the table and keep
/// m_entryCount in step with the list. The count and the list are stored separately, so each
/// mutator must update both, and the written header uses m_entryCount rather than the list's size.
/// </summary>
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ExternSheet)]
[System.CLSCompliant(false)]
internal class ExternSheetRecord : RawDataRecord,  System.ICloneable {
    /// <summary>
    /// Written to and read from the first two bytes of the record; it must equal m_entries.Count
    /// for a written record to load again.
    /// </summary>
    private ushort m_entryCount;
    /// <summary>
    /// Null until data is loaded, an array is assigned or an entry is added.
    /// </summary>
    private System.Collections.Generic.List<ExternSheetRecord.ExternSheetEntry> m_entries;
    public ushort EntryCount() {
        return this.m_entryCount;
    }
    /// <summary>
    /// Sets only the count without touching the list, so it can leave the two out of step.
    /// </summary>
    public void EntryCount(ushort value) {
        this.m_entryCount = value;
    }
    /// <summary>
    /// Returns a new array copy, or null when no list exists yet.
    /// </summary>
    public ExternSheetRecord.ExternSheetEntry[] EntryArray() {
        if (null == this.m_entries) {
            return null;
        }
        return this.m_entries.ToArray();
    }
    /// <summary>
    /// Replaces the whole list and resets the count from it; a null argument makes AddRange throw
    /// ArgumentNullException.
    /// </summary>
    public void EntryArray(ExternSheetRecord.ExternSheetEntry[] entries) {
        this.m_entries = new System.Collections.Generic.List<ExternSheetRecord.ExternSheetEntry>();
        this.m_entries.AddRange(entries);
        this.m_entryCount = (ushort)this.m_entries.Count;
    }
    /// <summary>
    /// Returns the live list; adding or removing through it does not update m_entryCount.
    /// </summary>
    public System.Collections.Generic.List<ExternSheetRecord.ExternSheetEntry> EntryList() {
        return this.m_entries;
    }
    /// <summary>
    /// The smallest valid record holds only the two-byte count.
    /// </summary>
    public override int MinimumRecordSize => HeaderSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int HeaderSize() {
        return 2;
    }
    public ExternSheetRecord() {
    }
    public ExternSheetRecord(System.IO.Stream stream, out int itemSize) 
        :
        base(stream, out itemSize) {
    }
    public ExternSheetRecord(int recordSize) 
        :
        base(recordSize) {
    }
    /// <summary>
    /// Searches linearly for an entry that matches all three values and returns its index.
    /// Otherwise it appends a new entry and returns the last index, which relies on m_entryCount
    /// matching the list size. Calling twice with (0, 2, 2) returns the same index both times.
    /// </summary>
    public int FindOrAddEntry(int supBookIndex, int firstTab, int lastTab) {
        if (null != this.m_entries) {
            for (int index = 0, count = this.m_entries.Count; index < count; index++) {
                ExternSheetRecord.ExternSheetEntry entry = this.m_entries[index];
                if (entry.SupBookIndex() != supBookIndex) {
                    continue;
                }
                if (entry.FirstTab() != firstTab) {
                    continue;
                }
                if (entry.LastTab() != lastTab) {
                    continue;
                }
                return index;
            }
        }
        ExternSheetRecord.ExternSheetEntry newEntry = new ExternSheetRecord.ExternSheetEntry(supBookIndex, firstTab, lastTab);
        this.AddEntry(newEntry);
        return this.m_entryCount - 1;
    }
    /// <summary>
    /// Matches on SupBookIndex alone and returns the first hit or -1; m_entries must be non-null.
    /// </summary>
    public int IndexOfEntry(int supBookIndex) {
        for (int index = 0, count = this.m_entries.Count; index < count; index++) {
            if (this.m_entries[index].SupBookIndex() == supBookIndex) {
                return index;
            }
        }
        return -1;
    }
    /// <summary>
    /// Creates the list on first use, unlike AppendEntries and PrependEntries, which need an
    /// existing list.
    /// </summary>
    public void AddEntry(ExternSheetRecord.ExternSheetEntry entry) {
        if (null == this.m_entries) {
            this.m_entries = new System.Collections.Generic.List<ExternSheetRecord.ExternSheetEntry>();
        }
        this.m_entries.Add(entry);
        this.m_entryCount++;
    }
    public void AppendEntries(System.Collections.Generic.IList<ExternSheetRecord.ExternSheetEntry> entries) {
        this.m_entries.AddRange(entries);
        // The ushort cast and the addition wrap if the total passes 65535.
        this.m_entryCount += (ushort)entries.Count;
    }
    public void PrependEntries(System.Collections.Generic.IList<ExternSheetRecord.ExternSheetEntry> entries) {
        // Inserting at 0 shifts every existing entry, so indexes returned earlier by
        // FindOrAddEntry or IndexOfEntry now point at different entries.
        this.m_entries.InsertRange(0, entries);
        this.m_entryCount += (ushort)entries.Count;
    }
    public override object Clone() {
        ExternSheetRecord clone = (ExternSheetRecord)base.Clone();
        // Gives the clone its own list from ArrayCloner.CloneList instead of sharing this
        // instance's list.
        clone.m_entries = ArrayCloner.CloneList<ExternSheetRecord.ExternSheetEntry>(this.m_entries);
        return clone;
    }
    public override void AfterDataLoaded() {
        // BitConverter reads the count in the machine's byte order, while the entries go through
        // ReadUInt16.
        this.m_entryCount = System.BitConverter.ToUInt16(this.Data, 0);
        // The length must be exactly the two-byte count plus six bytes per entry. Three entries
        // need 20 bytes, and any other length throws TableLoadException.
        if (this.m_iLength != this.m_entryCount * 6 + 2) {
            throw new TableLoadException();
        }
        this.m_entries = new System.Collections.Generic.List<ExternSheetRecord.ExternSheetEntry>(this.m_entryCount);
        for (int index = 0, offset = 2; index < this.m_entryCount; index++, offset += 6) {
            // Each entry reads SupBookIndex, FirstTab and LastTab at offsets 0, 2 and 4 from its
            // start.
            ExternSheetRecord.ExternSheetEntry entry = new ExternSheetRecord.ExternSheetEntry(this.ReadUInt16(offset), this.ReadUInt16(offset + 2), this.ReadUInt16(offset + 4));
            this.m_entries.Add(entry);
        }
    }
    public override void InfillInternalData(MellaRio.ExcelVersion version) {
        // The buffer is always sized by the 97–2003 layout, whatever version is passed.
        this.m_iLength = this.GetStoreSize(MellaRio.ExcelVersion.Version97to2003);
        this.Data = new byte[this.m_iLength];
        // The header comes from m_entryCount, not from the list size.
        this.WriteUInt16(0, this.m_entryCount);
        if (this.m_entries != null) {
            for (int index = 0, offset = 2, count = this.m_entries.Count; index < count; index++) {
                this.WriteUInt16(offset, this.m_entries[index].SupBookIndex());
                this.WriteUInt16(offset + 2, this.m_entries[index].FirstTab());
                this.WriteUInt16(offset + 4, this.m_entries[index].LastTab());
                offset += 6;
            }
        }
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version) {
        int entriesSize;
        if (this.m_entries != null) {
            // With 3 entries this is 18, for a total of 20; with no list only the two-byte count
            // is stored.
            entriesSize = this.m_entries.Count * 6;
        }
        else {
            entriesSize = 0;
        }
        return 2 + entriesSize;
    }
    /// <summary>
    /// One six-byte entry made of three 16-bit fields.
    /// </summary>
    internal class ExternSheetEntry {
        private ushort m_supBookIndex;
        private ushort m_firstTab;
        private ushort m_lastTab;
        public ushort SupBookIndex() {
            return this.m_supBookIndex;
        }
        /// <summary>
        /// Writes the field that SupBookIndex() returns.
        /// </summary>
        public void FirstTab(ushort value) {
            this.m_supBookIndex = value;
        }
        public ushort FirstTab() {
            return this.m_firstTab;
        }
        /// <summary>
        /// Writes the field that FirstTab() returns.
        /// </summary>
        public void LastTab(ushort value) {
            this.m_firstTab = value;
        }
        public ushort LastTab() {
            return this.m_lastTab;
        }
        /// <summary>
        /// Writes the field that LastTab() returns.
        /// </summary>
        public void SupBookIndex(ushort value) {
            this.m_lastTab = value;
        }
        /// <summary>
        /// Each setter writes a different field from the one its name suggests, so the calls are
        /// arranged to put supBookIndex, firstTab and lastTab into the fields their matching
        /// getters read. Each int is cast to ushort, so values above 65535 keep only their low 16
        /// bits.
        /// </summary>
        public ExternSheetEntry(int supBookIndex, int firstTab, int lastTab) {
            this.LastTab((ushort)firstTab);
            this.SupBookIndex((ushort)lastTab);
            this.FirstTab((ushort)supBookIndex);
        }
    }
}
