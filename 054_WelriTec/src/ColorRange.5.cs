/*
 * Holds an inclusive per-channel RGB box, built either around a base color widened by a delta or
 * from two given corner colors, and tests whether a color or channel triple lies inside it; alpha
 * is never compared.
 */
using System;
using System.Drawing;

/// <summary>
/// Range of colors
/// </summary>
internal class ColorRange
{
    public ColorRange(Color baseColor, int delta)
    {
        if (baseColor.IsEmpty) { throw new ArgumentNullException(); }

        // Each channel is clamped at 0 so FromArgb never gets a negative value; e.g. R=5 with
        // delta=10 gives lower R 0.
        this.lower = Color.FromArgb(255, Math.Max(baseColor.R - delta, 0), Math.Max(baseColor.G - delta, 0), Math.Max(baseColor.B - delta, 0));
        // Clamped at 255 likewise; e.g. R=250 with delta=10 gives upper R 255.
        this.upper = Color.FromArgb(255, Math.Min(baseColor.R + delta, 255), Math.Min(baseColor.G + delta, 255), Math.Min(baseColor.B + delta, 255));
    }

    public ColorRange(Color lower, Color upper)
    {
        if (lower.IsEmpty) { throw new ArgumentNullException(); }
        if (upper.IsEmpty) { throw new ArgumentNullException(); }

        this.lower = lower;
        this.upper = upper;
    }

    public Color LowerColor { get { return this.lower; } }

    public Color UpperColor { get { return this.upper; } }

    public bool Contains(Color color)
    {
        return this.Contains(color.R, color.G, color.B);
    }

    public bool Contains(int r, int g, int b)
    {
        // Both bounds are inclusive, and each channel is checked on its own.
        return (r >= this.LowerColor.R && r <= this.UpperColor.R)
               && (g >= this.LowerColor.G && g <= this.UpperColor.G)
               && (b >= this.LowerColor.B && b <= this.UpperColor.B);
    }

    public override int GetHashCode()
    {
        return (lower.GetHashCode() * 397) ^ upper.GetHashCode();
    }

    private readonly Color upper;
    private readonly Color lower;
}
