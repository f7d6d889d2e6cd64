/*
 * Keeps six view settings, and each numeric setter checks its range. A value out of range is
 * ignored: the setter returns without writing, so the previous value stays. The ranges include
 * both ends: zoom 20–2000, margin 5–500, opacity 0–100, angle −90 to 90, rotation 0–360.
 */
using System.Runtime.CompilerServices;

internal class DisplayOptions
{
    private int angle;
    private int rotation;
    private bool isVisible;
    /// <summary>
    /// Zoom and margin start at 100 and opacity starts at 30; angle and rotation start at 0, and
    /// visibility starts as false.
    /// </summary>
    private int zoom = 100;
    private int margin = 100;
    private int opacity = 30;

    [SpecialName]
    internal int Zoom()
    {
        return this.zoom;
    }

    [SpecialName]
    internal void Zoom(int value)
    {
        // For example, Zoom(10) keeps the current zoom, while Zoom(20) and Zoom(2000) are both
        // stored.
        if (value < 20 || value > 2000)
        {
            return;
        }
        this.zoom = value;
    }

    [SpecialName]
    internal int Margin()
    {
        return this.margin;
    }

    [SpecialName]
    internal void Margin(int value)
    {
        if (value < 5 || value > 500)
        {
            return;
        }
        this.margin = value;
    }

    [SpecialName]
    internal int Opacity()
    {
        return this.opacity;
    }

    [SpecialName]
    internal void Opacity(int value)
    {
        if (value < 0 || value > 100)
        {
            return;
        }
        this.opacity = value;
    }

    [SpecialName]
    internal bool IsVisible()
    {
        return this.isVisible;
    }

    [SpecialName]
    internal void IsVisible(bool value)
    {
        this.isVisible = value;
    }

    [SpecialName]
    internal int Angle()
    {
        return this.angle;
    }

    [SpecialName]
    internal void Angle(int value)
    {
        if (value < -90 || value > 90)
        {
            return;
        }
        this.angle = value;
    }

    [SpecialName]
    internal int Rotation()
    {
        return this.rotation;
    }

    [SpecialName]
    internal void Rotation(int value)
    {
        if (value < 0 || value > 360)
        {
            return;
        }
        this.rotation = value;
    }
}
