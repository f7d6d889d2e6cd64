/*
 * Keeps the names of one external workbook, with a name-to-entry dictionary so lookups by name
 * skip a scan of the list. The constructor finds the owning XlsExternWorkbook among its parents
 * and throws if there is none, then hooks Inserted so every base Add also fills the dictionary.
 * AddName adds a new entry unless its name is already present. A repeated name is accepted only
 * while the workbook is loading: its position is kept in reservedIndexes and the workbook is
 * flagged. ToExternalIndex and Clone both use those reserved positions.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExternNameCollection : CollectionExtended<NameEntry>, ICloneParent
{
  /// <summary>
  /// Filled only by OnNameInserted, which skips entries whose record needs a data array, so
  /// ContainsName and IndexOfName never see those entries.
  /// </summary>
  private Dictionary<string, NameEntry> nameLookup = new Dictionary<string, NameEntry>();
  private XlsExternWorkbook externWorkbook;
  /// <summary>
  /// Keys are the positions of repeated names skipped during loading, counted across both kept and
  /// skipped names; the values are unused.
  /// </summary>
  private SortedList<int, object> reservedIndexes;

  internal ExternNameCollection(AppHost application, object parent)
    : base(application, parent)
  {
    this.reservedIndexes = new SortedList<int, object>();
    this.FindParentWorkbook();
    // Without this handler, entries added through the base collection would never reach
    // nameLookup.
    this.Removed += new CollectionExtended<NameEntry>.j(this.OnNameRemoved);
    this.Inserted += new CollectionExtended<NameEntry>.j(this.OnNameInserted);
  }

  private void FindParentWorkbook()
  {
    this.externWorkbook = this.FindParent(typeof (XlsExternWorkbook)) as XlsExternWorkbook;
    if (this.externWorkbook != null)
      return;
    throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
  }

  public NameEntry this[int index]
  {
    get
    {
      if (index < 0 || index > this.Count)
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
      return this.List[index];
    }
  }

  /// <summary>
  /// Returns null when the name is unknown, because IndexOfName then gives -1.
  /// </summary>
  public NameEntry this[string name]
  {
    get
    {
      int index = this.IndexOfName(name);
      if (index >= 0 && index <= this.Count)
        return this.List[index];
      return null;
    }
  }

  public XlsExternWorkbook ParentWorkbook
  {
    get
    {
      return this.externWorkbook;
    }
  }

  internal int AddName(ExternNameRecord record)
  {
    if (record == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
    XlsWorkbook workbook = this.externWorkbook.Workbook;
    // Records that need a data array are always added, even when their name repeats.
    if (record.NeedDataArray || !this.ContainsName(record.GetName()))
    {
      // The entry's index is List.Count before the add, so it matches the Count - 1 returned after
      // it.
      NameEntry entry = new NameEntry(this.ReservedHandle, this, record, this.List.Count);
      this.AddEntry(entry);
      return this.Count - 1;
    }
    if (!workbook.Loading)
      throw new ApplicationException(RecordTableEnumerator.b("", 10));
    // Example: with 3 kept names and 1 already skipped, the skipped name is stored under key 4,
    // its place in the file order.
    int currentCount = this.List.Count + this.reservedIndexes.Count;
    this.reservedIndexes.Add(currentCount, null);
    workbook.HasDuplicatedNames = true;
    return -1;
  }

  public int AddNewName(string name)
  {
    if (name == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
    if (name.Length == 0)
      throw new ArgumentException(RecordTableEnumerator.b("", 2));
    ExternNameRecord record = (ExternNameRecord) RecordFactory2.ltt(TBIFFRecord.ExternName);
    record.SetName(name);
    int index = this.AddName(record);
    return index;
  }

  public bool ContainsName(string name)
  {
    return this.nameLookup.ContainsKey(name);
  }

  public int IndexOfName(string name)
  {
    if (!this.nameLookup.ContainsKey(name))
      return -1;
    NameEntry nameEntry = this.nameLookup[name];
    return nameEntry.Index;
  }

  public int ToExternalIndex(int index)
  {
    // Example: with reserved keys {2, 5}, index 5 sits at position 1 and gives 5 - 1 - 1 = 3,
    // while index 4 is not reserved and comes back as 4.
    int reservedPosition = this.reservedIndexes.IndexOfKey(index);
    if (reservedPosition != -1)
      return index - reservedPosition - 1;
    return index;
  }

  public override object Clone(object parent)
  {
    ExternNameCollection clone = (ExternNameCollection) base.Clone(parent);
    // The reserved keys are copied so that the clone's ToExternalIndex gives the same results.
    IList<int> keys = this.reservedIndexes.Keys;
    int index1 = 0;
    for (int count = this.reservedIndexes.Count; index1 < count; ++index1)
    {
      int key = keys[index1];
      clone.reservedIndexes.Add(key, null);
    }
    return clone;
  }

  private int AddEntry(NameEntry entry)
  {
    base.Add(entry);
    return this.Count - 1;
  }

  private void OnNameInserted(object sender, CollectionChangeEventArgs<NameEntry> args)
  {
    NameEntry nameEntry = args.Value;
    if (!nameEntry.NameRecord.NeedDataArray)
      this.nameLookup.Add(nameEntry.Name, nameEntry);
  }
}
