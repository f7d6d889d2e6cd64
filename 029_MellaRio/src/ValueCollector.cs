/*
 * Collects values paired with row indices into per-kind buckets, then returns the indices grouped
 * by kind and sorted. Add(object) routes each value. Nulls get their own list when Ordered is set
 * and become 0 otherwise. Numbers, text and errors are insertion-sorted, booleans keep arrival
 * order, and other types fall back to their ToString text. ToArray joins the buckets into an array
 * sized by the running count, in ascending order when Reversed is true and in the flipped order
 * otherwise. Clear empties the buckets so the instance can be filled again.
 */
using System;
using System.Collections;

internal class ValueCollector
{
    /// <summary>
    /// When true, null values keep their own bucket; when false they are counted as the number 0.
    /// </summary>
    internal bool Ordered;
    internal bool Reversed;
    /// <summary>
    /// Buckets other than numberEntries may be null until their first entry; numberEntries is
    /// created in the constructor and only ever cleared, so Add(double) uses it without a null
    /// check.
    /// </summary>
    private ArrayList textEntries;
    private ArrayList numberEntries;
    private ArrayList trueIndices;
    private ArrayList falseIndices;
    private ArrayList nullIndices;
    /// <summary>
    /// Number of Add(object) calls since construction or Clear, nulls included; it sets the length
    /// of the ToArray result.
    /// </summary>
    private int count;
    private ArrayList errorEntries;

    internal ValueCollector(bool ordered, bool reversed)
    {
        numberEntries = new ArrayList();
        Ordered = ordered;
        Reversed = reversed;
        if (!ordered)
        {
            textEntries = new ArrayList();
        }
    }

    internal void Add(object value, int index)
    {
        count++;
        if (value == null)
        {
            // Unordered collectors turn null into 0, so it sorts among the numbers.
            if (Ordered)
            {
                if (nullIndices == null)
                {
                    nullIndices = new ArrayList();
                }
                nullIndices.Add(index);
                return;
            }
            value = 0d;
        }
        // Error values are caught here so they reach their own priority-sorted bucket instead of
        // the TypeCode switch.
        if (value is ErrorValue2)
        {
            Add((ErrorValue2)value, index);
            return;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                Add((bool)value, index);
                break;
            // Int32 and Decimal values are converted to double so that all numbers share one
            // sorted bucket.
            case TypeCode.Int32:
                Add((int)value, index);
                break;
            case TypeCode.Double:
                Add((double)value, index);
                break;
            case TypeCode.DateTime:
                // Dates are added as the result of FormatDetector.ToSerialDate rather than as
                // DateTime.
                Add(FormatDetector.ToSerialDate((DateTime)value, false), index);
                break;
            case TypeCode.String:
                Add((string)value, index);
                break;
            case TypeCode.Decimal:
                Add((double)(decimal)value, index);
                break;
            // Any other type is sorted as text by its ToString result.
            default:
                Add(value.ToString(), index);
                break;
        }
    }

    /// <summary>
    /// Insertion sort: the entry goes before the first entry with a strictly greater value, so
    /// equal values keep arrival order. Example: adding 3 at index 0 and then 1 at index 2 gives
    /// [1@2, 3@0]. Each insert scans the list, so adding n numbers takes up to n² comparisons.
    /// </summary>
    private void Add(double value, int index)
    {
        ValueEntry entry = default(ValueEntry);
        entry.Value = value;
        entry.Index = index;
        bool inserted = false;
        for (int i = 0; i < numberEntries.Count; i++)
        {
            ValueEntry current = (ValueEntry)numberEntries[i];
            if (value < current.Value)
            {
                numberEntries.Insert(i, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            numberEntries.Add(entry);
        }
    }

    /// <summary>
    /// Uses the same insertion scheme as Add(double), ordered by
    /// SpreadsheetUtilities.ComparePriority; a new entry lands before the first one it compares
    /// below, so ties keep arrival order.
    /// </summary>
    private void Add(ErrorValue2 value, int index)
    {
        if (errorEntries == null)
        {
            errorEntries = new ArrayList();
        }
        AxisRef entry = default(AxisRef);
        entry.Owner = value;
        entry.Index = index;
        bool inserted = false;
        for (int i = 0; i < errorEntries.Count; i++)
        {
            AxisRef current = (AxisRef)errorEntries[i];
            if (SpreadsheetUtilities.ComparePriority(value, current.Owner) < 0)
            {
                errorEntries.Insert(i, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            errorEntries.Add(entry);
        }
    }

    /// <summary>
    /// Text is insertion-sorted: a new entry goes before the first name for which string.Compare
    /// returns -1, and otherwise at the end. The index is stored in the Value field of
    /// ColorSetting.
    /// </summary>
    private void Add(string value, int index)
    {
        if (textEntries == null)
        {
            textEntries = new ArrayList();
        }
        ColorSetting entry = default(ColorSetting);
        entry.Name = value;
        entry.Value = index;
        bool inserted = false;
        for (int i = 0; i < textEntries.Count; i++)
        {
            ColorSetting current = (ColorSetting)textEntries[i];
            if (string.Compare(value, current.Name) == -1)
            {
                textEntries.Insert(i, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            textEntries.Add(entry);
        }
    }

    /// <summary>
    /// Booleans are not sorted; their indices are appended to the true or false list in arrival
    /// order.
    /// </summary>
    private void Add(bool value, int index)
    {
        if (value)
        {
            if (trueIndices == null)
            {
                trueIndices = new ArrayList();
            }
            trueIndices.Add(index);
        }
        else
        {
            if (falseIndices == null)
            {
                falseIndices = new ArrayList();
            }
            falseIndices.Add(index);
        }
    }

    /// <summary>
    /// Ordered and Reversed are kept. numberEntries is emptied rather than dropped because
    /// Add(double) relies on it existing, while the other buckets are recreated on demand.
    /// </summary>
    internal void Clear()
    {
        textEntries = null;
        numberEntries.Clear();
        falseIndices = null;
        trueIndices = null;
        nullIndices = null;
        errorEntries = null;
        count = 0;
    }

    internal int[] ToArray()
    {
        int[] result = new int[count];
        int position = 0;

        // Reversed output is ascending: numbers, text, false, true, errors, then nulls, each
        // bucket read in stored order. Example: 3@0, "b"@1, 1@2, true@3 and null@4 with Ordered
        // set give [2, 0, 1, 3, 4].
        if (Reversed)
        {
            if (numberEntries != null)
            {
                for (int i = 0; i < numberEntries.Count; i++)
                {
                    ValueEntry entry = (ValueEntry)numberEntries[i];
                    result[position++] = entry.Index;
                }
            }
            if (textEntries != null)
            {
                for (int i = 0; i < textEntries.Count; i++)
                {
                    ColorSetting entry = (ColorSetting)textEntries[i];
                    result[position++] = entry.Value;
                }
            }
            if (falseIndices != null)
            {
                for (int i = 0; i < falseIndices.Count; i++)
                {
                    result[position++] = (int)falseIndices[i];
                }
            }
            if (trueIndices != null)
            {
                for (int i = 0; i < trueIndices.Count; i++)
                {
                    result[position++] = (int)trueIndices[i];
                }
            }
            if (errorEntries != null)
            {
                for (int i = 0; i < errorEntries.Count; i++)
                {
                    AxisRef entry = (AxisRef)errorEntries[i];
                    result[position++] = entry.Index;
                }
            }
            if (nullIndices != null)
            {
                for (int i = 0; i < nullIndices.Count; i++)
                {
                    result[position++] = (int)nullIndices[i];
                }
            }
            return result;
        }

        // Otherwise the group order is flipped and the sorted buckets are read backwards, so the
        // values come out descending with nulls first; the same example gives [4, 3, 1, 0, 2]. The
        // boolean and null lists are still read forward and keep arrival order, while ties among
        // numbers, text or errors come out in reverse arrival order.
        if (nullIndices != null)
        {
            for (int i = 0; i < nullIndices.Count; i++)
            {
                result[position++] = (int)nullIndices[i];
            }
        }
        if (errorEntries != null)
        {
            for (int i = errorEntries.Count - 1; i >= 0; i--)
            {
                AxisRef entry = (AxisRef)errorEntries[i];
                result[position++] = entry.Index;
            }
        }
        if (trueIndices != null)
        {
            for (int i = 0; i < trueIndices.Count; i++)
            {
                result[position++] = (int)trueIndices[i];
            }
        }
        if (falseIndices != null)
        {
            for (int i = 0; i < falseIndices.Count; i++)
            {
                result[position++] = (int)falseIndices[i];
            }
        }
        if (textEntries != null)
        {
            for (int i = textEntries.Count - 1; i >= 0; i--)
            {
                ColorSetting entry = (ColorSetting)textEntries[i];
                result[position++] = entry.Value;
            }
        }
        if (numberEntries != null)
        {
            for (int i = numberEntries.Count - 1; i >= 0; i--)
            {
                ValueEntry entry = (ValueEntry)numberEntries[i];
                result[position++] = entry.Index;
            }
        }
        return result;
    }
}
