/*
 * Defines two effect renderers. EffectOrderRenderer applies a luminance matrix from
 * ToneCurveFactory to image overlays and to solid brush colors, ignoring the format and modifier,
 * and reports GrayScaleEffect as its order through IEffectSink. ScaledEffectRenderer only carries
 * an Amount that starts at zero.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class EffectOrderRenderer : EffectRenderer, IEffectSink
{
    public EffectOrderRenderer(IThemeResolver resolver) : base(resolver)
    {
    }

    public override void Apply(PngImage image, FileFormat format, ColorModifier modifier)
    {
        image.Overlay.ApplyMatrix(GetGrayScaleMatrix());
    }

    DmlEffectOrder IEffectSink.EffectOrder
    {
        get { return DmlEffectOrder.GrayScaleEffect; }
    }

    protected override SolidPaintBrush TransformEffect(SolidPaintBrush brush, ColorModifier modifier)
    {
        return new SolidPaintBrush(ColorMatrix3.TransformColor(brush.Pattern, GetGrayScaleMatrix()));
    }

    /// <summary>
    /// Asks the factory on every call; nothing is cached here.
    /// </summary>
    private ColorMatrix3 GetGrayScaleMatrix()
    {
        return ToneCurveFactory.CreateLuminanceMatrix();
    }
}

internal class ScaledEffectRenderer : EffectRenderer
{
    private ScaledValue amount = new ScaledValue(0d);

    public ScaledEffectRenderer(IThemeResolver resolver) : base(resolver)
    {
    }

    public ScaledValue Amount
    {
        get { return amount; }
        set { amount = value; }
    }
}
