/*
 * Holds a double array with a used length and formats the first length values as one tab-separated
 * line.
 */
using System.Text;

internal class NumericRow
{
    private double[] values;
    private int length;

    public override string ToString()
    {
        StringBuilder builder;
        builder = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            builder.Append(values[i]);
            // No tab follows the last value, so values 1.5 and 2 give 1.5, a tab, then 2. A length
            // of 0 gives an empty string.
            if (i != length - 1)
            {
                builder.Append('\t');
            }
        }

        return builder.ToString();
    }

    internal int Length
    {
        get
        {
            return length;
        }
    }

    internal double this[int index]
    {
        get
        {
            return values[index];
        }
    }
}
