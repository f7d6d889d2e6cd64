/*
 * Abstract brush base that adds three array settings (stops, positions and offsets) to the brush
 * type passed to PsWrappedBrush. The setters keep the caller's array reference, so later edits to
 * that array show through.
 */
using System.Drawing.Text;

abstract class BrushBase : PsWrappedBrush
{
    private PsPen[] stops;

    private float[] positions;

    private float[] offsets;

    public PsPen[] Stops
    {
        get
        {
            return this.stops;
        }
        set
        {
            this.stops = value;
        }
    }

    public float[] Positions
    {
        get
        {
            return this.positions;
        }
        set
        {
            this.positions = value;
        }
    }

    public float[] Offsets
    {
        get
        {
            return this.offsets;
        }
        set
        {
            this.offsets = value;
        }
    }

    protected BrushBase(LanvoDex.General.Paper.Drawing.PsBrushType type) : base(type)
    {
    }
}
