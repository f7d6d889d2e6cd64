/*
 * Keeps a list of RangeSource entries, each built by AddItem from three integers, and lets callers
 * look them up, index them, reserve, release and shift them; ShiftFrom moves or drops entries at
 * or after a given point.
 */
using System.Collections;


internal partial class RangeCollection : CollectionBase
{
    internal RangeCollection() { }
    internal void AddItem(int A_0, int A_1, int A_2)
    {
        RangeSource range = new RangeSource(A_0);
        range.xte(A_1);
        range.xtf(A_2);
        this.InnerList.Add(range);
    }

    /// <summary>
    /// Linear scan that returns the first matching position, or -1 when none matches or the list is
    /// empty.
    /// </summary>
    internal int IndexOfStart(int A_0)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            if (((RangeSource)this.InnerList[i]).xtg() == A_0)
            {
                return i;
            }
        }
        return -1;
    }

    public RangeSource this[int A_0]
    {
        get
        {
            return (RangeSource)this.InnerList[A_0];
        }
    }
    public int Reserve(int A_0)
    {
        return this.ReserveRange(A_0, 0, 16383);
    }
    /// <summary>
    /// Forwards exactly what Reserve forwards, 0 and 16383, whatever A_1 holds.
    /// </summary>
    public int ReserveRange(int A_0, int A_1)
    {
        return this.ReserveRange(A_0, 0, 16383);
    }
    /// <summary>
    /// Only the column value produced by DateConverter.asia is used, with the narrower bound 255.
    /// </summary>
    public int ReserveFromText(string A_0)
    {
        int column = 0;
        int num = 0;
        DateConverter.asia(A_0, out column, out num);
        return this.ReserveRange(column, 0, 255);
    }
    public void Release(int A_0)
    {
        this.RemoveAt(A_0);
    }

    /// <summary>
    /// Entries below A_0 stay put and the rest move by A_1. When A_1 is negative, an entry survives
    /// only if it lies at least -A_1 past A_0: with A_0=10 and A_1=-3, 15 becomes 12 and 11 is
    /// removed.
    /// </summary>
    internal void ShiftFrom(int A_0, int A_1)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            RangeSource range = (RangeSource)this.InnerList[i];
            if (range.xtg() < A_0)
            {
                continue;
            }
            if (A_1 >= 0)
            {
                range.xtg(range.xtg() + A_1);
            }
            else if (A_0 - A_1 <= range.xtg())
            {
                int num = range.xtg() + A_1;
                if (num < A_0)
                {
                    num = A_0;
                }
                range.xtg(num);
            }
            else
            {
                // The i-- keeps the loop from skipping the element that slides into this slot.
                this.InnerList.RemoveAt(i--);
            }
        }
    }
}
