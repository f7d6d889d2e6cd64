/*
 * Integer list that adds index accessors, a maximum, a sum and element-by-element comparison on
 * top of List<int>.
 */
using System;
using System.Collections.Generic;

internal class IntList2 : List<int>
{
    /// <summary>
    /// ValueAt, ᜀ and Get each simply return the element through the hiding indexer below.
    /// </summary>
    internal int ValueAt(int index) { return this[index]; }
    internal int ᜀ(int index) { return this[index]; }

    internal int Get(int index) { return this[index]; }

    internal IntList2()
    {
    }

    internal IntList2(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// Hides the List&lt;int&gt; indexer with new, so code holding the object as a List&lt;int&gt;
    /// reaches the base indexer directly. The setter routes the value through Convert.ToInt32.
    /// </summary>
    internal new int this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = this.ToInteger(value);
        }
    }

    internal int[] ToIntArray()
    {
        return base.ToArray();
    }

    internal int FindMax()
    {
        int num = 0;
        // An empty list throws IndexOutOfRangeException instead of returning a value.
        if (this.Count == 0)
        {
            throw new IndexOutOfRangeException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ѩҫԭӯֶֺ֩ײ݉ۻݥޯߩࣺ࣋ࣝभृ大", 6));
        }
        // Starting from int.MinValue means a list holding only int.MinValue still returns that
        // value.
        num = int.MinValue;
        foreach (int current in this)
        {
            if (current >= num)
            {
                num = current;
            }
        }
        return num;
    }

    internal bool EqualsSequence(IntList2 other)
    {
        if (other == null)
        {
            return false;
        }
        // Lists of different lengths return false at once. Equal lengths are compared position by
        // position, so order matters.
        if (other.Count != this.Count)
        {
            return false;
        }
        for (int i = 0; i < other.Count; i++)
        {
            if (other[i] != this[i])
            {
                return false;
            }
        }
        return true;
    }

    internal bool EqualsSequence(sprᤸ other)
    {
        // Copies the ints enumerated from other into a new list, so the IntList2 overload does the
        // actual comparison.
        IntList2 copy = new IntList2();
        foreach (int num in other)
        {
            copy.Add(num);
        }
        return this.EqualsSequence(copy);
    }

    internal int Sum()
    {
        int num = 0;
        foreach (int current in this)
        {
            num += current;
        }
        return num;
    }

    private int ToInteger(object value)
    {
        return Convert.ToInt32(value);
    }
}
