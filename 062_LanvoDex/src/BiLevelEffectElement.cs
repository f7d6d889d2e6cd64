/// <summary>
/// Turns each solid brush colour into pure black or white by comparing its red channel with a
/// threshold taken from EffectParams.Value, and keeps the alpha. Apply and ApplyTo first run a
/// DefaultEffectRenderer built on the same context, then do this effect's own step: an image
/// threshold when exporting, or the base class's handling when applied to a path.
/// </summary>
internal class BiLevelEffectElement : EffectRendererBase, IDmlEffect
{
    private ScaledValue effectParams = new ScaledValue();

    public BiLevelEffectElement(ThemeResolver theme) : base(theme)
    {
    }

    public ScaledValue EffectParams
    {
        get
        {
            return effectParams;
        }
        set
        {
            effectParams = value;
        }
    }

    public override void Apply(ImageExporter exporter, LanvoDex.General.Paper.Base.FileFormat format, BrushSource brushes)
    {
        IDmlEffect effect = new DefaultEffectRenderer(context);
        effect.Apply(exporter, format, brushes);
        // The image threshold is set 0.01 below the parameter, so a value of 0.5 becomes 0.49.
        exporter.Image.SetThreshold((float)EffectParams.Value - 0.01f);
    }

    public override void ApplyTo(PathShape path, BrushSource brushes)
    {
        IDmlEffect effect = new DefaultEffectRenderer(context);
        effect.ApplyTo(path, brushes);
        base.ApplyTo(path, brushes);
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder IDmlEffect.Order
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.BiLevelEffect;
        }
    }

    protected override SolidBrush2 ApplyEffect(SolidBrush2 brush, BrushSource brushes)
    {
        // A value of 0.5 gives 255 * 0.5 = 127.5, which is passed to TruncateToInt. Only the red
        // channel is compared with the result.
        int threshold = MathUtil.TruncateToInt(255d * EffectParams.Value);
        ArgbColor color = brush.Color;
        ArgbColor result;
        if (color.Red < threshold)
        {
            result = new ArgbColor(color.Alpha, 0, 0, 0);
        }
        else
        {
            result = new ArgbColor(color.Alpha, 255, 255, 255);
        }
        return new SolidBrush2(result);
    }
}
