/// <summary>
/// Wraps an inner ITextState that either comes from a ViewLayerAdapter for a layer type or is
/// passed in. Each getter returns the inner state's value. Each setter first writes through to the
/// inner state and then raises OnStateChanged with a key from PdfNamedAction.b, so listeners hear
/// about every change made through this wrapper.
/// </summary>
internal sealed class LayerTextState : TextStateBase, ITextState {
    /// <summary>
    /// The layer-type constructor creates a fresh ViewLayerAdapter for that layer type and makes it
    /// the inner state.
    /// </summary>
    public LayerTextState(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new ViewLayerAdapter(layerType)) {
    }

    /// <summary>
    /// This constructor wraps an existing state, which is how Clone2 builds its copy.
    /// </summary>
    public LayerTextState(ITextState inner) : base(inner) {
    }

    public double CharacterSpacing() {
        return InnerState.CharacterSpacing();
    }

    public void CharacterSpacing(double value) {
        InnerState.CharacterSpacing(value);

        // The inner value is written before the notification, so a listener that reads back
        // through this wrapper sees the new value.
        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    public double WordSpacing() {
        return InnerState.WordSpacing();
    }

    public void WordSpacing(double value) {
        InnerState.WordSpacing(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public double HorizontalScaling() {
        return InnerState.HorizontalScaling();
    }

    public void HorizontalScaling(double value) {
        InnerState.HorizontalScaling(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    public FontSettings FontSize() {
        return InnerState.FontSize();
    }

    public void SetFontSettings(FontSettings value) {
        InnerState.SetFontSettings(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public double Leading() {
        return InnerState.Leading();
    }

    public void FontSize(double value) {
        InnerState.FontSize(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode RenderingMode() {
        return InnerState.RenderingMode();
    }

    public void RenderingMode(LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode value) {
        InnerState.RenderingMode(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    public double Rise() {
        return InnerState.Rise();
    }

    public void Leading(double value) {
        InnerState.Leading(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }

    public double LineWidth() {
        return InnerState.LineWidth();
    }

    public void TextRise(double value) {
        InnerState.TextRise(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    public RenderTarget FillPaint() {
        return InnerState.FillPaint();
    }

    public RenderTarget StrokePaint() {
        return InnerState.StrokePaint();
    }

    public object Tag() {
        return InnerState.Tag();
    }

    public void Tag(object value) {
        InnerState.Tag(value);

        OnStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    /// <summary>
    /// Every member goes through this cast of the base class's inner object, so an inner object
    /// that is not an ITextState throws InvalidCastException on first use.
    /// </summary>
    private ITextState InnerState {
        get {
            return (ITextState)GetInnerState();
        }
    }

    /// <summary>
    /// The copy wraps the inner state's own Clone result rather than this instance's inner object,
    /// so the two wrappers hold separate inner objects.
    /// </summary>
    public override object Clone2() {
        ITextState clone = (ITextState)InnerState.Clone();

        return new LayerTextState(clone);
    }
}
