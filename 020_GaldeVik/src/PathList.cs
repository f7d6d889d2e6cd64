/*
 * A list of sprᤸ entries whose indexer grows the list on demand. It adds index aliases, an array
 * copy, a merge of every entry's int values into one sprᤸ in list order, and lookups that pass
 * each entry to ᜀ on the given path.
 */
using GaldeVik;
using System.Collections.Generic;

internal class PathList : List<sprᤸ>
{
    internal sprᤸ GetAt(int index) { return this[index]; }
    internal sprᤸ GetEntry(int index) { return this[index]; }

    internal sprᤸ GetPath(int index) { return this[index]; }
    internal sprᤸ PathAt(int index) { return this[index]; }
    internal sprᤸ TableAt(int index) { return this[index]; }
    internal sprᤸ GetTable(int index) { return this[index]; }
    internal sprᤸ ᜀ(int index) { return this[index]; }

    internal PathList()
    {
    }

    internal PathList(int capacity)
        : base(capacity)
    {
    }

    /// <summary>
    /// Hides the List indexer, so growth applies only through a PathList reference. Reading or
    /// writing index 5 when Count is 2 first appends 4 default entries, making Count 6.
    /// </summary>
    internal new sprᤸ this[int index]
    {
        get
        {
            if (index >= Count)
                AddRange(new sprᤸ[index - Count + 1]);
            return base[index];
        }
        set
        {
            if (index >= Count)
                AddRange(new sprᤸ[index - Count + 1]);
            base[index] = value;
        }
    }

    internal sprᤸ[] ToPathArray()
    {
        return ToArray();
    }

    internal sprᤸ Flatten()
    {
        sprᤸ result = new sprᤸ();
        foreach (sprᤸ path in this)
        {
            foreach (int value in path)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Stops at the first entry for which path.ᜀ returns true; an empty list gives false.
    /// </summary>
    internal bool ContainsPath(sprᤸ path)
    {
        foreach (sprᤸ current in this)
        {
            if (path.ᜀ(current))
                return true;
        }
        return false;
    }

    internal int CountMatchingPaths(sprᤸ path)
    {
        int count = 0;
        foreach (sprᤸ current in this)
        {
            if (path.ᜀ(current))
                count++;
        }
        return count;
    }
}
