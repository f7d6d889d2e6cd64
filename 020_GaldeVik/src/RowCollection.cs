using System.Collections.Generic;

/// <summary>
///  Collection of rows
/// </summary>
internal class RowCollection : List<IntList4>
{
    internal RowCollection()
    {
    }

    internal RowCollection(int capacity)
        : base(capacity)
    {
    }

    /// <summary>
    ///   Gets or sets the row at the specified index.
    ///   <para>The collection grows with empty entries when the index
    /// lies beyond its end</para>
    /// </summary>
    internal new IntList4 this[int index]
    {
        get
        {
            checked
            {
                if (index >= Count)
                {
                    AddRange(new IntList4[index - Count + 1]);
                }

                return base[index];
            }
        }
        set
        {
            checked
            {
                if (index >= Count)
                {
                    AddRange(new IntList4[index - Count + 1]);
                }

                base[index] = value;
            }
        }
    }

    internal IntList4[] ToRowArray()
    {
        return ToArray();
    }

    internal IntList4 Flatten()
    {
        IntList4 result = new IntList4();
        foreach (IntList4 item in this)
        {
            foreach (int value in item)
            {
                result.Add(value);
            }
        }

        return result;
    }
}
