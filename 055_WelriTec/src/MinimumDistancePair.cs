/*
 * Compares each item of the first polygon with each item of the second through PointMath.ᜁ and
 * keeps the indices of the pair with the smallest result, all computed once in the constructor.
 * The two counts are only stored for their getters and play no part in the search.
 */
using System;

internal class MinimumDistancePair
{
    private int indexA;
    private int indexB;
    private readonly int countA;
    private readonly int countB;
    private float minDistance = float.MaxValue;

    internal MinimumDistancePair(Polygon first, Polygon second, int countA, int countB)
    {
        this.countA = countA;
        this.countB = countB;
        this.FindMinimum(first, second);
    }

    private void FindMinimum(Polygon first, Polygon second)
    {
        for (int i = 0; i < first.Count(); i++)
        {
            for (int j = 0; j < second.Count(); j++)
            {
                float num3 = PointMath.ᜁ(first.ᜃ(i).ᜁ(), second.ᜃ(j).ᜁ());
                // Strict less-than keeps the earliest pair on ties; if either polygon is empty,
                // the minimum stays float.MaxValue and both indices stay 0.
                if (num3 < this.minDistance)
                {
                    this.minDistance = num3;
                    this.indexA = i;
                    this.indexB = j;
                }
            }
        }
    }

    internal float GetMinDistance()
    {
        return this.minDistance;
    }

    internal int GetIndexA()
    {
        return this.indexA;
    }

    internal int GetIndexB()
    {
        return this.indexB;
    }

    internal int GetCountA()
    {
        return this.countA;
    }

    internal int GetCountB()
    {
        return this.countB;
    }
}
