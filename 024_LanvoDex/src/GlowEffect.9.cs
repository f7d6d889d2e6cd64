/*
 * Shape effect of the Glow type that always reports itself enabled and passes axis-line
 * transformation to ShapeFactory together with its unit setting. Style and Radius hold its glow
 * settings.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

partial class GlowEffect : ShapeEffect
{
    /// <summary>
    /// Uses PsUnits.Emu as the unit system when the caller gives none.
    /// </summary>
    internal GlowEffect(EffectDefinition definition)
        : this(definition, PsUnits.Emu)
    {
    }

    internal GlowEffect(EffectDefinition definition, PsUnits units)
        : base(definition, units)
    {
    }

    public override AxisLine Transform(AxisLine axisLine)
    {
        // Passes itself and its units, so the factory can read this effect's settings while it
        // builds the shape.
        return ShapeFactory.Create(axisLine, this, units);
    }

    public override bool IsEnabled
    {
        get { return true; }
    }

    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.Glow; }
    }

    internal ShapeStyle Style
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
