/*
 * Describes a glow shape effect carrying a Style and a Radius. The one-argument constructor
 * defaults to EMU units, the effect always reports itself supported and of the Glow type, and
 * ApplyEffect passes the target, this effect and the render context to EffectApplier.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

/// <summary>
/// 发光效果
/// </summary>
internal class GlowShapeEffect : ShapeEffect
{
    private CssValue style;

    private double radius;

    internal GlowShapeEffect(RenderTarget target) : this(target, PsUnits.Emu)
    {
    }

    internal GlowShapeEffect(RenderTarget target, PsUnits units) : base(target, units)
    {
    }

    public override EffectTarget ApplyEffect(EffectTarget target)
    {
        return EffectApplier.Apply(target, this, RenderContext);
    }

    public override bool IsSupported
    {
        get { return true; }
    }

    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.Glow; }
    }

    internal CssValue Style
    {
        get { return style; }
        set { style = value; }
    }

    internal double Radius
    {
        get { return radius; }
        set { radius = value; }
    }
}
