/*
 * Acts as a fill-overlay shape effect by wrapping a FillOverlayEffect built for the context's
 * document and forwarding its blend mode and effect options to it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class FillOverlayShapeEffect : ShapeEffectBase
{
    /// <summary>
    /// Without explicit units the effect is measured in EMU.
    /// </summary>
    internal FillOverlayShapeEffect( DocumentContext context ) : this( context, PsUnits.Emu ) 
    {
    }

    internal FillOverlayShapeEffect( DocumentContext context, PsUnits units ) : base( context, units ) 
    {
        overlay = new FillOverlayEffect( context.Document() );
    }

    public override DmlShapeEffectType ShapeEffectType
    {
        get { return DmlShapeEffectType.FillOverlay; }
    }

    /// <summary>
    /// Reads and writes go to the wrapped overlay, so this object holds no separate copy.
    /// </summary>
    internal DmlEffectBlendMode BlendMode
    {
        get { return overlay.BlendMode; }
        set { overlay.BlendMode = value; }
    }

    internal EffectOptionsData EffectOptions
    {
        get { return overlay.EffectOptions; }
        set { overlay.EffectOptions = value; }
    }
}
