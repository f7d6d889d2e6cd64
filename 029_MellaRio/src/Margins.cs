/*
 * Stores four double margins (top, bottom, left and right), each starting at 0 and set without
 * validation, so negative or NaN values are kept as given.
 */
using System.Runtime.CompilerServices;

internal partial class Margins
{
    private double top;

    private double bottom;

    private double left;

    private double right;

    [SpecialName]
    internal double GetTop()
    {
        return this.top;
    }

    [SpecialName]
    internal void SetTop(double value)
    {
        this.top = value;
        return;
    }

    [SpecialName]
    internal double GetBottom()
    {
        return this.bottom;
    }

    [SpecialName]
    internal void SetBottom(double value)
    {
        this.bottom = value;
        return;
    }

    [SpecialName]
    internal double GetLeft()
    {
        return this.left;
    }

    [SpecialName]
    internal void SetLeft(double value)
    {
        this.left = value;
        return;
    }

    [SpecialName]
    internal double GetRight()
    {
        return this.right;
    }

    [SpecialName]
    internal void SetRight(double value)
    {
        this.right = value;
        return;
    }
}
