/*
 * Adds three gradient arrays to a PsWrappedBrush whose brush type is passed to the base: stops as
 * measured values, and offsets and positions as floats. The arrays are stored by reference without
 * length checks.
 */
using LanvoDex.General.Paper.Drawing;

internal abstract class PsGradientBrush : PsWrappedBrush
{
    private MeasuredValue[] stops;
    private float[] offsets;
    private float[] positions;

    protected PsGradientBrush(PsBrushType type) : base(type)
    {
    }

    public MeasuredValue[] Stops
    {
        get
        {
            return stops;
        }
        set
        {
            stops = value;
        }
    }

    public float[] Offsets
    {
        get
        {
            return offsets;
        }
        set
        {
            offsets = value;
        }
    }

    public float[] Positions
    {
        get
        {
            return positions;
        }
        set
        {
            positions = value;
        }
    }
}
