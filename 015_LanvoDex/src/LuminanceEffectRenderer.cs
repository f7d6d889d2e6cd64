/*
 * Applies a tone curve built from two scaled channel values to images and to solid brush colors.
 * GetToneMatrix is the single source of the matrix, so Render's overlay and ApplyEffect's
 * per-color transform use the same curve for the current XChannel and YChannel.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class LuminanceEffectRenderer : EffectRenderer, IEffectSink
{
    private ScaledValue yChannel = new ScaledValue();

    private ScaledValue xChannel = new ScaledValue();

    public LuminanceEffectRenderer(IThemeResolver resolver) : base(resolver)
    {
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    public ScaledValue YChannel()
    {
        return this.yChannel;
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    public void YChannel(ScaledValue value)
    {
        this.yChannel = value;
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    public ScaledValue XChannel()
    {
        return this.xChannel;
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    public void XChannel(ScaledValue value)
    {
        this.xChannel = value;
    }

    public override void Render(PngImage image, FileFormat format, ColorModifier modifier)
    {
        image.Overlay().alpp(this.GetToneMatrix());
    }

    DmlEffectOrder IEffectSink.__n6b86b273ff34fce19d6b804e()
    {
        return DmlEffectOrder.LuminanceEffect;
    }

    protected override SolidPaintBrush ApplyEffect(SolidPaintBrush brush, ColorModifier modifier)
    {
        return new SolidPaintBrush(ColorMatrix3.TransformColor(brush.Pattern(), this.GetToneMatrix()));
    }

    private ColorMatrix3 GetToneMatrix()
    {
        // Each channel value v becomes (v + 1) / 2, so -1 maps to 0, 0 to 0.5 and 1 to 1. For
        // example, X = 0.2 gives 0.6 and Y = -1 gives 0. These two results become the curve's
        // first and second arguments.
        float num = ((float)this.XChannel().Value() + 1f) / 2f;
        float num2 = ((float)this.YChannel().Value() + 1f) / 2f;
        return ToneCurveFactory.CreateToneCurve(num, num2);
    }
}
