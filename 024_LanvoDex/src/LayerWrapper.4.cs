/*
 * Wraps an ILayer and forwards each text-state getter and setter to it. Each setter updates the
 * wrapped layer first and then raises OnPropertyChanged with a name from
 * PdfNamedAction.ResolveString, so a listener reads the new value; getters raise nothing. Clone2
 * clones the wrapped layer and puts the copy in a new LayerWrapper.
 */
using LanvoDex.Actions;

internal sealed class LayerWrapper : LayerBase, ILayer
{
    /// <summary>
    /// Creates a fresh ViewLayerImpl of the given type and wraps it.
    /// </summary>
    public LayerWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new ViewLayerImpl(layerType))
    {
    }

    public LayerWrapper(ILayer layer) : base(layer)
    {
    }

    public double GetLeading()
    {
        return this.InnerLayer().GetLeading();
    }

    public void SetLeading(double value)
    {
        this.InnerLayer().SetLeading(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 0x11));
    }

    public double GetRise()
    {
        return this.InnerLayer().GetRise();
    }

    public void SetRise(double value)
    {
        this.InnerLayer().SetRise(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 4));
    }

    public double GetHorizontalScaling()
    {
        return this.InnerLayer().GetHorizontalScaling();
    }

    public void SetHorizontalScaling(double value)
    {
        this.InnerLayer().SetHorizontalScaling(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 2));
    }

    public TextFontState GetTextFont()
    {
        return this.InnerLayer().GetTextFont();
    }

    public void SetTextFont(TextFontState value)
    {
        this.InnerLayer().SetTextFont(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 9));
    }

    public double GetWordSpacing()
    {
        return this.InnerLayer().GetWordSpacing();
    }

    public void SetWordSpacing(double value)
    {
        this.InnerLayer().SetWordSpacing(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 5));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode GetTextRenderingMode()
    {
        return this.InnerLayer().GetTextRenderingMode();
    }

    public void SetTextRenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
    {
        this.InnerLayer().SetTextRenderingMode(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 10));
    }

    public double GetTextSize()
    {
        return this.InnerLayer().GetTextSize();
    }

    public void SetTextSize(double value)
    {
        this.InnerLayer().SetTextSize(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 10));
    }

    public double GetTextOffset()
    {
        return this.InnerLayer().GetTextOffset();
    }

    public void SetTextOffset(double value)
    {
        this.InnerLayer().SetTextOffset(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 15));
    }

    /// <summary>
    /// The text and line matrices are read-only here, since this class offers no setter for either.
    /// </summary>
    public TextMatrix GetTextMatrix()
    {
        return this.InnerLayer().GetTextMatrix();
    }

    public TextMatrix GetLineMatrix()
    {
        return this.InnerLayer().GetLineMatrix();
    }

    public object GetTag()
    {
        return this.InnerLayer().GetTag();
    }

    public void SetTag(object value)
    {
        this.InnerLayer().SetTag(value);
        this.OnPropertyChanged(PdfNamedAction.ResolveString("", 14));
    }

    /// <summary>
    /// Casts the base class's wrapped object to ILayer. An object of any other type makes this cast
    /// throw InvalidCastException in every forwarding member.
    /// </summary>
    private ILayer InnerLayer()
    {
        return (ILayer) this.GetWrappedLayer();
    }

    /// <summary>
    /// The new wrapper holds whatever the inner layer's Clone returns, which must be an ILayer for
    /// the cast to succeed.
    /// </summary>
    public override object Clone2()
    {
        ILayer layer = (ILayer) this.InnerLayer().Clone();
        return new LayerWrapper(layer);
    }
}
