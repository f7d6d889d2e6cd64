/*
 * Keeps a workbook's cell formats (XF entries) in a list, where each item's extended format index
 * equals its position, alongside the uniqueItems dictionary that maps a format to the stored
 * instance equal to it. AddUnique uses that dictionary to avoid duplicates, so callers should add
 * through it (or Append) so the list and dictionary stay in step. Merging from another collection
 * works in stages: it first merges fonts and number formats to get old-to-new index maps, then
 * clones each source format, points it at the mapped parent, font and number format, and
 * deduplicates it, returning a map from source indices to indices here. RemoveAndRemap deletes one
 * entry, reparents its children to index 0, collapses duplicates, compacts the list and returns
 * the index map callers need to fix references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellFormatCollection : CollectionExtended<CellFormat>, ICloneParent {
    internal CellFormatCollection(ApplicationHost application, object parent) : base(application, parent) {
        // Each format is stored as both key and value, so a lookup with any equal probe returns
        // the instance already in the list.
        uniqueItems = new Dictionary<CellFormat, CellFormat>();
    }
    public CellFormat this[int index] {
        get {
            if (index < 0 || index >= Count) {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
            }
            // The range check above lets RemoveAndRemap read null slots without error while it is
            // compacting.
            return InnerList[index];
        }
    }
    internal XlsWorkbook GetWorkbook() {
        // Uses the first item, so this throws ArgumentOutOfRangeException through the indexer when
        // the collection is empty.
        return this[0].o();
    }
    /// <summary>
    /// Returns the stored equal format instead of adding. The exception is a Version97to2003
    /// workbook whose match has an index from 1 to 14: there the passed format is appended anyway,
    /// while the dictionary keeps the earlier one. For example, a match at 5 appends a second copy,
    /// and a match at 0 or 20 returns the stored one.
    /// </summary>
    public CellFormat AddUnique(CellFormat format) {
        if (format == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        bool addNew = true;
        if (uniqueItems.ContainsKey(format)) {
            CellFormat original = format;
            format = uniqueItems[format];
            if (GetWorkbook().Version != ExcelVersion.Version97to2003
                || format.GetExtendedFormatIndexValue() == 0
                || format.GetExtendedFormatIndexValue() >= 15) {
                addNew = false;
            } else {
                format = original;
            }
        } else {
            // When the collection is empty, GetWorkbook would throw, so the workbook is taken from
            // the incoming format.
            XlsWorkbook workbook = Count > 0 ? GetWorkbook() : format.o();
            if (Count >= workbook.MaxXFCount) {
                throw new ApplicationException(RecordTableEnumerator.b("", 14));
            }
            uniqueItems.Add(format, format);
        }
        if (!addNew) {
            return format;
        }
        // The index is set to the current count before adding, so it equals the position the item
        // lands in.
        format.SetExtendedFormatIndexValue((ushort)List.Count);
        base.Add(format);
        return format;
    }
    /// <summary>
    /// Always appends, even when an equal format is already stored. Only the first equal instance
    /// stays registered as the canonical one.
    /// </summary>
    public CellFormat Append(CellFormat format) {
        if (format == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (!uniqueItems.ContainsKey(format)) {
            uniqueItems.Add(format, format);
        }
        format.SetExtendedFormatIndexValue((ushort)List.Count);
        base.Add(format);
        return format;
    }
    public int FindMappedIndex(CellFormat format, Dictionary<int, int> xfMap) {
        if (format == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (xfMap == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        int index = format.GetExtendedFormatIndexValue();
        int count = Count;
        // If the format already sits in this collection at its own index, it belongs here and
        // needs no copying.
        if (count > index && ReferenceEquals(this[index], format)) {
            return index;
        }
        CellFormat clone = format.CloneWithParent(this);
        // The clone's parent index is translated through xfMap, and an unmapped value is kept. For
        // example, with parent 7 and a map entry 7→2 the clone gets parent 2, and AddUnique then
        // decides its final index.
        int xfIndex = clone.GetXfIndex();
        if (xfMap.ContainsKey(xfIndex)) {
            xfIndex = xfMap[xfIndex];
        }
        clone.SetXfIndex(xfIndex);
        clone = AddUnique(clone);
        return clone.GetExtendedFormatIndexValue();
    }
    public Dictionary<int, int> MergeFromWorkbook(IList<CellFormat> source, out Dictionary<int, int> fontMap) {
        if (source == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        // fontMap stays null on both early returns: when merging a collection into itself and when
        // the source is empty.
        fontMap = null;
        if (ReferenceEquals(source, this)) {
            return null;
        }
        int count = source.Count;
        if (count == 0) {
            return null;
        }
        CellFormat first = source[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        // Every font and number format of the source workbook is merged, and the resulting index
        // maps are passed on for rewriting each cloned format.
        fontMap = workbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
        Dictionary<int, int> formatMap = workbook.InnerFormats.a(sourceWorkbook.InnerFormats);
        return MergeFormats(source, fontMap, formatMap);
    }
    public Dictionary<int, int> MergeItems(IList<CellFormat> source) {
        if (source == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        // Unlike MergeFromWorkbook, this merges only the fonts and number formats that the given
        // formats reference.
        Dictionary<int, int> fontMap = MergeFonts(source);
        Dictionary<int, int> formatMap = MergeNumberFormats(source);
        return MergeFormats(source, fontMap, formatMap);
    }
    public void CollectDependencies(Dictionary<int, object> visited, IList<CellFormat> result, int index) {
        if (visited == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (result == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        // The visited set ends recursion on parent cycles and skips entries already collected.
        // Each child is added before its parent.
        if (visited.ContainsKey(index)) {
            return;
        }
        visited.Add(index, null);
        CellFormat format = this[index];
        result.Add(format);
        if (format.HasOwnFormat()) {
            CollectDependencies(visited, result, format.GetXfIndex());
        }
    }
    public CellFormat MergeBorders(int firstIndex, int secondIndex) {
        if (firstIndex < 0 || firstIndex >= Count) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));
        }
        if (secondIndex < 0 || secondIndex >= Count) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));
        }
        // Equal indices give a plain copy, since there is no second format to take borders from.
        if (firstIndex == secondIndex) {
            return (CellFormat)this[firstIndex].CloneAsObject();
        }
        CellFormat first = this[firstIndex];
        CellFormat second = this[secondIndex];
        CellFormat result = (CellFormat)first.CloneAsObject();
        IBorder rightBorder;
        IBorder bottomBorder;
        // When second.z() is false, the right and bottom edges are read from the format at
        // second's parent index instead.
        if (second.z()) {
            rightBorder = second.aq()[BordersLineType.EdgeRight];
            bottomBorder = second.aq()[BordersLineType.EdgeBottom];
        } else {
            CellFormat parent = this[second.GetXfIndex()];
            rightBorder = parent.aq()[BordersLineType.EdgeRight];
            bottomBorder = parent.aq()[BordersLineType.EdgeBottom];
        }
        IBorder border = result.aq()[BordersLineType.EdgeRight];
        // Only the right and bottom edges of the copy of first change, taking colour and line
        // style. All its other settings stay as in first.
        border.OColor.a(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;
        border = result.aq()[BordersLineType.EdgeBottom];
        border.OColor.a(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;
        return result;
    }
    public Dictionary<int, int> RemoveAndRemap(int index) {
        int count = Count;
        if (index < 0 || index >= count) {
            // Out-of-range input returns null, not an empty map, so callers must check for null.
            return null;
        }
        SortedList<int, CellFormat> replaced = new SortedList<int, CellFormat>();
        CellFormat format = this[index];
        uniqueItems.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // The slot is set to null rather than removed, so every position stays valid until the
        // final compaction loop.
        InnerList[index] = null;
        indexMap[index] = 0;
        for (int i = 0; i < count; i++) {
            format = this[i];
            if (format == null || format.GetXfIndex() != index) {
                continue;
            }
            // Each child of the removed entry leaves the dictionary before its parent changes to
            // 0. The next loop then either re-registers it under its new contents or collapses it
            // into an existing equal entry.
            uniqueItems.Remove(format);
            format.SetXfIndex(0);
            format.SyncRecord();
            replaced.Add(i, null);
        }
        int replacedCount = replaced.Count;
        IList<int> keys = replaced.Keys;
        for (int i = 0; i < replacedCount; i++) {
            int position = keys[i];
            format = this[position];
            if (format == null) {
                continue;
            }
            CellFormat existing;
            if (uniqueItems.TryGetValue(format, out existing)) {
                replaced[position] = existing;
                // A child that now equals an existing format is dropped, and its position is later
                // mapped to that format's new index.
                InnerList[position] = null;
            } else {
                uniqueItems.Add(format, format);
                replaced[position] = format;
            }
        }
        count = Count;
        int removed = 0;
        for (int i = 0; i < count; i++) {
            format = this[i];
            if (format == null) {
                removed++;
                continue;
            }
            // The new index is the old position minus the null slots before it. For example,
            // removing index 2 of five items moves item 4 to 3.
            int newIndex = i - removed;
            indexMap.Add(i, newIndex);
            format.SetExtendedFormatIndexValue((ushort)newIndex);
        }
        keys = replaced.Keys;
        for (int i = 0; i < replacedCount; i++) {
            int position = keys[i];
            format = replaced[position];
            // Collapsed positions get their canonical format's new index, which overwrites
            // nothing, since the compaction loop skipped their null slots.
            indexMap[position] = format.GetExtendedFormatIndexValue();
        }
        for (int i = 0; i < count; i++) {
            format = this[i];
            if (format == null) {
                continue;
            }
            int parentIndex = format.GetXfIndex();
            // A parent value of 4095 is left unchanged.
            if (parentIndex == 4095 || !indexMap.ContainsKey(i)) {
                continue;
            }
            format.SetXfIndex((ushort)indexMap[parentIndex]);
        }
        for (int i = 0; i < count; i++) {
            if (this[i] == null) {
                // Stepping i back after RemoveAt re-reads the item that shifted into this slot.
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }
        return indexMap;
    }
    public override object Clone(object parent) {
        if (parent == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        // After the base clone, each item is renumbered to its position and added to the
        // unique-item dictionary when no equal entry is there.
        CellFormatCollection result = (CellFormatCollection)base.Clone(parent);
        List<CellFormat> items = result.InnerList;
        int count = items.Count;
        for (int i = 0; i < count; i++) {
            CellFormat item = items[i];
            if (!uniqueItems.ContainsKey(item)) {
                uniqueItems.Add(item, item);
            }
            item.SetExtendedFormatIndexValue(i);
        }
        return result;
    }
    public void RemoveFromIndex(int index) {
        // An empty collection returns at once, since the workbook is read from item 0.
        if (Count <= 0) {
            return;
        }
        XlsWorkbook workbook = this[0].o();
        int maxCount = workbook.MaxXFCount;
        List<CellFormat> items = InnerList;
        int itemCount = items.Count;
        if (itemCount >= index) {
            items.RemoveRange(index - 1, itemCount - index);
        }
        int count = Count;
        for (int i = 0; i < count; i++) {
            CellFormat format = items[i];
            // Any remaining item whose parent equals the workbook's MaxXFCount is pointed at
            // index, and the workbook is then asked to update its XF indexes from index.
            if (format.GetXfIndex() == maxCount) {
                format.SetXfIndex(index);
            }
        }
        workbook.UpdateXFIndexes(index);
    }
    /// <summary>
    /// Swaps the item in both the list and the dictionary but does not set the new item's index.
    /// Dictionary.Add throws if an equal format is already registered elsewhere.
    /// </summary>
    internal void ReplaceAt(int index, CellFormat format) {
        if (index >= Count) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
        }
        if (format == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        CellFormat old = this[index];
        uniqueItems.Remove(old);
        InnerList[index] = format;
        uniqueItems.Add(format, format);
    }
    private Dictionary<int, int> MergeFormats(IList<CellFormat> source, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap) {
        if (source == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (fontMap == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (formatMap == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        int count = source.Count;
        // The map is keyed by source extended format index. Entries already present were merged
        // earlier as the parent of another format, so they are skipped.
        Dictionary<int, int> result = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++) {
            CellFormat format = source[i];
            int index = format.GetExtendedFormatIndexValue();
            if (!result.ContainsKey(index)) {
                MergeFormat(format, result, fontMap, formatMap);
            }
        }
        return result;
    }
    private void MergeFormat(CellFormat format, Dictionary<int, int> result, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap) {
        if (format == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (result == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        CellFormatCollection sourceFormats = format.GetInnerExtFormats();
        int parentIndex = format.GetXfIndex();
        // The parent is merged first, recursively, so its new index is known before the child's
        // clone is pointed at it.
        if (format.HasOwnFormat()) {
            if (!result.ContainsKey(parentIndex)) {
                MergeFormat(sourceFormats[parentIndex], result, fontMap, formatMap);
            }
            parentIndex = result[parentIndex];
        }
        int oldIndex = format.GetExtendedFormatIndexValue();
        CellFormat clone = format.CloneWithParent(this);
        int numberFormat = format.GetRecord().b();
        int fontIndex = format.GetRecord().ab();
        if (format.HasOwnFormat()) {
            clone.SetXfIndex(parentIndex);
        }
        // fontMap must hold the value read into fontIndex, or the indexer throws
        // KeyNotFoundException. numberFormat is only rewritten when formatMap has an entry for it.
        clone.GetRecord().i((ushort)fontMap[fontIndex]);
        if (formatMap != null && formatMap.ContainsKey(numberFormat)) {
            numberFormat = formatMap[numberFormat];
            clone.GetRecord().h((ushort)numberFormat);
        }
        // A clone equal to an existing format resolves to that format's index, so several source
        // entries can map to one target index.
        clone = AddUnique(clone);
        result.Add(oldIndex, clone.GetExtendedFormatIndexValue());
    }
    private Dictionary<int, int> MergeFonts(IList<CellFormat> source) {
        if (source == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        Dictionary<int, object> fonts = new Dictionary<int, object>();
        int count = source.Count;
        for (int i = 0; i < count; i++) {
            CellFormat format = source[i];
            // Only the dictionary's keys are used, giving the distinct font indices the source
            // formats reference. The -1 value is a placeholder.
            fonts[format.GetFontIndex()] = -1;
        }
        CellFormat first = source[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection workbookFonts = workbook.InnerFonts;
        return workbookFonts.AddRange((ICollection<int>)fonts.Keys, sourceWorkbook.InnerFonts);
    }
    protected override void OnClearComplete() {
        // Keeps uniqueItems empty whenever the list is cleared, so later AddUnique calls don't
        // return formats that are no longer stored.
        uniqueItems.Clear();
    }
    private Dictionary<int, int> MergeNumberFormats(IList<CellFormat> source) {
        if (source == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        int sourceCount = source.Count;
        Dictionary<int, int> formats = new Dictionary<int, int>();
        // Empty input returns an empty map, not null, unlike MergeFromWorkbook.
        if (sourceCount == 0) {
            return formats;
        }
        int count = source.Count;
        for (int i = 0; i < count; i++) {
            CellFormat format = source[i];
            // The keys collect each distinct value the source formats return from bm(). The map
            // then translates them to entries in this workbook.
            formats[format.bm()] = -1;
        }
        CellFormat first = source[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        jj workbookFormats = workbook.InnerFormats;
        return workbookFormats.a((IDictionary)formats, sourceWorkbook.InnerFormats);
    }
}
