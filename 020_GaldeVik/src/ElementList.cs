/*
 * A typed list of ScaledIntList with index accessors and a Clone that builds a new list of newly
 * constructed elements.
 */
using System.Collections.Generic;
using GaldeVik.WebUI;

[System.Reflection.DefaultMember("Item")]
internal class ElementList : List<ScaledIntList>
{
    internal ScaledIntList Get(int index) { return GetItem(index); }
    internal ScaledIntList ItemAt(int index) { return GetItem(index); }

    internal ElementList()
    {
    }

    internal ElementList(int capacity) : base(capacity)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ScaledIntList GetItem(int index)
    {
        return base[index];
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetItem(int index, ScaledIntList value)
    {
        // The value goes through CastItem, which casts it to ScaledIntList before it is stored.
        base[index] = CastItem(value);
    }

    private ScaledIntList CastItem(object value)
    {
        return (ScaledIntList)value;
    }

    /// <summary>
    /// Rebuilds each element from its Items through the ScaledIntList constructor, so the result
    /// holds new element objects in the same order; an empty list gives an empty clone.
    /// </summary>
    internal ElementList Clone()
    {
        ElementList list = new ElementList();
        foreach (ScaledIntList item in this)
        {
            ScaledIntList copy = new ScaledIntList(item.Items);
            list.Add(copy);
        }

        return list;
    }
}
