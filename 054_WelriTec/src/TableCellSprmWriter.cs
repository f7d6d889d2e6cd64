/*
 * Turns table cell formatting into sprm calls on an ISprmSetter. Cell lists are split into runs of
 * consecutive cells that share a value for one attribute key, and each run becomes an AlignedSprm
 * with a start index, an exclusive end index, an align and a value. Attribute collections are
 * queried side by side (Left, Right, Top, Bottom) through the setter's key mapping, and sides with
 * an equal value merge into one combined align. WriteEntries sorts the entries when a comparer is
 * given, by default with AlignedSprmComparer, then passes each one to SetSprm.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class TableCellSprmWriter
{
    private static readonly System.Collections.IComparer DefaultComparer;

    private TableCellSprmWriter()
    {
        
    }

    /// <summary>
    /// The key is cast to CellAlign for every entry, and the null comparer keeps entries in cell
    /// order.
    /// </summary>
    internal static void WriteCellSprms(CellFormatList cells, int key, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter)
    {
        WriteEntries(BuildEntries((System.Collections.ArrayList)cells, key), code, setter, null);
    }

    internal static void WriteSprmsSorted(WelriTec.Formatting.WordAttrCollection attrs, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter)
    {
        WriteAlignedSprms(attrs, code, setter, DefaultComparer);
    }

    /// <summary>
    /// Each distinct value yields one entry with start and end 0, and its align carries every side
    /// that had that value.
    /// </summary>
    internal static void WriteAlignedSprms(WelriTec.Formatting.WordAttrCollection attrs, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter, System.Collections.IComparer comparer)
    {
        System.Collections.Hashtable values = CollectAlignedValues(attrs, code, setter);
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        foreach (object value in values.Keys)
        {
            WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign align = (WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign)values[value];
            entries.Add(new AlignedSprm(0, 0, align, value));
        }

        WriteEntries(entries, code, setter, comparer);
    }

    internal static void WriteCellSprmsDefault(CellFormatList cells, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter)
    {
        WriteCellSprmsSorted(cells, code, setter, DefaultComparer);
    }

    /// <summary>
    /// First a store per cell maps each combined align to its value, and usedAligns collects the OR
    /// of all of them. Because that OR is at least every align it contains, the loop from None to
    /// usedAligns reaches each combined align that any cell used. For each one, BuildEntries forms
    /// runs across the cells.
    /// </summary>
    internal static void WriteCellSprmsSorted(CellFormatList cells, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter, System.Collections.IComparer comparer)
    {
        System.Collections.ArrayList cellValues = new System.Collections.ArrayList();
        WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign usedAligns = WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign.None;
        for (int index = 0; index < cells.Count; index++)
        {
            System.Collections.Hashtable values = CollectAlignedValues((WelriTec.Formatting.WordAttrCollection)cells.GetItem(index), code, setter);
            IndexedValueStore store = new IndexedValueStore();
            foreach (object value in values.Keys)
            {
                WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign align = (WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign)values[value];
                store.SetValue((int)align, value);
                usedAligns |= align;
            }

            cellValues.Add(store);
        }

        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        for (WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign align = WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign.None; (int)align <= (int)usedAligns; align++)
        {
            entries.AddRange(BuildEntries(cellValues, (int)align));
        }

        WriteEntries(entries, code, setter, comparer);
    }

    private static void WriteEntries(System.Collections.ArrayList entries, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter, System.Collections.IComparer comparer)
    {
        // Sorting happens in place, and without a comparer the entries keep the order in which
        // they were built.
        if (comparer != null)
        {
            entries.Sort(comparer);
        }

        foreach (AlignedSprm entry in entries)
        {
            setter.SetSprm(code, entry.StartIndex, entry.EndIndex, entry.Align, entry.Value);
        }
    }

    /// <summary>
    /// Groups cells into runs of equal values and skips runs whose value is null. For values
    /// A,A,B,null,B this gives (0,2,A), (2,3,B) and (4,5,B). The first cell is read
    /// unconditionally, so the list must not be empty.
    /// </summary>
    private static System.Collections.ArrayList BuildEntries(System.Collections.ArrayList cells, int key)
    {
        System.Collections.ArrayList entries = new System.Collections.ArrayList();
        object current = GetCellValues(cells[0]).GetValue(key);
        // For key 3010 a nonzero TwipCellWidth replaces the stored value with the width in points,
        // so 1440 twips becomes 72.
        if (key == 3010 && (cells[0] as WelriTec.Formatting.CellFormat).TwipCellWidth != 0)
        {
            current = (cells[0] as WelriTec.Formatting.CellFormat).TwipCellWidth / 20f;
        }

        int start = 0;
        for (int index = 1; index < cells.Count; index++)
        {
            object value = GetCellValues(cells[index]).GetValue(key);
            if (key == 3010 && (cells[index] as WelriTec.Formatting.CellFormat).TwipCellWidth != 0)
            {
                value = (cells[index] as WelriTec.Formatting.CellFormat).TwipCellWidth / 20f;
            }

            // The comparison uses object.Equals, so boxed values match by value and two nulls
            // count as equal.
            if (object.Equals(current, value))
            {
                continue;
            }

            if (current != null)
            {
                // The end index is exclusive: it is the index of the first cell whose value
                // differs.
                entries.Add(new AlignedSprm(start, index, (WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign)key, current));
            }

            current = value;
            start = index;
        }

        if (current != null)
        {
            entries.Add(new AlignedSprm(start, cells.Count, (WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign)key, current));
        }

        return entries;
    }

    /// <summary>
    /// A CellFormat is copied into a fresh store under fixed numeric keys, with nothing stored
    /// under 3010. Any other item is used as an IndexedValueStore directly.
    /// </summary>
    private static IndexedValueStore GetCellValues(object item)
    {
        IndexedValueStore values = new IndexedValueStore();
        if (!(item is WelriTec.Formatting.CellFormat))
        {
            values = item as IndexedValueStore;
            return values;
        }

        WelriTec.Formatting.CellFormat format = item as WelriTec.Formatting.CellFormat;
        values.SetValue(6, format.CellScaling);
        values.SetValue(3014, (WelriTec.WidthType)format.WidthUnit);
        values.SetValue(3012, format.CellWidth);
        values.SetValue(3040, format.HorizontalMerge);
        values.SetValue(3030, format.VerticalMerge);
        values.SetValue(1, format.Borders);
        values.SetValue(3170, format.Shading);
        values.SetValue(2, format.Paddings);
        values.SetValue(3180, format.TextWrap);
        values.SetValue(3190, format.FitText);
        values.SetValue(3050, format.TextDirection);
        values.SetValue(3060, format.VerticalAlignment);
        values.SetValue(10010, format.FormatRevision);
        return values;
    }

    /// <summary>
    /// The resulting table maps each attribute value to the OR of every side that returned it.
    /// </summary>
    private static System.Collections.Hashtable CollectAlignedValues(WelriTec.Formatting.WordAttrCollection attrs, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, ISprmSetter setter)
    {
        System.Collections.Hashtable values = new System.Collections.Hashtable();
        AddAlignedValue(values, attrs, code, WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign.Left, setter);
        AddAlignedValue(values, attrs, code, WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign.Right, setter);
        AddAlignedValue(values, attrs, code, WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign.Top, setter);
        AddAlignedValue(values, attrs, code, WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign.Bottom, setter);
        return values;
    }

    private static void AddAlignedValue(System.Collections.Hashtable values, WelriTec.Formatting.WordAttrCollection attrs, WelriTec.Documents.Converters.BinaryDoc.SprmCode code, WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign align, ISprmSetter setter)
    {
        // The setter translates the sprm code and side into the attribute key that is looked up.
        int key = setter.GetAttributeKey(code, align);
        object value = attrs.GetAttr(key);
        // When the CellFormat has SamePaddingsAsTable set, keys 3070, 3080, 3090 and 3100 are
        // dropped, so those sides produce no entry.
        if (attrs is WelriTec.Formatting.CellFormat && (attrs as WelriTec.Formatting.CellFormat).SamePaddingsAsTable)
        {
            if (key == 3070 || key == 3080 || key == 3090 || key == 3100)
            {
                value = null;
            }
        }

        if (value == null)
        {
            return;
        }

        // If Left and Right both return 5, then values[5] ends up as Left|Right, because the
        // Hashtable matches the keys by Equals and the hash code.
        if (values[value] != null)
        {
            align |= (WelriTec.Documents.Converters.BinaryDoc.Tables.CellAlign)values[value];
        }

        values[value] = align;
    }

    /// <summary>
    /// The default comparer is created once and shared by every sorted write.
    /// </summary>
    static TableCellSprmWriter()
    {
        DefaultComparer = new AlignedSprmComparer();
    }
}
