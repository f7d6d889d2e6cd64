internal partial class StyleCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<ExtendedFormat>, MellaRio.Core.ICloneParent {
    internal StyleCollection(ApplicationHost application, object parent) : base(application, parent) {
        // The lookup maps each stored format to itself, so a new format that compares equal to a
        // stored one can be swapped for the stored instance. RegisterItem, CompactIndexes and
        // ReplaceAt keep it in step with the list, and OnClearComplete empties it.
        formatLookup = new System.Collections.Generic.Dictionary<ExtendedFormat, ExtendedFormat>();
    }
    public ExtendedFormat this[int index] {
        get {
            if (index < 0 || index >= Count) {
                // Only indexes from 0 to Count - 1 are accepted; the bounds are checked here
                // before the list is read.
                throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }
            return InnerList[index];
        }
    }
    internal MellaRio.Core.Spreadsheet.XlsWorkbook GetWorkbook() {
        // The collection must hold at least one format, since the workbook is read from the entry
        // at position 0; on an empty collection the indexer throws ArgumentOutOfRangeException.
        return this[0].Workbook;
    }
    public ExtendedFormat RegisterItem(ExtendedFormat format) {
        ExtendedFormat original;
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook;
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // If an equal format is already stored, the stored instance is normally returned and
        // nothing is added.
        if (formatLookup.ContainsKey(format)) {
            original = format;
            format = formatLookup[format];
            // The stored match is reused unless the workbook is in the 97-2003 format and the
            // match sits at positions 1 to 14. In that case the incoming format is appended as a
            // separate entry and is not added to the lookup again.
            if (GetWorkbook().Version != MellaRio.ExcelVersion.Version97to2003 || format.FillIndex == 0 || format.FillIndex >= 15) {
                return format;
            }
            format = original;
        } else {
            // Once the collection has entries, their workbook decides the limit; the first format
            // added supplies its own.
            if (Count > 0) {
                workbook = GetWorkbook();
            } else {
                workbook = format.Workbook;
            }
            // The limit is checked only for formats that are not already in the lookup, so reusing
            // a stored format never throws here.
            if (Count >= workbook.MaxXFCount) {
                throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            formatLookup.Add(format, format);
        }
        // FillIndex records the entry's position in the list. IndexOfMapped, MergeWithMaps and the
        // maps built by the merge methods rely on it. For example, adding to a list of 21 entries
        // gives FillIndex 20.
        format.FillIndex = (ushort)List.Count;
        base.Add(format);
        return format;
    }
    /// <summary>
    /// Unlike RegisterItem, this always appends, even when an equal format is stored, and it does
    /// not check the workbook's limit.
    /// </summary>
    public ExtendedFormat AddItem(ExtendedFormat format) {
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (!formatLookup.ContainsKey(format)) {
            formatLookup.Add(format, format);
        }
        format.FillIndex = (ushort)List.Count;
        base.Add(format);
        return format;
    }
    /// <summary>
    /// Returns the position of a format in this collection. If the format is not already held here,
    /// a clone is added with its parent index rewritten through indexMap.
    /// </summary>
    public int IndexOfMapped(ExtendedFormat format, System.Collections.Generic.Dictionary<int, int> indexMap) {
        int index, parentIndex;
        ExtendedFormat clone;
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        if (indexMap == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        index = format.FillIndex;
        // Fast path: the format already sits at its recorded position in this collection, so no
        // copy is needed.
        if (Count > index && this[index] == format) {
            return index;
        }
        clone = format.CloneWithParent(this);
        parentIndex = clone.XfIndex;
        // A parent index missing from the map is kept unchanged. For example, with map {5 -> 2}, a
        // parent of 5 becomes 2 and a parent of 7 stays 7.
        if (indexMap.ContainsKey(parentIndex)) {
            parentIndex = indexMap[parentIndex];
        }
        clone.XfIndex = parentIndex;
        // RegisterItem may return an existing equal entry, so the returned position can differ
        // from where a fresh copy would land.
        clone = RegisterItem(clone);
        return clone.FillIndex;
    }
    /// <summary>
    /// This variant merges the source workbook's whole font and number-format tables, unlike
    /// MergeItems, which merges only the entries the given formats use.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> MergeStyles(System.Collections.Generic.IList<ExtendedFormat> formats, out System.Collections.Generic.Dictionary<int, int> fontMap) {
        MellaRio.Core.Spreadsheet.XlsWorkbook sourceWorkbook, targetWorkbook;
        ExtendedFormat first;
        System.Collections.Generic.Dictionary<int, int> formatMap;
        if (formats == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // fontMap is set before the early returns, so callers get null for it whenever the result
        // is null.
        fontMap = null;
        // Merging a collection into itself, or merging an empty list, is a no-op signalled by a
        // null result.
        if (object.ReferenceEquals(formats, this)) {
            return null;
        }
        if (formats.Count == 0) {
            return null;
        }
        first = formats[0];
        sourceWorkbook = first.Workbook;
        targetWorkbook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
        if (targetWorkbook == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        fontMap = targetWorkbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
        formatMap = targetWorkbook.InnerFormats.Merge(sourceWorkbook.InnerFormats);
        return MergeWithMaps(formats, fontMap, formatMap);
    }
    public System.Collections.Generic.Dictionary<int, int> MergeItems(System.Collections.Generic.IList<ExtendedFormat> formats) {
        System.Collections.Generic.Dictionary<int, int> fontMap;
        System.Collections.Generic.Dictionary<int, int> formatMap;
        if (formats == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        fontMap = MergeFonts(formats);
        formatMap = MergeNumberFormats(formats);
        return MergeWithMaps(formats, fontMap, formatMap);
    }
    /// <summary>
    /// Gathers the format at index and then its chain of parents by following XfIndex while
    /// HasCustomXf is set. For example, if 20 has custom parent 3 and 3 has none, result gets [f20,
    /// f3].
    /// </summary>
    public void CollectItems(System.Collections.Generic.Dictionary<int, object> visited, System.Collections.Generic.IList<ExtendedFormat> result, int index) {
        ExtendedFormat format;
        if (visited == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        if (result == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        // The visited set stops the recursion when a chain loops back to a position already seen,
        // and also skips positions collected by earlier calls that share the same set.
        if (visited.ContainsKey(index)) {
            return;
        }
        visited.Add(index, null);
        format = this[index];
        result.Add(format);
        if (!format.HasCustomXf) {
            return;
        }
        CollectItems(visited, result, format.XfIndex);
    }
    /// <summary>
    /// Returns a new copy of the main format whose right and bottom edges (color and line style)
    /// come from the format at borderIndex. Neither stored format is changed.
    /// </summary>
    public ExtendedFormat MergeBorders(int mainIndex, int borderIndex) {
        ExtendedFormat borderSource, result;
        MellaRio.Core.IBorder right, bottom;
        if (mainIndex < 0 || mainIndex >= Count) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (borderIndex < 0 || borderIndex >= Count) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (mainIndex == borderIndex) {
            return (ExtendedFormat)this[mainIndex].CloneObject();
        }
        ExtendedFormat main = this[mainIndex];
        borderSource = this[borderIndex];
        result = (ExtendedFormat)main.CloneObject();
        // When the border source does not carry its own border settings, the edges are read from
        // its parent at XfIndex.
        if (borderSource.IncludeBorder) {
            right = borderSource.Borders[MellaRio.BordersLineType.EdgeRight];
            bottom = borderSource.Borders[MellaRio.BordersLineType.EdgeBottom];
        } else {
            ExtendedFormat parent = this[borderSource.XfIndex];
            right = parent.Borders[MellaRio.BordersLineType.EdgeRight];
            bottom = parent.Borders[MellaRio.BordersLineType.EdgeBottom];
        }
        MellaRio.Core.IBorder resultRight = result.Borders[MellaRio.BordersLineType.EdgeRight];
        resultRight.OColor.CopyFrom(right.OColor, true);
        resultRight.LineStyle = right.LineStyle;
        MellaRio.Core.IBorder resultBottom = result.Borders[MellaRio.BordersLineType.EdgeBottom];
        resultBottom.OColor.CopyFrom(bottom.OColor, true);
        resultBottom.LineStyle = bottom.LineStyle;
        return result;
    }
    /// <summary>
    /// Removes the format at index, reattaches its children to parent 0, folds children that become
    /// duplicates into existing entries, and closes the gaps. Returns a map from old to new
    /// positions.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> CompactIndexes(int index) {
        int count, removed, i, parentIndex, newIndex, key, pendingCount;
        System.Collections.Generic.Dictionary<int, int> indexMap;
        System.Collections.Generic.SortedList<int, ExtendedFormat> pending;
        System.Collections.Generic.IList<int> keys;
        ExtendedFormat format;
        ExtendedFormat existing;
        count = Count;
        if (index < 0 || index > count) {
            return null;
        }
        pending = new System.Collections.Generic.SortedList<int, ExtendedFormat>();
        format = this[index];
        formatLookup.Remove(format);
        indexMap = new System.Collections.Generic.Dictionary<int, int>();
        // The slot is nulled rather than removed so positions stay stable until the final pass.
        // The removed index maps to 0.
        InnerList[index] = null;
        indexMap[index] = 0;
        for (i = 0; i < count; i++) {
            format = this[i];
            if (format == null || format.XfIndex != index) {
                continue;
            }
            // Each child is taken out of the lookup before its parent changes and is queued by
            // position, so it can be compared again under its new values.
            formatLookup.Remove(format);
            format.XfIndex = 0;
            format.RefreshRecord();
            pending.Add(i, null);
        }
        pendingCount = pending.Count;
        keys = pending.Keys;
        // The keys are sorted, so children are handled in ascending position. If a child now
        // equals a stored format, its slot is nulled and it is redirected to that stored instance.
        for (i = 0; i < pendingCount; i++) {
            key = keys[i];
            format = this[key];
            if (format == null) {
                continue;
            }
            if (formatLookup.TryGetValue(format, out existing)) {
                pending[key] = existing;
                InnerList[key] = null;
            } else {
                formatLookup.Add(format, format);
                pending[key] = format;
            }
        }
        count = Count;
        removed = 0;
        // New positions shift down by the number of nulled slots before them. For example, with 6
        // entries, where 2 is removed and child 4 duplicates 1, positions 0, 1, 3 and 5 become 0,
        // 1, 2 and 3.
        for (i = 0; i < count; i++) {
            format = this[i];
            if (format == null) {
                removed++;
                continue;
            }
            newIndex = i - removed;
            // Nulled slots are skipped, so no key is added twice here. The removed index already
            // has its entry, and redirected children are filled in below.
            indexMap.Add(i, newIndex);
            format.FillIndex = (ushort)newIndex;
        }
        keys = pending.Keys;
        // Each queued child maps to the final position of the instance it resolved to. In the
        // example above, 4 maps to 1.
        for (i = 0; i < pendingCount; i++) {
            key = keys[i];
            format = pending[key];
            indexMap[key] = format.FillIndex;
        }
        for (i = 0; i < count; i++) {
            format = this[i];
            if (format == null) {
                continue;
            }
            parentIndex = format.XfIndex;
            // Parent values of 4095 are left as they are. Only entries whose own position is in
            // the map have their parent rewritten.
            if (parentIndex == 4095 || !indexMap.ContainsKey(i)) {
                continue;
            }
            format.XfIndex = (ushort)indexMap[parentIndex];
        }
        // Nulled slots are removed only now, after every index has been computed. The counter
        // steps back so the entry that shifts into the slot is checked too.
        for (i = 0; i < count; i++) {
            if (this[i] == null) {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }
        return indexMap;
    }
    public override object Clone(object parent) {
        if (parent == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        StyleCollection result = (StyleCollection)base.Clone(parent);
        System.Collections.Generic.List<ExtendedFormat> items = result.InnerList;
        int i = 0, count = items.Count;
        while (i < count) {
            ExtendedFormat format = items[i];
            // Each item of the copy is entered in the lookup if missing, and its FillIndex is
            // reset to its position in the copied list.
            if (!formatLookup.ContainsKey(format)) {
                formatLookup.Add(format, format);
            }
            format.FillIndex = i;
            i++;
        }
        return result;
    }
    public void TruncateFrom(int maxCount) {
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = default;
        int maxXfCount = default;
        System.Collections.Generic.List<ExtendedFormat> items = default;
        int itemCount = default, i = default, count = default;
        ExtendedFormat format = default;
        if (Count > 0) {
            workbook = this[0].Workbook;
            maxXfCount = workbook.MaxXFCount;
            items = InnerList;
            itemCount = items.Count;
            // The list is shortened only when it already holds at least maxCount entries.
            if (itemCount >= maxCount) {
                items.RemoveRange(maxCount - 1, itemCount - maxCount);
            }
            for (i = 0, count = Count; i < count; i++) {
                format = items[i];
                // Formats whose parent equals the workbook's XF limit are pointed at maxCount, and
                // the workbook then updates its own XF indexes to match.
                if (format.XfIndex == maxXfCount) {
                    format.XfIndex = maxCount;
                }
            }
            workbook.UpdateXFIndexes(maxCount);
        }
    }
    internal void ReplaceAt(int index, ExtendedFormat format) {
        ExtendedFormat old;
        if (index >= Count) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        old = this[index];
        // The old entry leaves the lookup before the new one is added. Dictionary.Add throws if an
        // equal format is already stored. FillIndex of the new format is not set here.
        formatLookup.Remove(old);
        InnerList[index] = format;
        formatLookup.Add(format, format);
    }
    private System.Collections.Generic.Dictionary<int, int> MergeWithMaps(System.Collections.Generic.IList<ExtendedFormat> formats, System.Collections.Generic.Dictionary<int, int> fontMap, System.Collections.Generic.Dictionary<int, int> formatMap) {
        int count;
        System.Collections.Generic.Dictionary<int, int> indexMap;
        int i;
        ExtendedFormat format;
        int index;
        if (formats == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        if (fontMap == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        if (formatMap == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        // Returns a map from each source position to its position in this collection.
        count = formats.Count;
        indexMap = new System.Collections.Generic.Dictionary<int, int>(count);
        for (i = 0; i < count; i++) {
            format = formats[i];
            index = format.FillIndex;
            // A position already in the map is skipped. This covers repeats in the list and
            // parents that MergeItem already brought over through recursion.
            if (indexMap.ContainsKey(index)) {
                continue;
            }
            MergeItem(format, indexMap, fontMap, formatMap);
        }
        return indexMap;
    }
    private void MergeItem(ExtendedFormat format, System.Collections.Generic.Dictionary<int, int> indexMap, System.Collections.Generic.Dictionary<int, int> fontMap, System.Collections.Generic.Dictionary<int, int> formatMap) {
        StyleCollection sourceCollection;
        int parentIndex, oldIndex;
        ExtendedFormat clone;
        int numberFormatIndex, fontIndex;
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        if (indexMap == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        sourceCollection = format.ExtFormats;
        parentIndex = format.XfIndex;
        // The parent is merged first, recursively, so its new position is known before the child's
        // clone is registered.
        if (format.HasCustomXf) {
            if (!indexMap.ContainsKey(parentIndex)) {
                MergeItem(sourceCollection[parentIndex], indexMap, fontMap, formatMap);
            }
            parentIndex = indexMap[parentIndex];
        }
        oldIndex = format.FillIndex;
        clone = format.CloneWithParent(this);
        numberFormatIndex = format.Record.FormatIndex;
        fontIndex = format.Record.FontIndex;
        if (format.HasCustomXf) {
            clone.XfIndex = parentIndex;
        }
        // Every font index must be in fontMap, because a missing key throws KeyNotFoundException.
        // A number-format index absent from formatMap is kept unchanged.
        clone.Record.FontIndex = (ushort)fontMap[fontIndex];
        if (formatMap != null && formatMap.ContainsKey(numberFormatIndex)) {
            numberFormatIndex = formatMap[numberFormatIndex];
            clone.Record.FormatIndex = (ushort)numberFormatIndex;
        }
        clone = RegisterItem(clone);
        // The map records the old position against the position actually used, which may be an
        // existing equal entry.
        indexMap.Add(oldIndex, clone.FillIndex);
    }
    private System.Collections.Generic.Dictionary<int, int> MergeFonts(System.Collections.Generic.IList<ExtendedFormat> formats) {
        System.Collections.Generic.Dictionary<int, object> fontIndexes;
        int i, count;
        ExtendedFormat format, first;
        MellaRio.Core.Spreadsheet.XlsWorkbook sourceWorkbook, targetWorkbook;
        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts;
        if (formats == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        // Dictionary keys collect each distinct font index once. The -1 values are never read.
        fontIndexes = new System.Collections.Generic.Dictionary<int, object>();
        i = 0;
        count = formats.Count;
        // An empty list yields an empty map without looking up any workbook.
        if (count == 0) {
            return new System.Collections.Generic.Dictionary<int, int>();
        }
        while (i < count) {
            format = formats[i];
            fontIndexes[format.FontIndex] = -1;
            i++;
        }
        first = formats[0];
        sourceWorkbook = first.Workbook;
        targetWorkbook = (MellaRio.Core.Spreadsheet.XlsWorkbook)FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook));
        fonts = targetWorkbook.InnerFonts;
        return fonts.AddRange((System.Collections.Generic.ICollection<int>)fontIndexes.Keys, sourceWorkbook.InnerFonts);
    }
    protected override void OnClearComplete() {
        // Clearing the list also empties the lookup, so later registrations do not match formats
        // that are gone.
        formatLookup.Clear();
    }
    private System.Collections.Generic.Dictionary<int, int> MergeNumberFormats(System.Collections.Generic.IList<ExtendedFormat> formats) {
        int count;
        System.Collections.Generic.Dictionary<int, int> formatIndexes;
        int i, total;
        ExtendedFormat format, first;
        MellaRio.Core.Spreadsheet.XlsWorkbook sourceWorkbook, targetWorkbook;
        FormatTable formatTable;
        if (formats == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        count = formats.Count;
        formatIndexes = new System.Collections.Generic.Dictionary<int, int>();
        if (count == 0) {
            return formatIndexes;
        }
        // As with fonts, each distinct number-format index is collected once as a key before the
        // target table merges those entries from the source workbook.
        for (i = 0, total = formats.Count; i < total; i++) {
            format = formats[i];
            formatIndexes[format.NumberFormatIndex] = -1;
        }
        first = formats[0];
        sourceWorkbook = first.Workbook;
        targetWorkbook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
        formatTable = targetWorkbook.InnerFormats;
        return formatTable.Merge((System.Collections.IDictionary)formatIndexes, sourceWorkbook.InnerFormats);
    }
}
