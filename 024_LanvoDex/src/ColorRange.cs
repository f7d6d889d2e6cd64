/*
 * Represents an inclusive per-channel RGB box. It is built either around a center color with a
 * tolerance clamped to 0–255, or from explicit lower and upper colors, and Contains tests each
 * channel against both bounds.
 */
using System;

internal class ColorRange
{
    private readonly ColorValue upper;
    private readonly ColorValue lower;

    public ColorRange(ColorValue color, int tolerance)
    {
        if (color == null || color.IsEmpty)
        {
            throw new ArgumentNullException(nameof(color));
        }
        // Each channel is widened by the tolerance and clamped. For example, color (10, 250, 128)
        // with tolerance 20 gives lower (0, 230, 108) and upper (30, 255, 148).
        lower = new ColorValue(Math.Max(color.R - tolerance, 0), Math.Max(color.G - tolerance, 0), Math.Max(color.B - tolerance, 0));
        upper = new ColorValue(Math.Min(color.R + tolerance, 255), Math.Min(color.G + tolerance, 255), Math.Min(color.B + tolerance, 255));
    }

    public ColorRange(ColorValue lower, ColorValue upper)
    {
        if (lower == null || lower.IsEmpty)
        {
            throw new ArgumentNullException(nameof(lower));
        }
        if (upper == null || upper.IsEmpty)
        {
            throw new ArgumentNullException(nameof(upper));
        }
        this.lower = lower;
        this.upper = upper;
    }

    public ColorValue GetLower()
    {
        return lower;
    }

    public ColorValue GetUpper()
    {
        return upper;
    }

    public bool Contains(ColorValue color)
    {
        return Contains(color.R, color.G, color.B);
    }

    /// <summary>
    /// Both bounds are inclusive, so a channel equal to its lower or upper value still matches, and
    /// any single channel outside its bounds fails the whole test.
    /// </summary>
    public bool Contains(int r, int g, int b)
    {
        if (r < GetLower().R || r > GetUpper().R)
        {
            return false;
        }
        if (g < GetLower().G || g > GetUpper().G)
        {
            return false;
        }
        if (b < GetLower().B)
        {
            return false;
        }
        return b <= GetUpper().B;
    }

    public override int GetHashCode()
    {
        return (lower.GetHashCode() * 397) ^ upper.GetHashCode();
    }
}
