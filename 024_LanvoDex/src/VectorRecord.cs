/*
 * Read-only sequence of doubles whose ToString joins the first Count values with tabs and no
 * trailing tab. For example, 1 and 2.5 give "1\t2.5".
 */
using System.Text;

internal class VectorRecord
{
    internal int Count
    {
        get
        {
            return count;
        }
    }
    internal double this[int index]
    {
        get
        {
            return values[index];
        }
    }
    public override string ToString()
    {
        var builder = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            builder.Append(values[i]);
            if (i != count - 1)
            {
                builder.Append('\t');
            }
        }
        return builder.ToString();
    }
    private double[] values;
    private int count;
}
