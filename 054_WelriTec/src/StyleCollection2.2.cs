/*
 * Keeps LatentStyle objects in an int-keyed sorted list keyed by style id, so adding a style with
 * an existing id replaces the old one. One indexer looks a style up by its identifier; the other
 * reads by position in key order. Clone deep-copies every style.
 */
using System;
using WelriTec.Documents;

internal class StyleCollection2
{
    private IntSortedList styles = new IntSortedList();

    internal StyleCollection2 Clone()
    {
        StyleCollection2 clone = (StyleCollection2)MemberwiseClone();
        // The clone gets its own list, so it shares neither the list nor any style object with the
        // original.
        clone.styles = new IntSortedList();
        for (int i = 0; i < styles.Count(); i++)
        {
            LatentStyle style = (LatentStyle)styles.ValueAt(i);
            clone.styles.Add(styles.KeyAt(i), style.Clone());
        }
        return clone;
    }

    internal void Add(LatentStyle style)
    {
        styles.SetItem((int)style.StyleId, style);
    }

    internal void Clear()
    {
        styles.Clear();
    }

    internal LatentStyle this[StyleIdentifier identifier]
    {
        get
        {
            return (LatentStyle)styles.GetItem((int)identifier);
        }
    }

    internal LatentStyle this[int index]
    {
        get
        {
            return (LatentStyle)styles.ValueAt(index);
        }
    }

    internal int Count()
    {
        return styles.Count();
    }
}
