/*
 * Wraps the first count entries of a double array, offering their count, indexed reads and a
 * tab-separated string form.
 */
using System.Text;

internal class DoubleVector
{
    private double[] values;
    private int count;

    public override string ToString()
    {
        StringBuilder value = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            value.Append(values[i]);
            // A tab goes only between values, never after the last one.
            if (i != count - 1)
            {
                value.Append('\t');
            }
        }
        return value.ToString();
    }

    internal int Count
    {
        get { return count; }
    }

    internal double this[int index]
    {
        get { return values[index]; }
    }
}
