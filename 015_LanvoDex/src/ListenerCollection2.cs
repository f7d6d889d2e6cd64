/*
 * Typed CollectionBase of IWriter listeners, adding and removing them through the base List.
 */
using System.Collections;

internal class ListenerCollection2 : CollectionBase
{
    public void Add(IWriter listener)
    {
        this.List.Add(listener);
    }

    public void Remove(IWriter listener)
    {
        this.List.Remove(listener);
    }

    public ListenerCollection2()
    {
    }
}
