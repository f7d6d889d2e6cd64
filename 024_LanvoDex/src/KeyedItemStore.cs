/*
 * Stores items under integer keys 1 through 48, rejecting other keys with ArgumentException;
 * reading an empty key falls back to the nearest lower stored key, or null.
 */
using System;
using System.Collections;

internal class KeyedItemStore
{
    private readonly Hashtable items = new Hashtable();

    internal StoredItem this[int key]
    {
        get
        {
            if ((key < 1) || (key > 0x30))
            {
                throw new ArgumentException("");
            }
            object item = this.items[key];
            if (item == null)
            {
                // Scanning upward lets the last hit win: with items at 2 and 5, reading 7 returns
                // the item at 5.
                for (int index = 1; index <= key; index++)
                {
                    object candidate = this.items[index];
                    if (candidate != null)
                    {
                        item = candidate;
                    }
                }
            }
            return (StoredItem) item;
        }
        set
        {
            if ((key < 1) || (key > 0x30))
            {
                throw new ArgumentException("");
            }
            this.items[key] = value;
        }
    }
}
