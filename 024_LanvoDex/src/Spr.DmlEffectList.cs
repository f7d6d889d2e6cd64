/*
 * Wraps a blend effect built from the effect definition and reports itself as a fill-overlay shape
 * effect. Its blend mode and colour modifiers are read and written straight through to that inner
 * effect.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PsShapeEffect : PsEffect
{
    /// <summary>
    /// When no units are given, EMU units are used.
    /// </summary>
    internal PsShapeEffect(EffectParams param) : this(param, PsUnits.Emu) { }

    internal PsShapeEffect(EffectParams param, PsUnits psUnits) : base(param, psUnits)
    {
        innerRenderer = new BlendEffect(param.Definition);
    }

    public override DmlShapeEffectType ShapeEffectType { get { return DmlShapeEffectType.FillOverlay; } }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode Mode
    {
        get { return innerRenderer.Mode; }
        set { innerRenderer.Mode = value; }
    }

    internal ColorModifierCollection Color
    {
        get { return innerRenderer.Color; }
        set { innerRenderer.Color = value; }
    }
}
