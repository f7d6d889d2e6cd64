/*
 * Wraps another view layer and forwards each property read and write to it, reaching it through
 * prb cast to IViewLayer. Every setter, after forwarding the value, also passes prc a
 * PdfNamedAction built from an empty string and an integer code. Getters only delegate. Clone2
 * clones the wrapped layer and wraps that result in a new decorator.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class ViewLayerDecorator
  : ViewLayerBase,
    IViewLayer
{
    /// <summary>
    /// Builds a fresh descriptor for the given layer type and hands it to the base constructor as
    /// the wrapped object.
    /// </summary>
    public ViewLayerDecorator(LayerType layerType)
      : base(new LayerDescriptor(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing layer, which Inner later casts back from what the base returns.
    /// </summary>
    public ViewLayerDecorator(IViewLayer inner)
      : base(inner)
    {
    }

    [SpecialName]
    public double LineWidth()
    {
        return this.Inner().LineWidth();
    }

    [SpecialName]
    public void LineWidth(double value)
    {
        this.Inner().LineWidth(value);
        // The inner value is set before prc is called, so the wrapped layer already holds the new
        // value at that point.
        this.prc(PdfNamedAction.b(string.Empty, 7));
    }

    [SpecialName]
    public double WordSpacing()
    {
        return this.Inner().WordSpacing();
    }

    [SpecialName]
    public void WordSpacing(double value)
    {
        this.Inner().WordSpacing(value);
        this.prc(PdfNamedAction.b(string.Empty, 14));
    }

    [SpecialName]
    public double CharSpacing()
    {
        return this.Inner().CharSpacing();
    }

    [SpecialName]
    public void CharSpacing(double value)
    {
        this.Inner().CharSpacing(value);
        this.prc(PdfNamedAction.b(string.Empty, 3));
    }

    [SpecialName]
    public RenderStyle Leading()
    {
        return this.Inner().Leading();
    }

    [SpecialName]
    public void Style(RenderStyle value)
    {
        this.Inner().Style(value);
        this.prc(PdfNamedAction.b(string.Empty, 1));
    }

    [SpecialName]
    public double Rise()
    {
        return this.Inner().Rise();
    }

    [SpecialName]
    public void Leading(double value)
    {
        this.Inner().Leading(value);
        this.prc(PdfNamedAction.b(string.Empty, 12));
    }

    [SpecialName]
    public TextRenderingMode RenderMode()
    {
        return this.Inner().RenderMode();
    }

    [SpecialName]
    public void RenderingMode(TextRenderingMode value)
    {
        this.Inner().RenderingMode(value);
        this.prc(PdfNamedAction.b(string.Empty, 2));
    }

    [SpecialName]
    public double Ascent()
    {
        return this.Inner().Ascent();
    }

    [SpecialName]
    public void Rise(double value)
    {
        this.Inner().Rise(value);
        this.prc(PdfNamedAction.b(string.Empty, 0));
    }

    [SpecialName]
    public double Descent()
    {
        return this.Inner().Descent();
    }

    [SpecialName]
    public void RenderMode(double value)
    {
        this.Inner().RenderMode(value);
        this.prc(PdfNamedAction.b(string.Empty, 4));
    }

    [SpecialName]
    public LayerSettings Options()
    {
        return this.Inner().Options();
    }

    [SpecialName]
    public LayerSettings Defaults()
    {
        return this.Inner().Defaults();
    }

    [SpecialName]
    public object Data()
    {
        return this.Inner().Data();
    }

    [SpecialName]
    public void Tag(object value)
    {
        this.Inner().Tag(value);
        this.prc(PdfNamedAction.b(string.Empty, 4));
    }

    [SpecialName]
    private IViewLayer Inner()
    {
        // The cast runs on every call, so an object from prb that is not an IViewLayer throws
        // InvalidCastException.
        return (IViewLayer)this.prb();
    }

    public override object Clone2()
    {
        // Clone returns object, so the result is cast back to IViewLayer before it is wrapped,
        // which keeps the copy decorated the same way as the original.
        IViewLayer inner = (IViewLayer)this.Inner().Clone();
        return (object)new ViewLayerDecorator(inner);
    }
}
