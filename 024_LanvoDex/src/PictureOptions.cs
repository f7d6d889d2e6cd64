/*
 * Holds a picture's display settings, read and written through internal get/set pairs. Only the
 * zoom setter applies a rule to its input.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

class PictureOptions
{
    /// <summary>
    /// Starts at 0 and keeps that value until a positive zoom is set, because SetZoom never stores
    /// zero.
    /// </summary>
    private double zoom;
    private bool visible;
    private bool enabled;
    private bool locked;

    private PictureFormat format;

    internal bool GetVisible()
    {
        return visible;
    }

    internal void SetVisible(bool value)
    {
        visible = value;
    }

    internal bool GetEnabled()
    {
        return enabled;
    }

    internal void SetEnabled(bool value)
    {
        enabled = value;
    }

    internal bool GetLocked()
    {
        return locked;
    }

    internal void SetLocked(bool value)
    {
        locked = value;
    }

    internal PictureFormat GetFormat()
    {
        return format;
    }

    internal void SetFormat(PictureFormat value)
    {
        format = value;
    }

    internal double GetZoom()
    {
        return zoom;
    }

    internal void SetZoom(double value)
    {
        // Zero, negative and NaN inputs are ignored and the previous zoom is kept: SetZoom(-1)
        // after SetZoom(1.5) leaves 1.5.
        if (value > 0)
        {
            zoom = value;
        }
    }
}
