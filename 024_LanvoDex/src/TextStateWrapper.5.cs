/*
 * Wraps an ITextState and forwards every text property read and write to it. After each setter
 * stores its value on the inner state, OnChanged is raised so that listeners see the new value. A
 * wrapper is built either around fresh TextStateData for a layer type or around an existing state,
 * and the base class holds that state. FontDescriptor and FontResource are read-only here and
 * raise no notification.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateWrapper :TextStateBase,ITextState
{

    /// <summary>
    /// A new TextStateData for the given layer type becomes the wrapped state.
    /// </summary>
    public TextStateWrapper(LayerType layerType):base(new TextStateData(layerType))
    {
    }

    /// <summary>
    /// The given state is wrapped as is, so changes made through this wrapper reach that same
    /// object.
    /// </summary>
    public TextStateWrapper(ITextState state):base(state)
    {
    }

    public double CharacterSpacing()
    {
        return InnerState().CharacterSpacing();
    }
    public void CharacterSpacing(double value)
    {
        InnerState().CharacterSpacing(value);
        // The notification is raised only after the inner value has been set, so handlers read the
        // updated value.
        OnChanged("");
        return;
    }
    public double WordSpacing()
    {
        return InnerState().WordSpacing();
    }
    public void WordSpacing(double value)
    {
        InnerState().WordSpacing(value);
        OnChanged("");
        return;
    }
    public double Leading()
    {
        return InnerState().Leading();
    }
    public void Leading(double value)
    {
        InnerState().Leading(value);
        OnChanged("");
        return;
    }
    public RenderColor FillColor()
    {
        return InnerState().FillColor();
    }
    public void FillColor(RenderColor value)
    {
        InnerState().FillColor(value);
        OnChanged("");
        return;
    }
    public double TextRise()
    {
        return InnerState().TextRise();
    }
    public void TextRise(double value)
    {
        InnerState().TextRise(value);
        OnChanged("");
        return;
    }
    public TextRenderingMode RenderingMode()
    {
        return InnerState().RenderingMode();
    }
    public void RenderingMode(TextRenderingMode value)
    {
        InnerState().RenderingMode(value);
        OnChanged("");
        return;
    }
    public double WordSpacingScale()
    {
        return InnerState().WordSpacingScale();
    }
    public void WordSpacingScale(double value)
    {
        InnerState().WordSpacingScale(value);
        OnChanged("");
        return;
    }
    public double CharacterScale()
    {
        return InnerState().CharacterScale();
    }
    public void CharacterScale(double value)
    {
        InnerState().CharacterScale(value);
        OnChanged("");
        return;
    }
    public FontInfo FontDescriptor()
    {
        return InnerState().FontDescriptor();
    }
    public FontInfo FontResource()
    {
        return InnerState().FontResource();
    }
    public object StateObject()
    {
        return InnerState().StateObject();
    }
    public void StateObject(object value)
    {
        InnerState().StateObject(value);
        OnChanged("");
        return;
    }

    /// <summary>
    /// The state held by the base class is cast on every call. The cast throws InvalidCastException
    /// if that state is not an ITextState.
    /// </summary>
    private ITextState InnerState()
    {
        return (ITextState)(State());
    }

    public override object Clone2()
    {
        // Whatever the inner state's Clone returns is wrapped in a new TextStateWrapper, so the
        // copy gets its own wrapper and notifications.
        return new TextStateWrapper((ITextState)(InnerState().Clone()));
    }
}
