/*
 * Keeps a workbook's list of extended formats, where AddItem and AddUnique set each new format's
 * Index to its position and ParentIndex points at another entry. A dictionary, cloneMap, runs
 * beside the list so that adding a format that compares equal to a stored one can hand back the
 * stored one instead of growing the list. The merge methods copy formats from another list or
 * workbook. Fonts and number formats are brought over first, giving old-to-new index maps; then
 * each format is cloned, with its parent merged before it, and added through AddItem.
 * RemoveAndReindex and ShiftIndexes shrink the list and rewrite indexes and parent links to match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExtendedFormatCollection : CollectionExtended<XlsExtendedFormat>, ICloneParent
{
    #region Constructor

    internal ExtendedFormatCollection(AppHost application, object parent)
        : base(application, parent)
    {
        // Starts empty. Entries are added by AddItem, AddUnique, Clone and ReplaceAt, and dropped
        // by RemoveAndReindex, ReplaceAt and OnClearComplete.
        cloneMap = new Dictionary<XlsExtendedFormat, XlsExtendedFormat>();
    }

    #endregion

    #region Indexer

    public XlsExtendedFormat this[int itemIndex]
    {
        get
        {
            // A slot can hold null only in the middle of RemoveAndReindex, which nulls entries
            // before compacting the list.
            if (itemIndex < 0 || itemIndex >= Count)
                throw new ArgumentOutOfRangeException("itemIndex");

            return InnerList[itemIndex];
        }
    }
    #endregion

    #region Helper methods

    internal XlsWorkbook GetWorkbook()
    {
        // Takes the workbook from the first stored format, so it needs at least one entry; on an
        // empty list the indexer throws ArgumentOutOfRangeException.
        return this[0].CurrentBook;
    }
    #endregion

    #region public methods

    /// <summary>
    /// Returns either item, appended at the end, or a stored format that the dictionary's key
    /// comparison treats as equal to it. Callers must use the returned object and its Index, not
    /// the one they passed.
    /// </summary>
    public XlsExtendedFormat AddItem(XlsExtendedFormat item)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        bool add = true;

        // Look for existing item in the cache
        if (cloneMap.ContainsKey(item))
        {
            XlsExtendedFormat newItem = item;
            item = cloneMap[item];

            // A match is reused when the workbook is not 97–2003, or when the match sits at index
            // 0 or at 15 or above. In a 97–2003 workbook a match at 1 to 14 is not reused: the new
            // item is appended anyway and cloneMap keeps pointing at the older entry. For example,
            // a match at 3 gives a new entry at Count, while a match at 20 is returned as is.
            if (GetWorkbook().Version != ExcelVersion.Version97to2003 || item.Index == 0 || item.Index >= 15)
                add = false;
            else
                item = newItem;
        }
        else
        {
            // An empty list has no first entry to ask, so the item's own workbook supplies the
            // limit.
            XlsWorkbook book = Count > 0 ? GetWorkbook() : item.CurrentBook;

            // The MaxXFCount limit is checked only on this branch, for formats with no match in
            // cloneMap.
            if (Count >= book.MaxXFCount)
                throw new ApplicationException("Too many extended formats.");

            cloneMap.Add(item, item);
        }

        if (add)
        {
            // Index is set before Add, to the position the item is about to take.
            item.Index = (ushort)List.Count;
            base.Add(item);
        }

        return item;
    }

    /// <summary>
    /// Always appends, with no lookup for a match and no MaxXFCount check. It registers item in
    /// cloneMap only when no equal key is there yet, so an earlier equal entry stays the one
    /// AddItem will return.
    /// </summary>
    public XlsExtendedFormat AddUnique(XlsExtendedFormat item)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        if (!cloneMap.ContainsKey(item))
            cloneMap.Add(item, item);

        item.Index = (ushort)List.Count;
        base.Add(item);

        return item;
    }

    /// <summary>
    /// Returns the position of format in this list, adding a clone unless format is the very object
    /// stored at its own Index. parentIndexes translates the clone's ParentIndex, and a parent
    /// missing from it is kept unchanged. Because AddItem may return an equal stored format, the
    /// result can be an older entry rather than a new one.
    /// </summary>
    public int FindNewIndex(XlsExtendedFormat format, Dictionary<int, int> parentIndexes)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        if (parentIndexes == null)
            throw new ArgumentNullException("parentIndexes");

        int index = format.Index;

        // Reference comparison, so an equal but different object at that slot does not count.
        if (Count > index && (object)this[index] == (object)format)
            return index;

        XlsExtendedFormat newFormat = format.TypedClone(this);
        int parentIndex = newFormat.ParentIndex;

        if (parentIndexes.ContainsKey(parentIndex))
            parentIndex = parentIndexes[parentIndex];

        newFormat.ParentIndex = parentIndex;
        newFormat = AddItem(newFormat);
        return newFormat.Index;
    }

    /// <summary>
    /// Brings all fonts and number formats of the source workbook into this one, then merges the
    /// given formats and returns a map from their old Index to their Index here. Returns null, with
    /// duplicatedFonts null, when styles is this collection itself or is empty. The source workbook
    /// is read from styles[0].
    /// </summary>
    public Dictionary<int, int> MergeFrom(IList<XlsExtendedFormat> styles, out Dictionary<int, int> duplicatedFonts)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        duplicatedFonts = null;

        if ((object)styles == (object)this)
            return null;

        int count = styles.Count;

        if (count == 0)
            return null;

        XlsExtendedFormat xf = styles[0];
        XlsWorkbook book = xf.CurrentBook;
        XlsWorkbook curBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (curBook == null)
            throw new ArgumentNullException("curBook");

        // Fonts must be merged first: MergeStyle looks up each format's font index in this map,
        // and the dictionary indexer throws KeyNotFoundException for an absent font.
        duplicatedFonts = curBook.InnerFonts.AddRange(book.InnerFonts);
        Dictionary<int, int> formats = curBook.InnerFormats.CollectNewItems(book.InnerFormats);
        return MergeStyles(styles, duplicatedFonts, formats);
    }

    /// <summary>
    /// Works like MergeFrom, but brings over only the fonts and number formats that the given
    /// formats use, as gathered by CollectFonts and CollectFormats.
    /// </summary>
    public Dictionary<int, int> MergeItems(IList<XlsExtendedFormat> styles)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        Dictionary<int, int> duplicatedFonts = CollectFonts(styles);
        Dictionary<int, int> formats = CollectFormats(styles);

        return MergeStyles(styles, duplicatedFonts, formats);
    }

    /// <summary>
    /// Adds the format at ixfe and then its chain of parents to allXFs, child first. allStyles
    /// serves as a set of visited indexes whose values stay null. An index already in it ends the
    /// walk, which also stops a parent loop.
    /// </summary>
    public void CollectItems(Dictionary<int, object> allStyles, IList<XlsExtendedFormat> allXFs, int ixfe)
    {
        if (allStyles == null)
            throw new ArgumentNullException("allStyles");

        if (allXFs == null)
            throw new ArgumentNullException("allXFs");

        if (!allStyles.ContainsKey(ixfe))
        {
            allStyles.Add(ixfe, null);
            XlsExtendedFormat xf = this[ixfe];
            allXFs.Add(xf);

            if (xf.HasParent)
            {
                CollectItems(allStyles, allXFs, xf.ParentIndex);
            }
        }
    }

    /// <summary>
    /// Returns a new clone of the main format whose right and bottom edges take their colour and
    /// line style from the border format. The list itself is not changed and the clone is not
    /// added.
    /// </summary>
    public XlsExtendedFormat MergeBorders(int mainIndex, int borderIndex)
    {
        if (mainIndex >= Count || mainIndex < 0)
            throw new ArgumentOutOfRangeException("mainIndex");

        if (borderIndex < 0 || borderIndex >= Count)
            throw new ArgumentOutOfRangeException("borderIndex");

        if (mainIndex == borderIndex)
            return (XlsExtendedFormat)this[mainIndex].Clone();

        XlsExtendedFormat mainFormat = this[mainIndex];
        XlsExtendedFormat borderFormat = this[borderIndex];
        XlsExtendedFormat result = (XlsExtendedFormat)mainFormat.Clone();
        IBorder rightBorder;
        IBorder bottomBorder;

        // When the border format does not carry its own borders, the edges are read from its
        // parent entry instead.
        if (borderFormat.IncludeBorder)
        {
            rightBorder = borderFormat.Borders[BordersLineType.EdgeRight];
            bottomBorder = borderFormat.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            XlsExtendedFormat parentFormat = this[borderFormat.ParentIndex];
            rightBorder = parentFormat.Borders[BordersLineType.EdgeRight];
            bottomBorder = parentFormat.Borders[BordersLineType.EdgeBottom];
        }

        IBorder border = result.Borders[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;
        border = result.Borders[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;
        return result;
    }

    /// <summary>
    /// Removes the entry at index and returns a map from each old index to its new one; the removed
    /// index maps to 0. Returns null for an index out of range. Children of the removed entry are
    /// moved under entry 0, and a child that then matches a format in cloneMap is dropped in favour
    /// of that match.
    /// </summary>
    public Dictionary<int, int> RemoveAndReindex(int index)
    {
        int count = Count;

        if (index < 0 || index >= count)
            return null;

        SortedList<int, XlsExtendedFormat> reparented = new SortedList<int, XlsExtendedFormat>();
        XlsExtendedFormat format = this[index];
        cloneMap.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // Slots are nulled rather than removed, so positions stay stable until the final pass.
        InnerList[index] = null;
        indexMap[index] = 0;

        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null || format.ParentIndex != index)
                continue;

            // Each child is taken out of cloneMap here and looked up or re-added in the next loop,
            // after it has been synchronized with entry 0.
            cloneMap.Remove(format);
            format.ParentIndex = 0;
            format.SynchronizeWithParent();
            reparented.Add(i, null);
        }

        int reparentedCount = reparented.Count;
        IList<int> keys = reparented.Keys;

        // Children are visited in ascending index order, so a later child equal to an earlier one
        // maps onto the earlier one. When a match exists, the child's slot is nulled and the match
        // is recorded for it.
        for (int i = 0; i < reparentedCount; i++)
        {
            int key = keys[i];
            format = this[key];

            if (format == null)
                continue;

            XlsExtendedFormat existing;

            if (cloneMap.TryGetValue(format, out existing))
            {
                reparented[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                cloneMap.Add(format, format);
                reparented[key] = format;
            }
        }

        count = Count;
        int removed = 0;

        // Compacts the indexes by counting the nulled slots passed so far. Example: six entries,
        // slot 2 removed and slot 4 dropped as a duplicate of slot 1 give 0→0, 1→1, 3→2 and 5→3.
        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
            {
                removed++;
                continue;
            }

            int newIndex = i - removed;
            indexMap.Add(i, newIndex);
            format.Index = (ushort)newIndex;
        }

        keys = reparented.Keys;

        // Runs after renumbering, so each recorded format's Index is already its new position. In
        // the example above, slot 4 maps to 1.
        for (int i = 0; i < reparentedCount; i++)
        {
            int key = keys[i];
            format = reparented[key];
            indexMap[key] = format.Index;
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];

            if (format == null)
                continue;

            int parentIndex = format.ParentIndex;

            // A parent index of 4095 is left as it is. Any other is translated through indexMap,
            // which by now holds every old index.
            if (parentIndex == 4095)
                continue;

            if (indexMap.ContainsKey(i))
                format.ParentIndex = (ushort)indexMap[parentIndex];
        }

        // Null slots are taken out last. i steps back after each removal so that the entry
        // shifting down is still checked.
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return indexMap;
    }

    #endregion

    #region Base class override

    /// <summary>
    /// Emptying the list also empties cloneMap, so AddItem cannot hand back a format that is no
    /// longer stored.
    /// </summary>
    protected override void OnClearComplete()
    {
        cloneMap.Clear();
    }

    #endregion

    #region Private helpers

    /// <summary>
    /// Gathers the distinct font indexes used by styles and adds those fonts from the source
    /// workbook, returning the old-to-new font map. Reads styles[0], so an empty list throws.
    /// </summary>
    private Dictionary<int, int> CollectFonts(IList<XlsExtendedFormat> styles)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        Dictionary<int, object> duplicatedFonts = new Dictionary<int, object>();
        int count = styles.Count;

        for (int i = 0; i < count; i++)
        {
            XlsExtendedFormat xf = styles[i];
            duplicatedFonts[xf.FontIndex] = -1;
        }

        XlsWorkbook book = styles[0].CurrentBook;
        XlsWorkbook curBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fontTable = curBook.InnerFonts;
        return fontTable.AddRange(duplicatedFonts.Keys, book.InnerFonts);
    }

    /// <summary>
    /// Does the same for number format indexes, except that an empty list gives an empty map.
    /// </summary>
    private Dictionary<int, int> CollectFormats(IList<XlsExtendedFormat> styles)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        int count = styles.Count;
        Dictionary<int, int> formats = new Dictionary<int, int>();

        if (count == 0)
            return formats;

        for (int i = 0; i < count; i++)
        {
            XlsExtendedFormat xf = styles[i];
            formats[xf.FormatIndex] = -1;
        }

        XlsWorkbook book = styles[0].CurrentBook;
        XlsWorkbook curBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        NumberFormatCollection formatTable = curBook.InnerFormats;
        return formatTable.CollectNewItems(formats, book.InnerFormats);
    }

    /// <summary>
    /// Merges each format whose Index is not yet in mapping. MergeStyle also maps parents, so a
    /// parent that appears later in styles is skipped when it is reached.
    /// </summary>
    private Dictionary<int, int> MergeStyles(IList<XlsExtendedFormat> styles, Dictionary<int, int> duplicatedFonts, Dictionary<int, int> duplicatedFormats)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        if (duplicatedFonts == null)
            throw new ArgumentNullException("duplicatedFonts");

        if (duplicatedFormats == null)
            throw new ArgumentNullException("duplicatedFormats");

        int count = styles.Count;
        Dictionary<int, int> mapping = new Dictionary<int, int>(count);

        for (int i = 0; i < count; i++)
        {
            XlsExtendedFormat xf = styles[i];
            int index = xf.Index;

            if (!mapping.ContainsKey(index))
            {
                MergeStyle(xf, mapping, duplicatedFonts, duplicatedFormats);
            }
        }

        return mapping;
    }

    /// <summary>
    /// Merges xf's parent first, recursively, so its new index is known before the clone is made.
    /// The clone's font index is always remapped, while its number format index is remapped only
    /// when present in duplicatedFormats. Records xf's old Index against whatever AddItem returns.
    /// </summary>
    private void MergeStyle(XlsExtendedFormat xf, Dictionary<int, int> mapping, Dictionary<int, int> duplicatedFonts, Dictionary<int, int> duplicatedFormats)
    {
        if (xf == null)
            throw new ArgumentNullException("xf");

        if (mapping == null)
            throw new ArgumentNullException("mapping");

        ExtendedFormatCollection sourceCollection = xf.ParentCollection;
        int parentIndex = xf.ParentIndex;

        if (xf.HasParent)
        {
            if (!mapping.ContainsKey(parentIndex))
            {
                MergeStyle(sourceCollection[parentIndex], mapping, duplicatedFonts, duplicatedFormats);
            }

            parentIndex = mapping[parentIndex];
        }

        int index = xf.Index;
        XlsExtendedFormat xfNew = xf.TypedClone(this);
        int formatIndex = xf.Record.FormatIndex;
        int fontIndex = xf.Record.FontIndex;

        if (xf.HasParent)
            xfNew.ParentIndex = parentIndex;

        xfNew.Record.FontIndex = (ushort)duplicatedFonts[fontIndex];

        if (duplicatedFormats != null && duplicatedFormats.ContainsKey(formatIndex))
        {
            formatIndex = duplicatedFormats[formatIndex];
            xfNew.Record.FormatIndex = (ushort)formatIndex;
        }

        xfNew = AddItem(xfNew);
        mapping.Add(index, xfNew.Index);
    }
    #endregion

    /// <summary>
    /// After the base clone, renumbers every item in the cloned list so that its Index matches its
    /// position.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        ExtendedFormatCollection clone = (ExtendedFormatCollection)base.Clone(parent);

        List<XlsExtendedFormat> listStyles = clone.InnerList;
        int i = 0, icount = listStyles.Count;

        for (; i < icount; i++)
        {
            XlsExtendedFormat styleItem = listStyles[i];

            if (!cloneMap.ContainsKey(styleItem))
                cloneMap.Add(styleItem, styleItem);

            styleItem.Index = i;
        }

        return clone;
    }

    /// <summary>
    /// Cuts the list down to count entries, points formats whose ParentIndex equals MaxXFCount at
    /// count, then has the workbook update its references. RemoveRange starts at count - 1, so with
    /// 10 entries and count 4 it removes positions 3 to 8, keeping 0, 1, 2 and the old last entry.
    /// </summary>
    public void ShiftIndexes(int count)
    {
        if (Count <= 0)
            return;

        XlsWorkbook book = this[0].CurrentBook;
        int max = book.MaxXFCount;

        List<XlsExtendedFormat> listStyles = InnerList;
        int icount = listStyles.Count;

        if (icount >= count)
            listStyles.RemoveRange(count - 1, icount - count);

        int styleCount = Count;

        for (int i = 0; i < styleCount; i++)
        {
            XlsExtendedFormat styleItem = listStyles[i];

            if (styleItem.ParentIndex == max)
                styleItem.ParentIndex = count;
        }

        book.UpdateXFIndexes(count);
    }

    /// <summary>
    /// Swaps the entry at index and moves its cloneMap registration to newStyle, leaving newStyle's
    /// Index unchanged. Dictionary.Add throws ArgumentException if an equal key is already
    /// registered.
    /// </summary>
    internal void ReplaceAt(int index, XlsExtendedFormat newStyle)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");

        if (newStyle == null)
            throw new ArgumentNullException("newStyle");

        XlsExtendedFormat style = this[index];
        cloneMap.Remove(style);

        InnerList[index] = newStyle;
        cloneMap.Add(newStyle, newStyle);
    }

    #region Data members

    /// <summary>
    /// Maps a format to the stored format equal to it under the dictionary's key comparison;
    /// entries are added with key and value as the same object.
    /// </summary>
    private readonly Dictionary<XlsExtendedFormat, XlsExtendedFormat> cloneMap;

    #endregion
}
