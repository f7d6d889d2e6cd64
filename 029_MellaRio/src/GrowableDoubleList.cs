/*
 * Append-only list of doubles kept in an array that grows on demand, with range removal and a
 * trimmed copy-out.
 */
using System;
internal class GrowableDoubleList
{
    private double[] items;
    private int growBy;
    private int count;
    public GrowableDoubleList(int capacity, int growBy)
    {
        items = new double[capacity];
        this.growBy = growBy;
    }
    public void Add(double value)
    {
        if (count == items.Length)
        {
            // A positive growBy adds that many slots; otherwise capacity doubles, e.g. capacity 0
            // grows to 1, then 2, then 4.
            int i = ((growBy > 0) ? growBy : Math.Max(count, 1));
            double[] a = new double[count + i];
            Array.Copy((Array)items, 0, (Array)a, 0, count);
            items = a;
        }
        items[count++] = value;
    }
    /// <summary>
    /// end is exclusive: with count 5, RemoveRange(1, 3) moves items 3 and 4 into slots 1 and 2,
    /// leaving count 3.
    /// </summary>
    public void RemoveRange(int start, int end)
    {
        if (count > end)
        {
            Array.Copy((Array)items, end, (Array)items, start, count - end);
        }
        count -= end - start;
    }
    public double[] ToArray()
    {
        double[] array = new double[count];
        Array.Copy((Array)items, 0, (Array)array, 0, count);
        return array;
    }
    public int Count
    {
        get
        {
            return count;
        }
    }
    /// <summary>
    /// Backing array, which can be longer than Count and is replaced whenever Add grows it.
    /// </summary>
    public double[] Items
    {
        get
        {
            return items;
        }
    }
    public double this[int index]
    {
        get
        {
            return items[index];
        }
    }
}
