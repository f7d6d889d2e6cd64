/*
 * Keeps strings in a CollectionBase list, with typed adding and indexed reading.
 */
using System.Collections;

internal class NameList : CollectionBase
{
    public void AddName(string name)
    {
        List.Add(name);
    }

    public string this[int index]
    {
        get { return (string)List[index]; }
    }
}
