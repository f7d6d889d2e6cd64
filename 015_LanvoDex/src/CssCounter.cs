/*
 * Holds a named integer counter whose value can be set, reset to zero or increased. The name is
 * fixed at construction.
 */
using System;

internal sealed class CssCounter: ICloneable
{
    private readonly string name;
    private int value;

    internal CssCounter(string A_0, int A_1)
    {
        name = A_0;
        value = A_1;
    }

    public string Name()
    {
        return name;
    }

    public int Value()
    {
        return value;
    }

    internal void Reset()
    {
        SetValue(0);
    }

    internal void SetValue(int A_0)
    {
        value = A_0;
    }

    internal void Increment()
    {
        Increment(1);
    }

    internal void Increment(int A_0)
    {
        value += A_0;
    }

    object ICloneable.Clone()
    {
        return Copy();
    }

    /// <summary>
    /// Clone and Copy both return a new counter with the same name and current value, so later
    /// increments on one leave the other unchanged.
    /// </summary>
    internal CssCounter Copy()
    {
        return new CssCounter(name, value);
    }
}
