/*
 * A glow shape effect that always reports itself as supported and of type Glow. Applying it passes
 * the axis, this effect and the base class's shapeProperties to EffectProcessor.Apply. Options and
 * Radius are plain settable storage, and units default to PsUnits.Emu.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal class GlowEffect : DmlShapeEffectAutoDo
{
    private EffectParams options;
    private double radius;

    internal GlowEffect(ShapeProperties properties) : this(properties, PsUnits.Emu)
    {
    }
    internal GlowEffect(ShapeProperties properties, PsUnits units) : base(properties, units)
    {
    }
    public override AxisLine ApplyEffect(AxisLine axis)
    {
        return EffectProcessor.Apply(axis, this, this.shapeProperties);
    }
    public override bool IsSupported
    {
        get { return true; }
    }
    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.Glow; }
    }
    internal EffectParams Options
    {
        get { return this.options; }
        set { this.options = value; }
    }
    internal double Radius
    {
        get { return this.radius; }
        set { this.radius = value; }
    }
}
