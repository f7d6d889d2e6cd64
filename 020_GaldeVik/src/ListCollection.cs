/*
 * Holds a growable list of floats that pads itself with zeros when an index past the end is read
 * or written, and adds slicing, copying and aggregate helpers. GetRange, SubList and Copy each
 * build a new ListCollection. Min, Max, SUM and Range scan the stored elements directly.
 */
using System;
using System.Collections.Generic;

internal class ListCollection : List<float>
{
    internal ListCollection()
    {
    }

    internal ListCollection(int capacity) : base(capacity)
    {
    }

    internal ListCollection(float[] values)
    {
        foreach (float value in values)
        {
            Add(value);
        }
    }

    /// <summary>
    /// Hides List.GetRange so the slice comes back as a ListCollection. CopyTo throws if index plus
    /// count runs past Count.
    /// </summary>
    internal new ListCollection GetRange(int index, int count)
    {
        float[] values = new float[count];
        CopyTo(index, values, 0, count);
        ListCollection items = new ListCollection(values);
        return items;
    }

    internal new float this[int index]
    {
        set
        {
            // Reading or writing index 5 on a 3-element list first appends three zeros, making
            // Count 6. Negative indexes are not padded, so the base indexer throws for them.
            if (index >= Count)
            {
                AddRange(new float[index - Count + 1]);
            }
            base[index] = ToFloat(value);
        }
        get
        {
            if (index >= Count)
            {
                AddRange(new float[index - Count + 1]);
            }
            return base[index];
        }
    }

    internal new float[] ToArray()
    {
        float[] targetArray = base.ToArray();
        return targetArray;
    }

    private float ToFloat(object value)
    {
        return (float)Convert.ToDouble(value);
    }

    internal int Length
    {
        get { return Count; }
    }

    internal float Min()
    {
        // Min and Max throw on an empty list rather than returning their float.MaxValue or
        // float.MinValue start values.
        if (Count == 0)
        {
            throw new IndexOutOfRangeException(GaldeVik.WebUI.BarCodeHtmlHelper.b("", 13));
        }

        float min = float.MaxValue;

        foreach (float i in this)
        {
            if (min > i) min = i;
        }

        return min;
    }

    internal float Max()
    {
        if (Count == 0)
        {
            throw new IndexOutOfRangeException(GaldeVik.WebUI.BarCodeHtmlHelper.b("", 18));
        }

        float max = float.MinValue;

        foreach (float i in this)
        {
            if (max < i) max = i;
        }

        return max;
    }

    internal float SUM()
    {
        // An empty list sums to 0.
        float sum = 0f;
        foreach (float i in this)
        {
            sum += i;
        }
        return sum;
    }

    /// <summary>
    /// Both bounds are inclusive element indexes and may come in either order, so Range(3, 1) sums
    /// elements 1, 2 and 3.
    /// </summary>
    internal float Range(int start, int end)
    {
        if (start < 0 || end < 0 || start > Count - 1 || end > Count - 1)
        {
            throw new IndexOutOfRangeException(GaldeVik.WebUI.BarCodeHtmlHelper.b("", 1));
        }

        int first = start;
        int last = end;
        if (last == first)
        {
            return this[first];
        }
        if (last < first)
        {
            first = end;
            last = start;
        }

        float sum = 0f;

        for (int i = first; i <= last; i++)
        {
            sum += this[i];
        }

        return sum;
    }

    internal ListCollection SubList(int offset, int range)
    {
        // Here range is an end index, not a count. A bound outside the list gives null instead of
        // an exception.
        if (offset < 0 || range < 0 || offset > Count - 1 || range > Count - 1)
        {
            return null;
        }

        if (range < offset)
        {
            int temp = range;
            range = offset;
            offset = temp;
        }

        var result = new ListCollection();
        for (var i = offset; i <= range; i++)
        {
            result.Add(this[i]);
        }

        return result;
    }

    internal ListCollection Copy()
    {
        var result = new ListCollection();
        foreach (float i in this)
        {
            result.Add(i);
        }
        return result;
    }
}
