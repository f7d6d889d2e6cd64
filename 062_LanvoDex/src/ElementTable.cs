/*
 * Maps element Ids to chart elements; a repeated Id replaces the earlier entry, and unknown Ids
 * return null.
 */
using System.Collections;

internal class ElementTable
{
    private readonly Hashtable elements = new Hashtable();

    internal void Add(ChartElement element)
    {
        elements[element.Id()] = element;
    }

    internal ChartElement Get(int id)
    {
        return (ChartElement)elements[id];
    }
}
