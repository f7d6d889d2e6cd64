/*
 * Stores ListElement items in CollectionBase's inner list through typed add and remove methods.
 */
using System.Collections;

internal class ElementList4 : CollectionBase
{
    public void AddElement(ListElement element)
    {
        base.List.Add(element);
    }
    public void RemoveElement(ListElement element)
    {
        base.List.Remove(element);
    }
}
