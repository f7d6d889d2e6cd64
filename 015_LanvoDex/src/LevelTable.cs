/*
 * Stores one entry per level from 1 to 48 and falls back on lookup. Reading a level that has no
 * entry returns the entry of the highest lower level that has one. For example, with levels 2 and
 * 5 set, level 4 returns level 2's entry and level 1 returns null. Out-of-range levels throw on
 * both get and set.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class LevelTable
{
    private readonly Hashtable items = new Hashtable();

    internal bcb this[int level]
    {
        get
        {
            if (level < 1 || level > 48)
            {
                throw new ArgumentException(PdfNamedAction.b("", 18));
            }

            object item = items[level];
            if (item == null)
            {
                // Scans upward from 1, so the last non-null entry found, the nearest level below,
                // wins.
                for (int i = 1; i <= level; i++)
                {
                    if (items[i] != null)
                    {
                        item = items[i];
                    }
                }
            }

            return (bcb)item;
        }
        set
        {
            if (level < 1 || level > 48)
            {
                throw new ArgumentException(PdfNamedAction.b("", 6));
            }

            items[level] = value;
        }
    }

    public LevelTable()
    {
    }
}
