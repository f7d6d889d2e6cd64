/*
 * Wraps a render state as one link in a filter chain, so every property read and write passes
 * through to the next state in the chain. Getters return the inner value unchanged. Setters write
 * to the inner state first and then call OnChanged with a key for that property, so anything
 * reacting to the notification already sees the new value. Clone copies the inner state and wraps
 * the copy in a fresh proxy.
 */
using System.Drawing;

internal sealed class RenderStateProxy : ChainedFilter, IRenderState2
{
    /// <summary>
    /// Starts a new chain whose inner link is a fresh LayerRenderState for the given layer type, so
    /// the inner link is an IRenderState2 from the start.
    /// </summary>
    public RenderStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType)
        : base(new LayerRenderState(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing state, and Clone uses this to put a proxy around a cloned inner state.
    /// Passing in another proxy nests the chain one level deeper.
    /// </summary>
    public RenderStateProxy(IRenderState2 state)
        : base(state)
    {
    }

    public IGraphicsState GetIntentSource()
    {
        return this._graphicsState.GetIntentSource();
    }

    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents RenderingIntent()
    {
        return this._graphicsState.RenderingIntent();
    }

    /// <summary>
    /// Writes first and notifies second, because reversing the two would let a change handler read
    /// the old intent.
    /// </summary>
    public void SetRenderingIntent(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents value)
    {
        this._graphicsState.SetRenderingIntent(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes BlendMode()
    {
        return this._graphicsState.BlendMode();
    }

    public void SetBlendMode(LanvoDex.General.Render.ViewLayer.Entities.BlendModes value)
    {
        this._graphicsState.SetBlendMode(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    public double MiterLimit()
    {
        return this._graphicsState.MiterLimit();
    }

    /// <summary>
    /// The value goes to the inner state unchecked, and OnChanged runs only if that call returns
    /// normally, which holds for every setter here.
    /// </summary>
    public void SetMiterLimit(double value)
    {
        this._graphicsState.SetMiterLimit(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineCap LineCap()
    {
        return this._graphicsState.LineCap();
    }

    public void SetLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap value)
    {
        this._graphicsState.SetLineCap(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin LineJoin()
    {
        return this._graphicsState.LineJoin();
    }

    public void SetLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin value)
    {
        this._graphicsState.SetLineJoin(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public float[] DashPattern()
    {
        return this._graphicsState.DashPattern();
    }

    /// <summary>
    /// The array reference is handed on exactly as given, and this proxy neither copies nor checks
    /// it.
    /// </summary>
    public void SetDashPattern(float[] value)
    {
        this._graphicsState.SetDashPattern(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    public float LineWidth()
    {
        return this._graphicsState.LineWidth();
    }

    public void SetLineWidth(float value)
    {
        this._graphicsState.SetLineWidth(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public float Flatness()
    {
        return this._graphicsState.Flatness();
    }

    public void SetFlatness(float value)
    {
        this._graphicsState.SetFlatness(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }

    public bool IsEnabled()
    {
        return this._graphicsState.IsEnabled();
    }

    public void SetEnabled(bool value)
    {
        this._graphicsState.SetEnabled(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    public float Opacity()
    {
        return this._graphicsState.Opacity();
    }

    public void SetOpacity(float value)
    {
        this._graphicsState.SetOpacity(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public float Smoothness()
    {
        return this._graphicsState.Smoothness();
    }

    /// <summary>
    /// Writes through SetMiterLimitValue on the inner state, a member separate from SetMiterLimit
    /// that takes a float.
    /// </summary>
    public void SetMiterLimitValue(float value)
    {
        this._graphicsState.SetMiterLimitValue(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public IClipShape GetFillSource()
    {
        return this._graphicsState.GetFillSource();
    }

    public IGraphicsContext FillPattern()
    {
        return this._graphicsState.FillPattern();
    }

    public void SetFillPattern(IGraphicsContext value)
    {
        this._graphicsState.SetFillPattern(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }

    public RenderTarget StrokeStyle()
    {
        return this._graphicsState.StrokeStyle();
    }

    public void SetStrokeStyle(RenderTarget value)
    {
        this._graphicsState.SetStrokeStyle(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public RenderTarget GetStrokeSource()
    {
        return this._graphicsState.GetStrokeSource();
    }

    /// <summary>
    /// Pairs with GetStrokeSource, and the inner state decides how the reference is stored.
    /// </summary>
    public void SetStrokeSourceRef(RenderTarget value)
    {
        this._graphicsState.SetStrokeSourceRef(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace()
    {
        return this._graphicsState.ColorSpace();
    }

    public void SetColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        this._graphicsState.SetColorSpace(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace FillColorSpace()
    {
        return this._graphicsState.FillColorSpace();
    }

    public void SetFillColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        this._graphicsState.SetFillColorSpace(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    public IColorState BrushSource()
    {
        return this._graphicsState.BrushSource();
    }

    public void SetBrushSource(IColorState value)
    {
        this._graphicsState.SetBrushSource(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }

    public TextureBrush TextureBrush()
    {
        return this._graphicsState.TextureBrush();
    }

    public void SetTextureBrush(TextureBrush value)
    {
        this._graphicsState.SetTextureBrush(value);
        this.OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// Resolves the inner state on every access by casting the next chain link. Both constructors
    /// hand the base an IRenderState2, and if the link were anything else the cast would throw
    /// InvalidCastException.
    /// </summary>
    private IRenderState2 _graphicsState
    {
        get
        {
            return (IRenderState2)(object)this.Next();
        }
    }

    /// <summary>
    /// Clones the inner state rather than the proxy itself and then wraps the result, so the copy
    /// holds whatever the inner Clone returns instead of the same inner object.
    /// </summary>
    public override object Clone()
    {
        IRenderState2 state = (IRenderState2)this.Next().Clone();
        return (object)new RenderStateProxy(state);
    }
}
