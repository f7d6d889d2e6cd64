/*
 * Hashtable whose Entry overloads store and fetch TextLabels values.
 */
using System.Collections;
using System.Reflection;


[DefaultMember("Item")]
internal class LookupTable : Hashtable
{
    /// <summary>
    /// A missing key or a value of another type reads as null through the as cast.
    /// </summary>
    internal TextLabels Entry(object key) { return base[key] as TextLabels; }

    internal void Entry(object key, TextLabels value) { base[key] = value; }
}
