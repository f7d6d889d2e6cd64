/*
 * Exposes graphics-state settings as Get/Set method pairs over an IGraphicsState that the base
 * class returns from prs(). Every getter only forwards to a state method, and every setter first
 * passes its value to the state and then calls prt with a string that PdfNamedAction.b looks up by
 * a numeric index. The wrapped state is either a new LayerStateAdapter built for a layer type or
 * an existing IGraphicsState handed in. The clone override wraps a clone of the underlying state
 * in a new wrapper.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class GraphicsStateWrapper : GraphicsStateBase, IGraphicsState
{
    /// <summary>
    /// Builds a fresh LayerStateAdapter for the given layer type and hands it to the base as the
    /// wrapped state.
    /// </summary>
    public GraphicsStateWrapper(LanvoDex.General.Render.ViewLayer.LayerType layerType)
        : base(new LayerStateAdapter(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing state as given; the clone override at the end of this class uses this
    /// constructor.
    /// </summary>
    public GraphicsStateWrapper(IGraphicsState state)
        : base(state)
    {
    }

    /// <summary>
    /// SpecialName marks each of these accessors as a special-name method, the flag C# puts on
    /// property accessors.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ShadingPattern GetShading()
    {
        return this.GetState().__n9f14025af0065b30e47e23eb();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents GetRenderingIntent()
    {
        return this.GetState().__n76a50887d8f1c2e930175542();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRenderingIntent(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents value)
    {
        // Most setters pass their value to this same state method name; the matching signature is
        // picked at compile time from the static type of value, here RenderingIntents.
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        // Index 11 is also used by SetSmoothness, so both setters hand prt the same looked-up
        // string.
        this.prt(PdfNamedAction.b(null, 11));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes GetBlendMode()
    {
        return this.GetState().__n7a61b53701befdae0eeeffae();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBlendMode(LanvoDex.General.Render.ViewLayer.Entities.BlendModes value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 18));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetFlatness()
    {
        return this.GetState().__naea92132c4cbeb263e6ac2bf();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFlatness(double value)
    {
        // Flatness is the only double-valued setting and goes through its own state method rather
        // than the shared one.
        this.GetState().__n5f9c4ab08cac7457e9111a30(value);
        this.prt(PdfNamedAction.b(null, 14));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.Entities.LineCap GetLineCap()
    {
        return this.GetState().__n0b918943df0962bc7a1824c0();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 2));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin GetLineJoin()
    {
        return this.GetState().__nd59eced1ded07f84c145592f();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 3));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float[] GetDashArray()
    {
        return this.GetState().__n3d914f9348c9cc0ff8a79716();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDashArray(float[] value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 15));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetLineWidth()
    {
        return this.GetState().__n73475cb40a568e8da8a045ce();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineWidth(float value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        // Index 5 is shared with SetBrush.
        this.prt(PdfNamedAction.b(null, 5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetMiterLimit()
    {
        return this.GetState().__n44cb730c420480a0477b505a();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMiterLimit(float value)
    {
        // Miter limit, text state and fill color space all go through this second state method
        // instead of the shared one.
        this.GetState().__n6f4b6612125fb3a0daecd279(value);
        this.prt(PdfNamedAction.b(null, 16));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetStrokeAdjust()
    {
        return this.GetState().__n71ee45a3c0db9a9865f7313d();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStrokeAdjust(bool value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        // Index 17 is passed by four setters: this one, SetSoftMaskSource, SetStrokeColorSpace and
        // SetFillPattern.
        this.prt(PdfNamedAction.b(null, 17));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetAlpha()
    {
        return this.GetState().__n811786ad1ae74adfdd20dd03();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlpha(float value)
    {
        // Alpha and smoothness each have a dedicated state setter, unlike SetLineWidth, which uses
        // the shared one.
        this.GetState().__n785f3ec7eb32f30b90cd0fcf(value);
        this.prt(PdfNamedAction.b(null, 9));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetSmoothness()
    {
        return this.GetState().__n25fc0e7096fc653718202dc3();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSmoothness(float value)
    {
        this.GetState().__n535fa30d7e25dd8a49f15367(value);
        this.prt(PdfNamedAction.b(null, 11));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SoftMask GetSoftMask()
    {
        return this.GetState().__n31489056e0916d59fe3add79();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SoftMaskSource GetSoftMaskSource()
    {
        return this.GetState().__n98010bd9270f9b100b6214a2();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSoftMaskSource(SoftMaskSource value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 17));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextState GetFont()
    {
        return this.GetState().__n0e17daca5f3e175f448bacac();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFont(TextState value)
    {
        // GetFont and GetTextState both return TextState but read it through different state
        // methods; likewise SetFont and SetTextState use different state setters and prt indices 0
        // and 6.
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextState GetTextState()
    {
        return this.GetState().__n1a6562590ef19d1045d06c40();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTextState(TextState value)
    {
        this.GetState().__n6f4b6612125fb3a0daecd279(value);
        this.prt(PdfNamedAction.b(null, 6));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace GetStrokeColorSpace()
    {
        return this.GetState().__n031b4af5197ec30a926f48cf();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStrokeColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 17));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace GetFillColorSpace()
    {
        return this.GetState().__n41cfc0d1f2d127b04555b724();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace value)
    {
        this.GetState().__n6f4b6612125fb3a0daecd279(value);
        this.prt(PdfNamedAction.b(null, 7));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FillPattern GetFillPattern()
    {
        return this.GetState().__n2858dcd1057d3eae7f7d5f78();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillPattern(FillPattern value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 17));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Brush GetBrush()
    {
        // Nothing in this class disposes the returned brush.
        return this.GetState().__n2fca346db656187102ce806a();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBrush(System.Drawing.Brush value)
    {
        this.GetState().__nf5ca38f748a1d6eaf726b8a4(value);
        this.prt(PdfNamedAction.b(null, 5));
    }

    [System.Runtime.CompilerServices.SpecialName]
    private IGraphicsState GetState()
    {
        return (IGraphicsState)this.prs();
    }

    public override object __n31489056e0916d59fe3add79()
    {
        // The raw prs() result is cloned and only then cast, and the clone gets a new wrapper
        // through the IGraphicsState constructor instead of this wrapper being returned.
        IGraphicsState state = (IGraphicsState)this.prs().Clone();
        return new GraphicsStateWrapper(state);
    }
}
