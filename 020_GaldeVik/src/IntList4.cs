/*
 * A list of ints that grows with zeros when indexed past its end, plus helpers for copying,
 * slicing, summing and finding the minimum and maximum. Only code that uses the IntList4 type sees
 * the growing indexer, because it hides the List indexer with new. foreach loops and List methods
 * use the normal behaviour. SumRange throws on out-of-range bounds, while Slice returns null for
 * them.
 */
using System;
using System.Collections.Generic;
using GaldeVik.WebUI;

internal class IntList4 : List<int>
{
    internal IntList4()
    {
    }

    internal IntList4(int capacity) : base(capacity)
    {
    }

    internal IntList4 CopyRange(int index, int count)
    {
        IntList4 result = new IntList4(count);
        int[] items = new int[count];
        // List.CopyTo throws if index and count go beyond the list, so CopyRange does not grow the
        // list.
        CopyTo(index, items, 0, count);
        result.AddRange(items);
        return result;
    }

    internal new int this[int index]
    {
        get
        {
            // Reading past the end appends zeros up to and including index. For example, reading
            // index 5 of an empty list leaves it with 6 zeros. A negative index still throws from
            // the base indexer.
            if (index >= Count)
            {
                AddRange(new int[index - Count + 1]);
            }
            return base[index];
        }
        set
        {
            if (index >= Count)
            {
                AddRange(new int[index - Count + 1]);
            }
            base[index] = ToInt(value);
        }
    }

    internal int[] ToIntArray()
    {
        return ToArray();
    }

    private int ToInt(object value)
    {
        return Convert.ToInt32(value);
    }

    internal int Size
    {
        get
        {
            return Count;
        }
    }

    internal int Minimum()
    {
        // An empty list throws here instead of returning the int.MaxValue start value.
        if (Count == 0)
        {
            throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("ᐿᑁᐷᑉᑍᑏᑑᐸᑕᑗᑚᐱᑞᑐᑣᑫᑭᑯᑨᑧᐺᑲᑨᑻᑽᑿᐾᑹᑱᒃᑴᑶᒂᑺᑼᑾᑷᑹᑳᑽᑿᑲᑴᑶᑰᑲᐽᑉᑑᒄᐽᑔᐹᑊᒍᒏᐸᒐᒒᑏᒔᒌᑑᒈᑶᒓᑕᑗᑙᑛᑣᑍᑘᑗᑊᒃ", 9));
        }
        int minimum = int.MaxValue;
        foreach (int item in this)
        {
            if (minimum > item)
            {
                minimum = item;
            }
        }
        return minimum;
    }

    internal int Maximum()
    {
        // An empty list throws here instead of returning the int.MinValue start value.
        if (Count == 0)
        {
            throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("ᐾᐧᐾᐣᐪᐷᐳᐲᐸᐰᐮᐧᐴᐦᐯᐪᑃᐭᑁᐯᑀᑂᐥᑊᐽᑀᑀᐤᐪᐷᑊᐥᑊᑊᑅᐺᐼᑌᐾᐰᑎᐫᑐᑗᐲᐨ", 14));
        }
        int maximum = int.MinValue;
        foreach (int item in this)
        {
            if (maximum < item)
            {
                maximum = item;
            }
        }
        return maximum;
    }

    internal bool SequenceEquals(IntList4 other)
    {
        if (other == null)
        {
            return false;
        }
        if (other.Count != Count)
        {
            return false;
        }
        // The counts are already equal, so this[i] stays in range and never grows either list.
        for (int i = 0; i < other.Count; i++)
        {
            if (other[i] != this[i])
            {
                return false;
            }
        }
        return true;
    }

    internal int Sum()
    {
        int sum = 0;
        foreach (int item in this)
        {
            sum += item;
        }
        return sum;
    }

    /// <summary>
    /// Both bounds must be existing indexes. They are inclusive, and reversed bounds are swapped,
    /// so SumRange(3, 1) adds items 1 through 3.
    /// </summary>
    internal int SumRange(int start, int end)
    {
        if ((start < 0) || (start > Count - 1) || (end < 0) || (end > Count - 1))
        {
            throw new IndexOutOfRangeException(BarCodeHtmlHelper.DecodeString("ᐲᐱᐴᑌᑖᐼᑊᑀᑀᐤᐪᐷᑊᐥᑊᑊᑅᐺᐼᑌᐾᐰᑎᐫᑐᑗᐲᐮᐫᑃᐺᐽᐷᑀᐳᑂᐺᑆᑀᑑᑖᑌᑎᑎᐱᑅᐧᐭᐷᑑᑉᑚᑏᐷᑂᑋᑜᑗᑊᑖᑘᑑᐷᑉᑟᐬᐮᐿᑡᑡᐫᑀᐭ", 1));
        }
        int low = start;
        int high = end;
        if (high < low)
        {
            int swap = high;
            high = low;
            low = swap;
        }
        int sum = 0;
        // The sum is not checked for overflow, so large totals wrap.
        for (int i = low; i <= high; i++)
        {
            sum += this[i];
        }
        return sum;
    }

    /// <summary>
    /// Any bound outside 0..Count-1 gives null rather than an exception. Bounds are inclusive and
    /// swapped when reversed, and the result is a new list.
    /// </summary>
    internal IntList4 Slice(int start, int end)
    {
        if (start < 0)
        {
            return null;
        }
        if (end < 0)
        {
            return null;
        }
        if (start > Count - 1)
        {
            return null;
        }
        if (end > Count - 1)
        {
            return null;
        }
        if (end < start)
        {
            int swap = end;
            end = start;
            start = swap;
        }
        IntList4 result = new IntList4();
        for (int i = start; i <= end; i++)
        {
            result.Add(this[i]);
        }
        return result;
    }
}
