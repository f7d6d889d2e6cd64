using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class ViewLayerWrapper : LayerWrapperBase, ITextState
{
    /// <summary>
    /// Initializes a new instance of <see cref="ViewLayerWrapper"/> class.
    /// </summary>
    /// <param name="type">The type of the layer that is wrapped.</param>
    public ViewLayerWrapper(LayerType type) : base(new ViewLayerImpl(type))
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="ViewLayerWrapper"/> class with the specified layer.
    /// </summary>
    /// <param name="layer">The <see cref="ITextState"/> layer that is wrapped.</param>
    public ViewLayerWrapper(ITextState layer) : base(layer)
    {
    }

    /// <summary>
    /// Gets the character spacing.
    /// </summary>
    public double GetCharacterSpacing()
    {
        return GetInnerLayer().GetCharacterSpacing();
    }

    /// <summary>
    /// Sets the character spacing.
    /// </summary>
    public void SetCharacterSpacing(double value)
    {
        GetInnerLayer().SetCharacterSpacing(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 18));
    }

    /// <summary>
    /// Gets the word spacing.
    /// </summary>
    public double GetWordSpacing()
    {
        return GetInnerLayer().GetWordSpacing();
    }

    /// <summary>
    /// Sets the word spacing.
    /// </summary>
    public void SetWordSpacing(double value)
    {
        GetInnerLayer().SetWordSpacing(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 7));
    }

    /// <summary>
    /// Gets the horizontal scaling.
    /// </summary>
    public double GetHorizontalScaling()
    {
        return GetInnerLayer().GetHorizontalScaling();
    }

    /// <summary>
    /// Sets the horizontal scaling.
    /// </summary>
    public void SetHorizontalScaling(double value)
    {
        GetInnerLayer().SetHorizontalScaling(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 0));
    }

    /// <summary>
    /// Gets the text font.
    /// </summary>
    public FontHandle GetFont()
    {
        return GetInnerLayer().GetFont();
    }

    /// <summary>
    /// Sets the text font.
    /// </summary>
    public void SetFont(FontHandle value)
    {
        GetInnerLayer().SetFont(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 2));
    }

    /// <summary>
    /// Gets the text leading, measured in unscaled text space units.
    /// </summary>
    public double GetLeading()
    {
        return GetInnerLayer().GetLeading();
    }

    /// <summary>
    /// Sets the size of the font.
    /// </summary>
    public void SetFontSize(double value)
    {
        GetInnerLayer().SetFontSize(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 14));
    }

    /// <summary>
    /// Gets the text mode which determines how the fonts will be drawn.
    /// </summary>
    public TextRenderingMode GetTextRenderingMode()
    {
        return GetInnerLayer().GetTextRenderingMode();
    }

    /// <summary>
    /// Sets the text mode which determines how the fonts will be drawn.
    /// </summary>
    public void SetTextRenderingMode(TextRenderingMode value)
    {
        GetInnerLayer().SetTextRenderingMode(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 17));
    }

    /// <summary>
    /// Gets the text rise.
    /// </summary>
    public double GetRise()
    {
        return GetInnerLayer().GetRise();
    }

    /// <summary>
    /// Sets the text leading, measured in unscaled text space units.
    /// </summary>
    public void SetLeading(double value)
    {
        GetInnerLayer().SetLeading(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 0));
    }

    /// <summary>
    /// Gets the text scale.
    /// </summary>
    public double GetTextScale()
    {
        return GetInnerLayer().GetTextScale();
    }

    /// <summary>
    /// Sets the font scale.
    /// </summary>
    public void SetFontScale(double value)
    {
        GetInnerLayer().SetFontScale(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 12));
    }

    /// <summary>
    /// Gets the text matrix.
    /// </summary>
    public TextMatrix GetTextMatrix()
    {
        return GetInnerLayer().GetTextMatrix();
    }

    /// <summary>
    /// Gets the base matrix.
    /// </summary>
    public TextMatrix GetBaseMatrix()
    {
        return GetInnerLayer().GetBaseMatrix();
    }

    /// <summary>
    /// Gets the tag attached to the layer.
    /// </summary>
    public object GetTag()
    {
        return GetInnerLayer().GetTag();
    }

    /// <summary>
    /// Sets the tag attached to the layer.
    /// </summary>
    public void SetTag(object value)
    {
        GetInnerLayer().SetTag(value);
        OnPropertyChanged(PdfNamedAction.DecodeString("", 15));
    }

    /// <summary>
    /// The wrapped view layer that holds the text state.
    /// </summary>
    private ITextState GetInnerLayer()
    {
        return (ITextState)GetLayer();
    }

    /// <summary>
    /// Clones this instance together with the wrapped layer.
    /// </summary>
    /// <returns>Returns a new wrapper around a copy of the wrapped layer.</returns>
    public override object Clone2()
    {
        ITextState layer = (ITextState)GetInnerLayer().Clone();
        return new ViewLayerWrapper(layer);
    }
}
