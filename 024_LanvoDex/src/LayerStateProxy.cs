/*
 * Wraps an IGraphicsState kept by LayerStateBase and reached through pqm(). Each getter reads
 * straight from the wrapped state. Each setter first writes to the wrapped state and then calls
 * pqn with a value from PdfNamedAction.b, so every change made through the proxy is followed by
 * that call. Clone2 clones the wrapped state and wraps the copy in a new proxy.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.Native;
using System.Drawing.Drawing2D;

internal sealed class LayerStateProxy : LayerStateBase, IGraphicsState
{
    public double GetAlpha() { return GetState().GetAlpha(); }
    public void SetAlpha(double value) { GetState().SetAlpha(value); pqn(PdfNamedAction.b("", 3)); }
    public double GetLineWidth() { return GetState().GetLineWidth(); }
    public void SetLineWidth(double value) { GetState().SetLineWidth(value); pqn(PdfNamedAction.b("", 17)); }
    public double GetFontSize() { return GetState().GetFontSize(); }
    public void SetFontSize(double value) { GetState().SetFontSize(value); pqn(PdfNamedAction.b("", 14)); }

    public AffineMatrix GetMatrix() { return GetState().GetMatrix(); }
    public void SetMatrix(AffineMatrix value) { GetState().SetMatrix(value); pqn(PdfNamedAction.b("", 14)); }

    public double GetCharSpacing() { return GetState().GetCharSpacing(); }
    public void SetLeading(double value) { GetState().SetLeading(value); pqn(PdfNamedAction.b("", 18)); }
    public TextRenderingMode GetRenderingMode() { return GetState().GetRenderingMode(); }
    public void SetRenderingMode(TextRenderingMode value) { GetState().SetRenderingMode(value); pqn(PdfNamedAction.b("", 11)); }
    public double GetHorizontalScale() { return GetState().GetHorizontalScale(); }
    public void SetCharSpacing(double value) { GetState().SetCharSpacing(value); pqn(PdfNamedAction.b("", 1)); }
    public double GetRise() { return GetState().GetRise(); }
    public void SetWordSpacing(double value) { GetState().SetWordSpacing(value); pqn(PdfNamedAction.b("", 9)); }
    public PaintSource2 GetClipPath() { return GetState().GetClipPath(); }
    public PaintSource2 GetFillPaint() { return GetState().GetFillPaint(); }
    public object GetTag() { return GetState().GetTag(); }
    public void SetTag(object value) { GetState().SetTag(value); pqn(PdfNamedAction.b("", 18)); }
    /// <summary>
    /// This overload creates a new LayerState of the given layer type and wraps it.
    /// </summary>
    public LayerStateProxy(LanvoDex.General.Render.ViewLayer.LayerType layerType) : base(new LayerState(layerType)) { }
    public LayerStateProxy(IGraphicsState state) : base(state) { }
    /// <summary>
    /// The result of pqm() is cast on every call, so a stored object that does not implement
    /// IGraphicsState throws InvalidCastException.
    /// </summary>
    private IGraphicsState GetState() { return (IGraphicsState)pqm(); }
    public override object Clone2()
    {
        // The new proxy wraps whatever the wrapped state's Clone returns. How far the two proxies
        // share data therefore depends on that Clone.
        IGraphicsState stateCopy = (IGraphicsState)GetState().Clone();
        return new LayerStateProxy(stateCopy);
    }
}
