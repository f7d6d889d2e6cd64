/*
 * Renders a shape through a grayscale effect followed by a color matrix. Both write paths first
 * run a new GrayScaleEffect2 built on the same parent, then use the matrix that CreateMatrix
 * builds from the chain, the parent, Fill and Outline. ApplyEffects passes brush colors through
 * that same matrix. The matrix is rebuilt on every call, so changes to Fill or Outline apply on
 * the next write.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class EffectfulShape : ContainerBase, IEffectSource
{
    private IItemCollection2 fill;
    private IItemCollection2 outline;

    public EffectfulShape(ParentContext2 parent) : base(parent)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IItemCollection2 Fill()
    {
        return this.fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(IItemCollection2 value)
    {
        this.fill = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IItemCollection2 Outline()
    {
        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Outline(IItemCollection2 value)
    {
        this.outline = value;
    }

    public override void WriteWithFormat(ImageExporter exporter, LanvoDex.General.Paper.Base.FileFormat format, IChainable chain)
    {
        // The grayscale effect is applied before the color matrix is added to the exporter
        // metadata; keep this order when adding steps.
        IEffectSource effect = new GrayScaleEffect2(this.Parent);
        effect.Apply(exporter, format, chain);
        exporter.Metadata.ApplyColorMatrix(this.CreateMatrix(chain));
    }

    public override void WriteDocument(GraphicsPath2 path, IChainable chain)
    {
        IEffectSource effect = new GrayScaleEffect2(this.Parent);
        // The same grayscale step runs before the base class applies the path.
        effect.Apply(path, chain);
        base.Apply(path, chain);
    }

    [System.Runtime.CompilerServices.SpecialName]
    DmlEffectOrder IEffectSource.Order()
    {
        return DmlEffectOrder.Duotone;
    }

    protected override ColorBrush ApplyEffects(ColorBrush brush, IChainable chain)
    {
        return new ColorBrush(ColorMatrix2.TransformColor(brush.Color(), this.CreateMatrix(chain)));
    }

    private ColorMatrix2 CreateMatrix(IChainable chain)
    {
        return ColorMatrices.CreateDifferenceMatrix(chain, this.Parent, this.Fill(), this.Outline());
    }
}
