/*
 * Untyped CollectionBase list whose only typed methods add and remove IItemListener values.
 */
using System.Collections.Generic;
using System.Collections;

internal class ListenerCollection : CollectionBase
{
    public void Add(IItemListener value)
    {
        List.Add(value);
    }
    public void Remove(IItemListener value)
    {
        List.Remove(value);
    }
}
