/*
 * Exposes an ITextState taken from the base class's source, forwarding each property read and
 * write to it. Every setter writes through and then calls OnChanged with an empty name, so a
 * listener learns that something changed but not which property. FillPaint and StrokePaint are
 * read-only here. Clone2 wraps a clone of the inner state in a new proxy.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
sealed class TextStateProxy : TextStateBase, ITextState
{
    /// <summary>
    /// A proxy built from a layer type wraps a new ViewLayerSource for that layer.
    /// </summary>
    public TextStateProxy(LayerType layerType) : base(new ViewLayerSource(layerType))
    {
    }
    public TextStateProxy(ITextState state) : base(state)
    {
    }
    public double CharacterSpacing
    {
        get
        {
            return InnerState.CharacterSpacing;
        }
        set
        {
            InnerState.CharacterSpacing = value;
            // Every setter passes the same empty property name.
            OnChanged("");
        }
    }
    public double WordSpacing
    {
        get
        {
            return InnerState.WordSpacing;
        }
        set
        {
            InnerState.WordSpacing = value;
            OnChanged("");
        }
    }
    public double HorizontalScaling
    {
        get
        {
            return InnerState.HorizontalScaling;
        }
        set
        {
            InnerState.HorizontalScaling = value;
            OnChanged("");
        }
    }
    public FontDescriptor TextFont
    {
        get
        {
            return InnerState.TextFont;
        }
        set
        {
            InnerState.TextFont =
                value;
            OnChanged("");
        }
    }
    public double Leading
    {
        get
        {
            return InnerState.Leading;
        }
        set
        {
            InnerState.Leading =
                value;
            OnChanged("");
        }
    }
    public TextRenderingMode RenderingMode
    {
        get
        {
            return InnerState.RenderingMode;
        }
        set
        {
            InnerState.RenderingMode = value;
            OnChanged("");
        }
    }
    public double Rise
    {
        get
        {
            return InnerState.Rise;
        }
        set
        {
            InnerState.Rise =
                value;
            OnChanged("");
        }
    }
    public double TextAscent
    {
        get
        {
            return InnerState.TextAscent;
        }
        set
        {
            InnerState.TextAscent =
                value;
            OnChanged("");
        }
    }
    public PaintBrush FillPaint
    {
        get
        {
            return InnerState.FillPaint;
        }
    }
    public PaintBrush StrokePaint
    {
        get
        {
            return InnerState.StrokePaint;
        }
    }
    public object Tag
    {
        get
        {
            return InnerState.Tag;
        }
        set
        {
            InnerState.Tag = value;
            OnChanged("");
        }
    }
    /// <summary>
    /// The source is cast on each access, so a source that is not an ITextState throws
    /// InvalidCastException on first use.
    /// </summary>
    ITextState InnerState
    {
        get
        {
            return (ITextState)GetSource();
        }
    }
    public override object Clone2()
    {
        // The new proxy wraps whatever object the inner state's Clone returns, not the original
        // state.
        ITextState copy = (ITextState)InnerState.Clone();
        return new TextStateProxy(copy);
    }
}
