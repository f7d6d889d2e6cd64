/*
 * Keeps a workbook's cell formats in an ordered list, where each format's position is its internal
 * index, alongside a lookup from a format to the stored entry equal to it so that duplicates can
 * be reused. New formats normally go through AddOrReuse, which reuses an equal entry, enforces the
 * workbook's MaxXFCount and counts uses in the owner workbook's FormatUsageCounts. Merging from
 * another workbook first builds font and number format index maps, then CopyStyles and CopyStyle
 * clone each style into this collection and return a map from old to new indexes. CompactStyles
 * removes one entry, folds together the duplicates this creates and renumbers the rest, returning
 * the map callers use to fix their references. AddOrReuse, AppendStyle, ReplaceAt, CompactStyles
 * and OnClearComplete keep the list and the lookup in step.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;


internal class StyleCollection : CollectionExtended<CellFormat11>, ICloneParent
{
    internal StyleCollection(AppHost application, object parent) : base(application, parent)
    {
        this.m_styleLookup = new Dictionary<CellFormat11, CellFormat11>();
    }

    /// <summary>
    /// Bounds-checked read by position; since positions equal internal indexes, this is also lookup
    /// by internal index.
    /// </summary>
    public CellFormat11 GetStyleAt(int index)
    {
        if (index < 0 || index >= base.Count)
        {
            throw new ArgumentOutOfRangeException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 4));
        }
        return base.InnerList[index];
    }

    /// <summary>
    /// Reads the workbook from the first entry, so the collection must not be empty or GetStyleAt
    /// throws.
    /// </summary>
    internal XlsWorkbook GetWorkbook()
    {
        return this.GetStyleAt(0).GetParentWorkbook();
    }

    /// <summary>
    /// Returns the stored entry equal to format if one may be reused, otherwise appends format with
    /// its list position as its internal index; either way the returned instance is the one callers
    /// must keep.
    /// </summary>
    public CellFormat11 AddOrReuse(CellFormat11 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 2));
        }
        bool addToList = true;
        // Equality here is whatever CellFormat11 defines for dictionary keys, so a different
        // instance with equal content counts as a match.
        if (this.m_styleLookup.ContainsKey(format))
        {
            CellFormat11 original = format;
            format = this.m_styleLookup[format];
            // In a 97-2003 workbook a match at internal index 1 to 14 is not reused: the caller's
            // own instance is appended as a new entry instead, while the lookup keeps pointing at
            // the older entry.
            if (this.GetWorkbook().Version == ExcelVersion.Version97to2003 && format.GetInternalIndex() != 0 && format.GetInternalIndex() < 15)
            {
                format = original;
            }
            else
            {
                addToList = false;
            }
        }
        else
        {
            XlsWorkbook workbook;
            // An empty collection has no first entry to ask, so the new format's own workbook
            // supplies the limit.
            if (base.Count > 0)
            {
                workbook = this.GetWorkbook();
            }
            else
            {
                workbook = format.GetParentWorkbook();
            }
            // With count 4000 and MaxXFCount 4000, a new distinct format throws, but an equal one
            // is still reused above.
            if (base.Count >= workbook.MaxXFCount)
            {
                throw new ApplicationException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 2));
            }
            this.m_styleLookup.Add(format, format);
        }
        if (addToList)
        {
            format.SetInternalIndex((ushort)base.List.Count);
            base.Add(format);
        }
        // A new entry starts with a usage count of 1, and each later reuse adds 1; a reused entry
        // with no count yet stays uncounted.
        XlsWorkbook owner = format.GetParentWorkbook();
        int index = format.GetInternalIndex();
        if (owner.FormatUsageCounts.ContainsKey(index))
        {
            int count;
            if (owner.FormatUsageCounts.TryGetValue(index, out count))
            {
                owner.FormatUsageCounts[index] = count + 1;
            }
        }
        else if (addToList)
        {
            owner.FormatUsageCounts.Add(index, 1);
        }
        return format;
    }

    /// <summary>
    /// Appends without reuse, capacity check or usage counting, so an equal entry may end up twice
    /// in the list while the lookup keeps the first one.
    /// </summary>
    public CellFormat11 AppendStyle(CellFormat11 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 9));
        }
        if (!this.m_styleLookup.ContainsKey(format))
        {
            this.m_styleLookup.Add(format, format);
        }
        format.SetInternalIndex((ushort)base.List.Count);
        base.Add(format);
        return format;
    }

    /// <summary>
    /// Returns the index of format in this collection, copying it in when it does not already sit
    /// here at its own internal index.
    /// </summary>
    public int FindOrCopyIndex(CellFormat11 format, Dictionary<int, int> xfIndexMap)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 6));
        }
        if (xfIndexMap == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 6));
        }
        int index = format.GetInternalIndex();
        int count = base.Count;
        // The reference test separates an entry stored here from an equal one belonging to another
        // collection that happens to carry the same index.
        if (index < count && object.ReferenceEquals(this.GetStyleAt(index), format))
        {
            return index;
        }
        // For example, a clone whose GetMaxXfIndex is 3 with xfIndexMap {3: 7} gets 7 written
        // through SetDataIndex before AddOrReuse.
        CellFormat11 copy = format.CloneInternal(this);
        int key = copy.GetMaxXfIndex();
        if (xfIndexMap.ContainsKey(key))
        {
            key = xfIndexMap[key];
        }
        copy.SetDataIndex(key);
        copy = this.AddOrReuse(copy);
        return copy.GetInternalIndex();
    }

    /// <summary>
    /// Merges styles from another workbook by taking every font of that workbook and mapping all
    /// its number formats, then copying the styles; fontMap is set to null on every early return.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<CellFormat11> styles, out Dictionary<int, int> fontMap)
    {
        if (styles == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 11));
        }
        fontMap = null;
        // Merging a collection into itself, or merging nothing, changes nothing and returns null.
        if (styles == this)
        {
            return null;
        }
        if (styles.Count == 0)
        {
            return null;
        }
        XlsWorkbook xlsWorkbook = styles[0].GetParentWorkbook();
        XlsWorkbook xlsWorkbook2 = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (xlsWorkbook2 == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 11));
        }
        // The font map comes from adding the source workbook's whole font collection to this
        // workbook's.
        fontMap = xlsWorkbook2.InnerFonts.AddRange(xlsWorkbook.InnerFonts);
        Dictionary<int, int> result = xlsWorkbook2.InnerFormats.MapIndexes(xlsWorkbook.InnerFormats);
        return this.CopyStyles(styles, fontMap, result);
    }

    /// <summary>
    /// Like MergeStyles, but maps only the fonts and number formats that the given styles
    /// reference; styles must not be empty because MapFonts reads styles[0].
    /// </summary>
    public Dictionary<int, int> MergeFrom(IList<CellFormat11> styles)
    {
        if (styles == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 0));
        }
        Dictionary<int, int> fontMap = this.MapFonts(styles);
        Dictionary<int, int> result = this.MapNumberFormats(styles);
        return this.CopyStyles(styles, fontMap, result);
    }

    /// <summary>
    /// Collects the style at index, then walks the GetMaxXfIndex chain while entries are custom,
    /// adding each style once.
    /// </summary>
    public void CollectStyle(Dictionary<int, object> visited, IList<CellFormat11> styles, int index)
    {
        if (visited == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 12));
        }
        if (styles == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 12));
        }
        // The visited set stops repeats and cycles; for example, entries 20 and 21 that both lead
        // to 3 add entry 3 only once.
        if (visited.ContainsKey(index))
        {
            return;
        }
        visited.Add(index, null);
        CellFormat11 extendedFormat = this.GetStyleAt(index);
        styles.Add(extendedFormat);
        if (extendedFormat.IsCustomXf())
        {
            this.CollectStyle(visited, styles, extendedFormat.GetMaxXfIndex());
        }
    }

    /// <summary>
    /// Returns a detached clone of the target whose right and bottom edges take the source's color
    /// and line style; the collection itself is not changed.
    /// </summary>
    public CellFormat11 MergeBorders(int targetIndex, int sourceIndex)
    {
        if (targetIndex < 0 || targetIndex >= base.Count)
        {
            throw new ArgumentOutOfRangeException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 13));
        }
        if (sourceIndex < 0 || sourceIndex >= base.Count)
        {
            throw new ArgumentOutOfRangeException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 13));
        }
        if (targetIndex != sourceIndex)
        {
            CellFormat11 extendedFormat = this.GetStyleAt(targetIndex);
            CellFormat11 extendedFormat2 = this.GetStyleAt(sourceIndex);

            CellFormat11 format_ = (CellFormat11)extendedFormat.CloneObject();
            IBorder border;
            IBorder bottomBorder;
            IBorder border2;
            // When the source does not carry its own borders, they are read from the style at its
            // GetMaxXfIndex.
            if (extendedFormat2.GetIncludeBorder())
            {
                border = extendedFormat2.GetBorders()[BordersLineType.EdgeRight];
                bottomBorder = extendedFormat2.GetBorders()[BordersLineType.EdgeBottom];
            }
            else
            {
                CellFormat11 parentStyle = this.GetStyleAt(extendedFormat2.GetMaxXfIndex());
                border = parentStyle.GetBorders()[BordersLineType.EdgeRight];
                bottomBorder = parentStyle.GetBorders()[BordersLineType.EdgeBottom];
            }
            border2 = format_.GetBorders()[BordersLineType.EdgeRight];
            border2.OColor.CopyFrom(border.OColor, true);
            border2.LineStyle = border.LineStyle;

            border2 = format_.GetBorders()[BordersLineType.EdgeBottom];
            border2.OColor.CopyFrom(bottomBorder.OColor, true);
            border2.LineStyle = bottomBorder.LineStyle;

            return format_;
        }
        else
        {
            return (CellFormat11)this.GetStyleAt(targetIndex).CloneObject();
        }
    }

    /// <summary>
    /// Removes the entry at removedIndex and returns a map from old to new indexes for every
    /// surviving position; the removed index maps to 0.
    /// </summary>
    public Dictionary<int, int> CompactStyles(int removedIndex)
    {
        int count = base.Count;
        if (removedIndex < 0 || removedIndex > count)
        {
            return null;
        }
        // Keys stay in ascending order, so changed entries are handled by position; each value
        // later becomes the entry that position ends up as.
        SortedList<int, CellFormat11> sortedList = new SortedList<int, CellFormat11>();
        CellFormat11 extendedFormat = this.GetStyleAt(removedIndex);
        this.m_styleLookup.Remove(extendedFormat);
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        // Slots are set to null first and dropped only at the end, so indexes stay stable during
        // the passes below.
        base.InnerList[removedIndex] = null;
        dictionary[removedIndex] = 0;
        // Entries whose GetMaxXfIndex pointed at the removed entry are set to 0; their content
        // changes, so they leave the lookup and are hashed again below.
        for (int i = 0; i < count; i++)
        {
            extendedFormat = this.GetStyleAt(i);
            if (extendedFormat != null && extendedFormat.GetMaxXfIndex() == removedIndex)
            {
                this.m_styleLookup.Remove(extendedFormat);
                extendedFormat.SetDataIndex(0);
                extendedFormat.SyncRecordFields();
                sortedList.Add(i, null);
            }
        }
        int changedCount = sortedList.Count;
        IList<int> keys = sortedList.Keys;
        for (int n = 0; n < changedCount; n++)
        {
            int index = keys[n];
            extendedFormat = this.GetStyleAt(index);
            if (extendedFormat == null)
            {
                continue;
            }
            CellFormat11 existing;
            // A changed entry that now equals an existing one is merged into it: its slot is
            // cleared and the map sends it to the survivor.
            if (this.m_styleLookup.TryGetValue(extendedFormat, out existing))
            {
                sortedList[index] = existing;
                base.InnerList[index] = null;
            }
            else
            {
                this.m_styleLookup.Add(extendedFormat, extendedFormat);
                sortedList[index] = extendedFormat;
            }
        }
        count = base.Count;
        int removed = 0;
        // The new index is the old one minus the cleared slots before it; for example, with slots
        // 2 and 4 cleared, 0, 1, 3 and 5 become 0, 1, 2 and 3.
        for (int t = 0; t < count; t++)
        {
            extendedFormat = this.GetStyleAt(t);
            if (extendedFormat == null)
            {
                removed++;
            }
            else
            {
                int newIndex = t - removed;
                dictionary.Add(t, newIndex);
                extendedFormat.SetInternalIndex((ushort)newIndex);
            }
        }
        keys = sortedList.Keys;
        // Merged positions have no entry from the pass above and get their survivor's new index;
        // in the example, 4 maps to the index of its survivor.
        for (int k = 0; k < changedCount; k++)
        {
            int index = keys[k];
            extendedFormat = sortedList[index];
            dictionary[index] = extendedFormat.GetInternalIndex();
        }
        // Rewrites each surviving entry's GetMaxXfIndex through the map; 4095 is left untouched.
        for (int j = 0; j < count; j++)
        {
            extendedFormat = this.GetStyleAt(j);
            if (extendedFormat != null)
            {
                int xfIndex = extendedFormat.GetMaxXfIndex();
                if (xfIndex != 4095 && dictionary.ContainsKey(xfIndex))
                {
                    extendedFormat.SetDataIndex((ushort)dictionary[xfIndex]);
                }
            }
        }
        // Stepping l back after RemoveAt rechecks the slot that moved into position l.
        for (int l = 0; l < count; l++)
        {
            if (this.GetStyleAt(l) == null)
            {
                base.InnerList.RemoveAt(l);
                count--;
                l--;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Clones through the base class under the new parent, then sets each cloned entry's internal
    /// index to its position in the cloned list.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 13));
        }
        StyleCollection styleCollection = (StyleCollection)base.Clone(parent);
        List<CellFormat11> list = styleCollection.InnerList;
        int i = 0;
        int count = list.Count;

            CellFormat11 key;
            while (i < count)
            {
                if (!this.m_styleLookup.ContainsKey(key = list[i]))
                {
                    this.m_styleLookup.Add(key, key);
                }
                key.SetInternalIndex(i);
                i++;
            }
            return styleCollection;
    }

    /// <summary>
    /// Does nothing on an empty collection; otherwise it trims the list, moves references from
    /// MaxXFCount to newCount and lets the workbook update its own indexes.
    /// </summary>
    public void UpdateXfIndexes(int newCount)
    {
        if (base.Count <= 0)
        {
            return;
        }
        XlsWorkbook xlsWorkbook = this.GetStyleAt(0).GetParentWorkbook();
        int maxXFCount = xlsWorkbook.MaxXFCount;
        List<CellFormat11> innerList = base.InnerList;
        int count = innerList.Count;
        if (count >= newCount)
        {
            innerList.RemoveRange(newCount - 1, count - newCount);
        }
        int i = 0;
        int count2 = base.Count;

        CellFormat11 extendedFormat;
        while (i < count2)
        {
            extendedFormat = innerList[i];
            // Only entries whose GetMaxXfIndex equals MaxXFCount exactly are given newCount.
            if (extendedFormat.GetMaxXfIndex() == maxXFCount)
            {
                extendedFormat.SetDataIndex(newCount);
            }
            i++;
        }
        xlsWorkbook.UpdateXFIndexes(newCount);
    }

    /// <summary>
    /// Replaces the entry at index in both the list and the lookup; format's internal index is not
    /// changed here.
    /// </summary>
    internal void ReplaceAt(int index, CellFormat11 format)
    {
        if (index >= base.Count)
        {
            throw new ArgumentOutOfRangeException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 7));
        }
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 7));
        }
        CellFormat11 key = this.GetStyleAt(index);
        this.m_styleLookup.Remove(key);
        base.InnerList[index] = format;
        // Dictionary.Add throws if an equal format is already registered under another entry.
        this.m_styleLookup.Add(format, format);
    }

    /// <summary>
    /// Copies each style that has not already been copied as a custom style's dependency and
    /// returns a map from source internal index to index here.
    /// </summary>
    private Dictionary<int, int> CopyStyles(IList<CellFormat11> styles, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (styles == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 3));
        }
        if (fontMap == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 3));
        }
        if (formatMap == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 3));
        }
        int count = styles.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
        int i = 0;

        while (i < count)
        {
            CellFormat11 extendedFormat = styles[i];
            int index = extendedFormat.GetInternalIndex();
            if (!dictionary.ContainsKey(index))
            {
                this.CopyStyle(extendedFormat, dictionary, fontMap, formatMap);
            }
            i++;
        }
        return dictionary;
    }

    /// <summary>
    /// Copies one style, first copying the style at its GetMaxXfIndex so that the reference can be
    /// translated; for example, with source 21 referring to 5, 5 lands first at 30 and 21's copy
    /// then refers to 30.
    /// </summary>
    private void CopyStyle(CellFormat11 format, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (format == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 18));
        }
        if (indexMap == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 18));
        }
        StyleCollection sourceStyles = format.GetExtFormatList();
        int xfIndex = format.GetMaxXfIndex();
        // The referenced style is read from the collection that holds the source style, not from
        // this one.
        if (format.IsCustomXf())
        {
            if (!indexMap.ContainsKey(xfIndex))
            {
                this.CopyStyle(sourceStyles.GetStyleAt(xfIndex), indexMap, fontMap, formatMap);
            }
            xfIndex = indexMap[xfIndex];
        }
        int oldIndex = format.GetInternalIndex();
        CellFormat11 extendedFormat = format.CloneInternal(this);
        int key = format.GetRecord().FormatIndex;
        int fontIndex = format.GetRecord().FontIndex;
        if (format.IsCustomXf())
        {
            extendedFormat.SetDataIndex(xfIndex);
        }
        // Every font index must appear in fontMap, or the indexer throws KeyNotFoundException.
        extendedFormat.GetRecord().FontIndex = (ushort)fontMap[fontIndex];
        // Number format indexes missing from formatMap are kept unchanged.
        if (formatMap != null && formatMap.ContainsKey(key))
        {
            key = formatMap[key];
            extendedFormat.GetRecord().FormatIndex = (ushort)key;
        }
        extendedFormat = this.AddOrReuse(extendedFormat);
        indexMap.Add(oldIndex, extendedFormat.GetInternalIndex());
    }

    /// <summary>
    /// Gathers the distinct GetXfIndex values of the styles as keys; the -1 values are never read,
    /// since only the key set goes to AddRange.
    /// </summary>
    private Dictionary<int, int> MapFonts(IList<CellFormat11> styles)
    {
        if (styles == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 1));
        }
        Dictionary<int, object> dictionary = new Dictionary<int, object>();
        int i = 0;
        int count = styles.Count;

        while (i < count)
        {
            CellFormat11 extendedFormat = styles[i];
            dictionary[extendedFormat.GetXfIndex()] = -1;
            i++;
        }
        // The source workbook is taken from the first style, so every style is treated as
        // belonging to that workbook.
        XlsWorkbook xlsWorkbook = styles[0].GetParentWorkbook();
        XlsWorkbook xlsWorkbook2 = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        XlsFontsCollection innerFonts = xlsWorkbook2.InnerFonts;
        return innerFonts.AddRange(dictionary.Keys, xlsWorkbook.InnerFonts);
    }

    /// <summary>
    /// Maps only the distinct number format indexes that the styles use; an empty list gives an
    /// empty map without reading any workbook.
    /// </summary>
    private Dictionary<int, int> MapNumberFormats(IList<CellFormat11> styles)
    {
        if (styles == null)
        {
            throw new ArgumentNullException(CellsColor.b("㮲겵ा࡜㢞㶠䪢んアꪤﮦ⫨ᆪ䚬԰臾㎰㧲㖴⊶ꢸହ훺㼼༾⽀몂މ捆၈⹊❌Ĵ넰", 14));
        }
        int count = styles.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        if (count == 0)
        {
            return dictionary;
        }
        int i = 0;

        while (i < count)
        {
            CellFormat11 extendedFormat = styles[i];
            dictionary[extendedFormat.GetNumberFormatIndex()] = -1;
            i++;
        }
        XlsWorkbook xlsWorkbook = styles[0].GetParentWorkbook();
        XlsWorkbook xlsWorkbook2 = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatTable innerFormats = xlsWorkbook2.InnerFormats;
        return innerFormats.MapIndexesFrom(dictionary, xlsWorkbook.InnerFormats);
    }

    /// <summary>
    /// Keeps the lookup empty whenever the list is cleared, so nothing refers to removed entries.
    /// </summary>
    protected override void OnClearComplete()
    {
        this.m_styleLookup.Clear();
    }

    /// <summary>
    /// Maps each registered format to the stored instance equal to it; AddOrReuse and CompactStyles
    /// use it to find reusable entries.
    /// </summary>
    private Dictionary<CellFormat11, CellFormat11> m_styleLookup;
}
