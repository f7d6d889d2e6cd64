/// <summary>
/// Presents an IRenderState by forwarding every getter and setter to the inner state held by
/// ChainedFilter. Setters update the inner state first and then call NotifyChanged with a value
/// from PdfNamedAction.b, so anything notified already reads the new value. Getters never notify.
/// The inner state is either a fresh ViewLayerState for a layer type or any caller-supplied
/// IRenderState, which lets filters wrap one another. CreateCopy builds a new filter around the
/// inner state's clone.
/// </summary>
internal sealed class RenderStateFilter : ChainedFilter, IRenderState
{
    /// <summary>
    /// Starts a new chain from a ViewLayerState built for the given layer type.
    /// </summary>
    public RenderStateFilter(LanvoDex.General.Render.ViewLayer.LayerType A_0)
        : base(new ViewLayerState(A_0))
    {

    }

    /// <summary>
    /// Wraps an existing state, which may itself be another RenderStateFilter; changes made through
    /// this filter reach that state.
    /// </summary>
    public RenderStateFilter(IRenderState A_0)
        : base(A_0)
    {

    }

    /// <summary>
    /// Transform and ClipPath are read-only through this filter, and no change notification is
    /// raised for them.
    /// </summary>
    public IMatrixTransform Transform()
    {
        return this.InnerState().Transform();
    }

    public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents RenderingIntent()
    {
        return this.InnerState().RenderingIntent();
    }

    /// <summary>
    /// Each setter follows this pattern: update the inner state, then notify with the string
    /// PdfNamedAction.b gives for that setter's number. If the inner setter throws, no notification
    /// is sent.
    /// </summary>
    public void RenderingIntent(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents A_0)
    {
        int fullNameFromID = 18;

        {
            this.InnerState().RenderingIntent(A_0);
            // Because notification comes after the update, a handler that reads RenderingIntent()
            // already sees A_0.
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.BlendModes BlendMode()
    {

        {
            return this.InnerState().BlendMode();
        }
    }

    public void BlendMode(LanvoDex.General.Render.ViewLayer.Entities.BlendModes A_0)
    {
        int fullNameFromID = 9;

        {
            // If the inner state is itself a RenderStateFilter, its setter raises its own
            // notification before this filter raises its own.
            this.InnerState().BlendMode(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public double LineWidth()
    {
        {
            return this.InnerState().LineWidth();
        }
    }

    public void LineWidth(double A_0)
    {
        int fullNameFromID = 9;

        {
            // No range check happens here, so any value, including zero or a negative width,
            // passes straight to the inner state.
            this.InnerState().LineWidth(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineCap LineCap()
    {

        {
            return this.InnerState().LineCap();
        }
    }

    public void LineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
    {
        int fullNameFromID = 9;

        {
            this.InnerState().LineCap(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public LanvoDex.General.Render.ViewLayer.Entities.LineJoin LineJoin()
    {
        return this.InnerState().LineJoin();
    }

    public void LineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0)
    {
        int fullNameFromID = 17;

        {
            this.InnerState().LineJoin(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public float[] DashPattern()
    {
        return this.InnerState().DashPattern();
    }

    public void DashPattern(float[] A_0)
    {
        int fullNameFromID = 4;

        {
            // This filter passes the caller's array reference on as given.
            this.InnerState().DashPattern(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public float MiterLimit()
    {
        return this.InnerState().MiterLimit();
    }

    public void MiterLimit(float A_0)
    {
        int fullNameFromID = 10;

        {
            this.InnerState().MiterLimit(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public float Flatness()
    {
        {
            return this.InnerState().Flatness();
        }
    }

    public void Flatness(float A_0)
    {
        int fullNameFromID = 16;

        {
            this.InnerState().Flatness(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public bool IsEnabled()
    {
        {
            return this.InnerState().IsEnabled();
        }
    }

    /// <summary>
    /// Disabling takes the same path as any other setter, and the filter keeps no enabled flag of
    /// its own.
    /// </summary>
    public void IsEnabled(bool A_0)
    {
        int fullNameFromID = 13;

        {
            this.InnerState().IsEnabled(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public float Alpha()
    {
        {
            return this.InnerState().Alpha();
        }
    }

    public void Alpha(float A_0)
    {
        int fullNameFromID = 1;

        {
            this.InnerState().Alpha(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public float Smoothness()
    {

        {
            return this.InnerState().Smoothness();
        }
    }

    public void Smoothness(float A_0)
    {
        int fullNameFromID = 4;

        {
            this.InnerState().Smoothness(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public ClipPath ClipPath()
    {
        {
            return this.InnerState().ClipPath();
        }
    }

    public CanvasPoint Stroke()
    {

        {
            return this.InnerState().Stroke();
        }
    }

    public void Stroke(CanvasPoint A_0)
    {
        int fullNameFromID = 11;

        {
            this.InnerState().Stroke(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public IFlagged Shadow()
    {

        {
            return this.InnerState().Shadow();
        }
    }

    public void Shadow(IFlagged A_0)
    {
        int fullNameFromID = 14;

        {
            this.InnerState().Shadow(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public IFlagged Glow()
    {

        {
            return this.InnerState().Glow();
        }
    }

    public void Glow(IFlagged A_0)
    {
        int fullNameFromID = 2;

        {
            this.InnerState().Glow(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace StrokeColorSpace()
    {
        return this.InnerState().StrokeColorSpace();
    }

    public void StrokeColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0)
    {
        int fullNameFromID = 13;

        {
            this.InnerState().StrokeColorSpace(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace FillColorSpace()
    {
        return this.InnerState().FillColorSpace();
    }

    public void FillColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0)
    {
        int fullNameFromID = 3;

        {
            this.InnerState().FillColorSpace(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public FillStyle Fill()
    {
        return this.InnerState().Fill();
    }

    /// <summary>
    /// Fill sets a FillStyle while Brush sets a System.Drawing.Brush, and this filter keeps no link
    /// between the two.
    /// </summary>
    public void Fill(FillStyle A_0)
    {
        int fullNameFromID = 6;

        {
            this.InnerState().Fill(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    public System.Drawing.Brush Brush()
    {

        {
            return this.InnerState().Brush();
        }
    }

    /// <summary>
    /// The brush object is passed to the inner state as is; this filter neither creates nor
    /// disposes it.
    /// </summary>
    public void Brush(System.Drawing.Brush A_0)
    {
        int fullNameFromID = 0;

        {
            this.InnerState().Brush(A_0);
            this.NotifyChanged(LanvoDex.Actions.PdfNamedAction.b("", fullNameFromID));
        }
    }

    /// <summary>
    /// Casts ChainedFilter's inner object on each call, so an inner object that does not implement
    /// IRenderState raises InvalidCastException at the first forwarded call.
    /// </summary>
    private IRenderState InnerState()
    {

        {
            return (IRenderState)this.GetInner();
        }
    }

    /// <summary>
    /// Returns a new RenderStateFilter around the object the inner state's Clone returns, not
    /// around the inner state itself. The copy's setters therefore target that returned object.
    /// </summary>
    public override object CreateCopy()
    {

        {
            // The Clone result is cast to IRenderState, so a Clone that returns another type
            // throws InvalidCastException.
            IRenderState sa = (IRenderState)this.GetInner().Clone();
            return new RenderStateFilter(sa);
        }
    }
}
