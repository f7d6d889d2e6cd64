/*
 * Keeps XmlContext items in the order they were added. Only code in the same assembly can add
 * items, while callers can index, count or enumerate the list.
 */
using System.Collections.Generic;

internal class ResourceList : IEnumerable<XmlContext>
{
    private List<XmlContext> elements;

    public ResourceList()
    {
        this.elements = new List<XmlContext>();
    }

    /// <summary>
    /// An index outside 0 to Count-1 makes the List indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public XmlContext GetItem(int i)
    {
        return elements[i];
    }

    public int Count
    {
        get { return this.elements.Count; }
    }

    internal void Add(XmlContext element)
    {
        elements.Add(element);
    }

    public IEnumerator<XmlContext> GetEnumerator()
    {
        return elements.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
