/*
 * Maps integer keys to element configs. Reading a missing key returns null, and setting an
 * existing key replaces its value.
 */
using System.Collections;

internal class ItemTable
{
    private readonly Hashtable items = new Hashtable();

    internal void SetItem(int key, ElementConfig value)
    {
        items[key] = value;
    }

    internal ElementConfig GetItem(int key)
    {
        return (ElementConfig)items[key];
    }
}
