/*
 * Grayscale effect: writing and color transformation both use the matrix from
 * ColorMatrixFactory.GetGrayscaleMatrix, and the effect reports DmlEffectOrder.GrayScaleEffect for
 * ordering.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class GrayscaleEffect : EffectProcessorBase, IEffectOrdered
{
    public GrayscaleEffect(ParentContext context) : base(context)
    {
    }

    public override void Write(spr᭳ writer,
                               FileFormat format,
                               IFilter filter)
    {
        writer.ᜁ().ᜀ(GrayscaleMatrix());
    }

    DmlEffectOrder IEffectOrdered.ᜀ()
    {
        return DmlEffectOrder.GrayScaleEffect;
    }

    protected override ColorFill Transform(ColorFill color,
                                           IFilter filter)
    {
        // Builds a new ColorFill from the matrix result instead of returning the input fill.
        return new ColorFill(ColorMatrix2.ᜀ(color.ᜀ(), GrayscaleMatrix()));
    }

    /// <summary>
    /// The matrix is fetched on every call, not cached.
    /// </summary>
    private ColorMatrix2 GrayscaleMatrix()
    {
        return ColorMatrixFactory.GetGrayscaleMatrix();
    }
}
