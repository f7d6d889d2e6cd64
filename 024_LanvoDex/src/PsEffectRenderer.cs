internal partial class PsEffectRenderer : ShapeEffectBase {
    /// <summary>
    /// When no units are given, EMU units are used via the second constructor.
    /// </summary>
    internal PsEffectRenderer(DrawingContext context) : this(context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu) {
    }

    internal PsEffectRenderer(DrawingContext context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(context, units) {
        // Blend mode and fill are not stored here. The accessors below forward to this
        // FillOverlayEffect, which is built from the context's document, so reads and writes go
        // through it.
        innerRenderer = new FillOverlayEffect(context.Document());
    }

    /// <summary>
    /// Reports the fill-overlay effect type, matching the inner effect it delegates to.
    /// </summary>
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType() { return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.FillOverlay; }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode BlendMode() { return innerRenderer.BlendMode(); }

    internal void BlendMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode blendMode) { innerRenderer.BlendMode(blendMode); }

    internal ElementBase Fill() { return innerRenderer.Fill(); }

    internal void Fill(ElementBase shader) { innerRenderer.Fill(shader); }
}
