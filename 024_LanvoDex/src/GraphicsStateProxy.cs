/// <summary>
/// Wraps an IRenderState that is held as the next node of a chain and exposes its graphics-state
/// properties. Every getter reads straight from that inner state. Every setter writes to the inner
/// state first and then calls OnChanged with a value from PdfNamedAction.b, so the change is
/// reported after it has taken effect. The explicit IRenderState setters at the end route into the
/// public named setters, so callers that hold the interface trigger the same notification.
/// CloneNode copies the node by wrapping a clone of the inner state in a new proxy.
/// </summary>
internal sealed class GraphicsStateProxy : ChainNodeBase, IRenderState
{
    /// <summary>
    /// Builds the inner state from a layer type by wrapping it in a new LayerStateAdapter, which
    /// becomes the next node given to the base class.
    /// </summary>
    public GraphicsStateProxy(LanvoDex.General.Render.ViewLayer.LayerType A_0) : base(new LayerStateAdapter(A_0)) { }
    /// <summary>
    /// Wraps an existing state as the next node, and CloneNode uses this overload.
    /// </summary>
    public GraphicsStateProxy(IRenderState A_0) : base(A_0) { }
    /// <summary>
    /// Getters neither cache nor notify. Each call goes through InnerState, so it reflects whatever
    /// the next node currently holds.
    /// </summary>
    public IMatrix GetFont() { return InnerState().GetFont(); }
    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents GetRenderingIntent() { return InnerState().GetRenderingIntent(); }
    /// <summary>
    /// The inner state is written before OnChanged, so a handler that reads back through this proxy
    /// already sees the new value.
    /// </summary>
    public void SetRenderingIntent(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents A_0) { InnerState().SetRenderingIntent(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 17)); }
    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes GetBlendMode() { return InnerState().GetBlendMode(); }
    public void BlendMode(LanvoDex.General.Render.ViewLayer.Entities.BlendModes A_0) { InnerState().SetBlendMode(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 8)); }
    public double GetMiterLimit() { return InnerState().GetMiterLimit(); }
    public void SetLineWidth(double A_0) { InnerState().SetLineWidth(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 2)); }
    public LanvoDex.General.Render.ViewLayer.Entities.LineCap GetLineCap() { return InnerState().GetLineCap(); }
    public void LineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0) { InnerState().SetLineCap(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 10)); }
    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin GetLineJoin() { return InnerState().GetLineJoin(); }
    public void LineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0) { InnerState().SetLineJoin(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 5)); }
    public float[] GetDashArray() { return InnerState().GetDashArray(); }
    public void DashPattern(float[] A_0) { InnerState().SetDashArray(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9)); }
    public float GetDashPhase() { return InnerState().GetDashPhase(); }
    public void DashPhase(float A_0) { InnerState().SetDashPhase(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 12)); }
    public float GetFlatness() { return InnerState().GetFlatness(); }
    public void SetFlatness(float A_0) { InnerState().SetFlatness(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 0)); }
    public bool GetStrokeAdjust() { return InnerState().GetStrokeAdjust(); }
    public void StrokeAdjust(bool A_0) { InnerState().SetStrokeAdjust(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 0)); }
    public float GetOpacity() { return InnerState().GetOpacity(); }
    public void SetOpacity(float A_0) { InnerState().SetOpacity(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9)); }
    public float GetAlphaValue() { return InnerState().GetAlphaValue(); }
    public void SetAlphaValue(float A_0) { InnerState().SetAlphaValue(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 5)); }
    public IMergeableWriter GetTransform() { return InnerState().GetTransform(); }
    public RenderPath GetFillPaint() { return InnerState().GetFillPaint(); }
    /// <summary>
    /// Font takes a RenderPath and forwards it to SetFillPaint, so it pairs with GetFillPaint
    /// rather than with GetFont.
    /// </summary>
    public void Font(RenderPath A_0) { InnerState().SetFillPaint(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 11)); }
    public ILevelState GetStrokePaint() { return InnerState().GetStrokePaint(); }
    public void StrokeColor(ILevelState A_0) { InnerState().SetStrokePaint(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 17)); }
    public ILevelState GetFillColor() { return InnerState().GetFillColor(); }
    public void FillColor(ILevelState A_0) { InnerState().SetFillColor(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 2)); }
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace GetColorSpace() { return InnerState().GetColorSpace(); }
    /// <summary>
    /// FillColorSpace writes through SetColorSpace, the counterpart of GetColorSpace.
    /// </summary>
    public void FillColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0) { InnerState().SetColorSpace(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9)); }
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace GetStrokeColorSpace() { return InnerState().GetStrokeColorSpace(); }
    public void StrokeColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0) { InnerState().SetStrokeColorSpace(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 9)); }
    public IColorResource GetSoftMask() { return InnerState().GetSoftMask(); }
    public void SetSoftMask(IColorResource A_0) { InnerState().SetSoftMask(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 0)); }
    public System.Drawing.Brush GetBrush() { return InnerState().GetBrush(); }
    public void Brush(System.Drawing.Brush A_0) { InnerState().SetBrush(A_0); OnChanged(LanvoDex.Actions.PdfNamedAction.b("", 12)); }
    /// <summary>
    /// Casts the next chain node on every call. If that node is not an IRenderState, the cast
    /// throws InvalidCastException and every forwarding member fails with it.
    /// </summary>
    private IRenderState InnerState() { return (IRenderState)get_Next(); }
    /// <summary>
    /// Calls Clone on the next node and wraps the result in a new proxy, so the copy forwards to
    /// that result rather than to this proxy's next node.
    /// </summary>
    public override object CloneNode() { IRenderState a = (IRenderState)get_Next().Clone(); return new GraphicsStateProxy(a); }

    /// <summary>
    /// These explicit implementations forward to the public setters rather than to the inner state
    /// directly, so setting a property through the IRenderState interface still raises OnChanged.
    /// </summary>
    void IRenderState.SetBlendMode(LanvoDex.General.Render.ViewLayer.Entities.BlendModes A_0) { BlendMode(A_0); }
    void IRenderState.SetLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0) { LineCap(A_0); }
    void IRenderState.SetLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0) { LineJoin(A_0); }
    void IRenderState.SetDashArray(float[] A_0) { DashPattern(A_0); }
    void IRenderState.SetDashPhase(float A_0) { DashPhase(A_0); }
    void IRenderState.SetStrokeAdjust(bool A_0) { StrokeAdjust(A_0); }
    /// <summary>
    /// Interface SetFillPaint goes to Font, just as SetColorSpace goes to FillColorSpace.
    /// </summary>
    void IRenderState.SetFillPaint(RenderPath A_0) { Font(A_0); }
    void IRenderState.SetStrokePaint(ILevelState A_0) { StrokeColor(A_0); }
    void IRenderState.SetFillColor(ILevelState A_0) { FillColor(A_0); }
    void IRenderState.SetColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0) { FillColorSpace(A_0); }
    void IRenderState.SetStrokeColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0) { StrokeColorSpace(A_0); }
    void IRenderState.SetBrush(System.Drawing.Brush A_0) { Brush(A_0); }
}
