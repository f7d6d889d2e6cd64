/*
 * Wraps an ILayer. Each getter returns the matching value from the inner layer, which InnerLayer
 * obtains from omp. Each setter first writes the value to the inner layer and then passes omq an
 * action from PdfNamedAction.b, built from an empty string and a numeric code. Leading,
 * RenderingMode and TextScale use the same code, 16. Duplicate wraps the result of the inner
 * layer's Clone in a new wrapper.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class ViewLayerWrapper : ViewLayerBase, ILayer
{
    /// <summary>
    /// Gives the base a new LayerState made from the layer type rather than an existing layer.
    /// </summary>
    public ViewLayerWrapper(LayerType layerType)
        : base(new LayerState(layerType))
    {
    }

    /// <summary>
    /// Passes an existing layer to the base; later getters and setters reach it through omp.
    /// </summary>
    public ViewLayerWrapper(ILayer layer)
        : base(layer)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Leading()
    {
        return InnerLayer().Leading();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Leading(double value)
    {
        // The inner layer is updated before omq receives the code-16 action; RenderingMode and
        // TextScale send this same code.
        int cmd = 16;
        InnerLayer().Leading(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Rise()
    {
        return InnerLayer().Rise();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rise(double value)
    {
        // Rise changes are announced with code 18, the only setter here using it.
        int cmd = 18;
        InnerLayer().Rise(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double WordSpacing()
    {
        return InnerLayer().WordSpacing();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WordSpacing(double value)
    {
        // WordSpacing changes are reported with code 3.
        int cmd = 3;
        InnerLayer().WordSpacing(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayerColor FillColor()
    {
        return InnerLayer().FillColor();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FillColor(LayerColor value)
    {
        // FillColor changes are reported with code 15 once the inner layer holds the new color.
        int cmd = 15;
        InnerLayer().FillColor(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double TextScale2()
    {
        return InnerLayer().TextScale2();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void CharacterSpacing(double value)
    {
        // CharacterSpacing changes are reported with code 6.
        int cmd = 6;
        InnerLayer().CharacterSpacing(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextRenderingMode RenderingMode()
    {
        return InnerLayer().RenderingMode();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RenderingMode(TextRenderingMode value)
    {
        int cmd = 16;
        InnerLayer().RenderingMode(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double TextScale()
    {
        return InnerLayer().TextScale();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void TextScale(double value)
    {
        // This code matches the Leading and RenderingMode setters, so omq receives the same action
        // for all three.
        int cmd = 16;
        InnerLayer().TextScale(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double TextLeading()
    {
        return InnerLayer().TextLeading();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void HorizontalScale(double value)
    {
        // HorizontalScale changes are reported with code 12.
        int cmd = 12;
        InnerLayer().HorizontalScale(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayerMatrix LayerMatrix()
    {
        return InnerLayer().LayerMatrix();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayerMatrix ClipPath()
    {
        return InnerLayer().ClipPath();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Tag()
    {
        return InnerLayer().Tag();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(object value)
    {
        // Tag accepts any object, including null, passes it unchanged to the inner layer, then
        // reports code 7.
        int cmd = 7;
        InnerLayer().Tag(value);
        omq(PdfNamedAction.b("", cmd));
    }

    [System.Runtime.CompilerServices.SpecialName]
    private ILayer InnerLayer()
    {
        // The cast throws InvalidCastException if omp returns an object that is not an ILayer.
        return (ILayer)omp();
    }

    public override object Duplicate()
    {
        // The clone result is cast back to ILayer and becomes the inner layer of the returned
        // wrapper.
        ILayer layer = (ILayer)InnerLayer().Clone();
        return new ViewLayerWrapper(layer);
    }
}
