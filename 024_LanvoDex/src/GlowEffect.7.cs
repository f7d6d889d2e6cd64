/*
 * Describes a glow shape effect that holds a glow colour and radius, reports itself as always
 * visible and as the DmlShapeEffectType.Glow kind. Apply does none of the work itself: it passes
 * the target, this effect and the inherited icg value to EffectApplier.ᜀ and returns that result.
 * Both values are plain settable properties with no range checks, so callers fill them in after
 * construction.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class GlowEffect : sprᷡ
{
    private EffectColor glowColor;

    private double glowRadius;

    /// <summary>
    /// Uses PsUnits.Emu as the unit when none is given, then defers to the two-argument
    /// constructor.
    /// </summary>
    internal GlowEffect(sprᴄ shape)
        : this(shape, PsUnits.Emu)
    {
    }

    internal GlowEffect(sprᴄ shape, PsUnits units)
        : base(shape, units)
    {
    }

    /// <summary>
    /// The returned AxisLabel is whatever EffectApplier.ᜀ produces, so any change to how the glow
    /// is drawn lives there.
    /// </summary>
    public override AxisLabel Apply(AxisLabel target)
    {
        return EffectApplier.ᜀ(target, this, icg);
    }

    /// <summary>
    /// Always true, whatever GlowColor and GlowRadius hold.
    /// </summary>
    public override bool IsVisible
    {
        get
        {
            return true;
        }
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Glow;
        }
    }

    internal EffectColor GlowColor
    {
        get
        {
            return glowColor;
        }
        set
        {
            glowColor = value;
        }
    }

    internal double GlowRadius
    {
        get
        {
            return glowRadius;
        }
        set
        {
            glowRadius = value;
        }
    }
}
