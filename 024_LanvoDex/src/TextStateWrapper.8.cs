/// <summary>
/// Wraps an ITextState held by the base layer. Every getter forwards unchanged, and every setter
/// first updates the inner state, then passes a value built from a per-property integer key to the
/// base method. Cloning wraps the inner state's clone in a new wrapper.
/// </summary>
internal sealed class TextStateWrapper : LayerBase, ITextState
{
    /// <summary>
    /// Starts from a new LayerState for the given layer type.
    /// </summary>
    public TextStateWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType)
        : base(new LayerState(layerType))
    {
    }
    /// <summary>
    /// Wraps an existing state object passed in by the caller.
    /// </summary>
    public TextStateWrapper(ITextState state)
        : base(state)
    {
    }
    /// <summary>
    /// Casts whatever the base stores; an object that does not implement ITextState throws
    /// InvalidCastException here.
    /// </summary>
    private ITextState GetInnerState()
    {
        return (ITextState)ldi();
    }
    public double CharacterSpacing()
    {
        return GetInnerState().CharacterSpacing();
    }
    public void CharacterSpacing(double value)
    {
        // The inner state is updated before the keyed base call, so that call runs after the new
        // spacing is stored.
        int key = 10;
        GetInnerState().CharacterSpacing(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public double WordSpacing()
    {
        return GetInnerState().WordSpacing();
    }
    public void WordSpacing(double value)
    {
        int key = 19;
        GetInnerState().WordSpacing(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public double HorizontalScale()
    {
        return GetInnerState().HorizontalScale();
    }
    public void HorizontalScale(double value)
    {
        int key = 7;
        GetInnerState().HorizontalScale(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public TextFont Font()
    {
        return GetInnerState().Font();
    }
    public void Font(TextFont value)
    {
        int key = 4;
        GetInnerState().Font(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    /// <summary>
    /// A property's getter and setter are not always next to each other: Rise's setter and
    /// FontSize's getter come further down.
    /// </summary>
    public double Rise()
    {
        return GetInnerState().Rise();
    }
    public void FontSize(double value)
    {
        int key = 5;
        GetInnerState().FontSize(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode()
    {
        return GetInnerState().RenderingMode();
    }
    public void RenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value)
    {
        int key = 18;
        GetInnerState().RenderingMode(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public double FontSize()
    {
        return GetInnerState().FontSize();
    }
    public void Rise(double value)
    {
        int key = 18;
        GetInnerState().Rise(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public double LineSpacing()
    {
        return GetInnerState().LineSpacing();
    }
    public void LineSpacing(double value)
    {
        int key = 7;
        GetInnerState().LineSpacing(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    public FontHandle2 PrimaryFont()
    {
        return GetInnerState().PrimaryFont();
    }
    public FontHandle2 SecondaryFont()
    {
        return GetInnerState().SecondaryFont();
    }
    /// <summary>
    /// Tag holds any object, and the wrapper adds no type check before forwarding it.
    /// </summary>
    public object Tag()
    {
        return GetInnerState().Tag();
    }
    public void Tag(object value)
    {
        int key = 16;
        GetInnerState().Tag(value);
        base.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
    /// <summary>
    /// Casts the inner Clone result to ITextState, which throws if Clone returns another type, and
    /// returns a new wrapper rather than this one.
    /// </summary>
    public override object __n6b51d431df5d7f141cbececc()
    {
        ITextState state = (ITextState)GetInnerState().Clone();
        return new TextStateWrapper(state);
    }
}
