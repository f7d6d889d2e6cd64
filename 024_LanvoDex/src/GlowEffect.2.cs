internal partial class GlowEffect : ShapeEffect
{
    /// <summary>
    /// Chains to the two-argument constructor with PsUnits.Emu, so callers that pass only a context
    /// get EMU-based measurements.
    /// </summary>
    internal GlowEffect(DocumentContext A_0) : this(A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    internal GlowEffect(DocumentContext A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1) : base(A_0, A_1)
    {
    }

    public override AxisLabel Render(AxisLabel A_0)
    {
        // Hands the label, this effect and the inherited context to EffectRenderer, which produces
        // the returned label.
        return EffectRenderer.Render(A_0, this, context);
    }

    public override bool IsEnabled()
    {
        // Reports enabled regardless of the radius or options currently set.
        return true;
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType GetEffectType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Glow;
    }

    internal ShadowOptions GetOptions()
    {
        return options;
    }

    internal void SetOptions(ShadowOptions A_0)
    {
        options = A_0;
    }

    internal double GetRadius()
    {
        return radius;
    }

    internal void SetRadius(double A_0)
    {
        // Stores the value as given, with no range check.
        radius = A_0;
    }
}
