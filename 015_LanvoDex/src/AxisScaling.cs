/*
 * Holds axis scaling settings: a size limited to a fixed range, optional minimum and maximum
 * bounds, and an orientation that starts as MinMax.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisScaling
{
    private double size;

    /// <summary>
    /// NaN marks a bound as unset, and both bounds start unset.
    /// </summary>
    private double minimum = double.NaN;

    private double maximum = double.NaN;

    private Orientation orientation = Orientation.MinMax;

    public double Size
    {
        get { return this.size; }
        set
        {
            // A value outside 2 to 1000, such as 1.5 or 1200, is ignored without error, so the
            // previous size stays, which is 0 on a new instance.
            if (value >= 2.0 && value <= 1000.0)
            {
                this.size = value;
            }
        }
    }

    public double Maximum
    {
        get { return this.maximum; }
        set { this.maximum = value; }
    }

    public double Minimum
    {
        get { return this.minimum; }
        set { this.minimum = value; }
    }

    public Orientation Orientation
    {
        get { return this.orientation; }
        set { this.orientation = value; }
    }
}
