internal partial class GlowEffect : sprᷟ
{
    /// <summary>
    /// Uses EMU as the unit when none is given.
    /// </summary>
    internal GlowEffect(sprᴃ source) : this(source, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    internal GlowEffect(sprᴃ source, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(source, units)
    {
    }

    public override GraphicsState ᜀ(GraphicsState state)
    {
        // Rendering is handed to EffectRenderer together with this effect and the idn field.
        return EffectRenderer.ᜀ(state, this, idn);
    }

    public override bool ᜂ()
    {
        return true;
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType ᜌ()
    {
        // Identifies this effect as a glow to callers that switch on the effect type.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Glow;
    }

    internal ClonedOperand Target()
    {
        return idr;
    }

    internal void Target(ClonedOperand value)
    {
        idr = value;
    }

    /// <summary>
    /// The radius is stored in ids, and Target is stored in idr.
    /// </summary>
    internal double Radius()
    {
        return ids;
    }

    internal void Radius(double value)
    {
        ids = value;
    }
}
