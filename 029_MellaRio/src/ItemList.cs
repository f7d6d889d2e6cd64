/*
 * Wraps a single ArrayList reference that stays null until SetItems is called; GetItems hands back
 * that same list, not a copy.
 */
using System.Runtime.CompilerServices;
using System.Collections;

internal class ItemList
{
    private ArrayList items;

    [SpecialName]
    internal ArrayList GetItems()
    {
        return this.items;
    }

    [SpecialName]
    internal void SetItems(ArrayList value)
    {
        this.items = value;
        return;
    }
}
