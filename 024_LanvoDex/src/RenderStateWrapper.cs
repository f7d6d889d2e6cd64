/*
 * Exposes a graphics render state through one wrapper object: each getter reads the value from the
 * state held by the TextStateBase base, obtained through GetState, and each setter writes the
 * value there and then raises the base state-changed notification. The held state is either a new
 * RenderState built for a layer type or an existing IRenderState passed in. Two values, the dash
 * pattern and the text render state, have getters only. Cloning wraps a clone of the held state in
 * a new wrapper.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.Colors;

using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.RenderBoard.NetBoardRender;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal sealed class RenderStateWrapper : TextStateBase, IRenderState
{

    /// <summary>
    /// Creates a new render state for the given layer type.
    /// </summary>
    /// <param name="layerType"></param>
    public RenderStateWrapper(LayerType layerType)
        :
        base(new RenderState(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing render state.
    /// </summary>
    /// <param name="p_graphics"></param>
    public RenderStateWrapper(IRenderState p_graphics)
        :
        base(p_graphics)
    {
    }

    /// <summary>
    /// This has no matching setter in this wrapper, so no change notification is tied to it here.
    /// </summary>
    public PaintBrush GetDashPattern()
    {
        return this.CurrentState().GetDashPattern();
    }

    public RenderingIntents GetRenderingIntent()
    {
        return this.CurrentState().GetRenderingIntent();
    }

    public void SetRenderingIntent(RenderingIntents value)
    {
        this.CurrentState().SetRenderingIntent(value);
        // The notification is raised after the write so any handler reads the new value; each
        // setter in this class follows the same write-then-notify order with the same argument.
        base.OnStateChanged("");
    }

    public BlendModes GetBlendMode()
    {
        return this.CurrentState().GetBlendMode();
    }

    public void SetBlendMode(BlendModes value)
    {
        this.CurrentState().SetBlendMode(value);
        base.OnStateChanged("");
    }

    public double GetLineWidth()
    {
        return this.CurrentState().GetLineWidth();
    }

    public void SetLineWidth(double value)
    {
        // There is no validation: any double, including zero or a negative width, is passed
        // straight to the held state.
        this.CurrentState().SetLineWidth(value);
        base.OnStateChanged("");
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineCap GetLineCap()
    {
        return this.CurrentState().GetLineCap();
    }

    public void SetLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap value)
    {
        this.CurrentState().SetLineCap(value);
        base.OnStateChanged("");
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin GetLineJoin()
    {
        return this.CurrentState().GetLineJoin();
    }

    public void SetLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin value)
    {
        this.CurrentState().SetLineJoin(value);
        base.OnStateChanged("");
    }

    public float[] GetDashArray()
    {
        return this.CurrentState().GetDashArray();
    }

    public void SetDashArray(float[] value)
    {
        // The array reference is handed on as it is; this wrapper does not copy it.
        this.CurrentState().SetDashArray(value);
        base.OnStateChanged("");
    }

    public float GetDashPhase()
    {
        return this.CurrentState().GetDashPhase();
    }

    public void SetDashPhase(float value)
    {
        this.CurrentState().SetDashPhase(value);
        base.OnStateChanged("");
    }

    public float GetMiterLimit()
    {
        return this.CurrentState().GetMiterLimit();
    }

    public void SetMiterLimit(float value)
    {
        this.CurrentState().SetMiterLimit(value);
        base.OnStateChanged("");
    }

    public bool GetStrokeAdjust()
    {
        return this.CurrentState().GetStrokeAdjust();
    }

    public void SetStrokeAdjust(bool value)
    {
        this.CurrentState().SetStrokeAdjust(value);
        base.OnStateChanged("");
    }

    public float GetFlatness()
    {
        return this.CurrentState().GetFlatness();
    }

    public void SetFlatness(float value)
    {
        this.CurrentState().SetFlatness(value);
        base.OnStateChanged("");
    }

    public float GetFillAlpha()
    {
        return this.CurrentState().GetFillAlpha();
    }

    public void SetFillAlpha(float value)
    {
        this.CurrentState().SetFillAlpha(value);
        base.OnStateChanged("");
    }

    /// <summary>
    /// This has no setter here, like the dash pattern.
    /// </summary>
    public TextRenderState GetTextRenderState()
    {
        return this.CurrentState().GetTextRenderState();
    }

    public ClipRegion GetClipPath()
    {
        return this.CurrentState().GetClipPath();
    }

    public void SetClipPath(ClipRegion value)
    {
        // A null region is passed on unchecked, as with the other setters.
        this.CurrentState().SetClipPath(value);
        base.OnStateChanged("");
    }

    public StateColor GetStrokeColor()
    {
        return this.CurrentState().GetStrokeColor();
    }

    public void SetStrokeColor(StateColor value)
    {
        this.CurrentState().SetStrokeColor(value);
        base.OnStateChanged("");
    }

    public StateColor GetFillColor()
    {
        return this.CurrentState().GetFillColor();
    }

    public void SetFillColor(StateColor value)
    {
        this.CurrentState().SetFillColor(value);
        base.OnStateChanged("");
    }

    public IColorSpace GetStrokeColorSpace()
    {
        return this.CurrentState().GetStrokeColorSpace();
    }

    public void SetStrokeColorSpace(IColorSpace value)
    {
        this.CurrentState().SetStrokeColorSpace(value);
        base.OnStateChanged("");
    }

    public IColorSpace GetFillColorSpace()
    {
        return this.CurrentState().GetFillColorSpace();
    }

    public void SetFillColorSpace(IColorSpace value)
    {
        this.CurrentState().SetFillColorSpace(value);
        base.OnStateChanged("");
    }

    public SoftMaskInfo GetSoftMask()
    {
        return this.CurrentState().GetSoftMask();
    }

    public void SetSoftMask(SoftMaskInfo value)
    {
        this.CurrentState().SetSoftMask(value);
        base.OnStateChanged("");
    }

    public System.Drawing.Brush GetFillBrush()
    {
        return this.CurrentState().GetFillBrush();
    }

    public void SetFillBrush(System.Drawing.Brush value)
    {
        // The GDI+ brush reference is stored as given; this wrapper neither copies nor disposes of
        // it.
        this.CurrentState().SetFillBrush(value);
        base.OnStateChanged("");
    }



    /// <summary>
    /// Gets the current graphics state.
    /// </summary>
    /// <returns>current graphics state.</returns>
    private IRenderState CurrentState()
    {
        // The cast goes through object so it compiles whatever static type GetState declares; it
        // throws InvalidCastException at run time if the held state is not an IRenderState.
        return (IRenderState)(object)this.GetState();
    }

    public override object Clone()
    {
        // The held state is cloned rather than the wrapper, and the result is cast to
        // IRenderState, which throws if Clone returns some other type.
        IRenderState stateBase = (IRenderState)GetState().Clone();
        // The copy is wrapped through the IRenderState constructor, so no new RenderState is built
        // for a layer type.
        return new RenderStateWrapper(stateBase);
    }
}
