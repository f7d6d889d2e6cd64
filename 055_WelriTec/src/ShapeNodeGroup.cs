using System;

using WelriTec.Collections;

/// <summary>
/// Group of shape nodes compared by priority.
/// </summary>
internal class ShapeNodeGroup : IComparable
{

    private int priority;

    private ShapeNode[] entries;

    /// <summary>
    /// Return a 32-bit signed integer indicating the result of a value
    /// comparison.A positive value indicates this object comes later 
    /// than the argument obj.
    /// 0 indicates the two object are equal.
    /// A negative value indicates this object comes first.
    /// </summary>
    /// <param name="obj">
    /// The object to compare.
    /// </param>
    /// <returns>
    /// A signed number indicating the values of both object.
    /// </returns>
    public int CompareTo(object obj)
    {
        if (obj is ShapeNodeGroup)
        {
            return priority.CompareTo(((ShapeNodeGroup)obj).Priority);
        }

        throw new ArgumentException(ColumnCollection.b("", 4));
    }

    /// <summary>
    /// Gets or sets the priority.
    /// </summary>
    internal int Priority
    {
        get { return priority; }
        set { priority = value; }
    }

    /// <summary>
    /// Gets or sets the entries.
    /// </summary>
    internal ShapeNode[] Entries
    {
        get { return entries; }
        set { entries = value; }
    }
}
