/*
 * Exposes a text state held by the decorator base as an ITextState. Every getter reads straight
 * from the wrapped state, and every setter first writes to it and then calls RaiseStateChanged
 * with a name argument. The wrapped state is either a new TextRenderState built for a layer type
 * or one the caller supplies. HorizontalScale, inherited with an object return, is overridden to
 * produce a second proxy around a clone of the wrapped state.
 */
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class GraphicsStateProxy : DecoratorBase, ITextState
{
    // Methods

    public double CharSpacing()
    {
        return State().CharSpacing();
    }

    public void SetCharacterSpacing(double value)
    {
        // The value is stored before the change is raised, so a handler that reads the state back
        // sees the new value.
        State().SetCharacterSpacing(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    public double WordSpacing()
    {
        return State().WordSpacing();
    }

    public void SetWordSpacing(double value)
    {
        State().SetWordSpacing(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }

    public double GetHorizontalScale()
    {
        return State().HorizontalScale();
    }

    /// <summary>
    /// Explicit implementation is needed because the public HorizontalScale name is already taken
    /// by the override that returns object, so the interface call is routed to GetHorizontalScale.
    /// </summary>
    double ITextState.HorizontalScale()
    {
        return GetHorizontalScale();
    }

    public void SetHorizontalScale(double value)
    {
        State().SetHorizontalScale(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }

    public ITextRun TextFont()
    {
        return State().TextFont();
    }

    public void SetTextFont(ITextRun value)
    {
        State().SetTextFont(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    public double FontSize()
    {
        return State().FontSize();
    }

    public void SetTextRise(double value)
    {
        State().SetTextRise(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    public TextRenderingMode RenderingMode()
    {
        return State().RenderingMode();
    }

    public void SetRenderingMode(TextRenderingMode value)
    {
        State().SetRenderingMode(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public double Leading()
    {
        return State().Leading();
    }

    public void SetLeading(double value)
    {
        State().SetLeading(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }

    public double Rise()
    {
        return State().Rise();
    }

    public void SetWordScale(double value)
    {
        State().SetWordScale(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public ITransformMatrix TextMatrix()
    {
        return State().TextMatrix();
    }

    public ITransformMatrix LineMatrix()
    {
        return State().LineMatrix();
    }

    public object Tag()
    {
        return State().Tag();
    }

    public void SetTag(object value)
    {
        State().SetTag(value);

        RaiseStateChanged(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    // Properties

    private ITextState State()
    {
        // Every member goes through this cast, so an inner object that is not an ITextState throws
        // InvalidCastException on first use.
        return (ITextState)this.Inner();
    }

    // Constructors

    public GraphicsStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(
        new TextRenderState(layerType))
    {
    }

    public GraphicsStateProxy(ITextState state) : base(state)
    {
    }

    // Implemented or Overriden Methods

    public override object HorizontalScale()
    {
        // The clone is cast back to ITextState and wrapped, so the caller receives a proxy rather
        // than the bare state.
        ITextState state = (ITextState)this.State().Clone();

        GraphicsStateProxy copy = new GraphicsStateProxy(state);

        return copy;
    }
}
