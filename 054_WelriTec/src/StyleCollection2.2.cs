using System;
using WelriTec.Documents;

internal class StyleCollection2
{
    private IntSortedList styles = new IntSortedList();

    internal StyleCollection2 Clone()
    {
        StyleCollection2 clone = (StyleCollection2)MemberwiseClone();
        clone.styles = new IntSortedList();
        for (int i = 0; i < styles.Count(); i++)
        {
            LatentStyleException style = (LatentStyleException)styles.ValueAt(i);
            clone.styles.Add(styles.KeyAt(i), style.Clone());
        }
        return clone;
    }

    internal void Add(LatentStyleException style)
    {
        styles.SetItem((int)style.GetIdentifier(), style);
    }

    internal void Clear()
    {
        styles.Clear();
    }

    internal LatentStyleException this[StyleIdentifier identifier]
    {
        get
        {
            return (LatentStyleException)styles.GetItem((int)identifier);
        }
    }

    internal LatentStyleException this[int index]
    {
        get
        {
            return (LatentStyleException)styles.ValueAt(index);
        }
    }

    internal int Count()
    {
        return styles.Count();
    }
}
