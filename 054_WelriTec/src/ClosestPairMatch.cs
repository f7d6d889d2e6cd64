/*
 * Finds, by trying every index pair of two PointPolygons, the pair whose yqh() values give the
 * smallest GeometryMath2.__n6b86b273ff34fce19d6b804e result. The constructor runs the search once,
 * and the getters only read that result and the two counts passed in.
 */
using System;

internal class ClosestPairMatch
{
    private float minDistance = float.MaxValue;

    private int bestIndexA;

    private int bestIndexB;

    private readonly int countA;

    private readonly int countB;

    internal ClosestPairMatch(PointPolygon polygonA, PointPolygon polygonB, int countA, int countB)
    {
        this.countA = countA;
        this.countB = countB;
        this.Compute(polygonA, polygonB);
    }

    private void Compute(PointPolygon polygonA, PointPolygon polygonB)
    {
        for (int i = 0; i < polygonA.Count(); i++)
        {
            for (int j = 0; j < polygonB.Count(); j++)
            {
                float num = GeometryMath2.__n6b86b273ff34fce19d6b804e(polygonA.rsb(i).yqh(), polygonB.rsb(j).yqh());
                // Strict less-than keeps the earliest pair on ties; if either polygon is empty,
                // the value stays float.MaxValue and both indices stay 0.
                if (num < this.minDistance)
                {
                    this.minDistance = num;
                    this.bestIndexA = i;
                    this.bestIndexB = j;
                }
            }
        }
    }
    internal float GetMinDistance()
    {
        return this.minDistance;
    }

    internal int GetBestIndexA()
    {
        return this.bestIndexA;
    }

    internal int GetBestIndexB()
    {
        return this.bestIndexB;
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
