/// <summary>
/// Turns each fill into pure black or pure white by comparing its luminance with a threshold, after
/// a grayscale pass has run first. Write and ProcessNode each build a fresh GrayscaleEffect on the
/// same context and hand it the call before doing their own step. Transform keeps the fill's alpha
/// and replaces only the colour channels.
/// </summary>
internal class BiLevelEffectRenderer : EffectProcessorBase, IEffectOrdered
{
    private ScaleValue effectOptions = new ScaleValue();

    public BiLevelEffectRenderer(ParentContext parent) : base(parent)
    {
    }

    public ScaleValue EffectOptions
    {
        get { return effectOptions; }
        set { effectOptions = value; }
    }

    public override void Write(RenderWriter writer, LanvoDex.General.Paper.Base.FileFormat format, IFilter filter)
    {
        IEffectOrdered grayscale = new GrayscaleEffect(context);
        grayscale.Write(writer, format, filter);
        // The threshold handed to the writer's settings is lowered by 0.01, so an option of 0.5 is
        // written as 0.49.
        writer.GetSettings().SetThreshold((float)EffectOptions.GetValue() - 0.01f);
    }

    public override void ProcessNode(PdfPath2 path, IFilter filter)
    {
        IEffectOrdered grayscale = new GrayscaleEffect(context);
        grayscale.ProcessNode(path, filter);
        base.ProcessNode(path, filter);
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder IEffectOrdered.Order
    {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.BiLevelEffect; }
    }

    protected override ColorFill Transform(ColorFill fill, IFilter filter)
    {
        // Scales the option onto 0–255, so 0.4 gives 102: luminance 101 maps to black, 102 maps to
        // white.
        int threshold = MathUtil.Round(255d * EffectOptions.GetValue());
        ColorValue2 color = fill.GetColor();
        ColorValue2 result;
        if (color.GetLuminance() < threshold)
        {
            result = new ColorValue2(color.GetAlpha(), 0, 0, 0);
        }
        else
        {
            result = new ColorValue2(color.GetAlpha(), 255, 255, 255);
        }
        return new ColorFill(result);
    }
}
