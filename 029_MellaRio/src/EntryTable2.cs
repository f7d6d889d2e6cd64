/*
 * Keeps a table of reference-counted RecordKey entries in numbered slots, where each entry's Tag
 * serves as its count and its Index records its slot. Name-keyed entries are found through a
 * hashtable, while payload-carrying PayloadResource entries are matched by scanning the slots for
 * an equal name and payload. Each add path first reuses a slot index from the free stack, else
 * appends at count and grows the array when needed. The release paths decrement Tag, and at zero
 * or below they clear the slot, push its index for reuse and decrement count. CompactSlots later
 * closes the gaps and returns an old-to-new index map.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

 internal class EntryTable2
 {
     /// <summary>
     /// Name-to-entry lookup. Only GetOrAddEntry and InsertAt add to it, so entries created by
     /// AddBytes, AddEntry or Attach are never found by name.
     /// </summary>
     private Hashtable entriesByName;
 
     /// <summary>
     /// Slot array. An occupied slot i holds an entry whose Index is i, and CompactSlots keeps that
     /// true when it moves entries.
     /// </summary>
     internal RecordKey[] slots;
 
     /// <summary>
     /// Indices freed by the release paths. They are reused last-in-first-out before any append at
     /// count.
     /// </summary>
     private IntStack freeSlots;
 
     /// <summary>
     /// Count of occupied slots, which the add paths also use as the next append position when no
     /// freed index is waiting.
     /// </summary>
     private int count;
 
     internal Hashtable Entries
     {
         get
         {
             return this.entriesByName;
         }
     }
 
     internal int Count
     {
         get
         {
             return this.count;
         }
         set
         {
             this.count = value;
         }
     }
 
     internal EntryTable2()
     {
         this.count = 0;
         this.entriesByName = new Hashtable();
         this.slots = new RecordKey[16];
         this.freeSlots = new IntStack();
     }
 
     internal EntryTable2(uint reserved, int capacity)
     {
         // Count starts at capacity, so an append goes past the preallocated slots and first grows
         // the array, because count + 1 >= length.
         this.count = capacity;
         this.entriesByName = new Hashtable();
         this.slots = new RecordKey[capacity];
         this.freeSlots = new IntStack();
     }
 
     /// <summary>
     /// Returns true as soon as any record slot holds a PayloadResource without a payload, and
     /// false if none does or the table is empty.
     /// </summary>
     internal bool AllEntriesReferenced
     {
         get
         {
             for (int i = 0; i < this.slots.Length; i++)
             {
                 if (this.slots[i] == null || !this.slots[i].IsRecord())
                 {
                     continue;
                 }
                 if (!((PayloadResource)this.slots[i]).HasPayload())
                 {
                     return true;
                 }
             }
             return false;
         }
     }
 
     /// <summary>
     /// Each payloadless PayloadResource is first rebuilt through DetachEntry, which may merge it
     /// into an equal entry and free its slot. If no index is on the free stack afterwards, null is
     /// returned and nothing moves. Otherwise entries slide down over the gaps: for [A, null, B,
     /// null, C], B moves from 2 to 1 and C from 4 to 2, giving map[0]=0, map[2]=1 and map[4]=2.
     /// Positions that were empty stay 0 in the map.
     /// </summary>
     internal int[] CompactSlots(WorkbookContext context)
     {
         for (int i = 0; i < this.slots.Length; i++)
         {
             if (this.slots[i] != null && this.slots[i] is PayloadResource)
             {
                 PayloadResource resource = (PayloadResource)this.slots[i];
                 if (!resource.HasPayload())
                 {
                     this.DetachEntry(resource, 0, context);
                 }
             }
         }
         if (this.freeSlots.Count() == 0)
         {
             return null;
         }
         // The stack is cleared because every freed index is either filled by a shifted entry or
         // left as trailing empty space.
         this.freeSlots.Clear();
         int shift = 0;
         int[] map = new int[this.slots.Length];
         for (int j = 0; j < this.slots.Length; j++)
         {
             if (this.slots[j] == null)
             {
                 shift++;
                 continue;
             }
             if (shift == 0)
             {
                 map[j] = j;
                 continue;
             }
             int target = j - shift;
             map[j] = target;
             this.slots[j].Index = target;
             this.slots[target] = this.slots[j];
             this.slots[j] = null;
         }
         if (shift != 0)
         {
             return map;
         }
         return null;
     }
 
     /// <summary>
     /// Sums Tag over the occupied slots only.
     /// </summary>
     internal uint TotalRefCount
     {
         get
         {
             uint num = 0u;
             int i = 0;
             while (i < this.slots.Length)
             {
                 if (this.slots[i] == null)
                 {
                     i++;
                 }
                 else
                 {
                     num += (uint)this.slots[i].Tag;
                     i++;
                 }
             }
             return num;
         }
     }
 
     /// <summary>
     /// Grows by doubling once, copying the old slots into the same positions so every Index stays
     /// valid.
     /// </summary>
     private void EnsureCapacity(int extra)
     {
         if (this.count + extra >= this.slots.Length)
         {
             RecordKey[] array = new RecordKey[this.slots.Length * 2];
             for (int i = 0; i < this.slots.Length; i++)
             {
                 array[i] = this.slots[i];
             }
             this.slots = array;
         }
     }
 
     /// <summary>
     /// The slot must be occupied; its count is raised and the same entry is returned.
     /// </summary>
     internal RecordKey AcquireSlot(int index)
     {
         this.slots[index].Tag++;
         return this.slots[index];
     }
 
     /// <summary>
     /// An empty slot leaves the cell unchanged and adds no reference.
     /// </summary>
     internal void ReportEntry(Cell cell, int index)
     {
         if (this.slots[index] != null)
         {
             this.slots[index].Tag++;
             cell.SetValue(this.slots[index]);
         }
     }
 
     internal RecordKey GetSlot(int index)
     {
         return this.slots[index];
     }
 
     /// <summary>
     /// If the slot is taken, only the occupant's count rises and the given entry is not stored.
     /// The index comes from the caller, so it must fall inside the array after growth.
     /// </summary>
     internal void InsertAt(RecordKey entry, int index)
     {
         if (this.slots[index] != null)
         {
             this.slots[index].Tag++;
             return;
         }
         this.EnsureCapacity(1);
         this.entriesByName[entry.Name] = entry;
         this.slots[index] = entry;
         entry.Index = index;
         this.count++;
     }
 
     /// <summary>
     /// Overwrites the slot without a check and creates the entry with Tag 0, without registering
     /// its name.
     /// </summary>
     internal void AddEntry(string name, int index, byte[] payload)
     {
         this.EnsureCapacity(1);
         RecordKey entry = new PayloadResource(name, payload, 0);
         this.slots[index] = entry;
         entry.Index = index;
         this.count++;
     }
 
     internal void WriteEntry(string name, Cell cell)
     {
         cell.SetValue(this.GetOrAddEntry(name));
     }
 
     /// <summary>
     /// A registered name gets one more reference. An unknown name gets a new entry with Tag 1,
     /// which is registered and then placed in a freed slot if one exists, else at count.
     /// </summary>
     internal RecordKey GetOrAddEntry(string name)
     {
         RecordKey entry = (RecordKey)this.entriesByName[name];
         if (entry != null)
         {
             entry.Tag++;
             return entry;
         }
         entry = new RecordKey(name, 1);
         this.entriesByName[name] = entry;
         if (this.freeSlots.Count() != 0)
         {
             int index = this.freeSlots.Pop();
             this.slots[index] = entry;
             entry.Index = index;
         }
         else if (this.count < this.slots.Length)
         {
             this.slots[this.count] = entry;
             entry.Index = this.count;
         }
         else
         {
             this.EnsureCapacity(1);
             this.slots[this.count] = entry;
             entry.Index = this.count;
         }
         this.count++;
         return entry;
     }
 
     /// <summary>
     /// The slot cleared is entry.Index, which matches the index given while the slot invariant
     /// holds. Only non-record entries leave the name table, since records are not registered by
     /// name here.
     /// </summary>
     internal void ReleaseSlot(int index)
     {
         RecordKey entry = this.slots[index];
         entry.Tag--;
         if (entry.Tag <= 0)
         {
             int slot = entry.Index;
             this.slots[slot] = null;
             this.freeSlots.Push(slot);
             if (entry.IsNotRecord())
             {
                 this.entriesByName.Remove(entry.Name);
             }
             this.count--;
         }
     }
 
     /// <summary>
     /// A null name is ignored. Any other name must be registered, because the lookup result is
     /// dereferenced directly.
     /// </summary>
     internal void RemoveByKey(string name)
     {
         if (name != null)
         {
             RecordKey entry = (RecordKey)this.entriesByName[name];
             entry.Tag--;
             if (entry.Tag <= 0)
             {
                 this.slots[entry.Index] = null;
                 this.entriesByName.Remove(entry.Name);
                 this.count--;
                 this.freeSlots.Push(entry.Index);
             }
         }
     }
 
     /// <summary>
     /// The value must be a RecordKey held in this table, and a null value is ignored.
     /// </summary>
     internal void RemoveWithWriter(object value, Cell cell)
     {
         if (value != null)
         {
             RecordKey entry = (RecordKey)value;
             entry.Tag--;
             if (entry.Tag <= 0)
             {
                 this.slots[entry.Index] = null;
                 if (entry.IsNotRecord())
                 {
                     this.entriesByName.Remove(entry.Name);
                 }
                 this.count--;
                 this.freeSlots.Push(entry.Index);
             }
         }
     }
 
     internal void Prepare()
     {
     }
 
     /// <summary>
     /// Reads the payload as 4-byte groups whose bytes 2 and 3 hold a UInt16 font index in the
     /// source. Each source font found is copied into the target, and its new index is written into
     /// a copy of the payload; a missing font writes 0. The result then goes through AddBytes, so
     /// an equal payload already here is shared and not duplicated.
     /// </summary>
     internal RecordKey RebindEntry(RecordKey entry, WorkbookContext source, WorkbookContext target)
     {
         byte[] buffer = ((PayloadResource)entry).GetPayload();
         byte[] array = new byte[buffer.Length];
         Array.Copy(buffer, 0, array, 0, array.Length);
         for (int i = 0; i < buffer.Length; i += 4)
         {
             FontInfo2 font = source.GetFont(BitConverter.ToUInt16(buffer, i + 2));
             if (font != null)
             {
                 FontInfo2 copy = new FontInfo2(target, null, false);
                 copy.CopyFrom(font);
                 target.AddFont(copy);
                 Array.Copy(BitConverter.GetBytes(copy.Index()), 0, array, i + 2, 2);
                 continue;
             }
             Array.Copy(BitConverter.GetBytes(0), 0, array, i + 2, 2);
         }
         return this.AddBytes(entry.Name, array);
     }
 
     /// <summary>
     /// Adds no reference and no name registration; the resource keeps whatever Tag it already has.
     /// </summary>
     internal void Attach(PayloadResource resource)
     {
         if (this.freeSlots.Count() == 0)
         {
             this.EnsureCapacity(1);
             this.slots[this.count] = resource;
             int num = this.count;
             this.count = num + 1;
             resource.Index = num;
             return;
         }
         int index = this.freeSlots.Pop();
         this.slots[index] = resource;
         resource.Index = index;
         this.count++;
     }
 
     /// <summary>
     /// Scans for a record with an equal name and payload and shares it by raising its count.
     /// Otherwise a new PayloadResource with Tag 1 is placed in a freed slot or appended.
     /// </summary>
     internal RecordKey AddBytes(string name, byte[] payload)
     {
         RecordKey entry = null;
         for (int i = 0; i < this.slots.Length; i++)
         {
             entry = this.slots[i];
             if (entry != null && entry.IsRecord() && ((PayloadResource)entry).MatchesPayload(name, payload))
             {
                 entry.Tag++;
                 return entry;
             }
         }
         entry = new PayloadResource(name, payload, 1);
         if (this.freeSlots.Count() == 0)
         {
             this.EnsureCapacity(1);
             this.slots[this.count] = entry;
             int num = this.count;
             this.count = num + 1;
             entry.Index = num;
             return entry;
         }
         int index = this.freeSlots.Pop();
         this.slots[index] = entry;
         entry.Index = index;
         this.count++;
         return entry;
     }
 
     /// <summary>
     /// When the built index table is null, null is returned and nothing is added.
     /// </summary>
     internal RecordKey AddEncoded(int fontIndex, string name, CellReference[] references, WorkbookContext context)
     {
         byte[] array = SortedIndexBuilder.BuildIndexTable(fontIndex, name, references, context);
         if (array == null)
         {
             return null;
         }
         return this.AddBytes(name, array);
     }
 
     /// <summary>
     /// Rebuilds the resource's ranges against the font from FindFont, copies its entries into an
     /// array and builds the table from them. A null table gives -1; otherwise IndexOfEntry
     /// resolves the slot.
     /// </summary>
     internal int ResolveIndex(PayloadResource resource, int fontIndex, WorkbookContext context)
     {
         SortedIndexBuilder.RebuildRanges(resource.GetEntries(), resource.Name.Length, context.FindFont(fontIndex), false);
         CellReference[] array = new CellReference[resource.GetEntries().Count];
         for (int i = 0; i < array.Length; i++)
         {
             array[i] = (CellReference)resource.GetEntries()[i];
         }
         string name = resource.Name;
         byte[] array2 = SortedIndexBuilder.BuildIndexTable(fontIndex, name, array, context);
         if (array2 == null)
         {
             return -1;
         }
         return this.IndexOfEntry(resource, name, array2);
     }
 
     /// <summary>
     /// A matching record gets one more reference and its slot is returned. With no match, the
     /// resource takes the payload itself, drops its entries and keeps its own slot.
     /// </summary>
     internal int IndexOfEntry(PayloadResource resource, string name, byte[] payload)
     {
         RecordKey entry = null;
         for (int i = 0; i < this.slots.Length; i++)
         {
             entry = this.slots[i];
             if (entry != null && entry.IsRecord() && ((PayloadResource)entry).MatchesPayload(name, payload))
             {
                 entry.Tag++;
                 return i;
             }
         }
         resource.SetPayload(payload);
         resource.SetEntries(null);
         return resource.Index;
     }
 
     /// <summary>
     /// Works like ResolveIndex, but uses GetFont and handles a match differently. When an equal
     /// record exists, the resource's own slot is freed and the match's index is returned, so the
     /// two merge into one entry.
     /// </summary>
     internal int DetachEntry(PayloadResource resource, int fontIndex, WorkbookContext context)
     {
         SortedIndexBuilder.RebuildRanges(resource.GetEntries(), resource.Name.Length, context.GetFont(fontIndex), false);
         CellReference[] array = new CellReference[resource.GetEntries().Count];
         for (int i = 0; i < array.Length; i++)
         {
             array[i] = (CellReference)resource.GetEntries()[i];
         }
         string name = resource.Name;
         byte[] array2 = SortedIndexBuilder.BuildIndexTable(fontIndex, name, array, context);
         if (array2 == null)
         {
             return -1;
         }
         RecordKey entry = null;
         for (int j = 0; j < this.slots.Length; j++)
         {
             entry = this.slots[j];
             if (entry != null && entry.IsRecord() && ((PayloadResource)entry).MatchesPayload(name, array2))
             {
                 entry.Tag++;
                 int slot = resource.Index;
                 this.freeSlots.Push(slot);
                 this.slots[slot] = null;
                 this.count--;
                 return j;
             }
         }
         resource.SetPayload(array2);
         resource.SetEntries(null);
         return resource.Index;
     }
 
     /// <summary>
     /// Collects the distinct slot names that start with the prefix returned by that call. They
     /// come back in the order of SortedList's default comparer, with duplicates collapsed.
     /// </summary>
     internal string[] ListKeys()
     {
         SortedList sortedList = new SortedList();
         for (int i = 0; i < this.slots.Length; i++)
         {
             if (this.slots[i] != null)
             {
                 if (this.slots[i].Name.StartsWith(RecordTableEnumerator.b("", 14)))
                 {
                     sortedList[this.slots[i].Name] = true;
                 }
             }
         }
         string[] array = new string[sortedList.Count];
         sortedList.Keys.CopyTo(array, 0);
         return array;
     }
 }
