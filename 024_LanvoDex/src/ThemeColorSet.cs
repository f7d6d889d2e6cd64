/*
 * Holds an index, theme colors and effect stops, all fixed at construction and exposed read-only;
 * the arrays are stored by reference, not copied.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
#pragma warning disable 1591

internal partial class ThemeColorSet
{
    private readonly ICloneableEffect[] stops;
    private readonly ThemeColor[] colors;
    private readonly int index;

    /// <summary>
    /// A single stop is wrapped in a one-element array, so both constructors store stops the same
    /// way.
    /// </summary>
    internal ThemeColorSet(int index, ThemeColor[] colors, ICloneableEffect stop)
        : this(index, colors, new ICloneableEffect[] { stop })
    {
    }

    internal ThemeColorSet(int index, ThemeColor[] colors, ICloneableEffect[] stops)
    {
        this.index = index;
        this.colors = colors;
        this.stops = stops;
    }

    internal int Index
    {
        get { return index; }
    }

    internal ThemeColor[] Colors
    {
        get { return colors; }
    }

    internal ICloneableEffect[] Stops
    {
        get { return stops; }
    }
}
#pragma warning restore 1591
