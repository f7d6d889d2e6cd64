/*
 * A glow shape effect that always reports glow as enabled and its type as Glow. It hands element
 * transformation to StyleConverter and carries a fill brush and an opacity that callers set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class GlowEffect : sprᷛ
{
    private Brush fillBrush;
    private double opacity;

    /// <summary>
    /// Uses EMU units when the caller gives none.
    /// </summary>
    internal GlowEffect(PsContext context) : this(context, PsUnits.Emu)
    {
    }

    internal GlowEffect(PsContext context, PsUnits units) : base(context, units)
    {
    }

    public override AxisLabelElement Transform(AxisLabelElement element)
    {
        // Passes this effect and idg to the converter, which builds the result.
        return StyleConverter.ᜀ(element, this, idg);
    }

    public override bool IsGlowEnabled
    {
        get
        {
            return true;
        }
    }

    public override DmlShapeEffectType EffectType
    {
        get
        {
            return DmlShapeEffectType.Glow;
        }
    }

    internal Brush FillBrush
    {
        get
        {
            return fillBrush;
        }
        set
        {
            fillBrush = value;
        }
    }

    /// <summary>
    /// Stored exactly as assigned; no range is checked here.
    /// </summary>
    internal double Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            opacity = value;
        }
    }
}
