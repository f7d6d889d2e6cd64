/*
 * Keeps three double values that can be set separately or through the constructor, merged with
 * another MetricsBox by keeping the larger value in each position, and reset to zero.
 */
using System;
using System.Runtime.CompilerServices;

internal class PeakValues : MetricsBox
{
    private double first;
    private double second;
    private double third;

    public PeakValues()
    {
    }

    public PeakValues(double firstValue, double secondValue, double thirdValue)
    {
        this.First(firstValue);
        this.Second(secondValue);
        this.Third(thirdValue);
    }

    [SpecialName]
    public double First()
    {
        return this.first;
    }

    [SpecialName]
    public void First(double value)
    {
        this.first = value;
    }

    [SpecialName]
    public double Third()
    {
        return this.third;
    }

    [SpecialName]
    public void Third(double value)
    {
        this.third = value;
    }

    [SpecialName]
    public double Second()
    {
        return this.second;
    }

    [SpecialName]
    public void Second(double value)
    {
        this.second = value;
    }

    [SpecialName]
    public double Sum()
    {
        // Only the first and second values are added, so values 2, 3 and 9 give 5.
        return this.first + this.second;
    }

    public void MergeMax(MetricsBox other)
    {
        // A null argument leaves all three values unchanged.
        if (other == null)
        {
            return;
        }
        // Each position is compared on its own, so (1, 5, 2) merged with (4, 3, 2) becomes (4, 5,
        // 2).
        this.First(Math.Max(this.first, other.First()));
        this.Second(Math.Max(this.second, other.Second()));
        this.Third(Math.Max(this.third, other.Third()));
    }

    public void Reset()
    {
        // Zero matches the default state of an instance made by the parameterless constructor.
        this.First(0.0);
        this.Second(0.0);
        this.Third(0.0);
    }
}
