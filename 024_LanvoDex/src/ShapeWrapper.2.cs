/// <summary>
/// Effect that produces a color from its fill: CreateOutput wraps the BuildSpec color, which asks
/// Fill for a color given the input's source and bounds. Fill is created lazily as a
/// DefaultShapeFill on first read. ApplyFill copies into that fill in place, and CloneEffect gives
/// the clone a copy of it.
/// </summary>
internal class ShapeWrapper : EffectBase, IEffect
{
    private ShapeFill fill;

    public ShapeWrapper()
    {
    }

    public ShapeWrapper(ShapeFill fill)
    {
        this.fill = fill;
    }

    public ShapeFill Fill
    {
        get
        {
            if (fill == null)
            {
                fill = new DefaultShapeFill();
            }

            return fill;
        }
        set
        {
            fill = value;
        }
    }

    public override IEffectResult CreateOutput(EffectInput input)
    {
        Color color = BuildSpec(input);
        return new EffectResult(color);
    }

    public override void ApplyFill(ShapeFill source)
    {
        Fill.CopyFrom(source);
    }

    public override EffectBase CloneEffect()
    {
        ShapeWrapper copy = new ShapeWrapper();
        copy.Fill = Fill.Copy();
        return copy;
    }

    public override Color BuildSpec(EffectInput input)
    {
        return Fill.ResolveColor(input.Source, input.Bounds);
    }
}
