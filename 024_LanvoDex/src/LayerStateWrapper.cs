/*
 * Exposes a layer's graphics state through IGraphicsState by delegating to an inner state held by
 * LayerStateBase. Each getter reads straight from the inner state. Each setter writes to the inner
 * state first and then calls OnStateChanged with a key from PdfNamedAction.DecodeString, so a
 * handler that reads the state already sees the new value. The inner state is fetched on every
 * call through InnerState, which casts whatever GetState returns. Clone2 makes a copy by cloning
 * that inner state and wrapping the clone, rather than copying this wrapper.
 */
using System.Drawing;

internal sealed class LayerStateWrapper : LayerStateBase, IGraphicsState
{
	#region .ctor
	/// <summary>
	/// Builds a fresh LayerTypeState from the layer type and hands it to the base as the inner
	/// state.
	/// </summary>
	public LayerStateWrapper(LanvoDex.General.Render.ViewLayer.LayerType A_0)
		: base(new LayerTypeState(A_0))
	{

	}

	/// <summary>
	/// Wraps an existing state as given; Clone2 relies on this overload to wrap a cloned inner
	/// state.
	/// </summary>
	public LayerStateWrapper(IGraphicsState A_0)
		: base(A_0)
	{

	}
	#endregion

	#region Properties

	/// <summary>
	/// Getters like this one have no side effect: they only forward to the inner state and raise no
	/// change notification.
	/// </summary>
	public FontInfo Paint()
	{
		return this.InnerState().Paint();
	}

	public LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents RenderingIntent()
	{
		return this.InnerState().RenderingIntent();
	}

	/// <summary>
	/// Every setter follows the same two steps: store the value in the inner state, then raise
	/// OnStateChanged with a key decoded from the number in num. Reversing the steps would notify
	/// while the old value is still in place.
	/// </summary>
	public void RenderingIntent(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents A_0)
	{
		int num = 5;
		this.InnerState().RenderingIntent(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LanvoDex.General.Render.ViewLayer.Entities.BlendModes BlendMode()
	{
		return this.InnerState().BlendMode();
	}

	public void BlendMode(LanvoDex.General.Render.ViewLayer.Entities.BlendModes A_0)
	{
		int num = 14;
		this.InnerState().BlendMode(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public double Flatness()
	{
		return this.InnerState().Flatness();
	}

	public void Flatness(double A_0)
	{
		int num = 14;
		this.InnerState().Flatness(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LanvoDex.General.Render.ViewLayer.Entities.LineCap LineCap()
	{
		return this.InnerState().LineCap();
	}

	public void LineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		int num = 17;
		this.InnerState().LineCap(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LanvoDex.General.Render.ViewLayer.Entities.LineJoin LineJoin()
	{
		return this.InnerState().LineJoin();
	}

	public void LineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0)
	{
		int num = 6;
		this.InnerState().LineJoin(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public float[] DashArray()
	{
		return this.InnerState().DashArray();
	}

	public void DashArray(float[] A_0)
	{
		int num = 16;
		this.InnerState().DashArray(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public float LineWidth()
	{
		return this.InnerState().LineWidth();
	}

	public void LineWidth(float A_0)
	{
		int num = 9;
		this.InnerState().LineWidth(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public float MiterLimit()
	{
		return this.InnerState().MiterLimit();
	}

	public void MiterLimit(float A_0)
	{
		int num = 7;
		this.InnerState().MiterLimit(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public bool StrokeAdjust()
	{
		return this.InnerState().StrokeAdjust();
	}

	public void StrokeAdjust(bool A_0)
	{
		int num = 12;
		this.InnerState().StrokeAdjust(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public float Smoothness()
	{
		return this.InnerState().Smoothness();
	}

	public void Smoothness(float A_0)
	{
		int num = 9;
		this.InnerState().Smoothness(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public float Tolerance()
	{
		return this.InnerState().Tolerance();
	}

	public void Tolerance(float A_0)
	{
		int num = 11;
		this.InnerState().Tolerance(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	/// <summary>
	/// Clip has no setter here, so this wrapper raises no change notification for the clip path.
	/// </summary>
	public ClipPath Clip()
	{
		return this.InnerState().Clip();
	}

	public DashPattern2 DashPattern()
	{
		return this.InnerState().DashPattern();
	}

	public void DashPattern(DashPattern2 A_0)
	{
		int num = 2;
		this.InnerState().DashPattern(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LayerBrush Brush()
	{
		return this.InnerState().Brush();
	}

	public void Brush(LayerBrush A_0)
	{
		int num = 19;
		this.InnerState().Brush(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LayerBrush Pattern()
	{
		return this.InnerState().Pattern();
	}

	public void Pattern(LayerBrush A_0)
	{
		int num = 2;
		this.InnerState().Pattern(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace()
	{
		return this.InnerState().ColorSpace();
	}

	public void ColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0)
	{
		int num = 15;
		this.InnerState().ColorSpace(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace FillColorSpace()
	{
		return this.InnerState().FillColorSpace();
	}

	public void FillColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace A_0)
	{
		int num = 0;
		this.InnerState().FillColorSpace(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public LayerFont Font()
	{
		return this.InnerState().Font();
	}

	public void Font(LayerFont A_0)
	{
		int num = 15;
		this.InnerState().Font(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	public TextureBrush Texture()
	{
		return this.InnerState().Texture();
	}

	public void Texture(TextureBrush A_0)
	{
		int num = 1;
		this.InnerState().Texture(A_0);
		this.OnStateChanged(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
	}

	/// <summary>
	/// Casts the base's stored state on each call instead of caching it. A stored object that is
	/// not an IGraphicsState makes this throw InvalidCastException. A null one passes the cast and
	/// then fails at the member call with NullReferenceException.
	/// </summary>
	private IGraphicsState InnerState()
	{
		return (IGraphicsState)this.GetState();
	}

	/// <summary>
	/// Clones the inner state and wraps whatever Clone returns in a new LayerStateWrapper through
	/// the IGraphicsState constructor.
	/// </summary>
	public override object Clone2()
	{
		// Clone returns object, so the result is cast back, and a clone that is not an
		// IGraphicsState throws InvalidCastException here.
		IGraphicsState A_ = (IGraphicsState)this.GetState().Clone();
		return new LayerStateWrapper(A_);
	}
	#endregion
}
