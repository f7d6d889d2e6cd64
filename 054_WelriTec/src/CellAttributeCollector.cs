/*
 * Turns cell or row attribute values into range entries and passes each one to the serializer's
 * writer method. Side values for top, bottom, left and right are grouped so that sides sharing an
 * equal value become one entry with combined side flags. For row lists, neighbouring rows with an
 * equal value under the same key are merged into one run. Entries are sorted with a comparer
 * before writing, except in SortRows, which passes no sorter.
 */
using BorderSide = CellFlag; // the cell sides of the binary table sprms (CellFlag.cs)
using System;
using System.Collections;
using WelriTec;
using WelriTec.Formatting;

internal class CellAttributeCollector
{

    /// <summary>
    /// Comparer used by the overloads that take no sorter argument.
    /// </summary>
    private static readonly IComparer DefaultSorter = new DefaultComparer();

    private CellAttributeCollector()
    {
    }

    /// <summary>
    /// Writes runs of one key across the list in list order, unsorted; the list must be non-empty
    /// and hold CellFormat or AttributeMap items.
    /// </summary>
    static internal void SortRows(CellFormatList borders, int key, SprmCode doc, ISprmSerializer converter)
    {
        WriteEntries(BuildEntries((ArrayList)borders, key), doc, converter, null);
    }

    static internal void SortAttributes(WordAttrCollection atrributes, SprmCode doc, 
        ISprmSerializer converter)
    {
        CollectAttributes(atrributes, doc, converter, DefaultSorter);
    }

    static internal void CollectAttributes(WordAttrCollection attrs, SprmCode doc, ISprmSerializer converter, IComparer sorter)
    {
        Hashtable borderAttrs = CollectBorders(attrs, doc, converter);
        ArrayList borderList = new ArrayList();

        foreach (object key in borderAttrs.Keys)
        {
            BorderSide type = (BorderSide)borderAttrs[key];
            // Start and end are both 0 for these entries, since they describe one attribute set
            // rather than a row range.
            borderList.Add(new CellEntry2(0, 0, type, key));
        }
        WriteEntries(borderList, doc, converter, sorter);
    }

    static internal void CollectRows(CellFormatList rows, SprmCode doc, ISprmSerializer converter)
    {
        CollectRows(rows, doc, converter, DefaultSorter);
    }

    static internal void CollectRows(CellFormatList rows, SprmCode doc, ISprmSerializer converter, IComparer sorter)
    {
        ArrayList maps;
        ArrayList entries;
        BorderSide usedSides;

        maps = new ArrayList();
        usedSides = 0;
        // Each row becomes a map from its combined side flags (as int) to the shared value, and
        // usedSides collects the union of every flag seen.
        for (int i = 0; i < rows.Count; ++i)
        {
            Hashtable borderAttrs = CollectBorders((WordAttrCollection)rows.rxv(i), doc, converter);
            AttributeMap val = new AttributeMap();
            foreach (object attr in borderAttrs.Keys)
            {
                BorderSide flags = (BorderSide)borderAttrs[attr];
                val.qca((int)flags, attr);
                usedSides |= flags;
            }
            maps.Add(val);
        }

        entries = new ArrayList();
        // Walks every numeric flag value from 0 up to the union, so each combination a row may
        // have stored is tried; BuildEntries drops runs whose value is null.
        for (BorderSide side = 0; side <= usedSides; ++side)
        {
            entries.AddRange(BuildEntries(maps, (int)side));
        }

        WriteEntries(entries, doc, converter, sorter);
    }

    static private void WriteEntries(ArrayList faked, SprmCode doc, ISprmSerializer converter, IComparer sorter)
    {
        // A null sorter keeps entries in the order they were built.
        if (sorter != null)
            faked.Sort(sorter);

        foreach (CellEntry2 val in faked)
            converter.__n5feceb66ffc86f38d952786c(doc, 
                val.dks(), val.dkt(), val.dku(), val.dkv());
    }

    /// <summary>
    /// Run-length grouping: neighbouring items with equal values (object.Equals) form one entry
    /// whose end index is exclusive, and null-valued runs are dropped. For example, values A, A, B,
    /// null, B give (0,2,A), (2,3,B) and (4,5,B). It reads bdrs[0] first, so the list must not be
    /// empty.
    /// </summary>
    static private ArrayList BuildEntries(ArrayList bdrs, int bType)
    {
        ArrayList faked = new ArrayList();

        object topUsed = ToAttributeMap(bdrs[0]).qby(bType);
        // For key 3010 a non-zero twip width overrides the map value and is converted to points at
        // 20 twips each, so 1440 twips gives 72f.
        if (bType == 3010 && (bdrs[0] as CellFormat).TwipCellWidth != 0)
            topUsed = (bdrs[0] as CellFormat).TwipCellWidth / 20f;
        int first = 0;

        for (int i = 1; i < bdrs.Count; ++i)
        {
            object bottomUsed = ToAttributeMap(bdrs[i]).qby(bType);
            if (bType == 3010 && (bdrs[i] as CellFormat).TwipCellWidth != 0)
                bottomUsed = (bdrs[i] as CellFormat).TwipCellWidth / 20f;
            // A change of value closes the current run at i and opens a new one there.
            if (!object.Equals(topUsed, bottomUsed))
            {
                if (topUsed != null)
                    faked.Add(new CellEntry2(first, i, (BorderSide)bType, topUsed));
                topUsed = bottomUsed;
                first = i;
            }
        }
        // Closes the last run at the end of the list.
        if (topUsed != null)
            faked.Add(new CellEntry2(first, bdrs.Count, (BorderSide)bType, topUsed));
        return faked;
    }

    /// <summary>
    /// CellFormat items get a fresh map filled from their properties under fixed keys; anything
    /// else is cast, giving null if it is not an AttributeMap.
    /// </summary>
    static private AttributeMap ToAttributeMap(object attrs)
    {
        AttributeMap rval;

        if (attrs is CellFormat)
        {
            CellFormat cell = attrs as CellFormat;
            rval = new AttributeMap();
            rval.qca(6, cell.CellScaling);

            rval.qca(3014, (WidthType)cell.WidthUnit);
            rval.qca(3012, cell.CellWidth);

            rval.qca(3040, cell.HorizontalMerge);
            rval.qca(3030, cell.VerticalMerge);

            rval.qca(1, cell.Borders);
            rval.qca(3170, cell.Shading);
            rval.qca(2, cell.Paddings);
            rval.qca(3180, cell.TextWrap);
            rval.qca(3220, cell.HideMark);
            rval.qca(3190, cell.FitText);

            rval.qca(3050, cell.TextDirection);
            rval.qca(3060, cell.VerticalAlignment);
            rval.qca(10010, cell.FormatRevision);
        }
        else
            rval = attrs as AttributeMap;
        return rval;
    }

    /// <summary>
    /// Maps each distinct side value to the OR of the sides carrying it, so equal top and bottom
    /// values give one key holding Top|Bottom. Keys match through the values' Equals and
    /// GetHashCode.
    /// </summary>
    static private Hashtable CollectBorders(WordAttrCollection attrs, SprmCode doc, ISprmSerializer converter)
    {
        Hashtable rval = new Hashtable();

        CollectBorder(rval, attrs, doc, BorderSide.Top, converter);
        CollectBorder(rval, attrs, doc, BorderSide.Bottom, converter);
        CollectBorder(rval, attrs, doc, BorderSide.Left, converter);
        CollectBorder(rval, attrs, doc, BorderSide.Right, converter);
        return rval;
    }

    static private void CollectBorder(Hashtable rval, WordAttrCollection attrs, SprmCode doc, BorderSide brcType, ISprmSerializer converter)
    {
        // The serializer translates the side into the attribute key to look up.
        int brcKey = converter.__n5feceb66ffc86f38d952786c(doc, brcType);
        object attribute = attrs.dcj(brcKey);

        // With SamePaddingsAsTable set, these four keys count as unset, so they add nothing.
        if (attrs is CellFormat && (attrs as CellFormat).SamePaddingsAsTable)
        {
            switch (brcKey)
            {
                case 3100:
                case 3070:
                case 3090:
                case 3080:
                    attribute = null;
                    break;
            }
        }
        if (attribute == null)
            return;
        // A value already present from another side merges its flags instead of replacing them.
        if (rval[attribute] != null)
            brcType |= (BorderSide)rval[attribute];
        rval[attribute] = brcType;
    }
}
