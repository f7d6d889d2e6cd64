/*
 * Base effect sink that keeps a theme resolver and, unless overridden, leaves colors alone.
 * ApplyEffects passes the matrix's solid brush and a solid style through TransformEffect and
 * stores each result back. Export does nothing, and the sink reports UnsupportedEffect.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal abstract class EffectRenderer : IEffectSink
{
    protected readonly IThemeResolver  hostContext;

    protected EffectRenderer(IThemeResolver  resolver)
    {
        hostContext = resolver;
    }

    public virtual void  Export(PngImage  image, FileFormat  format, ColorModifier  modifier)
    {
    }

    public virtual void  ApplyEffects(PathGeometry2  geometry, ColorModifier  modifier)
    {
        // Non-solid brushes are skipped, so an override of TransformEffect only ever receives
        // SolidPaintBrush.
        if (geometry.Matrix() != null && geometry.Matrix().Brush() is SolidPaintBrush)
        {
            geometry.Matrix().Brush(TransformEffect((SolidPaintBrush)geometry.Matrix().Brush(), modifier));
        }

        if (geometry.Style() != null && geometry.Style() is SolidPaintBrush)
        {
            geometry.Style(TransformEffect((SolidPaintBrush)geometry.Style(), modifier));
        }
    }

    DmlEffectOrder  IEffectSink.__n6b86b273ff34fce19d6b804e()
    {
        return DmlEffectOrder.UnsupportedEffect;
    }
    
    protected virtual SolidPaintBrush  TransformEffect(SolidPaintBrush  brush, ColorModifier  modifier)
    {
        return brush;
    }

    internal virtual ExportVisitor  CreateContext(ColorModifier  modifier)
    {
        return new ExportVisitor(this, modifier);
    }
}
