/*
 * Holds an ordered list of colour stops and compares two such lists stop by stop. Each stop is
 * kept as a StrokeStyle whose tint is the colour and whose thickness is the position.
 */
using System;
using System.Collections;

internal class ColorStopCollection : CollectionBase
{
    public StrokeStyle this[int index]
    {
        get
        {
            return (StrokeStyle)this.InnerList[index];
        }
    }

    public void Add(System.Drawing.Color color, float position)
    {
        StrokeStyle stop = new StrokeStyle();
        stop.Tint(color);
        stop.Thickness(position);
        this.InnerList.Add(stop);
    }

    internal StrokeStyle GetStop(int index)
    {
        return (StrokeStyle)this.InnerList[index];
    }

    /// <summary>
    /// Returns true only when the counts match and every stop matches its counterpart at the same
    /// index, so order matters. A null argument throws.
    /// </summary>
    internal bool ContentEquals(ColorStopCollection other)
    {
        if (this.Count != other.Count)
        {
            return false;
        }

        for (int i = 0; i < this.InnerList.Count; i++)
        {
            if (!this.GetStop(i).MatchesStyle(other.GetStop(i)))
            {
                return false;
            }
        }

        return true;
    }
}
