/*
 * A growable list of BitGrid objects that can also be copied out as a plain array.
 */
using System.Collections.Generic;

internal class BitGridCollection : System.Collections.Generic.List<BitGrid>
{
    internal BitGridCollection() { }
    internal BitGridCollection(int capacity) : base(capacity) { }

    internal BitGrid[] ToGridArray()
    {
        return base.ToArray();
    }

    /// <summary>
    /// Hides the List indexer, so it applies only through a BitGridCollection-typed reference; both
    /// paths reach the same items.
    /// </summary>
    internal new BitGrid this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = value;
        }
    }
}
