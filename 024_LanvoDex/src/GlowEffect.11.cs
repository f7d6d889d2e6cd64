/*
 * Glow shape effect that is always visible and reports the glow effect type; it hands an axis
 * format to EffectRenderer.RenderGlow along with itself and its units, which default to EMU when
 * the constructor is given none.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class GlowEffect : ShapeEffect
{
    internal GlowEffect(Canvas canvas) : this(canvas, PsUnits.Emu)
    {
    }

    internal GlowEffect(Canvas canvas, PsUnits unit) : base(canvas, unit)
    {
    }

    public override AxisFormat ApplyEffect(AxisFormat format)
    {
        return EffectRenderer.RenderGlow(format, this, units);
    }

    public override bool IsVisible
    {
        get { return true; }
    }

    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.Glow; }
    }

    internal ShapeFill Fill { get; set; }

    internal double Opacity { get; set; }
}
