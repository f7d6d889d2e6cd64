/*
 * Static helpers converting between arrays and non-generic collections.
 */
using System.Collections;
using System.Collections.Specialized;

internal class CollectionConverter
{
    internal static ArrayList ToArrayList(object[] items)
    {
        return new ArrayList(items);
    }

    internal static double[] ToDoubleArray(ArrayList list)
    {
        // This fails when any element is not a double.
        return (double[])list.ToArray(typeof(double));
    }

    internal static object GetSyncRoot(ICollection collection)
    {
        return collection.SyncRoot;
    }

    internal static Hashtable CreateCaseInsensitiveHashtable()
    {
        // Keys compare ignoring case, so "Key" and "KEY" address one entry.
        return CollectionsUtil.CreateCaseInsensitiveHashtable();
    }
}
