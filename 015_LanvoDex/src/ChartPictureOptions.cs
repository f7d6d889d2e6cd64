/*
 * Stores picture output options for a chart: border, shadow and fill flags, a picture format, and
 * a scale that accepts only positive values.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartPictureOptions
{
    private double scale;

    private bool showBorder;

    private bool showShadow;

    private bool showFill;

    private PictureFormat format;

    internal bool ShowBorder
    {
        get { return this.showBorder; }
        set { this.showBorder = value; }
    }

    internal bool ShowShadow
    {
        get { return this.showShadow; }
        set { this.showShadow = value; }
    }

    internal bool ShowFill
    {
        get { return this.showFill; }
        set { this.showFill = value; }
    }

    internal PictureFormat Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    internal double Scale
    {
        get { return this.scale; }
        set
        {
            // A zero or negative scale is dropped without error and the prior value is kept, so a
            // new instance reports 0 until a positive scale is set.
            if (value > 0.0)
            {
                this.scale = value;
            }
        }
    }
}
