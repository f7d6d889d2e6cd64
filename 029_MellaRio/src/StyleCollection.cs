/*
 * Keeps an ordered list of ExtendedFormat records for a workbook, next to a dictionary that maps
 * each record to an equal stored instance so that duplicates can be reused instead of appended.
 * InternItem is the main entry point: it returns the stored equal record or appends the new one,
 * sets its format index to its list position, and raises the workbook's usage count for that
 * index. MergeFrom and MergeItems first remap fonts and number formats into the destination
 * workbook. UpdateXFIndexes then clones each source record, rewrites its font, number format and
 * parent indexes, interns it, and returns an old-to-new index map. Compact, ReplaceAt and Clone
 * change list slots and keep the dictionary in step with the list.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class StyleCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{
  /// <summary>
  /// Each key and its value are the same record, so a lookup with an equal record returns the
  /// instance already in the list; lookups use ExtendedFormat's own equality and hashing.
  /// </summary>
  private Dictionary<ExtendedFormat, ExtendedFormat> uniqueItems;

  internal StyleCollection(AppHost officeData, object parent)
    : base(officeData, parent)
  {
    uniqueItems = new Dictionary<ExtendedFormat, ExtendedFormat>();
  }

  #region Indexers

  public ExtendedFormat this[int index]
  {
    get
    {
      if (index < 0 || index >= Count)
        throw new ArgumentOutOfRangeException("index");

      return InnerList[index];
    }
  }
  #endregion

  #region Properties

  /// <summary>
  /// Reads the workbook from element 0, so the collection must not be empty; InternItem avoids this
  /// call when Count is 0.
  /// </summary>
  internal XlsWorkbook GetWorkbook()
  {
    return this[0].GetWorkbook();
  }

  #endregion

  #region Methods
  public ExtendedFormat InternItem(ExtendedFormat xfRecord)
  {
    if (xfRecord == null)
      throw new ArgumentNullException("xfRecord");

    bool addNew = true;
    // An equal record is normally reused. In a 97-2003 workbook whose stored match has a format
    // index from 1 to 14, the incoming record is appended anyway. Example: a match at index 7
    // appends the new record at index Count; a match at index 20 returns the stored record and
    // appends nothing.
    if (uniqueItems.ContainsKey(xfRecord))
    {
      ExtendedFormat original = xfRecord;
      xfRecord = uniqueItems[xfRecord];
      if (GetWorkbook().Version == ExcelVersion.Version97to2003 &&
        xfRecord.GetFormatIndex() != 0 && xfRecord.GetFormatIndex() < 15)
        xfRecord = original;
      else
        addNew = false;
    }
    else
    {
      // An empty collection cannot supply a workbook through GetWorkbook, so the incoming record's
      // workbook is used instead.
      XlsWorkbook workbook = Count > 0 ? GetWorkbook() : xfRecord.GetWorkbook();
      // The limit is checked only when a record is new and unique, since reusing a stored one adds
      // no slot.
      if (Count >= workbook.MaxXFCount)
        throw new ApplicationException("XFCollection>>AddXFRecord(XFRecord):" +
          "Attempt to make more than " + workbook.MaxXFCount + "XF records");

      uniqueItems.Add(xfRecord, xfRecord);
    }

    if (addNew)
    {
      // The format index is set before Add, so it equals the record's position in the list.
      xfRecord.SetFormatIndex(List.Count);
      base.Add(xfRecord);
    }

    int usageCount;
    // An existing count is always incremented, but a new count of 1 is created only for an
    // appended record. A reused record whose index has no entry therefore gets no count.
    if (xfRecord.GetWorkbook().XFUsageCounts.TryGetValue(xfRecord.GetFormatIndex(), out usageCount))
      xfRecord.GetWorkbook().XFUsageCounts[xfRecord.GetFormatIndex()] = usageCount + 1;
    else if (addNew)
      xfRecord.GetWorkbook().XFUsageCounts.Add(xfRecord.GetFormatIndex(), 1);

    return xfRecord;
  }

  /// <param name="xfRecord"></param>
  public ExtendedFormat AddIfAbsent(ExtendedFormat xfRecord)
  {
    if (xfRecord == null)
      throw new ArgumentNullException("xfRecord");

    // Unlike InternItem, this always appends, even when an equal record exists; the dictionary
    // keeps the first stored instance, and neither MaxXFCount nor usage counts are touched.
    if (!uniqueItems.ContainsKey(xfRecord))
      uniqueItems.Add(xfRecord, xfRecord);

    xfRecord.SetFormatIndex(List.Count);
    base.Add(xfRecord);

    return xfRecord;
  }

  /// <param name="xfRecord"></param>
  public int GetMappedIndex(ExtendedFormat xfRecord, Dictionary<int, int> dicReplaceIndexes)
  {
    if (xfRecord == null)
      throw new ArgumentNullException("xfRecord");
    if (dicReplaceIndexes == null)
      throw new ArgumentNullException("dicReplaceIndexes");

    int index = xfRecord.GetFormatIndex();
    int count = Count;
    // If the record already sits at its own index in this collection (same reference), nothing is
    // copied or added.
    if (count > index && ReferenceEquals(this[index], xfRecord))
      return index;

    // Otherwise a clone is made for this collection, its parent index is passed through the map
    // when the map has an entry, and the clone is interned. Example: parent 5 with map {5→9}
    // becomes parent 9.
    ExtendedFormat xf = (ExtendedFormat)xfRecord.Clone(this);
    int parentIndex = xf.GetXfIndex();
    if (dicReplaceIndexes.ContainsKey(parentIndex))
      parentIndex = dicReplaceIndexes[parentIndex];
    xf.SetXfIndex(parentIndex);
    xf = InternItem(xf);
    return xf.GetFormatIndex();
  }

  public Dictionary<int, int> MergeFrom(IList<ExtendedFormat> arrRecords, out Dictionary<int, int> dicReplaceFormatesIndexes)
  {
    if (arrRecords == null)
      throw new ArgumentNullException("arrRecords");

    dicReplaceFormatesIndexes = null;
    // Merging a list into itself, or merging an empty list, returns null and leaves the out map
    // null.
    if (arrRecords == this)
      return null;

    int xfCount = arrRecords.Count;
    if (xfCount == 0)
      return null;

    XlsWorkbook dataHolder = arrRecords[0].GetWorkbook();
    XlsWorkbook wb = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
    if (wb == null)
      throw new ArgumentNullException("parent");

    XlsFontsCollection destinationFonts = wb.InnerFonts;
    // Every font of the source workbook is added, and the resulting font map is also handed back
    // through the out parameter.
    dicReplaceFormatesIndexes = destinationFonts.AddRange(dataHolder.InnerFonts);
    Dictionary<int, int> dicNumFmtReplaceIndexes = wb.InnerFormats.Merge(dataHolder.InnerFormats);

    return UpdateXFIndexes(arrRecords, dicReplaceFormatesIndexes, dicNumFmtReplaceIndexes);
  }

  /// <param name="arrRecords"></param>
  /// <returns></returns>
  public Dictionary<int, int> MergeItems(IList<ExtendedFormat> arrRecords)
  {
    if (arrRecords == null)
      throw new ArgumentNullException("arrRecords");

    // Unlike MergeFrom, only the fonts and number formats that the given records reference are
    // carried over.
    Dictionary<int, int> dicFormatIndexes = UpdateFonts(arrRecords);
    Dictionary<int, int> dicNumberFormatIndexes = UpdateNumberFormats(arrRecords);

    return UpdateXFIndexes(arrRecords, dicFormatIndexes, dicNumberFormatIndexes);
  }

  public void CollectIndexes(Dictionary<int, object> arrChanged,
    IList<ExtendedFormat> arrAllowed, int oldIndex)
  {
    if (arrChanged == null)
      throw new ArgumentNullException("arrChanged");
    if (arrAllowed == null)
      throw new ArgumentNullException("arrAllowed");

    ExtendedFormat record;
    // The visited set stops the walk at an index already seen, so each record enters arrAllowed
    // once. Example: record 12 is linked to parent 3, and 3 is not linked; the result is
    // arrChanged {12, 3} and arrAllowed [12, 3].
    if (arrChanged.ContainsKey(oldIndex))
      return;

    arrChanged.Add(oldIndex, null);

    record = this[oldIndex];

    arrAllowed.Add(record);

    if (!record.IsStyleLinked())
      return;

    CollectIndexes(arrChanged, arrAllowed, record.GetXfIndex());
  }

  public ExtendedFormat MergeBorders(int firstIndex, int secondIndex)
  {
    if (firstIndex >= Count || firstIndex < 0)
      throw new ArgumentOutOfRangeException("firstIndex");
    if (secondIndex >= Count || secondIndex < 0)
      throw new ArgumentOutOfRangeException("secondIndex");

    // The result is always a copy of the first format. When the indexes differ, its right and
    // bottom border color and line style come from the second format, or from the second format's
    // parent if the second does not include borders.
    if (firstIndex == secondIndex)
      return (ExtendedFormat)this[firstIndex].CloneFormat();

    ExtendedFormat first = this[firstIndex];
    ExtendedFormat second = this[secondIndex];
    ExtendedFormat result = (ExtendedFormat)first.CloneFormat();

    IBorder rightBorder;
    IBorder bottomBorder;
    if (second.IncludeBorder())
    {
      rightBorder = second.GetBorders()[BordersLineType.EdgeRight];
      bottomBorder = second.GetBorders()[BordersLineType.EdgeBottom];
    }
    else
    {
      ExtendedFormat parent = this[second.GetXfIndex()];
      rightBorder = parent.GetBorders()[BordersLineType.EdgeRight];
      bottomBorder = parent.GetBorders()[BordersLineType.EdgeBottom];
    }

    IBorder border = result.GetBorders()[BordersLineType.EdgeRight];
    border.OColor.CopyFrom(rightBorder.OColor, true);
    border.LineStyle = rightBorder.LineStyle;
    border = result.GetBorders()[BordersLineType.EdgeBottom];
    border.OColor.CopyFrom(bottomBorder.OColor, true);
    border.LineStyle = bottomBorder.LineStyle;
    return result;
  }

  public Dictionary<int, int> Compact(int index)
  {
    int count = Count;
    if (index < 0 || index > count)
      return null;

    // The record at index is removed, and its children are re-parented to 0. Keys of arrChildren
    // are the child positions; values are filled in later with the record each child ends up as.
    SortedList<int, ExtendedFormat> arrChildren = new SortedList<int, ExtendedFormat>();
    ExtendedFormat xf = this[index];
    uniqueItems.Remove(xf);
    Dictionary<int, int> dicNewIndexes = new Dictionary<int, int>();
    InnerList[index] = null;
    dicNewIndexes[index] = 0;

    for (int i = 0; i < count; i++)
    {
      xf = this[i];
      if (xf == null || xf.GetXfIndex() != index)
        continue;

      // Children leave the dictionary before their parent index changes, and the next loop either
      // re-adds them or matches them by their new contents.
      uniqueItems.Remove(xf);
      xf.SetXfIndex(0);
      xf.SyncRecord();
      arrChildren.Add(i, null);
    }

    int childCount = arrChildren.Count;
    IList<int> keys = arrChildren.Keys;
    for (int i = 0; i < childCount; i++)
    {
      int childIndex = keys[i];
      xf = this[childIndex];
      if (xf == null)
        continue;

      ExtendedFormat existing;
      // A child that now equals a stored record is dropped, and its slot maps to that record.
      // Otherwise it is stored as a unique record again.
      if (uniqueItems.TryGetValue(xf, out existing))
      {
        arrChildren[childIndex] = existing;
        InnerList[childIndex] = null;
      }
      else
      {
        uniqueItems.Add(xf, xf);
        arrChildren[childIndex] = xf;
      }
    }

    // Survivors are renumbered by subtracting the nulls before them. Example: five slots with 1
    // and 3 null give 0→0, 2→1, 4→2.
    count = Count;
    int removed = 0;
    for (int i = 0; i < count; i++)
    {
      xf = this[i];
      if (xf == null)
      {
        removed++;
        continue;
      }

      int newIndex = i - removed;
      dicNewIndexes.Add(i, newIndex);
      xf.SetFormatIndex(newIndex);
    }

    // Dropped children get the new index of the record they matched; surviving children get their
    // own new index.
    keys = arrChildren.Keys;
    for (int i = 0; i < childCount; i++)
    {
      int childIndex = keys[i];
      xf = arrChildren[childIndex];
      dicNewIndexes[childIndex] = xf.GetFormatIndex();
    }

    // Parent indexes are rewritten through the new map, and parent value 4095 is left as it is.
    for (int i = 0; i < count; i++)
    {
      xf = this[i];
      if (xf == null)
        continue;

      int parentIndex = xf.GetXfIndex();
      if (parentIndex == 4095 || !dicNewIndexes.ContainsKey(i))
        continue;

      xf.SetXfIndex(dicNewIndexes[parentIndex]);
    }

    // Null slots are removed, and i steps back so the element shifted into the slot is checked.
    for (int i = 0; i < count; i++)
    {
      if (this[i] != null)
        continue;

      InnerList.RemoveAt(i);
      count--;
      i--;
    }
    return dicNewIndexes;
  }

  #endregion

  #region ICloneable Members
  /// <summary>
  /// return XLRecords collection Clon from this collection
  /// </summary>
  public override Object Clone(Object parent)
  {
    if (parent == null)
      throw new ArgumentNullException("parent");

    // After the base clone, each cloned record's format index is set to its position in the cloned
    // list.
    StyleCollection col = (StyleCollection)base.Clone(parent);

    List<ExtendedFormat> arrXF = col.InnerList;
    for (int i = 0, len = arrXF.Count; i < len; i++)
    {
      ExtendedFormat xf = arrXF[i];
      if (!uniqueItems.ContainsKey(xf))
        uniqueItems.Add(xf, xf);
      xf.SetFormatIndex(i);
    }

    return col;
  }
  #endregion

  #region Public methods

  /// <summary>
  /// Update XF indexes after removing xf records.
  /// </summary>
  public void RefreshXfIndexes(int index)
  {
    if (Count <= 0)
      return;

    XlsWorkbook book = this[0].GetWorkbook();
    int maxXFCount = book.MaxXFCount;
    List<ExtendedFormat> arrXF = InnerList;

    int count = arrXF.Count;
    // Removes count - index records, starting at position index - 1.
    if (count >= index)
      arrXF.RemoveRange(index - 1, count - index);

    ExtendedFormat xf;
    // Records whose parent index equals MaxXFCount are pointed at index; the workbook then updates
    // its own references.
    for (int i = 0, len = Count; i < len; i++)
    {
      xf = arrXF[i];
      if (xf.GetXfIndex() != maxXFCount)
        continue;
      xf.SetXfIndex(index);
    }

    book.UpdateXFIndexes(index);
  }

  /// <summary>
  /// Updates XFRecord with specified index in collection.
  /// </summary>
  internal void ReplaceAt(int index, ExtendedFormat value)
  {
    // Only the upper bound is checked here; a negative index fails in the indexer. Add throws if
    // an equal record is already stored under another slot.
    if (index >= Count)
      throw new ArgumentOutOfRangeException("index");
    if (value == null)
      throw new ArgumentNullException("value");

    ExtendedFormat xf = this[index];
    uniqueItems.Remove(xf);
    InnerList[index] = value;
    uniqueItems.Add(value, value);
  }

  private Dictionary<int, int> UpdateXFIndexes(IList<ExtendedFormat> arrRecords,
    Dictionary<int, int> dicFormatIndexes,
    Dictionary<int, int> dicNumberFormatIndexes)
  {
    if (arrRecords == null)
      throw new ArgumentNullException("arrRecords");
    if (dicFormatIndexes == null)
      throw new ArgumentNullException("dicFormatIndexes");
    if (dicNumberFormatIndexes == null)
      throw new ArgumentNullException("dicNumberFormatIndexes");

    int xfCount = arrRecords.Count;

    Dictionary<int, int> dicUpdatedXFIndexes = new Dictionary<int, int>(xfCount);

    ExtendedFormat record;
    int newIndex;
    for (int i = 0; i < xfCount; i++)
    {
      record = arrRecords[i];
      newIndex = record.GetFormatIndex();

      // Records whose old index is already mapped are skipped, for example when they were handled
      // earlier as the parent of another record.
      if (dicUpdatedXFIndexes.ContainsKey(newIndex))
        continue;

      UpdateXFIndexesIndividual(
        record, dicUpdatedXFIndexes, dicFormatIndexes, dicNumberFormatIndexes);
    }
    return dicUpdatedXFIndexes;
  }

  #endregion

  #region Private methods

  /// <param name="xfRecord"></param>
  /// <param name="dicUpdatedXFIndexes"></param>
  /// <param name="dicFormatIndexes"></param>
  /// <param name="dicNumberFormatIndexes"></param>
  private void UpdateXFIndexesIndividual(ExtendedFormat xfRecord,
    Dictionary<int, int> dicUpdatedXFIndexes,
    Dictionary<int, int> dicFormatIndexes,
    Dictionary<int, int> dicNumberFormatIndexes)
  {
    if (xfRecord == null)
      throw new ArgumentNullException("xfRecord");
    if (dicUpdatedXFIndexes == null)
      throw new ArgumentNullException("dicUpdatedXFIndexes");

    StyleCollection parentFormats = xfRecord.GetInnerExtFormats();
    int parentIndex = xfRecord.GetXfIndex();

    // The parent is processed first, taken from the record's own source collection, so that its
    // new index is known when the child is rewritten.
    if (xfRecord.IsStyleLinked())
    {
      if (!dicUpdatedXFIndexes.ContainsKey(parentIndex))
        UpdateXFIndexesIndividual(parentFormats[parentIndex],
          dicUpdatedXFIndexes, dicFormatIndexes, dicNumberFormatIndexes);

      parentIndex = dicUpdatedXFIndexes[parentIndex];
    }

    int index = xfRecord.GetFormatIndex();
    ExtendedFormat xf = (ExtendedFormat)xfRecord.Clone(this);

    //do update format and font
    int oldIndex = xfRecord.GetRecord().GetNumberFormatIndex();
    int fontIndex = xfRecord.GetRecord().GetFontIndex();

    if (xfRecord.IsStyleLinked())
      xf.SetXfIndex(parentIndex);

    // Every font index must be present in the font map; a number format is remapped only when its
    // old index appears in its map.
    xf.GetRecord().SetFontIndex((ushort)dicFormatIndexes[fontIndex]);

    if (dicNumberFormatIndexes != null && dicNumberFormatIndexes.ContainsKey(oldIndex))
    {
      oldIndex = dicNumberFormatIndexes[oldIndex];
      xf.GetRecord().SetNumberFormatIndex((ushort)oldIndex);
    }

    xf = InternItem(xf);
    // The map key is the record's old format index, and the value is the index of the interned
    // result.
    dicUpdatedXFIndexes.Add(index, xf.GetFormatIndex());
  }

  private Dictionary<int, int> UpdateFonts(IList<ExtendedFormat> arrRecords)
  {
    if (arrRecords == null)
      throw new ArgumentNullException("arrRecords");

    // Used as a set of distinct font indexes; the -1 values are never read.
    Dictionary<int, object> dicFontIndexes = new Dictionary<int, object>();
    for (int i = 0, len = arrRecords.Count; i < len; i++)
    {
      dicFontIndexes[arrRecords[i].GetFontIndex()] = -1;
    }

    XlsWorkbook dataHolder = arrRecords[0].GetWorkbook();
    XlsWorkbook wb = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
    XlsFontsCollection destinationFonts = wb.InnerFonts;
    return destinationFonts.AddRange(dicFontIndexes.Keys, dataHolder.InnerFonts);
  }

  /// <summary>
  /// Clearing the list also empties the dictionary, so it never maps to records that were removed.
  /// </summary>
  protected override void OnClearComplete()
  {
    uniqueItems.Clear();
  }

  private Dictionary<int, int> UpdateNumberFormats(IList<ExtendedFormat> arrRecords)
  {
    if (arrRecords == null)
      throw new ArgumentNullException("arrRecords");

    int xfCount = arrRecords.Count;
    Dictionary<int, int> dicNumberFormatIndexes = new Dictionary<int, int>();
    // An empty input yields an empty map, without looking up any workbook.
    if (xfCount == 0)
      return dicNumberFormatIndexes;

    for (int i = 0, len = arrRecords.Count; i < len; i++)
    {
      // As in UpdateFonts, only the distinct keys matter; the destination merge returns the
      // old-to-new number format map.
      dicNumberFormatIndexes[arrRecords[i].GetNumberFormatIndex()] = -1;
    }

    XlsWorkbook dataHolder = arrRecords[0].GetWorkbook();
    XlsWorkbook wb = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
    NumberFormatCollection destinationFormats = wb.InnerFormats;
    return destinationFormats.Merge(dicNumberFormatIndexes, dataHolder.InnerFormats);
  }

  #endregion
}
