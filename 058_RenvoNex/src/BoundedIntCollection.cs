/*
 * Holds integers that are checked against a minimum and maximum on Add. When negatives are
 * allowed, the magnitude is checked instead, so the mirrored negative range is also accepted, and
 * the signed value is stored. The copy constructor takes the source's bounds and puts its items
 * straight into the underlying list without checking them again.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class BoundedIntCollection : CollectionBase
{
    private int minimum;
    private int maximum;
    private bool allowNegative;

    internal BoundedIntCollection(int minimum, int maximum, bool allowNegative)
    {
        this.minimum = minimum;
        this.maximum = maximum;
        this.allowNegative = allowNegative;
    }

    internal BoundedIntCollection(BoundedIntCollection source) : this(source.minimum, source.maximum, source.allowNegative)
    {
        foreach (object item in source)
        {
            base.List.Add(item);
        }
    }

    public int Add(int value)
    {
        string str;
        int num;
        if (this.allowNegative)
        {
            // Example: with bounds 1 to 10 and negatives allowed, -5 passes because its magnitude
            // is 5. int.MinValue makes Math.Abs throw OverflowException before the range check
            // runs.
            num = Math.Abs(value);
        }
        else
        {
            num = value;
        }
        if ((num < this.minimum) || (num > this.maximum))
        {
            if (this.allowNegative)
            {
                str = string.Format("The value should be from {0} to {1} or from {2} to {3}", new object[] { -this.maximum, -this.minimum, this.minimum, this.maximum });
            }
            else
            {
                str = string.Format("The value should be from {0} to {1}", this.minimum, this.maximum);
            }
            throw new ArgumentOutOfRangeException(str);
        }
        return base.List.Add(value);
    }

    public void AddRange(int[] values)
    {
        // Values are added one at a time, so an out-of-range element throws after the earlier
        // elements are already stored.
        for (int i = 0; i < values.Length; i++)
        {
            this.Add(values[i]);
        }
    }

    public bool Contains(int value)
    {
        return base.List.Contains(value);
    }

    public void Sort()
    {
        // Sorts the inner list in place, in ascending integer order.
        base.InnerList.Sort();
    }

    [SpecialName]
    public int GetValueAt(int index)
    {
        return (int) base.List[index];
    }

    [SpecialName]
    public void SetValueAt(int index, int value)
    {
        base.List[index] = value;
    }
}
