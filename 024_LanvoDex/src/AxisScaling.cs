/*
 * Holds an axis's minimum, maximum, direction and scale behind paired getter and setter methods.
 * Minimum and maximum start as NaN and direction starts as MinMax.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisScaling
{
    private double minimum = double.NaN;

    private double maximum = double.NaN;

    private Orientation direction = Orientation.MinMax;

    private double scale;

    public double Scale()
    {
        return scale;
    }

    /// <summary>
    /// Values outside 2 to 1000 are dropped without notice, so the scale keeps its previous value,
    /// which is 0 until a value is first accepted.
    /// </summary>
    public void Scale(double value)
    {
        if (value >= 2.0 && value <= 1000.0)
        {
            scale = value;
        }
    }

    public double Maximum()
    {
        return maximum;
    }

    public void Maximum(double value)
    {
        maximum = value;
    }

    public double Minimum()
    {
        return minimum;
    }

    public void Minimum(double value)
    {
        minimum = value;
    }

    public Orientation Direction()
    {
        return direction;
    }

    public void Direction(Orientation value)
    {
        direction = value;
    }
}
