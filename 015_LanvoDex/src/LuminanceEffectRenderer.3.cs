/*
 * Turns two offset coordinates into an offset vector, which Apply passes to the render context and
 * ApplyEffect combines into a new brush; its effect order is the luminance effect.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

class LuminanceEffectRenderer : Element3, IEffectOrdered {
    Coordinate2 offsetY = new Coordinate2();
    Coordinate2 offsetX = new Coordinate2();

    public LuminanceEffectRenderer(Fill2 fill)
        : base(fill)
    {
    }

    public Coordinate2 OffsetY
    {
        get { return offsetY; }
        set { offsetY = value; }
    }

    public Coordinate2 OffsetX
    {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public override void Apply(RenderContext2 context, FileFormat format, ColorTransform transform)
    {
        context.mzq().abpc(CreateOffset());
    }

    DmlEffectOrder IEffectOrdered.__n6b86b273ff34fce19d6b804e
    {
        get
        {
            return DmlEffectOrder.LuminanceEffect;
        }
    }

    /// <summary>
    /// The incoming brush is left as it is, and a new brush built from the combined value is
    /// returned.
    /// </summary>
    protected override DefaultBrush ApplyEffect(DefaultBrush brush, ColorTransform transform)
    {
        return new DefaultBrush(OffsetVector.gup(brush.pyk(), CreateOffset()));
    }

    private OffsetVector CreateOffset()
    {
        // Each coordinate value v becomes (v + 1) / 2, so -1 gives 0, 0 gives 0.5 and 1 gives 1.
        float x = ((float)OffsetX.wcp() + 1f) / 2f;
        float y = ((float)OffsetY.wcp() + 1f) / 2f;

        return PointFactory.kie(x, y);
    }
}
