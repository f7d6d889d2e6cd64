/*
 * Holds a glow's color and radius for a shape and passes the drawing work, with itself and the
 * stored context, to EffectRenderer.RenderGlow. The two-argument constructor takes an explicit
 * unit, and the one-argument form uses EMU.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// Glow.
/// </summary>
internal class GlowEffect : ShapeEffect
{
    private ColorSpec glowColor;
    private double glowRadius;

    internal GlowEffect(RenderContext2 context)
        : this(context, PsUnits.Emu)
    {
    }

    internal GlowEffect(RenderContext2 context, PsUnits unit)
        : base(context, unit)
    {
    }

    public override ShapeGroup ApplyEffect(ShapeGroup shapes)
    {
        return EffectRenderer.RenderGlow(shapes, this, Context);
    }

    public override bool SupportsRendering
    {
        get { return true; }
    }

    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.Glow; }
    }

    internal ColorSpec Color
    {
        get { return glowColor; }
    }

    /// <summary>
    /// Values are written through the set-only GlowColor and GlowRadius and read back through the
    /// get-only Color and Radius, all backed by the same two fields.
    /// </summary>
    internal ColorSpec GlowColor
    {
        set { glowColor = value; }
    }

    internal double Radius
    {
        get { return glowRadius; }
    }

    internal double GlowRadius
    {
        set { glowRadius = value; }
    }
}
