/// <summary>
/// Base effect renderer that holds a theme resolver. By default it leaves images unchanged and
/// passes the solid brushes of a shape path's options and style through ApplyEffect, which returns
/// them as is unless overridden. Its order is reported as unsupported.
/// </summary>
internal abstract class EffectRendererBase : IEffectRenderer
{
    protected readonly ThemeResolver context;

    protected EffectRendererBase(ThemeResolver A_0)
    {
        context = A_0;
    }

    public virtual void Apply(ImageExporter A_0, LanvoDex.General.Paper.Base.FileFormat A_1, IColorTransform A_2)
    {
    }

    public virtual void ApplyTo(ShapePath A_0, IColorTransform A_1)
    {
        // Only SolidBrush2 instances are replaced. Other brush types, or null options, leave the
        // path unchanged.
        if (A_0.Options() != null)
        {
            if (A_0.Options().Brush is SolidBrush2)
            {
                A_0.Options().Brush = ApplyEffect((SolidBrush2)A_0.Options().Brush, A_1);
            }
        }
        if (A_0.Style() is SolidBrush2)
        {
            A_0.Style(ApplyEffect((SolidBrush2)A_0.Style(), A_1));
        }
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder IEffectRenderer.Order
    {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.UnsupportedEffect; }
    }

    protected virtual SolidBrush2 ApplyEffect(SolidBrush2 A_0, IColorTransform A_1)
    {
        return A_0;
    }

    internal virtual ImageRenderer CreateEffectContext(IColorTransform A_0)
    {
        // The created context receives this renderer together with the given color transform.
        return new ImageRenderer(this, A_0);
    }
}
